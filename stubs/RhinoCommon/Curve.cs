// Stand-in for RhinoCommon (the CAD host's SDK): Curve, the base of every curve, and the curve
// enums. Every curve is a polyline: its vertices (a closed curve repeats its first vertex at the
// end) and a Domain that maps linearly onto the vertex index. Plain: no NURBS evaluation; arcs
// and smooth curves are sampled to points when made.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public enum CurveOffsetCornerStyle
    {
        None = 0,
        Sharp = 1,
        Round = 2,
        Smooth = 3,
        Chamfer = 4,
    }

    public enum CurveOrientation
    {
        Undefined = 0,
        Clockwise = -1,
        CounterClockwise = 1,
    }

    [Flags]
    public enum CurveSimplifyOptions
    {
        All = 0,
    }

    public enum PointContainment
    {
        Unset,
        Inside,
        Outside,
        Coincident,
    }

    public enum RegionContainment
    {
        Disjoint = 0,
        MutualIntersection = 1,
        AInsideB = 2,
        BInsideA = 3,
    }

    public abstract partial class Curve : GeometryBase
    {
        internal List<Point3d> Points = new List<Point3d>();
        Interval _domain = new Interval(0, 1);
        // The parameter of each vertex where they are not spread evenly over the domain (after a
        // seam change, which keeps every point's parameter as the host does); null otherwise, and
        // ignored once the vertex count has changed.
        internal double[] Knots;

        internal Curve(IEnumerable<Point3d> points)
        {
            Points = points == null ? new List<Point3d>() : new List<Point3d>(points);
            ResetDomain();
        }

        // Default domain: [0, vertex count - 1], so integer parameters fall on the vertices.
        internal virtual void ResetDomain()
        {
            Knots = null;
            _domain = new Interval(0, Math.Max(1, Points.Count - 1));
        }

        // A new curve of the same kind over the given points (pieces, copies).
        internal virtual Curve Make(IEnumerable<Point3d> points)
        {
            return new PolylineCurve(points);
        }

        public override Rhino.DocObjects.ObjectType ObjectType => Rhino.DocObjects.ObjectType.Curve;

        public override bool IsValid => Points.Count >= 2 && GetLength() > 0;

        protected override void DeepCopy()
        {
            base.DeepCopy();
            Points = new List<Point3d>(Points);
            Knots = (double[])Knots?.Clone();
        }

        public Interval Domain
        {
            get => _domain;
            set
            {
                if (value.T0 < value.T1)
                {
                    for (int i = 0; Knots != null && i < Knots.Length; i++)
                    {
                        Knots[i] = value.T0 + (Knots[i] - _domain.T0) / _domain.Length * value.Length;
                    }
                    _domain = value;
                }
            }
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(Points);
        }

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                Point3d p = Points[i];
                p.Transform(xform);
                Points[i] = p;
            }
            return true;
        }

        public Curve DuplicateCurve()
        {
            return (Curve)Duplicate();
        }

        // ---- parameters ----

        // The continuous vertex index (0..Count-1) of a parameter, clamped to the curve.
        internal double IndexAt(double t)
        {
            int n = Points.Count;
            if (n < 2)
            {
                return 0;
            }
            if (Knots != null && Knots.Length == n)
            {
                int lo = 0, hi = n - 1;
                if (t <= Knots[lo] || t >= Knots[hi])
                {
                    return t <= Knots[lo] ? lo : hi;
                }
                while (hi - lo > 1)
                {
                    int mid = (lo + hi) / 2;
                    if (Knots[mid] <= t)
                    {
                        lo = mid;
                    }
                    else
                    {
                        hi = mid;
                    }
                }
                return lo + (t - Knots[lo]) / (Knots[hi] - Knots[lo]);
            }
            double len = _domain.T1 - _domain.T0;
            double s = len == 0 ? 0 : (t - _domain.T0) / len * (n - 1);
            return Math.Max(0, Math.Min(n - 1, s));
        }

        internal double ParamAt(double index)
        {
            int n = Points.Count;
            if (n >= 2 && Knots != null && Knots.Length == n)
            {
                Locate(index, n, out int seg, out double f);
                return Knots[seg] + f * (Knots[seg + 1] - Knots[seg]);
            }
            return n < 2 ? _domain.T0 : _domain.T0 + index / (n - 1) * (_domain.T1 - _domain.T0);
        }

        static void Locate(double index, int count, out int seg, out double f)
        {
            seg = Math.Max(0, Math.Min(count - 2, (int)Math.Floor(index)));
            f = index - seg;
        }

        internal Point3d PointAtIndex(double index)
        {
            int n = Points.Count;
            if (n == 0)
            {
                return Point3d.Unset;
            }
            if (n == 1)
            {
                return Points[0];
            }
            Locate(index, n, out int seg, out double f);
            return Lerp(Points[seg], Points[seg + 1], f);
        }

        internal static Point3d Lerp(Point3d a, Point3d b, double f)
        {
            if (f == 0)
            {
                return a;
            }
            if (f == 1)
            {
                return b;
            }
            return new Point3d(a.X + (b.X - a.X) * f, a.Y + (b.Y - a.Y) * f, a.Z + (b.Z - a.Z) * f);
        }

        public Point3d PointAt(double t) => PointAtIndex(IndexAt(t));

        public Point3d PointAtStart => Points.Count > 0 ? Points[0] : Point3d.Unset;

        public Point3d PointAtEnd => Points.Count > 0 ? Points[Points.Count - 1] : Point3d.Unset;

        // Unit direction of the first non-degenerate segment at or after (or before) seg.
        Vector3d SegmentDirection(int seg)
        {
            int n = Points.Count;
            for (int k = seg; k < n - 1; k++)
            {
                Vector3d d = Points[k + 1] - Points[k];
                if (d.Unitize())
                {
                    return d;
                }
            }
            for (int k = seg - 1; k >= 0; k--)
            {
                Vector3d d = Points[k + 1] - Points[k];
                if (d.Unitize())
                {
                    return d;
                }
            }
            return Vector3d.Zero;
        }

        public Vector3d TangentAt(double t)
        {
            if (Points.Count < 2)
            {
                return Vector3d.Zero;
            }
            Locate(IndexAt(t), Points.Count, out int seg, out _);
            return SegmentDirection(seg);
        }

        public Vector3d TangentAtStart => TangentAt(_domain.T0);

        // Zero on the straight pieces; at a vertex, the curvature of the circle through it and
        // its two neighbours, pointing to the inside of the turn.
        public Vector3d CurvatureAt(double t)
        {
            int n = Points.Count;
            if (n < 3)
            {
                return Vector3d.Zero;
            }
            double s = IndexAt(t);
            int k = (int)Math.Round(s);
            if (Math.Abs(s - k) > 1e-9)
            {
                return Vector3d.Zero;
            }
            bool closed = IsClosed;
            int prev = k - 1, next = k + 1;
            if (k == 0 || k == n - 1)
            {
                if (!closed)
                {
                    return Vector3d.Zero;
                }
                prev = n - 2;
                next = 1;
                k = 0;
            }
            Point3d a = Points[prev], b = Points[k], c = Points[next];
            Vector3d d0 = b - a, d1 = c - b;
            double l0 = d0.Length, l1 = d1.Length, lac = (c - a).Length;
            if (l0 == 0 || l1 == 0 || lac == 0)
            {
                return Vector3d.Zero;
            }
            double cross = Vector3d.CrossProduct(d0, d1).Length;
            double kappa = 2 * cross / (l0 * l1 * lac);
            Vector3d dir = d1 / l1 + (-(d0 / l0));
            if (!dir.Unitize())
            {
                return Vector3d.Zero;
            }
            return dir * kappa;
        }

        // ---- lengths ----

        double[] CumulativeLengths()
        {
            int n = Points.Count;
            var cum = new double[Math.Max(1, n)];
            for (int i = 1; i < n; i++)
            {
                cum[i] = cum[i - 1] + Points[i].DistanceTo(Points[i - 1]);
            }
            return cum;
        }

        double LengthAtIndex(double index, double[] cum)
        {
            int n = Points.Count;
            if (n < 2)
            {
                return 0;
            }
            Locate(index, n, out int seg, out double f);
            return cum[seg] + f * (cum[seg + 1] - cum[seg]);
        }

        double IndexAtLength(double length, double[] cum)
        {
            int n = Points.Count;
            if (n < 2 || length <= 0)
            {
                return 0;
            }
            if (length >= cum[n - 1])
            {
                return n - 1;
            }
            int lo = 0, hi = n - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (cum[mid] <= length)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            double segLen = cum[lo + 1] - cum[lo];
            return segLen <= 0 ? lo : lo + (length - cum[lo]) / segLen;
        }

        public double GetLength()
        {
            double len = 0;
            for (int i = 1; i < Points.Count; i++)
            {
                len += Points[i].DistanceTo(Points[i - 1]);
            }
            return len;
        }

        public double GetLength(Interval subdomain)
        {
            double[] cum = CumulativeLengths();
            return Math.Abs(LengthAtIndex(IndexAt(subdomain.Max), cum) - LengthAtIndex(IndexAt(subdomain.Min), cum));
        }

        public Point3d PointAtLength(double length)
        {
            return PointAtIndex(IndexAtLength(length, CumulativeLengths()));
        }

        public Point3d PointAtNormalizedLength(double length)
        {
            double[] cum = CumulativeLengths();
            return PointAtIndex(IndexAtLength(length * cum[cum.Length - 1], cum));
        }

        // A closed curve gives count parameters (its end is its start); an open one count + 1
        // with the ends, count - 1 without.
        public double[] DivideByCount(int segmentCount, bool includeEnds)
        {
            if (segmentCount < 1 || Points.Count < 2)
            {
                return null;
            }
            double[] cum = CumulativeLengths();
            double total = cum[cum.Length - 1];
            bool closed = IsClosed;
            var result = new List<double>();
            int first = includeEnds ? 0 : 1;
            int last = closed || !includeEnds ? segmentCount - 1 : segmentCount;
            for (int k = first; k <= last; k++)
            {
                result.Add(ParamAt(IndexAtLength(total * k / segmentCount, cum)));
            }
            return result.ToArray();
        }

        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            double[] t = DivideByCount(segmentCount, includeEnds);
            points = t?.Select(PointAt).ToArray();
            return t;
        }

        // Division points every segmentLength from the start; with includeEnds the start is the
        // first parameter and an open curve's end is added when the last division falls short
        // of it. Null when the curve is shorter than one division.
        public double[] DivideByLength(double segmentLength, bool includeEnds)
        {
            if (!(segmentLength > 0) || Points.Count < 2)
            {
                return null;
            }
            double[] cum = CumulativeLengths();
            double total = cum[cum.Length - 1];
            if (total < segmentLength)
            {
                return null;
            }
            var result = new List<double>();
            if (includeEnds)
            {
                result.Add(_domain.T0);
            }
            long count = (long)Math.Floor(total / segmentLength + 1e-9);
            double eps = 1e-9 * Math.Max(1, total);
            for (long k = 1; k <= count; k++)
            {
                double l = k * segmentLength;
                if (l >= total - eps)
                {
                    if (!IsClosed)
                    {
                        result.Add(_domain.T1);
                    }
                    return result.ToArray();
                }
                result.Add(ParamAt(IndexAtLength(l, cum)));
            }
            if (includeEnds && !IsClosed)
            {
                result.Add(_domain.T1);
            }
            return result.ToArray();
        }

        // ---- closest point ----

        // Parameter (0..1) of the point of segment ab closest to p.
        internal static double SegmentParameter(Point3d a, Point3d b, Point3d p)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, dz = b.Z - a.Z;
            double len2 = dx * dx + dy * dy + dz * dz;
            if (len2 == 0)
            {
                return 0;
            }
            double f = ((p.X - a.X) * dx + (p.Y - a.Y) * dy + (p.Z - a.Z) * dz) / len2;
            return Math.Max(0, Math.Min(1, f));
        }

        // Closest continuous vertex index and its distance.
        internal double ClosestIndex(Point3d p, out double distance)
        {
            distance = double.MaxValue;
            int n = Points.Count;
            if (n == 1)
            {
                distance = Points[0].DistanceTo(p);
                return 0;
            }
            double best = 0, best2 = double.MaxValue;
            double px = p.X, py = p.Y, pz = p.Z;
            for (int i = 0; i < n - 1; i++)
            {
                Point3d a = Points[i], b = Points[i + 1];
                double ax = a.X, ay = a.Y, az = a.Z;
                double dx = b.X - ax, dy = b.Y - ay, dz = b.Z - az;
                double len2 = dx * dx + dy * dy + dz * dz;
                double f = len2 == 0 ? 0 : ((px - ax) * dx + (py - ay) * dy + (pz - az) * dz) / len2;
                f = f < 0 ? 0 : f > 1 ? 1 : f;
                double ex = ax + f * dx - px, ey = ay + f * dy - py, ez = az + f * dz - pz;
                double d2 = ex * ex + ey * ey + ez * ez;
                if (d2 < best2)
                {
                    best2 = d2;
                    best = i + f;
                }
            }
            distance = Math.Sqrt(best2);
            return best;
        }

        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            t = _domain.T0;
            if (Points.Count == 0)
            {
                return false;
            }
            t = ParamAt(ClosestIndex(testPoint, out _));
            return true;
        }

        // Only a point within maximumDistance counts (a distance <= 0 means no limit).
        public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
        {
            t = _domain.T0;
            if (Points.Count == 0)
            {
                return false;
            }
            double index = ClosestIndex(testPoint, out double d);
            if (maximumDistance > 0 && d > maximumDistance)
            {
                return false;
            }
            t = ParamAt(index);
            return true;
        }

        // ---- pieces ----

        // The part of the curve between two continuous indices (i0 < i1).
        List<Point3d> PiecePoints(double i0, double i1)
        {
            var pts = new List<Point3d> { PointAtIndex(i0) };
            for (int k = (int)Math.Floor(i0) + 1; k < i1; k++)
            {
                if (k > i0 + 1e-12 && k < i1 - 1e-12)
                {
                    pts.Add(Points[k]);
                }
            }
            pts.Add(PointAtIndex(i1));
            return pts;
        }

        // On a closed curve a decreasing interval gives the piece across the seam.
        public Curve Trim(double t0, double t1)
        {
            if (Points.Count < 2)
            {
                return null;
            }
            double i0 = IndexAt(t0), i1 = IndexAt(t1);
            Curve piece;
            if (i1 > i0 + 1e-12)
            {
                piece = Make(PiecePoints(i0, i1));
                piece._domain = new Interval(t0, t1);
            }
            else if (i0 > i1 + 1e-12 && IsClosed)
            {
                List<Point3d> pts = PiecePoints(i0, Points.Count - 1);
                pts.AddRange(PiecePoints(0, i1).Skip(1));
                piece = Make(pts.Where((p, k) => k == 0 || p != pts[k - 1]));
                piece._domain = new Interval(t0, t1 + _domain.Length);
            }
            else
            {
                return null;
            }
            if (piece.GetLength() <= 0)
            {
                return null;
            }
            return piece;
        }

        public Curve[] Split(double t)
        {
            return Split(new[] { t });
        }

        // Pieces between the sorted parameters inside the domain and the domain ends, so a
        // closed curve is also cut at its seam.
        public Curve[] Split(IEnumerable<double> t)
        {
            var ts = new List<double> { _domain.T0, _domain.T1 };
            double eps = 1e-12 * Math.Max(1, Math.Abs(_domain.Length));
            foreach (double x in t ?? Enumerable.Empty<double>())
            {
                if (x > _domain.T0 + eps && x < _domain.T1 - eps)
                {
                    ts.Add(x);
                }
            }
            ts.Sort();
            var pieces = new List<Curve>();
            for (int i = 0; i < ts.Count - 1; i++)
            {
                if (ts[i + 1] - ts[i] > eps)
                {
                    Curve c = Trim(ts[i], ts[i + 1]);
                    if (c != null)
                    {
                        pieces.Add(c);
                    }
                }
            }
            return pieces.Count == 0 ? null : pieces.ToArray();
        }

        public Curve[] DuplicateSegments()
        {
            var segs = new List<Curve>();
            for (int i = 0; i < Points.Count - 1; i++)
            {
                if (Points[i].DistanceTo(Points[i + 1]) > 0)
                {
                    segs.Add(new LineCurve(Points[i], Points[i + 1]));
                }
            }
            return segs.ToArray();
        }

        public bool Reverse()
        {
            Points.Reverse();
            Knots = Knots == null ? null : Enumerable.Reverse(Knots).Select(k => -k).ToArray();
            _domain = new Interval(-_domain.T1, -_domain.T0);
            return true;
        }

        // ---- closed ----

        internal static double ScaleOf(IEnumerable<Point3d> pts)
        {
            double m = 0;
            foreach (Point3d p in pts)
            {
                m = Math.Max(m, Math.Max(Math.Abs(p.X), Math.Max(Math.Abs(p.Y), Math.Abs(p.Z))));
            }
            return m;
        }

        internal double Scale => ScaleOf(Points);

        // A tolerance that stays above rounding noise for the coordinates at hand.
        internal double Noise => 1e-10 * Math.Max(1, Scale);

        static double NoiseOf(Point3d p) => 1e-10 * Math.Max(1, Math.Max(Math.Abs(p.X), Math.Max(Math.Abs(p.Y), Math.Abs(p.Z))));

        public bool IsClosed
        {
            get
            {
                int n = Points.Count;
                return n >= 4 && Points[0].DistanceTo(Points[n - 1]) <= NoiseOf(Points[0]);
            }
        }

        public bool IsClosable(double tolerance)
        {
            if (IsClosed || Points.Count < 3)
            {
                return false;
            }
            double gap = PointAtStart.DistanceTo(PointAtEnd);
            return gap <= tolerance && GetLength() > 4 * gap;
        }

        // Within tolerance (any gap when tolerance <= 0) the end point is moved onto the start;
        // a curve of three points gets a closing segment instead.
        public bool MakeClosed(double tolerance)
        {
            if (IsClosed)
            {
                return true;
            }
            int n = Points.Count;
            if (n < 3)
            {
                return false;
            }
            double gap = PointAtStart.DistanceTo(PointAtEnd);
            if (tolerance > 0 && gap > tolerance)
            {
                return false;
            }
            if (n >= 4 && Points[n - 2].DistanceTo(Points[0]) > NoiseOf(Points[0]))
            {
                Points[n - 1] = Points[0];
            }
            else
            {
                Points.Add(Points[0]);
            }
            return IsClosed;
        }

        public bool ChangeClosedCurveSeam(double t)
        {
            if (!IsClosed)
            {
                return false;
            }
            int m = Points.Count - 1;
            // As the host does: t counts modulo the domain's length, the new domain is
            // [t, t + length] and every point keeps its parameter (plus the length past the seam).
            double period = _domain.Length;
            double u = _domain.T0 + ((t - _domain.T0) % period + period) % period;
            double s = IndexAt(u);
            if (s >= m - 1e-12)
            {
                s = 0;
                u = _domain.T0;
            }
            Point3d seam = PointAtIndex(s);
            var pts = new List<Point3d> { seam };
            var knots = new List<double> { u };
            // The vertices after the new seam, then those before it (vertex m is vertex 0).
            for (int k = 0; k < m; k++)
            {
                if (k > s + 1e-12)
                {
                    pts.Add(Points[k]);
                    knots.Add(ParamAt(k));
                }
            }
            for (int k = 0; k < m; k++)
            {
                if (k < s - 1e-12)
                {
                    pts.Add(Points[k]);
                    knots.Add(ParamAt(k) + period);
                }
            }
            pts.Add(seam);
            knots.Add(u + period);
            Points = pts;
            Knots = knots.Select(k => k + t - u).ToArray();
            _domain = new Interval(t, t + period);
            return true;
        }

        public bool ChangeDimension(int desiredDimension)
        {
            if (desiredDimension == 2)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    Points[i] = new Point3d(Points[i].X, Points[i].Y, 0);
                }
            }
            return desiredDimension == 2 || desiredDimension == 3;
        }

        // ---- planes ----

        // The vertices without the closing repeat.
        internal List<Point3d> Distinct()
        {
            var pts = new List<Point3d>(Points);
            if (IsClosed)
            {
                pts.RemoveAt(pts.Count - 1);
            }
            return pts;
        }

        // A plane with the given normal; its X axis is world X (or Y) laid into it.
        internal static Plane PlaneFromNormal(Point3d origin, Vector3d normal)
        {
            normal.Unitize();
            Vector3d x = Vector3d.XAxis + (-(normal * (normal * Vector3d.XAxis)));
            if (x.Length < 1e-6)
            {
                x = Vector3d.YAxis + (-(normal * (normal * Vector3d.YAxis)));
            }
            x.Unitize();
            Vector3d y = Vector3d.CrossProduct(normal, x);
            y.Unitize();
            return new Plane(origin, x, y);
        }

        // Best-fit plane through the points. The normal follows the curve's turning (Newell), so
        // a closed curve runs counter-clockwise around it; a straight curve gets the plane that
        // holds it and lies closest to horizontal.
        internal static bool FitPlane(List<Point3d> pts, out Plane plane)
        {
            plane = Plane.Unset;
            int n = pts.Count;
            if (n < 2)
            {
                return false;
            }
            double cx = 0, cy = 0, cz = 0;
            foreach (Point3d p in pts)
            {
                cx += p.X; cy += p.Y; cz += p.Z;
            }
            var c = new Point3d(cx / n, cy / n, cz / n);
            double nx = 0, ny = 0, nz = 0;
            for (int i = 0; i < n; i++)
            {
                Vector3d a = pts[i] - c, b = pts[(i + 1) % n] - c;
                nx += (a.Y - b.Y) * (a.Z + b.Z);
                ny += (a.Z - b.Z) * (a.X + b.X);
                nz += (a.X - b.X) * (a.Y + b.Y);
            }
            var normal = new Vector3d(nx, ny, nz);
            double size = 0;
            foreach (Point3d p in pts)
            {
                size = Math.Max(size, p.DistanceTo(c));
            }
            if (size == 0)
            {
                return false;
            }
            if (normal.Length <= 1e-12 * size * size)
            {
                // No enclosed area: a straight curve or one that doubles back on itself.
                Point3d far = pts.OrderByDescending(p => p.DistanceTo(pts[0])).First();
                Vector3d dir = far - pts[0];
                if (!dir.Unitize())
                {
                    return false;
                }
                Point3d off = pts.OrderByDescending(p => Vector3d.CrossProduct(p - pts[0], dir).Length).First();
                double offDist = Vector3d.CrossProduct(off - pts[0], dir).Length;
                if (offDist > 1e-9 * size)
                {
                    normal = Vector3d.CrossProduct(dir, off - pts[0]);
                }
                else
                {
                    Vector3d side = Vector3d.CrossProduct(Vector3d.ZAxis, dir);
                    if (side.Length < 1e-9)
                    {
                        side = Vector3d.CrossProduct(Vector3d.XAxis, dir);
                    }
                    normal = Vector3d.CrossProduct(dir, side);
                    if (normal * Vector3d.ZAxis < 0)
                    {
                        normal = -normal;
                    }
                }
            }
            plane = PlaneFromNormal(c, normal);
            return plane.IsValid;
        }

        internal double PlaneTolerance(double tolerance) => Math.Max(tolerance, 1e-9 * Math.Max(1, Scale));

        public bool TryGetPlane(out Plane plane)
        {
            return TryGetPlane(out plane, RhinoMath.ZeroTolerance);
        }

        public bool TryGetPlane(out Plane plane, double tolerance)
        {
            if (!FitPlane(Distinct(), out plane))
            {
                plane = Plane.Unset;
                return false;
            }
            if (!IsInPlane(plane, tolerance))
            {
                plane = Plane.Unset;
                return false;
            }
            return true;
        }

        public bool IsPlanar()
        {
            return TryGetPlane(out _);
        }

        public bool IsPlanar(double tolerance)
        {
            return TryGetPlane(out _, tolerance);
        }

        public bool IsInPlane(Plane testPlane)
        {
            return IsInPlane(testPlane, RhinoMath.ZeroTolerance);
        }

        public bool IsInPlane(Plane testPlane, double tolerance)
        {
            if (!testPlane.IsValid)
            {
                return false;
            }
            double tol = PlaneTolerance(tolerance);
            Vector3d z = testPlane.ZAxis;
            Point3d o = testPlane.Origin;
            return Points.All(p => Math.Abs((p - o) * z) <= tol);
        }

        // ---- polylines and rebuilding ----

        public bool IsPolyline()
        {
            return Points.Count >= 2;
        }

        public bool TryGetPolyline(out Polyline polyline)
        {
            var pts = new List<Point3d>(Points);
            if (IsClosed)
            {
                pts[pts.Count - 1] = pts[0];
            }
            polyline = new Polyline(pts);
            return Points.Count >= 2;
        }

        // The vertices as a polyline; segments longer than maxEdgeLength (when > 0) are cut into
        // equal parts. The other sampling arguments have nothing to refine on a polyline.
        public PolylineCurve ToPolyline(int mainSegmentCount, int subSegmentCount, double maxAngleRadians,
            double maxChordLengthRatio, double maxAspectRatio, double tolerance, double minEdgeLength,
            double maxEdgeLength, bool keepStartPoint)
        {
            if (Points.Count < 2)
            {
                return null;
            }
            var pts = new List<Point3d> { Points[0] };
            for (int i = 1; i < Points.Count; i++)
            {
                Point3d a = Points[i - 1], b = Points[i];
                double len = a.DistanceTo(b);
                if (len == 0)
                {
                    continue;
                }
                int parts = maxEdgeLength > 0 ? (int)Math.Min(100000, Math.Ceiling(len / maxEdgeLength - 1e-9)) : 1;
                for (int k = 1; k < parts; k++)
                {
                    pts.Add(Lerp(a, b, (double)k / parts));
                }
                pts.Add(b);
            }
            if (IsClosed)
            {
                pts[pts.Count - 1] = pts[0];
            }
            return new PolylineCurve(pts);
        }

        public NurbsCurve ToNurbsCurve()
        {
            var c = new NurbsCurve(Points);
            c._domain = _domain;
            c.Knots = (double[])Knots?.Clone();
            return c;
        }

        // pointCount points at equal length steps (a closed curve stays closed).
        public NurbsCurve Rebuild(int pointCount, int degree, bool preserveTangents)
        {
            if (pointCount < 2 || Points.Count < 2)
            {
                return null;
            }
            double[] cum = CumulativeLengths();
            double total = cum[cum.Length - 1];
            var pts = new List<Point3d>();
            for (int k = 0; k < pointCount; k++)
            {
                pts.Add(PointAtIndex(IndexAtLength(total * k / (pointCount - 1), cum)));
            }
            if (IsClosed)
            {
                pts[pts.Count - 1] = pts[0];
            }
            return new NurbsCurve(pts);
        }

        // Drops repeated vertices and vertices that lie within distanceTolerance of the straight
        // line between their neighbours (the seam stays). Null when nothing changes.
        public Curve Simplify(CurveSimplifyOptions options, double distanceTolerance, double angleToleranceRadians)
        {
            bool closed = IsClosed;
            List<Point3d> pts = SimplifyPoints(Points, Math.Max(distanceTolerance, Noise));
            if (pts.Count == Points.Count || pts.Count < 2)
            {
                return null;
            }
            if (closed)
            {
                pts[pts.Count - 1] = pts[0];
            }
            return new PolylineCurve(pts);
        }

        internal static List<Point3d> SimplifyPoints(IList<Point3d> input, double tol)
        {
            var kept = new List<Point3d>();
            for (int i = 0; i < input.Count; i++)
            {
                Point3d p = input[i];
                if (kept.Count > 0 && kept[kept.Count - 1].DistanceTo(p) <= tol)
                {
                    // A repeated vertex goes; the last input point always stays.
                    if (i == input.Count - 1 && kept.Count > 1)
                    {
                        kept[kept.Count - 1] = p;
                    }
                    else if (i == input.Count - 1)
                    {
                        kept.Add(p);
                    }
                    continue;
                }
                kept.Add(p);
                while (kept.Count >= 3)
                {
                    Point3d a = kept[kept.Count - 3], b = kept[kept.Count - 2], c = kept[kept.Count - 1];
                    double f = SegmentParameter(a, c, b);
                    bool forward = (b - a) * (c - b) > 0;
                    if (forward && Lerp(a, c, f).DistanceTo(b) <= tol)
                    {
                        kept.RemoveAt(kept.Count - 2);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return kept;
        }

        // ---- joining ----

        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves)
        {
            return JoinCurves(inputCurves, 0.0);
        }

        // Chains the curves end to end (reversing pieces as needed, the first keeps its
        // direction); a chain whose ends meet within tolerance is closed.
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance)
        {
            if (inputCurves == null)
            {
                return new Curve[0];
            }
            var open = new List<List<Point3d>>();
            var openCurves = new List<Curve>();
            var result = new List<Curve>();
            double scale = 0;
            foreach (Curve c in inputCurves)
            {
                if (c == null || c.Points.Count < 2)
                {
                    continue;
                }
                scale = Math.Max(scale, c.Scale);
                if (c.IsClosed)
                {
                    result.Add(c.DuplicateCurve());
                }
                else
                {
                    open.Add(new List<Point3d>(c.Points));
                    openCurves.Add(c);
                }
            }
            double tol = joinTolerance > 0 ? joinTolerance : Math.Max(1e-6, 1e-9 * scale);
            var used = new bool[open.Count];
            for (int i = 0; i < open.Count; i++)
            {
                if (used[i])
                {
                    continue;
                }
                used[i] = true;
                var chain = new List<Point3d>(open[i]);
                int pieces = 1;
                while (true)
                {
                    int best = -1;
                    bool atEnd = true, reversed = false;
                    double bestDist = double.MaxValue;
                    Point3d s = chain[0], e = chain[chain.Count - 1];
                    for (int j = 0; j < open.Count; j++)
                    {
                        if (used[j])
                        {
                            continue;
                        }
                        Point3d a = open[j][0], b = open[j][open[j].Count - 1];
                        Consider(e.DistanceTo(a), j, true, false);
                        Consider(e.DistanceTo(b), j, true, true);
                        Consider(s.DistanceTo(b), j, false, false);
                        Consider(s.DistanceTo(a), j, false, true);
                    }
                    if (best < 0)
                    {
                        break;
                    }

                    void Consider(double d, int j, bool end, bool rev)
                    {
                        if (d <= tol && d < bestDist)
                        {
                            bestDist = d;
                            best = j;
                            atEnd = end;
                            reversed = rev;
                        }
                    }

                    used[best] = true;
                    pieces++;
                    var add = new List<Point3d>(open[best]);
                    if (reversed)
                    {
                        add.Reverse();
                    }
                    if (atEnd)
                    {
                        chain.AddRange(add.Skip(1));
                    }
                    else
                    {
                        add.RemoveAt(add.Count - 1);
                        chain.InsertRange(0, add);
                    }
                }
                var joined = new PolylineCurve(chain);
                if (pieces > 1 && chain.Count >= 4 && chain[0].DistanceTo(chain[chain.Count - 1]) <= tol)
                {
                    joined.Points[chain.Count - 1] = chain[0];
                }
                // A curve that joined with nothing comes back as a copy of itself.
                result.Add(pieces == 1 ? openCurves[i].DuplicateCurve() : joined);
            }
            return result.ToArray();
        }
    }
}
