/*
 * Rhino command that opens the local help through HelpLauncher.LocalHelpOpenFile with a null
 * argument. It reports success regardless of what that call returns.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using System.Windows.Forms;
using ButtonEffects;

namespace RhinoNest.Commands.Help
{
	[System.Runtime.InteropServices.Guid("d518e8f3-8d5f-4a5d-b802-48a1e5980076")]
	public class RhinoNestHelp : Rhino.Commands.Command
	{
		
		public int id_Language = 9999;
		
		public RhinoNestHelp()
		{
			_instance = this;
		}


		static RhinoNestHelp _instance;
		public static RhinoNestHelp Instance
		{
			get { return _instance; }
		}
		

		public override string EnglishName
		{
			get { return RNLocalization.Common.comRhinoNestHelp; }
		}
		
		public override string LocalName
		{
			get { return RNLocalization.Localize.comRhinoNestHelp; }
		}
		
		
		
		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
         	// The cast gives the null argument the type string, which selects that overload of
         	// LocalHelpOpenFile.
         	var opened = HelpLauncher.LocalHelpOpenFile((string)null);
			return Result.Success;
		}
	}
}
