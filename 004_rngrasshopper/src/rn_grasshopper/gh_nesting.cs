using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper;
using Grasshopper.Kernel.Parameters;

using Rhino.Geometry;

using RhinoNestKernel;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using RNLocalization;
using RhinoNestHelpers;

namespace rn_grasshopper
{
    public class gh_nesting : GH_Component
    {
        const double threshold = 5;


        /// <summary>
        /// Non-null exactly while a nesting run is awaited; a new solve uses it to cancel that run
        /// instead of starting a second one.
        /// </summary>
        CancellationTokenSource cts = null;

        delegate void UiUpdateDelegate();
        /// <summary>
        /// Expires this component's solution; invoked through the document editor so the expiry
        /// runs on the UI thread.
        /// </summary>
        UiUpdateDelegate m_del;

        /// <summary>
        /// Set when a finished run's results wait for the solve that m_del starts to output them.
        /// </summary>
        bool ready;

        /// <summary>
        /// Groups from the last finished run, one per partial result, each holding the sheet
        /// outline plus the parts placed on it.
        /// </summary>
        List<GH_GeometryGroup> res = new List<GH_GeometryGroup>();

        List<GH_Curve> nonNest = new List<GH_Curve>();

        public gh_nesting()
          : base("Nesting", "Nest", "", "RhinoNest", "Nesting")
        {
            m_del = () => ExpireSolution(true);
        }

        public override Guid ComponentGuid { get { return new Guid("99CCA49D-E876-4BFE-93CC-8C769F273E6A"); } }

        protected override System.Drawing.Bitmap Icon { get { return ImageResources.IconRhinoNestNesting; } }
        protected override System.Drawing.Bitmap Internal_Icon_24x24 { get { return ImageResources.IconRhinoNestNesting; } }

        public override bool IsPreviewCapable { get { return true; } }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            base.DrawViewportWires(args);
        }

        List<PartialResult> parts = null;

        /// <summary>
        /// Expires every recipient of every output with ExpireSolution(true), so anything
        /// downstream recomputes.
        /// </summary>
        protected override void ExpireDownStreamObjects()
        {
            foreach (var param in Params.Output)
            {
                foreach (var item in param.Recipients)
                {
                    item.ExpireSolution(true);
                }
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter(Localize.gh_NestingItems, "It", Localize.gh_NestingItemsDescription, GH_ParamAccess.list);
            pManager.AddCurveParameter(Localize.gh_NestingSheet, "S", Localize.gh_NestingSheetDescription, GH_ParamAccess.list);
            var param = new gh_param_nesting_parameters();
            int iParameters = pManager.AddParameter(param, Localize.gh_NestingParameters, "Parameters", Localize.gh_NestingParametersDescription, GH_ParamAccess.item);
            // Being optional, input 2 may be missing; GetData then fails and the default
            // parameters object is used.
            pManager[iParameters].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            int j = pManager.AddGroupParameter("Nested", "out Ok", "Nested objects", GH_ParamAccess.list);
            int k = pManager.AddGeometryParameter("NonNested", "out X", "NonNestedItems", GH_ParamAccess.list);
        }

        /// <summary>
        /// async void: Grasshopper sees this method finish at the first await; the continuation
        /// keeps the results and expires the solution, and the solve that follows outputs them.
        /// </summary>
        protected override async void SolveInstance(IGH_DataAccess DA)
        {
            ClearRuntimeMessages();

            if (ready)
            {
                ready = false;
                if (res.Count == 0)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Empty result");
                DA.SetDataList(0, res);
                DA.SetDataList(1, nonNest);
                return;
            }

            // Cleared before the license check, so an output pass after a failed check finds
            // nothing stale.
            res = new List<GH_GeometryGroup>();

            if (!NestingHelpers.ValidateLicense(this))
                return;


            parts = null;
            // A run is already awaited: cancel it and stop. The cancelled run's continuation
            // clears cts and calls SolveInstance again, which starts a fresh run.
            if (cts != null)
            {
                cts.Cancel();
                return;
            }

            List<object> items = new List<object>();
            List<Curve> sheets = new List<Curve>();
            gh_goo_nesting_parameters parameters = new gh_goo_nesting_parameters();

            bool rIti = DA.GetDataList(0, items);
            if (!rIti || !NestingHelpers.CollectNestingObjects(items, out ObjectManager comp))
                return;

            bool rIs = DA.GetDataList(1, sheets);
            if (!rIs || !TryConvertToSheet(sheets, out RhinoNestSheet sheet))
                return;

            // The result is not checked; with no parameters input, the freshly built default
            // object is passed on.
            bool rIpar = DA.GetData(2, ref parameters);

            RhinoNestNestingFull tokenSource = new RhinoNestNestingFull();
            var progress = new Progress<double>();
            // Subscribed before NestAsync so partial results raised during the run reach parts;
            // unsubscribed once the await returns.
            tokenSource.OnNestingPartialResult += ToDo;

            // Created before the await so a solve that arrives during the run sees a non-null cts.
            cts = new CancellationTokenSource();
            int nesting = await tokenSource.NestAsync(comp, new List<RhinoNestSheet>() { sheet }, parameters.Value, cts.Token, null);

            tokenSource.OnNestingPartialResult -= ToDo;
            // cts is cleared before recursing so the new solve starts a run rather than cancelling
            // again.
            if (cts.IsCancellationRequested)
            {
                cts.Dispose();
                cts = null;
                SolveInstance(DA);
            }
            else
            {
                cts.Dispose();
                cts = null;
                // With no partial results res stays empty; ready is still set below, so the output
                // pass outputs empty lists and repeats the warning.
                if (parts == null || parts.Count == 0)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Empty result");
                else
                {
                    parts.ForEach(res_ =>
                    {
                        GH_GeometryGroup group = new GH_GeometryGroup();
                        // Sheet outline is copied and shifted back by the sheet's translation (it
                        // moved the sheet to the origin), so it lies where it was given.
                        var curveTemp = res_.Sheet.OriginalCurve.DuplicateCurve();
                        // For example, a sheet translation of (100, 50, 0) moves the outline and
                        // every part by (-100, -50, 0).
                        Transform tra = Transform.Translation(-res_.Sheet.Translation);
                        if (curveTemp.Translate(-res_.Sheet.Translation))
                        {
                            group.Objects.Add(new GH_Curve(curveTemp));
                        }

                        res_.Panel.ForEach(res_2 =>
                        {
                            // The sheet's shift back is applied after the item's own placement
                            // transform, which places each part on the sheet where it was given.
                            Transform traFinal = tra * res_2.ToTransform();

                            List<GeometryBase> geos = new List<GeometryBase>();
                            // Item geometry is looked up by ItemIdent and duplicated before
                            // transforming, so the items' own geometry is not moved and each
                            // placed copy gets its own geometry.
                            comp.Objects[res_2.ItemIdent].ContainedGeometry.ForEach(geo => { GeometryBase dup = geo.Duplicate(); dup.Transform(traFinal); geos.Add(dup); });
                            geos.ForEach(geom =>
                            {
                                // Only Brep, Mesh and Curve geometry is output; any other geometry
                                // type is dropped from the group.
                                if (geom is Brep)
                                    group.Objects.Add(new GH_Brep(geom as Brep));
                                else if (geom is Mesh)
                                    group.Objects.Add(new GH_Mesh(geom as Mesh));
                                else if (geom is Curve)
                                    group.Objects.Add(new GH_Curve(geom as Curve));
                            });
                        });

                        res.Add(group);

                    });
                }

                // An item with any copies left adds its curves once, however many copies remain;
                // non-curve geometry is skipped, and items whose geometry is null are passed over.
                nonNest = new List<GH_Curve>();
                foreach (var item in comp.Objects)
                {
                    if (item.Value.Parameters.RemainingCopies > 0)
                    {
                        item.Value.ContainedGeometry?.ForEach(x =>
                        {
                            if (x is Curve)
                                nonNest.Add(new GH_Curve(x as Curve));
                        });
                    }

                }
                // ready is set before the expiry is queued, so the solve it triggers takes the
                // output branch instead of starting another run.
                ready = true;
                Grasshopper.Instances.DocumentEditor.Invoke(m_del);
            }
        }

        /// <summary>
        /// Only the first curve becomes the sheet; any further curves are ignored. An empty or null
        /// list fails so the solve stops.
        /// </summary>
        private bool TryConvertToSheet(List<Curve> sheets, out RhinoNestSheet sheet)
        {
            sheet = null;
            if (sheets == null || sheets.Count == 0)
                return false;
            else
            {
                sheet = new RhinoNestSheet(sheets[0], Rhino.UnitSystem.None, true);
                return true;
            }
        }

        /// <summary>
        /// Creates the list on the first partial result, so parts stays null when a run yields
        /// none.
        /// </summary>
        private void ToDo(object sender, PartialResult e)
        {
            if (parts == null)
                parts = new List<PartialResult>();

            parts.Add(e);
        }
    }
}
