using System.Windows.Forms;

namespace RhinoNest.UI.Panels
{
    /// <summary>
    /// The analytics options page: the product whose command history is sent when the host
    /// shuts down.
    /// </summary>
    public class PanelAnalyticsControl : UserControl
    {
        public PanelAnalyticsControl(RhinoNestPlugin plugin)
        {
            Controls.Add(new Label { Dock = DockStyle.Top, Text = plugin.Product.Name + " " + plugin.Product.Version });
        }
    }
}
