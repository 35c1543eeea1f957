/*
 * Turns a list of arbitrary Grasshopper inputs into RhinoNest nesting objects and gives every one
 * of them the same nesting settings. SolveInstance passes the raw items to
 * NestingHelpers.CollectNestingObjects. It then builds one parameter template from the kernel
 * default, overridden by whichever of copies, priority, criterion and orientation could be read.
 * Each collected object gets its own parameters instance made from that template. The results are
 * output wrapped in gh_goo_RhinoNestObject, whose ToString lists the wrapped object's public
 * properties by reflection.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System.Reflection;
using System.Linq;
using Rhino.Geometry;
using RhinoNestKernel.Kernel;
using System.Runtime.CompilerServices;

namespace rn_grasshopper
{
    /// <summary>
    /// Add some physical items to the nesting project
    /// </summary>
    public sealed class gh_RhinoNestObjecCreator : GH_Component
    {
        #region Input Variables
        /// <summary>
        /// Input indices returned by pManager at registration; SolveInstance reads each input by
        /// these indices rather than by fixed numbers.
        /// </summary>
        int _copies, _criterion, _priority, _geometry, _orientation;
        #endregion
        public gh_RhinoNestObjecCreator()
          : base("RhinoNestObject", "RhinoNestObject creator", "", "RhinoNest", "Nesting")
        { }

        private readonly Guid _ComponentGuid = new Guid("3F4C6B38-941C-4AED-8AF3-9ED9F4B8B92A");
        public override Guid ComponentGuid => _ComponentGuid;

        protected override System.Drawing.Bitmap Icon => RhinoNestHelpers.ImageResources.IconRhinoNestObject;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            //* Nesting items

            _geometry = pManager.AddGenericParameter(RNLocalization.Localize.gh_NestingItems, "It", RNLocalization.Localize.gh_NestingItemsDescription,
                GH_ParamAccess.list);

            //* Number of copies of this object
            _copies = pManager.AddIntegerParameter("Copy", RNLocalization.Localize.sCopies, RNLocalization.Localize.sNumber_of_copies_to_nest,
                GH_ParamAccess.item, 1);
            //* Nesting priority.
            _priority = pManager.AddIntegerParameter("Priority", RNLocalization.Localize.sPriority, RNLocalization.Localize.sObject_nesting_priority,
                GH_ParamAccess.item, 1);

            //* Nesting criterion
            _criterion = pManager.AddParameter(new gh_param_ObjectCriterion(), "Criterium", RNLocalization.Localize.sCriterion,
                RNLocalization.Localize.sCriterion, GH_ParamAccess.item);

            //* Nesting Freedom
            _orientation = pManager.AddParameter(new gh_param_ObjectOrientation(), "Freedom", RNLocalization.Localize.sFreedom,
                RNLocalization.Localize.sFreedom, GH_ParamAccess.item);

            //* Set optional variables
            pManager[2].Optional = true;
            // Indices follow registration order: 2 is Priority and 3 is Criterion, so both may be
            // left unconnected; geometry, copies and orientation are not marked optional here.
            pManager[3].Optional = true;

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            //* output
            int oList = pManager.AddParameter(new gh_param_RhinoNestObject(),
                    "RNObjects", "O", "Nesting input", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<object> items = new List<object>();

            // Stops with no output when the item list cannot be read, for example before anything
            // is connected.
            if (!DA.GetDataList(_geometry, items)) return;

            RhinoNestKernel.ObjectManager objects;
            // A false return ends the solve without a message of its own; only a collection that
            // succeeds but is empty reaches the error below.
            if (!RhinoNestHelpers.NestingHelpers.CollectNestingObjects(items, out objects)) return;

            if (objects.Objects.Count < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid input, impossible to generate valid nesting objects");
                return;
            }

                       
            //* Set up template nesting options  
            var template = RhinoNestKernel.Nesting.RhinoNestObjectParameters.Default;

            //* Set copies
            int copies = 0;
            // Each setting replaces the Default value only when its input was actually read. The
            // copies local is reused as scratch storage for the priority read that follows.
            if (DA.GetData(_copies, ref copies)) template.Copies = copies;

            //* set priority
            if (DA.GetData(_priority, ref copies)) template.Priority = copies;

            //* set criterion
            gh_goo_ObjectCriterion criterion_input = null;
            // criterion_input is dereferenced only after GetData reports success; the orientation
            // read below follows the same pattern.
            if (DA.GetData(_criterion, ref criterion_input))
                template.Criterion = criterion_input.Value;
            
            //* set orientation
            gh_goo_ObjectOrientation orientation_input = null;
            if (DA.GetData(_orientation, ref orientation_input))
                template.Orientation = orientation_input.Value;


            foreach (var o in objects.Objects)
            {
                // Every object receives its own new instance constructed from the shared template,
                // not the template reference itself.
                o.Value.Parameters = new RhinoNestKernel.Nesting.RhinoNestObjectParameters(template);
            }
           
            var rnObjects = new List<gh_goo_RhinoNestObject>();
            foreach (var o in objects.Objects)
                rnObjects.Add(new gh_goo_RhinoNestObject(o.Value));
            // Output index 0 is the single RNObjects list registered in RegisterOutputParams.
            var result = DA.SetDataList(0, rnObjects);
        }
    }

    #region Goo_Objects

    /// <summary>
    /// Grasshopper wrapper around one kernel RhinoNestObject. IsValid is always true, and Duplicate
    /// wraps the same object reference, so duplicates share the underlying object.
    /// </summary>
    public sealed class gh_goo_RhinoNestObject : GH_Goo<RhinoNestKernel.Kernel.Items.RhinoNestObject>
    {
        public gh_goo_RhinoNestObject() { }
        public gh_goo_RhinoNestObject(RhinoNestKernel.Kernel.Items.RhinoNestObject val)
        {
            this.Value  = val;
        }

        public override bool IsValid => true;
        public override string TypeDescription => "RhinoNestObject";
        public override string TypeName => typeof(gh_goo_RhinoNestObject).ToString();
        public override IGH_Goo Duplicate() => new gh_goo_RhinoNestObject(Value);
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Read and Write only delegate to GH_Goo; nothing of the wrapped object is read or
            // written here.
            return base.Read(reader);
        }
        public override string ToString()
        {

            var s = new System.Text.StringBuilder();
            // Builds one "Name: value" line for each public property of the wrapped object's
            // runtime type, so properties added to the kernel type appear without changes here.
            Value.GetType().GetProperties().ToList().ForEach(p =>
                s.AppendLine(string.Format("{0}: {1}", p.Name, p.GetValue(Value)))
            );
            return s.ToString();

        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }


    }

    #endregion
}
