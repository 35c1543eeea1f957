/*
 * Rhino command that creates a RemapControl and runs it through CommandManager.RunCommand. It
 * turns the boolean outcome into Success or Failure.
 */
using System;
using System.Windows.Forms;
using RhinoNest;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;


namespace RhinoNest.Commands.Remap
{
	[System.Runtime.InteropServices.Guid("e12ad655-f444-4816-85b5-c64e87124edf")]
	public class RemapCommand : Rhino.Commands.Command
	{
		/// <summary>
		/// Rhino creates the command object; the constructor records it so Instance can return it.
		/// </summary>
		public RemapCommand()
		{
			_instance = this;
		}
		
		///<summary>The only instance of the RemapCommand command.</summary>
		static RemapCommand _instance;
		public static RemapCommand Instance
		{
			get { return _instance; }
		}
		
		public override string EnglishName
		{
			get { return RNLocalization.Common.comRhinoNestRemap; }
		}
		
		public override string LocalName
		{
			get { return RNLocalization.Localize.comRhinoNestRemap; }
		}
		
		protected override Rhino.Commands.Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			var remapControl =
				new RemapControl();
				
			// Any false result, whatever its cause, becomes Result.Failure.
			var croll = CommandManager.RunCommand(remapControl);
			
			if(!croll)
			{
				return Result.Failure;
			}
			
			return Result.Success;
		}
	}
}
