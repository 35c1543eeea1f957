using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel.Remap;
using RhinoNestKernel.Slice3D;
using Xunit;
using static Tests.NestingTests;

namespace Tests
{
    /// <summary>Remap (planar parts laid flat on XY) and Slice 3D (solids cut into plates or sections).</summary>
    public class KernelRemapSliceTests
    {
        const double Tol = 1e-6;

        /// <summary>A 40 by 20 rectangle standing in a vertical plane.</summary>
        static Curve StandingRect()
        {
            var rect = Rect(0, 0, 40, 20);
            rect.Transform(Transform.PlaneToPlane(Plane.WorldXY, new Plane(new Point3d(50, 5, 5), Vector3d.YAxis, Vector3d.ZAxis)));
            return rect;
        }

        /// <summary>A 30 by 10 plate, 2 thick, tilted about X.</summary>
        static Brep TiltedPlate()
        {
            var plate = Brep.CreateFromBox(new BoundingBox(Point3d.Origin, new Point3d(30, 10, 2)));
            plate.Transform(Transform.Translation(100, 0, 30) * Transform.Rotation(0.7, Vector3d.XAxis, Point3d.Origin));
            return plate;
        }

        static BoundingBox Box(GeometryBase g) => g.GetBoundingBox(true);

        static double Width(GeometryBase g) => Box(g).Max.X - Box(g).Min.X;

        [Fact]
        public async Task RemapLaysPlanarPartsFlatInARowKeepingTheirShape()
        {
            foreach (var criterion in new[] { MinimizeCriterion.None, MinimizeCriterion.X })
            {
                // As the remap command runs it: input, sorting by plane, transforms, then the row.
                var remap = new RhinoNestKernel.Tools.Remap();
                var input = new GeometryBase[] { StandingRect(), TiltedPlate() }.Select(g => new InputItem { Geometry = g, Id = Guid.NewGuid() });
                await remap.SetInput(input, default);
                await remap.SortItemsToRemap(default);
                await remap.ComputeItemsTransform(criterion, default);
                bool zNegative = criterion == MinimizeCriterion.X;
                remap.RemapItems.ForEach(item => item.ZNegative = zNegative);
                await remap.PositionItems(default);

                Assert.Equal(2, remap.RemapItems.Count);
                Func<RhinoNestKernel.Tools.RemapItem, List<GeometryBase>> placed = item => item.InputObject.ContainedGeometry.Select(g => { var d = g.Duplicate(); d.Transform(item.EndTransform); return d; }).ToList();
                var rect = (Curve)placed(remap.RemapItems.Single(i => i.InputObject.ContainedGeometry.Count == 1)).Single();
                var plate = placed(remap.RemapItems.Single(i => i.InputObject.ContainedGeometry.Count == 2)).OfType<Brep>().Single();

                // Flat on XY, same size; the solid rests on Z = 0 (or hangs below it with ZNegative).
                Assert.Equal(0, Box(rect).Min.Z, 6);
                Assert.Equal(0, Box(rect).Max.Z, 6);
                Assert.Equal(120, rect.GetLength(), 6);
                Assert.Equal(800, Area(rect), 6);
                Assert.Equal(zNegative ? -2 : 0, Box(plate).Min.Z, 6);
                Assert.Equal(zNegative ? 0 : 2, Box(plate).Max.Z, 6);
                Assert.Equal(new[] { 2.0, 10, 30 }, new[] { Box(plate).Max.Z - Box(plate).Min.Z, Width(plate), Box(plate).Max.Y - Box(plate).Min.Y }.Select(v => Math.Round(v, 6)).OrderBy(v => v));
                if (criterion == MinimizeCriterion.X)
                    Assert.Equal(20, Width(rect), 6);

                // In a row, 1.5 apart, tops level.
                var row = remap.RemapItems.OrderBy(i => i.EndBB.Min.X).ToList();
                Assert.Equal(row[0].EndBB.Max.X + 1.5, row[1].EndBB.Min.X, 6);
                Assert.Equal(row[0].EndBB.Max.Y, row[1].EndBB.Max.Y, 6);
            }
        }

        [Fact]
        public void SliceRemapLaysEachPieceFlatBesideTheLast()
        {
            var triangle = Poly(0, 0, 30, 0, 0, 10);
            triangle.Transform(Transform.Rotation(0.5, Vector3d.YAxis, Point3d.Origin));
            var remap = new RhinoNestRemap { Criterion = MinimizeCriterion.X };
            Assert.False(remap.Compute());
            foreach (var negativeZ in new[] { false, true })
            {
                remap.NegativeZ = negativeZ;
                remap.SetObjects(new List<GeometryBase> { StandingRect(), triangle, TiltedPlate() });
                Assert.True(remap.Compute());
                var output = remap.GetTransformedGeometry();

                var curves = output.OfType<Curve>().ToList();
                Assert.All(curves, c => Assert.True(Math.Abs(Box(c).Min.Z) < Tol && Math.Abs(Box(c).Max.Z) < Tol));
                Assert.Equal(new[] { 71.623, 120 }, curves.Select(c => Math.Round(c.GetLength(), 3)).OrderBy(v => v));
                Assert.Equal(new[] { 150.0, 800 }, curves.Select(c => Math.Round(Area(c), 6)).OrderBy(v => v));
                // The narrowest turn: the rectangle stands on its short side.
                Assert.Equal(20, Width(curves.Single(c => c.GetLength() > 100)), 6);
                var plate = output.OfType<Brep>().Single();
                Assert.Equal(negativeZ ? -2 : 0, Box(plate).Min.Z, 6);
                Assert.Equal(negativeZ ? 0 : 2, Box(plate).Max.Z, 6);

                // Left to right in input order, without overlap, tops on Y = 0.
                for (int i = 1; i < output.Count; i++)
                    Assert.True(Box(output[i]).Min.X > Box(output[i - 1]).Max.X);
                Assert.All(output, g => Assert.Equal(0, Box(g).Max.Y, 6));
            }

            // A rectangle turned in its plane lies square, on its short side (its straight side is
            // found from the points nearest its box's corners, a hair off the true corners).
            var turned = Rect(0, 0, 10, 40);
            turned.Transform(Transform.Rotation(0.3, Vector3d.ZAxis, Point3d.Origin));
            remap.SetObjects(new List<GeometryBase> { turned });
            Assert.True(remap.Compute());
            Assert.Equal(10, Width(remap.GetTransformedGeometry().Single()), 4);
        }

        internal static RhinoNestSlice3D Slicer(GeometryBase geometry, bool solid, Vector3d direction, double step, int count, double thickness = 0)
        {
            // Parameters as the Slice3d component sets them.
            var slicer = new RhinoNestSlice3D { Parameters = Slice3DParameters.Default };
            slicer.Parameters.CreateSolid = solid;
            slicer.Parameters.Direction = direction;
            slicer.Parameters.Distance = step;
            slicer.Parameters.Divisions = count;
            slicer.Parameters.Thickness = thickness;
            slicer.AddGeometry(new[] { geometry });
            Assert.True(slicer.ComputeInitialSlicePoint());
            Assert.True(slicer.Compute());
            return slicer;
        }

        internal static List<SliceLevel.Slice> Slices(RhinoNestSlice3D slicer) => slicer.OutputSlices.Single().SelectMany(level => level.Slices).ToList();

        static BoundingBox Bounds(double x0, double y0, double z0, double x1, double y1, double z1) => new BoundingBox(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1));

        [Fact]
        public void SliceCutsABoxByStepCountAndDirection()
        {
            var box = Brep.CreateFromBox(Bounds(0, 0, 0, 100, 60, 40));

            // Solid: with a count, plates of the step's thickness centred in equal parts, either way along the direction.
            foreach (var direction in new[] { Vector3d.ZAxis, -Vector3d.ZAxis })
            {
                var plates = Slices(Slicer(box, true, direction, 2, 4)).Select(s => (Brep)s.SliceGeometry).OrderBy(b => Box(b).Min.Z).ToList();
                Assert.Equal(4, plates.Count);
                for (int i = 0; i < 4; i++)
                {
                    AssertBox(Bounds(0, 0, 4 + 10 * i, 100, 60, 6 + 10 * i), Box(plates[i]));
                    Assert.True(plates[i].IsSolid);
                }
            }
            // Solid without a count: plates one step thick, side by side.
            var bars = Slices(Slicer(box, true, Vector3d.XAxis, 5, 0)).Select(s => s.SliceGeometry).ToList();
            Assert.Equal(20, bars.Count);
            for (int i = 0; i < 20; i++)
                AssertBox(Bounds(5 * i, 0, 0, 5 * i + 5, 60, 40), Box(bars[i]));
            // Surface: the flat sections between the parts.
            var sections = Slices(Slicer(box, false, Vector3d.ZAxis, 2, 4)).Select(s => (Curve)s.SliceGeometry).ToList();
            Assert.Equal(3, sections.Count);
            for (int i = 0; i < 3; i++)
                AssertBox(Bounds(0, 0, 10 + 10 * i, 100, 60, 10 + 10 * i), Box(sections[i]));
            Assert.All(sections, c => Assert.Equal(6000, Area(c), 6));
        }

        [Fact]
        public void SliceKeepsTheHolesShapeAndWallOfOtherSolids()
        {
            // A square tube: its sections carry the hole into every plate.
            var tube = new Extrusion();
            tube.SetOuterProfile(Rect(0, 0, 50, 50), true);
            tube.AddInnerProfile(Rect(10, 10, 30, 30));
            tube.SetPathAndUp(Point3d.Origin, new Point3d(0, 0, 30), Vector3d.YAxis);
            var plates = Slices(Slicer(tube.ToBrep(), true, Vector3d.ZAxis, 2, 3));
            Assert.Equal(3, plates.Count);
            foreach (var plate in plates)
            {
                AssertBox(Bounds(10, 10, Box(plate.Curve).Min.Z, 40, 40, Box(plate.Curve).Min.Z), Box(plate.Curves.Single()));
                Assert.Equal(10, ((Brep)plate.SliceGeometry).Faces.Count);
            }

            // A wall thickness hollows each plate of a disc: the hole lies about that far inside, all round.
            var disc = new Extrusion();
            disc.SetOuterProfile(Circle(0, 0, 20), true);
            disc.SetPathAndUp(Point3d.Origin, new Point3d(0, 0, 30), Vector3d.YAxis);
            foreach (var plate in Slices(Slicer(disc.ToBrep(), true, Vector3d.ZAxis, 2, 3, 3)))
            {
                var hole = plate.Curves.Single();
                for (int degrees = 0; degrees < 360; degrees += 5)
                {
                    var onWall = new Point3d(17 * Math.Cos(degrees * Math.PI / 180), 17 * Math.Sin(degrees * Math.PI / 180), hole.PointAtStart.Z);
                    Assert.True(hole.ClosestPoint(onWall, out double t));
                    Assert.InRange(new Vector3d(hole.PointAt(t).X, hole.PointAt(t).Y, 0).Length, 16.8, 17.001);
                }
                Assert.True(((Brep)plate.SliceGeometry).Faces.Count > 72 + 2);
            }

            // A mesh pyramid 40 wide and 40 high: the sections shrink towards the apex.
            var pyramid = new Mesh();
            foreach (var p in new[] { new Point3f(0, 0, 0), new Point3f(40, 0, 0), new Point3f(40, 40, 0), new Point3f(0, 40, 0), new Point3f(20, 20, 40) })
                pyramid.Vertices.Add(p);
            pyramid.Faces.AddFace(0, 3, 2, 1);
            for (int i = 0; i < 4; i++)
                pyramid.Faces.AddFace(i, (i + 1) % 4, 4);
            var sections = Slices(Slicer(pyramid, false, Vector3d.ZAxis, 2, 4)).Select(s => s.SliceGeometry).ToList();
            Assert.Equal(new[] { 30.0, 20, 10 }, sections.Select(s => Math.Round(Width(s), 6)));
            var pyramidPlates = Slices(Slicer(pyramid, true, Vector3d.ZAxis, 2, 4)).Select(s => s.SliceGeometry).ToList();
            Assert.Equal(4, pyramidPlates.Count);
            for (int i = 1; i < 4; i++)
                Assert.True(Width(pyramidPlates[i]) < Width(pyramidPlates[i - 1]));
        }

        [Fact]
        public void SliceRefusesWhatItCannotCut()
        {
            var slicer = new RhinoNestSlice3D { Parameters = Slice3DParameters.Default };
            // A curve has no solid form: it is left out, and nothing is left to cut.
            slicer.AddGeometry(new[] { Rect(0, 0, 10, 10) });
            Assert.Empty(slicer.InputGeometry);
            Assert.False(slicer.Compute());

            slicer.AddGeometry(new[] { Brep.CreateFromBox(Bounds(0, 0, 0, 10, 10, 10)) });
            slicer.Parameters = new Slice3DParameters { Distance = 1 };
            Assert.False(slicer.Compute()); // no direction
            slicer.Parameters = Slice3DParameters.Default;
            slicer.Parameters.Divisions = 1;
            slicer.Parameters.Distance = 0;
            Assert.False(slicer.Compute()); // neither a step nor a count of two or more
        }
    }
}
