/*
 * Rhino command that checks the license, has the user pick curves and asks for an output path. It
 * then writes duplicates of the picked curves with HpglWriter.WriteHpglFile. Whether that write
 * succeeded is shown in a message box and returned as the command result.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using ButtonEffects;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Input;

namespace RhinoNest.Commands.IO
{
	[System.Runtime.InteropServices.Guid("6bc9c293-8922-423b-958f-1a6f56dc30a7")]
	public class HPGLExport : Rhino.Commands.Command
	{
		public HPGLExport()
		{
			_instance = this;
		}

		///<summary>The only instance of the HPGLExport command.</summary>
		static HPGLExport _instance;
		public static HPGLExport TheCommand
		{
			get { return _instance; }
		}
		
		public override string EnglishName
		{
			get { return RNLocalization.Common.comRhinoNestExportHPGL; }
		}
		
		public override string LocalName
		{
			get { return RNLocalization.Localize.comRhinoNestExportHPGL; }
		}
		
		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			if(!RhinoNestPlugin.ThePlugin.licensing.EvaluateLicense())
			{
				RhinoApp.WriteLine(RNLocalization.Localize.sThereisaproblemoflicense);
				return Result.Failure;
			}

			ObjRef[] cutCurveObjs;
			
			// Here any result other than Success ends the command. Passing false means an empty
			// selection is not accepted.
			if( RhinoGet.GetMultipleObjects(RNLocalization.Localize.sSelect_curves_to_export, false, ObjectType.Curve, out cutCurveObjs) != Rhino.Commands.Result.Success )
				return Result.Failure;
			
			var dlg = new SaveFileDialog
			{ Filter = RNLocalization.Localize.sExportHPGLFileFilter };
			
			if (dlg.ShowDialog() != DialogResult.OK)
			{
				return Result.Failure;
			}
			
			var filePath = dlg.FileName;
			
			var curves = new List<Curve>();
			
			// Objects whose geometry is not a Curve are skipped. DuplicateCurve hands the writer
			// copies rather than the document's own curve instances.
			foreach(var objRef in cutCurveObjs)
			{
				if(objRef.Object().Geometry is Curve)
				{
					var crv = objRef.Object().Geometry as Curve;
					if(crv != null)
					{
						curves.Add(crv.DuplicateCurve());
					}
				}
			}
			
			if(Geometry.HpglWriter.WriteHpglFile(filePath, curves.ToArray(), 0.1f))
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
