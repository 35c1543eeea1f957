using System.Linq;
using Geometry;
using Rhino.Geometry;
using Xunit;
using static Tests.NestingTests;

namespace Tests
{
    /// <summary>The curve tools behind the plug-in's close, connect, offset, tab and check commands.</summary>
    public class KernelCurveToolTests
    {
        [Fact]
        public void ClosingAPairAndConnectingTwoOutlinesMakeOneClosedCurve()
        {
            // Close two curves: the end-to-end connectors, or the crossed ones when those would cross.
            var bottom = Open(0, 0, 50, 0);
            foreach (var top in new[] { Open(0, 20, 25, 30, 50, 20), Open(50, 20, 25, 30, 0, 20) })
            {
                Assert.True(GeometryHelpers.TryCloseCurvePair(bottom, top, out var closed));
                Assert.True(closed.IsClosed);
                Assert.Equal(1250, Area(closed), 6);
            }
            Assert.False(GeometryHelpers.TryCloseCurvePair(Rect(0, 0, 5, 5), bottom, out var none));
            Assert.Null(none);

            // Connect two squares through a bridge 4 wide at the picked point.
            var left = Rect(0, 0, 20, 20);
            var right = Rect(30, 0, 20, 20);
            Assert.True(GeometryHelpers.TryBuildSplitCurves(left, right, new Point3d(25, 10, 0), 4, out var bridge));
            Assert.Equal(new[] { 12.0, 10, 8 }, bridge.Select(l => l.PointAtStart.Y));
            Assert.All(new[] { bridge[0], bridge[2] }, l => Assert.Equal(10, l.GetLength(), 6));
            var joined = GeometryHelpers.JoinEndpointCurves(left, right, bridge[0], bridge[2]);
            Assert.True(joined.IsClosed);
            Assert.Equal(400 + 400 + 40, Area(joined), 6);
        }

        [Fact]
        public void OffsetGivesOneCurveToEachSideAtItsDistance()
        {
            // Either way round: the first distance to the right of the curve in its own plane (outside), the second to the other side.
            foreach (var rect in new[] { Rect(0, 0, 40, 20), Poly(0, 0, 0, 20, 40, 20, 40, 0) })
            {
                Assert.True(GeometryHelpers.TryOffsetCurve(rect, 2, 3, 0.001, CurveOffsetCornerStyle.Sharp, out var first, out var second));
                Assert.Equal(44 * 24, Area(first.Single()), 6);
                Assert.Equal(34 * 14, Area(second.Single()), 6);
            }
            // A distance within the tolerance leaves that side out.
            Assert.True(GeometryHelpers.TryOffsetCurve(Rect(0, 0, 40, 20), 2, 0, 0.001, CurveOffsetCornerStyle.Sharp, out var one, out var empty));
            Assert.Single(one);
            Assert.Empty(empty);
            var skew = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0), new Point3d(0, 10, 5) });
            Assert.False(GeometryHelpers.TryOffsetCurve(skew, 2, 2, 0.001, CurveOffsetCornerStyle.Sharp, out _, out _));
            Assert.False(GeometryHelpers.TryOffsetCurve(null, 2, 2, 0.001, CurveOffsetCornerStyle.Sharp, out _, out _));
        }

        [Fact]
        public void SplittingAroundAPointCutsAGapOfTheSpacing()
        {
            // A closed curve: the gap piece first, then the rest of the loop.
            Assert.True(GeometryHelpers.TrySplitAroundPoint(Rect(0, 0, 40, 20), new Point3d(20, -1, 0), 4, out var pieces));
            Assert.Equal(2, pieces.Length);
            Assert.True(pieces[0].PointAtStart.DistanceTo(new Point3d(18, 0, 0)) < 1e-9 && pieces[0].PointAtEnd.DistanceTo(new Point3d(22, 0, 0)) < 1e-9);
            Assert.Equal(116, pieces[1].GetLength(), 6);
            // An open line: the gap and both ends.
            Assert.True(GeometryHelpers.TrySplitAroundPoint(new LineCurve(new Point3d(0, 0, 0), new Point3d(100, 0, 0)), new Point3d(30, 1, 0), 10, out pieces));
            Assert.Equal(new[] { 10.0, 25, 65 }, pieces.Select(p => p.GetLength()));
            Assert.Equal(25, pieces[0].PointAtStart.X, 6);
            // A spacing longer than the curve makes it all gap; no spacing is refused.
            var small = Rect(0, 0, 4, 4);
            Assert.True(GeometryHelpers.TrySplitAroundPoint(small, Point3d.Origin, 20, out pieces));
            Assert.Same(small, pieces[0]);
            Assert.All(pieces.Skip(1), Assert.Null);
            Assert.False(GeometryHelpers.TrySplitAroundPoint(Rect(0, 0, 4, 4), Point3d.Origin, 0, out _));
        }

        [Fact]
        public void ValidationNamesTheFirstFault()
        {
            GeometryHelpers.ValidationResult state;
            Assert.True(GeometryHelpers.ValidateClosedCurve(Rect(0, 0, 10, 10), out state, false));
            Assert.Equal(GeometryHelpers.ValidationResult.Valid, state);
            Assert.False(GeometryHelpers.ValidateClosedCurve(null, out state, true));
            Assert.Equal(GeometryHelpers.ValidationResult.Null, state);
            Assert.False(GeometryHelpers.ValidateClosedCurve(Open(1, 1, 1, 1), out state, true));
            Assert.Equal(GeometryHelpers.ValidationResult.Invalid, state);
            var open = Open(0, 0, 10, 0);
            Assert.False(GeometryHelpers.ValidateClosedCurve(open, out state, false));
            Assert.Equal(GeometryHelpers.ValidationResult.NotClosed, state);
            Assert.True(GeometryHelpers.ValidateClosedCurve(open, out state, true));
            var tilted = Rect(0, 0, 10, 10);
            tilted.Rotate(0.3, Vector3d.XAxis, Point3d.Origin);
            Assert.False(GeometryHelpers.ValidateClosedCurve(tilted, out state, false));
            Assert.Equal(GeometryHelpers.ValidationResult.NotInPlane, state);
        }
    }
}
