/*
 * Runs a three-stage slicing job on background workers and reports its progress in the panel. The
 * stages are slicing, an optional remap, and listing. Each stage's completion handler starts the
 * next stage: the slice worker, then the remap worker, then the list worker. An error in any stage
 * goes straight to OnListingCompleted, which re-enables the controls and reports the outcome. The
 * stages share settings, the slicer's OutputSlices, sliceGeometries and labels through instance
 * fields, and stop early when isCancelled is set. KillControl tears down display hooks and locks,
 * and can first add the slices to the document.
 */
using ButtonEffects;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.List;
using RhinoNestKernel.Remap;
using RhinoNestKernel.Slice3D;
using RNLocalization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ProgressChangedEventArgs = RhinoNestKernel.Slice3D.ProgressChangedEventArgs;
using SliceLevel = RhinoNestKernel.Slice3D.SliceLevel;

namespace RhinoNest.Commands.Slice3D
{
    //Slice3D GUI Design
    public partial class RhinoNestSlice3DControl : RhinoNest.UI.Panels.PanelUserControl
    {
        //Bgworkers
        private readonly BackgroundWorker sliceWorker;

        /// <summary>
        /// Runs DoRemapping after slicing succeeds; its completion starts listWorker.
        /// </summary>
        private readonly BackgroundWorker remapWorker;
        /// <summary>
        /// Runs DoListing, the last stage, whose completion handler is where the controls are
        /// re-enabled.
        /// </summary>
        private readonly BackgroundWorker listWorker;

        private readonly DisplayMaterial yellowMaterial;

        private readonly DisplayMaterial whiteMaterial;
        /// <summary>
        /// Lists the sliced geometry in place; its progress is halved when halfProgressSwitch is
        /// on.
        /// </summary>
        private readonly RhinoNestList PrimaryList;
        /// <summary>
        /// Lists the remapped curves; its progress is mapped into the 50–100 band of the bar.
        /// </summary>
        private readonly RhinoNestList SecondaryList;
        private readonly RhinoNestRemap remapper;
        private readonly RhinoNestSlice3D slicer;

        //Private objects
        private ProcessState refreshLevel;

        private Vector3d defaultNormal;
        /// <summary>
        /// Not read or written anywhere in this control.
        /// </summary>
        private List<GeometryBase> pendingGeometry;
        /// <summary>
        /// Rebuilt by each DoSlicing pass that gets past labelling, with one entry per slice part
        /// in level order, so it lines up index-for-index with labels when labels are generated
        /// automatically.
        /// </summary>
        private List<GeometryBase> sliceGeometries;
        private bool isRunning;
        private bool isCancelled;
        /// <summary>
        /// Labels kept across runs in one-by-one mode so TryNameSlices is only called again after
        /// the cache is cleared.
        /// </summary>
        private List<string> cachedLabels;
        /// <summary>
        /// Per-run labels consumed by both lists as OneByOneStrings; reset to an empty list at the
        /// start of every slicing pass that gets past the cancel check.
        /// </summary>
        private List<string> labels;
        /// <summary>
        /// Snapshot of the job options; each DoWork handler does nothing when it is null.
        /// </summary>
        private SliceJobOptions settings;

        private IContainer components;
        private RhinoNest.UI.SelectGeometry.SelectGeometry geometrySelector;
        private DevComponents.DotNetBar.Controls.GroupPanel sliceGroup;
        private Label distanceLabel;
        private DevComponents.DotNetBar.Controls.SwitchButton createSolidSwitch;
        private Label createSolidLabel;
        private NumericUpDown distanceInput;
        private DevComponents.DotNetBar.Controls.GroupPanel distancePanel;
        private Label organizeLayersLabel;
        private DevComponents.DotNetBar.Controls.SwitchButton mirrorSwitch;
        private Label deleteOriginalLabel;
        private DevComponents.DotNetBar.Controls.SwitchButton deleteOriginalSwitch;
        private Label remapSlicesLabel;
        private DevComponents.DotNetBar.Controls.SwitchButton halfProgressSwitch;
        private DevComponents.DotNetBar.Controls.GroupPanel buttonPanel;
        private DevComponents.DotNetBar.ButtonX sliceButton;
        private DevComponents.DotNetBar.ButtonX cancelButton2;
        private DevComponents.DotNetBar.ButtonX exportButton;
        private DevComponents.DotNetBar.ButtonX listDotsButton;
        private DevComponents.DotNetBar.LabelX statusLabel;
        private NumericUpDown spacingInput;
        private DevComponents.DotNetBar.LabelX listOneByOneLabel;
        private DevComponents.DotNetBar.Controls.SwitchButton oneByOneSwitch;
        private DevComponents.DotNetBar.Controls.ProgressBarX progressBar;
        private DevComponents.DotNetBar.ButtonX runButton;
        private DevComponents.DotNetBar.ButtonX applyButton;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX closeButton;
        private DevComponents.DotNetBar.LabelX remapModeLabel;
        private DevComponents.DotNetBar.Controls.ComboBoxEx listTypeCombo;
        private DevComponents.Editors.ComboItem numberingItem;
        private DevComponents.Editors.ComboItem letterItem;
        private DevComponents.Editors.ComboItem alphaItem;
        private DevComponents.DotNetBar.Controls.TextBoxX prefixBox;
        private DevComponents.DotNetBar.LabelX prefixLabel;
        private DevComponents.DotNetBar.StyleManager styleManager;
        private NumericUpDown textSizeInput;
        private Label textSizeLabel;
        private Label positionLabel;
        private NumericUpDown directionZInput;
        private NumericUpDown directionYInput;
        private NumericUpDown directionXInput;
        private NumericUpDown divisionsInput;
        private Label startLabel;
        private DevComponents.DotNetBar.Controls.SwitchButton reverseSwitch;
        private DevComponents.DotNetBar.LabelX reverseLabel;
        private DevComponents.DotNetBar.Controls.SwitchButton autoSwitch;
        private Label autoLabel;
        private TableLayoutPanel layoutRoot;
        private TableLayoutPanel layoutSlicing;
        private TableLayoutPanel layoutRemap;
        private TableLayoutPanel layoutList;
        private TableLayoutPanel layoutDistance;
        private TableLayoutPanel layoutThickness;
        private TableLayoutPanel layoutMirror;
        private TableLayoutPanel layoutOptions;
        private TableLayoutPanel layoutPrefix;
        private TableLayoutPanel layoutTextSize;
        private TableLayoutPanel layoutPosition;
        private TableLayoutPanel layoutButtons;
        private TableLayoutPanel layoutStatus;
        private TableLayoutPanel layoutSpacing;
        private TableLayoutPanel layoutStart;
        private TableLayoutPanel layoutEnd;
        private TableLayoutPanel layoutGap;
        private Label titleLabel;
        private Label hintLabel;
        private Panel previewPanel;
        private Panel contentPanel;
        /// <summary>
        /// Starts true so the first slicing pass always computes; DoSlicing clears it after
        /// computing and sets it again when the slicer returns no slices.
        /// </summary>
        private bool needsRecalculation = true;

        public RhinoNestSlice3DControl()
        {
            //Designer stuff
            this.InitializeComponent();

            // Runs right after InitializeComponent so the designer-created controls exist before
            // their texts are localized.
            ApplyLocalization();

            remapper = new RhinoNestRemap();
            remapper.OnProgressChanged += OnRemapProgressChanged;

            PrimaryList = new RhinoNestList();
            PrimaryList.OnProgressChanged += OnListProgressChanged;

            SecondaryList = new RhinoNestList();
            // The secondary list has its own progress handler so its progress can fill a different
            // band of the bar than the primary list's.
            SecondaryList.OnProgressChanged += OnRemapListProgressChanged;

            slicer = new RhinoNestSlice3D();
            slicer.OnProgressChanged += OnSliceProgressChanged;

            yellowMaterial = new DisplayMaterial(Color.Yellow);
            whiteMaterial = new DisplayMaterial(Color.WhiteSmoke);
            // World Z axis; RelateDivisionsAndDistance measures the slicing span along this
            // normal.
            defaultNormal = Plane.WorldXY.Normal;

            //Bgworkers
            sliceWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            // Slicing, remapping and listing are separate workers chained through their
            // RunWorkerCompleted handlers rather than run in one DoWork body.
            sliceWorker.DoWork += DoSlicing;
            sliceWorker.RunWorkerCompleted += OnSlicingCompleted;

            remapWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            remapWorker.DoWork += DoRemapping;
            remapWorker.RunWorkerCompleted += OnRemapCompleted;

            listWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            listWorker.DoWork += DoListing;
            listWorker.RunWorkerCompleted += OnListingCompleted;
        }

        public override void KillControl(bool addToDoc = true)
        {
            // Stops all button blinking before the panel goes away.
            ButtonBlinker.StopAllBlinking();

            if (addToDoc)
            {
                // Slices are only committed when the caller asks for it and the slicer actually
                // produced output.
                if (slicer.OutputSlices != null && slicer.OutputSlices.Any())
                    AddSlicesToDocument();
            }

            // Removing a handler that was never added is harmless for C# events, so these
            // unsubscriptions are fine even if the control never hooked the pipeline.
            Rhino.Display.DisplayPipeline.CalculateBoundingBox -= OnCalculateBoundingBox;
            Rhino.Display.DisplayPipeline.CalculateBoundingBoxZoomExtents -= OnCalculateBoundingBox;
            Rhino.Display.DisplayPipeline.DrawOverlay -= OnDrawOutput;
            Rhino.Display.DisplayPipeline.PostDrawObjects -= OnDrawSlices;

            //Unlock geometry
            if (geometrySelector.ObjectsID.Any())
            {
                // Objects are unlocked only when exactly one object is selected; with several IDs
                // nothing is unlocked here.
                if (geometrySelector.ObjectsID.Count == 1)
                {
                    foreach (var id in geometrySelector.ObjectsID)
                    {
                        var gotit = RhinoDoc.ActiveDoc.Objects.Unlock(id, true);
                    }
                }
            }

            // Redraw so the preview conduits that were just removed stop showing.
            RhinoDoc.ActiveDoc.Views.Redraw();
            base.KillControl(addToDoc);
        }

        /// <summary>
        /// Caps divisionsInput so the slice count cannot exceed how many distance-sized steps fit
        /// between the slicer's start and end points, and never goes above 100. Example: a span of
        /// 250 with distance 10 gives 25; a span of 5000 with distance 10 gives 500, capped to 100.
        /// </summary>
        public void RelateDivisionsAndDistance()
        {
            if (slicer != null)
            {
                // Only a single input geometry is handled; with zero or several it leaves the
                // limits unchanged.
                if (slicer.InputGeometry == null || slicer.InputGeometry.Count != 1)
                    return;
                var div = (int)divisionsInput.Value;
                var dist = (double)distanceInput.Value;

                var normal = defaultNormal;

                if (Math.Abs(normal.Length) < 1e-12)
                    return;

                // Uses the start and end points that slicer exposes after this call succeeds; on
                // failure the maximum is left unchanged.
                if (!slicer.ComputeInitialSlicePoint(slicer.InputGeometry[0], normal))
                    return;

                // A near-zero distance would make the division blow up, so the maximum falls back
                // to 100.
                if (dist < 1e-12)
                {
                    divisionsInput.Maximum = 100;
                    return;
                }

                // The int cast truncates, so a span of 259 with distance 10 gives 25, not 26.
                var maxDiv = (int)Math.Abs((slicer.EndPointSlicing - slicer.StartPointSlicing).Length / dist);
                divisionsInput.Maximum = maxDiv <= 100 ? maxDiv : 100;

                // Clamps the current value, since lowering Maximum below the value must be
                // followed by pulling the value down.
                if (divisionsInput.Value > divisionsInput.Maximum)
                    divisionsInput.Value = divisionsInput.Maximum;
            }
        }

        private void DoListing(object sender, DoWorkEventArgs e)
        {
            if (settings == null) return;

            SetProgressText(Localize.sClick_to_cancel_Listing__);

            PrimaryList.Prefix = settings.Prefix;
            PrimaryList.TextSize = settings.TextSize;
            PrimaryList.ListType = settings.ListType;
            PrimaryList.OneByOneStrings = labels;
            // When the original slices are deleted, the primary list gets no geometry.
            PrimaryList.InputGeometry = settings.DeleteOriginalSlices ? null : sliceGeometries;
            PrimaryList.TextPosition = settings.TextPosition;
            PrimaryList.Compute(settings.SliceParameters.Direction, true, false);

            if (isCancelled) return;

            SecondaryList.Prefix = settings.Prefix;
            SecondaryList.TextSize = settings.TextSize;
            SecondaryList.ListType = settings.ListType;
            SecondaryList.OneByOneStrings = labels;
            // Gets a new list copied from the remapper's curves only when remapping was requested
            // and produced curves; otherwise null.
            SecondaryList.InputGeometry = settings.Remap
                ? remapper.OutputCurves != null ? new List<GeometryBase>(remapper.OutputCurves) : null
                : null;
            SecondaryList.TextPosition = settings.TextPosition;
            // Returns before the secondary list is computed when slicing produced nothing.
            if (slicer.OutputSlices == null || !slicer.OutputSlices.Any()) return;
            // Uses only the first entry of OutputSlices, transformed by the remapper's transforms,
            // so the secondary list's levels follow the remapped positions.
            var lev = TransformSliceLevels(slicer.OutputSlices[0], remapper.OutPutTransforms);

            SecondaryList.Compute(settings.SliceParameters.Direction, lev, settings.SliceParameters.Thickness, reverseSwitch.Value);
        }

        private void OnListingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SetControlsEnabled(true);
            SetProgressValue(0);

            // Picks the status text in this order: the error message if there is one, then
            // completed, then cancelled.
            var s = e.Error != null ? e.Error.Message : !isCancelled ? Localize.sCompute_Completed__ : Localize.sComputeIsCanceled__;

            SetProgressText(s);
            // Marks the run as completed before the redraw.
            refreshLevel = ProcessState.Completed;
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void DoRemapping(object sender, DoWorkEventArgs e)
        {
            if (settings == null) return;

            SetProgressText(Localize.sClick_to_cancel_Remaping__);
            // With remapping off, this stage does nothing and listing follows.
            if (settings.Remap)
            {
                List<RhinoNestObject> outSlices;
                List<Curve> outCurves;
                if (slicer.OutputSlices == null || !slicer.OutputSlices.Any())
                    return;
                // Reads the slice objects and their curves from the first OutputSlices entry; if
                // that fails, the stage returns quietly and listing still runs.
                if (!TryGetSliceResults(slicer.OutputSlices[0], out outSlices, out outCurves))
                    return;

                // Hands over the flattened slice geometry from DoSlicing together with the
                // extracted curves and slice objects, so DoSlicing must have filled
                // sliceGeometries first.
                remapper.SetObjects(sliceGeometries, outCurves, outSlices);

                remapper.Criterion = settings.Criterion;

                remapper.Compute();
            }
        }

        private void OnRemapCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Listing follows remapping unless remapping failed, in which case the list completion
            // handler runs directly, because OnListingCompleted is the only place that re-enables
            // the controls.
            if (e.Error != null)
            {
                OnListingCompleted(sender, e);
                return;
            }
            // Starts listing even when the run was cancelled; DoListing checks isCancelled itself
            // between its two lists.
            listWorker.RunWorkerAsync();
        }

        private void OnSlicingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Chains the stages: slicing, then remapping. Unless DoSlicing failed, remap and
            // listing follow.
            if (e.Error != null)
            {
                OnListingCompleted(sender, e);
                return;
            }
            // Starts remapping even when the run was cancelled; DoRemapping itself does not check
            // isCancelled.
            remapWorker.RunWorkerAsync();
        }

        private void DoSlicing(object sender, DoWorkEventArgs e)
        {
            if (settings == null)
                return;

            // A zero-length slicing direction skips the stage entirely.
            if (settings.SliceParameters.Direction.Length == 0) return;

            SetProgressText(Localize.sClick_to_cancel_Slicing__);

            // Reuses the slicer's previous result unless a recompute is flagged, so a rerun with
            // unchanged geometry only rebuilds the labels and the geometry list.
            if (needsRecalculation)
            {
                slicer.Parameters = settings.SliceParameters;
                slicer.Compute();
                needsRecalculation = false;
            }

            if (isCancelled) return;

            labels = new List<string>();

            if (slicer.OutputSlices == null || !slicer.OutputSlices.Any())
            {
                needsRecalculation = true;
                return;
            }

            if (settings.OneByOne)
            {
                // In one-by-one mode, labels come from the cache when it is non-empty; otherwise
                // TryNameSlices provides them and a copy is cached.
                if (cachedLabels == null || !cachedLabels.Any())
                {
                    if (!TryNameSlices(out labels))
                    {
                        // On a naming failure the cache is cleared and the pass ends before
                        // sliceGeometries is rebuilt, so that field still holds the previous
                        // pass's list.
                        cachedLabels = null;
                        return;
                    }

                    cachedLabels = new List<string>(labels);
                }
                else
                {
                    labels = new List<string>(cachedLabels);
                }
            }

            sliceGeometries = new List<GeometryBase>();

            #region ProgressBar

            // The slicer's own progress fills 0–80 (see OnSliceProgressChanged), and this loop
            // fills 80–100.
            var totalCount = slicer.OutPutElements;
            var currentCount = 0;

            #endregion ProgressBar

            // Iterates over a new list built from OutputSlices instead of the slicer's own
            // collection.
            var levels = new List<List<SliceLevel>>(slicer.OutputSlices);

            foreach (var slicedLevel in levels)
            {
                // i counts slices within one level and restarts at 1 for each level, so labels can
                // repeat across levels.
                var i = 1;
                foreach (var slice in slicedLevel)
                {
                    if (isCancelled)
                        return;

                    // Slices with no parts are skipped without consuming a number, since the
                    // continue also skips ++i.
                    if (slice.Slices == null)
                        continue;

                    var j = 1;
                    foreach (var localSlice in slice.Slices)
                    {
                        var part = localSlice.SliceGeometry;
                        // Example: part 5 of 10 gives 5/10*20 + 80 = 90.
                        var level = (int)((double)currentCount / totalCount * 20) + 80;
                        SetProgressValue(level);
                        sliceGeometries.Add(part);

                        if (!settings.OneByOne)
                        {
                            // A slice with several parts gets "slice.part" labels such as "3.1",
                            // "3.2"; a single-part slice gets just "3".
                            var textItem = slice.Slices.Length > 1
                                ? string.Format("{0}.{1}", i, j)
                                : i.ToString(CultureInfo.InvariantCulture);
                            labels.Add(textItem);
                        }

                        ++j;
                        ++currentCount;
                    }
                    ++i;
                }
            }
        }

        private void OnListProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var c = e.Progress;

            // Halving puts the primary list's progress in 0–50, leaving 50–100 for the secondary
            // list.
            if (halfProgressSwitch.Value)
                c = (int)(c / 2.0);

            SetProgressValue(c);
        }

        private void OnRemapListProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Example: 40 becomes 20 + 50 = 70, so this list fills the upper half of the bar.
            SetProgressValue((int)(e.Progress / 2.0) + 50);
        }

        private void OnRemapProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The remap stage reports on the full 0–100 scale, so the bar restarts after slicing.
            SetProgressValue(e.Progress);
        }

        private void OnSliceProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Scales the slicer's progress into 0–80; DoSlicing's loop fills the rest, e.g. 50
            // becomes 40.
            var progress = e.Progress * 0.8;
            SetProgressValue((int)progress);
        }
    }
}
