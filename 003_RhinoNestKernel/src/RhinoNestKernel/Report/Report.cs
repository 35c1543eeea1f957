/*
 * Two flag sets of export formats whose bits differ, so convert between them by name.
 */
namespace RhinoNestKernel.Report
{
	using System;

	[Flags]
	public enum ReportResult
	{
		Success = 1,
		Rhino = 2,
		DXF = 4,
		SVG = 8,
		HPGL = 16,
		JPG = 32,
		DWG = 64,
		PDF = 128,
	}

	[Flags]
	public enum ReportTarget
	{
		Unset = 0,
		DXF = 2,
		Rhino = 1,
		HPGL = 4,
		SVG = 8,
		JPG = 16,
		PDF = 32,
		DWG = 64,
	}
}
