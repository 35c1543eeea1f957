using System;

namespace Geometry
{
    /// <summary>
    /// The log of the running nesting: Trace, Log and SetStatus go to the trace listeners, and
    /// WriteToFormOrConsole to the console, as the kernel shows no form of its own.
    /// </summary>
    internal static class current
    {
        internal static void Initialize()
        {
            System.Diagnostics.Trace.AutoFlush = true;
        }

        internal static void Trace(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }

        internal static void Log(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }

        internal static void SetStatus(string status)
        {
            System.Diagnostics.Trace.WriteLine(status);
        }

        internal static void WriteToFormOrConsole(string message)
        {
            Console.WriteLine(message);
        }
    }
}
