/*
 * Rhino command that checks the license, lets the user pick any objects and asks for a target path
 * in a save dialog. It then hands the selection to SvgExporter.ExportCurves. A message box reports
 * whether the exporter returned true, and the command result follows that value.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using ButtonEffects;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Input;

namespace RhinoNest.Commands.IO
{	
	[System.Runtime.InteropServices.Guid("28da842a-14d6-4791-8054-26d33ff0e5f9")]
	public class ExportSVG : Rhino.Commands.Command
	{
		public ExportSVG()
		{
			_instance = this;
		}

		static ExportSVG _instance;
		public static ExportSVG Instance
		{
			get { return _instance; }
		}
		
		public override string EnglishName
		{
			get { return RNLocalization.Common.comRhinoNestExportSVG; }
		}
		
		public override string LocalName
		{
			get { return RNLocalization.Localize.comRhinoNestExportSVG; }
		}
		
		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			if(!RhinoNestPlugin.ThePlugin.licensing.EvaluateLicense())
			{
				RhinoApp.WriteLine(RNLocalization.Localize.sThereisaproblemoflicense);
				return Result.Failure;
			}
			
			ObjRef[] objs;
			// The true argument lets the prompt accept an empty selection. The Result this call
			// returns is not checked; only a null objs array stops the command below.
			RhinoGet.GetMultipleObjects(RNLocalization.Localize.sSelect_objects_to_export,
			                            true,
			                            ObjectType.AnyObject, out objs);
			
			if(objs == null)
				return Result.Failure;
			
			// The filter comes from localized resources. Cancelling the dialog ends the command
			// with Failure before anything is written.
			var saveFileDialog1 =
				new SaveFileDialog { Filter = RNLocalization.Localize.sSvg_Files_svg_svg };
			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return Result.Failure;
			}
			
			var filePath = saveFileDialog1.FileName;
			
			if (Geometry.SvgExporter.ExportCurves(objs.ToList(), filePath))
			{
				var diag = MessageBox.Show(RNLocalization.Localize.sThe_file_has_been_created_sucessful_,
				                           RNLocalization.Localize.AplicationTitle,
				                           MessageBoxButtons.OK);
				return Result.Success;
			}
			else {
				var diag = MessageBox.Show(RNLocalization.Localize.sThe_file_has_been_not_created_,
				                           RNLocalization.Localize.AplicationTitle,
				                           MessageBoxButtons.OK, 
				                           MessageBoxIcon.Hand);
				return Result.Failure;
			}
		}
	}
}
