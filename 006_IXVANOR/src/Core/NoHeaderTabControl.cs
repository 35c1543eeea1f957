/*
 * Tab control that answers window message 0x1328 itself with a result of 1 at run time, while the
 * designer still gets the default handling.
 */
using System;
using System.Windows.Forms;

namespace Core
{
    internal class NoHeaderTabControl : TabControl
    {
        public NoHeaderTabControl()
        {
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x1328 && !this.DesignMode)
            {
                m.Result = (IntPtr)1;
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
