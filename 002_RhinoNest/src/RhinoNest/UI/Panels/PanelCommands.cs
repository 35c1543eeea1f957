using System.Windows.Forms;
using Rhino;
using RNLocalization;

namespace RhinoNest.UI.Panels
{
    /// <summary>
    /// The plug-in's panel: one button for each of its commands, which runs the command by its
    /// English name.
    /// </summary>
    public class PanelCommands : UserControl
    {
        public PanelCommands()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            AddButton(buttons, Common.comRhinoNest, Localize.comRhinoNest);
            AddButton(buttons, Common.comRhinoNestCheckCurves, Localize.comRhinoNestCheckCurves);
            AddButton(buttons, Common.comRhinoNestCloseTwoCurves, Localize.comRhinoNestCloseTwoCurves);
            AddButton(buttons, Common.comRhinoNestConnect, Localize.comRhinoNestConnect);
            AddButton(buttons, Common.comRhinoNestDynamicTabs, Localize.comRhinoNestDynamicTabs);
            AddButton(buttons, Common.comRhinoNestTabsByCurves, Localize.comRhinoNestTabsByCurves);
            AddButton(buttons, Common.comRhinoNestOffset, Localize.comRhinoNestOffset);
            AddButton(buttons, Common.comRhinoNestRemap, Localize.comRhinoNestRemap);
            AddButton(buttons, Common.comRhinoNestSlice3D, Localize.comRhinoNestSlice3D);
            AddButton(buttons, Common.comRhinoNestList, Localize.comRhinoNestList);
            AddButton(buttons, Common.comRhinoNestRaster2Vector, Localize.comRhinoNestRaster2Vector);
            AddButton(buttons, Common.comRhinoNestImport, Localize.comRhinoNestImport);
            AddButton(buttons, Common.comRhinoNestExportHPGL, Localize.comRhinoNestExportHPGL);
            AddButton(buttons, Common.comRhinoNestExportSVG, Localize.comRhinoNestExportSVG);
            AddButton(buttons, Common.comRhinoNestHelp, Localize.comRhinoNestHelp);
            AddButton(buttons, Common.comRhinoNestAbout, Localize.comRhinoNestAbout);
            Controls.Add(buttons);
        }

        private static void AddButton(FlowLayoutPanel buttons, string englishName, string localName)
        {
            var button = new Button { Text = localName, Name = englishName, Width = 180 };
            button.Click += (s, e) => RhinoApp.RunScript("_" + englishName, false);
            buttons.Controls.Add(button);
        }
    }
}
