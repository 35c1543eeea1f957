using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

// The tests share the host's one document, the console and the plug-in: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One windows thread for every test that opens a window, as the host has one: it keeps its
    /// message loop running between tests, so work that comes back to a window always gets there.
    /// </summary>
    internal static class Ui
    {
        static readonly Lazy<Control> Thread = new Lazy<Control>(() =>
        {
            Control marshal = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                marshal = new Control();
                marshal.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return marshal;
        });

        internal static void Run(Action test)
        {
            ExceptionDispatchInfo failure = null;
            Thread.Value.Invoke((Action)(() =>
            {
                try { test(); }
                catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
            }));
            failure?.Throw();
        }
    }
}
