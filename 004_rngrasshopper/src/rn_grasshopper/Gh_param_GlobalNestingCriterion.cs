/*
 * Offers the GlobalNestingCriterion members as named integer values on a hidden Grasshopper
 * parameter. The user picks a member by name and the wire carries its integer, which
 * Gh_goo_GlobalNestingCriterion's CastFrom turns back into the enum.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using RhinoNestKernel.Kernel.Sheet;
using Rhino.Geometry;
using RhinoNestKernel.Nesting;
using RhinoNestHelpers;

namespace rn_grasshopper
{
    public class Gh_param_GlobalNestingCriterion : Param_Integer
    {
        public Gh_param_GlobalNestingCriterion()
        {
            Name = "Global criteria";
            NickName = "GlobalCriteria";
            Category = "RhinoNest";
            SubCategory = "Nesting";

            string[] names = Enum.GetNames(typeof(GlobalNestingCriterion));
            Array values = Enum.GetValues(typeof(GlobalNestingCriterion));

            // Names and values come back in the same underlying-value order, so index i pairs
            // them; the int unboxing relies on the enum's underlying type being int.
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                int value = (int)values.GetValue(i);
                AddNamedValue(name, value);
            }
            // The stored default is the integer 3, that is, whichever member has underlying value
            // 3.
            SetPersistentData(new GH_Integer(3));
        }

        // We need a static GUID for each parameter so that Grasshopper can recognize it.
        private static readonly Guid _componentGuid = new Guid("94301CA0-8CCF-4B80-8C56-C23DD29D5EA2");

        /// <summary>
        /// Returns the same static GUID on every call, so saved definitions keep finding this
        /// parameter.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return _componentGuid; }
        }

        public override GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.hidden; } }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ImageResources.IconRhinoNestNestingGlobalCriterion;
            }
        }

        /// <summary>
        /// Both prompt overrides return accept and leave their ref argument unchanged, so no input
        /// prompt is shown.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Integer> values)
        {
            return GH_GetterResult.accept;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_Integer value)
        {
            return GH_GetterResult.accept;
        }
    }
}
