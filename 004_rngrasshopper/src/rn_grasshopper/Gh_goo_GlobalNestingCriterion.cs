/*
 * Wraps a GlobalNestingCriterion enum value as Grasshopper goo so it can travel through parameters
 * and wires. The only accepted cast source is a GH_Integer, whose number becomes the enum value.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using RhinoNestKernel.Nesting;

namespace rn_grasshopper
{
    public class Gh_goo_GlobalNestingCriterion : GH_Goo<GlobalNestingCriterion>
    {
        public Gh_goo_GlobalNestingCriterion(GlobalNestingCriterion value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Leaves Value at the enum's default, the member with underlying value 0.
        /// </summary>
        public Gh_goo_GlobalNestingCriterion()
        {
        }

        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "";
            }
        }

        public override string TypeName
        {
            get
            {
                return typeof(GlobalNestingCriterion).ToString();
            }
        }

        /// <summary>
        /// Any source that is not a GH_Integer makes the direct cast throw InvalidCastException,
        /// which is caught and reported as false. Any integer is accepted, including one with no
        /// named member; ToString then prints the bare number.
        /// </summary>
        public override bool CastFrom(object source)
        {
            try
            {
                GH_Integer temp = (GH_Integer)source;
                Value = (GlobalNestingCriterion)temp.Value;
                return true;
            }
            catch (InvalidCastException)
            { }

            return false;
        }

        /// <summary>
        /// We simply return a clone of ourselves.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            // The enum is a value type, so the new goo holds its own copy and is not tied to this
            // one.
            return new Gh_goo_GlobalNestingCriterion(Value);
        }

        /// <summary>
        /// Text that should be displayed in the param UI and in the Data Stream Manager.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
