/*
 * Offsets planar polylines and curves by corner intersection: each vertex is replaced by the point
 * where its two adjacent edges meet after both are shifted sideways along their left normal by the
 * offset distance. Offset(Curve) turns the curve into a polyline and passes it to the plane-aware
 * overload. That overload maps the polyline into world XY, makes it counter-clockwise, runs the
 * corner pass, closes the result, maps it back and can simplify it. The corner pass starts from
 * OffsetPolyline's output at the negated distance and ends in RemoveSelfIntersections, which
 * recursively keeps the longer closed loop at a crossing.
 */
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Windows.Forms;

namespace Geometry
{
    /// <summary> Offsetting of curves and polylines </summary>
    internal static partial class CurveGrouper
    {
        //===============================
        //  Offset one poly line
        //===============================

        /// <summary>
        ///     Offset a (closed) polyline to the left
        /// </summary>
        internal static Curve OffsetPolyline(Polyline polyline, double distance)
        {
            EnsureCounterClockwise(ref polyline);

            Polyline result = new Polyline();
            var count = polyline.Count;

            // For vertex 0 the previous edge starts at polyline[count - 2], because a closed
            // polyline repeats its first point as its last. prevDir points backward, from the
            // vertex to its predecessor.
            var prevDir = new Vector2d(polyline[count - 2].X - polyline[0].X, polyline[count - 2].Y - polyline[0].Y);
            prevDir.Unitize();

            var nextDir = new Vector2d(polyline[1][0] - polyline[0][0], polyline[1][1] - polyline[0][1]);
            nextDir.Unitize();

            // Both offsets are the left normal of the forward edge direction times distance.
            // prevDir points backward, so its (Y, -X) equals the forward direction's (-Y, X).
            // Example: an edge running along +X with distance 1 is shifted by (0, 1). With
            // counter-clockwise order, a positive distance moves edges toward the interior.
            var prevOffset = new Vector2d(distance * prevDir.Y, -distance * prevDir.X);
            var nextOffset = new Vector2d(-distance * nextDir.Y, distance * nextDir.X);
            var prevStart = new Point2d(polyline[count - 2][0] + prevOffset.X, polyline[count - 2][1] + prevOffset.Y);
            var prevEnd = new Point2d(polyline[0][0] + prevOffset.X, polyline[0][1] + prevOffset.Y);
            var nextStart = new Point2d(polyline[0][0] + nextOffset.X, polyline[0][1] + nextOffset.Y);
            var nextEnd = new Point2d(polyline[1][0] + nextOffset.X, polyline[1][1] + nextOffset.Y);
            Point2d corner = default(Point2d);
            // The corner is where the two shifted edges meet. Only result codes 0 and 2 add a
            // point, so a vertex that gets any other code is left out of the output.
            var hit = IntersectSegments(prevStart, prevEnd, nextStart, nextEnd, ref corner, false);
            if (hit == 0 || hit == 2) result.Add(new Point3d(corner.X, corner.Y, 0));

            // The loop stops before Count - 1, the repeated closing point already handled as
            // vertex 0, so next = i + 1 never wraps here.
            for (int i = 1; i < polyline.Count - 1; i++)
            {
                // The corner at index `i` joins the edge from `prev` and the edge to `next`
                int prev = i - 1; var next = (i + 1) % polyline.Count;

                prevDir = new Vector2d(polyline[prev].X - polyline[i].X, polyline[prev].Y - polyline[i].Y);
                prevDir.Unitize();

                nextDir = new Vector2d(polyline[next][0] - polyline[i][0], polyline[next][1] - polyline[i][1]);
                nextDir.Unitize();

                prevOffset = new Vector2d(distance * prevDir.Y, -distance * prevDir.X);
                nextOffset = new Vector2d(-distance * nextDir.Y, distance * nextDir.X);
                prevStart = new Point2d(polyline[prev][0] + prevOffset.X, polyline[prev][1] + prevOffset.Y);
                prevEnd = new Point2d(polyline[i][0] + prevOffset.X, polyline[i][1] + prevOffset.Y);
                nextStart = new Point2d(polyline[i][0] + nextOffset.X, polyline[i][1] + nextOffset.Y);
                nextEnd = new Point2d(polyline[next][0] + nextOffset.X, polyline[next][1] + nextOffset.Y);

                corner = default(Point2d);
                hit = IntersectSegments(prevStart, prevEnd, nextStart, nextEnd, ref corner, false);

                if (hit == 0 || hit == 2) result.Add(new Point3d(corner.X, corner.Y, 0));
            }
            // Null means no vertex produced a corner. After the first point is appended the count
            // is at least 2, so the later Count > 0 test always passes.
            if (result.Count == 0) return null;

            // Add last point as last closes path
            result.Add(result[0]);

            // Create polyline curve
            if (result.Count > 0)
            {
                return ToNonSelfIntersectingCurve(result);
            }
            return null;
        }

        //===============================
        //  Offset one curve
        //===============================

        internal static Curve Offset(Curve curve, double distance, Plane plane, double tolerance = 0.01, bool closed = true, bool removeSelfIntersections = true)
        {
            if (curve == null)
                return null;

            // A near-zero distance returns the input instance itself, not a copy.
            if (Math.Abs(distance) < ZeroTolerance)
                return curve;

            return Offset(ToPolyline(curve), distance, plane, tolerance, closed, removeSelfIntersections);
        }

        internal static Curve Offset(Polyline polyline, double distance, Plane plane, double tolerance, bool closed, bool removeSelfIntersections)
        {
            if (polyline == null)
                return null;

            if (Math.Abs(distance) < ZeroTolerance)
                return new PolylineCurve(polyline);

            // The offset works on a copy moved from plane into world XY, because the corner math
            // reads only X and Y and writes Z = 0. The caller's polyline is not changed.
            var worldPolyline = new Polyline(polyline);
            worldPolyline.Transform(Transform.PlaneToPlane(plane, Plane.WorldXY));

            EnsureCounterClockwise(ref worldPolyline);

            Curve result = Offset(worldPolyline, distance, closed);
            if (result == null)
                return null;

            // With closed set to false the corner pass adds no closing point. MakeClosed bridges
            // the gap within 0.001, and null is returned if it cannot.
            if (!result.IsClosed)
            {
                result.MakeClosed(0.001);
                if (!result.IsClosed)
                    return null;
            }

            // Transform result back into input plane
            result.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));

            if (removeSelfIntersections)
            {
                // Simplify curve to remove redundant peaks
                result = SimplifyCurve(result, tolerance);
                // Rhino's Simplify returns null when it cannot simplify the curve, so the ?? keeps
                // the curve from SimplifyCurve in that case.
                var simplified = result.Simplify(CurveSimplifyOptions.All, ZeroTolerance, ZeroTolerance) ?? result;

                if (simplified.ClosedCurveOrientation(Plane.WorldXY) == CurveOrientation.CounterClockwise)
                {
                    var reversed = simplified.Reverse();
                }

                return simplified ?? result;
            }
            return result;
        }

        internal static Curve Offset(Polyline polyline, double distance, bool closed)
        {
            // The input is first passed through the OffsetPolyline overload with the negated
            // distance and the closed flag. Every corner below is built from that returned
            // polyline, shifted by +distance.
            polyline = OffsetPolyline(polyline, -distance, closed);

            Polyline result = new Polyline();
            int count;

            // This count makes closed and open input visit the same corners. A closed square has 5
            // points (the last repeats the first), so count = 5. An open square has 4 points, so
            // count = 5 too. In both cases vertex 0 takes polyline[3] as its predecessor and the
            // loop covers vertices 1 to 3.
            if (closed)
                count = polyline.Count;
            else
                count = polyline.Count + 1;

            var prevDir = new Vector2d(polyline[count - 2].X - polyline[0].X, polyline[count - 2].Y - polyline[0].Y);
            prevDir.Unitize();

            var nextDir = new Vector2d(polyline[1][0] - polyline[0][0], polyline[1][1] - polyline[0][1]);
            nextDir.Unitize();

            var prevOffset = new Vector2d(distance * prevDir.Y, -distance * prevDir.X);
            var nextOffset = new Vector2d(-distance * nextDir.Y, distance * nextDir.X);
            var prevStart = new Point2d(polyline[count - 2][0] + prevOffset.X, polyline[count - 2][1] + prevOffset.Y);
            var prevEnd = new Point2d(polyline[0][0] + prevOffset.X, polyline[0][1] + prevOffset.Y);
            var nextStart = new Point2d(polyline[0][0] + nextOffset.X, polyline[0][1] + nextOffset.Y);
            var nextEnd = new Point2d(polyline[1][0] + nextOffset.X, polyline[1][1] + nextOffset.Y);
            Point2d corner = default(Point2d);
            var hit = IntersectSegments(prevStart, prevEnd, nextStart, nextEnd, ref corner, false);
            if (hit == 0 || hit == 2) result.Add(new Point3d(corner.X, corner.Y, 0));

            for (int i = 1; i < count - 1; i++)
            {
                // The corner at index `i` joins the edge from `prev` and the edge to `next`
                int prev = i - 1;
                // For open input the last iteration has i = Count - 1, so the modulo wraps next to
                // 0 and the open end is treated as a closing edge.
                int next = (i + 1) % polyline.Count;

                prevDir = new Vector2d(polyline[prev].X - polyline[i].X, polyline[prev].Y - polyline[i].Y);
                prevDir.Unitize();

                nextDir = new Vector2d(polyline[next][0] - polyline[i][0], polyline[next][1] - polyline[i][1]);
                nextDir.Unitize();

                prevOffset = new Vector2d(distance * prevDir.Y, -distance * prevDir.X);
                nextOffset = new Vector2d(-distance * nextDir.Y, distance * nextDir.X);
                prevStart = new Point2d(polyline[prev][0] + prevOffset.X, polyline[prev][1] + prevOffset.Y);
                prevEnd = new Point2d(polyline[i][0] + prevOffset.X, polyline[i][1] + prevOffset.Y);
                nextStart = new Point2d(polyline[i][0] + nextOffset.X, polyline[i][1] + nextOffset.Y);
                nextEnd = new Point2d(polyline[next][0] + nextOffset.X, polyline[next][1] + nextOffset.Y);

                corner = default(Point2d);
                hit = IntersectSegments(prevStart, prevEnd, nextStart, nextEnd, ref corner, false);

                if (hit == 0 || hit == 2) result.Add(new Point3d(corner.X, corner.Y, 0));
            }
            if (result.Count == 0) return null;

            // Open input gets no closing point here; the plane-aware caller closes it with
            // MakeClosed.
            if (closed)
                result.Add(result[0]);

            // Create polyline curve
            if (result.Count > 0)
            {
                return RemoveSelfIntersections(new PolylineCurve(result));
            }
            return null;
        }

        /// <summary>
        /// Extract the outer loop of a self-intersecting curve.
        /// </summary>
        /// <param name="curve">An input curve.</param>
        /// <returns>
        /// A curve without self intersections or
        /// null if curve was null or
        /// null if there wasn't any outer loop within the curve left over.
        /// </returns>
        internal static Curve RemoveSelfIntersections(Curve curve)
        {
            if (curve == null)
                return null;

            // Crossings are found within ZeroTolerance. A curve with none is returned as the same
            // instance, which also ends the recursion below.
            var intersections = Intersection.CurveSelf(curve, ZeroTolerance);
            if (intersections.Count == 0)
            {
                return curve; // early out
            }

            // The split works on a duplicate, so the curve passed in is not cut.
            var copy = curve.DuplicateCurve();
            var order = GetIncreasingIntersections(intersections);
            var middle = order.Count / 2; // Pick Center segment ~ allways the outer loop 
            var intersection = intersections[order[middle]];

            Curve outside;
            // Splitting at both parameters of the chosen crossing gives the stretch between them
            // as pieces[1]. When three pieces come back, the first and last lie on either side of
            // the curve's start point and are joined to form the other loop.
            Curve[] pieces = copy.Split(new double[2] { intersection.ParameterA, intersection.ParameterB });
            if (pieces.Length == 2)
            {
                outside = pieces[0];
            }
            else
            {
                outside = Curve.JoinCurves(new Curve[2] { pieces[0], pieces[2] })[0];
            }
            var inside = pieces[1];
            // Keeps the longer loop. For example, an outer loop of length 40 with a small loop of
            // length 3 keeps the 40 one. If the kept piece is not closed, the whole call returns
            // null.
            var longer = outside.GetLength() < inside.GetLength() ? inside : outside;
            if (!longer.IsClosed)
            {
                return null; // Not usefull
            }
            // Each call cuts away one loop, and the recursion goes on until no crossings remain or
            // a piece is open.
            return RemoveSelfIntersections(longer);
        }
    }
}
