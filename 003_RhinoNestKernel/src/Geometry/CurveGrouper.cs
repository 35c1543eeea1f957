using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino;
using Rhino.Collections;

namespace Geometry
{
    static partial class CurveGrouper
    {
        /// <summary>
        /// Returns -1 for an empty polyline. When several vertices share the smallest X, the strict
        /// comparison keeps the first one.
        /// </summary>
        static int IndexOfMinimumX(Polyline polyline)
        {
            var index = -1;
            var minX = double.MaxValue;
            for (var i = 0; i < polyline.Count; i++)
            {
                var point = polyline[i];
                if (minX > point.X)
                {
                    index = i;
                    minX = point.X;
                }
            }
            return index;
        }
        /// <summary>
        /// Finds the vector that moves a corner so both adjacent edges shift outward by one unit.
        /// For a 90 degree corner the bisector is a unit vector at 45 degrees, the cosine is about
        /// 0.707, and the result has length about 1.414.
        /// </summary>
        static Vector3d CornerMiterVector(Point3d previous, Point3d corner, Point3d next)
        {
            // Vector3d.Unitize scales the vector in place and returns a bool. From here on,
            // bisector and toNext are unit vectors.
            var bisector = corner - previous;
            var firstUnitized = bisector.Unitize();
            var toNext = corner - next;
            toNext.Unitize();
            // Adding the two unit vectors that point into the corner gives the direction of the
            // angle bisector.
            bisector += toNext;
            var bisectorUnitized = bisector.Unitize();
            // If the bisector tip falls inside the triangle it points into the corner, so it is
            // flipped to point outward.
            if (IsPointInTriangle(
                previous,
                corner,
                next,
                corner + bisector
                ))
            {
                bisector *= -1;
            }
            // Turns toNext by a quarter turn in the XY plane, (x, y) becomes (y, -x), giving the
            // normal of the edge.
            var tmp = toNext.X;
            toNext.X = toNext.Y;
            toNext.Y = -tmp;
            var cosine = Math.Cos(Vector3d.VectorAngle(bisector, toNext));
            // Dividing by the cosine lengthens the unit bisector so its projection onto the edge
            // normal is 1.
            return bisector / cosine;
        }
        /// <summary>
        /// Treats both inputs as infinite lines. The first two checks return a shared endpoint
        /// exactly instead of a solved value that may carry rounding error. Returns false only when
        /// the directions are parallel within 1e-9.
        /// </summary>
        static bool TryIntersectLineRay(Point2d startA, Vector2d dirA, Point2d startB, Vector2d dirB, ref Point2d intersection)
        {
            if (AlmostEqual2D(startA + dirA, startB) ||
                AlmostEqual2D(startA + dirA, startB + dirB)
                )
            {
                intersection = startA + dirA;
                return true;
            }
            if (AlmostEqual2D(startA, startB) ||
                AlmostEqual2D(startA, startB + dirB)
                )
            {
                intersection = startA;
                return true;
            }
            if (Math.Abs(Cross2D(dirA, dirB)) >= 0.000000001)
            {
                var parameters = SolveLinear2x2(-dirA.X, dirB.X, -dirA.Y,
                dirB.Y, startA.X - startB.X, startA.Y - startB.Y);
                // The point is found from line A's parameter, so it lies exactly on line A.
                intersection.X = startA.X + parameters[0] * dirA.X;
                intersection.Y = startA.Y + parameters[0] * dirA.Y;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the distance between the two segments and sets the closest point on each one.
        /// </summary>
        static double SegmentDistance(Point2d startA, Point2d endA,
            Point2d startB, Point2d endB, ref Point2d closestA, ref Point2d closestB)
        {
            var dirA = endA - startA;
            var dirB = endB - startB;
            // Unitize changes dirA and dirB in place, so after this the cross product below is the
            // sine of the angle between them.
            var dirAUnitized = dirA.Unitize();
            var dirBUnitized = dirB.Unitize();
            // Near-parallel segments use a separate branch because the 2x2 system below becomes
            // singular.
            if (Math.Abs(dirA.X * dirB.Y - dirA.Y * dirB.X) < 0.0001)
            {
                var startSolution = SolveLinear2x2(-dirA.Y, -dirB.X, dirA.X, -dirB.Y,
                startB.X - startA.X, startB.Y - startA.Y);
                var endSolution = SolveLinear2x2(-dirA.Y, -dirB.X, dirA.X, -dirB.Y,
                startB.X - endA.X, startB.Y - endA.Y);
                if (
                    (0 < startSolution[1] && startSolution[1] < 1) ||
                    (0 < endSolution[1] && endSolution[1] < 1) ||
                    (startSolution[1] < 0 && endSolution[1] > 1) ||
                    (startSolution[1] > 1 && endSolution[1] < 0)
                    )
                {
                    //lines will pass eachother
                    closestA = startA;
                    closestB = new Point2d
                    {
                        X = startB.X + startSolution[1] * dirB.X,
                        Y = startB.Y + startSolution[1] * dirB.Y
                    };
                    return (startA - closestB).Length;
                }
                //lines will not pass eachother
                var minDistance = (startA - startB).Length;
                closestA = startA;
                closestB = startB;
                var distance = (endA - startB).Length;
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestA = endA;
                    closestB = startB;
                }
                distance = (endA - endB).Length;
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestA = endA;
                    closestB = endB;
                }
                distance = (startA - endB).Length;
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestA = startA;
                    closestB = endB;
                }
                return minDistance;
            }
            // Solves the normal equations of the squared distance for the two segment parameters.
            // Each parameter is then clamped to its segment's ends.
            var dx = startA.X - startB.X;
            var dy = startA.Y - startB.Y;
            var rhsA = -(dx * dirA.X + dy * dirA.Y);
            var rhsB = dx * dirB.X + dy * dirB.Y;
            var lengthASquared = dirA.X * dirA.X + dirA.Y * dirA.Y;
            var lengthBSquared = dirB.X * dirB.X + dirB.Y * dirB.Y;
            var dotAB = dirA.X * dirB.X + dirA.Y * dirB.Y;
            var parameters = SolveLinear2x2(lengthASquared, -dotAB, -dotAB, lengthBSquared, rhsA, rhsB);
            Point2d pointA;
            if (parameters[0] < 0)
            {
                pointA = startA;
            }
            else if (parameters[0] > 1)
            {
                pointA = endA;
            }
            else
            {
                pointA = new Point2d
                {
                    X = startA.X + parameters[0] * dirA.X,
                    Y = startA.Y + parameters[0] * dirA.Y
                };
            }
            Point2d pointB;
            if (parameters[1] < 0)
            {
                pointB = startB;
            }
            else if (parameters[1] > 1)
            {
                pointB = endB;
            }
            else
            {
                pointB = new Point2d
                {
                    X = startB.X + parameters[1] * dirB.X,
                    Y = startB.Y + parameters[1] * dirB.Y
                };
            }
            closestA = pointA;
            closestB = pointB;
            return (pointB - pointA).Length;
        }
        /// <summary>
        /// Checks only X and Y. Returns 0 when the points are collinear within ZeroTolerance, 1 for
        /// a counterclockwise turn from first to second, and 2 for a clockwise turn.
        /// </summary>
        static int ClassifyTurn(Point3d origin, Point3d first, Point3d second)
        {
            var toFirst = first - origin;
            var toSecond = second - origin;
            var cross = toFirst.X * toSecond.Y - toFirst.Y * toSecond.X;
            if (Math.Abs(cross) < ZeroTolerance)
            {
                return 0;
            }
            if (cross > 0)
            {
                return 1;
            }
            return 2;
        }
        /// <summary>
        /// Same-side test, where the * between Vector3d values is a dot product. Only a strictly
        /// negative dot product rejects the point, so points on an edge or vertex count as inside.
        /// </summary>
        static bool IsPointInTriangle(Point3d a, Point3d b, Point3d c, Point3d point)
        {
            var sideAB = Vector3d.CrossProduct(b - a, point - a);
            var reference = Vector3d.CrossProduct(b - a, c - a);
            if (sideAB * reference < 0)
            {
                return false;
            }
            var sideBC = Vector3d.CrossProduct(c - b, point - b);
            reference = Vector3d.CrossProduct(c - b, a - b);
            if (sideBC * reference < 0)
            {
                return false;
            }
            var sideCA = Vector3d.CrossProduct(a - c, point - c);
            reference = Vector3d.CrossProduct(a - b, b - c);
            if (sideCA * reference < 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns 1 when the rays share an endpoint and point in opposite directions, 0 when they
        /// cross within the parameter window, and -1 otherwise. The ref point is set only when the
        /// result is 1 or 0.
        /// </summary>
        static int IntersectRays(Point2d startA, Vector2d dirA, Point2d startB, Vector2d dirB, ref Point2d intersection)
        {
            // As in SegmentDistance, the direction vectors become unit length here.
            var dirAUnitized = dirA.Unitize();
            var dirBUnitized = dirB.Unitize();
            if (AlmostEqual2D(startA + dirA, startB) ||
                AlmostEqual2D(startA + dirA, startB + dirB)
            )
            {
                if (
                    new Vector2d(
                        dirA.X + dirB.X,
                        dirA.Y + dirB.Y
                    ).Length < 0.00001
                )
                {
                    intersection = startA + dirA;
                    return 1;
                }
            }
            if (AlmostEqual2D(startA, startB) ||
                AlmostEqual2D(startA, startB + dirB)
            )
            {
                if (
                    new Vector2d(
                        dirA.X + dirB.X,
                        dirA.Y + dirB.Y
                    ).Length < 0.00001
                )
                {
                    intersection = startA;
                    return 1;
                }
            }
            if (Math.Abs(Cross2D(dirA, dirB)) >= 0.000000001)
            {
                var parameters = SolveLinear2x2(-dirA.X, dirB.X, -dirA.Y,
                dirB.Y, startA.X - startB.X, startA.Y - startB.Y);
                if (parameters[0] > -0.000001 && parameters[0] < ScaleEpsilon
                    && parameters[1] > -0.000001 && parameters[1] < ScaleEpsilon)
                {
                    intersection.X = startA.X + parameters[0] * dirA.X;
                    intersection.Y = startA.Y + parameters[0] * dirA.Y;
                    return 0;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns -1 when either segment has length below ZeroTolerance or no crossing is found.
        /// Returns 1 when they touch at an endpoint with opposite directions, 2 when that touch is
        /// also collinear, and 0 for a crossing. Passing bounded = false ignores the segment limits
        /// and intersects the carrying lines.
        /// </summary>
        static int IntersectSegments(Point2d startA,
            Point2d endA, Point2d startB, Point2d endB, ref Point2d intersection, bool bounded = true)
        {
            var dirA = new Vector2d(
                    endA.X - startA.X,
                    endA.Y - startA.Y
                );
            var dirB = new Vector2d(
                        endB.X - startB.X,
                        endB.Y - startB.Y
                    );
            if (dirA.Length < ZeroTolerance ||
                dirB.Length < ZeroTolerance)
            {
                return -1;
            }
            var dirAUnitized = dirA.Unitize();
            var dirBUnitized = dirB.Unitize();
            if (AlmostEqual2D(endA, startB) ||
                AlmostEqual2D(endA, endB)
            )
            {
                if (
                    new Vector2d(
                        dirA.X + dirB.X,
                        dirA.Y + dirB.Y
                    ).Length < 0.00001
                )
                {
                    intersection = endA;
                    if (Math.Abs(Cross2D(dirA, dirB)) < ZeroTolerance)
                    {
                        return 2;
                    }
                    return 1;
                }
            }
            if (AlmostEqual2D(startA, startB) ||
                AlmostEqual2D(startA, endB)
            )
            {
                if (
                    new Vector2d(
                        dirA.X + dirB.X,
                        dirA.Y + dirB.Y
                    ).Length < 0.00001
                )
                {
                    intersection = startA;
                    if (Math.Abs(Cross2D(dirA, dirB)) < ZeroTolerance)
                    {
                        return 2;
                    }
                    return 1;
                }
            }
            if (Math.Abs(Cross2D(dirA, dirB)) >= 0.000000001)
            {
                var parameters = SolveLinear2x2(-dirA.X, dirB.X, -dirA.Y,
                dirB.Y, startA.X - startB.X, startA.Y - startB.Y);
                if (bounded)
                {
                    if (parameters[0] > -0.000001 && parameters[0] < ScaleEpsilon
                        && parameters[1] > -0.00001 && parameters[1] < ScaleEpsilon)
                    {
                        intersection.X = startA.X + parameters[0] * dirA.X;
                        intersection.Y = startA.Y + parameters[0] * dirA.Y;
                        return 0;
                    }
                }
                else
                {
                    intersection.X = startA.X + parameters[0] * dirA.X;
                    intersection.Y = startA.Y + parameters[0] * dirA.Y;
                    return 0;
                }
            }
            return -1;
        }
        /// <summary>
        /// Splits the curve at the points closest to start and end. One part is matched with the
        /// first offset and the other with the second offset, and each part is bridged between its
        /// offset ends. Returns false, adding nothing, when the two wrap-around pieces do not join
        /// into one curve.
        /// </summary>
        static bool AppendTrimmedOffsets(Point3d start, Point3d end,
            Curve curve, List<Point3d> firstOffset, 
            List<Point3d> secondOffset, Vector3d firstStartDirection, Vector3d firstEndDirection,
            Vector3d secondStartDirection, Vector3d secondEndDirection, ref List<Curve> result)
        {
            // Reparameterizes the domain so it starts at 0 and has the old domain's length. This
            // changes the curve passed in, so the caller sees the new domain.
            curve.Domain = new Interval(0, curve.Domain.Length);
            double t0, t1;
            curve.ClosestPoint(start, out t0);
            curve.ClosestPoint(end, out t1);
            Curve firstPart, secondPart;
            // Whichever parameter is smaller decides which part counts as first. When t0 < t1, the
            // piece between them is the second part.
            if (t0 < t1)
            {
                var pieces = curve.Split(new double[] { t0, t1 });
                // Three pieces mean the split left a stretch on each side of the curve's start
                // point. Joining the first and last pieces rebuilds the part that runs across the
                // start point.
                if (pieces.Length == 3)
                {
                    var joined = Curve.JoinCurves(new Curve[] { pieces[0], pieces[2] });
                    if (joined.Length == 1)
                    {
                        firstPart = joined[0];
                    }
                    else
                    {
                        return false;
                    }
                    secondPart = pieces[1];
                }
                else
                {
                    firstPart = pieces[0];
                    secondPart = pieces[1];
                }
            }
            else
            {
                var pieces = curve.Split(new double[] { t0, t1 });
                if (pieces.Length == 3)
                {
                    var joined = Curve.JoinCurves(new Curve[] { pieces[0], pieces[2] });
                    if (joined.Length == 1)
                    {
                        secondPart = joined[0];
                    }
                    else
                    {
                        return false;
                    }
                    firstPart = pieces[1];

                }
                else
                {
                    secondPart = pieces[0];
                    firstPart = pieces.Length == 0 ? null : pieces[1];
                }
            }
            // The second offset is passed end-to-start with its end direction negated, so it is
            // bridged the opposite way to the first.
            result.AddRange(SplitAndBridge(firstOffset[0], firstOffset[1],
                firstStartDirection, -firstEndDirection, firstPart));
            result.AddRange(SplitAndBridge(secondOffset[1], secondOffset[0],
                 -secondEndDirection, secondStartDirection, secondPart));
            return true;
        }
        /// <summary>
        /// Returns NaN if either vector has zero length.
        /// </summary>
        static double CosineBetween(Vector2d first, Vector2d second)
        {
            return (
                        first.X * second.X + first.Y * second.Y
                    ) / (first.Length * second.Length);
        }
        /// <summary>
        /// Returns the magnitude of the sine only, so it does not tell the two turning directions
        /// apart.
        /// </summary>
        static double AbsoluteSineBetween(Vector2d first, Vector2d second)
        {
            var sine = (
                        first.X * second.Y - first.Y * second.X
                    ) / (first.Length * second.Length);
            return sine > 0 ? sine : -sine;
        }
        /// <summary>
        /// The curve is first turned into a polyline and then offset, so the result follows that
        /// polyline rather than the exact curve.
        /// </summary>
        internal static Curve OffsetCurve(Curve curve, double distance)
        {
            return OffsetPolyline(ToPolyline(curve), distance);
        }
    }
}
