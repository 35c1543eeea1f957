using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Rhino;
using Rhino.Geometry;
using RhinoNest;
using RhinoNest.Commands.RhinoNestWizard;
using RhinoNest.UI;
using RhinoNestKernel;
using RhinoNestKernel.Nesting;
using RhinoNestKernel.Report;
using RNLocalization;
using Xunit;
using static Tests.PluginJobTests;

namespace Tests
{
    /// <summary>
    /// The nesting wizard started as the RhinoNest command starts it once its licence check has
    /// passed (the check itself always refuses here), and driven through its own handlers.
    /// </summary>
    [Collection("RhinoDoc")]
    public class WizardTests
    {
        static object Call(object owner, string method, params object[] args) => owner.GetType().GetMethod(method, Any).Invoke(owner, args);

        static ObjectManager Parts => (ObjectManager)typeof(RhinoNestPlugin).GetProperty("Objects", Any).GetValue(RhinoNestPlugin.ThePlugin);

        /// <summary>Runs <paramref name="answer"/> on the first dialog of type T to show (a modal one too).</summary>
        static void Answer<T>(Action<T> answer, Func<T, bool> which = null) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (which == null || which(f)));
                if (form == null) return;
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }

        /// <summary>The plug-in as the host has it, with a presets folder of its own.</summary>
        static void Start()
        {
            if (RhinoNestPlugin.ThePlugin == null) new RhinoNestPlugin();
            typeof(RhinoNestPlugin).GetMethod("ResetObjectManager", Any).Invoke(RhinoNestPlugin.ThePlugin, null);
            typeof(RhinoNestPlugin).GetProperty("ParametersFolder").GetSetMethod(true)
                .Invoke(RhinoNestPlugin.ThePlugin, new object[] { Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "/") });
            RhinoDoc.ActiveDoc.Objects.UnselectAll();
        }

        /// <summary>A dialog with the parts added, the given sheet answered in the sheet selector, and the run's time kept short.</summary>
        static NestingDlg Open(List<Guid> selected, Action<SheetSelector> sheet)
        {
            Start();
            RhinoDoc.ActiveDoc.Objects.Select(selected);
            Answer(sheet);
            var dialog = new NestingDlg();
            dialog.Show();
            var objectList = Get<ListViewEx>(dialog, "objectListView");
            Until(() => objectList.Items.Count == selected.Count && Get<ListView>(dialog, "sheetListView").Items.Count == 1);
            Get<NumericUpDown>(dialog, "NestingCriterionValue").Value = 1;
            Get<NumericUpDown>(dialog, "PolyLineAngleTolerance").Value = 2;
            return dialog;
        }

        static void SizedSheet(SheetSelector selector, decimal x, decimal y)
        {
            Get<NumericUpDown>(selector, "numSizeX").Value = x;
            Get<NumericUpDown>(selector, "numSizeY").Value = y;
            Get<ButtonX>(selector, "btnSheetCreate").PerformClick();
        }

        static void Run(NestingDlg dialog)
        {
            Get<Wizard>(dialog, "wizard").NextButtonControl.PerformClick();
            var run = Get<Button>(dialog, "runButton");
            run.PerformClick();
            Until(() => run.Text == Localize.sStart && Get<SuperTabControl>(dialog, "mainTabs").Enabled);
        }

        static void Select(ComboBoxEx combo, object value) =>
            combo.SelectedIndex = Enumerable.Range(0, combo.Items.Count).First(i => ((ComboBoxItem)combo.Items[i]).Tag.Equals(value));

        static List<Guid> AddParts(params Curve[] curves) => curves.Select(c => RhinoDoc.ActiveDoc.Objects.AddCurve(c)).ToList();

        static int Number(Guid id) => RhinoDoc.ActiveDoc.Objects.ToList().FindIndex(o => o.Id == id) + 1;

        [Fact]
        public void WizardNestsThePartsOnASheetFromTheDocumentAndFinishAddsThem() => Ui.Run(() =>
        {
            var doc = RhinoDoc.ActiveDoc;
            var selected = AddParts(NestingTests.Rect(0, 0, 40, 30), NestingTests.Circle(80, 15, 15));
            var prompted = AddParts(NestingTests.Poly(120, 0, 160, 0, 120, 30))[0];
            var sheetCurve = AddParts(NestingTests.Rect(0, 200, 110, 70))[0];
            var input = Console.In;
            // The sheet is picked in the document, the selector reopens with its size and is accepted;
            // the triangle comes from the selection prompt.
            Console.SetIn(new StringReader(Number(sheetCurve) + "\n" + Number(prompted) + "\n"));
            var dialog = Open(selected, selector =>
            {
                Answer<SheetSelector>(again => Get<ButtonX>(again, "btnSheetCreate").PerformClick());
                Get<Button>(selector, "btnSheetFromCurrent").PerformClick();
            });
            var objectList = Get<ListViewEx>(dialog, "objectListView");
            Call(dialog, "CB_SelectObjectsForNest_Click", null, EventArgs.Empty);
            Until(() => objectList.Items.Count == 3 && objectList.Enabled);
            Console.SetIn(input);
            var sheet = (RhinoNestKernel.Kernel.Sheet.RhinoNestSheet)Get<ListView>(dialog, "sheetListView").Items[0].Tag;
            Assert.Equal(110, sheet.LenX(), 3);
            Assert.Equal(70, sheet.LenY(), 3);

            // Two copies of each part, free rotation, a priority and a criterion, set on all of them.
            Get<ButtonX>(dialog, "selectAllButton").PerformClick();
            Get<DevComponents.Editors.IntegerInput>(dialog, "copiesInput").Value = 2;
            Get<DevComponents.Editors.IntegerInput>(dialog, "priorityInput").Value = 4;
            Select(Get<ComboBoxEx>(dialog, "rotationCombo"), ObjectOrientation.Free);
            Select(Get<ComboBoxEx>(dialog, "criterionCombo"), ObjectCriterion.MinimizeArea);
            Assert.All(Parts.Objects.Values, part => Assert.Equal((2, 4, ObjectOrientation.Free, ObjectCriterion.MinimizeArea),
                (part.Parameters.Copies, part.Parameters.Priority, part.Parameters.Orientation, part.Parameters.Criterion)));
            Get<NumericUpDown>(dialog, "ItemToItemDistance").Value = 2;
            Get<NumericUpDown>(dialog, "ItemToSheetDistance").Value = 1;
            Get<CheckBox>(dialog, "DeleteOriginal").Checked = true;
            Get<CheckBox>(dialog, "SaveSheetLeftovers").Checked = true;
            // Without the undo record the sheets are added all the same.
            Get<CheckBox>(dialog, "undoRecordCheck").Checked = false;
            Get<CheckBox>(dialog, "reportSvgCheck").Checked = true;
            Get<CheckBox>(dialog, "reportHpglCheck").Checked = true;
            Get<CheckBox>(dialog, "reportJpgCheck").Checked = true;

            var before = doc.Objects.Select(o => o.Id).ToList();
            Run(dialog);
            var rows = Get<DataGridViewX>(dialog, "panelGrid").Rows.Count;
            // The document has no name, so the report's base path comes from the save dialog; the
            // report's message box is closed.
            var name = Guid.NewGuid().ToString("N");
            Answer<Form>(save =>
            {
                save.Controls.OfType<ComboBox>().First(c => c.Text == "SheetReports").Text = Path.Combine(Path.GetTempPath(), name);
                ((Button)save.AcceptButton).PerformClick();
                Answer<Form>(box => box.Close(), box => box.GetType().Name == "MessageBoxForm");
            }, save => save.GetType().Name == "DialogForm");
            Get<Wizard>(dialog, "wizard").FinishButtonControl.PerformClick();
            Assert.True(dialog.IsDisposed);
            Assert.NotEmpty(Directory.GetFiles(Path.GetTempPath(), name + "1*"));

            // The added outlines of the sheet's size are the sheets (a leftover may repeat one), the
            // curves of the parts' areas the copies; each copy lies inside one sheet and apart from
            // the others, and the leftovers lie on the sheets and hold none of them.
            var added = doc.Objects.Where(o => !before.Contains(o.Id)).Select(o => (Curve)o.Geometry).ToList();
            Func<Curve, BoundingBox> box = c => c.GetBoundingBox(true);
            var sheets = added.Where(c => Math.Abs(box(c).Diagonal.X - 110) < 1e-6 && Math.Abs(box(c).Diagonal.Y - 70) < 1e-6)
                .GroupBy(c => box(c).Min).Select(g => g.First()).ToList();
            var copies = added.Except(sheets).Where(c => Math.Abs(AreaMassProperties.Compute(c).Area - 1200) < 1 ||
                Math.Abs(AreaMassProperties.Compute(c).Area - 600) < 1 || Math.Abs(AreaMassProperties.Compute(c).Area - 705) < 10).ToList();
            Assert.Equal(6, copies.Count);
            Assert.Equal(rows, sheets.Count);
            foreach (var copy in copies)
            {
                Assert.Single(sheets, s => Curve.PlanarClosedCurveRelationship(copy, s, Plane.WorldXY, 0.001) == RegionContainment.AInsideB);
                Assert.All(copies.Where(c => c != copy), other =>
                    Assert.Equal(RegionContainment.Disjoint, Curve.PlanarClosedCurveRelationship(copy, other, Plane.WorldXY, 0.001)));
            }
            var leftovers = added.Except(copies).Where(c => !sheets.Contains(c)).ToList();
            Assert.NotEmpty(leftovers);
            Assert.All(leftovers, c => Assert.Contains(sheets, s => box(s).Min.X <= box(c).Min.X + 1e-6 && box(s).Min.Y <= box(c).Min.Y + 1e-6 &&
                box(c).Max.X <= box(s).Max.X + 1e-6 && box(c).Max.Y <= box(s).Max.Y + 1e-6));
            Assert.All(leftovers, c => Assert.All(copies, copy =>
                Assert.Equal(PointContainment.Outside, c.Contains(AreaMassProperties.Compute(copy).Centroid, Plane.WorldXY))));
            Assert.All(selected.Append(prompted), id => Assert.Null(doc.Objects.Find(id)));
            Assert.NotNull(doc.Objects.Find(sheetCurve));
        });

        [Fact]
        public void ParametersAndReportFormatsGoToTheFormAndBack() => Ui.Run(() =>
        {
            Start();
            var dialog = new NestingDlg();
            Call(dialog, "ResetWizardState", null, EventArgs.Empty);
            var set = new RhinoNestNestingParameters
            {
                DistanceItemToItem = 1.25, DistanceItemToSheet = 2.5, DistanceSheetToSheetX = 3, DistanceSheetToSheetY = 4,
                SheetPerRow = 6, TimeOut = 7, LimitVariants = 8, Criterion = GlobalNestingCriterion.MaxFreeSpace,
                AutomaticNesting = true, RectangularShape = true, DeleteOriginal = true, SaveSheetLeftovers = true, FillHoles = true,
                OptimizePolylines = true, PolylineTolerance = 0.00002, PolylineAngleTolerance = 0.00003, PolylineDistanceTolerance = 0.00004
            };
            typeof(NestingDlg).GetField("nestingParameters", Any).SetValue(dialog, set);
            Call(dialog, "ApplyParametersToForm");
            typeof(NestingDlg).GetField("nestingParameters", Any).SetValue(dialog, new RhinoNestNestingParameters());
            Call(dialog, "ReadParametersFromForm");
            var read = Get<RhinoNestNestingParameters>(dialog, "nestingParameters");
            foreach (var property in typeof(RhinoNestNestingParameters).GetProperties(BindingFlags.Instance | BindingFlags.Public))
                Assert.Equal(property.GetValue(set), property.GetValue(read));

            var formats = ReportTarget.SVG | ReportTarget.HPGL | ReportTarget.JPG;
            Call(dialog, "SetReportCheckboxes", formats);
            Assert.Equal(formats, (ReportTarget)Call(dialog, "GetSelectedReportTargets"));
            dialog.Dispose();
        });

        [Fact]
        public void CancelStopsTheRunAndFinishThenAddsNothing() => Ui.Run(() =>
        {
            var doc = RhinoDoc.ActiveDoc;
            var selected = AddParts(NestingTests.Rect(0, -100, 10, 10));
            var dialog = Open(selected, selector => SizedSheet(selector, 1000, 1000));
            Assert.Equal(1000, ((RhinoNestKernel.Kernel.Sheet.RhinoNestSheet)Get<ListView>(dialog, "sheetListView").Items[0].Tag).LenX(), 3);
            Get<ListViewEx>(dialog, "objectListView").Items[0].Selected = true;
            Get<DevComponents.Editors.IntegerInput>(dialog, "copiesInput").Value = 2000;
            Get<NumericUpDown>(dialog, "NestingCriterionValue").Value = 60;

            var before = doc.Objects.Count();
            var run = Get<Button>(dialog, "runButton");
            Get<Wizard>(dialog, "wizard").NextButtonControl.PerformClick();
            run.PerformClick();
            Assert.False(Get<SuperTabControl>(dialog, "mainTabs").Enabled);
            run.PerformClick();
            Assert.Equal(Localize.sStopping___, Get<ProgressBarX>(dialog, "progressBar").Text);
            Until(() => run.Text == Localize.sStart && run.Enabled);
            Assert.Empty(Get<List<SheetResult>>(dialog, "nestingResults"));
            Get<Wizard>(dialog, "wizard").FinishButtonControl.PerformClick();
            Assert.Equal(before, doc.Objects.Count());
            Assert.NotNull(doc.Objects.Find(selected[0]));
        });
    }
}
