using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace RhinoNest.UI.Panels
{
    /// <summary>
    /// Base of the command panels: a title bar on top (panelTopic) and KillControl, which closes
    /// the panel. Each panel adds its result to the document in its own KillControl override before
    /// calling this one.
    /// </summary>
    public class PanelUserControl : UserControl
    {
        protected PanelEx panelTopic;

        public PanelUserControl()
        {
            panelTopic = new PanelEx
            {
                Dock = DockStyle.Top,
                Height = 19,
                Name = "panelTopic"
            };
            Controls.Add(panelTopic);
        }

        /// <summary>The panel's title, shown in its title bar.</summary>
        public string Topic => panelTopic.Text;

        public void SetTopic(string topic)
        {
            panelTopic.Text = topic;
        }

        /// <summary>
        /// Closes the panel: takes it off its parent, and closes the window it filled.
        /// </summary>
        public virtual void KillControl(bool addToDoc = true)
        {
            var form = Parent as Form;
            Parent?.Controls.Remove(this);
            form?.Close();
            Dispose();
        }
    }
}
