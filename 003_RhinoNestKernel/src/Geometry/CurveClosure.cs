using System;
using System.Linq;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Runtime;

namespace Geometry {
    internal static class CurveClosure {
        internal static bool TryCloseCurve(ref Curve curve, double tolerance) {
            // null check
            if (curve == null || !curve.IsValid) { return false; }
            // already a closed curve.
            if (curve.IsClosed) { return true; }
            // too far to be merged closed, return false
            if ( curve.PointAtEnd.DistanceTo( curve.PointAtStart) > tolerance ) { return false; }
            // join the current curve with a closing line
            var lc = new LineCurve( curve.PointAtStart, curve.PointAtEnd);
            if ( !lc.IsValid ) { return false; }
            // If the join does not produce exactly one curve, the ref argument keeps its original
            // value.
            Curve[] curves = Curve.JoinCurves( new Curve[]{curve, lc} );
            if ( curves == null || curves.Count() != 1 ) { return false; }
            curve = curves[0];
            return true;
        }
    }
}
