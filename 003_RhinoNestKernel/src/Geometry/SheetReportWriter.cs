/*
 * Writes a nested layout to export files, one numbered set per sheet. WriteReport fills a
 * PartRecord from the document and the first sheet, then calls WriteSheet for each sheet with that
 * sheet's object count and optimisation. WriteSheet adds the sheet outline and the placed part
 * curves to the Rhino document as temporary objects and selects them. It then runs each export
 * whose flag is set in target, and finally deletes the temporary objects. sheetIndex and offset
 * are instance state: sheetIndex numbers the file names from 1 and is never reset, and offset only
 * moves the HPGL output.
 */
using RhinoNestKernel.Nesting;
using RhinoNestKernel.Report;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Geometry
{
	internal class SheetReportWriter
	{
		private int sheetIndex;

		private System.Drawing.PointF offset;

		private Rhino.RhinoDoc doc;

		private RhinoNestKernel.Report.ReportTarget target;

		private RhinoNestKernel.ObjectManager objectManager;

		private string basePath;

		private SheetLayout layout;

		/// <summary>
		/// Setter-only image, copied into the record's Thumbnail, so it has to be set before
		/// WriteReport to appear in the JPG sheets.
		/// </summary>
		private System.Drawing.Image preview;

		internal System.Drawing.Image Preview
		{
			set
			{
				this.preview = value;
			}
		}

		public SheetReportWriter(string basePath, RhinoNestKernel.Report.ReportTarget target, Rhino.RhinoDoc doc, RhinoNestKernel.ObjectManager objectManager, SheetLayout layout)
		{
			this.basePath = basePath;
			this.doc = doc;
			this.target = target;
			this.layout = layout;
			this.sheetIndex = 1;
			this.offset = new System.Drawing.PointF(0f, 0f);
			this.objectManager = objectManager;
		}

		internal SheetReportWriter()
		{
		}

		/// <summary>
		/// Reads layout[0] for the shared description and notes, so the layout must not be empty.
		/// One record is reused and changed for each sheet.
		/// </summary>
		internal RhinoNestKernel.Report.ReportResult WriteReport()
		{
			RhinoNestKernel.Report.ReportResult reportResult = RhinoNestKernel.Report.ReportResult.Success;
			RhinoNestKernel.Report.ReportResult result = RhinoNestKernel.Report.ReportResult.Success;
			// Priority holds the total sheet count. Material starts from a table string and is
			// replaced by the document file name, without its extension, when the document has a
			// name.
			PartRecord record = new PartRecord
			{
				Sheet = 1,
				Priority = this.layout.Count,
				Material = StringTable.ReadString(179)
			};
			record.Thumbnail = this.preview;
			if (!string.IsNullOrEmpty(this.doc.Name))
			{
				record.Material = Path.GetFileNameWithoutExtension(this.doc.Name);
			}
			record.Title = this.doc.Notes;
			record.Description = StringTable.ReadString(212) + this.layout[0].Sheet.SheetUnits.ToString() + StringTable.ReadString(215) + this.layout[0].Sheet.Comments;
			record.Notes = string.Format(StringTable.ReadString(220), new object[]
			{
				this.layout[0].Sheet.LenX(),
				this.layout[0].Sheet.LenY(),
				this.layout[0].Sheet.PanelThickness
			});
			foreach (SheetResult sheetResult in this.layout)
			{
				record.Copies = sheetResult.ReportData.ObjectCount;
				record.Weight = sheetResult.ReportData.Optimization;
				reportResult = this.WriteSheet(sheetResult, record);
				record.Sheet++;
				// A failing sheet's result is kept even if later sheets succeed, so the value
				// returned is the last non-success result, or Success.
				if (reportResult != RhinoNestKernel.Report.ReportResult.Success)
				{
					result = reportResult;
				}
			}
			return result;
		}

		/// <summary>
		/// Only the HPGL export uses this value, as the point where the sheet's minimum corner is
		/// placed.
		/// </summary>
		internal void SetOffset(System.Drawing.PointF value)
		{
			this.offset = value;
		}

		/// <summary>
		/// Each call uses the current sheetIndex in its file base path and increments it at the
		/// end, so sheets are written as basePath1, basePath2, and so on.
		/// </summary>
		private RhinoNestKernel.Report.ReportResult WriteSheet(RhinoNestKernel.Nesting.SheetResult sheetResult, PartRecord record)
		{
			string sheetBasePath = this.basePath + this.sheetIndex;
			RhinoNestKernel.Report.ReportResult result = RhinoNestKernel.Report.ReportResult.Success;
			List<Guid> tempCurveIds = new List<Guid>();
			List<Rhino.Geometry.NurbsCurve> nurbsCurves = new List<Rhino.Geometry.NurbsCurve>();
			// Redraw stays off while temporary curves are added and removed, and is turned on
			// again at the end.
			Rhino.RhinoDoc.ActiveDoc.Views.RedrawEnabled = false;
			Rhino.Geometry.NurbsCurve sheetOutline = sheetResult.Sheet.OriginalCurve.ToNurbsCurve();
			nurbsCurves.Add(sheetOutline);
			tempCurveIds.Add(this.doc.Objects.AddCurve(sheetOutline));
			foreach (RhinoNestKernel.Kernel.Nesting.ResultKernel objectResult in sheetResult.ObjectResults)
			{
				RhinoNestKernel.Kernel.Items.RhinoNestObject rhinoNestObject = this.objectManager.Objects[objectResult.ItemIdent];
				// The curves are duplicated before the placement transform so the stored object
				// geometry stays unmoved. The same transform is applied to the outer curve and to
				// each contained curve.
				Rhino.Geometry.Curve outline = rhinoNestObject.ExternalCurve.DuplicateCurve();
				outline.Transform(objectResult.ToTransform());
				Rhino.Geometry.NurbsCurve outlineNurbs = outline.ToNurbsCurve();
				nurbsCurves.Add(outlineNurbs);
				tempCurveIds.Add(this.doc.Objects.AddCurve(outlineNurbs));
				foreach (Rhino.Geometry.Curve containedCurve in rhinoNestObject.ContainedCurves)
				{
					Rhino.Geometry.Curve innerCurve = containedCurve.DuplicateCurve();
					innerCurve.Transform(objectResult.ToTransform());
					Rhino.Geometry.NurbsCurve innerNurbs = innerCurve.ToNurbsCurve();
					nurbsCurves.Add(innerNurbs);
					tempCurveIds.Add(this.doc.Objects.AddCurve(innerNurbs));
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.JPG))
			{
				PolylinePreview.RenderSheet(sheetResult, nurbsCurves, Path.GetFileName(this.basePath), record).Save(sheetBasePath + StringTable.ReadString(277), ImageFormat.Jpeg);
			}
			// Makes the temporary curves the only selected objects before the script-run exports
			// below.
			this.doc.Objects.UnselectAll();
			this.doc.Objects.Select(tempCurveIds);
			// ObjRefs built from the new ids are passed to the SVG export and later drive the
			// deletion.
			List<Rhino.DocObjects.ObjRef> tempObjRefs = new List<Rhino.DocObjects.ObjRef>();
			foreach (Guid curveId in tempCurveIds)
			{
				tempObjRefs.Add(new Rhino.DocObjects.ObjRef(curveId));
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.Rhino))
			{
				string rhinoPath = sheetBasePath + StringTable.ReadString(286);
				// The Rhino and DXF exports share one command template and differ only in the file
				// suffix. Any export that fails overwrites result, so when several fail, the last
				// one in this order is reported.
				if (!Rhino.RhinoApp.RunScript(string.Format(StringTable.ReadString(295), rhinoPath), false))
				{
					result = RhinoNestKernel.Report.ReportResult.Rhino;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.DXF))
			{
				string dxfPath = sheetBasePath + StringTable.ReadString(338);
				if (!Rhino.RhinoApp.RunScript(string.Format(StringTable.ReadString(295), dxfPath), false))
				{
					result = RhinoNestKernel.Report.ReportResult.DXF;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.SVG))
			{
				string svgPath = sheetBasePath + StringTable.ReadString(347);
				if (!SvgExporter.ExportCurves(tempObjRefs, svgPath))
				{
					result = RhinoNestKernel.Report.ReportResult.SVG;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.HPGL))
			{
				string hpglPath = sheetBasePath + StringTable.ReadString(356);
				// Subtracting the sheet minimum makes the sheet corner land on offset. For
				// example, offset (10, 5) and Min (100, 200) give (-90, -195), which moves a point
				// at Min to (10, 5).
				System.Drawing.PointF hpglOffset = new System.Drawing.PointF(this.offset.X - sheetResult.Sheet.Min.X, this.offset.Y - sheetResult.Sheet.Min.Y);
				Rhino.Geometry.Curve[] content = this.BuildHpglCurves(sheetResult, hpglOffset);
				if (!HpglWriter.WriteHpglFile(hpglPath, content, 0.1f))
				{
					result = RhinoNestKernel.Report.ReportResult.HPGL;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.PDF))
			{
				string pdfPath = sheetBasePath + StringTable.ReadString(367);
				if (!Rhino.RhinoApp.RunScript(string.Format(StringTable.ReadString(376), pdfPath), false))
				{
					result = RhinoNestKernel.Report.ReportResult.PDF;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.DWG))
			{
				string dwgPath = sheetBasePath + StringTable.ReadString(421);
				if (!Rhino.RhinoApp.RunScript(string.Format(StringTable.ReadString(430), dwgPath), false))
				{
					result = RhinoNestKernel.Report.ReportResult.DWG;
				}
			}
			// Removes every temporary curve added above, whichever exports failed.
			foreach (Rhino.DocObjects.ObjRef objRef in tempObjRefs)
			{
				this.doc.Objects.Delete(objRef, true);
			}
			Rhino.RhinoDoc.ActiveDoc.Views.RedrawEnabled = true;
			this.sheetIndex++;
			return result;
		}

		/// <summary>
		/// Rebuilds the placed geometry from the untransformed part curves. Group i is transformed
		/// by ObjectResults[i], which only works because the groups were added in ObjectResults
		/// order. Every curve is then shifted by translation.
		/// </summary>
		private Rhino.Geometry.Curve[] BuildHpglCurves(RhinoNestKernel.Nesting.SheetResult sheetResult, System.Drawing.PointF translation)
		{
			// One entry per placed part, in result order, followed by the sheet bounds as the last
			// entry, which goes through the last-element branch.
			List<List<Rhino.Geometry.Polyline>> polylineGroups = new List<List<Rhino.Geometry.Polyline>>(sheetResult.ReportData.ObjectCount);
			foreach (RhinoNestKernel.Kernel.Nesting.ResultKernel objectResult in sheetResult.ObjectResults)
			{
				RhinoNestKernel.Kernel.Items.RhinoNestObject rhinoNestObject = this.objectManager.Objects[objectResult.ItemIdent];
				List<Rhino.Geometry.Polyline> partLines = new List<Rhino.Geometry.Polyline>();
				partLines.Add(CurveGrouper.ToPolyline(rhinoNestObject.ExternalCurve));
				foreach (Rhino.Geometry.Curve containedCurve in rhinoNestObject.ContainedCurves)
				{
					partLines.Add(CurveGrouper.ToPolyline(containedCurve));
				}
				polylineGroups.Add(partLines);
			}
			List<Rhino.Geometry.Polyline>[] sheetGroup = new List<Rhino.Geometry.Polyline>[1];
			sheetGroup[0] = new List<Rhino.Geometry.Polyline>();
			sheetGroup[0].Add(sheetResult.Sheet.GetBounds());
			polylineGroups.Add(sheetGroup[0]);
			// Example: two parts with 1 and 3 curves give group sizes 1, 3 and 1, so the array has
			// 5 curves; indices 0 to 3 hold part curves and index 4 holds the sheet bounds.
			int curveCount = 0;
			int curveIndex = 0;
			for (int i = 0; i < polylineGroups.Count; i++)
			{
				curveCount += polylineGroups[i].Count;
			}
			Rhino.Geometry.Curve[] curves = new Rhino.Geometry.Curve[curveCount];
			for (int i = 0; i < polylineGroups.Count; i++)
			{
				if (i < polylineGroups.Count - 1)
				{
					for (int j = 0; j < polylineGroups[i].Count; j++)
					{
						curves[curveIndex] = polylineGroups[i][j].ToNurbsCurve();
						curves[curveIndex].Transform(sheetResult.ObjectResults[i].ToTransform());
						curves[curveIndex].Translate(new Rhino.Geometry.Vector3d(translation.X, translation.Y, 0.0));
						curveIndex++;
					}
				}
				else
				{
					// The sheet bounds get no placement transform, only the translation. Only its
					// first polyline is used, and curveIndex is not advanced because this is the
					// final entry.
					curves[curveIndex] = polylineGroups[i][0].ToNurbsCurve();
					curves[curveIndex].Translate(new Rhino.Geometry.Vector3d(translation.X, translation.Y, 0.0));
				}
			}
			return curves;
		}
	}
}
