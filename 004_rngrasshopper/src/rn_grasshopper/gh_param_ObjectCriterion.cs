/*
 * Provides the Grasshopper wrapper and the input parameter for the kernel's ObjectCriterion enum.
 * The parameter is an integer parameter whose named values are generated from the enum. The
 * wrapper's CastFrom turns such a GH_Integer into the enum member with the same number.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;


namespace rn_grasshopper
{
    /// <summary>
    /// Wraps an ObjectCriterion value; a new instance starts at GivenOrientationAsBasicOne.
    /// </summary>
    public sealed class gh_goo_ObjectCriterion : GH_Goo<RhinoNestKernel.Nesting.ObjectCriterion>
    {
        public gh_goo_ObjectCriterion()
        {
            this.Value = RhinoNestKernel.Nesting.ObjectCriterion.GivenOrientationAsBasicOne;
        }
        public gh_goo_ObjectCriterion(RhinoNestKernel.Nesting.ObjectCriterion value)
        {
            this.Value = value;
        }

        public override bool IsValid => true;
        public override string TypeDescription => "";
        public override string TypeName => typeof(RhinoNestKernel.Nesting.ObjectCriterion).ToString();

        /// <summary>
        /// Only GH_Integer sources convert; any other type makes the cast throw
        /// InvalidCastException, which yields false. The integer maps straight to the enum by
        /// number, so 2 becomes (ObjectCriterion)2.
        /// </summary>
        public override bool CastFrom(object source)
        {
            try
            {
                var v = (GH_Integer)source;
                this.Value = (RhinoNestKernel.Nesting.ObjectCriterion)v.Value;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            return true;
        }

        public override IGH_Goo Duplicate() => new gh_goo_ObjectCriterion(this.Value);

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// Hidden integer parameter that offers each ObjectCriterion member by name and sets its
    /// persistent data to 0 by default.
    /// </summary>
    public class gh_param_ObjectCriterion : Param_Integer
    {
        public gh_param_ObjectCriterion()
        {
            this.Name = "Object Criteria";
            this.NickName = "Criteria";
            this.Category = "RhinoNest";
            this.SubCategory = "Nesting input";

            var enumNames = Enum.GetNames(typeof(RhinoNestKernel.Nesting.ObjectCriterion));
            var enumValues = Enum.GetValues(typeof(RhinoNestKernel.Nesting.ObjectCriterion));
            // Enum.GetNames and Enum.GetValues return members in the same order, so index i pairs
            // each name with its own value.
            for (var i = 0; i < enumNames.Length; i++)
            {
                var ename = enumNames[i];
                var eval = (int)enumValues.GetValue(i);
                this.AddNamedValue(ename, eval);
            }
            SetPersistentData(new GH_Integer(0));
        }

        public static readonly Guid _id = new Guid("6B265E59-BAA6-46E8-BD4E-0DB972D02FEC");
        public override Guid ComponentGuid => _id;

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Both prompt overrides return cancel, so setting a value through the parameter's prompts
        /// changes nothing; values come from wires or persistent data.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Integer> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_Integer value)
        {
            return GH_GetterResult.cancel;
        }

    }
}
