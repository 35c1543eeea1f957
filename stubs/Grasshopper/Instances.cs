// Stand-in for Grasshopper (the host's visual-programming add-on): the Instances registry and
// the document editor, whose Invoke runs a delegate. Plain: no canvas, no window; the delegate
// runs at once on the calling thread.
using System;

namespace Grasshopper
{
    public static class Instances
    {
        static readonly GH_DocumentEditor s_editor = new GH_DocumentEditor();

        public static GH_DocumentEditor DocumentEditor => s_editor;
    }

    public sealed class GH_DocumentEditor
    {
        internal GH_DocumentEditor()
        {
        }

        // Runs the delegate (no arguments) here and now; a null delegate throws, as the host's does.
        public object Invoke(Delegate method)
        {
            return method.DynamicInvoke();
        }
    }
}
