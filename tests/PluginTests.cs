using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.UI;
using RhinoNest;
using RhinoNest.Commands.Offset;
using RhinoNest.UI.Panels;
using RNLocalization;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The plug-in as the host loads it (PlugIn.Load: constructor, commands, OnLoad), its commands
    /// run by English name as the host's command line runs them.
    /// </summary>
    [Collection("RhinoDoc")]
    public class PluginTests
    {
        internal static readonly Lazy<PlugIn> Loaded = new Lazy<PlugIn>(() =>
        {
            PlugIn plugIn = null;
            Ui.Run(() => plugIn = PlugIn.Load(typeof(RhinoNestPlugin).Assembly));
            return plugIn;
        });

        /// <summary>Runs a command line with the given answers to its prompts; returns what it wrote.</summary>
        internal static string Run(string command, string answers, out bool succeeded)
        {
            var output = new StringWriter();
            var (oldIn, oldOut) = (Console.In, Console.Out);
            Console.SetIn(new StringReader(answers));
            Console.SetOut(output);
            try
            {
                succeeded = RhinoApp.RunScript(command, false);
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        [Fact]
        public void LoadsAndRegistersEveryCommandUnderItsEnglishName() => Ui.Run(() =>
        {
            var plugIn = Loaded.Value;

            Assert.Same(RhinoNestPlugin.ThePlugin, plugIn);
            Assert.Contains(Panels.RegisteredPanels, p => p.PanelType == typeof(PanelCommands));
            var commandNames = typeof(Common).GetFields().Where(f => f.Name.StartsWith("com") && f.Name != nameof(Common.comRhinoNestZoomSelAll))
                .Select(f => (string)f.GetValue(null)).ToList();
            var expected = typeof(RhinoNestPlugin).Assembly.GetTypes().Where(t => typeof(Command).IsAssignableFrom(t))
                .Select(t => ((Command)Activator.CreateInstance(t)).EnglishName).ToList();
            Assert.Equal(expected.OrderBy(n => n), Command.GetEnglishNames(plugIn).OrderBy(n => n));
            Assert.All(expected, name => Assert.Contains(name, commandNames));
        });

        [Fact]
        public void AGatedCommandRefusesWhileAPanelCommandOpensItsControl() => Ui.Run(() =>
        {
            Loaded.Value.ToString();

            var refused = Run("_RhinoNestExportSVG", "all\n", out var exported);
            Assert.False(exported);
            Assert.Contains(Localize.sThereisaproblemoflicense, refused);
            Assert.DoesNotContain(Localize.sSelect_objects_to_export, refused);

            Run("_RhinoNestOffset", string.Empty, out var opened);
            Assert.True(opened);
            var window = Application.OpenForms.Cast<Form>().Single(f => f.Controls.OfType<RhinoNestOffsetControl>().Any());
            Assert.Equal(Localize.sOffsetInOut, window.Text);
            window.Controls.OfType<RhinoNestOffsetControl>().Single().KillControl(false);
            Assert.True(window.IsDisposed);
        });
    }
}
