/*
 * Enumerations describing which kind of geometry a selection accepts and, for curves, which
 * open/closed and planar combination. Any is 0 in both enums, so it is the default.
 */
namespace RhinoNest.UI.SelectGeometry
{
    #region using


    using DevComponents.DotNetBar;

    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;

    using RhinoKernel.NestingInput;
    #endregion

    #region enum

    public enum GeometryType
    {
        Any = 0,
        Curve = 1,
        Mesh = 2,
        Brep = 3,
        Surface = 4,
        Image = 5,
        Point = 6,
    }

    /// <summary>
    /// These are plain values, not bit flags: ClosedPlanar is 6, whereas Closed | Plannar would
    /// give 3.
    /// </summary>
    public enum CurveType
    {
        Any = 0,
        Open = 1,
        Closed = 2,
        Plannar = 3,
        NonPlanar = 4,
        OpenPlanar = 5,
        ClosedPlanar = 6,
        OpenNonPlanar = 7,
        ClosedNonPlanar = 8,
    }
    #endregion

}
