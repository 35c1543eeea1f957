/*
 * Option enums: a list output kind and a top, mid or bottom text position.
 */
using System.Collections.Generic;

namespace RhinoNestKernel.List
{
	public enum ListType
	{
		None,
		TextDot,
		Text,
		Curve
	}

	public enum TextPosition
	{
		Top,
		Mid,
		Bottom
		
	}
}
