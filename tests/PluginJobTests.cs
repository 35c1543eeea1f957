using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Geometry;
using IXVANORRhino.UI;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNest;
using RhinoNest.Commands.About;
using RhinoNest.Commands.List;
using RhinoNest.Commands.Offset;
using RhinoNest.Commands.Raster2Vector;
using RhinoNest.Commands.Remap;
using RhinoNest.Commands.Slice3D;
using RhinoNest.Commands.Tabsbycurves;
using RhinoNest.UI.Panels;
using RhinoNest.UI.SelectGeometry;
using RhinoNestKernel.List;
using RhinoNestKernel.Remap;
using RhinoNestKernel.Tools;
using RNLocalization;
using Xunit;
using static Tests.NestingTests;

namespace Tests
{
    /// <summary>
    /// The plug-in's jobs on a document made here, run as the host runs them: a command by its
    /// English name, its panel driven through its own controls and closed with its result. The
    /// gated commands stop at the licence check (PluginTests); their work is tried from the call
    /// that follows the check.
    /// </summary>
    [Collection("RhinoDoc")]
    public class PluginJobTests : IDisposable
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        readonly RhinoDoc doc = RhinoDoc.ActiveDoc;
        readonly HashSet<Guid> before;

        public PluginJobTests()
        {
            PluginTests.Loaded.Value.ToString();
            before = new HashSet<Guid>(doc.Objects.Select(o => o.Id));
            doc.Objects.UnselectAll();
        }

        public void Dispose() => Ui.Run(() =>
        {
            Application.OpenForms.Cast<Form>().Where(f => f.Controls.OfType<PanelUserControl>().Any()).ToList().ForEach(f => f.Dispose());
            doc.Objects.Delete(Added().Select(o => o.Id).ToList(), true);
        });

        internal static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, Any).GetValue(owner);

        static Type PlugInType(string name) => typeof(RhinoNestPlugin).Assembly.GetType(name);

        List<RhinoObject> Added() => doc.Objects.Where(o => !before.Contains(o.Id)).ToList();

        List<Guid> Add(params GeometryBase[] geometry) => geometry.Select(g => doc.Objects.Add(g)).ToList();

        /// <summary>Runs the command with these objects selected and gives the panel it shows.</summary>
        T Open<T>(string command, IEnumerable<Guid> selected) where T : PanelUserControl
        {
            doc.Objects.Select(selected);
            PluginTests.Run("_" + command, string.Empty, out var opened);
            Assert.True(opened);
            return Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<T>()).Single(c => !c.IsDisposed);
        }

        /// <summary>The select button, answered at the command line with the objects' numbers.</summary>
        void Pick(SelectGeometry selector, params Guid[] ids)
        {
            var numbers = ids.Select(id => doc.Objects.ToList().FindIndex(o => o.Id == id) + 1);
            var input = Console.In;
            Console.SetIn(new StringReader(string.Join(" ", numbers) + "\n"));
            try { selector.Select(); }
            finally { Console.SetIn(input); }
        }

        /// <summary>Keeps the windows working until done (background work and its continuations).</summary>
        internal static void Until(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(60), "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Closes the panel's window as the user does; the panel keeps its result.</summary>
        static void CloseWindow(PanelUserControl panel)
        {
            ((Form)panel.Parent).Close();
            Until(() => panel.IsDisposed);
        }

        [Fact]
        public void LoadSetsUpThePlugInAndShutdownSendsTheCommandsRun() => Ui.Run(() =>
        {
            var plugIn = (RhinoNestPlugin)PluginTests.Loaded.Value;
            Assert.True(Directory.Exists(plugIn.UserFolder) && Directory.Exists(plugIn.SettingsFolder));
            Assert.NotNull(Get<object>(plugIn, "licensing"));

            // Every command run is kept for the analytics; shutting down sends them and starts anew.
            PluginTests.Run("_RhinoNestHelp", string.Empty, out _);
            var history = Get<List<string>>(plugIn, "_commandsHistory");
            Assert.Equal(Common.comRhinoNestHelp, history.Last());
            plugIn.Shutdown();
            Assert.Empty(history);

            // Options: the licence page, with the analytics page under it.
            var page = Assert.IsType<OptionsPage>(plugIn.GetOptionsPages().Single());
            Assert.IsType<LicenseOptionsUC>(page.PageControl);
            var analytics = Assert.IsType<PanelAnalyticsControl>(page.Children.Single().PageControl);
            Assert.Contains(plugIn.Product.Name, analytics.Controls[0].Text);
        });

        [Fact]
        public void ThePanelRunsEachCommand() => Ui.Run(() =>
        {
            var begun = new List<string>();
            EventHandler<CommandEventArgs> onBegin = (s, e) => begun.Add(e.CommandEnglishName);
            Command.BeginCommand += onBegin;
            var about = new System.Windows.Forms.Timer { Interval = 50 };
            about.Tick += (s, e) => Application.OpenForms.OfType<AboutDlg>().ToList().ForEach(f => f.Close());
            about.Start();
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                foreach (var button in new PanelCommands().Controls[0].Controls.OfType<Button>())
                    button.PerformClick();
            }
            finally
            {
                Console.SetOut(console);
                Command.BeginCommand -= onBegin;
                about.Dispose();
            }
            Assert.Equal(Command.GetEnglishNames(PluginTests.Loaded.Value).OrderBy(n => n), begun.OrderBy(n => n));
            // The six panel commands show their panels, About and Help run, the others stop at the licence check.
            Assert.Equal(6, Application.OpenForms.Cast<Form>().Count(f => f.Controls.OfType<PanelUserControl>().Any()));
            Assert.Equal(begun.Count - 6 - 2, output.ToString().Split('\n').Count(l => l.Trim() == Localize.sThereisaproblemoflicense.Trim()));
        });

        [Fact]
        public void CheckCurvesTellsUsableCurvesFromTheOthers() => Ui.Run(() =>
        {
            // As the check sorts the picked curves: parts and what lies inside them are usable (black), the rest red.
            var ids = Add(Rect(0, 0, 40, 20), Rect(5, 5, 4, 4), Poly(50, 0, 80, 0, 80, 10), new PolylineCurve(new[] { new Point3d(100, 0, 0), new Point3d(120, 5, 0) }));
            var selection = new DocumentObjectSelection(doc);
            selection.AddObjects(ids.Select(doc.Objects.Find).ToList());
            var usable = selection.ObjectsToNest.GetObjectIds(false).ToHashSet();
            Assert.Equal(ids.Take(3), ids.Where(usable.Contains));

            // Grouped curves make one part, also in a selection made with a plane.
            var grouped = Add(Rect(200, 0, 10, 10), Rect(205, 0, 10, 10));
            doc.Groups.Add(grouped);
            var byPlane = new DocumentObjectSelection(Plane.WorldXY);
            byPlane.AddObjects(grouped.Select(doc.Objects.Find).ToList());
            Assert.Single(byPlane.ObjectsToNest.Objects);
        });

        [Fact]
        public void ImportByFolderListsEveryFileTheHostCouldNotImport() => Ui.Run(() =>
        {
            // The host's Import is not rebuilt, so each file of the folder comes back as a failure.
            var files = new[] { "/parts/plate.dxf", "/parts/part.3dm" };
            var arguments = new object[] { files, null, null };
            var before = doc.Objects.Count();

            Assert.False((bool)PlugInType("ButtonEffects.FileImporter").GetMethod("ImportStep", Any).Invoke(null, arguments));
            Assert.Equal(files, (List<string>)arguments[1]);
            Assert.Empty((List<List<Guid>>)arguments[2]);
            Assert.Equal(before, doc.Objects.Count());
        });

        [Fact]
        public void ExportSvgWritesThePickedCurves() => Ui.Run(() =>
        {
            var ids = Add(Rect(0, 0, 40, 20), new PolylineCurve(new[] { new Point3d(0, 30, 0), new Point3d(40, 30, 0) }), Brep.CreateFromBox(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1))));
            var path = Path.GetTempFileName();
            try
            {
                Assert.True(SvgExporter.ExportCurves(ids.Select(id => new ObjRef(doc.Objects.Find(id))).ToList(), path));
                var svg = File.ReadAllText(path);
                Assert.Contains("viewBox=\"0 0 40 30\"", svg);
                Assert.Contains("d=\"M0 30 L40 30 L40 10 L0 10 L0 30 Z\"", svg);
                Assert.Contains("d=\"M0 0 L40 0\"", svg);
                Assert.Equal(2, svg.Split(new[] { "<path" }, StringSplitOptions.None).Length - 1);
            }
            finally
            {
                File.Delete(path);
            }
        });

        [Fact]
        public void OffsetAddsBothSidesAtTheirDistancesAndCornerStyleOnOk() => Ui.Run(() =>
        {
            var panel = Open<RhinoNestOffsetControl>(Common.comRhinoNestOffset, Add(Rect(0, 0, 40, 20)));
            Get<NumericUpDown>(panel, "outsideDistanceUpDown").Value = 2;
            Get<NumericUpDown>(panel, "insideDistanceUpDown").Value = 3;
            Get<ComboBoxEx>(panel, "styleComboBox").SelectedIndex = 2;
            Get<ColorPickerButton>(panel, "outsideColorPicker").SelectedColor = Color.Red;
            Get<ButtonX>(panel, "okButton").PerformClick();

            Assert.True(panel.IsDisposed);
            var added = Added().Skip(1).ToList();
            var outside = (Curve)added.Single(o => o.Attributes.ObjectColor == Color.Red).Geometry;
            var inside = (Curve)added.Single(o => o.Attributes.ObjectColor != Color.Red).Geometry;
            Assert.Equal(800 + 2 * 60 * 2 + Math.PI * 4, Area(outside), 1);
            Assert.Equal(34 * 14, Area(inside), 6);
        });

        [Fact]
        public void RemapLaysThePartsFlatLabelledAndFlipped() => Ui.Run(() =>
        {
            // An L part standing in the plane x = 50, and a square lying flat.
            var standing = Poly(0, 0, 30, 0, 30, 10, 10, 10, 10, 20, 0, 20);
            standing.Transform(Transform.PlaneToPlane(Plane.WorldXY, new Plane(new Point3d(50, 0, 0), Vector3d.YAxis, Vector3d.ZAxis)));
            var panel = Open<RemapControl>(Common.comRhinoNestRemap, Add(standing, Rect(100, 0, 10, 10)));
            // The panel's inputs are off while it works.
            Func<bool> ready = () => Get<ButtonX>(panel, "buttonFirst").Enabled;
            Until(() => Get<Remap>(panel, "remapTool")?.RemapItems?.Count == 2 && Get<object>(panel, "remapCommandButton") != null && ready());
            var items = Get<Remap>(panel, "remapTool").RemapItems;

            // The four label buttons choose one kind of label each.
            foreach (var (button, kind) in new (string, Func<GeometryBase, bool>)[] { ("buttonPrevious", g => g is TextDot), ("buttonNext", g => g is TextEntity), ("buttonLast", g => g is Curve) })
            {
                Get<ButtonX>(panel, button).PerformClick();
                Until(() => items.All(i => i.ListInfo?.Geometry.All(kind) == true) && ready());
                Assert.True(Get<ButtonX>(panel, button).Checked);
            }
            Get<ButtonX>(panel, "buttonFirst").PerformClick();
            Until(() => items.All(i => i.ListInfo == null) && ready());
            Get<ButtonX>(panel, "buttonPrevious").PerformClick();
            Until(() => items.All(i => i.ListInfo != null) && ready());

            // Flipping mirrors the L in its place: its inner corner moves to the other side.
            Func<Curve> flatL = () => { var c = items[0].InputObject.ExternalCurve.DuplicateCurve(); c.Transform(items[0].EndTransform); return c; };
            Func<double> cornerSide = () => AreaMassProperties.Compute(flatL()).Centroid.X - flatL().GetBoundingBox(true).Center.X;
            var side = cornerSide();
            Get<ButtonX>(panel, "buttonFlipHor").PerformClick();
            Until(() => Math.Abs(cornerSide() + side) < 1e-6 && ready());

            CloseWindow(panel);
            var flat = Added().Skip(2).Select(o => o.Geometry).ToList();
            Assert.Equal(2, flat.OfType<Curve>().Count());
            Assert.All(flat.OfType<Curve>(), c => Assert.True(c.IsInPlane(Plane.WorldXY, 1e-6)));
            Assert.Equal(new[] { 100.0, 400.0 }, flat.OfType<Curve>().Select(c => Math.Round(Area(c), 6)).OrderBy(a => a));
            Assert.Equal(new[] { "1", "2" }, flat.OfType<TextDot>().Select(d => d.Text).OrderBy(t => t));
        });

        [Fact]
        public void RemapLabelsThatMustShrinkStayOnTheirPart()
        {
            // A frame whose rim is narrower than the label's height, laid flat and labelled as the
            // remap panel labels it (the kernel's steps waited for off the windows' thread).
            SynchronizationContext.SetSynchronizationContext(null);
            var frame = new[] { Rect(0, 0, 12, 12), Rect(1.2, 1.2, 9.6, 9.6) };
            var remap = new Remap();
            remap.SetInput(frame.Select(c => new InputItem { Geometry = c, Id = Guid.NewGuid() }), default).Wait();
            remap.SortItemsToRemap(default).Wait();
            remap.ComputeItemsTransform(MinimizeCriterion.None, default).Wait();
            remap.PositionItems(default).Wait();
            var item = remap.RemapItems.Single();
            var flat = frame.Select(c => { var d = c.DuplicateCurve(); d.Transform(item.EndTransform); return d; }).ToList();
            var height = item.EndBB.Diagonal.Length / 10;
            foreach (var type in new[] { ListType.Curve, ListType.Text })
            {
                var label = NestingHelper.CreateListInfo(item.InputObject, type, "Part 1", true, height, height / 10, 0, item.EndTransform).Geometry;
                KernelListTests.AssertOnPart(type == ListType.Text ? ((TextEntity)label.Single()).Explode() : label, flat[0], 0, flat[1]);
            }
        }

        [Fact]
        public void Slice3DSlicesLabelsAndLaysTheSlicesFlatInNamedLayers() => Ui.Run(() =>
        {
            var panel = Open<RhinoNestSlice3DControl>(Common.comRhinoNestSlice3D, Add(Brep.CreateFromBox(new BoundingBox(new Point3d(0, 60, 0), new Point3d(30, 80, 15)))));
            Get<NumericUpDown>(panel, "distanceInput").Value = 2;
            Get<NumericUpDown>(panel, "divisionsInput").Value = 3;
            Get<NumericUpDown>(panel, "textSizeInput").Value = 4;
            Get<SwitchButton>(panel, "mirrorSwitch").Value = true;
            Get<SwitchButton>(panel, "halfProgressSwitch").Value = true;
            Get<ButtonX>(panel, "cancelButton2").PerformClick();
            Get<ButtonX>(panel, "runButton").PerformClick();
            Until(() => Get<ProgressBarX>(panel, "progressBar").Text == Localize.sCompute_Completed__);
            Get<ButtonX>(panel, "closeButton").PerformClick();

            // Three plates 2 thick, each in its own named layer, and the plates laid flat beside
            // each other; each labelled with its number's closed outline of the text size.
            var added = Added().Skip(1).ToList();
            var plates = added.Where(o => o.Geometry is Brep).ToList();
            var cut = plates.Where(o => o.Attributes.LayerIndex != doc.Layers.CurrentLayerIndex).ToList();
            Assert.Equal(new[] { "Cut 1", "Cut 2", "Cut 3" }, cut.Select(o => doc.Layers[o.Attributes.LayerIndex].Name));
            Assert.All(cut, o => Assert.Equal(2, o.Geometry.GetBoundingBox(true).Max.Z - o.Geometry.GetBoundingBox(true).Min.Z, 6));
            var flat = plates.Except(cut).Select(o => o.Geometry.GetBoundingBox(true)).ToList();
            Assert.Equal(3, flat.Count);
            Assert.All(flat, b => Assert.True(Math.Abs(b.Min.Z) < 1e-6 && Math.Abs(b.Max.Z - 2) < 1e-6));
            Assert.All(flat, b => Assert.Equal(new[] { 20.0, 30 }, new[] { b.Diagonal.X, b.Diagonal.Y }.Select(v => Math.Round(v, 6)).OrderBy(v => v)));
            var glyphs = added.Select(o => o.Geometry).OfType<Curve>().ToList();
            Assert.Equal(6, glyphs.Count);
            Assert.All(glyphs, g => Assert.True(g.IsClosed));
            Assert.All(glyphs, g => Assert.InRange(g.GetBoundingBox(true).Max.Y - g.GetBoundingBox(true).Min.Y, 2, 4));
        });

        [Fact]
        public void ListLabelsThePartsWithClosedOutlinesOnOk() => Ui.Run(() =>
        {
            var parts = new[] { Rect(0, 0, 40, 20), Poly(50, 0, 80, 0, 80, 10, 60, 10, 60, 30, 50, 30) };
            var panel = Open<RhinoNestListControl>(Common.comRhinoNestList, Add(parts));
            Get<ComboBoxEx>(panel, "typeComboBox").SelectedIndex = 2;
            Get<TextBoxX>(panel, "prefixTextBox").Text = "P";
            Get<ButtonX>(panel, "previewButton").PerformClick();
            var labels = Get<RhinoNestList>(panel, "list").OutPut;
            Assert.Equal(2, labels.Count);
            for (int i = 0; i < 2; i++)
            {
                // "P", its counter and the number, whole outlines on their part.
                Assert.Equal(3, labels[i].Count);
                Assert.All(labels[i].Cast<Curve>(), g => Assert.True(g.IsClosed));
                KernelListTests.AssertOnPart(labels[i], parts[i], 0);
            }
            Get<ButtonX>(panel, "okButton").PerformClick();
            Assert.Equal(6, Added().Count - 2);
        });

        [Fact]
        public void TabsByCurvesCutsTabsWhereTheCuttingCurvesCrossAndAddsThemOnAccept() => Ui.Run(() =>
        {
            var ids = Add(Rect(0, 0, 40, 20), new LineCurve(new Point3d(20, -5, 0), new Point3d(20, 25, 0)));
            var panel = Open<TabsByCurvesControl>(Common.comRhinoNestTabsByCurves, new Guid[0]);
            Pick(Get<SelectGeometry>(panel, "selectCurvesToTrim"), ids[0]);
            Pick(Get<SelectGeometry>(panel, "selectCuttingCurves"), ids[1]);
            Get<NumericUpDown>(panel, "nudTabLength").Value = 2;
            Get<ButtonX>(panel, "btnPreview").PerformClick();
            Get<ComboBoxEx>(panel, "cbTrimmedLayer").SelectedIndex = 1;
            Get<SwitchButton>(panel, "swDeleteOriginal").Value = true;
            Get<ButtonX>(panel, "btnAccept").PerformClick();

            // A tab 4 long across each crossing, the rest of the outline between them; the outline
            // itself is gone.
            Assert.Null(doc.Objects.Find(ids[0]));
            var added = Added().Where(o => !ids.Contains(o.Id)).ToList();
            var tabs = added.Where(o => o.Attributes.ObjectColor == Color.Chartreuse).Select(o => (Curve)o.Geometry).ToList();
            Assert.Equal(2, tabs.Count);
            Assert.All(tabs, t => Assert.Equal(4, t.GetLength(), 6));
            Assert.Equal(120 - 8, added.Except(added.Where(o => o.Attributes.ObjectColor == Color.Chartreuse)).Sum(o => ((Curve)o.Geometry).GetLength()), 6);
        });

        [Fact]
        public void Raster2VectorTracesThePictureAndAddsTheCurvesAsAGroup() => Ui.Run(() =>
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var picture = new Bitmap(80, 60))
            using (var graphics = Graphics.FromImage(picture))
            {
                graphics.Clear(Color.White);
                graphics.FillRectangle(Brushes.Black, 20, 10, 40, 30);
                picture.Save(file);
            }
            try
            {
                var panel = Open<RhinoNestRaster2VectorControl>(Common.comRhinoNestRaster2Vector, new Guid[0]);
                var crop = Get<SelectGeometry>(panel, "_crop");
                crop.ImagePath = file;
                panel.GetType().GetMethod("OnCropSelected", Any).Invoke(panel, new object[] { crop, new GeometryArgs(false) });
                Get<ButtonX>(panel, "_buttonPreview").PerformClick();
                Until(() => !Get<BackgroundWorker>(panel, "_computer").IsBusy && Get<ButtonX>(panel, "_buttonOk").Enabled);
                Get<ButtonX>(panel, "_buttonOk").PerformClick();

                var traced = (Curve)Added().Single().Geometry;
                Assert.True(traced.IsClosed);
                Assert.InRange(Area(traced), 1200 - 140, 1200 + 140);
                Assert.Single(Added().Single().GetGroupList());
            }
            finally
            {
                File.Delete(file);
            }
        });

        [Fact]
        public void AboutShowsTheVersionAndHelpOpensNothingItHasNoAddressFor() => Ui.Run(() =>
        {
            string shown = null;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var about = Application.OpenForms.OfType<AboutDlg>().FirstOrDefault(f => f.Visible);
                if (about == null) return;
                shown = Get<Label>(about, "versionLabel").Text;
                about.Close();
            };
            timer.Start();
            PluginTests.Run("_RhinoNestAbout", string.Empty, out var aboutRan);
            timer.Dispose();
            Assert.True(aboutRan);
            Assert.Equal(PluginTests.Loaded.Value.Version, shown);

            // The help addresses are hidden texts (empty): nothing opens, and nothing is said.
            var said = PluginTests.Run("_RhinoNestHelp", string.Empty, out var helpRan);
            Assert.True(helpRan);
            Assert.DoesNotContain(Localize.sHelp, said);
            var open = PlugInType("ButtonEffects.HelpLauncher").GetMethod("Open", Any);
            Assert.False((bool)open.Invoke(null, new object[] { string.Empty }));
            Assert.False((bool)open.Invoke(null, new object[] { null }));
        });

        [Fact]
        public void CancelledPanelsAddNothingAndRevertShowsTheHiddenOutlines() => Ui.Run(() =>
        {
            var ids = Add(Rect(0, 0, 40, 20), new LineCurve(new Point3d(20, -5, 0), new Point3d(20, 25, 0)));
            var offset = Open<RhinoNestOffsetControl>(Common.comRhinoNestOffset, ids.Take(1));
            Get<ButtonX>(offset, "cancelButton").PerformClick();
            doc.Objects.UnselectAll();
            var list = Open<RhinoNestListControl>(Common.comRhinoNestList, ids.Take(1));
            Get<ButtonX>(list, "cancelButton").PerformClick();

            // The preview hides the outline; Revert shows it again.
            doc.Objects.UnselectAll();
            var tabs = Open<TabsByCurvesControl>(Common.comRhinoNestTabsByCurves, new Guid[0]);
            Pick(Get<SelectGeometry>(tabs, "selectCurvesToTrim"), ids[0]);
            Pick(Get<SelectGeometry>(tabs, "selectCuttingCurves"), ids[1]);
            Get<ButtonX>(tabs, "btnPreview").PerformClick();
            Func<bool> shown = () => doc.Objects.GetObjectList(new ObjectEnumeratorSettings { VisibleFilter = true }).Any(o => o.Id == ids[0]);
            Assert.False(shown());
            Get<ButtonX>(tabs, "btnRevert").PerformClick();

            Assert.True(shown());
            Assert.Equal(2, Added().Count);
        });
    }
}
