/*
 * Cuts a single geometry into slices along a direction and outputs the slice geometry, optionally
 * remapped onto the XY plane. SolveInstance checks the license, reads all seven inputs and aborts
 * on the first one that cannot be read. It then configures a RhinoNestSlice3D starting from the
 * kernel's default parameters. It calls ComputeInitialSlicePoint before Compute, flattens the
 * nested OutputSlices into one list, and either passes that list through RhinoNestRemap or outputs
 * it unchanged.
 */
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace rn_grasshopper {
    /// <summary>
    /// RhinoNest component main Slice
    /// </summary>
    public class Gh_Slice3d : GH_Component
    {
        #region Invariables
        /// <summary>
        /// Input indices stored at registration and used by SolveInstance to fetch each value.
        /// </summary>
        int _dir, _geo, _step, _count, _remap, _solid, _thickness;
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public Gh_Slice3d()
          : base("Slice3d", "Slice",
              "Sliceing tool",
              "RhinoNest", "Tools")
        {
        }

        /// <summary>
        /// Guid this component
        /// </summary>
        private readonly Guid _ComponentGuid = new Guid("B547EC9C-D4B9-4A26-86C3-2D797BBCE810");

        /// <summary>
        /// Guid this component
        /// </summary>
        public override Guid ComponentGuid => _ComponentGuid;

         /// <summary>
         /// Lets Grasshopper draw a preview of the output; both draw overrides below only defer to
         /// the base implementation.
         /// </summary>
         public override bool IsPreviewCapable => true;

        /// <summary>
        /// The icon
        /// </summary>
        protected override System.Drawing.Bitmap Icon => RhinoNestHelpers.ImageResources.ICO_RN_slice3D;

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            base.DrawViewportMeshes(args);
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {

            base.DrawViewportWires(args);

        }


        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            //* Geometry to slice
            _geo = pManager.AddGeometryParameter("geo", "geo", "Geometry to slice", GH_ParamAccess.item);

            //Double "Step"
            _step = pManager.AddNumberParameter("Step", "Step", "Step height", GH_ParamAccess.item,1);

            //Double thickness
            _thickness = pManager.AddNumberParameter("thickness", "thickness", "thickness", GH_ParamAccess.item, 0);

            //Int "Divisions"
            _count = pManager.AddIntegerParameter("Count", "#Div", "Number of divisions, -1 all divisions", GH_ParamAccess.item, 20);

            //Bool "Solid"
            _solid = pManager.AddBooleanParameter("solid", "solid", "Create solid output", GH_ParamAccess.item, true);

            //Bool "Remap"
            _remap = pManager.AddBooleanParameter("remap", "remap", "Remap output to Plane XY", GH_ParamAccess.item,true);

            //Vector
            _dir = pManager.AddVectorParameter("dir", "dir", "Slice direction", GH_ParamAccess.item, Rhino.Geometry.Vector3d.ZAxis);

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("slices", RNLocalization.Localize.sSlice, "", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Clears messages left by the previous solve so they do not carry over into this one.
            this.ClearRuntimeMessages();

            // Without a valid license the component stops here and sets no output.
            if (!RhinoNestHelpers.NestingHelpers.ValidateLicense(this)) return;

            var parameters = new RhinoNestKernel.Slice3D.Slice3DParameters();

            GeometryBase geo = null;
            double step = 0;
            double thickness = 0;
            Vector3d dir = Vector3d.ZAxis;
            bool solid = false, remap = false;
            int division = 0;


            // Every input except geo carries a default (step 1, thickness 0, count 20, solid and
            // remap true, Z direction), so this chain mainly stops when no geometry is connected
            // or an input has been emptied.
            if (!DA.GetData(_geo, ref geo)) return;
            if (!DA.GetData(_step, ref step)) return;
            if (!DA.GetData(_thickness, ref thickness)) return;
            if (!DA.GetData(_count, ref division)) return;
            if (!DA.GetData(_solid, ref solid)) return;
            if (!DA.GetData(_remap, ref remap)) return;
            if (!DA.GetData(_dir, ref dir)) return;

            // Parameters start from the kernel default, and only these five fields are
            // overwritten. Step becomes Distance and Count becomes Divisions, where -1, per the
            // input description, means all divisions.
            var slice3d = new RhinoNestKernel.Slice3D.RhinoNestSlice3D() { Parameters = RhinoNestKernel.Slice3D.Slice3DParameters.Default };
            slice3d.Parameters.CreateSolid = solid;
            slice3d.Parameters.Direction = dir;
            slice3d.Parameters.Distance = step;
            slice3d.Parameters.Divisions = division;                        
            slice3d.Parameters.Thickness = thickness;
            // AddGeometry takes a collection, so the single input geometry is wrapped in a
            // one-element array.
            slice3d.AddGeometry(new[] { geo });

            // The initial slice point is computed first, and Compute then fills OutputSlices,
            // which the loop below reads.
            var result = slice3d.ComputeInitialSlicePoint();

            result = slice3d.Compute();

            var outList = new List<GeometryBase>();
            // OutputSlices is nested three deep: outer entries, their inner items, then each
            // item's Slices. Only SliceGeometry of every slice is kept, so for example 2 outer × 3
            // inner × 4 slices flatten into 12 geometries in that order.
            foreach (var o in slice3d.OutputSlices)
            {
                foreach (var oo in o)
                    foreach (var s in oo.Slices)
                    {
                        outList.Add(s.SliceGeometry);
                    }
            }
                        
            if (remap)
            {
                // Remap receives the flat slice list and runs Compute; the transformed geometry,
                // not outList, is what goes to output 0.
                var remap3d = new RhinoNestKernel.Remap.RhinoNestRemap();
                remap3d.SetObjects(outList);
                var ress = remap3d.Compute();
                var r = remap3d.GetTransformedGeometry();
                var result2 = DA.SetDataList(0, r);
            }
            else
            {
                // Without remap, the slices go out in the same order they were collected.
                var result2 = DA.SetDataList(0, outList);
            }
        }
    }
}
