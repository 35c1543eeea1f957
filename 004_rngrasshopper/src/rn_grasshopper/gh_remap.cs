using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel.List;
using RhinoNestKernel.Tools;
using System;

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace rn_grasshopper
{
    /// <summary>
    /// Remap 
    /// </summary>
    public class Gh_remap : GH_Component
    {
        private const string GeometryParamName = "Geometry";
        private const string TextTypeParamName = "TextType";
        private const string ListInsideParamName = "ListInside";
        private const string PrefixParamName = "prefix";
        private const string TextSizeParamName = "TextSize";

        private CancellationTokenSource cancellationSource;

        Progress<int> progress;

        RemapCompletedHandler completedHandler;

        private List<GH_GeometryGroup> resultGroups;

        /// <summary>
        /// Set when a finished run's groups wait for the solve that completedHandler starts to
        /// output them.
        /// </summary>
        private bool resultsReady;

        /// <summary>
        /// The TS input: the labels' height.
        /// </summary>
        private double textSize;

        private delegate void RemapCompletedHandler();

        public Gh_remap()
          : base("Remap", "Remap", "", "RhinoNest", "Tools")
        {
            completedHandler = () => ExpireSolution(true);
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("f7558d5b-bf63-4256-a7ea-1b81a04565bd");
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return RhinoNestHelpers.ImageResources.ICO_RN_remap;
            }
        }

        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance(); 
            
        }

        /// <summary>
        /// Expires every recipient of every output, so downstream components take the groups that
        /// the solve after a run outputs.
        /// </summary>
        protected override void ExpireDownStreamObjects()
        {   
            foreach (var output in base.Params.Output)
            {
                foreach (var recipient in output.Recipients)
                {
                    recipient.ExpireSolution(true);
                }
            }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter(GeometryParamName, "geom", "Geometry to remap", GH_ParamAccess.list);
            int listInsideIndex = pManager.AddBooleanParameter(ListInsideParamName, "list", "Enable list options", GH_ParamAccess.item, true);
            // An empty default gives names made of the running number alone.
            int prefixIndex = pManager.AddTextParameter(PrefixParamName, "tag", "Text prefix for list", GH_ParamAccess.item, string.Empty);
            int textSizeIndex = pManager.AddNumberParameter(TextSizeParamName, "TS", "Text size", GH_ParamAccess.item, 10.0);
            Gh_param_ListTextOptions textTypeParam = new Gh_param_ListTextOptions();
            
            int textTypeIndex = pManager.AddParameter(textTypeParam, TextTypeParamName, textTypeParam.NickName, textTypeParam.Description, GH_ParamAccess.item);
            
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            
            int outIndex = pManager.AddGroupParameter("out", "out", "Remaped items with annotations", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override async void SolveInstance(IGH_DataAccess DA)
        {
            if (resultsReady)
            {
                resultsReady = false;
                DA.SetDataList(0, resultGroups);
                return;
            }
            // A run already in flight is cancelled first, because SolveInstance is async void and
            // a new solve can start before the previous awaits finish.
            if (cancellationSource != null)
            {
                this.cancellationSource.Cancel();
            }
            ClearRuntimeMessages();
            if (RhinoNestHelpers.NestingHelpers.ValidateLicense(this))
            {
                // A fresh list per solve, so groups from an earlier run never reach the output;
                // AddRemapItemGroup appends to whatever list this field holds at that moment.
                resultGroups = new List<GH_GeometryGroup>();
                var gooList = new List<object>();
                DA.GetDataList(GeometryParamName, gooList);
                var inputItems = ToInputItems(gooList);
                // With no Brep or Mesh inputs the output is left unset and the completion handler
                // is not invoked.
                if (inputItems.Count > 0)
                {
                    var remap = new Remap();
                    cancellationSource = new System.Threading.CancellationTokenSource();
                    await remap.SetInput(inputItems, cancellationSource.Token, progress);
                    await remap.SortItemsToRemap(cancellationSource.Token, progress);
                    // This step alone passes no progress reporter; the others pass the progress
                    // field.
                    await remap.ComputeItemsTransform(RhinoNestKernel.Remap.MinimizeCriterion.X, cancellationSource.Token, null);
                    await remap.PositionItems(cancellationSource.Token, progress);

                    int textType = 0;
                    bool hasTextType = DA.GetData(TextTypeParamName, ref textType);
                    // A text type of 0 skips naming and list annotations entirely; any other value
                    // is cast to ListType.
                    if (textType != 0)
                    {
                        int nameIndex = 0;
                        string prefix = string.Empty;
                        bool hasPrefix = DA.GetData(PrefixParamName, ref prefix);
                        // Names run from 0 in RemapItems order, so with prefix "P" and three items
                        // they become P0, P1 and P2.
                        remap.RemapItems.ForEach(delegate (RhinoNestKernel.Tools.RemapItem item)
                        {
                            item.Name = string.Format("{0}{1}", prefix, nameIndex++);
                        });
                        bool listInside = false;
                        DA.GetData(ListInsideParamName, ref listInside);
                        DA.GetData(TextSizeParamName, ref textSize);
                        foreach (RemapItem remapItem in remap.RemapItems)
                        {
                            // Annotations are built only after every item is named, because each
                            // one takes the item's Name.
                            remapItem.ListInfo = Geometry.NestingHelper.CreateListInfo(remapItem.InputObject, (ListType)textType, remapItem.Name, listInside, textSize, 1.0, 0.1, new Transform?(remapItem.TransformToCenter));
                        }
                    }
                    remap.RemapItems.ForEach(AddRemapItemGroup);
                    resultsReady = true;
                    // Cleared so that the next solve finds no source left to cancel once this run
                    // has finished.
                    cancellationSource = null;
                    // Invoked through the document editor so that the handler runs on the UI
                    // thread and not on the thread that resumed after the awaits.
                    Grasshopper.Instances.DocumentEditor.Invoke(completedHandler);
                }

                
            }
        }

        /// <summary>
        /// A goo that is neither GH_Brep nor GH_Mesh is dropped without a warning, so the result
        /// can be shorter than the input list.
        /// </summary>
        private List<InputItem> ToInputItems(List<object> items)
        {
            List<InputItem> inputItems = new List<InputItem>();
            List<object>.Enumerator enumerator = items.GetEnumerator();
            {
                while (enumerator.MoveNext())
                {
                    object goo = enumerator.Current;
                    var brep = (goo as GH_Brep);
                    if (brep != null)
                        inputItems.Add(new InputItem
                        {
                            Id = brep.ReferenceID,
                            Geometry = brep.Value,
                        });
                    var mesh = (goo as GH_Mesh);
                    if (mesh != null)
                        inputItems.Add(new InputItem
                        {
                            Id = mesh.ReferenceID,
                            Geometry = mesh.Value
                        });
                }
                return inputItems;
            }
        }

        /// <summary>
        /// Each item becomes one group of duplicates, moved by its EndTransform; the input geometry
        /// is left untransformed. Geometry of any type other than Brep or Mesh is left out of the
        /// group. The item's list texts join it, lying on it.
        /// </summary>
        private void AddRemapItemGroup(RhinoNestKernel.Tools.RemapItem remapItem)
        {
            GH_GeometryGroup consolidated = new GH_GeometryGroup();
            remapItem.InputObject.ContainedGeometry.ForEach(delegate (Rhino.Geometry.GeometryBase geometry)
            {
                var geomDuplicate = geometry.Duplicate();
                geomDuplicate.Transform(remapItem.EndTransform);
                if (geomDuplicate is Brep)
                {
                    consolidated.Objects.Add(new GH_Brep(geomDuplicate as Brep));
                }
                if (geomDuplicate is Mesh)
                {
                    consolidated.Objects.Add(new GH_Mesh(geomDuplicate as Mesh));
                }
            });
            // The labels were made on the item as TransformToCenter lays it, so CenterToEnd takes
            // them on with it. No goo holds a text: a text or a dot goes in as its outline curves.
            remapItem.ListInfo?.Geometry.ForEach(label =>
            {
                var placed = label.Duplicate();
                placed.Transform(remapItem.CenterToEnd);
                var textEntity = placed as TextEntity ?? (placed is TextDot dot ? new TextEntity { Text = dot.Text, TextHeight = textSize, Plane = new Plane(dot.Point, Vector3d.ZAxis) } : null);
                foreach (var curve in textEntity?.Explode() ?? new[] { (Curve)placed })
                    consolidated.Objects.Add(new GH_Curve(curve));
            });
            resultGroups.Add(consolidated);
        }
    }
}
