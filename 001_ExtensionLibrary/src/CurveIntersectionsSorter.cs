/*
 * Merges curves that cross each other into single curves. The constructor stores the input list,
 * and SortAndJoinCurves fills Result, which stays null until that call. Copies of the input go on
 * a stack. The top curve is tested against each remaining curve and replaced by their boolean
 * union whenever the union yields one curve. A curve that absorbed others goes back on the stack
 * for another pass; a curve that joined nothing is final.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry.Intersect;
using Rhino.Geometry;

namespace Extension_Library
{
    class CurveIntersectionsSorter
    {
        private List<Curve> _input;
        private List<Curve> _result;

        internal List<Curve> Result
        {
            get { return _result; }
        }

        /// <summary>
        /// The list is stored by reference; the curves themselves are copied only when
        /// SortAndJoinCurves runs.
        /// </summary>
        internal CurveIntersectionsSorter(List<Curve> curves)
        {
            _input = curves;
        }

        internal void SortAndJoinCurves()
        {
            _result = new List<Curve>();
            Stack<Curve> InputStack = new Stack<Curve>(_input.Count);
            foreach (var item in _input)
            {
                // Duplicating keeps the boolean unions from touching the caller's curves.
                InputStack.Push(item.DuplicateCurve());
            }

            while (InputStack.Count > 0)
            {
                Curve checkCurve = InputStack.Pop();

                Stack<Curve> tmpStack = new Stack<Curve>(InputStack.Count);

                bool intersectFound = false;

                // Later curves are tested against checkCurve as it grows, so one pass can absorb a
                // chain of overlapping curves.
                while (InputStack.Count > 0)
                {
                    Curve t = InputStack.Pop(); 

                    // A union is tried only when there are at least two intersection events, at
                    // tolerance 0.001; a single touch point is not merged.
                    if (Intersection.CurveCurve(checkCurve, t, 0.001, 0.001).Count > 1)
                    {
                        var res = Curve.CreateBooleanUnion(new Curve[] { checkCurve, t });

                        if (res != null && res.Length == 1)
                        {
                            checkCurve = res[0];
                            intersectFound = true;
                        }
                        else tmpStack.Push(t);
                    } else
                    {
                        tmpStack.Push(t);
                    }  
                }

                if (!intersectFound)
                {
                    _result.Add(checkCurve);
                }
                else
                {
                    // The merged curve is pushed back so it meets the remaining curves again. Each
                    // pass either consumes a merged curve or finalises one, so the stack shrinks
                    // and the loop ends.
                    tmpStack.Push(checkCurve);
                }

                InputStack = tmpStack;
            }

        }
    }
}
