/*
 * Wraps one flat Button filling the control, swapping its background between normal and disabled
 * images and re-raising its clicks as ButtonClick with the inner button as sender.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IXVANOR.UI
{
    public partial class BlueButton : UserControl
    {
        public BlueButton()
        {
            CreateUI();
        }

        public event EventHandler ButtonClick;

        /// <summary>
        /// Disabling the UserControl also disables the inner button, which stops its clicks.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            m_button.BackgroundImage = (enabled == true) ? Core.ImageResources.button_signin_background_normal : Core.ImageResources.button_backgound_disabled;
            Enabled = enabled;
        }

        internal void SetText(string text)
        {
            m_button.Text = text;
        }

        private void Button_Click1(object sender, EventArgs e)
        {
            if (ButtonClick == null)
                return;

            ButtonClick(sender, e);
        }
    }
}
