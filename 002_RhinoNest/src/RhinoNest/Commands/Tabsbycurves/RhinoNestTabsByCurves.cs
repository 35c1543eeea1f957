using Rhino;
using Rhino.Commands;

namespace RhinoNest.Commands.Tabsbycurves
{
	[System.Runtime.InteropServices.Guid("5b0e3c52-7d1a-4f0e-9a63-2c8f4d6e1a07")]
	public class RhinoNestTabsByCurves : Rhino.Commands.Command
	{
		public RhinoNestTabsByCurves()
		{
			_instance = this;
		}
		
		///<summary>The only instance of the RhinoNestTabsByCurves command.</summary>
		static RhinoNestTabsByCurves _instance;
		public static RhinoNestTabsByCurves Instance
		{
			get { return _instance; }
		}
		
		public override string EnglishName
		{
			get { return RNLocalization.Common.comRhinoNestTabsByCurves; }
		}
		
		public override string LocalName
		{
			get { return RNLocalization.Localize.comRhinoNestTabsByCurves; }
		}
		
		protected override Rhino.Commands.Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			var tabsByCurvesControl =
				new TabsByCurvesControl();
				
			// The bool from showing the panel maps straight to the command result.
			var croll = CommandManager.RunCommand(tabsByCurvesControl);
			
			if(!croll)
			{
				return Result.Failure;
			}
			
			return Result.Success;
		}
	}
}
