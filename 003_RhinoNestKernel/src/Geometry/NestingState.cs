/*
 * Declares two data holders with no behaviour: NestingState keeps counts, shapes, index arrays and
 * a pending-parts list as internal fields, and PointData wraps five integers in properties that
 * read and write them without checks.
 */
namespace Geometry
{
    class NestingState
    {
        internal int
	partCount;
        internal ShapeData
	bestShape,
	currentShape;
        internal int[]
	sheetIndexes;
        internal System.Collections.ArrayList
	pendingParts;
        internal ShapeData
	lastShape;
        internal int[]
	rotations;
        internal System.Drawing.Point[] anchorPoints;
        internal
        	PointData[]
	pointSets;
    }

    /// <summary>
    /// PointData is a struct, so copying an element into a local variable duplicates all five
    /// values, and setting a property on that copy leaves the array element unchanged.
    /// </summary>
    internal struct PointData
    {
        int
	x,
	x2,
	xy,
	y,
	y2;
        internal int X
        {
            get { return x; }
            set { x = value; }
        }
        internal int
		X2 { get { return x2; }
		set { x2 = value; }}

        internal int
		Xy { get { return xy; }
		set { xy = value; }}

        internal int
		Y { get { return y; }
		set { y = value; }}

        internal int
		Y2 { get { return y2; }
		set { y2 = value; }}

    }
}
