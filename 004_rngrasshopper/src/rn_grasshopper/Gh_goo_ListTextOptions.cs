/*
 * Lets a ListType choice be picked and passed in Grasshopper. The goo wraps one ListType value and
 * is filled only from a GH_Integer. The hidden integer parameter lists every ListType member as a
 * named value, so the user picks a name but the wire carries the integer. The goo's CastFrom turns
 * that integer back into the enum.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using RhinoNestKernel.List;
using gte = Grasshopper.Kernel.GH_ComponentParamServer;

namespace rn_grasshopper
{
    public class Gh_goo_ListTextOptions : GH_Goo<ListType>
    {
        public Gh_goo_ListTextOptions(ListType value)
        {
            this.Value = value;
        }

        public Gh_goo_ListTextOptions()
        {
            // Sets the default explicitly to 0, so a goo built without an argument holds the same
            // value the parameter below stores by default.
            this.Value = (ListType)0;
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
                return string.Empty;
            }
        }

        public override string TypeName
        {
            get
            {
                return typeof(ListType).ToString();
            }
        }

        /// <summary>
        /// Only a GH_Integer source succeeds; other types throw InvalidCastException, which is
        /// caught and reported as false. The integer is cast without a range check, so a number
        /// outside the enum's members is kept as is.
        /// </summary>
        public override bool CastFrom(object source)
        {
            try
            {
                GH_Integer temp = (GH_Integer)source;
                Value = (ListType)temp.Value;
                return true;
            }
            catch (InvalidCastException)
            {
            }

            return false;
        }

        /// <summary>
        /// We simply return a clone of ourselves.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new Gh_goo_ListTextOptions(Value);
        }

        /// <summary>
        /// Text that should be displayed in the param UI and in the Data Stream Manager.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// Integer parameter whose named values mirror ListType, so a picked name stays in step with
    /// the goo's integer-to-enum cast.
    /// </summary>
    public class Gh_param_ListTextOptions : Param_Integer
    {
        public Gh_param_ListTextOptions()
        {
            Name = "ListTextOptions";
            NickName = "List type";
            Description = "Description";
            Category = "RhinoNest";
            SubCategory = "Tools";

            // Enum.GetNames and Enum.GetValues return their entries in the same order, sorted by
            // underlying value, so index i pairs each name with its own value.
            string[] names = Enum.GetNames(typeof(ListType));
            Array values = Enum.GetValues(typeof(ListType));

            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                // Unboxing the enum value to int works only while ListType's underlying type is
                // int; any other underlying type makes this cast throw.
                int value = (int)values.GetValue(i);
                AddNamedValue(name, value);
            }
            // The stored default, 0, matches the goo's parameterless constructor.
            SetPersistentData(new GH_Integer(0));
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("be1d8879-4f15-4f24-a84e-395c760fe0dc"); }
        }

        /// <summary>
        /// Hidden keeps the parameter off the component toolbar; it is still usable when created in
        /// code.
        /// </summary>
        public override GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.hidden; } }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns accept without touching the ref list, so no prompt is shown and no values are
        /// set.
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
