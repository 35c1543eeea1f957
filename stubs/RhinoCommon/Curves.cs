// Stand-in for RhinoCommon (the CAD host's SDK): the curve kinds (LineCurve, PolylineCurve,
// NurbsCurve) and the smooth curves made from points (control-point and interpolated curves),
// sampled to polylines. Plain: a NurbsCurve keeps no knots or weights, only its sampled points.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public class LineCurve : Curve
    {
        public LineCurve(Point3d from, Point3d to) : base(new[] { from, to })
        {
        }

        public LineCurve(Line line) : this(line.From, line.To)
        {
        }

        public LineCurve(LineCurve other) : base(other.Points)
        {
            Domain = other.Domain;
        }

        // A line is parameterized by its length, as in the host.
        internal override void ResetDomain()
        {
            double len = Points.Count == 2 ? Points[0].DistanceTo(Points[1]) : 0;
            Domain = new Interval(0, len > 0 ? len : 1);
        }

        internal override Curve Make(IEnumerable<Point3d> points)
        {
            var pts = points.ToList();
            return pts.Count == 2 ? new LineCurve(pts[0], pts[1]) : (Curve)new PolylineCurve(pts);
        }

        public Line Line => new Line(PointAtStart, PointAtEnd);
    }

    public class PolylineCurve : Curve
    {
        public PolylineCurve(IEnumerable<Point3d> points) : base(points)
        {
        }
    }

    public class NurbsCurve : Curve
    {
        internal NurbsCurve(IEnumerable<Point3d> points) : base(points)
        {
        }

        internal override Curve Make(IEnumerable<Point3d> points)
        {
            return new NurbsCurve(points);
        }
    }

    public abstract partial class Curve
    {
        // Chord error and turning per sample step of the smooth curves made here.
        internal const double SampleChordError = 0.002;
        internal const double SampleAngle = 2.0 * Math.PI / 180.0;

        // Samples f over [t0, t1]: each step is halved until its midpoint lies within the chord
        // error of the chord, or the curve turns less than the sample angle over it.
        internal static List<Point3d> SampleAdaptive(Func<double, Point3d> f, double t0, double t1, int initialSteps)
        {
            var pts = new List<Point3d> { f(t0) };
            initialSteps = Math.Max(1, initialSteps);
            for (int i = 0; i < initialSteps; i++)
            {
                double a = t0 + (t1 - t0) * i / initialSteps, b = t0 + (t1 - t0) * (i + 1) / initialSteps;
                Refine(f, a, b, f(a), f(b), pts, 0);
            }
            return pts;
        }

        static void Refine(Func<double, Point3d> f, double a, double b, Point3d pa, Point3d pb, List<Point3d> pts, int depth)
        {
            double m = 0.5 * (a + b);
            Point3d pm = f(m);
            Point3d mid = Lerp(pa, pb, 0.5);
            double sag = pm.DistanceTo(mid);
            Vector3d u = pm - pa, v = pb - pm;
            double turn = u.Length == 0 || v.Length == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, u * v / (u.Length * v.Length))));
            bool fine = sag <= SampleChordError && (turn <= SampleAngle || sag <= SampleChordError * 0.1);
            if (depth >= 12 || fine)
            {
                pts.Add(pb);
                return;
            }
            Refine(f, a, m, pa, pm, pts, depth + 1);
            Refine(f, m, b, pm, pb, pts, depth + 1);
        }

        // A clamped uniform B-spline of the given degree over the control points, sampled.
        public static Curve CreateControlPointCurve(IEnumerable<Point3d> points, int degree)
        {
            List<Point3d> cv = points?.ToList();
            if (cv == null || cv.Count < 2)
            {
                return null;
            }
            int p = Math.Max(1, Math.Min(degree, cv.Count - 1));
            if (p == 1)
            {
                return new NurbsCurve(cv);
            }
            int n = cv.Count;
            var knots = new double[n + p + 1];
            for (int i = 0; i < knots.Length; i++)
            {
                knots[i] = Math.Max(0, Math.Min(n - p, i - p));
            }
            Point3d Eval(double t) => DeBoor(cv, knots, p, t);
            List<Point3d> pts = SampleAdaptive(Eval, 0, n - p, (n - p) * 4);
            pts[0] = cv[0];
            pts[pts.Count - 1] = cv[n - 1];
            return new NurbsCurve(pts);
        }

        static Point3d DeBoor(List<Point3d> cv, double[] knots, int p, double t)
        {
            int n = cv.Count;
            int k = p;
            while (k < n - 1 && t >= knots[k + 1])
            {
                k++;
            }
            var d = new Point3d[p + 1];
            for (int j = 0; j <= p; j++)
            {
                d[j] = cv[j + k - p];
            }
            for (int r = 1; r <= p; r++)
            {
                for (int j = p; j >= r; j--)
                {
                    double den = knots[j + 1 + k - r] - knots[j + k - p];
                    double alpha = den == 0 ? 0 : (t - knots[j + k - p]) / den;
                    d[j] = Lerp(d[j - 1], d[j], alpha);
                }
            }
            return d[p];
        }

        // A smooth curve through the points (centripetal Catmull-Rom), sampled; degree 1 gives
        // the polyline through them.
        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree)
        {
            List<Point3d> q = points?.ToList();
            if (q == null)
            {
                return null;
            }
            q = q.Where((x, i) => i == 0 || x.DistanceTo(q[i - 1]) > 0).ToList();
            if (q.Count < 2)
            {
                return null;
            }
            if (degree <= 1 || q.Count == 2)
            {
                return new NurbsCurve(q);
            }
            bool closed = q.Count > 3 && q[0].DistanceTo(q[q.Count - 1]) <= 1e-12 * Math.Max(1, ScaleOf(q));
            var pts = new List<Point3d> { q[0] };
            int segs = q.Count - 1;
            for (int i = 0; i < segs; i++)
            {
                Point3d p1 = q[i], p2 = q[i + 1];
                Point3d p0 = i > 0 ? q[i - 1] : closed ? q[segs - 1] : Mirror(p2, p1);
                Point3d p3 = i + 2 <= segs ? q[i + 2] : closed ? q[1] : Mirror(p1, p2);
                Point3d Eval(double t) => CatmullRom(p0, p1, p2, p3, t);
                pts.AddRange(SampleAdaptive(Eval, 0, 1, 4).Skip(1));
                pts[pts.Count - 1] = p2;
            }
            return new NurbsCurve(pts);
        }

        // The reflection of a through b.
        static Point3d Mirror(Point3d a, Point3d b) => new Point3d(2 * b.X - a.X, 2 * b.Y - a.Y, 2 * b.Z - a.Z);

        static Point3d CatmullRom(Point3d p0, Point3d p1, Point3d p2, Point3d p3, double t)
        {
            double t0 = 0;
            double t1 = t0 + Math.Max(1e-12, Math.Sqrt(p0.DistanceTo(p1)));
            double t2 = t1 + Math.Max(1e-12, Math.Sqrt(p1.DistanceTo(p2)));
            double t3 = t2 + Math.Max(1e-12, Math.Sqrt(p2.DistanceTo(p3)));
            double u = t1 + (t2 - t1) * t;
            Point3d a1 = Lerp(p0, p1, (u - t0) / (t1 - t0));
            Point3d a2 = Lerp(p1, p2, (u - t1) / (t2 - t1));
            Point3d a3 = Lerp(p2, p3, (u - t2) / (t3 - t2));
            Point3d b1 = Lerp(a1, a2, (u - t0) / (t2 - t0));
            Point3d b2 = Lerp(a2, a3, (u - t1) / (t3 - t1));
            return Lerp(b1, b2, (u - t1) / (t2 - t1));
        }
    }
}
