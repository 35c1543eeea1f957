/*
 * Grasshopper parameter that carries gh_goo_RhinoNestObject values. It is hidden from the toolbar
 * and has a fixed GUID and its own icon.
 */
using System;
using RhinoNestKernel.Kernel.Items;
using Grasshopper.Kernel.Types;
using RhinoNestHelpers;

namespace rn_grasshopper
{
    public class gh_param_RhinoNestObject: Grasshopper.Kernel.GH_Param<gh_goo_RhinoNestObject>
    {
        public gh_param_RhinoNestObject() : base(new Grasshopper.Kernel.GH_InstanceDescription("RhinoNestObject", "rn_Object", "", "RhinoNest", "Nesting")) { }

        /// <summary>
        /// A fixed GUID lets saved definitions find this parameter again.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("F9501819-A49F-4F31-A7D4-CE3AE83B9830"); } } 

        public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.hidden; } }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ImageResources.IconRhinoNestObject;
            }
        }
    }
}
