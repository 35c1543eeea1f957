/*
 * Splits a sliding curve into pieces wherever its nfp outline folds back on itself, meaning two
 * non-adjacent edges come closer than the given thickness. Both methods drop a repeated closing
 * point, then scan pairs of edges. At the first pair that is too close, they cut the outline into
 * an outer loop and an inner loop, each closed off by a pair of points from ComputeMiterPoints.
 * AppendTrimmedOffsets cuts the curve to match: pieces 0 and 1 join into the curve for the outer
 * loop, pieces 2 and 3 into the curve for the inner loop, and each joined curve is split again
 * recursively. SplitCurveWithPreprocessing first passes every vertex to TryFilletCorner and then
 * runs the same scan.
 */
using System.Collections.Generic;
using Rhino.Geometry;

namespace Geometry
{
    internal static partial class CurveGrouper{
        /// <summary>
        /// Divide nfp of convex and concave, convex to convex fit greedy gives interlocking nfps at the edges shown by collission of nfp edges
        /// closing of nfp by aligning first two points of sliding curve alighning 2 points of the polyline gives nfps segment divisions at concave vertex or convex vertex bending 
        ///	solution divide convex vertex nfp in 2 segments in two directions and convex vertex in 1 segment in one direction
        /// </summary>
        internal static List<Curve> SplitCurveAtPolylineIntersections(double thickness, Curve slideCurve, Polyline nfpEdge) {
            // Work on a copy so the caller's curve is never altered; this copy is also what comes
            // back whenever no split is made.
            Curve Slider = slideCurve.DuplicateCurve();
            int count = nfpEdge.Count;
            // A closed polyline repeats its first point at the end. Dropping it leaves count
            // distinct vertices, and the wrap back to vertex 0 is then done with modulo count.
            // Polyline is a reference type, so the caller's polyline is changed in place.
            if(nfpEdge.IsClosed)
            {
                nfpEdge.RemoveAt(count-1);
                count--;
            }
            List<Curve> curves = new List<Curve>();
            // Edge i runs from vertex i to i+1. With fewer than four vertices no pair of
            // non-adjacent edges exists and nothing is tested; for example, count 3 gives only i =
            // 0 with an empty j range. Edge count-2 is never taken as A, because all its
            // non-adjacent partners come earlier and were already tested against it.
            for (int i = 0; i < count - 2; i++)
            {
                Point2d A1 = new Point2d(nfpEdge[i].X, nfpEdge[i].Y);
                Point2d A2 = new Point2d(nfpEdge[i + 1].X, nfpEdge[i + 1].Y);
                // The closing edge, from the last vertex back to vertex 0, is tested too, except
                // against edge 0, which it touches at vertex 0.
                for (int j = i + 2; j < (i == 0 ? count - 1 : count); j++)
                {
                    Point2d B1 = new Point2d(nfpEdge[j].X, nfpEdge[j].Y);
                    // Edge j ends at vertex (j + 1) % count, so j = count - 1 is the closing edge
                    // back to vertex 0. Example with count 4: i = 0 tests only edge 2, and i = 1
                    // tests only the closing edge 3 against edge 1.
                    Point2d B2 = new Point2d(nfpEdge[(j + 1) % count].X, nfpEdge[(j + 1) % count].Y);

                    Point2d intersection = default(Point2d);
                    Point2d bufIntersection = default(Point2d);
                    // SegmentDistance returns the gap and fills both points; the code below treats
                    // intersection as lying on edge A (it is compared with A2) and bufIntersection
                    // as lying on edge B (compared with B2).
                    double distance = SegmentDistance(A1, A2, B1, B2, ref intersection, ref bufIntersection);

                    // A gap counts only when it is smaller than thickness by more than 0.1. With
                    // thickness 5, a distance of 4.8 gives 0.2 and splits, while 4.95 gives 0.05
                    // and is ignored.
                    if (thickness - distance > 0.1)
                    {
                        // polyline1 will hold the outline from edge B around through vertex 0 back
                        // to edge A, and polyline2 the part between edge A and edge B. Each starts
                        // at one miter point and ends at the other, so in the recursive call its
                        // closing edge is the miter segment.
                        Polyline polyline1 = new Polyline();
                        Polyline polyline2 = new Polyline();
                        List<Point3d> ptsA;
                        List<Point3d> ptsB;
                        Vector3d A13d;
                        Vector3d B23d;
                        Vector3d A23d;
                        Vector3d B13d;
                        // When the point on B sits at B2, the vertex itself is the contact. The
                        // next edge, from j+1 to j+2, then gives the direction B23d, and polyline1
                        // resumes at vertex j+2 instead of j+1.
                        if (AlmostEqual2D(bufIntersection, B2))
                        {
                            //Slider must separate to fit B2
                            A13d = new Point3d(intersection.X, intersection.Y, 0.0) - nfpEdge[i];
                            A13d.Unitize();
                            B23d = nfpEdge[(j + 1) % count] - nfpEdge[(j + 2) % count];
                            B23d.Unitize();

                            ptsA = ComputeMiterPoints(new Point3d(intersection.X, intersection.Y, 0.0), nfpEdge[i], nfpEdge[(j + 1) % count], nfpEdge[(j + 2) % count], thickness, distance);
                            polyline1.Add(ptsA[1]);
                            // The vertex is left out when the miter point already lands on it, so
                            // no point is repeated.
                            if (ptsA[1] != nfpEdge[(j + 2) % count])
                            { 
                                polyline1.Add(nfpEdge[(j + 2) % count]);
                            }
                            
                            // Copy the vertices after edge B up to the end of the list.
                            for (int c = j + 3; c < count; c++)
                            {
                                polyline1.Add(nfpEdge[c]);
                            }
                            // Then wrap to the start and copy up to and including vertex i. The
                            // Max skips vertices already reached through modulo: with count 6, j =
                            // 5 and i = 2, vertex (j+2)%6 = 1 was added above, so this loop starts
                            // at 2 and adds only vertex 2.
                            for (int c = System.Math.Max(0, j + 3 - count); c < i + 1; c++)
                            {
                                polyline1.Add(nfpEdge[c]);
                            }
                            // The last point is the miter point on edge A's side, so the loop's
                            // closing edge runs from ptsA[0] back to ptsA[1].
                            polyline1.Add(ptsA[0]);
                        }
                        else
                        {
                            //Slider must separate to fit B1
                            A13d = new Point3d(intersection.X, intersection.Y, 0) - nfpEdge[i];
                            A13d.Unitize();
                            // Here the contact lies inside edge B, so the direction runs from the
                            // point on B toward vertex j+1, and the outer loop resumes at vertex
                            // j+1.
                            B23d = new Point3d(bufIntersection.X, bufIntersection.Y, 0.0) - nfpEdge[(j + 1) % count];
                            B23d.Unitize();

                            ptsA = ComputeMiterPoints(new Point3d(intersection.X, intersection.Y, 0.0), nfpEdge[i], 
                                new Point3d(bufIntersection.X, bufIntersection.Y, 0.0), nfpEdge[(j + 1) % count],  thickness, distance);
                            polyline1.Add(ptsA[1]);
                            if (ptsA[1] != nfpEdge[(j + 1) % count])
                            {
                                polyline1.Add(nfpEdge[(j + 1) % count]);
                            }
                            for (int c = j + 2; c < count; c++)
                            {
                                polyline1.Add(nfpEdge[c]);
                            }
                            // Same wrap as above, shifted by one: with count 6 and j = 5, vertex
                            // (j+1)%6 = 0 was already added, so copying starts at vertex 1.
                            for (int c = System.Math.Max(0, j + 2 - count); c < i + 1; c++)
                            {
                                polyline1.Add(nfpEdge[c]);
                            }
                            polyline1.Add(ptsA[0]);
                        }

                        // This mirrors the B test for edge A. A contact at A2 makes the next edge,
                        // from i+1 to i+2, give the direction A23d, and the inner loop begins
                        // after vertex i+1.
                        if (AlmostEqual2D(intersection, A2))
                        {
                            //Sliderr must separate to fit MNB1<B1
                            A23d = nfpEdge[i + 2] - nfpEdge[i + 1];
                            A23d.Unitize();
                            B13d = nfpEdge[j] - new Point3d(bufIntersection.X, bufIntersection.Y, 0.0);
                            B13d.Unitize();

                            ptsB = ComputeMiterPoints(nfpEdge[i + 1], nfpEdge[i + 2], new Point3d(bufIntersection.X, bufIntersection
                                .Y, 0.0), nfpEdge[j], thickness, distance);
                            polyline2.Add(ptsB[0]);
                            if (ptsB[0] != nfpEdge[i + 2])
                            {
                                polyline2.Add(nfpEdge[i + 2]);
                            }
                            
                            // The inner loop runs through vertex j, the start of edge B; no wrap
                            // is needed because j is at least i + 2.
                            for (int c = i + 3; c < j + 1; c++)
                            {
                                polyline2.Add(nfpEdge[c]);
                            }
                            polyline2.Add(ptsB[1]);
                        }
                        else
                        {
                            //Sliderr must separate A2
                            A23d = nfpEdge[i + 1] - new Point3d(intersection.X, intersection.Y, 0.0);
                            A23d.Unitize();
                            B13d = nfpEdge[j] - new Point3d(bufIntersection.X, bufIntersection.Y, 0.0);
                            B13d.Unitize();

                            ptsB = ComputeMiterPoints(new Point3d(intersection.X, intersection.Y, 0.0), nfpEdge[i + 1], 
                                new Point3d(bufIntersection.X, bufIntersection.Y, 0.0), nfpEdge[j], thickness, distance);
                            polyline2.Add(ptsB[0]);
                            if (ptsB[0] != nfpEdge[i + 1])
                            {
                                polyline2.Add(nfpEdge[i + 1]);
                            }
                            // Copy the vertices strictly between the two edges, ending at vertex
                            // j.
                            for (int c = i + 2; c < j + 1; c++)
                            {
                                polyline2.Add(nfpEdge[c]);
                            }
                            polyline2.Add(ptsB[1]);
                        }

                        // AppendTrimmedOffsets fills this list, and four entries are read below.
                        // Entries 1 and 3 can be null; entries 0 and 1 make the curve for
                        // polyline1, and entries 2 and 3 the curve for polyline2.
                        List<Curve> slidePieces = new List<Curve>();

                        if (AppendTrimmedOffsets(new Point3d(intersection.X, intersection.Y, 0.0), new Point3d(bufIntersection.X, bufIntersection.Y, 0.0),
                           Slider, ptsA, ptsB, A13d, B23d, A23d, B13d, ref slidePieces))
                        {
                            // Without both pieces 1 and 3 this pair is passed over, and the scan
                            // goes on with the next edge pair.
                            if (!(slidePieces[1] is null))
                            {
                                if (!(slidePieces[3] is null))
                                {
                                    // If pieces 1 and 3 cross each other (tolerances 1e-10 and
                                    // 1e-9), both are replaced by straight segments between their
                                    // miter points: ptsA[0] to ptsA[1] and ptsB[0] to ptsB[1].
                                    var append = Rhino.Geometry.Intersect.Intersection.CurveCurve(slidePieces[1], slidePieces[3], 1e-10, 1e-9);
                                    if (append.Count > 0)
                                    {
                                        slidePieces[1] = new LineCurve(new Rhino.Geometry.Line(ptsA[0], ptsA[1]));
                                        slidePieces[3] = new LineCurve(new Rhino.Geometry.Line(ptsB[0], ptsB[1]));
                                    }
                                    var join = Curve.JoinCurves(new Curve[] { slidePieces[0], slidePieces[1] });
                                    // A join that yields more than one curve means the pieces do
                                    // not meet end to end. The whole split is then abandoned and
                                    // the unsplit copy is returned.
                                    if (join.Length > 1)
                                    {
                                        return new List<Curve> { Slider };   
                                    }
                                    // Recurse on the outer loop with its joined curve; any further
                                    // close pairs inside polyline1 are handled at that level.
                                    curves.AddRange(SplitCurveAtPolylineIntersections(thickness, join[0], polyline1));
                                    join = Curve.JoinCurves(new Curve[] { slidePieces[2], slidePieces[3] });
                                    if (join.Length > 1)
                                    {
                                        // Returning here discards the pieces already gathered from
                                        // polyline1, so the caller gets only the unsplit copy.
                                        return new List<Curve> { Slider };   
                                    }
                                    curves.AddRange(SplitCurveAtPolylineIntersections(thickness, join[0], polyline2));
                                    // Only the first qualifying pair is split at this level; the
                                    // rest are left to the recursive calls.
                                    return curves;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no edge pair qualifies or none could be split; the result is the single
            // unsplit copy.
            curves.Add(Slider);
            return curves;
        }
        /// <summary>
        /// Divide nfp of convex and concave, convex to convex fit greedy gives interlocking nfps at the edges shown by collission of nfp edges
        /// closing of nfp by aligning first two points of sliding curve alighning 2 points of the polyline gives nfps segment divisions at concave vertex or convex vertex bending 
        ///	solution divide convex vertex nfp in 2 segments in two directions and convex vertex in 1 segment in one direction
        /// </summary>
        internal static List<Curve> SplitCurveWithPreprocessing(double thickness, Curve slideCurve, Polyline nfpEdge) {
            // Same copy-and-open steps as SplitCurveAtPolylineIntersections. Both the copy and the
            // polyline may later be replaced by TryFilletCorner through ref.
            Curve Slider = slideCurve.DuplicateCurve();
            int count = nfpEdge.Count;
            if(nfpEdge.IsClosed)
            {
                nfpEdge.RemoveAt(count-1);
                count--;
            }
            //Decompose vertices
            for (int i = 0; i < count; i++)
            {
                // Each vertex index is offered to TryFilletCorner, which can replace Slider and
                // nfpEdge. On success count is refreshed, and because the loop condition reads
                // count on every pass, the bound follows the new vertex total.
                if (TryFilletCorner(thickness, ref Slider, ref nfpEdge,i))
                {
                    count = nfpEdge.Count;
                }
            }

            List<Curve> curves = new List<Curve>();
            for (int i = 0; i < count - 2; i++)
            {
                Point2d A1 = new Point2d(nfpEdge[i].X, nfpEdge[i].Y);
                Point2d A2 = new Point2d(nfpEdge[i + 1].X, nfpEdge[i + 1].Y);
                // The edge-pair scan from here on matches SplitCurveAtPolylineIntersections,
                // applied to the outline as it stands after the corner step.
                for (int j = i + 2; j < (i == 0 ? count - 1 : count); j++)
                {
                    Point2d B1 = new Point2d(nfpEdge[j].X, nfpEdge[j].Y);
                    Point2d B2 = new Point2d(nfpEdge[(j + 1) % count].X, nfpEdge[(j + 1) % count].Y);
                    Point2d intersection = default(Point2d);
                    Point2d bufIntersection = default(Point2d);
                    double distance = SegmentDistance(A1, A2, B1, B2, ref intersection, ref bufIntersection);
                    // Same rule: thickness 5 and distance 4.8 split, while distance 4.95 does not.
                    if (thickness - distance > 0.1)
                    {
                        Polyline polyline1 = new Polyline();
                        Polyline polyline2 = new Polyline();
                        List<Point3d> ptsA;
                        List<Point3d> ptsB;
                        Vector3d A13d;
                        Vector3d B23d;
                        Vector3d A23d;
                        Vector3d B13d;
                        // The contact at vertex B2 moves the direction and the resume point of
                        // polyline1 one edge on, to vertex j+2.
                        if (AlmostEqual2D(bufIntersection, B2))
                        {
                            //Slider must separate to fit B2
                            A13d = new Point3d(intersection.X, intersection.Y, 0.0) - nfpEdge[i];
                            A13d.Unitize();
                            B23d = nfpEdge[(j + 1) % count] - nfpEdge[(j + 2) % count];
                            B23d.Unitize();
                            ptsA = ComputeMiterPoints(new Point3d(intersection.X, intersection.Y, 0.0), nfpEdge[i], 
                                nfpEdge[(j + 1) % count], nfpEdge[(j + 2) % count], thickness, distance);
                            polyline1.Add(ptsA[1]);
                            if (ptsA[1] != nfpEdge[(j + 2) % count])
                            { 
                                polyline1.Add(nfpEdge[(j + 2) % count]);
                            }
                            for (int c = j + 3; c < count; c++)
                            {
                                polyline1.Add(nfpEdge[c]);
                            }
                            // The Max keeps the wrap from repeating vertices already taken through
                            // modulo when j+3 passes count.
                            for (int c = System.Math.Max(0, j + 3 - count); c < i + 1; c++)
                            {
                                polyline1.Add(nfpEdge[c]);
                            }
                            polyline1.Add(ptsA[0]);
                        }
                        else
                        {
                            //Slider must separate to fit B1
                            A13d = new Point3d(intersection.X, intersection.Y, 0) - nfpEdge[i];
                            A13d.Unitize();
                            B23d = new Point3d(bufIntersection.X, bufIntersection.Y, 0.0) - nfpEdge[(j + 1) % count];
                            B23d.Unitize();
                            ptsA = ComputeMiterPoints(new Point3d(intersection.X, intersection.Y, 0.0), nfpEdge[i], 
                                new Point3d(bufIntersection.X, bufIntersection.Y, 0.0), nfpEdge[(j + 1) % count], thickness, distance);
                            polyline1.Add(ptsA[1]);
                            if (ptsA[1] != nfpEdge[(j + 1) % count])
                            {
                                polyline1.Add(nfpEdge[(j + 1) % count]);
                            }
                            for (int c = j + 2; c < count; c++)
                            {
                                polyline1.Add(nfpEdge[c]);
                            }
                            // Same wrap, shifted by one, for the case where the contact lies
                            // inside edge B.
                            for (int c = System.Math.Max(0, j + 2 - count); c < i + 1; c++)
                            {
                                polyline1.Add(nfpEdge[c]);
                            }
                            polyline1.Add(ptsA[0]);
                        } 

                        // A contact at A2 starts the inner loop after vertex i+1, with the next
                        // edge giving A23d.
                        if (AlmostEqual2D(intersection, A2))
                        {
                            //Sliderr must separate to fit MNB1<B1
                            A23d = nfpEdge[i + 2] - nfpEdge[i + 1];
                            A23d.Unitize();
                            B13d = nfpEdge[j] - new Point3d(bufIntersection.X, bufIntersection.Y, 0.0);
                            B13d.Unitize();
                            ptsB = ComputeMiterPoints(nfpEdge[i + 1], nfpEdge[i + 2], 
                                new Point3d(bufIntersection.X, bufIntersection.Y, 0.0), nfpEdge[j], thickness, distance);
                            polyline2.Add(ptsB[0]);
                            if (ptsB[0] != nfpEdge[i + 2])
                            {
                                polyline2.Add(nfpEdge[i + 2]);
                            }
                            for (int c = i + 3; c < j + 1; c++)
                            {
                                polyline2.Add(nfpEdge[c]);
                            }
                            polyline2.Add(ptsB[1]);
                        }
                        else
                        {
                            //Sliderr must separate A2
                            A23d = nfpEdge[i + 1] - new Point3d(intersection.X, intersection.Y, 0.0);
                            A23d.Unitize();
                            B13d = nfpEdge[j] - new Point3d(bufIntersection.X, bufIntersection.Y, 0.0);
                            B13d.Unitize();
                            ptsB = ComputeMiterPoints(new Point3d(intersection.X, intersection.Y, 0.0), nfpEdge[i + 1], 
                                new Point3d(bufIntersection.X, bufIntersection.Y, 0.0), nfpEdge[j], thickness, distance);
                            polyline2.Add(ptsB[0]);
                            if (ptsB[0] != nfpEdge[i + 1])
                            {
                                polyline2.Add(nfpEdge[i + 1]);
                            }
                            // The inner loop copies the vertices up to vertex j, the start of edge
                            // B.
                            for (int c = i + 2; c < j + 1; c++)
                            {
                                polyline2.Add(nfpEdge[c]);
                            }
                            polyline2.Add(ptsB[1]);
                        }

                        List<Curve> slidePieces = new List<Curve>();
                        // As in the other variant, the split goes ahead only when both closing
                        // segments exist. The pieces are split again with
                        // SplitCurveAtPolylineIntersections, so the corner rounding is applied
                        // only at this top level.
                        if (AppendTrimmedOffsets(new Point3d(intersection.X, intersection.Y, 0.0), new Point3d(bufIntersection.X, bufIntersection
                            .Y, 0.0), Slider, ptsA, ptsB, A13d, B23d, A23d, B13d, ref slidePieces) && !(slidePieces[1] is null) && !(slidePieces[3] is null))
                        {

                            // Crossing middle pieces are replaced by straight miter segments, as
                            // in the other method.
                            var append = Rhino.Geometry.Intersect.Intersection.CurveCurve(slidePieces[1], slidePieces[3], 1e-10, 1e-9);
                            if (append.Count > 0)
                            {
                                slidePieces[1] = new LineCurve(new Rhino.Geometry.Line(ptsA[0], ptsA[1]));
                                slidePieces[3] = new LineCurve(new Rhino.Geometry.Line(ptsB[0], ptsB[1]));
                            }
                            var join = Curve.JoinCurves(new Curve[] { slidePieces[0], slidePieces[1] });
                            // On a failed join, the value returned is the current Slider, which
                            // after the corner step may differ from a plain copy of slideCurve.
                            if (join.Length > 1)
                            {
                                return new List<Curve> { Slider };   
                            }
                            curves.AddRange(SplitCurveAtPolylineIntersections(thickness, join[0], polyline1));
                            join = Curve.JoinCurves(new Curve[] { slidePieces[2], slidePieces[3] });
                            // Pieces already gathered from polyline1 are discarded if this second
                            // join fails.
                            if (join.Length > 1)
                            {
                                return new List<Curve> { Slider };   
                            }
                            curves.AddRange(SplitCurveAtPolylineIntersections(thickness, join[0], polyline2));
                            // Only the first qualifying pair is split here; the recursive calls
                            // handle the rest.
                            return curves;
                        }

                    }

                }
            }
            // No qualifying pair was split, so the copy, possibly changed by the corner step, is
            // returned as the only curve.
            curves.Add(Slider);
            return curves;
        }

    }
}
