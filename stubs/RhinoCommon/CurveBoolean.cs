// Stand-in for RhinoCommon (the CAD host's SDK): the planar work on curves: point containment,
// orientation, region relationships, offsets, boolean union/difference/intersection (handed on
// to Clipper2) and the distances between two curves. Plain: results are closed polylines in
// the curves' plane; arcs come back as sampled corners. The 2-D polygon helpers here (signed
// area, containment) serve the planar solids too.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace Rhino.Geometry
{
    // Plane coordinates for the 2D work: (u, v) in the plane, h along its normal.
    internal struct PlaneFrame
    {
        internal readonly Point3d O;
        internal readonly Vector3d X, Y, Z;

        internal PlaneFrame(Plane plane)
        {
            O = plane.Origin;
            X = plane.XAxis;
            Y = plane.YAxis;
            Z = plane.ZAxis;
        }

        internal PointD To2(Point3d p)
        {
            Vector3d d = p - O;
            return new PointD(d * X, d * Y);
        }

        internal double H(Point3d p) => (p - O) * Z;

        internal Point3d To3(PointD q, double h) => O + X * q.x + Y * q.y + Z * h;
    }

    public abstract partial class Curve
    {
        // The vertices in plane coordinates, without the closing repeat or repeated points.
        internal PathD ToPath(PlaneFrame f)
        {
            var path = new PathD();
            foreach (Point3d p in Distinct())
            {
                PointD q = f.To2(p);
                if (path.Count == 0 || path[path.Count - 1].x != q.x || path[path.Count - 1].y != q.y)
                {
                    path.Add(q);
                }
            }
            while (path.Count > 1 && path[0].x == path[path.Count - 1].x && path[0].y == path[path.Count - 1].y)
            {
                path.RemoveAt(path.Count - 1);
            }
            return path;
        }

        internal double MeanHeight(PlaneFrame f) => Points.Count == 0 ? 0 : Points.Average(p => f.H(p));

        internal static double SignedArea(PathD path)
        {
            double a = 0;
            int n = path.Count;
            if (n < 3)
            {
                return 0;
            }
            PointD o = path[0];
            for (int i = 1; i < n - 1; i++)
            {
                a += (path[i].x - o.x) * (path[i + 1].y - o.y) - (path[i + 1].x - o.x) * (path[i].y - o.y);
            }
            return 0.5 * a;
        }

        internal static double Cross(PointD a, PointD b, PointD p) => (b.x - a.x) * (p.y - a.y) - (p.x - a.x) * (b.y - a.y);

        internal static double SegmentDistance2(PointD p, PointD a, PointD b)
        {
            double dx = b.x - a.x, dy = b.y - a.y, len2 = dx * dx + dy * dy;
            double f = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.x - a.x) * dx + (p.y - a.y) * dy) / len2));
            double ex = a.x + f * dx - p.x, ey = a.y + f * dy - p.y;
            return Math.Sqrt(ex * ex + ey * ey);
        }

        // Winding-number test of a closed path; within tol of an edge is Coincident.
        internal static PointContainment PointInPath(PathD poly, PointD p, double tol)
        {
            int n = poly.Count, wn = 0;
            if (n < 3)
            {
                return PointContainment.Unset;
            }
            for (int i = 0; i < n; i++)
            {
                PointD a = poly[i], b = poly[(i + 1) % n];
                if (SegmentDistance2(p, a, b) <= tol)
                {
                    return PointContainment.Coincident;
                }
                if (a.y <= p.y)
                {
                    if (b.y > p.y && Cross(a, b, p) > 0)
                    {
                        wn++;
                    }
                }
                else if (b.y <= p.y && Cross(a, b, p) < 0)
                {
                    wn--;
                }
            }
            return wn != 0 ? PointContainment.Inside : PointContainment.Outside;
        }

        double ContainsTolerance => Math.Max(RhinoMath.SqrtEpsilon, 1e-9 * Scale);

        // Tested in the curve's own plane (world XY when it has none).
        public PointContainment Contains(Point3d testPoint)
        {
            if (!IsClosed)
            {
                return PointContainment.Unset;
            }
            if (!TryGetPlane(out Plane plane, 1e-6 * Math.Max(1, Scale)))
            {
                plane = Plane.WorldXY;
            }
            return Contains(testPoint, plane);
        }

        public PointContainment Contains(Point3d testPoint, Plane plane)
        {
            if (!IsClosed || !plane.IsValid)
            {
                return PointContainment.Unset;
            }
            var f = new PlaneFrame(plane);
            return PointInPath(ToPath(f), f.To2(testPoint), ContainsTolerance);
        }

        public CurveOrientation ClosedCurveOrientation(Plane plane)
        {
            if (!IsClosed || !plane.IsValid)
            {
                return CurveOrientation.Undefined;
            }
            double a = SignedArea(ToPath(new PlaneFrame(plane)));
            return a > 0 ? CurveOrientation.CounterClockwise : a < 0 ? CurveOrientation.Clockwise : CurveOrientation.Undefined;
        }

        // True when some edge of a comes within tol of some edge of b.
        static bool PathsTouch(PathD a, PathD b, double tol)
        {
            int na = a.Count, nb = b.Count;
            for (int i = 0; i < na; i++)
            {
                PointD a0 = a[i], a1 = a[(i + 1) % na];
                double ax0 = Math.Min(a0.x, a1.x) - tol, ax1 = Math.Max(a0.x, a1.x) + tol;
                double ay0 = Math.Min(a0.y, a1.y) - tol, ay1 = Math.Max(a0.y, a1.y) + tol;
                for (int j = 0; j < nb; j++)
                {
                    PointD b0 = b[j], b1 = b[(j + 1) % nb];
                    if (Math.Max(b0.x, b1.x) < ax0 || Math.Min(b0.x, b1.x) > ax1 ||
                        Math.Max(b0.y, b1.y) < ay0 || Math.Min(b0.y, b1.y) > ay1)
                    {
                        continue;
                    }
                    double c0 = Cross(a0, a1, b0), c1 = Cross(a0, a1, b1), c2 = Cross(b0, b1, a0), c3 = Cross(b0, b1, a1);
                    if ((c0 > 0) != (c1 > 0) && (c2 > 0) != (c3 > 0) && c0 != 0 && c1 != 0 && c2 != 0 && c3 != 0)
                    {
                        return true;
                    }
                    if (SegmentDistance2(b0, a0, a1) <= tol || SegmentDistance2(b1, a0, a1) <= tol ||
                        SegmentDistance2(a0, b0, b1) <= tol || SegmentDistance2(a1, b0, b1) <= tol)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static RegionContainment PlanarClosedCurveRelationship(Curve curveA, Curve curveB, Plane testPlane, double tolerance)
        {
            if (curveA == null || curveB == null || !curveA.IsClosed || !curveB.IsClosed || !testPlane.IsValid)
            {
                return RegionContainment.Disjoint;
            }
            var f = new PlaneFrame(testPlane);
            PathD a = curveA.ToPath(f), b = curveB.ToPath(f);
            double tol = Math.Max(tolerance, RhinoMath.SqrtEpsilon);
            if (PathsTouch(a, b, tol))
            {
                return RegionContainment.MutualIntersection;
            }
            if (PointInPath(b, a[0], tol) == PointContainment.Inside)
            {
                return RegionContainment.AInsideB;
            }
            if (PointInPath(a, b[0], tol) == PointContainment.Inside)
            {
                return RegionContainment.BInsideA;
            }
            return RegionContainment.Disjoint;
        }

        // ---- Clipper2 ----

        // Decimal places for Clipper2's integer grid, as fine as the coordinates allow.
        static int Precision(IEnumerable<PathD> paths)
        {
            double m = 1;
            foreach (PathD p in paths)
            {
                foreach (PointD q in p)
                {
                    m = Math.Max(m, Math.Max(Math.Abs(q.x), Math.Abs(q.y)));
                }
            }
            int digits = (int)Math.Ceiling(Math.Log10(m + 1));
            return Math.Max(0, Math.Min(8, 16 - digits));
        }

        // Closed polylines from Clipper2's paths: outer loops (largest first), then holes.
        static Curve[] FromPaths(PathsD paths, PlaneFrame f, double h, bool reverse, Point3d? startNear = null)
        {
            var result = new List<Tuple<double, Curve>>();
            foreach (PathD p in paths)
            {
                if (p.Count < 3)
                {
                    continue;
                }
                double area = SignedArea(p);
                var pts = p.Select(q => f.To3(q, h)).ToList();
                if (reverse)
                {
                    pts.Reverse();
                }
                if (startNear.HasValue)
                {
                    Point3d s = startNear.Value;
                    int k = Enumerable.Range(0, pts.Count).OrderBy(i => pts[i].DistanceTo(s)).First();
                    pts = pts.Skip(k).Concat(pts.Take(k)).ToList();
                }
                pts.Add(pts[0]);
                result.Add(Tuple.Create(area, (Curve)new PolylineCurve(pts)));
            }
            return result.OrderBy(r => r.Item1 > 0 ? 0 : 1).ThenByDescending(r => Math.Abs(r.Item1))
                         .Select(r => r.Item2).ToArray();
        }

        // As the host does: positive distances offset to the right of the curve's direction in the
        // plane (outside a loop that runs counter-clockwise around the plane's normal), negative to
        // the left.
        public Curve[] Offset(Plane plane, double distance, double tolerance, CurveOffsetCornerStyle cornerStyle)
        {
            distance = -distance;
            if (Points.Count < 2 || !plane.IsValid)
            {
                return null;
            }
            if (distance == 0)
            {
                return new[] { DuplicateCurve() };
            }
            var f = new PlaneFrame(plane);
            double h = MeanHeight(f);
            PathD path = ToPath(f);
            if (!IsClosed)
            {
                Curve open = OffsetOpen(path, f, h, distance, cornerStyle);
                return open == null ? null : new[] { open };
            }
            double area = SignedArea(path);
            if (area == 0)
            {
                return null;
            }
            bool cw = area < 0;
            if (cw)
            {
                path.Reverse();
            }
            JoinType join = cornerStyle == CurveOffsetCornerStyle.Round || cornerStyle == CurveOffsetCornerStyle.Smooth
                ? JoinType.Round
                : cornerStyle == CurveOffsetCornerStyle.Chamfer ? JoinType.Bevel : JoinType.Miter;
            var input = new PathsD { path };
            double arcTolerance = Math.Min(0.01, Math.Max(tolerance, 1e-4));
            PathsD res = Clipper.InflatePaths(input, cw ? distance : -distance, join, EndType.Polygon, 20.0, Precision(input), arcTolerance);
            Point3d start = f.To3(OffsetPoint(path, cw ? path.Count - 1 : 0, cw ? distance : -distance), h);
            Curve[] curves = FromPaths(res, f, h, cw, start);
            return curves.Length == 0 ? null : curves;
        }

        // The start vertex moved out along its corner bisector (a guide for the new seam).
        static PointD OffsetPoint(PathD path, int i, double delta)
        {
            int n = path.Count;
            PointD a = path[(i - 1 + n) % n], b = path[i], c = path[(i + 1) % n];
            double x0 = b.x - a.x, y0 = b.y - a.y, x1 = c.x - b.x, y1 = c.y - b.y;
            double l0 = Math.Sqrt(x0 * x0 + y0 * y0), l1 = Math.Sqrt(x1 * x1 + y1 * y1);
            if (l0 == 0 || l1 == 0)
            {
                return b;
            }
            // Outward normal of a counter-clockwise loop is to the right of travel.
            double nx = y0 / l0 + y1 / l1, ny = -x0 / l0 - x1 / l1;
            double nl = Math.Sqrt(nx * nx + ny * ny);
            return nl == 0 ? b : new PointD(b.x + nx / nl * delta, b.y + ny / nl * delta);
        }

        // Each segment moved to its side, neighbours met at their crossing (inner corners) or
        // joined by the corner style (outer corners).
        static Curve OffsetOpen(PathD path, PlaneFrame f, double h, double distance, CurveOffsetCornerStyle style)
        {
            int n = path.Count;
            if (n < 2)
            {
                return null;
            }
            var dirs = new List<PointD>();
            for (int i = 0; i < n - 1; i++)
            {
                double dx = path[i + 1].x - path[i].x, dy = path[i + 1].y - path[i].y, l = Math.Sqrt(dx * dx + dy * dy);
                dirs.Add(new PointD(dx / l, dy / l));
            }
            PointD Off(int vertex, int seg) => new PointD(path[vertex].x - dirs[seg].y * distance, path[vertex].y + dirs[seg].x * distance);
            var outPts = new PathD { Off(0, 0) };
            for (int k = 1; k < n - 1; k++)
            {
                PointD d0 = dirs[k - 1], d1 = dirs[k];
                PointD e0 = Off(k, k - 1), s1 = Off(k, k);
                double turn = d0.x * d1.y - d0.y * d1.x;
                double dot = d0.x * d1.x + d0.y * d1.y;
                if (Math.Abs(turn) < 1e-12 && dot > 0)
                {
                    outPts.Add(e0);
                    continue;
                }
                bool outer = turn * distance < 0;
                bool meet = LineCross(e0, d0, s1, d1, out PointD x);
                if (!outer)
                {
                    outPts.Add(meet ? x : e0);
                    if (!meet)
                    {
                        outPts.Add(s1);
                    }
                    continue;
                }
                if ((style == CurveOffsetCornerStyle.Round || style == CurveOffsetCornerStyle.Smooth))
                {
                    double a0 = Math.Atan2(e0.y - path[k].y, e0.x - path[k].x);
                    double a1 = Math.Atan2(s1.y - path[k].y, s1.x - path[k].x);
                    double sweep = a1 - a0;
                    while (sweep > Math.PI)
                    {
                        sweep -= 2 * Math.PI;
                    }
                    while (sweep < -Math.PI)
                    {
                        sweep += 2 * Math.PI;
                    }
                    double r = Math.Abs(distance);
                    int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweep) / Math.Min(SampleAngle * 2, 2 * Math.Acos(Math.Max(0, 1 - 0.01 / r)))));
                    for (int s = 0; s <= steps; s++)
                    {
                        double a = a0 + sweep * s / steps;
                        outPts.Add(new PointD(path[k].x + r * Math.Cos(a), path[k].y + r * Math.Sin(a)));
                    }
                }
                else if (style == CurveOffsetCornerStyle.Chamfer || !meet ||
                         Math.Sqrt((x.x - path[k].x) * (x.x - path[k].x) + (x.y - path[k].y) * (x.y - path[k].y)) > 20 * Math.Abs(distance))
                {
                    outPts.Add(e0);
                    outPts.Add(s1);
                }
                else
                {
                    outPts.Add(x);
                }
            }
            outPts.Add(Off(n - 1, n - 2));
            return new PolylineCurve(outPts.Select(q => f.To3(q, h)));
        }

        // Crossing of the lines p + s*d and q + t*e.
        static bool LineCross(PointD p, PointD d, PointD q, PointD e, out PointD x)
        {
            double den = d.x * e.y - d.y * e.x;
            x = p;
            if (Math.Abs(den) < 1e-12)
            {
                return false;
            }
            double s = ((q.x - p.x) * e.y - (q.y - p.y) * e.x) / den;
            x = new PointD(p.x + s * d.x, p.y + s * d.y);
            return true;
        }

        // The plane for a boolean: the first closed curve's plane, its normal turned toward +Z
        // (so curves in world XY work in world X and Y).
        static bool BooleanPlane(IEnumerable<Curve> curves, out PlaneFrame f)
        {
            f = new PlaneFrame(Plane.WorldXY);
            Curve first = curves.FirstOrDefault(c => c != null && c.IsClosed);
            if (first == null)
            {
                return false;
            }
            if (!first.TryGetPlane(out Plane plane, 1e-6 * Math.Max(1, first.Scale)))
            {
                plane = new Plane(first.PointAtStart, Vector3d.ZAxis);
            }
            Vector3d n = plane.ZAxis;
            if (n.Z < -1e-12 || Math.Abs(n.Z) <= 1e-12 && (n.Y < -1e-12 || Math.Abs(n.Y) <= 1e-12 && n.X < 0))
            {
                n = -n;
            }
            f = new PlaneFrame(PlaneFromNormal(plane.Origin, n));
            return true;
        }

        static PathsD Regions(IEnumerable<Curve> curves, PlaneFrame f)
        {
            var paths = new PathsD();
            foreach (Curve c in curves)
            {
                if (c == null || !c.IsClosed)
                {
                    continue;
                }
                PathD p = c.ToPath(f);
                if (SignedArea(p) < 0)
                {
                    p.Reverse();
                }
                if (p.Count >= 3)
                {
                    paths.Add(p);
                }
            }
            return paths;
        }

        static Curve[] Boolean(ClipType op, IEnumerable<Curve> subject, IEnumerable<Curve> clip)
        {
            List<Curve> all = subject.Concat(clip).ToList();
            if (!BooleanPlane(all, out PlaneFrame f))
            {
                return new Curve[0];
            }
            PathsD a = Regions(subject, f), b = Regions(clip, f);
            if (a.Count == 0)
            {
                return new Curve[0];
            }
            PathsD res = Clipper.BooleanOp(op, a, b, FillRule.NonZero, Precision(a.Concat(b)));
            return FromPaths(res, f, 0, false);
        }

        public static Curve[] CreateBooleanUnion(IEnumerable<Curve> curves)
        {
            return curves == null ? new Curve[0] : Boolean(ClipType.Union, curves, new Curve[0]);
        }

        public static Curve[] CreateBooleanDifference(Curve curveA, Curve curveB)
        {
            return Boolean(ClipType.Difference, new[] { curveA }, new[] { curveB });
        }

        public static Curve[] CreateBooleanIntersection(Curve curveA, Curve curveB)
        {
            return Boolean(ClipType.Intersection, new[] { curveA }, new[] { curveB });
        }

        // ---- distances ----

        // Samples along the curve: its vertices and points between them at most spacing apart.
        IEnumerable<double> SampleIndices(double spacing)
        {
            int n = Points.Count;
            for (int i = 0; i < n - 1; i++)
            {
                double len = Points[i].DistanceTo(Points[i + 1]);
                int parts = Math.Max(1, (int)Math.Min(1000, Math.Ceiling(len / spacing)));
                for (int k = 0; k < parts; k++)
                {
                    yield return i + (double)k / parts;
                }
            }
            yield return n - 1;
        }

        // Min and max corners (x0, y0, z0, x1, y1, z1) of each segment.
        internal static double[][] SegmentBoxes(List<Point3d> pts)
        {
            var boxes = new double[Math.Max(0, pts.Count - 1)][];
            for (int i = 0; i < boxes.Length; i++)
            {
                Point3d a = pts[i], b = pts[i + 1];
                boxes[i] = new[] { Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z) };
            }
            return boxes;
        }

        // The largest distance from a point of one curve to the other curve (both ways) and the
        // smallest distance between them, with the parameters where they occur.
        public static bool GetDistancesBetweenCurves(Curve curveA, Curve curveB, double tolerance,
            out double maxDistance, out double maxDistanceParameterA, out double maxDistanceParameterB,
            out double minDistance, out double minDistanceParameterA, out double minDistanceParameterB)
        {
            maxDistance = maxDistanceParameterA = maxDistanceParameterB = 0;
            minDistance = minDistanceParameterA = minDistanceParameterB = 0;
            if (curveA == null || curveB == null || curveA.Points.Count < 2 || curveB.Points.Count < 2)
            {
                return false;
            }
            double spacing = Math.Max(Math.Max(tolerance, 1e-6), Math.Max(curveA.GetLength(), curveB.GetLength()) / 512);
            double maxD = -1, maxA = 0, maxB = 0;
            // The sampled closest points also bound the smallest distance from above.
            double minD = double.MaxValue, minA = 0, minB = 0;
            foreach (double ia in curveA.SampleIndices(spacing))
            {
                double ib = curveB.ClosestIndex(curveA.PointAtIndex(ia), out double d);
                if (d > maxD)
                {
                    maxD = d; maxA = ia; maxB = ib;
                }
                if (d < minD)
                {
                    minD = d; minA = ia; minB = ib;
                }
            }
            foreach (double ib in curveB.SampleIndices(spacing))
            {
                double ia = curveA.ClosestIndex(curveB.PointAtIndex(ib), out double d);
                if (d > maxD)
                {
                    maxD = d; maxA = ia; maxB = ib;
                }
            }
            List<Point3d> pa = curveA.Points, pb = curveB.Points;
            double[][] boxB = SegmentBoxes(pb);
            double[][] boxA = SegmentBoxes(pa);
            for (int i = 0; i < pa.Count - 1; i++)
            {
                double[] ba = boxA[i];
                for (int j = 0; j < pb.Count - 1; j++)
                {
                    // Boxes farther apart than the best so far cannot do better.
                    double[] bb = boxB[j];
                    double gx = bb[0] > ba[3] ? bb[0] - ba[3] : ba[0] > bb[3] ? ba[0] - bb[3] : 0;
                    double gy = bb[1] > ba[4] ? bb[1] - ba[4] : ba[1] > bb[4] ? ba[1] - bb[4] : 0;
                    double gz = bb[2] > ba[5] ? bb[2] - ba[5] : ba[2] > bb[5] ? ba[2] - bb[5] : 0;
                    if (gx * gx + gy * gy + gz * gz >= minD * minD)
                    {
                        continue;
                    }
                    double d = SegmentSegment(pa[i], pa[i + 1], pb[j], pb[j + 1], out double s, out double t);
                    if (d < minD)
                    {
                        minD = d; minA = i + s; minB = j + t;
                    }
                }
            }
            maxDistance = maxD;
            maxDistanceParameterA = curveA.ParamAt(maxA);
            maxDistanceParameterB = curveB.ParamAt(maxB);
            minDistance = minD;
            minDistanceParameterA = curveA.ParamAt(minA);
            minDistanceParameterB = curveB.ParamAt(minB);
            return true;
        }
    }
}
