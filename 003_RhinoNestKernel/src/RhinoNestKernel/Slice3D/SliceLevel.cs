using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace RhinoNestKernel.Slice3D {
  /// <summary>
  /// A section or a slice of the curves that intersect the slice area.
  /// </summary>
  public class SliceLevel {
    /// <summary>
    /// Represents a division of parts from the intersected area.
    /// </summary>
    public Slice[] Slices;
    public SliceLevel() {

    }
    public class Slice {
      /// <summary>
      /// Contains the geometry created for this slice.
      /// </summary>
      public GeometryBase SliceGeometry;
      internal Curve Curve;
      internal List<Curve> Curves;
      /// <summary>
      /// Keeps the caller's curve without copying and leaves the geometry unset.
      /// </summary>
      internal Slice(Curve c) {
        this.Curve = c;
        this.Curves = null;
      }
      /// <summary>
      /// Copies both inputs, so later edits to the caller's curve or solid do not reach this slice.
      /// </summary>
      internal Slice(Curve c, GeometryBase solid) {
        this.SliceGeometry = solid.Duplicate();
        this.Curve = c.DuplicateCurve();
        this.Curves = null;
      }
      /// <summary>
      /// Shares the same curve, list and geometry objects as the source slice instead of copying
      /// them.
      /// </summary>
      internal Slice(Slice s) {
        this.SliceGeometry = s.SliceGeometry;
        this.Curve = s.Curve;
        this.Curves = s.Curves;
      }
    }
  }
}
