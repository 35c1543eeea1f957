// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.RhinoApp (command line output, running
// commands by name, the main window), RhinoWindow, PersistentSettings and
// Rhino.ApplicationSettings.AppearanceSettings. Plain: the host's own commands (Zoom, Export,
// AddGroup, ...) are not rebuilt; toolbars are not loaded; the main window is the first open
// WinForms form, if any.
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Rhino.Commands;
using Rhino.UI;

namespace Rhino
{
    public static class RhinoApp
    {
        public static Version Version { get; } = new Version(7, 0);

        public static RhinoWindow MainApplicationWindow { get; } = new RhinoWindow();

        public static ToolbarFileCollection ToolbarFiles { get; } = new ToolbarFileCollection();

        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

        // Runs a registered command by the script's first word (leading '_', '-', '!' stripped;
        // a '-' asks for the scripted run mode). Returns true when the command succeeded.
        public static bool RunScript(string script, bool echo)
        {
            var words = (script ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return false;
            if (echo)
                WriteLine(script.Trim());
            var name = words[0].TrimStart('_', '-', '!');
            var prefix = words[0].Substring(0, words[0].Length - name.Length);
            var mode = prefix.Contains("-") ? RunMode.Scripted : RunMode.Interactive;
            var command = Command.Find(name);
            if (command == null)
            {
                WriteLine(name + ": the host's own commands are not available");
                return false;
            }
            try
            {
                return command.Run(mode) == Result.Success;
            }
            catch (Exception ex)
            {
                WriteLine(command.EnglishName + ": " + ex);
                return false;
            }
        }

        // The first open WinForms form, or null.
        internal static Form FirstOpenForm()
        {
            try
            {
                var forms = Application.OpenForms;
                return forms.Count > 0 ? forms[0] : null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public static IWin32Window MainWindow()
        {
            return FirstOpenForm();
        }

        public static IntPtr MainWindowHandle()
        {
            return MainApplicationWindow.Handle;
        }

        public static void SetFocusToMainWindow()
        {
        }

        public static bool ReleaseMouseCapture()
        {
            return true;
        }
    }

    // The host's main window: the first open WinForms form, if there is one.
    public class RhinoWindow : IWin32Window
    {
        internal RhinoWindow()
        {
        }

        public IntPtr Handle
        {
            get
            {
                var form = RhinoApp.FirstOpenForm();
                return form != null && form.IsHandleCreated ? form.Handle : IntPtr.Zero;
            }
        }

        // Runs the delegate on the main window's thread when called from another thread,
        // otherwise (or with no window) runs it directly.
        public void Invoke(Delegate method)
        {
            var form = RhinoApp.FirstOpenForm();
            if (form != null && form.IsHandleCreated && form.InvokeRequired)
            {
                form.Invoke(method);
                return;
            }
            try
            {
                method.DynamicInvoke();
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }

    // The plug-in's settings: nothing in the project writes a setting, so every Get* gives its
    // default.
    public class PersistentSettings
    {
        internal PersistentSettings()
        {
        }

        public bool GetBool(string key, bool defaultValue)
        {
            return defaultValue;
        }

        public int GetInteger(string key, int defaultValue)
        {
            return defaultValue;
        }

        public double GetDouble(string key, double defaultValue)
        {
            return defaultValue;
        }

        public T GetEnumValue<T>(string key, T defaultValue) where T : struct, IConvertible
        {
            return defaultValue;
        }
    }
}

namespace Rhino.ApplicationSettings
{
    // Plain values: English (1033) and the usual viewport colours.
    public static class AppearanceSettings
    {
        public static int LanguageIdentifier => 1033;
        public static Color ViewportBackgroundColor => Color.FromArgb(160, 160, 160);
        public static Color WorldCoordIconXAxisColor { get; set; } = Color.FromArgb(150, 0, 0);
        public static Color WorldCoordIconYAxisColor { get; set; } = Color.FromArgb(0, 150, 0);
        public static Color WorldCoordIconZAxisColor { get; set; } = Color.FromArgb(0, 0, 150);
    }
}
