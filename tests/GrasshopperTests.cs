using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.List;
using RhinoNestKernel.Nesting;
using rn_grasshopper;
using Xunit;
using static Tests.NestingTests;

namespace Tests
{
    // Each job through its component as the host solves it (GH_Solver). Nesting, Slice3d and Remap
    // stop at the licence check, which always refuses; their work is tried behind it by making the
    // calls the component makes after the check.
    public class GrasshopperTests
    {
        // The add-on loads rn_grasshopper.gha by its path; so do the tests (from the build folder:
        // the runner runs a shadow copy).
        static GrasshopperTests()
        {
            string gha = Path.Combine(Path.GetDirectoryName(new Uri(typeof(GrasshopperTests).Assembly.CodeBase).LocalPath), "rn_grasshopper.gha");
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == "rn_grasshopper" ? Assembly.LoadFrom(gha) : null;
        }

        static List<object> Goo(params GeometryBase[] geometry) => geometry.Select(g => g is Curve c ? (object)new GH_Curve(c) : new GH_Brep((Brep)g)).ToList();

        static IReadOnlyList<IReadOnlyList<object>> Solve(GH_Component component, params object[] inputs) =>
            GH_Solver.Solve(component, inputs.Select(i => i == null ? null : i as IEnumerable<object> ?? new[] { i }).ToArray());

        static Brep Box(double x0, double y0, double z0, double x1, double y1, double z1) => Brep.CreateFromBox(new BoundingBox(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1)));

        static BoundingBox Bounds(GeometryBase g) => g.GetBoundingBox(true);

        static void AssertStopsAtTheLicence(GH_Component component, params object[] inputs)
        {
            Assert.All(Solve(component, inputs), output => Assert.Empty(output));
            Assert.Contains(RNLocalization.Localize.sRhinoNest_Invalid_License, component.RuntimeMessages(GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void CreatorGivesEachPartItsCopiesPriorityCriterionAndOrientation()
        {
            Func<object[], List<RhinoNestObjectParameters>> create = inputs =>
                Solve(new gh_RhinoNestObjecCreator(), inputs)[0].Cast<gh_goo_RhinoNestObject>().Select(g => g.Value.Parameters).ToList();
            var given = create(new object[] { Goo(Rect(0, 0, 20, 20), Rect(30, 0, 40, 15)), 3, 2, "MinimizeArea", "Angle90" });
            Assert.Equal(2, given.Count);
            Assert.NotSame(given[0], given[1]);
            Assert.All(given, p => Assert.Equal(new object[] { 3, 3, 2, ObjectCriterion.MinimizeArea, ObjectOrientation.Angle90 },
                new object[] { p.Copies, p.RemainingCopies, p.Priority, p.Criterion, p.Orientation }));
            var defaults = create(new object[] { Goo(Rect(0, 0, 20, 20)) }).Single();
            Assert.Equal(new object[] { 1, 1, ObjectCriterion.GivenOrientationAsBasicOne, ObjectOrientation.Fixed },
                new object[] { defaults.Copies, defaults.Priority, defaults.Criterion, defaults.Orientation });
            // An open curve makes no part, and the component gives nothing.
            Assert.Empty(create(new object[] { Goo(Open(0, 0, 10, 0)) }));
        }

        [Fact]
        public void NestingParametersGivesTheValuesGivenOrTheDefaults()
        {
            Func<object[], RhinoNestNestingParameters> parameters = inputs =>
                ((gh_goo_nesting_parameters)Solve(new gh_nesting_parameters(), inputs)[0].Single()).Value;
            var given = parameters(new object[] { "MinX", 2.0, 1.5, 7, 3, true });
            Assert.Equal(new object[] { GlobalNestingCriterion.MinX, 2.0, 1.5, 7, 3, true },
                new object[] { given.Criterion, given.DistanceItemToItem, given.DistanceItemToSheet, given.TimeOut, given.LimitVariants, given.RectangularShape });
            var defaults = parameters(new object[0]);
            Assert.Equal(new object[] { GlobalNestingCriterion.MaxFreeSpace, 0.0, 0.0, 100, 10, false },
                new object[] { defaults.Criterion, defaults.DistanceItemToItem, defaults.DistanceItemToSheet, defaults.TimeOut, defaults.LimitVariants, defaults.RectangularShape });
        }

        [Fact]
        public async Task NestingStopsAtTheLicenceAndItsRunNestsTheItemsOnTheSheet()
        {
            var items = Solve(new gh_RhinoNestObjecCreator(), Goo(Rect(0, 0, 20, 20)), 4)[0].Concat(Goo(Rect(0, 0, 200, 10))).ToList();
            Curve sheet = Rect(10, 20, 50, 50);
            AssertStopsAtTheLicence(new gh_nesting(), items, new GH_Curve(sheet));

            Assert.True(RhinoNestHelpers.NestingHelpers.CollectNestingObjects(items, out ObjectManager objects));
            var parts = new List<PartialResult>();
            var run = new RhinoNestNestingFull();
            run.OnNestingPartialResult += (s, e) => parts.Add(e);
            await run.NestAsync(objects, new List<RhinoNestSheet> { new RhinoNestSheet(sheet, Rhino.UnitSystem.None, true) }, new gh_goo_nesting_parameters().Value, CancellationToken.None, null);
            // As the component groups them: the sheet outline moved back where it was given (its
            // translation took its lower corner to the origin), then each copy moved so after its
            // own placement.
            var groups = parts.Select(p =>
            {
                Assert.Equal(new Vector3d(-10, -20, 0), p.Sheet.Translation);
                var move = Transform.Translation(-p.Sheet.Translation);
                var outline = p.Sheet.OriginalCurve.DuplicateCurve();
                outline.Transform(move);
                return new[] { outline }.Concat(p.Panel.Select(k =>
                {
                    var copy = objects.Objects[k.ItemIdent].ExternalCurve.DuplicateCurve();
                    copy.Transform(move * k.ToTransform());
                    return copy;
                })).ToList();
            }).ToList();
            Assert.Equal(5, groups.Single().Count);
            Assert.Equal(Bounds(sheet), Bounds(groups[0][0]));
            Assert.All(groups[0].Skip(1), copy => Assert.Equal(PointContainment.Inside, groups[0][0].Contains(Bounds(copy).Center, Plane.WorldXY)));
            // What is left over is the bar longer than the sheet.
            Assert.Equal(new[] { 0, 1 }, objects.Objects.Values.Select(o => o.Parameters.RemainingCopies));
        }

        [Fact]
        public void Slice3dStopsAtTheLicenceAndItsRunSlicesTheSolid()
        {
            Brep solid = Box(0, 0, 5, 30, 20, 15);
            AssertStopsAtTheLicence(new Gh_Slice3d(), Goo(solid), 1.5, 0.0, 4, true, false, new Vector3d(1, 0, 0));

            Func<bool, List<BoundingBox>> slice = remap =>
            {
                var slices = KernelRemapSliceTests.Slices(KernelRemapSliceTests.Slicer(solid, true, new Vector3d(1, 0, 0), 1.5, 4)).Select(s => s.SliceGeometry).ToList();
                if (!remap)
                    return slices.Select(Bounds).ToList();
                var remap3d = new RhinoNestKernel.Remap.RhinoNestRemap();
                remap3d.SetObjects(slices);
                remap3d.Compute();
                return remap3d.GetTransformedGeometry().Select(Bounds).ToList();
            };
            // Four slices 1.5 thick, a step of 30 / 4 apart across X, each the solid's full section.
            var standing = slice(false);
            Assert.Equal(new[] { 3.0, 10.5, 18.0, 25.5 }, standing.Select(b => Math.Round(b.Min.X, 6)));
            Assert.All(standing, b => Assert.Equal(new[] { 1.5, 20, 10 }, new[] { b.Max.X - b.Min.X, b.Max.Y - b.Min.Y, b.Max.Z - b.Min.Z }.Select(v => Math.Round(v, 6))));
            // Remapped, they lie flat on the XY plane, side by side.
            var flat = slice(true);
            Assert.All(flat, b => Assert.Equal(new[] { 0, 1.5 }, new[] { Math.Round(b.Min.Z, 6), Math.Round(b.Max.Z, 6) }));
            Assert.True(flat.Zip(flat.Skip(1), (a, b) => b.Min.X >= a.Max.X).All(x => x));
        }

        [Fact]
        public async Task RemapStopsAtTheLicenceAndItsRunLaysTheSolidsFlatWithTheirListTexts()
        {
            var solids = new[] { Box(0, 0, 5, 30, 20, 15), Box(50, 0, 0, 60, 40, 25) };
            AssertStopsAtTheLicence(new Gh_remap(), Goo(solids), true, "P", 10.0, (int)ListType.Text);

            var remap = new RhinoNestKernel.Tools.Remap();
            await remap.SetInput(solids.Select(s => new InputItem { Id = Guid.NewGuid(), Geometry = s }), CancellationToken.None);
            await remap.SortItemsToRemap(CancellationToken.None);
            await remap.ComputeItemsTransform(RhinoNestKernel.Remap.MinimizeCriterion.X, CancellationToken.None, null);
            await remap.PositionItems(CancellationToken.None);
            int number = 0;
            remap.RemapItems.ForEach(item => item.Name = string.Format("{0}{1}", "P", number++));
            remap.RemapItems.ForEach(item => item.ListInfo = Geometry.NestingHelper.CreateListInfo(item.InputObject, ListType.Text, item.Name, true, 10.0, 1.0, 0.1, new Transform?(item.TransformToCenter)));
            // Grouped by the component, with its TS of 10.
            var component = new Gh_remap();
            typeof(Gh_remap).GetField("resultGroups", PluginJobTests.Any).SetValue(component, new List<GH_GeometryGroup>());
            typeof(Gh_remap).GetField("textSize", PluginJobTests.Any).SetValue(component, 10.0);
            remap.RemapItems.ForEach(item => typeof(Gh_remap).GetMethod("AddRemapItemGroup", PluginJobTests.Any).Invoke(component, new object[] { item }));
            var groups = (List<GH_GeometryGroup>)typeof(Gh_remap).GetField("resultGroups", PluginJobTests.Any).GetValue(component);
            var laid = groups.Select(g => Bounds(((GH_Brep)g.Objects[0]).Value)).ToList();
            // Each on its largest face, its least extent in X, hanging from 1.5 below the input.
            Assert.Equal(new[] { new[] { 20.0, 30, 10 }, new[] { 25.0, 40, 10 } },
                laid.Select(b => new[] { b.Max.X - b.Min.X, b.Max.Y - b.Min.Y, b.Max.Z - b.Min.Z }.Select(v => Math.Round(v, 6)).ToArray()));
            Assert.All(laid, b => Assert.Equal(new[] { 0, -1.5 }, new[] { Math.Round(b.Min.Z, 6), Math.Round(b.Max.Y, 6) }));
            Assert.Equal(new[] { "P0", "P1" }, remap.RemapItems.Select(item => item.ListInfo.ListData));
            // Each label's outlines lie on its solid, TS high at most (a round glyph overshoots a little).
            Func<BoundingBox, Point3d, bool> within = (b, p) => new[] { p.X - b.Min.X, p.Y - b.Min.Y, p.Z - b.Min.Z, b.Max.X - p.X, b.Max.Y - p.Y, b.Max.Z - p.Z }.All(d => d > -1e-6);
            for (int i = 0; i < 2; i++)
            {
                var label = groups[i].Objects.Skip(1).Cast<GH_Curve>().Select(c => Bounds(c.Value)).ToList();
                Assert.NotEmpty(label);
                Assert.All(label, b => Assert.True(within(laid[i], b.Min) && within(laid[i], b.Max)));
                Assert.InRange(label.Max(b => b.Max.Y) - label.Min(b => b.Min.Y), 1, 11);
            }
        }

        [Fact]
        public void NestingResultSortLaysTheSheetsInRowsFromTheStartPoint()
        {
            Func<object, object, object, List<BoundingBox>> sort = (itemsPerRow, xDistance, yDistance) => Solve(new rn_NestingResultSort(), "10,100", itemsPerRow, xDistance, yDistance,
                Goo(Rect(0, 0, 40, 20), Rect(0, 0, 30, 50), Rect(0, 0, 10, 10), Rect(0, 0, 20, 10), Rect(0, 0, 10, 10)))[0].Cast<GH_GeometryGroup>().Select(g => g.GetBoundingBox(Transform.Identity)).ToList();
            Func<BoundingBox, double[]> topLeft = b => new[] { b.Min.X, b.Max.Y };
            // Two a row: the second 2 after the first, each next row 3 under its row's tallest.
            Assert.Equal(new[] { new[] { 10.0, 100 }, new[] { 52.0, 100 }, new[] { 10.0, 47 }, new[] { 22.0, 47 }, new[] { 10.0, 34 } }, sort(2, 2.0, 3.0).Select(topLeft));
            // Defaults (3 a row, 1.5 apart), and a row count of 0 that never ends the row.
            Assert.Equal(new[] { new[] { 10.0, 100 }, new[] { 51.5, 100 }, new[] { 83.0, 100 }, new[] { 10.0, 48.5 }, new[] { 31.5, 48.5 } }, sort(null, null, null).Select(topLeft));
            Assert.Equal(new[] { 10.0, 52, 84, 96, 118 }, sort(0, 2.0, 3.0).Select(b => b.Min.X));
        }
    }
}
