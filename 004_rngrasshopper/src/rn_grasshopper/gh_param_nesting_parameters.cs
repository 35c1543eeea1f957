/*
 * Builds the global nesting settings object and carries it between Grasshopper components.
 * gh_nesting_parameters reads the criterion, two distances, time, variants and the rectangle-shape
 * flag into a new RhinoNestNestingParameters. It outputs that object wrapped in
 * gh_goo_nesting_parameters. The wrapper substitutes RhinoNestNestingParameters.GHDefault whenever
 * it holds nothing, and gh_param_nesting_parameters, the parameter type of the output, starts with
 * that same GHDefault as its persistent value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace rn_grasshopper
{
    /// <summary>
    /// The parameterless constructor leaves the value unset; the Value override below covers that
    /// case.
    /// </summary>
    public class gh_goo_nesting_parameters : GH_Goo<RhinoNestKernel.Nesting.RhinoNestNestingParameters>
    {
        public gh_goo_nesting_parameters() { }

        public gh_goo_nesting_parameters(RhinoNestKernel.Nesting.RhinoNestNestingParameters value)
        {
            this.Value = value;
        }

        public override bool IsValid => true;
        public override string TypeDescription => "";
        public override string TypeName => "";

        /// <summary>
        /// A null stored value reads as GHDefault, so Duplicate, ToString and any consumer never
        /// receive null from an empty wrapper. Assigning null stores null but still reads back as
        /// GHDefault.
        /// </summary>
        public override RhinoNestKernel.Nesting.RhinoNestNestingParameters Value { get => base.Value ?? RhinoNestKernel.Nesting.RhinoNestNestingParameters.GHDefault; set => base.Value = value; }

        /// <summary>
        /// Wraps whatever Value returns, which is GHDefault when this wrapper is empty.
        /// </summary>
        public override IGH_Goo Duplicate() => new gh_goo_nesting_parameters(Value);

        public override string ToString()
        {

            var s = new System.Text.StringBuilder();
            // Lists every public property of the parameters object as a "Name: value" line via
            // reflection.
            Value.GetType().GetProperties().ToList().ForEach(p =>
             s.AppendLine(string.Format("{0}: {1}", p.Name, p.GetValue(Value)))
            );
            return s.ToString();

        }
    }

    #region RhinoNestNestParameters component
    public class gh_nesting_parameters : GH_Component
    {
        #region Input Variables
        /// <summary>
        /// Input indices captured at registration; SolveInstance reads each input by them.
        /// </summary>
        int _criterion, _time, _t_distance, _s_distance, _shape, _variant;
        #endregion

        public gh_nesting_parameters() : base("Nesting parameters", "NestingParam", "", "RhinoNest", "Nesting")
        { }

        private readonly Guid _ComponentGuid = new Guid("2DC25748-2988-41E8-A14A-4709C4CE20CD");

        /// <summary>
        /// Guid this component
        /// </summary>
        public override Guid ComponentGuid => _ComponentGuid;

        protected override System.Drawing.Bitmap Icon => RhinoNestHelpers.ImageResources.IconRhinoNestParameters;

        public void VariableParameterMaintenance()
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            this.ClearRuntimeMessages();

            //* Global nesting criterion
            Gh_param_GlobalNestingCriterion gookparam = new Gh_param_GlobalNestingCriterion();
            // The criterion parameter registers under its own Name, NickName and Description and
            // becomes input 0.
            _criterion = pManager.AddParameter(gookparam, gookparam.Name, gookparam.NickName, gookparam.Description, GH_ParamAccess.item);

            //* Double default = 0 () Distance between items
            _t_distance = pManager.AddNumberParameter("ItemToItemDistance", "Item2Item", "Distance between items", GH_ParamAccess.item, 0.0);

            //* Double default = 0 () Distance between items and sheet
            _s_distance = pManager.AddNumberParameter("ItemTosheetDistance", "Item2Sheet", "Distance between items and sheet", GH_ParamAccess.item, 0.0);

            //* Integer default 100 () Nesting time x sheet
            _time = pManager.AddIntegerParameter("Time", "time", "Nesting time x sheet", GH_ParamAccess.item, 100);

            //* Integer default 10 () Variants
            _variant = pManager.AddIntegerParameter("Variants", "Variants", "Variants x sheet", GH_ParamAccess.item, 10);
            
            //* Bool = false () Use rectangle shape
            _shape = pManager.AddBooleanParameter("Use rectangle shape", "useBB", "use the bounding box of the objects", GH_ParamAccess.item, false);

            // Index 0 is the criterion; it is the only optional input, and leaving it unconnected
            // keeps the criterion of a freshly constructed parameters object.
            pManager[0].Optional = true;

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            //* output
            int nestingpar = pManager.AddParameter(new gh_param_nesting_parameters(),
                    this.Name, this.NickName, this.Description, GH_ParamAccess.item);
            
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            
            Gh_goo_GlobalNestingCriterion criterion_input = null;
            // A fresh object is created on every solve; apart from Criterion when it is supplied,
            // only the five fields assigned below change from what its constructor gives.
            RhinoNestKernel.Nesting.RhinoNestNestingParameters nesting_parameters = new RhinoNestKernel.Nesting.RhinoNestNestingParameters();

            DA.GetData(_criterion, ref criterion_input);
            // The GetData result is not checked; a null criterion_input simply leaves the
            // constructor's criterion in place.
            if (criterion_input != null) nesting_parameters.Criterion = criterion_input.Value;
            double t_dist = 0.0;
            double s_dist = 0.0;
            // These starting values survive only when a read fails. Every input below has a
            // default (0, 0, 100, 10, false), so an unwired Time still yields 100, not 0.
            int variants = 20;
            int time = 0;
            bool shape = false;
            
            var b = DA.GetData(_t_distance, ref t_dist);
            var b1 = DA.GetData(_s_distance, ref s_dist);
            b = DA.GetData(_time, ref time);
            b = DA.GetData(_variant, ref variants);
            b = DA.GetData(_shape, ref shape);

            // Inputs map one to one: the shape flag to RectangularShape, the two distances to
            // item-to-item and item-to-sheet spacing, Time to TimeOut and Variants to
            // LimitVariants.
            nesting_parameters.RectangularShape = shape;
            nesting_parameters.DistanceItemToItem = t_dist;
            nesting_parameters.DistanceItemToSheet = s_dist;
            nesting_parameters.TimeOut = time;
            nesting_parameters.LimitVariants = variants;

            // Output 0 is the single nesting parameters item registered in RegisterOutputParams.
            var result = DA.SetData(0, new gh_goo_nesting_parameters(nesting_parameters));


        }
    }
    #endregion

    /// <summary>
    /// Persistent parameter for nesting settings; its default persistent value is GHDefault, the
    /// same value an empty wrapper reports.
    /// </summary>
    public class gh_param_nesting_parameters : GH_PersistentParam<gh_goo_nesting_parameters>
    {
        public gh_param_nesting_parameters()
          : base(new GH_InstanceDescription("Nesting parameters", "NestParam", "", "RhinoNest", "Nesting"))
        {
            SetPersistentData(new gh_goo_nesting_parameters(RhinoNestKernel.Nesting.RhinoNestNestingParameters.GHDefault));
        }

        /// <summary>
        /// A new Guid is built on each call, but always from the same fixed string, so the id never
        /// changes.
        /// </summary>
        public override Guid ComponentGuid => new Guid("51666FEF-6146-4153-A12F-D82D1099F839");

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => RhinoNestHelpers.ImageResources.IconRhinoNestParameters;

        protected override gh_goo_nesting_parameters InstantiateT()
        {
            return base.InstantiateT();
        }

        /// <summary>
        /// Both prompts cancel, so no value can be set through them; data comes from wires or from
        /// the GHDefault persistent value.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<gh_goo_nesting_parameters> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref gh_goo_nesting_parameters value)
        {
            return GH_GetterResult.cancel;
        }
    }
}
