using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Geometry;
using Rhino;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel.List;
using RhinoNestKernel.Remap;
using Xunit;
using static Tests.NestingTests;

namespace Tests
{
    /// <summary>Part labels (lists) and tabs by cutting curves.</summary>
    public class KernelListTests
    {
        static readonly List<GeometryBase> Parts = new List<GeometryBase> { Rect(0, 0, 60, 30), Circle(100, 15, 15), Poly(150, 0, 210, 0, 210, 10, 160, 10, 160, 40, 150, 40) };

        static bool Inside(GeometryBase part, Point3d p) => ((Curve)part).Contains(p, Plane.WorldXY) == PointContainment.Inside;

        static BoundingBox Box(IEnumerable<GeometryBase> label)
        {
            var box = BoundingBox.Empty;
            foreach (var g in label)
                box.Union(g.GetBoundingBox(true));
            return box;
        }

        /// <summary>Glyph outlines that lie inside the part, at least <paramref name="clearance"/> from its outlines.</summary>
        internal static void AssertOnPart(IEnumerable<GeometryBase> label, Curve outline, double clearance, params Curve[] holes)
        {
            foreach (var glyph in label.Cast<Curve>())
            {
                Assert.True(glyph.TryGetPolyline(out var points));
                Assert.All(points, p => Assert.True(outline.Contains(p, Plane.WorldXY) != PointContainment.Outside && !holes.Any(h => Inside(h, p)), "glyph on the part"));
                Assert.All(holes.Append(outline), c => Assert.True(Gap(glyph, c) >= clearance - 0.01, "clearance " + Gap(glyph, c)));
            }
        }

        [Fact]
        public void ListLabelsEachPartOnItWithThePrefixAndSize()
        {
            foreach (var type in new[] { ListType.TextDot, ListType.Text, ListType.Curve })
            {
                var list = new RhinoNestList { Prefix = "P", TextSize = 5, ListType = type, InputGeometry = Parts };
                list.Compute(Vector3d.ZAxis);
                Assert.Equal(3, list.OutPut.Count);
                for (int i = 0; i < 3; i++)
                {
                    var label = list.OutPut[i];
                    var centre = Box(label).Center;
                    Assert.True(Inside(Parts[i], centre));
                    if (type == ListType.TextDot)
                        Assert.Equal("P " + (i + 1), ((TextDot)label.Single()).Text);
                    if (type == ListType.Text)
                    {
                        Assert.Equal("P " + (i + 1), ((TextEntity)label.Single()).Text);
                        Assert.Equal(5, ((TextEntity)label.Single()).TextHeight);
                    }
                    if (type == ListType.Curve)
                    {
                        // "P", its counter and the digit, as outlines no taller than the size.
                        Assert.Equal(3, label.Count);
                        Assert.InRange(Box(label).Max.Y - Box(label).Min.Y, 2.5, 5);
                        AssertOnPart(label, (Curve)Parts[i], 0);
                    }
                }
            }

            // What is no curve gets no label, and the parts after it keep their own heights.
            var raised = Rect(0, 0, 60, 30);
            raised.Translate(new Vector3d(0, 0, 10));
            var heights = new RhinoNestList { TextSize = 5, ListType = ListType.TextDot, TextPosition = TextPosition.Top, InputGeometry = new List<GeometryBase> { new TextDot("x", new Point3d(0, 0, 30)), Parts[0], raised } };
            heights.Compute(Vector3d.ZAxis);
            Assert.Equal(new[] { 0.0, 10.0 }, heights.OutPut.Select(label => ((TextDot)label.Single()).Point.Z));
        }

        [Fact]
        public void ListFitsLabelsInsideTheirPartsOrPutsThemAtTheBoxCentres()
        {
            // Fitted: nested into the part with a third of the size to spare, split over both sides.
            var list = new RhinoNestList { Prefix = "P", TextSize = 5, ListType = ListType.Curve, InputGeometry = Parts };
            list.Compute(Vector3d.ZAxis, false, true);
            for (int i = 0; i < 3; i++)
                AssertOnPart(list.OutPut[i], (Curve)Parts[i], 0.825);

            // By the curves' boxes: at the centre of each part's box, whatever its shape.
            list.ListType = ListType.TextDot;
            list.OneByOneStrings = new List<string> { "A", "B", "C" };
            list.Compute(Vector3d.ZAxis, true);
            Assert.Equal(new[] { "P A", "P B", "P C" }, list.OutPut.Select(l => ((TextDot)l.Single()).Text));
            Assert.Equal(Parts.Select(p => p.GetBoundingBox(true).Center), list.OutPut.Select(l => ((TextDot)l.Single()).Point));

            // An open curve among the parts has no place for a label: it gets none, fitted or not.
            foreach (var fit in new[] { false, true })
            {
                var withOpen = new RhinoNestList { TextSize = 5, ListType = ListType.Curve, InputGeometry = Parts.Append(Open(0, 50, 60, 50)).ToList() };
                withOpen.Compute(Vector3d.ZAxis, false, fit);
                Assert.Empty(withOpen.OutPut[3]);
                Assert.All(withOpen.OutPut.Take(3), label => Assert.NotEmpty(label));
            }

            list.ListType = ListType.None;
            list.Compute(Vector3d.ZAxis);
            Assert.Null(list.OutPut);
        }

        [Fact]
        public async Task ListInfoLabelsARemappedPartOnItsFlatPlace()
        {
            // A frame with a hole, standing in the plane x = 50, remapped as the remap command does it.
            var toWall = Transform.PlaneToPlane(Plane.WorldXY, new Plane(new Point3d(50, 0, 0), Vector3d.YAxis, Vector3d.ZAxis));
            var frame = new[] { Rect(0, 0, 80, 40), Rect(5, 10, 20, 20) };
            foreach (var c in frame)
                c.Transform(toWall);
            var remap = new RhinoNestKernel.Tools.Remap();
            await remap.SetInput(frame.Select(c => new InputItem { Geometry = c, Id = Guid.NewGuid() }), default);
            await remap.SortItemsToRemap(default);
            await remap.ComputeItemsTransform(MinimizeCriterion.None, default);
            await remap.PositionItems(default);
            var item = remap.RemapItems.Single();
            var flat = item.InputObject.ContainedCurves.Select(c => { var d = c.DuplicateCurve(); d.Transform(item.EndTransform); return d; }).OrderByDescending(c => c.GetLength()).ToList();

            foreach (var fit in new[] { false, true })
            {
                var dot = NestingHelper.CreateListInfo(item.InputObject, ListType.TextDot, "P1", fit, 10, 1, 0, item.EndTransform);
                Assert.Equal(flat[0].GetBoundingBox(true).Center, ((TextDot)dot.Geometry.Single()).Point);

                var text = NestingHelper.CreateListInfo(item.InputObject, ListType.Text, "P1", fit, 10, 1, 0, item.EndTransform);
                Assert.Equal("P1", ((TextEntity)text.Geometry.Single()).Text);
                Assert.Equal(10, ((TextEntity)text.Geometry.Single()).TextHeight, 6);
                Assert.True(Inside(flat[0], Box(text.Geometry).Center));

                var curves = NestingHelper.CreateListInfo(item.InputObject, ListType.Curve, "P1", fit, 10, 1, 0, item.EndTransform);
                Assert.Equal(10, curves.Size);
                if (fit)
                    AssertOnPart(curves.Geometry, flat[0], 0, flat[1]);
                else
                    Assert.True(Box(curves.Geometry).Center.DistanceTo(flat[0].GetBoundingBox(true).Center) < 1e-6);
            }
            // A label that fits nowhere above its minimum height stays at the part's centre.
            var unfit = NestingHelper.CreateListInfo(item.InputObject, ListType.Curve, "P1", true, 100, 95, 0, item.EndTransform);
            Assert.True(Box(unfit.Geometry).Center.DistanceTo(flat[0].GetBoundingBox(true).Center) < 1e-6);
            Assert.Null(NestingHelper.CreateListInfo(item.InputObject, ListType.None, "P1", false, 10, 1, 0, item.EndTransform));
        }

        [Fact]
        public void TabsSplitOutlinesWhereTheCutsCrossThem()
        {
            var outline = Rect(0, 0, 100, 50);
            var cuts = new List<Curve> { new LineCurve(new Point3d(30, -10, 0), new Point3d(30, 60, 0)), new LineCurve(new Point3d(-10, 25, 0), new Point3d(110, 25, 0)) };
            var crossings = new[] { new Point3d(30, 0, 0), new Point3d(30, 50, 0), new Point3d(0, 25, 0), new Point3d(100, 25, 0) };

            // As the tabs command runs it: crossings, then the length, then both kinds of piece.
            var tabs = new RhinoNestKernel.TabsByCurves.TabsByCurves();
            tabs.Intersections(new List<Curve> { outline }, cuts);
            tabs.SetLenghtPoints(2f);
            var tabPieces = tabs.GetInternalTrims().Single();
            var rest = tabs.GetTrims().Single();

            // A tab reaches the length to both sides of each crossing; the rest lies between them.
            Assert.Equal(4, tabPieces.Count);
            Assert.All(tabPieces, t => Assert.Equal(4, t.GetLength(), 6));
            Assert.All(crossings, p => Assert.Single(tabPieces, t => t.PointAtLength(2).DistanceTo(p) < 1e-6));
            Assert.Equal(4, rest.Count);
            Assert.Equal(300, tabPieces.Concat(rest).Sum(c => c.GetLength()), 6);
            Assert.All(rest, r => Assert.All(crossings, p => Assert.True(r.ClosestPoint(p, out double t) && r.PointAt(t).DistanceTo(p) > 1.9)));
        }
    }

    /// <summary>Labels for document objects, as the list command makes them.</summary>
    [Collection("RhinoDoc")]
    public class KernelDocumentListTests
    {
        [Fact]
        public void TextListBuilderLabelsEachSelectedPart()
        {
            var doc = RhinoDoc.ActiveDoc;
            var frame = Rect(1000, 0, 60, 30);
            var hole = Rect(1005, 5, 10, 10);
            var circle = Circle(1100, 15, 15);
            var ids = new[] { frame, hole, circle }.Select(c => doc.Objects.AddCurve(c)).ToList();

            foreach (var type in new[] { ListType.TextDot, ListType.Curve })
                foreach (var fit in new[] { false, true })
                {
                    var builder = new TextListBuilder(ids) { Prefix = "P", TextSize = 5, ListType = type };
                    builder.BuildTexts(fit);
                    // One label per part: the hole belongs to the frame.
                    Assert.Equal(2, builder.resultGeometry.Count);
                    var frameLabel = builder.resultGeometry.Single(l => l[0].GetBoundingBox(true).Min.X < 1070);
                    var circleLabel = builder.resultGeometry.Single(l => l != frameLabel);
                    if (type == ListType.TextDot)
                    {
                        // The prefix, then the number (the separator between them is a hidden text).
                        Assert.StartsWith("P", ((TextDot)frameLabel.Single()).Text);
                        Assert.EndsWith("1", ((TextDot)frameLabel.Single()).Text);
                        Assert.EndsWith("2", ((TextDot)circleLabel.Single()).Text);
                        Assert.Equal(PointContainment.Inside, frame.Contains(((TextDot)frameLabel.Single()).Point, Plane.WorldXY));
                        Assert.Equal(PointContainment.Inside, circle.Contains(((TextDot)circleLabel.Single()).Point, Plane.WorldXY));
                    }
                    else
                    {
                        KernelListTests.AssertOnPart(frameLabel, frame, fit ? 0.825 : 0);
                        KernelListTests.AssertOnPart(circleLabel, circle, fit ? 0.825 : 0);
                    }
                }
            foreach (var id in ids)
                doc.Objects.Delete(id, true);
        }
    }
}
