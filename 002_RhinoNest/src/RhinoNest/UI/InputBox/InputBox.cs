using System.Drawing;
using System.Windows.Forms;
using RNLocalization;

namespace RhinoNest.UI.InputBox
{
    /// <summary>
    /// Asks for one line of text in a small modal window.
    /// </summary>
    public static class InputBox
    {
        /// <summary>
        /// Shows prompt and value (the text box starts with it); on OK value takes the typed text.
        /// </summary>
        public static DialogResult InputBoxTool(string title, string prompt, ref string value)
        {
            using (var form = new Form
            {
                Text = title,
                ClientSize = new Size(320, 96),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                MinimizeBox = false,
                MaximizeBox = false
            })
            {
                var label = new Label { Text = prompt, Location = new Point(9, 9), AutoSize = true };
                var textBox = new TextBox { Text = value, Location = new Point(12, 30), Width = 296 };
                var okButton = new Button { Text = Localize.sOk, DialogResult = DialogResult.OK, Location = new Point(152, 62) };
                var cancelButton = new Button { Text = Localize.sCancel, DialogResult = DialogResult.Cancel, Location = new Point(233, 62) };
                form.Controls.AddRange(new Control[] { label, textBox, okButton, cancelButton });
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;
                var result = form.ShowDialog();
                if (result == DialogResult.OK)
                    value = textBox.Text;
                return result;
            }
        }
    }
}
