/*
 * Wraps a borderless TextBox on a background image, exposing only its password mask character and
 * its text.
 */
using System.Windows.Forms;

namespace IXVANOR.UI
{
    public partial class Input : UserControl
    {
        public Input()
        {
            CreateUI();
        }

        public char PasswordChar
        {
            get { return textBox.PasswordChar; }
            set { textBox.PasswordChar = value; }
        }
        internal string GetText()
        {
            return textBox.Text;
        }
    }
}
