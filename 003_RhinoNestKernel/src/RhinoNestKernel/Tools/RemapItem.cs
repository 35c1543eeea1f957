/*
 * Lays a nesting item out on a flat sheet and adds curves to the active Rhino document.
 * ComputeTransform maps the item's outer curve from its original plane into world XY, centers it
 * on the origin and applies the best rotation for a criterion, storing the result as
 * TransformToCenter. ComputeEndTransform then builds CenterToEnd from an optional flip, a Z shift
 * and a move to a start point, and returns the next start point. EndTransform composes the two, so
 * ComputeTransform must run first. The extension helpers add colored curves to the document and
 * slice a brep into flat section curves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Geometry;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.List;
using RhinoNestKernel.Remap;

namespace RhinoNestKernel.Tools
{
    public class RemapItem
    {
        public BoundingBox BBoxCenter;
        public BoundingBox EndBB;
        public Transform CenterToEnd;
        public bool Flip;
        public int Index;

        public RhinoNestObject InputObject;

        public List<Guid> InputObjectsIds;
        public ListInfo ListInfo;
        public string Name;
        public Point3d OriginalNamePosition;
        public Plane OrignialPlane;
        public Transform TransformToCenter;
        public bool ZNegative;

        public RemapItem()
        {
        }

        public Transform EndTransform
        {
            // Rhino transforms apply right to left, so TransformToCenter acts first and
            // CenterToEnd second.
            get { return CenterToEnd*TransformToCenter; }
        }


        public Point3d ComputeEndTransform(Point3d startPoint, double delta)
        {
            CenterToEnd = Transform.Identity;
            if (Flip)
                CenterToEnd = Transform.Rotation(Math.PI, Vector3d.XAxis, Point3d.Origin);
            else
                CenterToEnd = Transform.Identity;

            // Geometry is duplicated so the bounding box reflects the flip already in
            // EndTransform, while the item's own geometry stays untouched.
            var bb = BoundingBox.Empty;
            InputObject.ContainedGeometry
                .ForEach(g =>
                {
                    var dup = g.Duplicate();
                    dup.Transform(EndTransform);
                    bb.Union(dup.GetBoundingBox(true));
                });

            // With ZNegative the item is lowered by Max.Z so it lies below Z=0; otherwise it is
            // lowered by Min.Z so it rests on Z=0. For example, Z from 2 to 5 becomes 0 to 3, or
            // -3 to 0 when ZNegative is set.
            CenterToEnd = Transform.Translation(Vector3d.ZAxis*(ZNegative ? -bb.Max.Z : -bb.Min.Z))*
                          CenterToEnd;

            // The curve is measured after the Z shift, so its box matches the item's final
            // orientation.
            var c = InputObject.ExternalCurve.DuplicateCurve();
            c.Transform(EndTransform);
            var bbT = c.GetBoundingBox(true);

            // The top-left corner of the curve's box, at Z=0, is the anchor that gets moved onto
            // startPoint.
            var curveStart = new Point3d(bbT.Min.X, bbT.Max.Y, 0);

            var len = bbT.Max.X - bbT.Min.X;

            var t = Transform.Translation(startPoint - curveStart);

            CenterToEnd = t*CenterToEnd;
            bbT.Transform(t);
            EndBB = bbT;
            // The next start advances X by the item width plus the gap delta. For example, start
            // (0,0), width 10 and delta 2 give (12,0).
            return new Point3d(startPoint.X + len + delta, startPoint.Y, 0d);
        }

        public bool ComputeTransform(MinimizeCriterion criterium)
        {
            var toPlaneCurveZ0 = Transform.PlaneToPlane(OrignialPlane, Plane.WorldXY);
            var c = InputObject.ExternalCurve.DuplicateCurve();
            c.Transform(toPlaneCurveZ0);

            var bb = c.GetBoundingBox(true);
            var translation = Transform.Translation(-new Vector3d(bb.Center));
            bb.Transform(translation);
            c.Transform(translation);

            // The curve is already centered, so the chosen rotation turns it about the origin.
            var rotMin = GeometryHelpers.FindBestRotation(c, criterium, 0.004363323129985824);
            c.Transform(rotMin);

            // This composes the plane mapping first, then the centering, then the rotation.
            TransformToCenter = rotMin*translation*toPlaneCurveZ0;
            BBoxCenter = c.GetBoundingBox(true);

            // It returns true on every path.
            return true;
        }
    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// Incremented on each call, so each curve gets a different seeded color; being a byte, it
        /// wraps back to 0 after 255.
        /// </summary>
        private static byte _curveIdSeed;

        internal static Guid AddCurveToDocument(this Curve c)
        {
            return c.AddCurveToDocumentWithColor(RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color);
        }

        internal static Guid AddCurveToDocumentWithColor(this Curve c, Color previewColor)
        {
            var att = new ObjectAttributes
            {
                ColorSource = ObjectColorSource.ColorFromObject,
                ObjectColor = previewColor
            };

            // A null curve adds nothing and yields Guid.Empty.
            if (c != null)
                return RhinoDoc.ActiveDoc.Objects.Add(c, att);

            return Guid.Empty;
        }

        internal static List<Guid> AddCurvesToDocumentWithColor(this IEnumerable<Curve> curves, Color previewColor)
        {
            return curves.Select(c => c.AddCurveToDocumentWithColor(previewColor)).ToList();
        }

        internal static List<Guid> AddCurvesToDocument(this IEnumerable<Curve> curves)
        {
            return curves.Select(i => i.AddCurveToDocument()).ToList();
        }

        internal static Guid AddCurveWithRandomColor(this Curve c)
        {
            _curveIdSeed++;
            var random = new Random(_curveIdSeed);
            // Alpha is 0, and Next(255) gives channels from 0 to 254.
            return c.AddCurveToDocumentWithColor(Color.FromArgb(0, random.Next(255), random.Next(255), random.Next(255)));
        }

        internal static Curve[] SliceBrepToCurves(this Brep brep)
        {
            return brep.SliceBrepToCurves(20);
        }

        internal static Curve[] SliceBrepToCurves(this Brep brep, int steps)
        {
            var bb = brep.GetBoundingBox(true);
            var lines = new List<Curve>();

            double z = bb.Min.Z;
            // Slices start at Min.Z and stay below Max.Z. A brep with no height gives no slices,
            // because the loop condition fails at once.
            var step = (bb.Max.Z - bb.Min.Z)/steps;

            for (; z < bb.Max.Z; z += step)
            {
                var pl = new Plane(new Point3d(bb.Center.X, bb.Center.Y, z), Vector3d.XAxis, Vector3d.YAxis);

                Curve[] crvs;
                Point3d[] pts;

                if (!Intersection.BrepPlane(brep, pl, 0.001, out crvs, out pts)) continue;
                if (crvs == null) continue;
                if (!crvs.Any()) continue;
                crvs = Curve.JoinCurves(crvs);
                foreach (Curve crv in crvs)
                {
                    // Each section is projected onto world XY, flattening every slice to Z=0.
                    crv.Transform(Transform.PlanarProjection(Plane.WorldXY));
                    var nurbs = crv.ToNurbsCurve();
                    lines.Add(nurbs);
                }
            }

            var combiner = new CurveCombiner(lines.ToList());
            combiner.CombineCurves(CurveCombiner.CombineMode.Union);

            // A single section is returned as it is; otherwise all sections are merged by a
            // boolean union.
            return lines.Count != 1 ? Curve.CreateBooleanUnion(lines) : new[] {lines[0]};
        }
    }
}
