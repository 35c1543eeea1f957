/*
 * Splits each target curve at every point where it crosses any cutting curve, and returns the
 * pieces in two forms. Intersections must run first: it builds one CurveSegmenter per target
 * curve, in input order, and feeds it the parameter of each crossing. SetLenghtPoints then has
 * every segmenter compute intervals from a length. GetInternalTrims and GetTrims collect, per
 * curve and in that same order, either the interval curves or their complements.
 */
using System.Collections.Generic;
using Rhino.Geometry.Intersect;
using Rhino.Geometry;
using Geometry;


namespace RhinoNestKernel.TabsByCurves
{
    public class TabsByCurves
    {
        private List<Curve> _cuts;

        private List<Curve> _cuteds;

        private List<CurveSegmenter> _segmentedTrimCurves;

        public TabsByCurves()
        {

        }


        public List<List<Curve>> GetInternalTrims()
        {
            List<List<Curve>> trims = new List<List<Curve>>();

            foreach (CurveSegmenter segmentTrimCurves in _segmentedTrimCurves)
            {
                trims.Add(segmentTrimCurves.GetIntervalCurves());
            }

            return trims;
        }

        public List<List<Curve>> GetTrims()
        {
            List<List<Curve>> trims = new List<List<Curve>>();

            foreach (CurveSegmenter segmentTrimCurves in _segmentedTrimCurves)
            {
                trims.Add(segmentTrimCurves.GetComplementCurves());
            }

            return trims;
        }

        public void Intersections(List<Curve> cuteds, List<Curve> cuts)
        {
            _cuts = cuts;
            _cuteds = cuteds;

            _segmentedTrimCurves = new List<CurveSegmenter>();

            int segmenNumber = 0;

            foreach (var cuted in _cuteds)
            {
                _segmentedTrimCurves.Add(new CurveSegmenter(cuted));
                segmenNumber++;

                foreach (var cut in _cuts)
                {
                    // Both tolerances are 0.001; ParameterA is used because cuted is passed first,
                    // so each parameter lies on the curve being segmented.
                    CurveIntersections intersections = Intersection.CurveCurve(cuted, cut,
                        0.001, 0.001);
                    if (intersections != null)
                    {
                        foreach (var iEvent in intersections)
                        {
                            _segmentedTrimCurves[segmenNumber - 1].AddSplitParameter(iEvent.ParameterA);
                        }
                    }
                }
            }
        }

        public void SetLenghtPoints(float lenght)
        {
            foreach (var segmentedTrimCurve in _segmentedTrimCurves)
            {
                segmentedTrimCurve.ComputeIntervals(lenght);
            }

        }
    }
}
