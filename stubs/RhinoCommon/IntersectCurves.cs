// Stand-in for RhinoCommon (the CAD host's SDK): curve intersections (Rhino.Geometry.Intersect:
// CurveIntersections, IntersectionEvent, and the curve and line parts of Intersection), found
// segment by segment in 3D within the tolerance, overlaps reported as overlap events.
// Plain: the Brep and mesh intersections live with the solids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public abstract partial class Curve
    {
        // Closest points of segments a0a1 and b0b1 (parameters 0..1) and their distance.
        internal static double SegmentSegment(Point3d a0, Point3d a1, Point3d b0, Point3d b1, out double s, out double t)
        {
            Vector3d d1 = a1 - a0, d2 = b1 - b0, r = a0 - b0;
            double a = d1 * d1, e = d2 * d2, f = d2 * r;
            if (a <= 0 && e <= 0)
            {
                s = t = 0;
            }
            else if (a <= 0)
            {
                s = 0;
                t = Clamp01(f / e);
            }
            else
            {
                double c = d1 * r;
                if (e <= 0)
                {
                    t = 0;
                    s = Clamp01(-c / a);
                }
                else
                {
                    double b = d1 * d2, den = a * e - b * b;
                    s = den > 1e-14 * a * e ? Clamp01((b * f - c * e) / den) : 0;
                    t = (b * s + f) / e;
                    if (t < 0)
                    {
                        t = 0;
                        s = Clamp01(-c / a);
                    }
                    else if (t > 1)
                    {
                        t = 1;
                        s = Clamp01((b - c) / a);
                    }
                }
            }
            return Lerp(a0, a1, s).DistanceTo(Lerp(b0, b1, t));
        }

        static double Clamp01(double x) => x < 0 ? 0 : x > 1 ? 1 : x;
    }
}

namespace Rhino.Geometry.Intersect
{
    public class IntersectionEvent
    {
        internal IntersectionEvent()
        {
        }

        internal bool Overlap;
        internal Point3d PointB, PointA2, PointB2;
        // Continuous vertex indices, for merging before the parameters are set.
        internal double IndexA, IndexA2, IndexB;

        public bool IsOverlap => Overlap;

        public bool IsPoint => !Overlap;

        // For an overlap: the start of the overlap on curve A and the matching point on B.
        public double ParameterA { get; internal set; }

        public double ParameterB { get; internal set; }

        public Point3d PointA { get; internal set; }
    }

    public class CurveIntersections : IEnumerable<IntersectionEvent>
    {
        readonly List<IntersectionEvent> _events;

        internal CurveIntersections(List<IntersectionEvent> events)
        {
            _events = events;
        }

        public int Count => _events.Count;

        public IntersectionEvent this[int index] => _events[index];

        public IEnumerator<IntersectionEvent> GetEnumerator() => _events.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static partial class Intersection
    {
        // The segments of a curve that have a length: (index of its start vertex, from, to).
        static List<Tuple<int, Point3d, Point3d>> Segments(Curve c)
        {
            var segs = new List<Tuple<int, Point3d, Point3d>>();
            for (int i = 0; i < c.Points.Count - 1; i++)
            {
                if (c.Points[i].DistanceTo(c.Points[i + 1]) > 0)
                {
                    segs.Add(Tuple.Create(i, c.Points[i], c.Points[i + 1]));
                }
            }
            return segs;
        }

        static bool BoxesApart(Point3d a0, Point3d a1, Point3d b0, Point3d b1, double tol)
        {
            return Math.Max(b0.X, b1.X) < Math.Min(a0.X, a1.X) - tol || Math.Min(b0.X, b1.X) > Math.Max(a0.X, a1.X) + tol ||
                   Math.Max(b0.Y, b1.Y) < Math.Min(a0.Y, a1.Y) - tol || Math.Min(b0.Y, b1.Y) > Math.Max(a0.Y, a1.Y) + tol ||
                   Math.Max(b0.Z, b1.Z) < Math.Min(a0.Z, a1.Z) - tol || Math.Min(b0.Z, b1.Z) > Math.Max(a0.Z, a1.Z) + tol;
        }

        // One segment pair: an overlap when a stretch longer than the overlap tolerance of
        // segment A stays within tol of segment B, else a point when they come within tol.
        static IntersectionEvent SegmentEvent(int ia, Point3d a0, Point3d a1, int ib, Point3d b0, Point3d b1, double tol, double overlapTol)
        {
            Vector3d da = a1 - a0;
            double la2 = da * da, la = Math.Sqrt(la2);
            double u0 = ((b0 - a0) * da) / la2, u1 = ((b1 - a0) * da) / la2;
            double lo = Math.Max(0, Math.Min(u0, u1)), hi = Math.Min(1, Math.Max(u0, u1));
            if ((hi - lo) * la > overlapTol)
            {
                Point3d p0 = Curve.Lerp(a0, a1, lo), p1 = Curve.Lerp(a0, a1, hi);
                double t0 = Curve.SegmentParameter(b0, b1, p0), t1 = Curve.SegmentParameter(b0, b1, p1);
                if (Curve.Lerp(b0, b1, t0).DistanceTo(p0) <= tol && Curve.Lerp(b0, b1, t1).DistanceTo(p1) <= tol)
                {
                    return new IntersectionEvent
                    {
                        Overlap = true,
                        IndexA = ia + lo, IndexA2 = ia + hi, IndexB = ib + t0,
                        PointA = p0, PointA2 = p1, PointB = Curve.Lerp(b0, b1, t0), PointB2 = Curve.Lerp(b0, b1, t1),
                    };
                }
            }
            double d = Curve.SegmentSegment(a0, a1, b0, b1, out double s, out double t);
            if (d > tol)
            {
                return null;
            }
            return new IntersectionEvent
            {
                IndexA = ia + s, IndexB = ib + t, PointA = Curve.Lerp(a0, a1, s), PointB = Curve.Lerp(b0, b1, t),
            };
        }

        // Joins touching overlaps, drops points inside overlaps and repeated points (a crossing
        // at a vertex is found by both segments there), sets the parameters, sorts along A.
        static CurveIntersections Finish(List<IntersectionEvent> raw, Curve a, Curve b, double tol)
        {
            double near = Math.Max(tol, 1e-9 * Math.Max(1, Math.Max(a.Scale, b.Scale)));
            var overlaps = raw.Where(e => e.Overlap).OrderBy(e => e.IndexA).ToList();
            var merged = new List<IntersectionEvent>();
            foreach (IntersectionEvent e in overlaps)
            {
                IntersectionEvent last = merged.LastOrDefault();
                if (last != null && Math.Abs(e.IndexA - last.IndexA2) < 1e-9 && last.PointB2.DistanceTo(e.PointB) <= near)
                {
                    last.IndexA2 = e.IndexA2;
                    last.PointA2 = e.PointA2;
                    last.PointB2 = e.PointB2;
                }
                else
                {
                    merged.Add(e);
                }
            }
            var events = new List<IntersectionEvent>(merged);
            foreach (IntersectionEvent e in raw.Where(x => !x.Overlap).OrderBy(x => x.IndexA))
            {
                bool inOverlap = merged.Any(o => e.IndexA >= o.IndexA - 1e-9 && e.IndexA <= o.IndexA2 + 1e-9 ||
                                                 e.PointA.DistanceTo(o.PointA) <= near || e.PointA.DistanceTo(o.PointA2) <= near);
                bool repeated = events.Any(o => !o.Overlap && o.PointA.DistanceTo(e.PointA) <= near && o.PointB.DistanceTo(e.PointB) <= near);
                if (!inOverlap && !repeated)
                {
                    events.Add(e);
                }
            }
            foreach (IntersectionEvent e in events)
            {
                // On a closed curve the seam is reported at the domain start.
                if (a.IsClosed && e.IndexA >= a.Points.Count - 1 - 1e-12)
                {
                    e.IndexA = 0;
                }
                if (b.IsClosed && e.IndexB >= b.Points.Count - 1 - 1e-12)
                {
                    e.IndexB = 0;
                }
                e.ParameterA = a.ParamAt(e.IndexA);
                e.ParameterB = b.ParamAt(e.IndexB);
            }
            return new CurveIntersections(events.OrderBy(e => e.ParameterA).ToList());
        }

        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            var raw = new List<IntersectionEvent>();
            if (curveA == null || curveB == null)
            {
                return new CurveIntersections(raw);
            }
            double tol = Math.Max(tolerance, 1e-10 * Math.Max(1, Math.Max(curveA.Scale, curveB.Scale)));
            double overlapTol = Math.Max(overlapTolerance, tol);
            var sb = Segments(curveB);
            foreach (var sa in Segments(curveA))
            {
                foreach (var s in sb)
                {
                    if (BoxesApart(sa.Item2, sa.Item3, s.Item2, s.Item3, tol))
                    {
                        continue;
                    }
                    IntersectionEvent e = SegmentEvent(sa.Item1, sa.Item2, sa.Item3, s.Item1, s.Item2, s.Item3, tol, overlapTol);
                    if (e != null)
                    {
                        raw.Add(e);
                    }
                }
            }
            return Finish(raw, curveA, curveB, tol);
        }

        // Crossings of the curve with itself; neighbouring segments (and the two at the seam of a
        // closed curve) only meet at their shared vertex and are skipped. ParameterA is the
        // earlier pass through the point.
        public static CurveIntersections CurveSelf(Curve curve, double tolerance)
        {
            var raw = new List<IntersectionEvent>();
            if (curve == null)
            {
                return new CurveIntersections(raw);
            }
            double tol = Math.Max(tolerance, 1e-10 * Math.Max(1, curve.Scale));
            var segs = Segments(curve);
            bool closed = curve.IsClosed;
            int n = segs.Count;
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 2; j < n; j++)
                {
                    if (closed && i == 0 && j == n - 1)
                    {
                        continue;
                    }
                    var a = segs[i];
                    var b = segs[j];
                    if (BoxesApart(a.Item2, a.Item3, b.Item2, b.Item3, tol))
                    {
                        continue;
                    }
                    IntersectionEvent e = SegmentEvent(a.Item1, a.Item2, a.Item3, b.Item1, b.Item2, b.Item3, tol, tol);
                    if (e != null)
                    {
                        raw.Add(e);
                    }
                }
            }
            return Finish(raw, curve, curve, tol);
        }

        // Closest points of the two infinite lines; false when they are parallel.
        public static bool LineLine(Line lineA, Line lineB, out double a, out double b)
        {
            a = b = 0;
            Vector3d d1 = lineA.To - lineA.From, d2 = lineB.To - lineB.From, r = lineA.From - lineB.From;
            double aa = d1 * d1, bb = d1 * d2, ee = d2 * d2, c = d1 * r, f = d2 * r;
            double den = aa * ee - bb * bb;
            if (aa <= 0 || ee <= 0 || Math.Abs(den) <= 1e-14 * aa * ee)
            {
                return false;
            }
            a = (bb * f - c * ee) / den;
            b = (aa * f - bb * c) / den;
            return true;
        }

        // With finiteSegments the parameters stay within 0..1; with a tolerance > 0 the closest
        // points must lie within it.
        public static bool LineLine(Line lineA, Line lineB, out double a, out double b, double tolerance, bool finiteSegments)
        {
            double dist;
            if (finiteSegments)
            {
                dist = Curve.SegmentSegment(lineA.From, lineA.To, lineB.From, lineB.To, out a, out b);
            }
            else
            {
                if (!LineLine(lineA, lineB, out a, out b))
                {
                    return false;
                }
                dist = lineA.PointAt(a).DistanceTo(lineB.PointAt(b));
            }
            return tolerance <= 0 || dist <= tolerance;
        }

        public static bool LinePlane(Line line, Plane plane, out double lineParameter)
        {
            lineParameter = 0;
            Vector3d d = line.To - line.From;
            double den = d * plane.ZAxis;
            if (Math.Abs(den) <= 1e-14 * Math.Max(1, d.Length))
            {
                return false;
            }
            lineParameter = ((plane.Origin - line.From) * plane.ZAxis) / den;
            return true;
        }
    }
}
