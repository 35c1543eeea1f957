using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Rhino.Geometry;
using RhinoNestKernel;
using RhinoNestKernel.Kernel;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using Xunit;

namespace Tests
{
    public class NestingTests
    {
        internal static Curve Poly(params double[] xy)
        {
            var points = new List<Point3d>();
            for (int i = 0; i < xy.Length; i += 2)
                points.Add(new Point3d(xy[i], xy[i + 1], 0));
            points.Add(points[0]);
            return new PolylineCurve(points);
        }

        internal static Curve Open(params double[] xy) => new PolylineCurve(Enumerable.Range(0, xy.Length / 2).Select(i => new Point3d(xy[2 * i], xy[2 * i + 1], 0)));

        internal static Curve Rect(double x, double y, double w, double h) => Poly(x, y, x + w, y, x + w, y + h, x, y + h);

        internal static Curve Circle(double x, double y, double r)
        {
            var points = Enumerable.Range(0, 72).Select(i => new Point3d(x + r * Math.Cos(i * Math.PI / 36), y + r * Math.Sin(i * Math.PI / 36), 0)).ToList();
            points.Add(points[0]);
            return new PolylineCurve(points);
        }

        static RhinoNestObject Part(int copies, ObjectOrientation orientation, params Curve[] curves)
        {
            var part = RhinoNestObject.CreateFromGeometry(curves);
            part.Parameters = new RhinoNestObjectParameters(copies, 0, orientation);
            return part;
        }

        static RhinoNestNestingParameters Parameters(double itemToItem, double itemToSheet, bool fillHoles = false)
        {
            var parameters = RhinoNestNestingParameters.Default;
            parameters.TimeOut = 5;
            parameters.LimitVariants = 2;
            parameters.DistanceItemToItem = itemToItem;
            parameters.DistanceItemToSheet = itemToSheet;
            parameters.FillHoles = fillHoles;
            return parameters;
        }

        static List<RhinoNestSheet> Sheets(params double[] sizes) =>
            Enumerable.Range(0, sizes.Length / 2).Select(i => new RhinoNestSheet(Rect(0, 0, sizes[2 * i], sizes[2 * i + 1]), Rhino.UnitSystem.None, true)).ToList();

        /// <summary>A placed copy: its curves moved to where the nesting put them.</summary>
        internal class Placed
        {
            public int Sheet, Item;
            public double Angle;
            public Curve Outline;
            public List<Curve> Curves;
        }

        internal static List<Placed> Place(ObjectManager objects, IEnumerable<PartialResult> results) =>
            results.SelectMany(r => r.Panel.Select(k =>
            {
                var move = k.ToTransform();
                var part = objects.Objects[k.ItemIdent];
                Func<Curve, Curve> moved = c => { var copy = c.DuplicateCurve(); copy.Transform(move); return copy; };
                return new Placed
                {
                    Sheet = r.Sheet.Id, Item = k.ItemIdent, Angle = k.Angle, Outline = moved(part.ExternalCurve),
                    Curves = part.ContainedCurves.Select(moved).ToList()
                };
            })).ToList();

        internal static double Area(Curve c) => AreaMassProperties.Compute(c).Area;

        internal static double Gap(Curve a, Curve b)
        {
            Curve.GetDistancesBetweenCurves(a, b, 0.001, out _, out _, out _, out var min, out _, out _);
            return min;
        }

        internal static void AssertBox(BoundingBox expected, BoundingBox actual) =>
            Assert.True(expected.Min.DistanceTo(actual.Min) < 1e-6 && expected.Max.DistanceTo(actual.Max) < 1e-6, $"expected {expected.Min}..{expected.Max}, got {actual.Min}..{actual.Max}");

        static void AssertLayout(List<RhinoNestSheet> sheets, List<Placed> placed, double itemToItem, double itemToSheet)
        {
            const double tolerance = 0.05;
            foreach (var copy in placed)
            {
                var sheet = sheets.Single(s => s.Id == copy.Sheet).OriginalCurve;
                Assert.Equal(PointContainment.Inside, sheet.Contains(copy.Outline.PointAtStart, Plane.WorldXY));
                Assert.True(Gap(sheet, copy.Outline) >= itemToSheet - tolerance, "item to sheet distance");
            }
            foreach (var a in placed)
                foreach (var b in placed.Where(b => b != a && b.Sheet == a.Sheet))
                {
                    Assert.True(a.Curves.All(ca => b.Curves.All(cb => Gap(ca, cb) >= itemToItem - tolerance)), "item to item distance");
                    // A copy may lie inside another's outline only inside one of its holes.
                    if (a.Outline.Contains(b.Outline.PointAtStart, Plane.WorldXY) == PointContainment.Inside)
                        Assert.Contains(a.Curves.Where(c => c != a.Curves[0]), hole => hole.Contains(b.Outline.PointAtStart, Plane.WorldXY) == PointContainment.Inside);
                }
        }

        [Fact]
        public void NestingPlacesEveryCopyInsideItsSheetsKeepingTheDistances()
        {
            var objects = new ObjectManager();
            objects.Add(Part(6, ObjectOrientation.Fixed, Rect(200, 0, 40, 20)));
            objects.Add(Part(3, ObjectOrientation.Angle90, Poly(0, 0, 30, 0, 30, 10, 10, 10, 10, 30, 0, 30)));
            objects.Add(Part(2, ObjectOrientation.Fixed, Rect(0, 0, 50, 50), Rect(10, 10, 30, 30)));
            objects.Add(Part(4, ObjectOrientation.Fixed, Circle(0, 0, 8)));
            objects.Add(Part(1, ObjectOrientation.Fixed, Rect(0, 0, 300, 10)));
            var sheets = Sheets(100, 100, 120, 80);
            var parameters = Parameters(2, 3);

            var results = new RhinoNestNestingFull().NestCollectingResults(objects, sheets, parameters);
            var placed = Place(objects, results);

            // Everything but the part longer than any sheet is placed, over both sheets.
            Assert.Equal(15, placed.Count);
            Assert.Equal(1, objects.TotalRemainingCopies());
            Assert.Equal(1, objects.Objects.Values.Single(o => o.ExternalCurve.GetLength() > 600).Parameters.RemainingCopies);
            Assert.Equal(2, placed.Select(p => p.Sheet).Distinct().Count());
            AssertLayout(sheets, placed, 2, 3);
        }

        [Fact]
        public void RotationCriterionAndFillHolesChangeTheResultAsTheirNamesSay()
        {
            // A bar that only fits the sheet when turned a quarter.
            Func<ObjectOrientation, int> barsPlaced = orientation =>
            {
                var objects = new ObjectManager();
                objects.Add(Part(1, orientation, Rect(0, 0, 80, 20)));
                return Place(objects, new RhinoNestNestingFull().NestCollectingResults(objects, Sheets(40, 100), Parameters(0, 0))).Count;
            };
            Assert.Equal(0, barsPlaced(ObjectOrientation.Fixed));
            Assert.Equal(1, barsPlaced(ObjectOrientation.Angle90));

            // The criterion decides the side the parts gather on.
            Func<GlobalNestingCriterion, double> meanX = criterion =>
            {
                var objects = new ObjectManager();
                objects.Add(Part(4, ObjectOrientation.Fixed, Rect(0, 0, 20, 10)));
                var parameters = Parameters(0, 0);
                parameters.Criterion = criterion;
                return Place(objects, new RhinoNestNestingFull().NestCollectingResults(objects, Sheets(100, 100), parameters)).Average(p => p.Outline.GetBoundingBox(true).Center.X);
            };
            Assert.True(meanX(GlobalNestingCriterion.MinX) < 20);
            Assert.True(meanX(GlobalNestingCriterion.LowerRightPoint) > 80);

            // With fill holes, small parts go into the frame's hole.
            Func<bool, List<Placed>> frameAndSquares = fillHoles =>
            {
                var objects = new ObjectManager();
                objects.Add(Part(1, ObjectOrientation.Fixed, Rect(0, 0, 60, 60), Rect(10, 10, 40, 40)));
                objects.Add(Part(3, ObjectOrientation.Fixed, Rect(0, 0, 10, 10)));
                var sheets = Sheets(100, 100);
                var placed = Place(objects, new RhinoNestNestingFull().NestCollectingResults(objects, sheets, Parameters(1, 1, fillHoles)));
                Assert.Equal(4, placed.Count);
                AssertLayout(sheets, placed, 1, 1);
                return placed;
            };
            Func<List<Placed>, int> inFrame = placed =>
            {
                var frame = placed.Single(p => p.Curves.Count == 2);
                return placed.Count(p => p != frame && frame.Outline.Contains(p.Outline.PointAtStart, Plane.WorldXY) == PointContainment.Inside);
            };
            Assert.Equal(0, inFrame(frameAndSquares(false)));
            Assert.True(inFrame(frameAndSquares(true)) > 0);
        }

        [Fact]
        public void PartialResultsArriveSheetBySheetAndCancelStopsTheRun()
        {
            var objects = new ObjectManager();
            objects.Add(Part(12, ObjectOrientation.Fixed, Rect(0, 0, 30, 30)));
            var nesting = new RhinoNestNestingFull();
            var partials = new List<PartialResult>();
            var cancel = new CancellationTokenSource();
            var progress = new List<double>();
            nesting.OnNestingPartialResult += (s, e) => { partials.Add(e); cancel.Cancel(); };

            var remaining = nesting.NestAsync(objects, Sheets(65, 65, 65, 65, 65, 65), Parameters(0, 0), cancel.Token, new SyncProgress(progress)).Result;

            // One sheet took four squares, then the run stopped.
            Assert.Single(partials);
            Assert.Equal(4, partials[0].Panel.Count);
            Assert.Equal(8, remaining);
            Assert.Equal(new[] { 8.0 / 12 }, progress);

            // A run that starts cancelled places nothing: every copy is left.
            var again = new RhinoNestNestingFull();
            again.OnNestingPartialResult += (s, e) => partials.Add(e);
            Assert.Equal(12, again.NestAsync(objects, Sheets(65, 65), Parameters(0, 0), cancel.Token).Result);
            Assert.Single(partials);
        }

        [Fact]
        public void SheetEditsKeepTheObstaclesAndLeaveTheSourceSheetAsItWas()
        {
            var sheet = new RhinoNestSheet(Rect(0, 0, 100, 50), Rhino.UnitSystem.None, true) { FixedSheetObj = new List<Curve> { Rect(10, 10, 5, 5) } };
            var obstacle = new BoundingBox(new Point3d(10, 10, 0), new Point3d(15, 15, 0));
            // The same sizes keep the obstacle; scaling makes a new sheet and leaves the source's size.
            AssertBox(obstacle, RhinoNestSheet.GetEditedSheetCurveFromLengths(sheet, 100, 50).FixedSheetObj.Single().GetBoundingBox(true));
            Assert.Equal(200, RhinoNestSheet.ScaleSheet(sheet, 2).LenX(), 6);
            Assert.Equal(100, sheet.OriginalCurve.GetBoundingBox(true).Max.X, 6);
            // A cut inside the sheet becomes one more obstacle of a new sheet; the source's stays put.
            var cut = RhinoNestSheet.SplitSheetAroundCurves(sheet, new List<Curve> { Rect(40, 20, 10, 10) }, 8, 1, Transform.Translation(10, 0, 0)).Single();
            Assert.Equal(2, cut.FixedSheetObj.Count);
            AssertBox(obstacle, sheet.FixedSheetObj.Single().GetBoundingBox(true));

            // An obstacle that cannot be grown (a flat one) is scaled instead.
            var flat = new RhinoNestSheet(Rect(0, 0, 100, 50), Rhino.UnitSystem.None, true) { FixedSheetObj = new List<Curve> { Poly(40, 25, 60, 25, 60, 25, 40, 25) } };
            Assert.True(flat.GetFixedObjects(new Point3d(0, 0, 0), new Point3d(100, 50, 0), 10, 4, out var grown));
            Assert.Single(grown);
        }

        [Fact]
        public void APieceRunningPastTheRowEndCannotBePlaced()
        {
            var piece = new MObject { Width = 2, Evaluations = new List<Evaluate> { new Evaluate(), new Evaluate() } };
            var row = new RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues(1) { Evaluations = new List<Evaluate> { new Evaluate(), new Evaluate(), new Evaluate() } };
            Assert.True(FeasibleStrip.CanPlaceStrip(piece, 3, 0, row));
            Assert.False(FeasibleStrip.CanPlaceStrip(piece, 4, 0, row));
        }

        class SyncProgress : IProgress<double>
        {
            private readonly List<double> values;
            public SyncProgress(List<double> values) { this.values = values; }
            public void Report(double value) => values.Add(value);
        }
    }
}
