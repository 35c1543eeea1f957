using System;
using System.Diagnostics;
using Rhino;
using RNLocalization;

namespace ButtonEffects
{
    /// <summary>
    /// Opens a help address (a page of the online help, or the local help file) with the
    /// system's default program. Returns whether it was opened; when not, the command line says
    /// why.
    /// </summary>
    internal static class HelpLauncher
    {
        internal static bool Open(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                RhinoApp.WriteLine(Localize.sHelp + ": the help address is empty, nothing was opened");
                return false;
            }
            try
            {
                Process.Start(address);
                return true;
            }
            catch (Exception ex)
            {
                RhinoApp.WriteLine(Localize.sHelp + ": " + address + " could not be opened: " + ex.Message);
                return false;
            }
        }

        internal static bool Show(string address) => Open(address);

        internal static bool ShowHelp(string address) => Open(address);

        internal static bool OpenHelp(string address) => Open(address);

        internal static bool LocalHelpOpenFile(string path) => Open(path);
    }
}
