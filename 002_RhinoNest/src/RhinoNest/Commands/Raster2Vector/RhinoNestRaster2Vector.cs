using Rhino;
using Rhino.Commands;

namespace RhinoNest.Commands.Raster2Vector
{
	[System.Runtime.InteropServices.Guid("9e4d2a71-3c6b-4b58-8f1d-6a0c5e7b2d93")]
	public class RhinoNestRaster2Vector : Rhino.Commands.Command
	{
		public RhinoNestRaster2Vector()
		{
			_instance = this;
		}
		
		///<summary>The only instance of the RhinoNestRaster2Vector command.</summary>
		static RhinoNestRaster2Vector _instance;
		public static RhinoNestRaster2Vector Instance
		{
			get { return _instance; }
		}
		
		public override string EnglishName
		{
			get { return RNLocalization.Common.comRhinoNestRaster2Vector; }
		}
		
		public override string LocalName
		{
			get { return RNLocalization.Localize.comRhinoNestRaster2Vector; }
		}
		
		protected override Rhino.Commands.Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			var raster2VectorControl =
				new RhinoNestRaster2VectorControl();
				
			// The bool from showing the panel maps straight to the command result.
			var croll = CommandManager.RunCommand(raster2VectorControl);
			
			if(!croll)
			{
				return Result.Failure;
			}
			
			return Result.Success;
		}
	}
}
