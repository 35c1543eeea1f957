/*
 * Script-runner command that checks the license, asks for a folder and passes every file path in
 * it, unfiltered, to FileImporter.ImportStep. Entries the importer returns in dlgOutputList are
 * printed as files that could not be imported. When that list is empty, a success line is printed
 * and the zoom command is run through RunScript.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ButtonEffects;


using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Input;

namespace RhinoNest.Commands.IO
{
	/// <summary>
	/// ScriptRunner style is what allows RhinoApp.RunScript to be called from inside this command's
	/// RunCommand.
	/// </summary>
	[System.Runtime.InteropServices.Guid("3d86f9b3-3998-40b4-947a-ff16c3519fdb")]
	[CommandStyle(Style.ScriptRunner)]
	public class RhinoNestImportByFolder : Rhino.Commands.Command
	{
		public RhinoNestImportByFolder()
		{
			_instance = this;
		}

		static RhinoNestImportByFolder _instance;
		public static RhinoNestImportByFolder Instance
		{
			get { return _instance; }
		}
		
		public override string EnglishName
		{
			get { return RNLocalization.Common.comRhinoNestImport; }
		}
		
		public override string LocalName
		{
			get { return RNLocalization.Localize.comRhinoNestImport; }
		}	
		
		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			if(!RhinoNestPlugin.ThePlugin.licensing.EvaluateLicense())
			{
				RhinoApp.WriteLine(RNLocalization.Localize.sThereisaproblemoflicense);
				return Result.Failure;
			}
			
			var folderDlg = new FolderBrowserDialog
			{
				RootFolder = Environment.SpecialFolder.Desktop,
				Description = RNLocalization.Localize.sPlease__select_a_folder_with__3dm__dxf__dwg__igs_or__stp_files_
			};
			
			var rhinoNestObjectList = new List<List<Guid>>();
			
			if (folderDlg.ShowDialog() != DialogResult.OK)
			{
				return Result.Failure;
			}
			
			List<string> dlgOutputList;
			
			// Directory.GetFiles without a search option lists only the top level of the folder,
			// so files in subfolders are not passed on.
			bool isOK = FileImporter.ImportStep(Directory.GetFiles(folderDlg.SelectedPath), out dlgOutputList, out rhinoNestObjectList);
			
			if(dlgOutputList.Any())
			{
				RhinoApp.WriteLine(RNLocalization.Localize.sThe_following_files_couldn_t_be_imported);
				
				foreach(var outPut in dlgOutputList)
				{
					RhinoApp.WriteLine(outPut);
				}
			}
			
			else
			{
				RhinoApp.WriteLine(RNLocalization.Localize.sAll_files_was_imported_successfully);
								
				var result = RhinoApp.RunScript(RNLocalization.Common.comRhinoNestZoomSelAll, false);
				
			}
			
			// Success is returned even when some files failed; those failures appear only in the
			// command line output.
			return Result.Success;
			}
		
	}
	
}
