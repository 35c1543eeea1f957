/*
 * Registers a Rhino command whose names come from localization resources. The command runs a
 * RhinoNestOffsetControl through CommandManager and returns Failure when that run reports false.
 */
using Rhino;
using Rhino.Commands;

namespace RhinoNest.Commands.Offset
{
    [System.Runtime.InteropServices.Guid("1532ead1-ef7c-40e8-9394-fafbc53e8db5")]
    public class RhinoNestOffsetCmd : Command
    {
	    private static RhinoNestOffsetCmd _instance;
	    
        public static RhinoNestOffsetCmd Instance
        {
	        get { return _instance; }
        }

	    public RhinoNestOffsetCmd()
	    {
		    // Instance stays null until this constructor runs; a later construction replaces it.
		    _instance = this;
	    }

	    public override string EnglishName
	    {
		    get
		    {
		    	return RNLocalization.Common.comRhinoNestOffset;
		    }
	    }
	    
	    public override string LocalName
	    {
		    get
		    {
			    return RNLocalization.Localize.comRhinoNestOffset;
		    }
	    }
	   
	    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
	    {
		    if (!CommandManager.RunCommand<RhinoNestOffsetControl>(new RhinoNestOffsetControl()))
				return Result.Failure;

			return Result.Success;
	    }
    }
}
