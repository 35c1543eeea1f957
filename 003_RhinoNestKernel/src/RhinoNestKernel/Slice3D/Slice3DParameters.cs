using Rhino;
using Rhino.Geometry;
using Rhino.Display;

namespace RhinoNestKernel.Slice3D {
  /// <summary>
  /// Input parameters for the slice process.
  /// </summary>
  public class Slice3DParameters {
    /// <summary>
    /// Gets an instance with preset standard values.
    /// </summary>
    public static Slice3DParameters Default {
      // Each read builds a new instance, so callers can change the returned defaults without
      // affecting later reads.
      get {
        return new Slice3DParameters() {
          Thickness = 0,
          Divisions = 20,
          Distance = 2.5,
          CreateSolid = true,
          CloseOpenCurves = true,
          m_direction = Vector3d.ZAxis
        };
      }
    }
    /// <summary>
    /// Set directly by Default so the Z axis skips the unitize step; any other value must go
    /// through Direction.
    /// </summary>
    private Vector3d m_direction;
    private bool m_closeOpenCurves;
    private bool m_createSolid;
    private double m_distance;
    private int m_divisions;
    private double m_thickness;
    /// <summary>
    /// A plain constructor leaves every field zero, including a zero direction; use Default for
    /// usable values.
    /// </summary>
    public Slice3DParameters() : base() {
    }
    /// <summary>
    /// Determines whether the slice process should close curve loops so that
    /// all curves form a fully closed silhouette. This may involve adding additional lines.
    /// </summary>
    public bool CloseOpenCurves {
      get { return m_closeOpenCurves; }
      set { m_closeOpenCurves = value; }
    }
    /// <summary>
    /// Determines whether the slice process attempts to create a solid out
    /// of the created curves in the slice result.
    /// </summary>
    public bool CreateSolid {
      get { return m_createSolid; }
      set { m_createSolid = value; }
    }
    /// <summary>
    /// Gets the view direction in which to slice.
    /// </summary>
    public Vector3d Direction {
      get { return m_direction; }
      // The stored vector is always unit length when set here, e.g. (0,0,5) becomes (0,0,1); a
      // zero vector cannot be unitized and is kept as given.
      set {
        m_direction = value;
        m_direction.Unitize();
      }
    }
    /// <summary>
    /// Gets the distance between grid (<see cref="SliceLevel"/>) lines
    /// </summary>
    public double Distance {
      get { return m_distance; }
      set { m_distance = value; }
    }
    /// <summary>
    /// Gets the number of divisions in which the grid is divided.
    /// </summary>
    public int Divisions {
      get { return m_divisions; }
      set { m_divisions = value; }
    }
    /// <summary>
    /// Gets the thickness of the <see cref="SliceLevel"/> that each curve is beeing sliced into.
    /// </summary>
    public double Thickness {
      get { return m_thickness; }
      set { m_thickness = value; }
    }
  }
}
