// Stand-in for RhinoCommon (the CAD host's SDK): AreaMassProperties (area and centroid) of a
// closed planar curve, by the shoelace formula in its plane. Plain: no moments or error
// estimates; the surface overload lives with the solids.
using System;

namespace Rhino.Geometry
{
    public partial class AreaMassProperties
    {
        internal AreaMassProperties(double area, Point3d centroid)
        {
            Area = area;
            Centroid = centroid;
        }

        public double Area { get; }

        public Point3d Centroid { get; }

        // Null for an open or non-planar curve.
        public static AreaMassProperties Compute(Curve closedPlanarCurve)
        {
            Curve c = closedPlanarCurve;
            if (c == null || !c.IsClosed || !c.TryGetPlane(out Plane plane, 1e-6 * Math.Max(1, c.Scale)))
            {
                return null;
            }
            var f = new PlaneFrame(plane);
            var path = c.ToPath(f);
            int n = path.Count;
            if (n < 3)
            {
                return null;
            }
            double a = 0, cx = 0, cy = 0;
            double ox = path[0].x, oy = path[0].y;
            for (int i = 0; i < n; i++)
            {
                double x0 = path[i].x - ox, y0 = path[i].y - oy;
                double x1 = path[(i + 1) % n].x - ox, y1 = path[(i + 1) % n].y - oy;
                double cross = x0 * y1 - x1 * y0;
                a += cross;
                cx += (x0 + x1) * cross;
                cy += (y0 + y1) * cross;
            }
            if (a == 0)
            {
                return null;
            }
            var centroid = new Clipper2Lib.PointD(ox + cx / (3 * a), oy + cy / (3 * a));
            return new AreaMassProperties(Math.Abs(a / 2), f.To3(centroid, c.MeanHeight(f)));
        }
    }
}
