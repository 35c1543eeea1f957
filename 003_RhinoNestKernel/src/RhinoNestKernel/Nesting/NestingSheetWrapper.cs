/*
 * Holds a sheet's identifier, count and maximum and minimum X and Y values as settable properties,
 * with no check tying the minimums to the maximums.
 */
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Kernel.Sheet;

namespace RhinoNestKernel.Nesting
{
    public struct NestingSheetWrapper
    {
        public int Id { get; set; }
        public int Count { get; set; }
        public double PointMaxX { get; set; }
        public double PointMaxY { get; set; }
        public double PointMinX { get; set; }
        public double PointMinY { get; set; }
    }
}
