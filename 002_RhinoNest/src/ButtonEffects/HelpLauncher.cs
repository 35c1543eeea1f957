using System;
using System.Diagnostics;

namespace ButtonEffects
{
    /// <summary>
    /// Opens a help address (a page of the online help, or the local help file) with the
    /// system's default program, and returns whether it was opened.
    /// </summary>
    internal static class HelpLauncher
    {
        internal static bool Open(string address)
        {
            try
            {
                Process.Start(address);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static bool Show(string address) => Open(address);

        internal static bool ShowHelp(string address) => Open(address);

        internal static bool OpenHelp(string address) => Open(address);

        internal static bool LocalHelpOpenFile(string path) => Open(path);
    }
}
