/*
 * Runs a Rhino command that passes a new RhinoNestSlice3DControl to CommandManager.RunCommand and
 * maps that call's boolean to Failure or Success, while the constructor stores itself as the
 * static instance.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Collections;
using System;
using System.Runtime.InteropServices;

namespace RhinoNest.Commands.Slice3D
{
    [System.Runtime.InteropServices.Guid("12a3b0c8-228a-68ca-818c-224312f223a2")]
    public class RhinoNestSlice3DCmd : Command
    {
        static RhinoNestSlice3DCmd _instance;

        public RhinoNestSlice3DCmd()
        {
            // Each construction overwrites the shared static field, so Instance refers to the most
            // recently created command object.
            Instance = this;
        }

        ///<summary>The only instance of the RhinoNestSlice3DCmd command.</summary>
        public static RhinoNestSlice3DCmd Instance
        {
            get { return _instance; }
            private set { _instance = value; }
        }

        public override string EnglishName
        {
            get { return RNLocalization.Common.comRhinoNestSlice3D; }
        }

        /// <summary>
        /// The name of the command in local language
        /// </summary>
        public override string LocalName
        {
            get { return RNLocalization.Localize.comRhinoNestSlice3D; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {

            // A fresh control object is built on every run, and only the returned boolean decides
            // the command's result.
            bool isRun = CommandManager.RunCommand<RhinoNestSlice3DControl>(new RhinoNestSlice3DControl());
            if (isRun == false)
            {
                return Result.Failure;
            }
            return Result.Success;

        }

    }
}
