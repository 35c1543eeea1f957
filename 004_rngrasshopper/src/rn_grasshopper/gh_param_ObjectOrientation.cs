/*
 * Provides the Grasshopper wrapper and the input parameter for the kernel's ObjectOrientation
 * enum, in the same way as the criterion pair. The parameter lists every enum member as a named
 * integer value, and the wrapper's CastFrom converts a GH_Integer into the matching enum member. A
 * click handler replaces the parameter's persistent data with the integer held in a menu item's
 * Tag and then re-solves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

namespace rn_grasshopper
{
    /// <summary>
    /// Wraps an ObjectOrientation value; a new instance starts at Angle90.
    /// </summary>
    public sealed class gh_goo_ObjectOrientation : GH_Goo<RhinoNestKernel.Nesting.ObjectOrientation>
    {
        public gh_goo_ObjectOrientation()
        {
            this.Value = RhinoNestKernel.Nesting.ObjectOrientation.Angle90;
        }
        public gh_goo_ObjectOrientation(RhinoNestKernel.Nesting.ObjectOrientation value)
        {
            this.Value = value;
        }

        public override bool IsValid => true;
        public override string TypeDescription => "";
        public override string TypeName => typeof(RhinoNestKernel.Nesting.ObjectOrientation).ToString();

        /// <summary>
        /// Accepts only GH_Integer; any other source type fails the cast and returns false. The
        /// integer maps by number, so 0 becomes (ObjectOrientation)0.
        /// </summary>
        public override bool CastFrom(object source)
        {
            try
            {
                var v = (GH_Integer)source;
                this.Value = (RhinoNestKernel.Nesting.ObjectOrientation)v.Value;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            return true;
        }

        public override IGH_Goo Duplicate() => new gh_goo_ObjectOrientation(this.Value);

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// Hidden integer parameter that the object creator component registers as its Freedom input.
    /// </summary>
    public class gh_param_ObjectOrientation : Param_Integer
    {
        public gh_param_ObjectOrientation()
        {
            this.Name = "Object Freedom";
            this.NickName = "Freedom";
            this.Category = "RhinoNest";
            this.SubCategory = "Nesting input";

            var enumNames = Enum.GetNames(typeof(RhinoNestKernel.Nesting.ObjectOrientation));
            var enumValues = Enum.GetValues(typeof(RhinoNestKernel.Nesting.ObjectOrientation));
            // Names and values come back in the same member order, so index i pairs each name with
            // its value.
            for (var i = 0; i < enumNames.Length; i++)
            {
                var ename = enumNames[i];
                var eval = (int)enumValues.GetValue(i);
                this.AddNamedValue(ename, eval);
            }
                // The persistent default is integer 0 (Fixed), not the goo's Angle90 default.
                SetPersistentData(new GH_Integer(0));
        }

        private readonly Guid _ComponentGuid = new Guid("1E1BCB5C-4DC4-41E4-9E06-701F304207DB");
        public override Guid ComponentGuid => _ComponentGuid;

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => RhinoNestHelpers.ImageResources.IconRhinoNestObjectFreedom;



        /// <summary>
        /// Returning cancel makes both set prompts do nothing; values come from wires, persistent
        /// data or the click handler below.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Integer> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_Integer value)
        {
            return GH_GetterResult.cancel;

        }


        #region Custom Menu Item
        private void menuitem_effectiveness_Click(object sender, EventArgs e)
        {
            // A direct cast: a null sender returns early, and the item's Tag is then unboxed to
            // int for the new value.
            var i = (ToolStripItem)sender;
            if (i == null) return;
            
            // Clearing and then appending one value at path {0} leaves exactly the chosen integer
            // in persistent data; ExpireSolution(true) then recomputes with it.
            PersistentData.Clear();
            PersistentData.Append(new GH_Integer((int)i.Tag), new GH_Path(0));
            ExpireSolution(true);
        }
        #endregion
    }
}
