// Stand-in for RhinoCommon (the CAD host's SDK): Mesh (vertices and triangle/quad faces),
// MeshFace, MeshingParameters, the mesh vertex/face lists and the triangulation of planar faces
// with holes. Plain: no normals, colours, texture coordinates or n-gons; meshing parameters are
// accepted and change nothing (planar faces mesh exactly).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public struct MeshFace
    {
        readonly int _a, _b, _c, _d;

        internal MeshFace(int a, int b, int c)
            : this(a, b, c, c)
        {
        }

        internal MeshFace(int a, int b, int c, int d)
        {
            _a = a;
            _b = b;
            _c = c;
            _d = d;
        }

        public int A => _a;
        public int B => _b;
        public int C => _c;
        /// Equals C on a triangle.
        public int D => _d;
        public bool IsQuad => _c != _d;

        internal MeshFace Reversed => IsQuad ? new MeshFace(_a, _d, _c, _b) : new MeshFace(_a, _c, _b);

        internal MeshFace Offset(int n) => new MeshFace(_a + n, _b + n, _c + n, _d + n);
    }

    public class MeshingParameters
    {
        internal MeshingParameters()
        {
        }

        public static MeshingParameters Smooth => new MeshingParameters();
    }

    public class Mesh : GeometryBase
    {
        // Vertices are kept in double precision; the vertex list hands out Point3f as the host does.
        internal List<Point3d> Verts = new List<Point3d>();
        internal List<MeshFace> FaceList = new List<MeshFace>();

        public Mesh()
        {
        }

        public MeshVertexList Vertices => new MeshVertexList(this);

        public MeshFaceList Faces => new MeshFaceList(this);

        public override ObjectType ObjectType => ObjectType.Mesh;

        public override bool IsValid
        {
            get
            {
                int n = Verts.Count;
                return n > 0 && FaceList.Count > 0 &&
                       FaceList.All(f => f.A >= 0 && f.B >= 0 && f.C >= 0 && f.D >= 0 && f.A < n && f.B < n && f.C < n && f.D < n);
            }
        }

        public void Append(Mesh other)
        {
            if (other == null || ReferenceEquals(other, this))
                return;
            int offset = Verts.Count;
            Verts.AddRange(other.Verts);
            FaceList.AddRange(other.FaceList.Select(f => f.Offset(offset)));
        }

        /// One mesh per brep face: each planar face triangulated with its holes.
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            if (brep == null)
                return null;
            var meshes = new List<Mesh>();
            foreach (var face in brep.FaceData)
            {
                var m = FromPlanarFace(face);
                if (m != null)
                    meshes.Add(m);
            }
            return meshes.ToArray();
        }

        internal static Mesh FromPlanarFace(PlanarFace face)
        {
            face.GetFrame(out var o, out var x, out var y, out var n);
            if (n.Length == 0)
                return null;
            var loops2d = face.Loops2d(o, x, y);
            var tris = Triangulator.Triangulate(loops2d);
            if (tris.Count == 0)
                return null;
            var m = new Mesh();
            m.Verts.AddRange(face.AllPoints);
            foreach (var t in tris)
                m.FaceList.Add(new MeshFace(t[0], t[1], t[2]));
            return m;
        }

        public void Flip(bool vertexNormals, bool faceNormals, bool faceOrientation)
        {
            if (!faceOrientation)
                return;
            for (int i = 0; i < FaceList.Count; i++)
                FaceList[i] = FaceList[i].Reversed;
        }

        /// Edges used by one face only, chained into polylines (closed ones repeat the first point).
        public Polyline[] GetNakedEdges()
        {
            var topo = TopologyIds();
            var uses = new Dictionary<long, List<int[]>>();
            foreach (var f in FaceList)
            {
                var idx = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                for (int i = 0; i < idx.Length; i++)
                {
                    int a = idx[i], b = idx[(i + 1) % idx.Length];
                    if (topo[a] == topo[b])
                        continue;
                    long key = BrepEdge.MakeKey(topo[a], topo[b]);
                    if (!uses.TryGetValue(key, out var list))
                        uses[key] = list = new List<int[]>();
                    list.Add(new[] { a, b });
                }
            }
            var segs = uses.Values.Where(l => l.Count == 1).Select(l => new[] { Verts[l[0][0]], Verts[l[0][1]] }).ToList();
            return Solid.Chain(segs, 1e-12).Select(c => new Polyline(c)).ToArray();
        }

        /// The outline of the mesh seen along the plane's normal: the triangles projected onto the
        /// plane and united (Clipper2). Closed polylines in the plane.
        public Polyline[] GetOutlines(Plane plane)
        {
            var o = plane.Origin;
            var x = plane.XAxis;
            var y = plane.YAxis;
            x.Unitize();
            y.Unitize();
            var flat = Verts.Select(p => Solid.To2d(p, o, x, y)).ToList();
            double scale = 1;
            foreach (var p in flat)
                scale = Math.Max(scale, Math.Max(Math.Abs(p.x), Math.Abs(p.y)));
            int precision = Precision(scale);
            double minArea = Math.Pow(10, -2 * precision);
            // Each projected triangle counter-clockwise; edges that two of them run both ways cancel,
            // and the rest chain into loops whose winding counts the layers (so far fewer paths
            // reach the union than triangles).
            var topo = TopologyIds();
            var net = new Dictionary<long, int>();
            foreach (var t in Triangles())
            {
                var tri = new[] { t[0], t[1], t[2] };
                double area = Curve.SignedArea(new PathD(tri.Select(i => flat[i])));
                if (Math.Abs(area) <= minArea)
                    continue;
                if (area < 0)
                    Array.Reverse(tri);
                for (int i = 0; i < 3; i++)
                {
                    int a = topo[tri[i]], b = topo[tri[(i + 1) % 3]];
                    long key = BrepEdge.MakeKey(a, b);
                    net.TryGetValue(key, out int c);
                    net[key] = c + (a < b ? 1 : -1);
                }
            }
            var position = new Dictionary<int, PointD>();
            for (int i = 0; i < Verts.Count; i++)
                position[topo[i]] = flat[i];
            var outgoing = new Dictionary<int, List<int>>();
            foreach (var kv in net)
            {
                int lo = (int)(kv.Key >> 32), hi = (int)(kv.Key & 0xffffffff);
                for (int k = 0; k < Math.Abs(kv.Value); k++)
                {
                    int from = kv.Value > 0 ? lo : hi, to = kv.Value > 0 ? hi : lo;
                    if (!outgoing.TryGetValue(from, out var list))
                        outgoing[from] = list = new List<int>();
                    list.Add(to);
                }
            }
            var paths = new PathsD();
            foreach (int start in outgoing.Keys.ToList())
            {
                while (outgoing[start].Count > 0)
                {
                    var path = new PathD();
                    int cur = start;
                    do
                    {
                        path.Add(position[cur]);
                        var outs = outgoing[cur];
                        int next = outs[outs.Count - 1];
                        outs.RemoveAt(outs.Count - 1);
                        cur = next;
                    }
                    while (cur != start && outgoing.TryGetValue(cur, out var more) && more.Count > 0);
                    if (path.Count >= 3)
                        paths.Add(path);
                }
            }
            var clipper = new ClipperD(precision) { PreserveCollinear = false };
            clipper.AddSubject(paths);
            var union = new PathsD();
            clipper.Execute(ClipType.Union, FillRule.NonZero, union);
            var result = new List<Polyline>();
            foreach (var path in union)
            {
                if (path.Count < 3)
                    continue;
                var pts = path.Select(p => Solid.From2d(p.x, p.y, o, x, y)).ToList();
                pts.Add(pts[0]);
                result.Add(new Polyline(pts));
            }
            return result.ToArray();
        }

        internal static int Precision(double scale)
        {
            int digits = (int)Math.Ceiling(Math.Log10(Math.Max(1, scale)));
            return Math.Max(0, Math.Min(8, 14 - digits));
        }

        /// 1 when the mesh is closed with its faces pointing out, -1 closed pointing in, 0 not closed.
        public int SolidOrientation()
        {
            var topo = TopologyIds();
            var uses = new Dictionary<long, int>();
            foreach (var t in Triangles())
            {
                for (int i = 0; i < 3; i++)
                {
                    int a = topo[t[i]], b = topo[t[(i + 1) % 3]];
                    if (a == b)
                        continue;
                    long key = BrepEdge.MakeKey(a, b);
                    uses.TryGetValue(key, out int c);
                    // Each edge counts +1 one way and +1000 the other: a closed, oriented edge sums to 1001.
                    uses[key] = c + (a < b ? 1 : 1000);
                }
            }
            if (uses.Count == 0 || uses.Values.Any(c => c != 1001))
                return 0;
            double v = Solid.SignedVolume(Triangles().Select(t => (IList<Point3d>)new[] { Verts[t[0]], Verts[t[1]], Verts[t[2]] }));
            return v > 0 ? 1 : v < 0 ? -1 : 0;
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(Verts);
        }

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Verts.Count; i++)
            {
                var p = Verts[i];
                p.Transform(xform);
                Verts[i] = p;
            }
            return true;
        }

        protected override void DeepCopy()
        {
            base.DeepCopy();
            Verts = new List<Point3d>(Verts);
            FaceList = new List<MeshFace>(FaceList);
        }

        /// Faces as triangles (a quad splits along A-C).
        internal IEnumerable<int[]> Triangles()
        {
            foreach (var f in FaceList)
            {
                yield return new[] { f.A, f.B, f.C };
                if (f.IsQuad)
                    yield return new[] { f.A, f.C, f.D };
            }
        }

        /// Vertices at the same place share a topology id.
        internal int[] TopologyIds()
        {
            var ids = new int[Verts.Count];
            var map = new Dictionary<(double, double, double), int>();
            for (int i = 0; i < Verts.Count; i++)
            {
                var key = (Verts[i].X, Verts[i].Y, Verts[i].Z);
                if (!map.TryGetValue(key, out int id))
                    map[key] = id = map.Count;
                ids[i] = id;
            }
            return ids;
        }

        /// A brep with a planar face per mesh face (a non-planar quad gives two triangles).
        internal Brep ToBrepFaces()
        {
            var faces = new List<PlanarFace>();
            foreach (var f in FaceList)
            {
                if (f.IsQuad)
                {
                    var quad = new PlanarFace(new[] { Verts[f.A], Verts[f.B], Verts[f.C], Verts[f.D] });
                    if (quad.MaxDeviationFromPlane() <= Solid.WeldTolerance)
                    {
                        faces.Add(quad);
                        continue;
                    }
                    faces.Add(new PlanarFace(new[] { Verts[f.A], Verts[f.B], Verts[f.C] }));
                    faces.Add(new PlanarFace(new[] { Verts[f.A], Verts[f.C], Verts[f.D] }));
                }
                else
                {
                    faces.Add(new PlanarFace(new[] { Verts[f.A], Verts[f.B], Verts[f.C] }));
                }
            }
            var brep = new Brep(faces.Where(f => f.Area > 0));
            return brep.FaceData.Count > 0 ? brep : null;
        }

        internal static Point3f ToFloat(Point3d p) => new Point3f((float)p.X, (float)p.Y, (float)p.Z);

        internal static Point3d ToDouble(Point3f p) => new Point3d(p.X, p.Y, p.Z);
    }

    /// Ear clipping of a planar polygon with holes (holes bridged into the outer loop first).
    /// Every loop vertex is kept, so faces that share an edge share its vertices in the mesh.
    internal static class Triangulator
    {
        /// loops[0] is the outer loop, the rest holes; returns index triples (counter-clockwise)
        /// into the loops' points taken in order.
        internal static List<int[]> Triangulate(List<PathD> loops)
        {
            var pts = new List<PointD>();
            var rings = new List<List<int>>();
            foreach (var loop in loops)
            {
                var ring = new List<int>();
                foreach (var p in loop)
                {
                    ring.Add(pts.Count);
                    pts.Add(p);
                }
                rings.Add(ring);
            }
            var result = new List<int[]>();
            if (rings.Count == 0 || rings[0].Count < 3)
                return result;
            double scale = 1;
            foreach (var p in pts)
                scale = Math.Max(scale, Math.Max(Math.Abs(p.x), Math.Abs(p.y)));
            double eps = 1e-13 * scale * scale;
            Func<List<int>, double> area = r => Curve.SignedArea(new PathD(r.Select(i => pts[i])));
            var poly = new List<int>(rings[0]);
            if (area(poly) < 0)
                poly.Reverse();
            var holes = rings.Skip(1).Where(r => r.Count >= 3).Select(r =>
            {
                var h = new List<int>(r);
                if (area(h) > 0)
                    h.Reverse();
                return h;
            }).OrderByDescending(h => h.Max(i => pts[i].x)).ToList();
            for (int hi = 0; hi < holes.Count; hi++)
            {
                var hole = holes[hi];
                int m = 0;
                for (int k = 1; k < hole.Count; k++)
                {
                    if (pts[hole[k]].x > pts[hole[m]].x)
                        m = k;
                }
                var mp = pts[hole[m]];
                int bridge = -1;
                foreach (int pos in Enumerable.Range(0, poly.Count).OrderBy(k => Dist2(pts[poly[k]], mp)))
                {
                    if (CanBridge(pts, poly, pos, mp, holes.Skip(hi)))
                    {
                        bridge = pos;
                        break;
                    }
                }
                if (bridge < 0)
                    continue;
                var splice = new List<int>();
                for (int k = 0; k <= hole.Count; k++)
                    splice.Add(hole[(m + k) % hole.Count]);
                splice.Add(poly[bridge]);
                poly.InsertRange(bridge + 1, splice);
            }
            ClipEars(pts, poly, eps, result);
            SplitAtFlatVertices(pts, rings, scale, result);
            return result;
        }

        /// A run of collinear loop vertices can be left over by the ears (or dropped): the triangle
        /// edge that spans it is split at those vertices, so no loop edge goes missing.
        static void SplitAtFlatVertices(List<PointD> pts, List<List<int>> rings, double scale, List<int[]> result)
        {
            double tol = 1e-9 * scale;
            var flat = new List<int>();
            foreach (var r in rings)
            {
                for (int k = 0; k < r.Count; k++)
                {
                    var a = pts[r[(k - 1 + r.Count) % r.Count]];
                    var b = pts[r[k]];
                    var c = pts[r[(k + 1) % r.Count]];
                    double len = Math.Sqrt(Dist2(a, c));
                    if (len > 0 && Math.Abs(Curve.Cross(a, b, c)) <= tol * len)
                        flat.Add(r[k]);
                }
            }
            if (flat.Count == 0)
                return;
            for (int ti = 0; ti < result.Count; ti++)
            {
                var t = result[ti];
                for (int e = 0; e < 3; e++)
                {
                    var u = pts[t[e]];
                    var v = pts[t[(e + 1) % 3]];
                    double len = Math.Sqrt(Dist2(u, v));
                    if (len <= 0)
                        continue;
                    int hit = -1;
                    foreach (int w in flat)
                    {
                        var p = pts[w];
                        if (Same(p, u) || Same(p, v))
                            continue;
                        double along = ((p.x - u.x) * (v.x - u.x) + (p.y - u.y) * (v.y - u.y)) / (len * len);
                        if (along > 0 && along < 1 && Math.Abs(Curve.Cross(u, v, p)) <= tol * len)
                        {
                            hit = w;
                            break;
                        }
                    }
                    if (hit < 0)
                        continue;
                    int opp = t[(e + 2) % 3];
                    result[ti] = new[] { t[e], hit, opp };
                    result.Add(new[] { hit, t[(e + 1) % 3], opp });
                    ti--;
                    break;
                }
            }
        }

        static double Dist2(PointD a, PointD b)
        {
            double dx = a.x - b.x, dy = a.y - b.y;
            return dx * dx + dy * dy;
        }

        // Exact: PointD's own == allows a small difference.
        static bool Same(PointD a, PointD b) => a.x == b.x && a.y == b.y;

        /// Segments p-q and r-s cross (touching counts, shared end points do not).
        static bool Crosses(PointD p, PointD q, PointD r, PointD s)
        {
            if (Same(p, r) || Same(p, s) || Same(q, r) || Same(q, s))
                return false;
            double d1 = Curve.Cross(p, q, r), d2 = Curve.Cross(p, q, s), d3 = Curve.Cross(r, s, p), d4 = Curve.Cross(r, s, q);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
                return true;
            return (d1 == 0 && OnSegment(p, q, r)) || (d2 == 0 && OnSegment(p, q, s)) ||
                   (d3 == 0 && OnSegment(r, s, p)) || (d4 == 0 && OnSegment(r, s, q));
        }

        static bool OnSegment(PointD p, PointD q, PointD r)
        {
            return Math.Min(p.x, q.x) <= r.x && r.x <= Math.Max(p.x, q.x) &&
                   Math.Min(p.y, q.y) <= r.y && r.y <= Math.Max(p.y, q.y);
        }

        static bool CanBridge(List<PointD> pts, List<int> poly, int pos, PointD mp, IEnumerable<List<int>> holes)
        {
            var p = pts[poly[pos]];
            var prev = pts[poly[(pos - 1 + poly.Count) % poly.Count]];
            var next = pts[poly[(pos + 1) % poly.Count]];
            // The bridge must leave p into the polygon's inside.
            bool convex = Curve.Cross(prev, p, next) > 0;
            bool inside = convex
                ? Curve.Cross(p, next, mp) > 0 && Curve.Cross(p, prev, mp) < 0
                : Curve.Cross(p, next, mp) > 0 || Curve.Cross(p, prev, mp) < 0;
            if (!inside)
                return false;
            foreach (var ring in new[] { poly }.Concat(holes))
            {
                for (int k = 0; k < ring.Count; k++)
                {
                    if (Crosses(p, mp, pts[ring[k]], pts[ring[(k + 1) % ring.Count]]))
                        return false;
                }
            }
            return true;
        }

        static void ClipEars(List<PointD> pts, List<int> poly, double eps, List<int[]> result)
        {
            var ring = new List<int>(poly);
            int guard = ring.Count * ring.Count + 10;
            int i = 0;
            while (ring.Count > 3 && guard-- > 0)
            {
                int n = ring.Count;
                int found = -1;
                for (int k = 0; k < n; k++)
                {
                    int c = (i + k) % n;
                    if (IsEar(pts, ring, c, eps))
                    {
                        found = c;
                        break;
                    }
                }
                if (found < 0)
                {
                    // No clean ear (rounding, touching loops): drop a flat vertex, else cut the most convex one.
                    int best = 0;
                    double bestCross = double.MinValue;
                    for (int c = 0; c < n; c++)
                    {
                        double cr = Curve.Cross(pts[ring[(c - 1 + n) % n]], pts[ring[c]], pts[ring[(c + 1) % n]]);
                        if (Math.Abs(cr) <= eps && !Same(pts[ring[(c - 1 + n) % n]], pts[ring[(c + 1) % n]]))
                        {
                            best = c;
                            bestCross = double.MaxValue;
                            break;
                        }
                        if (cr > bestCross)
                        {
                            bestCross = cr;
                            best = c;
                        }
                    }
                    if (bestCross != double.MaxValue && bestCross > eps)
                        result.Add(new[] { ring[(best - 1 + n) % n], ring[best], ring[(best + 1) % n] });
                    ring.RemoveAt(best);
                    i = best % ring.Count;
                    continue;
                }
                result.Add(new[] { ring[(found - 1 + n) % n], ring[found], ring[(found + 1) % n] });
                ring.RemoveAt(found);
                i = found % ring.Count;
            }
            if (ring.Count == 3 && Curve.Cross(pts[ring[0]], pts[ring[1]], pts[ring[2]]) > eps)
                result.Add(new[] { ring[0], ring[1], ring[2] });
        }

        static bool IsEar(List<PointD> pts, List<int> ring, int c, double eps)
        {
            int n = ring.Count;
            var a = pts[ring[(c - 1 + n) % n]];
            var b = pts[ring[c]];
            var d = pts[ring[(c + 1) % n]];
            if (Curve.Cross(a, b, d) <= eps)
                return false;
            for (int k = 0; k < n; k++)
            {
                var p = pts[ring[k]];
                if (Same(p, a) || Same(p, b) || Same(p, d))
                    continue;
                // Inside or on the triangle blocks the ear.
                if (Curve.Cross(a, b, p) >= 0 && Curve.Cross(b, d, p) >= 0 && Curve.Cross(d, a, p) >= 0)
                    return false;
            }
            return true;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList
    {
        readonly Mesh _mesh;

        internal MeshVertexList(Mesh mesh)
        {
            _mesh = mesh;
        }

        public int Add(Point3f vertex)
        {
            _mesh.Verts.Add(Mesh.ToDouble(vertex));
            return _mesh.Verts.Count - 1;
        }

        public Point3f this[int index] => Mesh.ToFloat(_mesh.Verts[index]);
    }

    public class MeshFaceList
    {
        readonly Mesh _mesh;

        internal MeshFaceList(Mesh mesh)
        {
            _mesh = mesh;
        }

        public int AddFace(int vertex1, int vertex2, int vertex3)
        {
            _mesh.FaceList.Add(new MeshFace(vertex1, vertex2, vertex3));
            return _mesh.FaceList.Count - 1;
        }

        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4)
        {
            _mesh.FaceList.Add(new MeshFace(vertex1, vertex2, vertex3, vertex4));
            return _mesh.FaceList.Count - 1;
        }

        public MeshFace this[int index] => _mesh.FaceList[index];
    }
}
