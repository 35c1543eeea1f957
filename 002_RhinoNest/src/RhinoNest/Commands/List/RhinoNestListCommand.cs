/*
 * Registers a Rhino command that hands all of its work to a newly created RhinoNestListControl run
 * through CommandManager, and turns that call's true or false outcome into a Rhino success or
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Rhino.Geometry;
using Rhino.Commands;
using Rhino.Input.Custom;
using Rhino.UI;
using Rhino;

using IXVANORRhino;

namespace RhinoNest.Commands.List
{
    public class ListComputeParameters { 
        public double TextSize{ get; set; } 
        public string Prefix { get; set; }
    }

    [System.Runtime.InteropServices.Guid("11b3f0c8-209e-44ca-818f-167282a123c2")]
    public class RhinoNestListCommand : Command
    {
        /// <summary>
        /// Each construction overwrites this, so Instance returns the most recently created
        /// command, or null before any has been created.
        /// </summary>
        static RhinoNestListCommand _instance;
        public RhinoNestListCommand()
        {
            _instance = this;
        }

        public static RhinoNestListCommand Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return RNLocalization.Common.comRhinoNestList; }
        }

        public override string LocalName
        {
            get { return RNLocalization.Localize.comRhinoNestList; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // A fresh control is created on every run, so no state carries over from earlier runs.
            if (CommandManager.RunCommand<RhinoNestListControl>(new RhinoNestListControl()) == false)
            {
                return Result.Failure;
            }
            else
            {
                return Result.Success;
            }
        }

    }

}
