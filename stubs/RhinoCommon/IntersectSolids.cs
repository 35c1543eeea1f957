// Stand-in for RhinoCommon (the CAD host's SDK): the brep and mesh parts of
// Rhino.Geometry.Intersect.Intersection: plane sections of breps and meshes and curve/brep
// intersections, computed on planar faces. Plain: a plane lying on a face cuts just beside it (the
// section of the solid there, not the face itself); isolated touching points are not reported.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace Rhino.Geometry.Intersect
{
    public static partial class Intersection
    {
        /// Section of a brep by a plane: the cut of every face, joined into curves (closed for a solid).
        public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints)
        {
            intersectionCurves = new Curve[0];
            intersectionPoints = new Point3d[0];
            if (brep == null || !plane.IsValid)
                return false;
            var faces = brep.FaceData.Select(f => new SectionFace(f.Loops.ToList(), f.Normal)).ToList();
            var chains = SolidSection.Cut(faces, plane, tolerance);
            intersectionCurves = chains.Where(c => c.Count >= 2).Select(c => (Curve)new PolylineCurve(c)).ToArray();
            return true;
        }

        /// Section of a mesh by a plane, as polylines (closed ones repeat the first point).
        public static Polyline[] MeshPlane(Mesh mesh, Plane plane)
        {
            if (mesh == null || !plane.IsValid)
                return null;
            var faces = new List<SectionFace>();
            foreach (var t in mesh.Triangles())
            {
                var loop = new List<Point3d> { mesh.Verts[t[0]], mesh.Verts[t[1]], mesh.Verts[t[2]] };
                var n = Solid.Newell(loop);
                if (n.Length == 0)
                    continue;
                faces.Add(new SectionFace(new List<List<Point3d>> { loop }, n / n.Length));
            }
            var bb = mesh.GetBoundingBox(false);
            double tol = bb.IsValid ? Math.Max(1e-12, (bb.Max - bb.Min).Length * 1e-10) : 1e-12;
            return SolidSection.Cut(faces, plane, tol).Where(c => c.Count >= 2).Select(c => new Polyline(c)).ToArray();
        }

        /// Where a curve meets a brep: points where it crosses (or ends on) a face, and the pieces
        /// that lie in a face as overlap curves.
        public static bool CurveBrep(Curve curve, Brep brep, double tolerance, out Curve[] overlapCurves, out Point3d[] intersectionPoints)
        {
            overlapCurves = new Curve[0];
            intersectionPoints = new Point3d[0];
            if (curve == null || brep == null)
                return false;
            tolerance = Math.Max(tolerance, 1e-12);
            var pts = Solid.CleanLoop(Solid.CurvePoints(curve));
            if (curve.IsClosed && pts.Count > 2)
                pts.Add(pts[0]);
            var points = new List<Point3d>();
            var pieces = new List<Point3d[]>();
            foreach (var face in brep.FaceData)
            {
                face.GetFrame(out var o, out var x, out var y, out var n);
                if (n.Length == 0)
                    continue;
                var loops = face.Loops2d(o, x, y);
                for (int i = 0; i + 1 < pts.Count; i++)
                {
                    var a = pts[i];
                    var b = pts[i + 1];
                    double da = (a - o) * n, db = (b - o) * n;
                    if (Math.Abs(da) <= tolerance && Math.Abs(db) <= tolerance)
                    {
                        pieces.AddRange(ClipInFace(a, b, o, x, y, loops, tolerance));
                        continue;
                    }
                    if ((da > tolerance && db > tolerance) || (da < -tolerance && db < -tolerance))
                        continue;
                    double t = Math.Abs(da) <= tolerance ? 0 : Math.Abs(db) <= tolerance ? 1 : da / (da - db);
                    var p = a + (b - a) * t;
                    if (Solid.InsideRegion(Solid.To2d(p, o, x, y), loops, tolerance) >= 0)
                        points.Add(p);
                }
            }
            // Pieces found twice (a curve along an edge lies in both faces) count once.
            var unique = new List<Point3d[]>();
            foreach (var s in pieces)
            {
                if (!unique.Any(u => (u[0].DistanceTo(s[0]) <= tolerance && u[1].DistanceTo(s[1]) <= tolerance) ||
                                     (u[0].DistanceTo(s[1]) <= tolerance && u[1].DistanceTo(s[0]) <= tolerance)))
                    unique.Add(s);
            }
            var result = new List<Point3d>();
            foreach (var p in points)
            {
                if (result.Any(q => q.DistanceTo(p) <= tolerance))
                    continue;
                if (unique.Any(s => Solid.ClosestOnSegment(p, s[0], s[1]).DistanceTo(p) <= tolerance))
                    continue;
                result.Add(p);
            }
            intersectionPoints = result.ToArray();
            overlapCurves = Solid.Chain(unique, tolerance).Select(c => (Curve)new PolylineCurve(c)).ToArray();
            return true;
        }

        /// The parts of segment a-b (in the face's plane) that lie in the face region.
        static IEnumerable<Point3d[]> ClipInFace(Point3d a, Point3d b, Point3d o, Vector3d x, Vector3d y, List<PathD> loops, double tol)
        {
            var a2 = Solid.To2d(a, o, x, y);
            var b2 = Solid.To2d(b, o, x, y);
            double dx = b2.x - a2.x, dy = b2.y - a2.y;
            double len2 = dx * dx + dy * dy;
            if (len2 <= 0)
                yield break;
            var ts = new List<double> { 0, 1 };
            foreach (var loop in loops)
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    var c = loop[i];
                    var d = loop[(i + 1) % loop.Count];
                    // Loop vertices on the segment split it, and so do proper crossings.
                    double tc = ((c.x - a2.x) * dx + (c.y - a2.y) * dy) / len2;
                    double ex = a2.x + dx * tc - c.x, ey = a2.y + dy * tc - c.y;
                    if (tc > 0 && tc < 1 && Math.Sqrt(ex * ex + ey * ey) <= tol)
                        ts.Add(tc);
                    double ux = d.x - c.x, uy = d.y - c.y;
                    double den = dx * uy - dy * ux;
                    if (Math.Abs(den) < 1e-300)
                        continue;
                    double t = ((c.x - a2.x) * uy - (c.y - a2.y) * ux) / den;
                    double s = ((c.x - a2.x) * dy - (c.y - a2.y) * dx) / den;
                    if (t > 0 && t < 1 && s >= 0 && s <= 1)
                        ts.Add(t);
                }
            }
            ts.Sort();
            double start = -1, end = -1;
            for (int i = 0; i + 1 < ts.Count; i++)
            {
                double t0 = ts[i], t1 = ts[i + 1];
                if (t1 - t0 <= 1e-12)
                    continue;
                double tm = (t0 + t1) / 2;
                var m = new PointD(a2.x + dx * tm, a2.y + dy * tm);
                bool inside = Solid.InsideRegion(m, loops, tol) >= 0;
                if (inside)
                {
                    if (start < 0)
                        start = t0;
                    end = t1;
                }
                else if (start >= 0)
                {
                    yield return new[] { a + (b - a) * start, a + (b - a) * end };
                    start = -1;
                }
            }
            if (start >= 0)
                yield return new[] { a + (b - a) * start, a + (b - a) * end };
        }
    }

    internal sealed class SectionFace
    {
        internal readonly List<List<Point3d>> Loops;
        internal readonly Vector3d Normal;

        internal SectionFace(List<List<Point3d>> loops, Vector3d normal)
        {
            Loops = loops;
            Normal = normal;
        }
    }

    internal static class SolidSection
    {
        /// Cuts planar faces by a plane and chains the pieces. Points within tol of the plane count
        /// as lying just above it (then, if that cuts nothing, just below), so a plane through a
        /// vertex or along a face still gives the section of the solid beside it. Pieces run with the
        /// solid on their left seen from the plane normal: outer loops counter-clockwise.
        internal static List<List<Point3d>> Cut(IList<SectionFace> faces, Plane plane, double tol)
        {
            var origin = plane.Origin;
            var n = plane.ZAxis;
            n.Unitize();
            tol = Math.Max(tol, 0);
            var segs = new List<Point3d[]>();
            foreach (bool zeroAbove in new[] { true, false })
            {
                bool touched = false;
                foreach (var face in faces)
                {
                    var dir = Vector3d.CrossProduct(n, face.Normal);
                    if (dir.Length < 1e-12)
                        continue;
                    dir.Unitize();
                    var crossings = new List<Tuple<double, Point3d>>();
                    foreach (var loop in face.Loops)
                    {
                        for (int i = 0; i < loop.Count; i++)
                        {
                            var p = loop[i];
                            var q = loop[(i + 1) % loop.Count];
                            double dp = Snap((p - origin) * n, tol), dq = Snap((q - origin) * n, tol);
                            if (dp == 0 || dq == 0)
                                touched = true;
                            bool sp = zeroAbove ? dp >= 0 : dp > 0;
                            bool sq = zeroAbove ? dq >= 0 : dq > 0;
                            if (sp == sq)
                                continue;
                            // The same edge gives the same point from either face.
                            if (Less(q, p))
                            {
                                var tp = p; p = q; q = tp;
                                var td = dp; dp = dq; dq = td;
                            }
                            var x = dp == 0 ? p : dq == 0 ? q : p + (q - p) * (dp / (dp - dq));
                            crossings.Add(Tuple.Create((x - origin) * dir, x));
                        }
                    }
                    crossings.Sort((u, v) => u.Item1.CompareTo(v.Item1));
                    for (int i = 0; i + 1 < crossings.Count; i += 2)
                    {
                        var a = crossings[i].Item2;
                        var b = crossings[i + 1].Item2;
                        if (a.DistanceTo(b) > 0)
                            segs.Add(new[] { a, b });
                    }
                }
                if (segs.Count > 0 || !touched)
                    break;
            }
            return Solid.Chain(segs, Math.Max(1e-12, Math.Min(tol, Solid.WeldTolerance)));
        }

        static double Snap(double d, double tol) => Math.Abs(d) <= tol ? 0 : d;

        static bool Less(Point3d a, Point3d b)
        {
            if (a.X != b.X)
                return a.X < b.X;
            if (a.Y != b.Y)
                return a.Y < b.Y;
            return a.Z < b.Z;
        }
    }
}
