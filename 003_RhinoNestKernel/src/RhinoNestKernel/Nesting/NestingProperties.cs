/*
 * Enumerations for nesting settings: how each object's orientation is chosen, which rotations it
 * may take, and the global criterion for placing objects. Each member carries a Description
 * attribute holding its display label.
 */
using System;
using System.ComponentModel;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel.Kernel.Items;

namespace RhinoNestKernel.Nesting
{
	/// <summary>
	/// Unset is -1 and labelled Varies; the other values run from 0 to 15 in declaration order.
	/// </summary>
	public enum ObjectCriterion
	{
		[Description("Varies")]
		Unset = -1,
		[Description("Given Orientation As Basic One")]
		GivenOrientationAsBasicOne = 0,
		[Description("Minimize Size By X")]
		MinimizeSizeByX = 1,
		[Description("Minimize Size By Y")]
		MinimizeSizeByY = 2,
		[Description("Minimize Perimeter")]
		MinimizePerimeter = 3,
		[Description("Minimize Area")]
		MinimizeArea = 4,
		[Description("Perimeter For Pair Identical Of Rectangular Hull Search For Pair")]
		PerimeterForPairIdenticalOfRectangularHullSearchForPair = 5,
		[Description("Perimeter With Minimal Area Of Rectangular Hull Search For Pair")]
		PerimeterWithMinimalAreaOfRectangularHullSearchForPair = 6,
		[Description("Perimeter Pair With Minimal Perimeter Of Rectangular Hull Search For Angle")]
		PerimeterPairWithMinimalPerimeterOfRectangularHullSearchForAngle = 7,
		[Description("Perimeter Pair With Minimal Area Of Rectangular Hull Search For Angle")]
		PerimeterPairWithMinimalAreaOfRectangularHullSearchForAngle = 8,
		[Description("Only Search For Angle For Lattice")]
		OnlySearchForAngleForLattice = 9,
		[Description("Construct Lattice Placement")]
		ConstructLatticePlacement = 10,
		[Description("Perimeter For Pair Identical Of Rectangular Hull Construct Pair")]
		PerimeterForPairIdenticalOfRectangularHullConstructPair = 11,
		[Description("Perimeter With Minimal Area Of Rectangular Hull Construct Pair")]
		PerimeterWithMinimalAreaOfRectangularHullConstructPair = 12,
		[Description("Perimeter Pair With Minimal Perimeter Of Rectangular Hull Construct Pair")]
		PerimeterPairWithMinimalPerimeterOfRectangularHullConstructPair = 13,
		[Description("Perimeter Pair With Minimal Area Of Rectangular Hull Construct Pair")]
		PerimeterPairWithMinimalAreaOfRectangularHullConstructPair = 14,
		[Description("Find Best Object Criterion")]
		FindBestCriterion = 15
	}

	/// <summary>
	/// Values are explicit and not in declaration order: Unset is 9, Fixed 0, Flip180 -1,
	/// Positive90Negative90 -2 and FindBestOrientation 100. Integers stored or cast to this type
	/// must use these exact numbers, not member positions.
	/// </summary>
	public enum ObjectOrientation
	{
		[Description("Unset")]
		Unset = 9,
		[Description("Fixed")]
		Fixed = 0,
		/// <summary>
		/// Labels and names differ here: Flip180 reads 0 - 180 and Positive90Negative90 reads +90
		/// -90.
		/// </summary>
		[Description("0 - 180")]
		Flip180 = -1,
		[Description("+90 -90")]
		Positive90Negative90 = -2,
		[Description("90")]
		Angle90 = 3,
		[Description("60")]
		Angle60 = 4,
		[Description("45")]
		Angle45 = 5,
		[Description("30")]
		Angle30 = 7,
		[Description("15")]
		Angle15 = 13,
		[Description("Free")]
		Free = 91,
		[Description("+45 -45")]
		Positive45Negative45 = 80,
		[Description("Find Best Orientation")]
		FindBestOrientation = 100
	}

	/// <summary>
	/// No member has the value 7, so casting 7 gives a value outside every named member, and the
	/// members from CenterMinAdditionXy on are one above their position.
	/// </summary>
	public enum GlobalNestingCriterion
	{
		[Description("MinX")]
		MinX = 0,
		[Description("Min Perimeter Of Nested")]
		MinPerimeterOfNested = 1,
		[Description("Min Spacer Of Nested")]
		MinSpacerOfNested = 2,
		[Description("Max Free Space")]
		MaxFreeSpace = 3,
		[Description("Min Lost Regions")]
		MinLostRegions = 4,
		[Description("Lower Left Point")]
		LowerLeftPoint = 5,
		[Description("Lower Right Point")]
		LowerRightPoint = 6,
		[Description("Center Min Addition XY")]
		CenterMinAdditionXy = 8,
		[Description("Center Min Multiplication XY")]
		CenterMinMultiplicationXy = 9,
		[Description("Center Min Addition X2Y2")]
		CenterMinAdditionX2Y2 = 10,
		[Description("Center Min Max XY")]
		CenterMinMaxXy = 11,
		/// <summary>
		/// The label of TryEvery excludes center and corner positions, which its name does not
		/// show.
		/// </summary>
		[Description("Try Every Not Center And Not Corner")]
		TryEvery = 12,
		[Description("Try Every Center")]
		TryEveryCenter = 13
	}
}
