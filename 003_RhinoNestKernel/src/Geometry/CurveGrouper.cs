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
            var lengthB = dirB.Length;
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
                    (0 < startSolution[1] && startSolution[1] < lengthB) ||
                    (0 < endSolution[1] && endSolution[1] < lengthB) ||
                    (startSolution[1] < 0 && endSolution[1] > lengthB) ||
                    (startSolution[1] > lengthB && endSolution[1] < 0)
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
            dirA = endA - startA;
            dirB = endB - startB;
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
            var lengthA = dirA.Length;
            var lengthB = dirB.Length;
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
                    if (parameters[0] / lengthA > -0.000001 && parameters[0] / lengthA < ScaleEpsilon
                        && parameters[1] / lengthB > -0.00001 && parameters[1] / lengthB < ScaleEpsilon)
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
                    secondPart = pieces.Length < 2 ? null : pieces[1];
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
                    firstPart = pieces.Length < 2 ? null : pieces[1];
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
        /// <summary>
        /// The host's zero tolerance (2^-32). Lengths, cross products and offset distances below it
        /// count as zero.
        /// </summary>
        internal const double ZeroTolerance = 2.3283064365386963e-10;
        /// <summary>
        /// Upper end of a segment parameter window: 1 plus the 1e-6 slack that the lower end allows
        /// below 0.
        /// </summary>
        internal const double ScaleEpsilon = 1.000001;
        /// <summary>
        /// True when X and Y each differ by less than 1e-9.
        /// </summary>
        internal static bool AlmostEqual2D(Point2d first, Point2d second)
        {
            return Math.Abs(first.X - second.X) < 1e-9 && Math.Abs(first.Y - second.Y) < 1e-9;
        }
        /// <summary>
        /// Z of the cross product: positive when second turns counterclockwise from first, 0 when
        /// they are parallel.
        /// </summary>
        internal static double Cross2D(Vector2d first, Vector2d second)
        {
            return first.X * second.Y - first.Y * second.X;
        }
        /// <summary>
        /// Solves a * x + b * y = e and c * x + d * y = f by Cramer's rule and returns { x, y }. A
        /// singular system gives { NaN, NaN }, which fails every range test of the callers.
        /// </summary>
        internal static double[] SolveLinear2x2(double a, double b, double c, double d, double e, double f)
        {
            var determinant = a * d - b * c;
            if (determinant == 0)
            {
                return new double[] { double.NaN, double.NaN };
            }
            return new double[]
            {
                (e * d - b * f) / determinant,
                (a * f - e * c) / determinant
            };
        }
        /// <summary>
        /// value modulo modulus in 0 .. modulus - 1, also for negative values: -1 gives modulus - 1.
        /// </summary>
        internal static int PositiveModulo(int value, int modulus)
        {
            var remainder = value % modulus;
            return remainder < 0 ? remainder + modulus : remainder;
        }
        /// <summary>
        /// Reverses the polyline when it runs clockwise in the XY plane (negative shoelace area).
        /// The reversed points go into a new polyline, so the instance the caller passed in is not
        /// changed. A polyline without area is left as it is.
        /// </summary>
        internal static void EnsureCounterClockwise(ref Polyline polyline)
        {
            if (polyline == null || polyline.Count < 3)
            {
                return;
            }
            // Measured from the first point to keep large coordinates from swamping the sum.
            var origin = polyline[0];
            var twiceArea = 0.0;
            for (var i = 0; i < polyline.Count; i++)
            {
                var a = polyline[i];
                var b = polyline[(i + 1) % polyline.Count];
                twiceArea += (a.X - origin.X) * (b.Y - origin.Y) - (b.X - origin.X) * (a.Y - origin.Y);
            }
            if (twiceArea >= 0)
            {
                return;
            }
            var reversed = new List<Point3d>(polyline.Count);
            for (var i = polyline.Count - 1; i >= 0; i--)
            {
                reversed.Add(polyline[i]);
            }
            polyline = new Polyline(reversed);
        }
        /// <summary>
        /// Indices of the events in the order they are met along the curve: by the smaller of
        /// the two parameters, then by the larger one, then by index.
        /// </summary>
        internal static List<int> GetIncreasingIntersections(CurveIntersections intersections)
        {
            var order = new List<int>();
            if (intersections == null)
            {
                return order;
            }
            for (var i = 0; i < intersections.Count; i++)
            {
                order.Add(i);
            }
            order.Sort((x, y) =>
            {
                var first = intersections[x];
                var second = intersections[y];
                var compare = Math.Min(first.ParameterA, first.ParameterB)
                    .CompareTo(Math.Min(second.ParameterA, second.ParameterB));
                if (compare == 0)
                {
                    compare = Math.Max(first.ParameterA, first.ParameterB)
                        .CompareTo(Math.Max(second.ParameterA, second.ParameterB));
                }
                return compare != 0 ? compare : x.CompareTo(y);
            });
            return order;
        }
        /// <summary>
        /// Unit bisector of the corner in the XY plane, on the right of the way from previous over
        /// corner to next, so outward at every vertex of a counterclockwise outline. It is the sum
        /// of the right normals of the two edges: a zero-length edge leaves the other edge's
        /// normal, a turn straight back gives the incoming direction, no edge at all gives zero.
        /// </summary>
        internal static Vector3d GetBisector(Point3d corner, Point3d previous, Point3d next)
        {
            var incoming = new Vector3d(corner.X - previous.X, corner.Y - previous.Y, 0.0);
            var outgoing = new Vector3d(next.X - corner.X, next.Y - corner.Y, 0.0);
            if (!incoming.Unitize())
            {
                incoming = Vector3d.Zero;
            }
            if (!outgoing.Unitize())
            {
                outgoing = Vector3d.Zero;
            }
            // The right normal of (x, y) is (y, -x).
            var bisector = new Vector3d(incoming.Y + outgoing.Y, -(incoming.X + outgoing.X), 0.0);
            if (bisector.Length > 1e-9 && bisector.Unitize())
            {
                return bisector;
            }
            // The normals cancel: the outline turns straight back, the tip lies straight ahead.
            return incoming;
        }
        /// <summary>
        /// Cuts the curve at the points closest to start and to end and returns { rest, bridge }.
        /// The stretch from the start cut on to the end cut is dropped; the rest runs from the end
        /// cut on to the start cut (across the seam of a closed curve). The bridge runs from the
        /// start cut to the end cut, leaving along startDirection and arriving along endDirection:
        /// a quadratic curve whose middle control point is where the two tangent lines meet, or a
        /// straight line when they do not meet ahead of the start and behind the end. When the
        /// dropped stretch lies inside an open curve, the bridge is joined between the two pieces
        /// left and the second item is null; it is also null when the cuts coincide.
        /// </summary>
        internal static List<Curve> SplitAndBridge(Point3d start, Point3d end, Vector3d startDirection,
            Vector3d endDirection, Curve curve)
        {
            if (curve == null)
            {
                return new List<Curve> { null, null };
            }
            double startParameter, endParameter;
            if (!curve.ClosestPoint(start, out startParameter) || !curve.ClosestPoint(end, out endParameter))
            {
                return new List<Curve> { curve.DuplicateCurve(), null };
            }
            var domain = curve.Domain;
            var closed = curve.IsClosed;
            if (closed)
            {
                // The seam has two parameters; the domain start stands for both.
                if (startParameter >= domain.Max)
                {
                    startParameter = domain.Min;
                }
                if (endParameter >= domain.Max)
                {
                    endParameter = domain.Min;
                }
            }
            var from = curve.PointAt(startParameter);
            var to = curve.PointAt(endParameter);
            if (from.DistanceTo(to) <= ZeroTolerance)
            {
                return new List<Curve> { curve.DuplicateCurve(), null };
            }
            Curve bridge = new LineCurve(from, to);
            var startLine = new Line(from, startDirection);
            var endLine = new Line(to, endDirection);
            double a, b;
            if (startDirection.Length > ZeroTolerance && endDirection.Length > ZeroTolerance
                && Intersection.LineLine(startLine, endLine, out a, out b) && a > 0 && b < 0)
            {
                var control = startLine.PointAt(a);
                // The tangent lines must really meet, not pass each other out of plane.
                if (control.DistanceTo(endLine.PointAt(b)) <= 1e-6 * Math.Max(1.0, from.DistanceTo(to)))
                {
                    bridge = Curve.CreateControlPointCurve(new Point3d[] { from, control, to }, 2) ?? bridge;
                }
            }
            if (closed || endParameter < startParameter)
            {
                // Trim with a decreasing interval gives the piece across the seam of a closed curve.
                var rest = curve.Trim(endParameter, startParameter);
                return new List<Curve> { rest, bridge };
            }
            // The dropped stretch lies inside the open curve: the pieces before and after it are
            // joined through the bridge.
            var pieces = new List<Curve>();
            if (startParameter > domain.Min)
            {
                pieces.Add(curve.Trim(domain.Min, startParameter));
            }
            pieces.Add(bridge);
            if (endParameter < domain.Max)
            {
                pieces.Add(curve.Trim(endParameter, domain.Max));
            }
            var joined = Curve.JoinCurves(pieces);
            if (joined.Length != 1)
            {
                return new List<Curve> { curve.DuplicateCurve(), null };
            }
            return new List<Curve> { joined[0], null };
        }
        /// <summary>
        /// Walks from startA toward endA and from startB toward endB by the same length until the
        /// two points are thickness apart, and returns { point on A, point on B }. distance is the
        /// present gap between startA and startB. With no gap to widen the start points come back,
        /// and a walk that would pass the end of its segment stops exactly on that end.
        /// </summary>
        internal static List<Point3d> ComputeMiterPoints(Point3d startA, Point3d endA, Point3d startB, Point3d endB,
            double thickness, double distance)
        {
            var dirA = endA - startA;
            var lengthA = dirA.Length;
            if (!dirA.Unitize())
            {
                dirA = Vector3d.Zero;
            }
            var dirB = endB - startB;
            var lengthB = dirB.Length;
            if (!dirB.Unitize())
            {
                dirB = Vector3d.Zero;
            }
            var walk = 0.0;
            if (thickness > distance)
            {
                // |gap + walk * spread| = thickness with gap = startA - startB and spread = dirA - dirB,
                // where |gap| = distance. The positive root is taken; parallel walks never widen.
                var gap = startA - startB;
                var spread = dirA + (-dirB);
                var squared = spread * spread;
                var half = gap * spread;
                var rest = distance * distance - thickness * thickness;
                walk = squared < 1e-18
                    ? double.PositiveInfinity
                    : (-half + Math.Sqrt(half * half - squared * rest)) / squared;
            }
            var pointA = walk >= lengthA ? endA : startA + walk * dirA;
            var pointB = walk >= lengthB ? endB : startB + walk * dirB;
            return new List<Point3d> { pointA, pointB };
        }
        /// <summary>
        /// True when the area fills the curve's XY bounding box, within tolerance as a fraction of
        /// the box area: the outline is an axis-aligned rectangle. A negative area is computed from
        /// the curve. A null or open curve, or a box without area, gives false.
        /// </summary>
        internal static bool IsBoundingBoxArea(Curve curve, double area, double tolerance)
        {
            if (curve == null)
            {
                return false;
            }
            if (area < 0)
            {
                var properties = curve.IsClosed ? AreaMassProperties.Compute(curve) : null;
                if (properties == null)
                {
                    return false;
                }
                area = Math.Abs(properties.Area);
            }
            var box = curve.GetBoundingBox(true);
            var boxArea = (box.Max.X - box.Min.X) * (box.Max.Y - box.Min.Y);
            return boxArea > 0 && Math.Abs(boxArea - area) <= tolerance * boxArea;
        }
        /// <summary>
        /// As the curve overload, for the closed polyline.
        /// </summary>
        internal static bool IsBoundingBoxArea(Polyline polyline, double area, double tolerance)
        {
            return polyline != null && IsBoundingBoxArea(new PolylineCurve(polyline), area, tolerance);
        }
        /// <summary>
        /// Convex hull of the points in the XY plane (monotone chain), as a closed counterclockwise
        /// polyline curve at the points' mean Z. A hull corner within tolerance of the line through
        /// its neighbours is left out, so 0 drops only exactly collinear ones. Null when fewer than
        /// three corners remain.
        /// </summary>
        internal static Curve ConvexHull(IEnumerable<Point3d> points, double tolerance)
        {
            if (points == null)
            {
                return null;
            }
            var sorted = new List<Point3d>(points);
            var count = sorted.Count;
            if (count < 3)
            {
                return null;
            }
            var z = 0.0;
            foreach (var point in sorted)
            {
                z += point.Z;
            }
            z /= count;
            sorted.Sort((p, q) => p.X != q.X ? p.X.CompareTo(q.X) : p.Y.CompareTo(q.Y));
            // True when middle lies more than tolerance to the left of the line from first to last.
            bool TurnsLeft(Point3d first, Point3d middle, Point3d last)
            {
                var cross = (middle.X - first.X) * (last.Y - first.Y) - (middle.Y - first.Y) * (last.X - first.X);
                var span = Math.Sqrt((last.X - first.X) * (last.X - first.X) + (last.Y - first.Y) * (last.Y - first.Y));
                return cross > tolerance * span;
            }
            var hull = new List<Point3d>(2 * count);
            // The lower chain left to right, then the upper chain right to left.
            for (var i = 0; i < count; i++)
            {
                while (hull.Count >= 2 && !TurnsLeft(hull[hull.Count - 2], hull[hull.Count - 1], sorted[i]))
                {
                    hull.RemoveAt(hull.Count - 1);
                }
                hull.Add(sorted[i]);
            }
            var lowerCount = hull.Count + 1;
            for (var i = count - 2; i >= 0; i--)
            {
                while (hull.Count >= lowerCount && !TurnsLeft(hull[hull.Count - 2], hull[hull.Count - 1], sorted[i]))
                {
                    hull.RemoveAt(hull.Count - 1);
                }
                hull.Add(sorted[i]);
            }
            // The upper chain ends on the first point again.
            hull.RemoveAt(hull.Count - 1);
            if (hull.Count < 3)
            {
                return null;
            }
            var corners = new List<Point3d>(hull.Count + 1);
            foreach (var point in hull)
            {
                corners.Add(new Point3d(point.X, point.Y, z));
            }
            corners.Add(corners[0]);
            return new PolylineCurve(corners);
        }
        /// <summary>
        /// Smallest distance between two curves in one plane: 0 where they cross, else the least
        /// distance from a corner of either curve's polyline to the other curve. False when a
        /// curve is missing.
        /// </summary>
        internal static bool ClosestDistance(Curve first, Curve second, out double distance)
        {
            distance = double.MaxValue;
            var polylineA = ToPolyline(first);
            var polylineB = ToPolyline(second);
            if (polylineA == null || polylineB == null)
            {
                return false;
            }
            if (Intersection.CurveCurve(first, second, ZeroTolerance, ZeroTolerance).Count > 0)
            {
                distance = 0;
                return true;
            }
            double ToCurve(Curve curve, Point3d point) =>
                curve.ClosestPoint(point, out var parameter) ? point.DistanceTo(curve.PointAt(parameter)) : double.MaxValue;
            foreach (var point in polylineA)
            {
                distance = Math.Min(distance, ToCurve(second, point));
            }
            foreach (var point in polylineB)
            {
                distance = Math.Min(distance, ToCurve(first, point));
            }
            return distance < double.MaxValue;
        }
    }
}
