/*
 * Extension methods for WinForms and DotNetBar controls. A bool kept in a button's Tag tracks
 * whether it is selected, and the selection image follows it. The ThreadSafe setters marshal
 * property changes to the control's UI thread by re-invoking themselves through private delegates.
 * Two ListView helpers call user32 directly. The Ensure helpers on numeric, track-bar and slider
 * controls either clamp a value into the current range or widen the range so the value fits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace Extension_Library
{
    public static class Controls
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern bool GetScrollInfo(IntPtr hWnd, int fnBar, Scrollinfo scrollInfo);

        /// <summary>
        /// Reads the selection flag that Selected stores in Tag; a null or non-bool Tag counts as
        /// not selected.
        /// </summary>
        public static bool IsSelected(this ButtonX button)
        {
            if (button.Tag is bool)
                return (bool)button.Tag; 
            return false;

        }

        /// <summary>
        /// Tag holds the flag read by IsSelected, so anything else stored in this button's Tag is
        /// overwritten.
        /// </summary>
        public static void Selected(this ButtonX ctrl, bool select)
        {
            ctrl.Tag = select;
            ctrl.Image = select ? ExtensionLibrary.Properties.Resources.selected : null;
        }

        /// <summary>
        /// Each ThreadSafe method follows one pattern: off the UI thread it re-enters itself
        /// through Invoke, which blocks the caller until the UI thread has run the call, where
        /// InvokeRequired is false and the property is set directly.
        /// </summary>
        public static void TextThreadSafe(this Control ctrl, string text)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateControlText(TextThreadSafe), new object[] { ctrl, text });
                return;
            }

            ctrl.Text = text;
        }

        public static void EnabledThreadSafe(this Control ctrl, bool val)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateControlBool(EnabledThreadSafe), new object[] { ctrl, val });
                return;
            }

            ctrl.Enabled = val;
        }

        public static void VisibleThreadSafe(this Control ctrl, bool val)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateControlBool(VisibleThreadSafe), new object[] { ctrl, val });
                return;
            }

            ctrl.Visible = val;
        }

        public static void SetFocusThreadSafe(this Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateControlVoid(SetFocusThreadSafe), new object[] { ctrl });
                return;
            }

            ctrl.Focus();
        }

        /// <summary>
        /// lParam packs y into the high 16 bits and x into the low 16 bits; for x = 80, y = 60 that
        /// is (60 &lt;&lt; 16) + 80 = 3932240. Refresh repaints so the new spacing shows.
        /// </summary>
        public static void SetSpacing(this ListView view, short x, short y)
        {
            SendMessage(view.Handle, 0x1035, 0, (y << 16) + x);
            view.Refresh();
        }

        /// <summary>
        /// The call fills the Scrollinfo instance passed in, and nPos is read from it afterwards;
        /// the call's return value is ignored.
        /// </summary>
        public static int GetScrollOffset(this ListView listView)
        {
            Scrollinfo scrollInfo = new Scrollinfo();
            GetScrollInfo(listView.Handle, 1, scrollInfo);
            return scrollInfo.nPos;
        } 

        /// <summary>
        /// The delegate signatures match the ThreadSafe methods so each method can pass itself to
        /// Invoke.
        /// </summary>
        private delegate void DelegateControlBool(Control ctrl, bool val);
        private delegate void DelegateControlText(Control ctrl, string text);
        private delegate void DelegateControlVoid(Control ctrl);

        private delegate void DelegateProgressBarXProgress(ProgressBarX ctrl, eProgressItemType val);
        private delegate void DelegateProgressBarXInt(ProgressBarX ctrl, int val);
        private delegate void DelegateProgressBarXString(ProgressBarX ctrl, string val);

        private delegate void DelegateProgressBarInt(ProgressBar ctrl, int val);

        public static void ProgressTypeThreadSafe(this ProgressBarX ctrl, eProgressItemType val)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateProgressBarXProgress(ProgressTypeThreadSafe), new object[] { ctrl, val });
                return;
            }

            ctrl.ProgressType = val;

        }

        public static void SetValueThreadSafe(this ProgressBarX ctrl, int value)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateProgressBarXInt(SetValueThreadSafe), new object[] { ctrl, value });
                return;
            }

            // The value is clamped to Minimum..Maximum before assignment, so 150 on a 0..100 bar
            // sets 100.
            ctrl.Value = Rhino.RhinoMath.Clamp(value, ctrl.Minimum, ctrl.Maximum);
             
        }

        public static void SetMaxValueThreadSafe(this ProgressBarX ctrl, int value)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateProgressBarXInt(SetMaxValueThreadSafe), new object[] { ctrl, value });
                return;
            }

            // Only Maximum changes here; Value is left as it is.
            ctrl.Maximum = value; 
        }

        public static void SetTextThreadSafe(this ProgressBarX ctrl, string value)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateProgressBarXString(SetTextThreadSafe), new object[] { ctrl, value });
                return;
            }

            ctrl.Text = value;
        }

        public static void SetValueThreadSafe(this ProgressBar ctrl, int value)
        {
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new DelegateProgressBarInt(SetValueThreadSafe), new object[] { ctrl, value });
                return;
            }

            // Unlike the ProgressBarX overload, the value is assigned without clamping.
            ctrl.Value = value;
        }

        static public void EnsureValue(this NumericUpDown numeric, double value)
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinities or values beyond
            // decimal's range.
            EnsureValue(numeric, Convert.ToDecimal(value));
        }

        static public void EnsureValue(this NumericUpDown numeric, decimal value)
        {
            // Clamps through the decimal Clamp overload in Primitives, so an out-of-range value is
            // pulled to the nearer bound instead of being rejected.
            numeric.Value = value.Clamp(numeric.Minimum, numeric.Maximum);
        }

        static public void EnsureInterval(this NumericUpDown numeric, double value)
        {
            EnsureInterval(numeric, Convert.ToDecimal(value));
        }

        /// <summary>
        /// Widens the range so the value sits strictly inside it: with Minimum 0, Maximum 10 and
        /// value 0, Minimum becomes -1 and Value becomes 0.
        /// </summary>
        static public void EnsureInterval(this NumericUpDown numeric, decimal value)
        {
            if (value <= numeric.Minimum) numeric.Minimum = value - 1;
            if (value >= numeric.Maximum) numeric.Maximum = value + 1;
            numeric.Value = value;
        }

        static public void EnsureValue(this TrackBar numeric, int value)
        {
            numeric.Value = value.Clamp(numeric.Minimum, numeric.Maximum);
        }

        /// <summary>
        /// Same widening as the NumericUpDown version, using integer bounds: value 10 on 0..10
        /// raises Maximum to 11.
        /// </summary>
        static public void EnsureInterval(this TrackBar trackbar, int value)
        {
            if (value <= trackbar.Minimum) trackbar.Minimum = value - 1;
            if (value >= trackbar.Maximum) trackbar.Maximum = value + 1;
            trackbar.Value = value;
        }

        static public void EnsureValue(this Slider numeric, int value)
        {
            numeric.Value = value.Clamp(numeric.Minimum, numeric.Maximum);
        }

        static public void EnsureInterval(this Slider slider, int value)
        {
            if (value <= slider.Minimum) slider.Minimum = value - 1;
            if (value >= slider.Maximum) slider.Maximum = value + 1;
            slider.Value = value;
        }



    }
}
