/*
 * Reworks a boundary curve at the sharp corners of a polyline that follows it. OffsetWithFillets
 * walks the polyline's vertices, scores each corner with CosineBetween, and at each corner scoring
 * above angleThreshold computes two new points, rebuilds the polyline around them and passes them
 * to SplitAndBridge, which cuts a working copy of the boundary. The pieces gathered from all
 * corners, plus whatever remains of the working copy, are joined into the result. If nothing was
 * split, or the join gives more than one curve, the untouched boundary is returned. Because
 * polyline is passed by ref, the caller receives the rebuilt vertex list.
 */
using Rhino.Geometry;
using System.Collections.Generic;

namespace Geometry
{
    internal static partial class CurveGrouper
    {
        /// <summary>
        /// Returns either the joined curve or boundary itself. polyline is rewritten in place: a
        /// closing duplicate point is removed, and each processed corner's vertices are replaced by
        /// its two new points.
        /// </summary>
        internal static Rhino.Geometry.Curve OffsetWithFillets(double angleThreshold, double offsetDistance, Rhino.Geometry.Curve boundary, ref Rhino.Geometry.Polyline polyline)
        {
            // Splits are applied to a duplicate so that boundary stays intact for the fallback
            // returns at the end.
            Rhino.Geometry.Curve workingCurve = boundary.DuplicateCurve();
            int pointCount = polyline.Count;
            // A closed polyline repeats its first point as its last. Removing it means each corner
            // is visited once and the wrapped neighbour indices reach real vertices; a closed
            // square with 5 points becomes 4.
            if (polyline.IsClosed)
            {
                polyline.RemoveAt(pointCount - 1);
                pointCount--;
            }
            // Collects the second piece returned by SplitAndBridge at each corner; the working
            // curve is added after the loop.
            System.Collections.Generic.List<Rhino.Geometry.Curve> offsetCurveList = new System.Collections.Generic.List<Rhino.Geometry.Curve>();

            for (int i = 0; i < pointCount; i++)
            {
                // Edge vectors from vertex i to its neighbours, taken in XY only, so Z is ignored.
                // PositiveModulo is used for the backward index, which is negative when i is 0,
                // while % wraps the forward index from the last vertex to vertex 0.
                Rhino.Geometry.Vector2d toPrevious = new Rhino.Geometry.Vector2d(polyline[PositiveModulo(i - 1, polyline.Count)].X - polyline[i].X, polyline[PositiveModulo(i - 1, polyline.Count)].Y - polyline[i].Y);
                Rhino.Geometry.Vector2d toNext = new Rhino.Geometry.Vector2d(polyline[(i + 1) % polyline.Count].X - polyline[i].X, polyline[(i + 1) % polyline.Count].Y - polyline[i].Y);

                double acuteAngle = CosineBetween(toPrevious, toNext);

                // A corner is handled only when acuteAngle is strictly greater than
                // angleThreshold; an equal value leaves the vertex alone.
                if (angleThreshold - acuteAngle < 0)
                {
                    // Lengths are read before Unitize, which changes the vectors in place. They
                    // decide below whether the setback fits on each adjacent edge.
                    double previousLength = toPrevious.Length;
                    double nextLength = toNext.Length;
                    bool previousUnitized = toPrevious.Unitize();
                    bool nextUnitized = toNext.Unitize();
                    // The sum of two unit vectors lies along the bisector of the angle between
                    // them.
                    Rhino.Geometry.Vector2d bisector = new Rhino.Geometry.Vector2d(toPrevious.X + toNext.X, toPrevious.Y + toNext.Y);
                    // Example: offsetDistance 2 and AbsoluteSineBetween returning 0.25 give 2 /
                    // 0.5 = 4. A zero sine makes the double division produce infinity, which
                    // exceeds both edge lengths and so selects the intersection branch.
                    double filletSetback = offsetDistance / (2 * AbsoluteSineBetween(toPrevious, bisector));

                    // Unset doubles as the marker checked after the branches: it remains only when
                    // no new points were produced.
                    Rhino.Geometry.Point3d offset1 = Rhino.Geometry.Point3d.Unset;
                    Rhino.Geometry.Point3d offset2 = Rhino.Geometry.Point3d.Unset;
                    Rhino.Geometry.Vector3d previousDirection;
                    Rhino.Geometry.Vector3d nextDirection;
                    // The setback does not fit on the previous edge, so the edge before it is used
                    // instead; previousDirection runs from vertex i - 1 toward i - 2.
                    if (filletSetback > previousLength)
                    {
                        previousDirection = polyline[PositiveModulo(i - 2, polyline.Count)] - polyline[PositiveModulo(i - 1, polyline.Count)];
                        // Both adjacent edges are too short, so vertices i - 1, i and i + 1 are
                        // all replaced by the two new points.
                        if (filletSetback > nextLength)
                        {
                            nextDirection = polyline[(i + 2) % polyline.Count] - polyline[(i + 1) % polyline.Count];
                            Rhino.Geometry.Point2d intersection = Rhino.Geometry.Point2d.Unset;
                            // Intersects the line through vertex i - 1 along previousDirection
                            // with the ray from vertex i + 1 along nextDirection. On failure
                            // nothing below runs: the polyline is unchanged and both offsets stay
                            // Unset.
                            if (TryIntersectLineRay(new Rhino.Geometry.Point2d(polyline[PositiveModulo(i - 1, polyline.Count)]), new Rhino.Geometry.Vector2d(previousDirection.X, previousDirection.Y), new Rhino.Geometry.Point2d(polyline[(i + 1) % polyline.Count]), new Rhino.Geometry.Vector2d(nextDirection.X, nextDirection.Y), ref intersection))
                            {
                                // Directions are unitized only after the intersection test, so
                                // each new point lies exactly offsetDistance from the
                                // intersection. Example: intersection (10,0), previousDirection
                                // (0,3) becomes (0,1), and offsetDistance 2 gives offset1
                                // (10,2,0).
                                previousDirection.Unitize();
                                nextDirection.Unitize();
                                offset1 = new Rhino.Geometry.Point3d(intersection.X, intersection.Y, 0) + offsetDistance * previousDirection;
                                offset2 = new Rhino.Geometry.Point3d(intersection.X, intersection.Y, 0) + offsetDistance * nextDirection;

                                Rhino.Geometry.Polyline newBorder = new Rhino.Geometry.Polyline();
                                // At i == 0 the removed neighbours wrap to the last vertex and
                                // vertex 1. The list starts with offset2 and ends with offset1, so
                                // the loop order is kept. With 6 vertices, vertices 2, 3 and 4
                                // survive.
                                if (i == 0)
                                {
                                    newBorder.Add(offset2);
                                    for (int n = 2; n < pointCount - 1; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    // Decrementing i makes the loop revisit the same index, now
                                    // holding a new point, on the shorter polyline.
                                    i--;
                                }
                                else if (i == pointCount - 1)
                                {
                                    // For the last vertex, i + 1 wraps to vertex 0, so copying
                                    // starts at 1 and vertices 0, i - 1 and i are dropped. With 6
                                    // vertices and i = 5, vertices 1, 2 and 3 are kept, then the
                                    // offsets follow.
                                    for (int n = 1; n < i - 1; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    newBorder.Add(offset2);
                                    for (int n = i + 2; n < pointCount; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    i--;
                                }
                                else
                                {
                                    // General case: vertices up to i - 2 are kept, i - 1 through i
                                    // + 1 are replaced, and copying resumes at i + 2.
                                    for (int n = 0; n < i - 1; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    newBorder.Add(offset2);
                                    for (int n = i + 2; n < pointCount; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    i--;
                                }
                            }
                        }
                        else
                        {
                            // The next edge can hold the setback, so nextDirection is the unit
                            // vector from vertex i toward i + 1. Only vertices i - 1 and i are
                            // replaced.
                            nextDirection = new Vector3d(toNext.X, toNext.Y, 0);
                            Rhino.Geometry.Point2d intersection = Rhino.Geometry.Point2d.Unset;
                            if (TryIntersectLineRay(new Rhino.Geometry.Point2d(polyline[PositiveModulo(i - 1, polyline.Count)]), new Rhino.Geometry.Vector2d(previousDirection.X, previousDirection.Y), new Rhino.Geometry.Point2d(polyline[(i + 1) % polyline.Count]), new Rhino.Geometry.Vector2d(nextDirection.X, nextDirection.Y), ref intersection))
                            {
                                previousDirection.Unitize();
                                nextDirection.Unitize();
                                offset1 = new Rhino.Geometry.Point3d(intersection.X, intersection.Y, 0) + offsetDistance * previousDirection;
                                offset2 = new Rhino.Geometry.Point3d(intersection.X, intersection.Y, 0) + offsetDistance * nextDirection;

                                Rhino.Geometry.Polyline newBorder = new Rhino.Geometry.Polyline();
                                // At i == 0, vertex 1 (the next neighbour) is kept and the last
                                // vertex (the wrapped previous neighbour) is dropped.
                                if (i == 0)
                                {
                                    newBorder.Add(offset2);
                                    for (int n = 1; n < pointCount - 1; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    i--;
                                }
                                else if (i == pointCount - 1)
                                {
                                    // For the last vertex, vertex 0 is the next neighbour and is
                                    // kept, so copying starts at 0 and skips only i - 1 and i.
                                    for (int n = 0; n < i - 1; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    newBorder.Add(offset2);
                                    for (int n = i + 1; n < pointCount; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    i--;
                                }
                                else
                                {
                                    for (int n = 0; n < i - 1; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    newBorder.Add(offset2);
                                    for (int n = i + 1; n < pointCount; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    i--;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The previous edge can hold the setback, so vertex i - 1 is kept in every
                        // sub-branch below.
                        previousDirection = new Vector3d(-toPrevious.X, -toPrevious.Y, 0);

                        if (filletSetback > nextLength)
                        {
                            // The next edge is too short, so the edge from i + 1 toward i + 2
                            // supplies the direction, and vertices i and i + 1 are replaced.
                            nextDirection = polyline[(i + 2) % polyline.Count] - polyline[(i + 1) % polyline.Count];
                            Rhino.Geometry.Point2d intersection = Rhino.Geometry.Point2d.Unset;
                            if (TryIntersectLineRay(new Rhino.Geometry.Point2d(polyline[PositiveModulo(i - 1, polyline.Count)]), new Rhino.Geometry.Vector2d(previousDirection.X, previousDirection.Y), new Rhino.Geometry.Point2d(polyline[(i + 1) % polyline.Count]), new Rhino.Geometry.Vector2d(nextDirection.X, nextDirection.Y), ref intersection))
                            {
                                previousDirection.Unitize();
                                nextDirection.Unitize();
                                // offset1 steps back from the intersection against
                                // previousDirection, which points toward the corner, while offset2
                                // steps forward along the following edge.
                                offset1 = new Rhino.Geometry.Point3d(intersection.X, intersection.Y, 0) + offsetDistance * -previousDirection;
                                offset2 = new Rhino.Geometry.Point3d(intersection.X, intersection.Y, 0) + offsetDistance * nextDirection;

                                Rhino.Geometry.Polyline newBorder = new Rhino.Geometry.Polyline();
                                // At i == 0, vertices 0 and 1 are dropped and the last vertex, the
                                // previous neighbour, is kept.
                                if (i == 0)
                                {
                                    newBorder.Add(offset2);
                                    for (int n = 2; n < pointCount; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    i--;
                                }
                                else if (i == pointCount - 1)
                                {
                                    // For the last vertex, vertex 0 is the next neighbour and is
                                    // dropped, so copying starts at 1.
                                    for (int n = 1; n < i; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    newBorder.Add(offset2);
                                    for (int n = i + 2; n < pointCount; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    i--;
                                }
                                else
                                {
                                    for (int n = 0; n < i; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    newBorder.Add(offset1);
                                    newBorder.Add(offset2);
                                    for (int n = i + 2; n < pointCount; n++)
                                    {
                                        newBorder.Add(polyline[n]);
                                    }
                                    polyline = new Rhino.Geometry.Polyline(newBorder);
                                    pointCount = polyline.Count;
                                    i--;
                                }
                            }
                        }
                        else
                        {
                            // Both edges can hold the setback, so no intersection is needed and
                            // both offsets are always set. The corner vertex i becomes two points,
                            // and the polyline grows by one.
                            nextDirection = new Vector3d(toNext.X, toNext.Y, 0);

                            // previousDirection points from i - 1 toward the corner, so it is
                            // negated to move back along the previous edge.
                            offset1 = polyline[i] + filletSetback * -previousDirection;
                            // Example: corner (0,0), toPrevious (1,0), toNext (0,1) and setback 2
                            // give offset1 (2,0) and offset2 (0,2). Unlike the intersection
                            // branches, these points keep the corner's Z.
                            offset2 = polyline[i] + filletSetback * nextDirection;
                            Rhino.Geometry.Polyline newBorder = new Rhino.Geometry.Polyline();
                            if (i == 0)
                            {
                                // offset2 goes first and offset1 last, so the wrap from the last
                                // vertex back to vertex 0 still passes through the corner's two
                                // replacement points in order.
                                newBorder.Add(offset2);
                                for (int n = 1; n < pointCount; n++)
                                {
                                    newBorder.Add(polyline[n]);
                                }
                                newBorder.Add(offset1);
                                polyline = new Rhino.Geometry.Polyline(newBorder);
                                pointCount = polyline.Count;
                                i--;
                            }
                            else
                            {
                                for (int n = 0; n < i; n++)
                                {
                                    newBorder.Add(polyline[n]);
                                }
                                newBorder.Add(offset1);
                                newBorder.Add(offset2);
                                for (int n = i + 1; n < pointCount; n++)
                                {
                                    newBorder.Add(polyline[n]);
                                }
                                polyline = new Rhino.Geometry.Polyline(newBorder);
                                pointCount = polyline.Count;
                                i--;
                            }
                        }
                    }
                    // Both offsets are Unset only when TryIntersectLineRay failed. The corner is
                    // then skipped without the i-- rebuild, so the loop moves on to the next
                    // vertex.
                    if (offset1 == Rhino.Geometry.Point3d.Unset && offset2 == Rhino.Geometry.Point3d.Unset)
                    {
                        continue;
                    }
                    // Each split works on what earlier corners left of the working curve, so
                    // corner order affects the pieces. Element 0 becomes the new working curve,
                    // and element 1 is kept as a finished piece.
                    System.Collections.Generic.List<Rhino.Geometry.Curve> offsetBoundaries = SplitAndBridge(offset1, offset2, -previousDirection, nextDirection, workingCurve);
                    workingCurve = offsetBoundaries[0];
                    offsetCurveList.Add(offsetBoundaries[1]);
                }

            }
            // The last remaining working curve closes the set of pieces to be joined.
            offsetCurveList.Add(workingCurve);
            // Fewer than two entries means no corner produced a split, so the original boundary is
            // returned, not its duplicate.
            if (offsetCurveList.Count < 2) return boundary;

            Curve[] offsetCurve = Curve.JoinCurves(offsetCurveList);
            // Any join result other than exactly one curve falls back to the unchanged boundary.
            return offsetCurve.Length == 1 ? offsetCurve[0] : boundary;
        }
    }
}
