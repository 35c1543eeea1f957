// Stand-in for the maker's host-side library IXVANORRhino (not in the first commit): its options
// pages (IXVANORRhino.UI) and the window that shows a command's panel (IXVANORRhino). The licence
// page only says that the licence service is not available.
using System;
using System.Drawing;
using System.Windows.Forms;
using AccountManager.UI;
using Rhino;
using Rhino.UI;

namespace IXVANORRhino.UI
{
    /// <summary>An options page that shows a WinForms control.</summary>
    public class OptionsPage : OptionsDialogPage
    {
        private readonly Control control;

        public OptionsPage(string title, Control control, bool showDefaults)
            : base(title)
        {
            this.control = control;
        }

        public override object PageControl => control;
    }

    /// <summary>The licence page: the product logo, the licence state (never licensed) and a button
    /// that asks for a licence.</summary>
    public class LicenseOptionsUC : UserControl
    {
        public LicenseOptionsUC(LicenseManager licensing, Image logo, string analyticsText, Action updateLicense,
            Action tryGetLicense, string productName)
        {
            var button = new Button { Dock = DockStyle.Top, Text = "License" };
            button.Click += (s, e) => updateLicense();
            Controls.Add(button);
            Controls.Add(new Label { Dock = DockStyle.Top, Text = "Not licensed: the licence service is not available" });
            Controls.Add(new PictureBox { Dock = DockStyle.Top, Image = logo, SizeMode = PictureBoxSizeMode.Zoom });
        }
    }
}

namespace IXVANORRhino
{
    /// <summary>
    /// Shows a command's panel control in a window of its own. Closing the window runs close (the
    /// panel's own closing, which takes the control off the window and closes it).
    /// </summary>
    public static class PanelHost
    {
        public static bool Show(Control control, string caption, Action close)
        {
            var form = new Form
            {
                Text = caption,
                ClientSize = new Size(Math.Min(control.Width, 420), Math.Min(control.Height, 720)),
                StartPosition = FormStartPosition.WindowsDefaultLocation
            };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.FormClosing += (s, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing || !form.Controls.Contains(control))
                    return;
                e.Cancel = true;
                form.BeginInvoke(close);
            };
            form.Show(RhinoApp.MainWindow());
            return true;
        }
    }
}
