// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.UI (panels, options pages, mouse
// callbacks, the save dialog, toolbar files) and Rhino.Runtime's Skin and
// DocumentCollectedException. Plain: panels are only recorded (the starting program shows them),
// no viewport raises mouse events, no toolbar file is found or opened.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Rhino.Display;
using Rhino.PlugIns;

namespace Rhino.UI
{
    public static class Panels
    {
        private static readonly List<(Type PanelType, string Caption)> Registered = new List<(Type, string)>();

        public static void RegisterPanel(PlugIn plugin, Type panelType, string caption, Icon icon)
        {
            lock (Registered)
            {
                Registered.Add((panelType, caption));
            }
        }

        // Host-facing: the panels registered so far, in order.
        public static IReadOnlyList<(Type PanelType, string Caption)> RegisteredPanels
        {
            get
            {
                lock (Registered)
                {
                    return Registered.ToArray();
                }
            }
        }
    }

    // Base class of the pages a plug-in adds to the options dialog.
    public abstract class OptionsDialogPage
    {
        protected OptionsDialogPage(string englishPageTitle)
        {
            EnglishPageTitle = englishPageTitle;
        }

        public string EnglishPageTitle { get; }

        // The page's control (a WinForms control); null when the page has none.
        public virtual object PageControl => null;

        // Pages shown below this one.
        public List<OptionsDialogPage> Children { get; } = new List<OptionsDialogPage>();
    }

    public class MouseCallbackEventArgs : EventArgs
    {
        internal MouseCallbackEventArgs(RhinoView view, MouseButtons button, System.Drawing.Point viewportPoint)
        {
            View = view;
            Button = button;
            ViewportPoint = viewportPoint;
        }

        public RhinoView View { get; }
        public MouseButtons Button { get; }
        public System.Drawing.Point ViewportPoint { get; }
    }

    // No viewport sends mouse events, so the handlers are never called by the stand-in.
    public abstract class MouseCallback
    {
        public bool Enabled { get; set; }

        protected virtual void OnMouseDown(MouseCallbackEventArgs e)
        {
        }

        protected virtual void OnMouseMove(MouseCallbackEventArgs e)
        {
        }
    }

    // The WinForms save dialog.
    public class SaveFileDialog
    {
        public string FileName { get; set; } = string.Empty;
        public string InitialDirectory { get; set; } = string.Empty;

        public DialogResult ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog { FileName = FileName, InitialDirectory = InitialDirectory })
            {
                var result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                    FileName = dialog.FileName;
                return result;
            }
        }
    }

    public class ToolbarFile
    {
        private ToolbarFile()
        {
        }
    }

    // No toolbars: nothing is found or opened.
    public class ToolbarFileCollection
    {
        internal ToolbarFileCollection()
        {
        }

        public ToolbarFile FindByPath(string path)
        {
            return null;
        }

        public ToolbarFile Open(string path)
        {
            return null;
        }
    }
}

namespace Rhino.Runtime
{
    // The host's look; the stand-in has only the default one.
    public class Skin
    {
        protected Skin()
        {
        }

        public static Skin ActiveSkin { get; } = new Skin();
    }

    public class DocumentCollectedException : Exception
    {
        internal DocumentCollectedException()
            : base("The document was closed.")
        {
        }
    }
}
