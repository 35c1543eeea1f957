/*
 * Cuts a curve into short pieces around chosen split parameters and into the gaps between those
 * pieces. Callers add split parameters, call ComputeIntervals, and then call GetIntervalCurves or
 * GetComplementCurves. Both of those read the sorted intervals that ComputeIntervals builds, so it
 * must run first.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace Geometry
{
    class CurveSegmenter
    {
        /// <summary>
        /// Normalized (before, after) parameter pairs, one for each split that moved the seam. This
        /// stays null until ComputeIntervals runs.
        /// </summary>
        List<Tuple<double, double>> intervals;
        List<double> splitParameters;
        NurbsCurve curve;
        public CurveSegmenter(Curve sourceCurve)
        {
            curve = sourceCurve.ToNurbsCurve();
            double startParameter;
            curve.ClosestPoint(curve.PointAtStart, out startParameter);
            splitParameters = new List<double>();
        }
        public void AddSplitParameter(double parameter)
        {
            splitParameters.Add(parameter);
        }
        public List<Curve> GetComplementCurves()
        {
            List<Curve> curves = new List<Curve>();
            for (int i = 0; i < intervals.Count; i++)
            {
                double start, end;
                // The last gap wraps around. It runs from the end of the last interval back to the
                // start of the first, so Trim gets the later parameter first. With a single
                // interval, this gap is the rest of the curve.
                if (i == intervals.Count - 1)
                {
                    start = curve.Domain.ParameterAt(intervals[0].Item1);
                    end = curve.Domain.ParameterAt(intervals[i].Item2);
                    if (end > curve.Domain.T0 && start < curve.Domain.T1)
                    {
                        curves.Add(curve.Trim(end, start));
                    }
                }
                else
                {
                    double next = curve.Domain.ParameterAt(intervals[i + 1].Item1);
                    double current = curve.Domain.ParameterAt(intervals[i].Item2);
                    if (next > current)
                    {
                        // A gap is kept only when it is non-empty and lies strictly inside the
                        // domain.
                        if (current > curve.Domain.T0 && next < curve.Domain.T1)
                        {
                            curves.Add(curve.Trim(current, next));
                        }
                    }
                }
            }
            return curves;
        }
        public void ComputeIntervals(float length)
        {
            double distance = length;
            if (curve != null)
            {
                intervals = new List<Tuple<double, double>>();
                Curve working = curve.DuplicateCurve();
                foreach (double parameter in splitParameters)
                {
                    // ChangeClosedCurveSeam fails on open curves, so no interval is added for that
                    // split.
                    if (working.ChangeClosedCurveSeam(parameter))
                    {
                        double before, after;
                        // With the seam moved to the split, a curve of length 10 and a length of 2
                        // give points at lengths 8 and 2. Those are 2 units before and 2 units
                        // after the split.
                        Point3d beforePoint = working.PointAtLength(working.GetLength() - distance);
                        Point3d afterPoint = working.PointAtLength(distance);
                        bool foundBefore = curve.ClosestPoint(beforePoint, out before);
                        bool foundAfter = curve.ClosestPoint(afterPoint, out after);
                        intervals.Add(new Tuple<double, double>(curve.Domain.NormalizedParameterAt(before), curve.Domain.NormalizedParameterAt(after)));
                    }
                }
            }
            // Tuples sort by start and then by end. The gap logic needs this order.
            intervals.Sort();
        }
        public List<Curve> GetIntervalCurves()
        {
            List<Curve> curves = new List<Curve>();
            foreach (Tuple<double, double> interval in intervals)
            {
                double start, end;
                start = curve.Domain.ParameterAt(interval.Item1);
                end = curve.Domain.ParameterAt(interval.Item2);
                if (start > curve.Domain.T0 && end < curve.Domain.T1)
                {
                    curves.Add(curve.Trim(start, end));
                }
            }
            return curves;
        }
    }
}
