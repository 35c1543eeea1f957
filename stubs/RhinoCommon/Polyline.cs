// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.Geometry.Polyline, an ordered point list.
// Plain: only the members the project calls.
using System.Collections.Generic;
using Rhino.Collections;

namespace Rhino.Geometry
{
    public class Polyline : Point3dList
    {
        public Polyline()
        {
        }

        public Polyline(IEnumerable<Point3d> collection) : base(collection)
        {
        }

        // At least three segments and the last point the same as the first.
        public bool IsClosed => Count >= 4 && First == Last;

        // Removes vertices that lie within tolerance of the chord that replaces them, walking
        // from the start: a vertex goes when it and every vertex already dropped since the
        // last kept one stay within tolerance of the segment from that kept vertex to the next
        // one. The end points (the seam of a closed polyline) stay. Returns how many went.
        public int ReduceSegments(double tolerance)
        {
            int n = Count;
            if (n < 3 || !(tolerance >= 0.0))
            {
                return 0;
            }
            var kept = new List<Point3d>(n) { Items[0] };
            int anchor = 0;
            for (int i = 1; i < n - 1; i++)
            {
                Point3d a = Items[anchor], b = Items[i + 1];
                bool drop = true;
                for (int j = anchor + 1; j <= i && drop; j++)
                {
                    drop = Items[j].DistanceTo(Solid.ClosestOnSegment(Items[j], a, b)) <= tolerance;
                }
                if (!drop)
                {
                    kept.Add(Items[i]);
                    anchor = i;
                }
            }
            kept.Add(Items[n - 1]);
            int removed = n - kept.Count;
            if (removed > 0)
            {
                Items.Clear();
                Items.AddRange(kept);
            }
            return removed;
        }

        // Null with fewer than two points.
        public NurbsCurve ToNurbsCurve()
        {
            return Count < 2 ? null : new NurbsCurve(this);
        }
    }
}
