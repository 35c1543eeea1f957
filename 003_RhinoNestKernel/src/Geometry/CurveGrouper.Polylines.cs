/*
 * Turns Rhino curves into polylines and reworks those polylines for the rest of CurveGrouper.
 * Three ToPolyline overloads sample a curve with different Curve.ToPolyline settings, and each
 * appends the first point when a closed curve comes back as an open polyline. SimplifyPolyline
 * removes near-collinear vertices in place and always re-closes the result; the second overload
 * and SimplifyCurve both use it. OffsetToPolyline builds on the second overload, runs Offset twice
 * with opposite signs, and samples the result again. TryFilletCorner cuts one vertex of a polyline
 * into two points and rebuilds the matching curve through SplitAndBridge and Curve.JoinCurves,
 * changing its ref arguments only when that succeeds.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Rhino.Geometry;
using Rhino;

namespace Geometry
{
    static partial class CurveGrouper
    {
        /// <summary>
        /// Keeps the curve's own vertices when it already is a polyline; otherwise samples it with
        /// a 0.1 degree angle limit. Either way the result passes through ReduceSegments(0.001). A
        /// null curve gives null.
        /// </summary>
        static internal Polyline ToPolyline(Curve curve)
        {
            if (curve == null) { return null; }
            Polyline polyline = null;
            if (curve.IsPolyline())
            {
                curve.TryGetPolyline(out polyline);
            }
            // polyline is still null when the curve is not a polyline, or when TryGetPolyline
            // failed on a curve that reported being one.
            if (polyline == null)//计算多段线
            {
                curve = curve.ToPolyline(10, 10, RhinoMath.ToRadians(0.1), 0.1, 0.1, 0, 0.1, 0, true);
                curve.TryGetPolyline(out polyline);
                // Sampling can leave out the closing point of a closed curve, so the first point
                // is appended to keep the polyline closed.
                if (curve.IsClosed && !polyline.IsClosed)
                {
                    polyline.Add(polyline[0]);
                }
            }
            polyline.ReduceSegments(0.001);
            return polyline;
        }

        /// <summary>
        /// The caller sets segment counts and edge limits. The 180 degree angle limit means angle
        /// never forces a split, so tolerance and the edge lengths control the sampling. Existing
        /// polyline vertices are kept as they are and then simplified.
        /// </summary>
        static internal Polyline ToPolyline(Curve curve, int segmentCount, double maxEdgeLength, double minEdgeLength, double collinearTolerance, double tolerance)
        {
            if (curve == null) { return null; }
            Polyline polyline;
            if (curve.IsPolyline())
            {
                curve.TryGetPolyline(out polyline);
            }
            else
            {
                curve = curve.ToPolyline(segmentCount, segmentCount, RhinoMath.ToRadians(180.0), 0.0, 0.0, tolerance, minEdgeLength, maxEdgeLength, true);
                curve.TryGetPolyline(out polyline);
                if (curve.IsClosed && !polyline.IsClosed)
                {
                    polyline.Add(polyline[0]);
                }
            }
            // SimplifyPolyline edits and returns the same Polyline object it is given. polyline is
            // therefore already simplified and re-closed when it is returned.
            Polyline reducedPolyline = SimplifyPolyline(polyline, collinearTolerance);
            return polyline;
        }

        /// <summary>
        /// Always re-samples, even when the curve already is a polyline, using a 1 degree angle
        /// limit. The result is not reduced or simplified.
        /// </summary>
        static internal Polyline ToPolyline(Curve curve, int segmentCount)
        {
            if (curve == null) { return null; }
            curve = curve.ToPolyline(segmentCount, segmentCount, RhinoMath.ToRadians(1), 0.1, 0.1, 0, 0.1, 0, true);
            Polyline polyline;
            curve.TryGetPolyline(out polyline);
            if (curve.IsClosed && ! polyline.IsClosed)
            {
                polyline.Add(polyline[0]);
            }
            return polyline;
        }

        /// <summary>
        /// offsetDistance is passed to ToPolyline in the maxEdgeLength slot. When offsetDistance is
        /// 0, ZeroTolerance or less, the sampled and simplified polyline is returned with no offset
        /// applied.
        /// </summary>
        static internal Polyline OffsetToPolyline(Curve curve, double minEdgeLength, double collinearTolerance, double tolerance = 0.00001, double offsetDistance = 0.0)
        {
            Polyline reducedPolyline = ToPolyline(curve, 10, offsetDistance, minEdgeLength, collinearTolerance, tolerance);
            if (offsetDistance > ZeroTolerance)
            {
                // Offsets by +offsetDistance and then by -offsetDistance, so the two passes cancel
                // in size while changing the shape. The second pass uses a fixed 0.01 tolerance
                // instead of collinearTolerance.
                Curve offsetCurve = Offset(reducedPolyline, offsetDistance, Plane.WorldXY, collinearTolerance, true, true);
                offsetCurve = Offset(offsetCurve, -offsetDistance, Plane.WorldXY, 0.01, true, true);
                // A null second offset falls back to the unoffset polyline, so the caller always
                // gets a polyline for a non-null curve.
                if (offsetCurve == null)
                {
                    return reducedPolyline;
                }
                return ToPolyline(offsetCurve, 10, offsetDistance, minEdgeLength, collinearTolerance, tolerance);
            }
            return reducedPolyline;
        }


        /// <summary>
        /// Works on a copy, _polyline, so polyline and curve are replaced only when exactly one
        /// joined curve comes out at the end; every false return leaves both unchanged. Neighbour
        /// indices wrap modulo Count, so index 0 uses the last point as its previous vertex.
        /// </summary>
        private static bool TryFilletCorner(double distance, ref Curve curve, ref Polyline polyline, int index)

        {
            // 获取该点前后两线段的长度
            Polyline _polyline = new Polyline(polyline);

            int count = _polyline.Count;
            // vector0 points from the corner to the previous vertex and vector1 to the next one.
            // Only X and Y are used, so the corner is handled in the plan plane.
            Vector2d vector0 = new Vector2d(_polyline[(index - 1 + _polyline.Count) % _polyline.Count].X - _polyline[index].X, _polyline[(index - 1 + _polyline.Count) % _polyline.Count].Y - _polyline[index].Y);
            Vector2d vector1 = new Vector2d(_polyline[(index + 1) % _polyline.Count].X - _polyline[index].X, _polyline[(index + 1) % _polyline.Count].Y - _polyline[index].Y);
            double length0 = vector0.Length;
            double length1 = vector1.Length;
            vector0.Unitize();
            vector1.Unitize();
            // Sum of the two unit edge vectors, which points along the bisector of the corner
            // angle.
            Vector2d bisector = new Vector2d(vector0.X + vector1.X, vector0.Y + vector1.Y);
            // 判断偏移距离是否太大，限制为大于线段长度的一半
            double cutDistance = distance / (2.0 * AbsoluteSineBetween(vector0, bisector));
            // With a sine of 0.707 (a 90 degree corner, bisector 45 degrees from each edge) and
            // distance 10, cutDistance = 10 / 1.414 ≈ 7.07. The corner is cut only if 7.07 is at
            // least half the shorter adjacent edge, so an edge of 14.14 or more returns false.
            double minLength = Math.Min(length0, length1);
            if (cutDistance >= minLength / 2.0)
            {
                // 偏移
                Point3d intersectionPoint0 = Point3d.Unset;
                Point3d intersectionPoint1 = Point3d.Unset;
                Vector3d _lineVec;
                Vector3d _offsetVec1;

                // The cut runs past the whole previous edge, so the line to intersect is taken one
                // edge further back, pointing from vertex index-1 toward index-2.
                if (cutDistance > length0)//新点大于前段线段长
                {
                    _lineVec = _polyline[(index - 2 + _polyline.Count) % _polyline.Count] - _polyline[(index - 1 + _polyline.Count) % _polyline.Count];
                    if (cutDistance > length1)//新点大于后段线段长
                    {
                        // The cut also overruns the next edge, so the direction from vertex
                        // index+1 toward index+2 is used on that side too.
                        _offsetVec1 = _polyline[(index + 2) % _polyline.Count] - _polyline[(index + 1) % _polyline.Count];
                        Point2d _position = Point2d.Unset;
                        // TryIntersectLineRay writes its hit into _position. When it fails, both
                        // cut points stay Unset and the method ends by returning false.
                        if (TryIntersectLineRay(new Point2d(_polyline[(index - 1 + _polyline.Count) % _polyline.Count]), new Vector2d(_lineVec.X, _lineVec.Y), new Point2d(_polyline[(index + 1) % _polyline.Count]), new Vector2d(_offsetVec1.X, _offsetVec1.Y), ref _position))
                        {
                            _lineVec.Unitize();
                            _offsetVec1.Unitize();
                            // The two new points sit distance away from the intersection along
                            // each unitized direction.
                            intersectionPoint0 = new Point3d(_position.X, _position.Y, 0.0) + distance * _lineVec;
                            intersectionPoint1 = new Point3d(_position.X, _position.Y, 0.0) + distance * _offsetVec1;
                            Polyline _pointList = new Polyline();
                            // At index 0 the wrapped neighbours lie at both ends of the list, so
                            // the cut points are placed first and last. The points between are
                            // copied from index 2 up to count-2.
                            if (index == 0)//第一点 把前面的挪到后面
                            {
                                _pointList.Add(intersectionPoint1);
                                for (int i = 2; i < count - 1; i++)
                                {
                                    _pointList.Add(_polyline[i]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _polyline = new Polyline(_pointList);
                            }
                            else if (index == count - 1)//最后一点 把后面的挪到前面
                            {
                                // The corner is at the end of the list, so copying starts at 1 and
                                // the cut points are added after the points before the corner.
                                for (int j = 1; j < index - 1; j++)
                                {
                                    _pointList.Add(_polyline[j]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _pointList.Add(intersectionPoint1);
                                for (int k = index + 2; k < count; k++)
                                {
                                    _pointList.Add(_polyline[k]);
                                }
                                _polyline = new Polyline(_pointList);
                            }
                            else//中间点 把后面的挪到前面
                            {
                                // Interior corner: points before index-1 are kept, vertices
                                // index-1 to index+1 are replaced by the two cut points, and the
                                // rest follows from index+2.
                                for (int j = 0; j < index - 1; j++)
                                {
                                    _pointList.Add(_polyline[j]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _pointList.Add(intersectionPoint1);
                                for (int k = index + 2; k < count; k++)
                                {
                                    _pointList.Add(_polyline[k]);
                                }
                                _polyline = new Polyline(_pointList);
                            }
                        }
                    }
                    else
                    {
                        // The next edge is long enough, so the cut on that side stays along
                        // vector1 and only the previous side uses the edge further back.
                        _offsetVec1 = new Vector3d(vector1.X, vector1.Y, 0.0);
                        Point2d _position = Point2d.Unset;
                        if (TryIntersectLineRay(new Point2d(_polyline[(index - 1 + _polyline.Count) % _polyline.Count]), new Vector2d(_lineVec.X, _lineVec.Y), new Point2d(_polyline[(index + 1) % _polyline.Count]), new Vector2d(_offsetVec1.X, _offsetVec1.Y), ref _position))
                        {
                            _lineVec.Unitize();
                            _offsetVec1.Unitize();
                            intersectionPoint0 = new Point3d(_position.X, _position.Y, 0.0) + distance * _lineVec;
                            intersectionPoint1 = new Point3d(_position.X, _position.Y, 0.0) + distance * _offsetVec1;
                            Polyline _pointList = new Polyline();
                            if (index == 0)
                            {
                                _pointList.Add(intersectionPoint1);
                                for (int i = 1; i < count - 1; i++)//把前面的挪到后面
                                {
                                    _pointList.Add(_polyline[i]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _polyline = new Polyline(_pointList);
                            }
                            else if (index == count - 1)//把后面的挪到前面
                            {
                                for (int j = 0; j < index - 1; j++)
                                {
                                    _pointList.Add(_polyline[j]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _pointList.Add(intersectionPoint1);
                                // Only the previous neighbour is dropped here, so copying resumes
                                // at index+1 instead of index+2.
                                for (int k = index + 1; k < count; k++)
                                {
                                    _pointList.Add(_polyline[k]);
                                }
                                _polyline = new Polyline(_pointList);
                            }
                            else//把后面的挪到前面
                            {
                                for (int j = 0; j < index - 1; j++)
                                {
                                    _pointList.Add(_polyline[j]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _pointList.Add(intersectionPoint1);
                                for (int k = index + 1; k < count; k++)
                                {
                                    _pointList.Add(_polyline[k]);
                                }
                                _polyline = new Polyline(_pointList);
                            }
                        }
                    }
                }
                else//新点小于前段线段长
                {
                    // Mirror case: the previous edge is long enough, so that side stays along
                    // vector0 and the next side looks one edge ahead.
                    _lineVec = new Vector3d(vector0.X, vector0.Y, 0.0);
                    if (cutDistance > length1)//新点大于后段线段长
                    {
                        _offsetVec1 = _polyline[(index + 2) % _polyline.Count] - _polyline[(index + 1) % _polyline.Count];
                        Point2d _position = Point2d.Unset;
                        if (TryIntersectLineRay(new Point2d(_polyline[(index - 1 + _polyline.Count) % _polyline.Count]), new Vector2d(_lineVec.X, _lineVec.Y), new Point2d(_polyline[(index + 1) % _polyline.Count]), new Vector2d(_offsetVec1.X, _offsetVec1.Y), ref _position))
                        {
                            _lineVec.Unitize();
                            _offsetVec1.Unitize();
                            // _lineVec points from the corner toward the previous vertex, so the
                            // point is moved against it.
                            intersectionPoint0 = new Point3d(_position.X, _position.Y, 0.0) + distance * -_lineVec;
                            intersectionPoint1 = new Point3d(_position.X, _position.Y, 0.0) + distance * _offsetVec1;
                            Polyline _pointList = new Polyline();
                            if (index == 0)
                            {
                                _pointList.Add(intersectionPoint1);
                                for (int i = 2; i < count; i++)
                                {
                                    _pointList.Add(_polyline[i]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _polyline = new Polyline(_pointList);
                            }
                            else if (index == count - 1)
                            {
                                for (int j = 1; j < index; j++)
                                {
                                    _pointList.Add(_polyline[j]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _pointList.Add(intersectionPoint1);
                                for (int k = index + 2; k < count; k++)
                                {
                                    _pointList.Add(_polyline[k]);
                                }
                                _polyline = new Polyline(_pointList);
                            }
                            else
                            {
                                for (int j = 0; j < index; j++)
                                {
                                    _pointList.Add(_polyline[j]);
                                }
                                _pointList.Add(intersectionPoint0);
                                _pointList.Add(intersectionPoint1);
                                for (int k = index + 2; k < count; k++)
                                {
                                    _pointList.Add(_polyline[k]);
                                }
                                _polyline = new Polyline(_pointList);
                            }
                        }
                    }
                    else
                    {
                        // Both edges are long enough, so the corner is simply replaced by two
                        // points, each cutDistance from it along its own edge. With cutDistance
                        // 7.07 on edges of 20, both points land 7.07 from the corner.
                        _offsetVec1 = new Vector3d(vector1.X, vector1.Y, 0.0);
                        intersectionPoint0 = _polyline[index] + cutDistance * _lineVec;
                        intersectionPoint1 = _polyline[index] + cutDistance * _offsetVec1;
                        Polyline _pointList = new Polyline();
                        // At index 0 the point on the next edge goes first and the point on the
                        // previous edge goes last. For any other index, including the last point,
                        // the two points take the corner's place in order.
                        if (index == 0)
                        {
                            _pointList.Add(intersectionPoint1);
                            for (int i = 1; i < count; i++)
                            {
                                _pointList.Add(_polyline[i]);
                            }
                            _pointList.Add(intersectionPoint0);
                            _polyline = new Polyline(_pointList);
                        }
                        else
                        {
                            for (int j = 0; j < index; j++)
                            {
                                _pointList.Add(_polyline[j]);
                            }
                            _pointList.Add(intersectionPoint0);
                            _pointList.Add(intersectionPoint1);
                            for (int k = index + 1; k < count; k++)
                            {
                                _pointList.Add(_polyline[k]);
                            }
                            _polyline = new Polyline(_pointList);
                        }
                    }
                }
                //拼接曲线
                if (intersectionPoint0 != Point3d.Unset || intersectionPoint1 != Point3d.Unset)
                {

                    // The curve is rebuilt from the cut points and directions; anything other than
                    // a single joined curve counts as failure.
                    Curve[] joinedCurves = Curve.JoinCurves(SplitAndBridge(intersectionPoint0, intersectionPoint1, -_lineVec, _offsetVec1, curve));
                    if (joinedCurves.Length != 1)
                    {
                        return false;
                    }
                    polyline = new Polyline(_polyline);     //_polyline数据给polyline
                    curve = joinedCurves[0];
                    return true;
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// Duplicates the curve so the caller's curve is not touched, samples it with the default
        /// settings, and wraps the simplified result in a PolylineCurve.
        /// </summary>
        static private Curve SimplifyCurve(Curve curve, double tolerance)
        {
            return new PolylineCurve(SimplifyPolyline(ToPolyline(curve.DuplicateCurve()), tolerance));
        }

        /// <summary>
        /// Needs at least one point, because First and Last are read before any count check. Works
        /// in place on the polyline it is given.
        /// </summary>
        static private Polyline SimplifyPolyline(Polyline polyline, double tolerance)
        {
            // Drops the closing point for now so the start vertex can be tested against its real
            // neighbour, the old second-to-last point.
            if ((polyline.First - polyline.Last).Length < ZeroTolerance)
            {
                polyline.RemoveAt(polyline.Count - 1);
            }

            // Removes the start vertex while it lies in line with the last point and the second
            // point. The test is 1 - |cos| < tolerance, so both straight runs and fold-backs are
            // caught; tolerance 0.001 allows about 2.56 degrees off straight.
            while (polyline.Count > 1)
            {
                Vector3d v1 = polyline[polyline.Count - 1] - polyline[0];
                v1.Unitize();
                Vector3d v2 = polyline[1] - polyline[0];
                v2.Unitize();
                if (1.0 - Math.Abs(v1 * v2) < tolerance)
                {
                    polyline.RemoveAt(0);
                    continue;
                }
                break;
            }
            // i-- keeps the same index after a removal, so the new neighbour there is tested
            // against its new neighbours too.
            for (int i = 1; i < polyline.Count - 1; i++)
            {
                Vector3d v2 = polyline[i - 1] - polyline[i];
                v2.Unitize();
                Vector3d v3 = polyline[i + 1] - polyline[i];
                v3.Unitize();
                if (1.0 - Math.Abs(v2 * v3) < tolerance)
                {
                    polyline.RemoveAt(i);
                    i--;
                }
            }
            //add the first point to the end to make it closed polyline
            polyline.Add(polyline.First);
            return polyline;
        }
    }
}
