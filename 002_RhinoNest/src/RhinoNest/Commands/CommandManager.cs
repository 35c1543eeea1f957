using IXVANORRhino;
using RhinoNest.UI.Panels;

namespace RhinoNest.Commands
{
    /// <summary>
    /// Runs the commands that work in a panel: the command's control is shown as the plug-in's
    /// panel until it closes itself (KillControl); closing the panel keeps its result
    /// (KillControl with its default).
    /// </summary>
    internal static class CommandManager
    {
        internal static bool RunCommand<T>(T control) where T : PanelUserControl
        {
            return PanelHost.Show(control, control.Topic, () => control.KillControl());
        }
    }
}
