using RhinoNestKernel.Nesting;
using RhinoNestKernel.Report;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Geometry
{
	/// <summary>
	/// Writes one numbered set of export files per sheet and fills a shared report record for each
	/// one.
	/// </summary>
	internal class SheetReportWriter
	{
		private int sheetIndex;

		private System.Drawing.PointF offset;

		private Rhino.RhinoDoc doc;

		private RhinoNestKernel.Report.ReportTarget target;

		private RhinoNestKernel.ObjectManager objectManager;

		private string basePath;

		private SheetLayout layout;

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
			// Sheet numbering in file names starts at 1 and increases on every WriteSheet call.
			this.sheetIndex = 1;
			this.offset = new System.Drawing.PointF(0f, 0f);
			this.objectManager = objectManager;
		}

		internal SheetReportWriter()
		{
		}

		internal RhinoNestKernel.Report.ReportResult WriteReport()
		{
			RhinoNestKernel.Report.ReportResult reportResult = RhinoNestKernel.Report.ReportResult.Success;
			RhinoNestKernel.Report.ReportResult result = RhinoNestKernel.Report.ReportResult.Success;
			// Priority holds the total number of sheets, and Sheet holds the current sheet number.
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
			// Units, comments and dimensions come from the first sheet only, so all sheets in the
			// layout are reported with those values.
			record.Description = StringTable.ReadString(212) + this.layout[0].Sheet.SheetUnits.ToString() + StringTable.ReadString(215) + this.layout[0].Sheet.Comments;
			record.Notes = string.Format(StringTable.ReadString(220), new object[]
			{
				this.layout[0].Sheet.LenX(),
				this.layout[0].Sheet.LenY(),
				this.layout[0].Sheet.PanelThickness
			});
			// The same record object is reused and changed for every sheet, so WriteSheet sees the
			// values for the current sheet.
			foreach (SheetResult current in this.layout)
			{
				record.Copies = current.ReportData.ObjectCount;
				record.Weight = current.ReportData.Optimization;
				reportResult = this.WriteSheet(current, record);
				record.Sheet++;
				// Every sheet is still written after a failure. The result is the last failure
				// seen, or Success if none failed.
				if (reportResult != RhinoNestKernel.Report.ReportResult.Success)
				{
					result = reportResult;
				}
			}
			return result;
		}

		internal void SetOffset(System.Drawing.PointF value)
		{
			this.offset = value;
		}

		private RhinoNestKernel.Report.ReportResult WriteSheet(RhinoNestKernel.Nesting.SheetResult sheetResult, PartRecord record)
		{
			// This is the base path plus the sheet number, with no separator. Each format appends
			// its own suffix to it.
			string text = this.basePath + this.sheetIndex;
			RhinoNestKernel.Report.ReportResult result = RhinoNestKernel.Report.ReportResult.Success;
			List<Guid> list = new List<Guid>();
			List<Rhino.Geometry.NurbsCurve> list2 = new List<Rhino.Geometry.NurbsCurve>();
			// Redraw stays off while temporary curves are added to the document and exported. It
			// is only turned back on at the end of the method.
			Rhino.RhinoDoc.ActiveDoc.Views.RedrawEnabled = false;
			Rhino.Geometry.NurbsCurve nurbsCurve = sheetResult.Sheet.OriginalCurve.ToNurbsCurve();
			list2.Add(nurbsCurve);
			// The sheet outline and every transformed part curve are added to the document as
			// temporary objects. They are selected so the script-driven exports act on them, and
			// they are deleted afterwards.
			list.Add(this.doc.Objects.AddCurve(nurbsCurve));
			foreach (RhinoNestKernel.Kernel.Nesting.ResultKernel current in sheetResult.ObjectResults)
			{
				RhinoNestKernel.Kernel.Items.RhinoNestObject rhinoNestObject = this.objectManager.Objects[current.ItemIdent];
				Rhino.Geometry.Curve curve = rhinoNestObject.ExternalCurve.DuplicateCurve();
				// Each part's outline and inner curves are duplicated before the placement
				// transform is applied, so the stored object geometry is left unchanged.
				curve.Transform(current.ToTransform());
				Rhino.Geometry.NurbsCurve nurbsCurve2 = curve.ToNurbsCurve();
				list2.Add(nurbsCurve2);
				list.Add(this.doc.Objects.AddCurve(nurbsCurve2));
				foreach (Rhino.Geometry.Curve current2 in rhinoNestObject.ContainedCurves)
				{
					Rhino.Geometry.Curve curve2 = current2.DuplicateCurve();
					curve2.Transform(current.ToTransform());
					Rhino.Geometry.NurbsCurve nurbsCurve3 = curve2.ToNurbsCurve();
					list2.Add(nurbsCurve3);
					list.Add(this.doc.Objects.AddCurve(nurbsCurve3));
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.JPG))
			{
				PolylinePreview.RenderSheet(sheetResult, list2, Path.GetFileName(this.basePath), record).Save(text + StringTable.ReadString(277), ImageFormat.Jpeg);
			}
			this.doc.Objects.UnselectAll();
			// The script exports below work on the current selection, so only this sheet's curves
			// are selected.
			this.doc.Objects.Select(list);
			List<Rhino.DocObjects.ObjRef> list3 = new List<Rhino.DocObjects.ObjRef>();
			foreach (Guid current3 in list)
			{
				list3.Add(new Rhino.DocObjects.ObjRef(current3));
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.Rhino))
			{
				string text2 = text + StringTable.ReadString(286);
				// Each format is tried even if an earlier one failed. The reported result is the
				// last format that failed.
				if (!Rhino.RhinoApp.RunScript(string.Format(StringTable.ReadString(295), text2), false))
				{
					result = RhinoNestKernel.Report.ReportResult.Rhino;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.DXF))
			{
				string dxfPath = text + StringTable.ReadString(338);
				if (!Rhino.RhinoApp.RunScript(string.Format(StringTable.ReadString(295), dxfPath), false))
				{
					result = RhinoNestKernel.Report.ReportResult.DXF;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.SVG))
			{
				string text3 = text + StringTable.ReadString(347);
				if (!SvgExporter.ExportCurves(list3, text3))
				{
					result = RhinoNestKernel.Report.ReportResult.SVG;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.HPGL))
			{
				string hpglPath = text + StringTable.ReadString(356);
				// The HPGL offset shifts the sheet's minimum corner to the configured offset.
				System.Drawing.PointF pf = new System.Drawing.PointF(this.offset.X - sheetResult.Sheet.Min.X, this.offset.Y - sheetResult.Sheet.Min.Y);
				Rhino.Geometry.Curve[] content = this.BuildHpglCurves(sheetResult, pf);
				if (!HpglWriter.WriteHpglFile(hpglPath, content, 0.1f))
				{
					result = RhinoNestKernel.Report.ReportResult.HPGL;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.PDF))
			{
				string pdfPath = text + StringTable.ReadString(367);
				if (!Rhino.RhinoApp.RunScript(string.Format(StringTable.ReadString(376), pdfPath), false))
				{
					result = RhinoNestKernel.Report.ReportResult.PDF;
				}
			}
			if (this.target.HasFlag(RhinoNestKernel.Report.ReportTarget.DWG))
			{
				string text4 = text + StringTable.ReadString(421);
				if (!Rhino.RhinoApp.RunScript(string.Format(StringTable.ReadString(430), text4), false))
				{
					result = RhinoNestKernel.Report.ReportResult.DWG;
				}
			}
			// The temporary curves are deleted even when an export has failed.
			foreach (Rhino.DocObjects.ObjRef current4 in list3)
			{
				this.doc.Objects.Delete(current4, true);
			}
			Rhino.RhinoDoc.ActiveDoc.Views.RedrawEnabled = true;
			this.sheetIndex++;
			return result;
		}

		private Rhino.Geometry.Curve[] BuildHpglCurves(RhinoNestKernel.Nesting.SheetResult sheetResult, System.Drawing.PointF translation)
		{
			// One entry per placed part, in result order, followed by the sheet bounds as the last
			// entry, which goes through the last-element branch.
			List<List<Rhino.Geometry.Polyline>> list = new List<List<Rhino.Geometry.Polyline>>(sheetResult.ReportData.ObjectCount);
			foreach (RhinoNestKernel.Kernel.Nesting.ResultKernel current in sheetResult.ObjectResults)
			{
				RhinoNestKernel.Kernel.Items.RhinoNestObject rhinoNestObject = this.objectManager.Objects[current.ItemIdent];
				List<Rhino.Geometry.Polyline> partLines = new List<Rhino.Geometry.Polyline>();
				partLines.Add(CurveGrouper.ToPolyline(rhinoNestObject.ExternalCurve));
				foreach (Rhino.Geometry.Curve current2 in rhinoNestObject.ContainedCurves)
				{
					partLines.Add(CurveGrouper.ToPolyline(current2));
				}
				list.Add(partLines);
			}
			List<Rhino.Geometry.Polyline>[] array = new List<Rhino.Geometry.Polyline>[1];
			array[0] = new List<Rhino.Geometry.Polyline>();
			array[0].Add(sheetResult.Sheet.GetBounds());
			list.Add(array[0]);
			int num = 0;
			int num2 = 0;
			for (int i = 0; i < list.Count; i++)
			{
				num += list[i].Count;
			}
			Rhino.Geometry.Curve[] array2 = new Rhino.Geometry.Curve[num];
			for (int i = 0; i < list.Count; i++)
			{
				if (i < list.Count - 1)
				{
					for (int j = 0; j < list[i].Count; j++)
					{
						array2[num2] = list[i][j].ToNurbsCurve();
						array2[num2].Transform(sheetResult.ObjectResults[i].ToTransform());
						array2[num2].Translate(new Rhino.Geometry.Vector3d((double)translation.X, (double)translation.Y, 0.0));
						num2++;
					}
				}
				else
				{
					// The sheet outline only gets the translation, with no placement transform.
					array2[num2] = list[i][0].ToNurbsCurve();
					array2[num2].Translate(new Rhino.Geometry.Vector3d((double)translation.X, (double)translation.Y, 0.0));
				}
			}
			return array2;
		}
	}
}
