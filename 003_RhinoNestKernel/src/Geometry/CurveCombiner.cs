using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Runtime;

namespace Geometry {
    /// <summary>
    /// Helpers for combining curves
    /// </summary>
    internal class CurveCombiner {
        /// <summary>
        /// differing ways Curves can be combined after the union
        /// </summary>
        internal enum CombineMode {
            /// <summary>
            /// Union, then order the curves by nesting
            /// </summary>
            Simple = 0,
            /// <summary>
            /// Union, then flatten the nested curves
            /// </summary>
            Grouped = 1,
            /// <summary>
            /// Union only
            /// </summary>
            Union = 2
        }
        internal List<Curve> ResultCurves {
            get { return _booleanedCurves; }
        }
        /// <summary>
        /// Resulting output curves
        /// </summary>
        private List<Curve> _booleanedCurves;
        /// <summary>
        /// Input curves to be combined.
        /// </summary>
        private List<Curve> _curves;

        /// <summary>
        /// Create new CurveCombiner object from input Curves
        /// </summary>
        /// <param name="inCurves"></param>
        internal CurveCombiner(IEnumerable<Curve> inCurves) {
            _curves = new List<Curve>( inCurves );
        }

        /// <summary>
        /// Combines a list of curves by subtracting intersecting curves from each other,
        /// then joins and closes the resulting curves.
        /// </summary>
        internal void CombineByDifference() {
            // holder for new curves
            _booleanedCurves = new List<Curve> ();
            // Null inputs are dropped. Every stored curve is a new object, either simplified or
            // duplicated, so the caller's curves are never modified.
            Stack<Curve> curveStack = new Stack<Curve> (_curves.Count);
            foreach ( Curve crv in _curves ) {
                if ( crv != null ) {
                    // attempt to simplify by exploding non-linear segments
                    Curve newCrv = crv.Simplify (
                                                 CurveSimplifyOptions.All,
                                                 0.001,
                                                 0.001);
                    // check for simplification, otherwise duplicate
                    if ( newCrv != null ) {
                        curveStack.Push (newCrv);
                    }
                    else {
                        curveStack.Push (crv.DuplicateCurve ());
                    }
                }
            }
            // Each popped curve is tested against all the rest. If it changes, it is pushed back
            // and tested again, and only a curve that meets nothing else is output.
            while (curveStack.Count > 0) {
                // now for the good part: the curve difference
                Curve current = curveStack.Pop ();
                Stack<Curve> temp = new Stack<Curve> (curveStack.Count);
                bool currentChanged = false;
                while (curveStack.Count > 0) {
                    Curve next = curveStack.Pop ();
                    // More than one intersection event is needed, so curves that only touch at a
                    // single point are left separate.
                    if ((Intersection.CurveCurve (current, next, 0.001, 0.001)).Count > 1 ) {
                        Curve[] differenceCurves = Curve.CreateBooleanDifference (current, next);
                        // Only the first result of the difference is kept. Even if the difference
                        // returns nothing, next is still consumed and dropped.
                        if ( differenceCurves.Length > 0 ) { current = differenceCurves[0]; }
                        currentChanged = true;
                    }
                    else {
                        temp.Push (next);
                    }
                }
                // we popped one off
                if ( !currentChanged ) {
                    _booleanedCurves.Add (current);
                }
                else {
                    // put the changed curve back in the original list
                    temp.Push (current);
                }
                // put everything back into the list to be tested again
                curveStack = temp;
            }
            // Joining uses a looser tolerance (0.01) than intersection (0.001). If the join fails,
            // the unjoined list is kept.
            Curve[] joinedCurves = Curve.JoinCurves (_booleanedCurves, .01);
            if (joinedCurves.Length > 0) {
                _booleanedCurves = new List<Curve> (joinedCurves);
            }
            MergeLinearDuplicates (ref _booleanedCurves);
            _booleanedCurves = Close (_booleanedCurves);
        }

        /// <summary>
        /// Combine a list of curves by booleaning everything together
        /// </summary>
        /// <param name="opt">Option for how the united curves are ordered</param>
        internal void CombineCurves(CombineMode opt = CombineMode.Union) {
            _booleanedCurves = new List<Curve>( );
            Stack<Curve> curveStack = new Stack<Curve> (_curves.Count);
            foreach ( Curve crv in _curves ) {
                if ( crv != null ) {
                    // attempt to simplify by exploding non-linear segments
                    Curve newCrv = crv.Simplify (
                                                 CurveSimplifyOptions.All,
                                                 0.001,
                                                 0.001);
                    // check for simplification, otherwise duplicate
                    if ( newCrv != null ) {
                        curveStack.Push (newCrv);
                    }
                    else {
                        curveStack.Push (crv.DuplicateCurve ());
                    }
                }
            }
            while (curveStack.Count > 0) {
                // now for the good part: the curve union
                Curve current = curveStack.Pop ();
                Stack<Curve> temp = new Stack<Curve> (curveStack.Count);
                bool currentChanged = false;
                while (curveStack.Count > 0) {
                    Curve next = curveStack.Pop ();
                    // Curves that touch at just one point are not merged.
                    if ((Intersection.CurveCurve (current, next, 0.001, 0.001)).Count > 1) {
                        Curve[] unionCurves = Curve.CreateBooleanUnion (new[] { current, next });
                        if (unionCurves.Length > 0) {
                            // The first curve of the union is kept as current, and any further
                            // pieces are put back to be tested again.
                            current = unionCurves[0];
                            for (int k = 1; k < unionCurves.Length; k++) {
                                temp.Push (unionCurves[k]);
                            }
                            currentChanged = true;
                        }
                        else {
                            temp.Push (next);
                        }
                    }
                    else {
                        temp.Push (next);
                    }
                }
                // we popped one off
                if ( !currentChanged ) {
                    _booleanedCurves.Add (current);
                }
                else {
                    // put the new bigger curve back in the original list
                    temp.Push (current);
                }
                // put everything back into the list to be tested again
                curveStack = temp;
            }
            Curve[] joinedCurves = Curve.JoinCurves (_booleanedCurves, .01);
            if ( joinedCurves.Length > 0 ) {
                _booleanedCurves = new List<Curve> (joinedCurves);
            }
            MergeLinearDuplicates (ref _booleanedCurves);
            _booleanedCurves = Close( _booleanedCurves );
            if (opt == CombineMode.Simple) {
                if ( _booleanedCurves.Count > 1 ) {
                    // In Simple mode the curves are replaced by each node's curve, in the order
                    // the nodes come back from GroupCurves.
                    List<CurveGrouper.CurveNode> nodes = CurveGrouper.GroupCurves (_booleanedCurves, false);
                    _booleanedCurves = new List<Curve> ();
                    foreach ( CurveGrouper.CurveNode node in nodes ) {
                        CurveGrouper.CurveNode nodeOutput = node;
                        _booleanedCurves.Add( nodeOutput.Curve);
                    }
                }
            }
            if (opt == CombineMode.Grouped && _booleanedCurves.Count > 1 ) {
                List<CurveGrouper.CurveNode> nodes = CurveGrouper.GroupCurves (_booleanedCurves, false);
                _booleanedCurves = CurveGrouper.FlattenCurves (nodes);
            }
        }
        /// <summary>
        /// Close all curves
        /// </summary>
        /// <param name="inputCurves">List of curves to close</param>
        /// <returns>List of closed curves</returns>
        private List<Curve> Close (List<Curve> inputCurves) {
            List<Curve> modifiedCurves = new List<Curve>( );
            foreach ( Curve crv in inputCurves) {
                // MakeClosed changes the curve in place, so the returned input list carries the
                // result.
                if (!crv.IsClosed) {
                    if ( crv.IsClosable( .01 ) ) {
                        bool closed = crv.MakeClosed (.01);
                    }
                }
                else {
                    // does the curve self-intersect?                  
                    CurveIntersections ints = Intersection.CurveSelf (crv, 0.001);
                    if (ints.Count > 0 ) {
                        foreach ( IntersectionEvent inter in ints ) {
                            if ( inter.IsPoint ) {
                                if ( crv.IsPolyline()) {
                                    crv.TryGetPolyline (out Polyline poly);
                                    bool removed = poly.Remove (inter.PointA);
                                    modifiedCurves.Add (poly.ToNurbsCurve ());
                                }
                            }
                        }
                    }
                    else {
                        modifiedCurves.Add (crv);
                    }
                }
            }
            // The input list is returned, so modifiedCurves has no effect on the output.
            return inputCurves;
        }
        /// <summary>
        /// Within a single pass, a later curve is removed when its only intersection event with an
        /// earlier curve is an overlap.
        /// </summary>
        private void MergeLinearDuplicates (ref List<Curve> curves) {
            int count = 0;
            while (count < curves.Count) {
                Curve curve = curves[count];
                for (int j = count + 1; j < curves.Count; j++) {
                    Curve other = curves[j];
                    CurveIntersections ints = Intersection.CurveCurve (curve, other, 0.001, 0.001);
                    if ( ints.Count == 1 ) {
                        if ( ints[0].IsOverlap) {
                            curves.RemoveAt (j);
                            j--;
                        }
                    }
                }
                count++;
            }
        }
    }
}
