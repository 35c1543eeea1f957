using System;
using System.Linq;
using Geometry;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using Xunit;
using static Tests.NestingTests;

namespace Tests
{
    public class InputCheckTests
    {
        [Fact]
        public void SelectionMakesOnePartPerOutlineCarryingWhatLiesInside()
        {
            var outer = Rect(0, 0, 50, 50);
            var inner = Rect(10, 10, 10, 10);
            var engraving = Open(30, 30, 40, 40);
            var circle = Circle(100, 0, 10);
            var duplicate = Circle(100, 0, 10);
            var stray = Open(300, 30, 340, 40);
            var selection = new DocumentObjectSelection();
            selection.AddObjects(new GeometryBase[] { outer, inner, engraving, circle, duplicate, stray }.Select(g => new InputItem { Geometry = g, Id = Guid.NewGuid() }));

            var parts = selection.ObjectsToNest.Objects.Values.OrderBy(p => p.ExternalCurve.GetBoundingBox(true).Min.X).ToList();
            // The inner square and the open curve go with the square that holds them; the
            // duplicate circle makes no second part; an open curve outside every part is left out.
            Assert.Equal(2, parts.Count);
            Assert.Equal(3, parts[0].ContainedGeometry.Count);
            Assert.Contains(parts[0].ContainedGeometry, g => g is Curve c && !c.IsClosed);
            Assert.Equal(2500, AreaMassProperties.Compute(parts[0].ExternalCurve).Area, 3);
            Assert.Equal(2, parts[1].ContainedGeometry.Count);
            Assert.DoesNotContain(parts.SelectMany(p => p.ContainedGeometry), g => g.GetBoundingBox(true).Min.X >= 300);
        }

        [Fact]
        public void CurveGrouperNestsCurvesByContainment()
        {
            var outer = Rect(0, 0, 50, 50);
            var inner = Rect(10, 10, 20, 20);
            var innermost = Rect(15, 15, 5, 5);
            var crossing = Rect(40, 40, 20, 20);
            var open = Open(12, 12, 14, 14);
            var raised = Rect(10, 10, 20, 20);
            raised.Translate(new Vector3d(0, 0, 5));

            Assert.Equal(1, CurveGrouper.ClassifyCurvePair(outer, inner, false));
            Assert.Equal(0, CurveGrouper.ClassifyCurvePair(inner, outer, false));
            Assert.Equal(2, CurveGrouper.ClassifyCurvePair(outer, crossing, false));
            Assert.Equal(3, CurveGrouper.ClassifyCurvePair(outer, open, false));
            Assert.Equal(1, CurveGrouper.ClassifyCurvePair(outer, open, true));
            Assert.Equal(3, CurveGrouper.ClassifyCurvePair(outer, raised, false));

            var groups = CurveGrouper.GroupCurves(new[] { innermost, crossing, outer, inner }.ToList());
            Assert.Equal(2, groups.Count);
            var top = groups.Single(g => g.SourceIndex == 2);
            Assert.Equal(3, top.Children.Single().SourceIndex);
            Assert.Equal(0, top.Children.Single().Children.Single().SourceIndex);
            Assert.Null(groups.Single(g => g.SourceIndex == 1).Children);

            // An outline given after two separate ones that it encloses holds them both.
            var around = CurveGrouper.GroupCurves(new[] { innermost, Rect(35, 5, 5, 5), outer }.ToList()).Single();
            Assert.Equal(2, around.SourceIndex);
            Assert.Equal(new[] { 0, 1 }, around.Children.Select(c => c.SourceIndex).OrderBy(i => i));
        }

        [Fact]
        public void CurveGrouperSplitsAnOutlineWherePartOfItComesCloserThanTheThickness()
        {
            // A bump from the bottom comes within 1 of the top, which is the edge that closes the outline.
            var outline = Poly(0, 20, 0, 0, 18, 0, 18, 19, 22, 19, 22, 0, 40, 0, 40, 20);
            outline.TryGetPolyline(out var edges);
            var pieces = CurveGrouper.SplitCurveAtPolylineIntersections(3, outline, edges);
            Assert.Equal(2, pieces.Count);
            Assert.All(pieces, piece => Assert.True(piece.IsClosed));
            Assert.Single(pieces, piece => piece.GetBoundingBox(true).Max.X <= 18 + 1e-6);
            // The variant that rounds the corners first takes the same outline without throwing.
            outline.TryGetPolyline(out edges);
            Assert.NotEmpty(CurveGrouper.SplitCurveWithPreprocessing(3, outline, edges));
        }
    }
}
