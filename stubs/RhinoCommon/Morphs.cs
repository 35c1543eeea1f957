// Stand-in for RhinoCommon (the CAD host's SDK): SpaceMorph and the flow along a curve
// (Rhino.Geometry.Morphs.FlowSpaceMorph). Each point keeps its offset from the base curve and
// moves with its length along it onto the target curve. Plain: curves, text, dots and points
// bend point by point; other geometry (breps, meshes) moves rigidly with its centre.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public abstract class SpaceMorph
    {
        internal SpaceMorph()
        {
        }

        public bool PreserveStructure { get; set; }

        public bool QuickPreview { get; set; }

        internal abstract Point3d MorphPoint(Point3d point);

        // The rigid motion that carries a point's neighbourhood (used for solids and text).
        internal abstract Transform MorphFrame(Point3d point);

        public bool Morph(GeometryBase geometry)
        {
            switch (geometry)
            {
                case null:
                    return false;
                case Curve curve:
                    // Long segments are cut first so that they bend with the target curve.
                    PolylineCurve fine = curve.ToPolyline(0, 0, 0, 0, 0, 0, 0, Math.Max(curve.GetLength() / 256, 1e-6), true);
                    bool closed = curve.IsClosed;
                    List<Point3d> pts = fine.Points.Select(MorphPoint).ToList();
                    if (closed)
                    {
                        pts[pts.Count - 1] = pts[0];
                    }
                    curve.Points = pts;
                    curve.ResetDomain();
                    return true;
                case TextDot dot:
                    dot.Point = MorphPoint(dot.Point);
                    return true;
                case Point point:
                    point.Location = MorphPoint(point.Location);
                    return true;
                default:
                    BoundingBox box = geometry.GetBoundingBox(true);
                    return box.IsValid && geometry.Transform(MorphFrame(box.Center));
            }
        }
    }
}

namespace Rhino.Geometry.Morphs
{
    public class FlowSpaceMorph : SpaceMorph, IDisposable
    {
        readonly Curve _from, _to;
        readonly bool _preventStretching;
        readonly Vector3d _upFrom, _upTo;

        // Without preventStretching a point at a fraction of the base curve's length lands at the
        // same fraction of the target's; with it, at the same length.
        public FlowSpaceMorph(Curve curve0, Curve curve1, bool preventStretching)
        {
            _from = curve0?.DuplicateCurve();
            _to = curve1?.DuplicateCurve();
            _preventStretching = preventStretching;
            _upFrom = Up(_from);
            _upTo = Up(_to);
        }

        // The normal of a planar curve (world Z for straight curves in XY).
        static Vector3d Up(Curve c)
        {
            if (c != null && c.TryGetPlane(out Plane plane, 1e-6 * Math.Max(1, c.Scale)))
            {
                Vector3d z = plane.ZAxis;
                return z * Vector3d.ZAxis < 0 ? -z : z;
            }
            return Vector3d.ZAxis;
        }

        public void Dispose()
        {
        }

        // The frame of a curve at a length along it: point, tangent, side (up x tangent), up.
        static void FrameAt(Curve c, Vector3d up, double length, out Point3d o, out Vector3d t, out Vector3d side)
        {
            double total = c.GetLength();
            double l = Math.Max(0, Math.Min(total, length));
            o = c.PointAtLength(l);
            c.ClosestPoint(o, out double param);
            t = c.TangentAt(param);
            side = Vector3d.CrossProduct(up, t);
            if (!side.Unitize())
            {
                side = Vector3d.CrossProduct(Vector3d.XAxis, t);
                side.Unitize();
            }
            // Past the ends the curve goes on straight along its end tangent.
            o = o + t * (length - l);
        }

        // The frame on the base curve at the point's foot (carried on straight past the ends)
        // and the length along the target curve that it maps to.
        void Map(Point3d point, out Point3d o, out Vector3d tan, out Vector3d side, out double target)
        {
            _from.ClosestPoint(point, out double t);
            double length = _from.GetLength(new Interval(_from.Domain.Min, t));
            FrameAt(_from, _upFrom, length, out o, out tan, out side);
            double along = (point - o) * tan;
            if (Math.Abs(along) > 1e-9 * Math.Max(1, _from.Scale))
            {
                length += along;
                FrameAt(_from, _upFrom, length, out o, out tan, out side);
            }
            double total0 = _from.GetLength(), total1 = _to.GetLength();
            target = _preventStretching || total0 <= 0 ? length : length * total1 / total0;
        }

        internal override Point3d MorphPoint(Point3d point)
        {
            if (_from == null || _to == null)
            {
                return point;
            }
            Map(point, out Point3d o0, out _, out Vector3d s0, out double target);
            Vector3d d = point - o0;
            FrameAt(_to, _upTo, target, out Point3d o1, out _, out Vector3d s1);
            return o1 + s1 * (d * s0) + _upTo * (d * _upFrom);
        }

        internal override Transform MorphFrame(Point3d point)
        {
            if (_from == null || _to == null)
            {
                return Transform.Identity;
            }
            Map(point, out Point3d o0, out Vector3d t0, out Vector3d s0, out double target);
            FrameAt(_to, _upTo, target, out Point3d o1, out Vector3d t1, out Vector3d s1);
            return Transform.PlaneToPlane(new Plane(o0, t0, s0), new Plane(o1, t1, s1));
        }
    }
}
