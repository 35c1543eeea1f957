// Stand-in for RhinoCommon (the CAD host's SDK): planar-faced solids: Brep, BrepFace, BrepEdge,
// Surface, Extrusion, their collections, AreaMassProperties.Compute(Surface) and the helpers for
// planar faces that Mesh.cs and IntersectSolids.cs share (the 2-D polygon math is Curve's, in
// CurveBoolean.cs). Plain: every face is planar (an outer loop and hole loops of points); no NURBS
// surfaces, trims or render meshes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public enum BrepSolidOrientation
    {
        None = 0,
        Outward = 1,
        Inward = -1,
        Unknown = 2
    }

    /// One planar face: open point loops (the first point is not repeated). The outer loop runs
    /// counter-clockwise seen from the face normal, holes clockwise; on a solid the normal points out.
    internal sealed class PlanarFace
    {
        internal List<Point3d> Outer;
        internal List<List<Point3d>> Inner;

        internal PlanarFace(IEnumerable<Point3d> outer, IEnumerable<IEnumerable<Point3d>> inner = null)
        {
            Outer = Solid.CleanLoop(outer);
            Inner = inner == null
                ? new List<List<Point3d>>()
                : inner.Select(Solid.CleanLoop).Where(l => l.Count >= 3).ToList();
            // Holes run against the outer loop.
            var n = Solid.Newell(Outer);
            foreach (var hole in Inner)
            {
                if (Solid.Newell(hole) * n > 0)
                    hole.Reverse();
            }
        }

        internal IEnumerable<List<Point3d>> Loops
        {
            get
            {
                yield return Outer;
                foreach (var l in Inner)
                    yield return l;
            }
        }

        internal IEnumerable<Point3d> AllPoints => Loops.SelectMany(l => l);

        /// Unit normal from the outer loop's winding (zero when the face is degenerate).
        internal Vector3d Normal
        {
            get
            {
                var n = Solid.Newell(Outer);
                return n.Length > 0 ? n / n.Length : Vector3d.Zero;
            }
        }

        /// Area vector of the face (outer minus holes): length = area, direction = normal.
        internal Vector3d AreaVector
        {
            get
            {
                var v = Solid.Newell(Outer);
                foreach (var l in Inner)
                    v = v + Solid.Newell(l);
                return v * 0.5;
            }
        }

        internal double Area
        {
            get
            {
                var n = Normal;
                return n.Length > 0 ? Math.Abs(AreaVector * n) : 0.0;
            }
        }

        /// Area-weighted centroid (holes subtract).
        internal Point3d Centroid
        {
            get
            {
                var n = Normal;
                double a = 0, x = 0, y = 0, z = 0;
                foreach (var loop in Loops)
                {
                    var p0 = loop[0];
                    for (int i = 1; i + 1 < loop.Count; i++)
                    {
                        var p1 = loop[i];
                        var p2 = loop[i + 1];
                        double ta = Vector3d.CrossProduct(p1 - p0, p2 - p0) * n * 0.5;
                        a += ta;
                        x += ta * (p0.X + p1.X + p2.X) / 3.0;
                        y += ta * (p0.Y + p1.Y + p2.Y) / 3.0;
                        z += ta * (p0.Z + p1.Z + p2.Z) / 3.0;
                    }
                }
                if (Math.Abs(a) < 1e-300)
                    return Outer.Count > 0 ? Solid.Average(Outer) : Point3d.Origin;
                return new Point3d(x / a, y / a, z / a);
            }
        }

        internal PlanarFace Copy()
        {
            var f = (PlanarFace)MemberwiseClone();
            f.Outer = new List<Point3d>(Outer);
            f.Inner = Inner.Select(l => new List<Point3d>(l)).ToList();
            return f;
        }

        internal void Transform(Transform xform)
        {
            foreach (var loop in Loops)
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    var p = loop[i];
                    p.Transform(xform);
                    loop[i] = p;
                }
            }
        }

        internal void Reverse()
        {
            foreach (var loop in Loops)
                loop.Reverse();
        }

        /// A frame in the face plane: origin, unit X and Y with X x Y = normal.
        internal void GetFrame(out Point3d origin, out Vector3d x, out Vector3d y, out Vector3d n)
        {
            n = Normal;
            origin = Outer.Count > 0 ? Outer[0] : Point3d.Origin;
            Solid.PerpendicularFrame(n, out x, out y);
        }

        internal double MaxDeviationFromPlane()
        {
            GetFrame(out var o, out _, out _, out var n);
            if (n.Length == 0)
                return double.MaxValue;
            return AllPoints.Select(p => Math.Abs((p - o) * n)).DefaultIfEmpty(0).Max();
        }

        internal List<PathD> Loops2d(Point3d o, Vector3d x, Vector3d y)
        {
            return Loops.Select(l => new PathD(l.Select(p => Solid.To2d(p, o, x, y)))).ToList();
        }

        /// Closest point of the face region (outer minus holes) to a point.
        internal Point3d ClosestPoint(Point3d p)
        {
            GetFrame(out var o, out var x, out var y, out var n);
            var q = p + n * (-((p - o) * n));
            var loops = Loops2d(o, x, y);
            var uv = Solid.To2d(q, o, x, y);
            if (Solid.InsideRegion(uv, loops, 0.0) >= 0)
                return q;
            var best = Point3d.Unset;
            double bestD = double.MaxValue;
            foreach (var loop in Loops)
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    var c = Solid.ClosestOnSegment(p, loop[i], loop[(i + 1) % loop.Count]);
                    double d = c.DistanceTo(p);
                    if (d < bestD)
                    {
                        bestD = d;
                        best = c;
                    }
                }
            }
            return best;
        }
    }

    /// Shared polygon helpers for the planar solids (breps, meshes, sections).
    internal static class Solid
    {
        /// Vertices closer than this are the same vertex when edges are matched.
        internal const double WeldTolerance = 1e-6;

        internal static List<Point3d> CleanLoop(IEnumerable<Point3d> points)
        {
            var list = new List<Point3d>();
            foreach (var p in points)
            {
                if (list.Count == 0 || list[list.Count - 1].DistanceTo(p) > 1e-12)
                    list.Add(p);
            }
            while (list.Count > 1 && list[0].DistanceTo(list[list.Count - 1]) <= 1e-12)
                list.RemoveAt(list.Count - 1);
            return list;
        }

        /// Twice the area vector of a closed loop (Newell's method).
        internal static Vector3d Newell(IList<Point3d> loop)
        {
            double x = 0, y = 0, z = 0;
            int n = loop.Count;
            if (n < 3)
                return Vector3d.Zero;
            // Relative to the first point, so far-away loops keep their precision.
            var o = loop[0];
            for (int i = 1; i + 1 < n; i++)
            {
                var c = Vector3d.CrossProduct(loop[i] - o, loop[i + 1] - o);
                x += c.X;
                y += c.Y;
                z += c.Z;
            }
            return new Vector3d(x, y, z);
        }

        internal static Point3d Average(IEnumerable<Point3d> points)
        {
            double x = 0, y = 0, z = 0;
            int n = 0;
            foreach (var p in points)
            {
                x += p.X;
                y += p.Y;
                z += p.Z;
                n++;
            }
            return n == 0 ? Point3d.Origin : new Point3d(x / n, y / n, z / n);
        }

        internal static void PerpendicularFrame(Vector3d n, out Vector3d x, out Vector3d y)
        {
            if (n.Length == 0)
            {
                x = new Vector3d(1, 0, 0);
                y = new Vector3d(0, 1, 0);
                return;
            }
            var a = Math.Abs(n.Z) < 0.9 ? new Vector3d(0, 0, 1) : new Vector3d(1, 0, 0);
            x = Vector3d.CrossProduct(a, n);
            x.Unitize();
            y = Vector3d.CrossProduct(n, x);
            y.Unitize();
        }

        internal static PointD To2d(Point3d p, Point3d o, Vector3d x, Vector3d y)
        {
            var v = p - o;
            return new PointD(v * x, v * y);
        }

        internal static Point3d From2d(double u, double v, Point3d o, Vector3d x, Vector3d y)
        {
            return o + x * u + y * v;
        }

        internal static Point3d ClosestOnSegment(Point3d p, Point3d a, Point3d b)
        {
            var ab = b - a;
            double l2 = ab * ab;
            if (l2 <= 0)
                return a;
            double t = Math.Max(0, Math.Min(1, ((p - a) * ab) / l2));
            return a + ab * t;
        }

        /// 1 inside a face region (outer loop minus holes), 0 on its boundary (within tol), -1 outside.
        internal static int InsideRegion(PointD p, List<PathD> loops, double tol)
        {
            bool inside = false;
            foreach (var loop in loops)
            {
                var c = Curve.PointInPath(loop, p, tol);
                if (c == PointContainment.Coincident)
                    return 0;
                if (c == PointContainment.Inside)
                    inside = !inside;
            }
            return inside ? 1 : -1;
        }

        /// Signed volume of closed loops (divergence theorem): positive when the normals point out.
        internal static double SignedVolume(IEnumerable<IList<Point3d>> loops)
        {
            double v = 0;
            foreach (var loop in loops)
            {
                if (loop.Count < 3)
                    continue;
                var p0 = loop[0];
                var p0v = new Vector3d(p0);
                for (int i = 1; i + 1 < loop.Count; i++)
                    v += p0v * Vector3d.CrossProduct(new Vector3d(loop[i]), new Vector3d(loop[i + 1]));
            }
            return v / 6.0;
        }

        /// Chains segments into polylines by matching end points within tol. A closed chain repeats
        /// its first point at the end. Directions are kept where the segments agree.
        internal static List<List<Point3d>> Chain(IList<Point3d[]> segments, double tol)
        {
            var welder = new PointWelder(Math.Max(tol, 1e-12));
            var ends = new int[segments.Count][];
            var incident = new Dictionary<int, List<int>>();
            for (int i = 0; i < segments.Count; i++)
            {
                int a = welder.Add(segments[i][0]);
                int b = welder.Add(segments[i][1]);
                ends[i] = new[] { a, b };
                if (a == b)
                    continue;
                foreach (var v in ends[i])
                {
                    if (!incident.TryGetValue(v, out var list))
                        incident[v] = list = new List<int>();
                    list.Add(i);
                }
            }
            var used = new bool[segments.Count];
            var result = new List<List<Point3d>>();
            // Open chains start at ends used once; what is left are closed loops.
            var starts = Enumerable.Range(0, segments.Count)
                .Where(i => ends[i][0] != ends[i][1])
                .OrderBy(i => incident[ends[i][0]].Count == 1 ? 0 : incident[ends[i][1]].Count == 1 ? 1 : 2)
                .ToList();
            foreach (int s in starts)
            {
                if (used[s])
                    continue;
                used[s] = true;
                bool reversed = incident[ends[s][0]].Count != 1 && incident[ends[s][1]].Count == 1;
                int first = reversed ? ends[s][1] : ends[s][0];
                int cur = reversed ? ends[s][0] : ends[s][1];
                var pts = new List<Point3d> { reversed ? segments[s][1] : segments[s][0], reversed ? segments[s][0] : segments[s][1] };
                while (cur != first)
                {
                    int next = -1;
                    bool forward = false;
                    foreach (int k in incident[cur])
                    {
                        if (used[k])
                            continue;
                        bool f = ends[k][0] == cur;
                        if (next < 0 || (f && !forward))
                        {
                            next = k;
                            forward = f;
                        }
                    }
                    if (next < 0)
                        break;
                    used[next] = true;
                    cur = forward ? ends[next][1] : ends[next][0];
                    pts.Add(cur == first ? pts[0] : (forward ? segments[next][1] : segments[next][0]));
                }
                result.Add(pts);
            }
            return result;
        }

        internal static List<Point3d> CurvePoints(Curve curve)
        {
            return curve?.Points == null ? new List<Point3d>() : new List<Point3d>(curve.Points);
        }
    }

    /// Gives points an id, the same id for points within the tolerance (a grid hash).
    internal sealed class PointWelder
    {
        readonly double _tol;
        readonly double _cell;
        readonly Dictionary<long, List<int>> _grid = new Dictionary<long, List<int>>();
        internal readonly List<Point3d> Points = new List<Point3d>();

        internal PointWelder(double tolerance)
        {
            _tol = tolerance;
            _cell = tolerance * 4;
        }

        static long Key(long i, long j, long k)
        {
            unchecked
            {
                return (i * 73856093L) ^ (j * 19349663L) ^ (k * 83492791L);
            }
        }

        long Cell(double v) => (long)Math.Floor(v / _cell);

        internal int Find(Point3d p)
        {
            long ci = Cell(p.X), cj = Cell(p.Y), ck = Cell(p.Z);
            for (long i = ci - 1; i <= ci + 1; i++)
            for (long j = cj - 1; j <= cj + 1; j++)
            for (long k = ck - 1; k <= ck + 1; k++)
            {
                if (!_grid.TryGetValue(Key(i, j, k), out var list))
                    continue;
                foreach (int id in list)
                {
                    if (Points[id].DistanceTo(p) <= _tol)
                        return id;
                }
            }
            return -1;
        }

        internal int Add(Point3d p)
        {
            int id = Find(p);
            if (id >= 0)
                return id;
            id = Points.Count;
            Points.Add(p);
            long key = Key(Cell(p.X), Cell(p.Y), Cell(p.Z));
            if (!_grid.TryGetValue(key, out var l))
                _grid[key] = l = new List<int>();
            l.Add(id);
            return id;
        }
    }

    /// A boundary-representation solid or open shell made of planar faces.
    public class Brep : GeometryBase
    {
        internal List<PlanarFace> FaceData = new List<PlanarFace>();
        List<BrepEdge> _edges;
        PointWelder _welder;

        internal Brep(IEnumerable<PlanarFace> faces)
        {
            FaceData = faces.Where(f => f.Outer.Count >= 3).ToList();
        }

        /// Host-facing: the solid box between two corners (six faces, normals out).
        public static Brep CreateFromBox(BoundingBox box)
        {
            if (!box.IsValid)
                return null;
            var a = box.Min;
            var b = box.Max;
            var p = new[]
            {
                new Point3d(a.X, a.Y, a.Z), new Point3d(b.X, a.Y, a.Z), new Point3d(b.X, b.Y, a.Z), new Point3d(a.X, b.Y, a.Z),
                new Point3d(a.X, a.Y, b.Z), new Point3d(b.X, a.Y, b.Z), new Point3d(b.X, b.Y, b.Z), new Point3d(a.X, b.Y, b.Z)
            };
            int[][] quads =
            {
                new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 },
                new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 }
            };
            return new Brep(quads.Select(q => new PlanarFace(q.Select(i => p[i]))));
        }

        public BrepFaceList Faces => new BrepFaceList(this);

        public BrepEdgeList Edges => new BrepEdgeList(GetEdges());

        public override ObjectType ObjectType => ObjectType.Brep;

        public override bool HasBrepForm => true;

        public override bool IsValid => FaceData.Count > 0 && FaceData.All(f => f.Outer.Count >= 3 && f.Area > 0);

        /// Closed: every edge is shared by exactly two faces.
        public bool IsSolid
        {
            get
            {
                var edges = GetEdges();
                return FaceData.Count > 0 && edges.Count > 0 && edges.All(e => e.Uses.Count == 2);
            }
        }

        public BrepSolidOrientation SolidOrientation
        {
            get
            {
                if (!IsSolid)
                    return BrepSolidOrientation.None;
                // Each shared edge must be run once in each direction by its two faces.
                if (GetEdges().Any(e => e.Uses[0].Forward == e.Uses[1].Forward))
                    return BrepSolidOrientation.Unknown;
                double v = Solid.SignedVolume(FaceData.SelectMany(f => f.Loops));
                var bb = GetBoundingBox(false);
                double size = (bb.Max - bb.Min).Length;
                if (Math.Abs(v) <= 1e-12 * size * size * size)
                    return BrepSolidOrientation.Unknown;
                return v > 0 ? BrepSolidOrientation.Outward : BrepSolidOrientation.Inward;
            }
        }

        public static Brep TryConvertBrep(GeometryBase geometry)
        {
            switch (geometry)
            {
                case Brep b:
                    return (Brep)b.Duplicate();
                case Surface s:
                    return s.ToBrep();
                case Mesh m:
                    return m.ToBrepFaces();
                default:
                    return null;
            }
        }

        public void Flip()
        {
            foreach (var f in FaceData)
                f.Reverse();
            Changed();
        }

        /// Adds a planar face for each closed loop of naked edges that lies in a plane (loops in
        /// one plane nest into faces with holes). Null when nothing could be capped.
        public Brep CapPlanarHoles(double tolerance)
        {
            tolerance = Math.Max(tolerance, Solid.WeldTolerance);
            var naked = GetEdges().Where(e => e.Uses.Count == 1).ToList();
            if (naked.Count == 0)
                return null;
            // The cap runs each naked edge against the face that has it, so normals agree.
            var segs = naked.Select(e => e.Uses[0].Forward
                ? new[] { e.End, e.Start }
                : new[] { e.Start, e.End }).ToList();
            var loops = Solid.Chain(segs, Solid.WeldTolerance)
                .Where(c => c.Count >= 4 && c[0].Equals(c[c.Count - 1]))
                .Select(c => c.Take(c.Count - 1).ToList())
                .ToList();
            var caps = new List<PlanarFace>();
            var remaining = loops.Where(l => new PlanarFace(l).MaxDeviationFromPlane() <= tolerance).ToList();
            while (remaining.Count > 0)
            {
                // Loops in the plane of the first one form one group.
                var seed = new PlanarFace(remaining[0]);
                seed.GetFrame(out var o, out var x, out var y, out var n);
                var group = remaining.Where(l => l.All(p => Math.Abs((p - o) * n) <= tolerance)).ToList();
                remaining = remaining.Except(group).ToList();
                var flat = group.Select(l => new PathD(l.Select(p => Solid.To2d(p, o, x, y)))).ToList();
                int count = group.Count;
                var depth = new int[count];
                var parent = Enumerable.Repeat(-1, count).ToArray();
                var area = flat.Select(f => Math.Abs(Curve.SignedArea(f))).ToArray();
                for (int i = 0; i < count; i++)
                {
                    for (int j = 0; j < count; j++)
                    {
                        if (i == j || area[j] <= area[i] || Curve.PointInPath(flat[j], flat[i][0], 0) != PointContainment.Inside)
                            continue;
                        depth[i]++;
                        if (parent[i] < 0 || area[j] < area[parent[i]])
                            parent[i] = j;
                    }
                }
                for (int i = 0; i < count; i++)
                {
                    if (depth[i] % 2 != 0)
                        continue;
                    var holes = Enumerable.Range(0, count).Where(k => parent[k] == i && depth[k] % 2 == 1).Select(k => group[k]);
                    caps.Add(new PlanarFace(group[i], holes));
                }
            }
            if (caps.Count == 0)
                return null;
            return new Brep(FaceData.Select(f => f.Copy()).Concat(caps));
        }

        /// Closes gaps up to the tolerance between naked edges: near end points are moved together
        /// and an end point lying on another naked edge splits it. Returns the edges joined.
        public int JoinNakedEdges(double tolerance)
        {
            var before = GetEdges();
            int sharedBefore = before.Count(e => e.Uses.Count > 1);
            if (before.All(e => e.Uses.Count > 1))
                return 0;
            tolerance = Math.Max(tolerance, Solid.WeldTolerance);
            // 1. Snap naked end points to one another.
            var snap = new PointWelder(tolerance);
            var moved = new Dictionary<(double, double, double), Point3d>();
            foreach (var e in before.Where(e => e.Uses.Count == 1))
            {
                foreach (var p in new[] { e.Start, e.End })
                {
                    var target = snap.Points[snap.Add(p)];
                    if (target.DistanceTo(p) > 0)
                        moved[(p.X, p.Y, p.Z)] = target;
                }
            }
            foreach (var f in FaceData)
            {
                foreach (var loop in f.Loops)
                {
                    for (int i = 0; i < loop.Count; i++)
                    {
                        if (moved.TryGetValue((loop[i].X, loop[i].Y, loop[i].Z), out var t))
                            loop[i] = t;
                    }
                }
            }
            Changed();
            // 2. Split naked edges at naked vertices that lie on them.
            var edges = GetEdges();
            var naked = edges.Where(e => e.Uses.Count == 1).ToList();
            var nakedKeys = new HashSet<long>(naked.Select(e => e.Key));
            var vertices = naked.SelectMany(e => new[] { e.Start, e.End }).ToList();
            var welder = _welder;
            foreach (var f in FaceData)
            {
                foreach (var loop in f.Loops)
                {
                    for (int i = 0; i < loop.Count; i++)
                    {
                        var a = loop[i];
                        var b = loop[(i + 1) % loop.Count];
                        if (!nakedKeys.Contains(BrepEdge.MakeKey(welder.Find(a), welder.Find(b))))
                            continue;
                        var ab = b - a;
                        double l2 = ab * ab;
                        var inserts = new List<Tuple<double, Point3d>>();
                        foreach (var v in vertices)
                        {
                            double t = ((v - a) * ab) / l2;
                            if (t <= 1e-9 || t >= 1 - 1e-9 || inserts.Any(q => q.Item2.DistanceTo(v) <= tolerance))
                                continue;
                            if ((a + ab * t).DistanceTo(v) <= tolerance && v.DistanceTo(a) > tolerance && v.DistanceTo(b) > tolerance)
                                inserts.Add(Tuple.Create(t, v));
                        }
                        if (inserts.Count == 0)
                            continue;
                        loop.InsertRange(i + 1, inserts.OrderBy(q => q.Item1).Select(q => q.Item2));
                        i += inserts.Count;
                    }
                }
            }
            foreach (var f in FaceData)
            {
                f.Outer = Solid.CleanLoop(f.Outer);
                f.Inner = f.Inner.Select(Solid.CleanLoop).ToList();
            }
            Changed();
            int sharedAfter = GetEdges().Count(e => e.Uses.Count > 1);
            return Math.Max(0, sharedAfter - sharedBefore);
        }

        /// Closest point on any face (a face's interior or its boundary).
        public bool ClosestPoint(Point3d testPoint, out Point3d closestPoint, out ComponentIndex ci, out double s, out double t,
                                 double maximumDistance, out Vector3d normal)
        {
            closestPoint = Point3d.Unset;
            ci = default(ComponentIndex);
            s = t = 0;
            normal = Vector3d.Zero;
            double best = double.MaxValue;
            int bestFace = -1;
            for (int i = 0; i < FaceData.Count; i++)
            {
                var f = FaceData[i];
                if (f.Normal.Length == 0)
                    continue;
                var c = f.ClosestPoint(testPoint);
                double d = c.DistanceTo(testPoint);
                if (d < best)
                {
                    best = d;
                    bestFace = i;
                    closestPoint = c;
                }
            }
            if (bestFace < 0 || (maximumDistance > 0 && best > maximumDistance))
            {
                closestPoint = Point3d.Unset;
                return false;
            }
            FaceData[bestFace].GetFrame(out var o, out var x, out var y, out var n);
            var uv = Solid.To2d(closestPoint, o, x, y);
            s = uv.x;
            t = uv.y;
            normal = n;
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(FaceData.SelectMany(f => f.AllPoints));
        }

        public override bool Transform(Transform xform)
        {
            foreach (var f in FaceData)
                f.Transform(xform);
            Changed();
            return true;
        }

        protected override void DeepCopy()
        {
            base.DeepCopy();
            FaceData = FaceData.Select(f => f.Copy()).ToList();
            _edges = null;
            _welder = null;
        }

        internal void Changed()
        {
            _edges = null;
        }

        /// Edges: the loops' segments, one edge for segments with the same end points.
        internal List<BrepEdge> GetEdges()
        {
            if (_edges != null)
                return _edges;
            var welder = new PointWelder(Solid.WeldTolerance);
            var map = new Dictionary<long, BrepEdge>();
            var edges = new List<BrepEdge>();
            for (int fi = 0; fi < FaceData.Count; fi++)
            {
                foreach (var loop in FaceData[fi].Loops)
                {
                    for (int i = 0; i < loop.Count; i++)
                    {
                        var a = loop[i];
                        var b = loop[(i + 1) % loop.Count];
                        int ia = welder.Add(a);
                        int ib = welder.Add(b);
                        if (ia == ib)
                            continue;
                        long key = BrepEdge.MakeKey(ia, ib);
                        if (!map.TryGetValue(key, out var edge))
                        {
                            edge = new BrepEdge(a, b, ia, key);
                            edge.EdgeIndex = edges.Count;
                            map[key] = edge;
                            edges.Add(edge);
                        }
                        edge.Uses.Add(new BrepEdge.Use(fi, edge.StartId == ia));
                    }
                }
            }
            _edges = edges;
            _welder = welder;
            return edges;
        }
    }

    /// An edge of a brep: a line segment between two vertices, with the faces that use it.
    public class BrepEdge : Curve
    {
        internal struct Use
        {
            internal readonly int Face;
            internal readonly bool Forward;

            internal Use(int face, bool forward)
            {
                Face = face;
                Forward = forward;
            }
        }

        internal readonly List<Use> Uses = new List<Use>();
        // The end points as the brep has them (the curve's own points may be changed by a caller).
        internal readonly Point3d Start;
        internal readonly Point3d End;
        internal readonly int StartId;
        internal readonly long Key;
        internal int EdgeIndex;

        internal BrepEdge(Point3d a, Point3d b, int startId, long key)
            : base(new[] { a, b })
        {
            Start = a;
            End = b;
            StartId = startId;
            Key = key;
        }

        internal static long MakeKey(int a, int b) => (long)Math.Min(a, b) << 32 | (uint)Math.Max(a, b);
    }

    /// A face of a brep (a proxy for the brep's face at an index).
    public class BrepFace : Surface
    {
        internal Brep Owner;
        internal int Index;

        internal BrepFace(Brep owner, int index)
        {
            Owner = owner;
            Index = index;
        }

        internal override List<PlanarFace> GetFaces() => new List<PlanarFace> { Owner.FaceData[Index] };

        /// Indices of the brep edges around this face.
        public int[] AdjacentEdges()
        {
            return Owner.GetEdges().Where(e => e.Uses.Any(u => u.Face == Index)).Select(e => e.EdgeIndex).ToArray();
        }

        public override bool Transform(Transform xform)
        {
            Owner.FaceData[Index].Transform(xform);
            Owner.Changed();
            return true;
        }

        protected override void DeepCopy()
        {
            base.DeepCopy();
            Owner = new Brep(new[] { Owner.FaceData[Index].Copy() });
            Index = 0;
        }
    }

    /// A surface: here a set of planar patches (from an extrusion of a polyline, or a brep face).
    public abstract class Surface : GeometryBase
    {
        internal Surface()
        {
        }

        internal abstract List<PlanarFace> GetFaces();

        /// A polyline swept along a vector: one planar quad per segment.
        public static Surface CreateExtrusion(Curve profileCurve, Vector3d direction)
        {
            if (profileCurve == null || direction.Length <= 0)
                return null;
            var pts = Solid.CleanLoop(Solid.CurvePoints(profileCurve));
            if (profileCurve.IsClosed && pts.Count > 2)
                pts.Add(pts[0]);
            if (pts.Count < 2)
                return null;
            var faces = new List<PlanarFace>();
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                var a = pts[i];
                var b = pts[i + 1];
                faces.Add(new PlanarFace(new[] { a, b, b + direction, a + direction }));
            }
            return new PatchSurface(faces);
        }

        public bool IsPlanar(double tolerance)
        {
            var faces = GetFaces();
            if (faces.Count == 0)
                return false;
            faces[0].GetFrame(out var o, out _, out _, out var n);
            if (n.Length == 0)
                return false;
            return faces.SelectMany(f => f.AllPoints).All(p => Math.Abs((p - o) * n) <= tolerance);
        }

        public Brep ToBrep()
        {
            var faces = GetFaces();
            return faces == null ? null : new Brep(faces.Select(f => f.Copy()));
        }

        public override ObjectType ObjectType => ObjectType.Surface;

        public override bool HasBrepForm => true;

        public override bool IsValid => GetFaces().Count > 0;

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(GetFaces().SelectMany(f => f.AllPoints));
        }
    }

    internal sealed class PatchSurface : Surface
    {
        List<PlanarFace> _faces;

        internal PatchSurface(List<PlanarFace> faces)
        {
            _faces = faces;
        }

        internal override List<PlanarFace> GetFaces() => _faces;

        public override bool Transform(Transform xform)
        {
            foreach (var f in _faces)
                f.Transform(xform);
            return true;
        }

        protected override void DeepCopy()
        {
            base.DeepCopy();
            _faces = _faces.Select(f => f.Copy()).ToList();
        }
    }

    /// A planar profile (with holes) swept along a straight path: a prism.
    public class Extrusion : Surface
    {
        List<Point3d> _outer;
        List<List<Point3d>> _inner = new List<List<Point3d>>();
        bool _closed;
        bool _cap;
        bool _hasPath;
        Point3d _from;
        Point3d _to;
        Vector3d _up;
        Transform _xform = Rhino.Geometry.Transform.Identity;

        public Extrusion()
        {
        }

        /// The profile lies in the extrusion's local XY (X = up x path, Y = up, Z = the path).
        public bool SetOuterProfile(Curve outerProfile, bool cap)
        {
            var pts = ProfilePoints(outerProfile);
            if (pts == null || (cap && !outerProfile.IsClosed))
                return false;
            _outer = pts;
            _inner.Clear();
            _closed = outerProfile.IsClosed && pts.Count > 2;
            _cap = cap && _closed;
            return true;
        }

        public bool AddInnerProfile(Curve innerProfile)
        {
            var pts = ProfilePoints(innerProfile);
            if (_outer == null || pts == null || !innerProfile.IsClosed)
                return false;
            _inner.Add(pts);
            return true;
        }

        public bool SetPathAndUp(Point3d a, Point3d b, Vector3d up)
        {
            var z = b - a;
            if (z.Length <= 0)
                return false;
            z.Unitize();
            var y = up + z * (-(up * z));
            if (y.Length <= 1e-12)
                return false;
            _from = a;
            _to = b;
            _up = y / y.Length;
            _hasPath = true;
            return true;
        }

        public override ObjectType ObjectType => ObjectType.Extrusion;

        public override bool IsValid => _outer != null && _hasPath && GetFaces().Count > 0;

        static List<Point3d> ProfilePoints(Curve c)
        {
            if (c == null)
                return null;
            var pts = Solid.CleanLoop(Solid.CurvePoints(c).Select(p => new Point3d(p.X, p.Y, 0)));
            return pts.Count >= 2 ? pts : null;
        }

        internal override List<PlanarFace> GetFaces()
        {
            var faces = new List<PlanarFace>();
            if (_outer == null || !_hasPath)
                return faces;
            var z = _to - _from;
            double h = z.Length;
            z.Unitize();
            var y = _up;
            var x = Vector3d.CrossProduct(y, z);
            Func<Point3d, double, Point3d> world = (p, w) => _from + x * p.X + y * p.Y + z * w;
            bool closed = _closed;
            // Outer profile counter-clockwise and holes clockwise about the path, so normals point out.
            var outer = new List<Point3d>(_outer);
            if (closed && Curve.SignedArea(new PathD(outer.Select(p => new PointD(p.X, p.Y)))) < 0)
                outer.Reverse();
            var holes = _inner.Select(l =>
            {
                var h2 = new List<Point3d>(l);
                if (Curve.SignedArea(new PathD(h2.Select(p => new PointD(p.X, p.Y)))) > 0)
                    h2.Reverse();
                return h2;
            }).ToList();
            foreach (var loop in new[] { outer }.Concat(holes))
            {
                int n = loop.Count;
                int segs = closed ? n : n - 1;
                for (int i = 0; i < segs; i++)
                {
                    var a = loop[i];
                    var b = loop[(i + 1) % n];
                    faces.Add(new PlanarFace(new[] { world(a, 0), world(b, 0), world(b, h), world(a, h) }));
                }
            }
            if (_cap && closed)
            {
                var bottom = outer.Select(p => world(p, 0)).Reverse().ToList();
                var bottomHoles = holes.Select(l => l.Select(p => world(p, 0)).Reverse());
                faces.Add(new PlanarFace(bottom, bottomHoles));
                var top = outer.Select(p => world(p, h)).ToList();
                var topHoles = holes.Select(l => l.Select(p => world(p, h)));
                faces.Add(new PlanarFace(top, topHoles));
            }
            foreach (var f in faces)
                f.Transform(_xform);
            return faces;
        }

        public override bool Transform(Transform xform)
        {
            _xform = xform * _xform;
            return true;
        }

        protected override void DeepCopy()
        {
            base.DeepCopy();
            _outer = _outer == null ? null : new List<Point3d>(_outer);
            _inner = _inner.Select(l => new List<Point3d>(l)).ToList();
        }
    }

    public partial class AreaMassProperties
    {
        /// Area and centroid of a surface's planar faces (holes subtracted).
        public static AreaMassProperties Compute(Surface surface)
        {
            if (surface == null)
                return null;
            double area = 0, x = 0, y = 0, z = 0;
            foreach (var f in surface.GetFaces())
            {
                double a = f.Area;
                if (a <= 0)
                    continue;
                var c = f.Centroid;
                area += a;
                x += c.X * a;
                y += c.Y * a;
                z += c.Z * a;
            }
            if (area <= 0)
                return null;
            return new AreaMassProperties(area, new Point3d(x / area, y / area, z / area));
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class BrepFaceList : IEnumerable<BrepFace>
    {
        readonly Brep _brep;

        internal BrepFaceList(Brep brep)
        {
            _brep = brep;
        }

        public int Count => _brep.FaceData.Count;

        public BrepFace this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new IndexOutOfRangeException();
                return new BrepFace(_brep, index);
            }
        }

        public IEnumerator<BrepFace> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BrepEdgeList : IEnumerable<BrepEdge>
    {
        readonly List<BrepEdge> _edges;

        internal BrepEdgeList(List<BrepEdge> edges)
        {
            _edges = edges;
        }

        public BrepEdge this[int index] => _edges[index];

        public IEnumerator<BrepEdge> GetEnumerator() => _edges.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
