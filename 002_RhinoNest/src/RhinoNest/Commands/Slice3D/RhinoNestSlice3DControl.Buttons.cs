/*
 * Handles the slicing panel's buttons and viewport events, and commits finished results to the
 * active Rhino document. The mode buttons mark the state Stale and Preview marks it Changed,
 * making the run button blink. Apply then calls StartSlicing, which captures the UI into
 * SliceJobOptions and picks a background worker from refreshLevel. The draw and bounding-box
 * handlers read the shared slicer, remapper, PrimaryList, SecondaryList and pendingGeometry state.
 * AddSlicesToDocument writes that same state into the document as one undo step and selects what
 * it added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using RhinoNestKernel;
using RhinoNestKernel.Remap;
using Localize =RNLocalization.Localize;
using RhinoNest.UI.Panels;
using RhinoNestKernel.List;
using RhinoNestKernel.Slice3D;
using ButtonEffects;

namespace RhinoNest.Commands.Slice3D
{
    public partial class RhinoNestSlice3DControl : PanelUserControl
    {
        #region Methods

        #region Actions

        /// <summary>
        /// Writes the current results into the document as one undo step, then selects the added
        /// objects. The switches decide which objects are added and which are selected.
        /// </summary>
        private void AddSlicesToDocument()
        {
                // The serial returned here is closed by EndUndoRecord at the end, so everything
                // added in between can be undone together.
                uint undoRecord = RhinoDoc.ActiveDoc.BeginUndoRecord(Localize.sSlice_3D);

                // Collects the ids of added objects for the final selection. Some objects are
                // added but left out of it, depending on halfProgressSwitch.
                var newObjectGuidList = new List<Guid>();
                #region Slice

                // The slices and the PrimaryList output are added only when originals are not
                // deleted; the remap block below runs either way.
                if (!deleteOriginalSwitch.Value)
                {
                    // One-based counter for parent layer names ("Layer 1", "Layer 2", …). It
                    // advances once per outer entry, even when mirrorSwitch is off.
                    int layer = 1;
                    for (int i = 0; i < slicer.OutputSlices.Count; i++)
                    {
                        var li = slicer.OutputSlices[i];
                        // Stays -1 unless mirrorSwitch is on; it is read only inside the mirror
                        // branches.
                        var layerIndex = -1;
                        // Setup Object Parent Layer
                        if (mirrorSwitch.Value)
                        {
                            // With mirrorSwitch on, each outer entry gets its own white parent
                            // layer. Layers.Add returns the layer's index, which the cut layers
                            // use to find their parent.
                            var objectLayer = new Layer { Color = Color.White, Name = string.Format("Layer {0}" , layer) };
                            layerIndex = RhinoDoc.ActiveDoc.Layers.Add(objectLayer);
                        }
                        // Create Slice Layers
                        var slice = 1;
                        // The cut counter advances only for cuts whose Slices is non-null. For
                        // example, cuts [A, null, B] produce "Cut 1" and "Cut 2" with no gap.
                        for (int j = 0; j < li.Count; j++)
                        {
                            var cut = li[j];
                            if (cut.Slices != null)
                            {
                                 var cutLayerIndex = -1;
                                 if (mirrorSwitch.Value)
                                 {
                                    // Parented by the Id of the layer created above, so each cut
                                    // layer nests under its outer entry's layer.
                                    var cutLayer = new Layer { Name = string.Format("Cut {0}" , slice), ParentLayerId = RhinoDoc.ActiveDoc.Layers[layerIndex].Id, Color = Color.Gray };
                                    cutLayerIndex = RhinoDoc.ActiveDoc.Layers.Add(cutLayer);
                                 }
                                 var count = 1;
                                 for (int slc = 0; slc < cut.Slices.Length; slc++)
                                 {
                                    // Solid mode adds the slice body (SliceGeometry); otherwise
                                    // the slice's Curve is added.
                                    var s = createSolidSwitch.Value ? cut.Slices[slc].SliceGeometry : cut.Slices[slc].Curve;
                                    // Add Slice Geometry
                                    var glist = RhinoDoc.ActiveDoc.Objects.Add(s);
                                    // The slice object is always recorded for selection, unlike
                                    // the extra curves and text below, which depend on
                                    // halfProgressSwitch.
                                    newObjectGuidList.Add(glist);
                                    if (mirrorSwitch.Value)
                                    {
                                        var attribute = new ObjectAttributes { LayerIndex = cutLayerIndex };
                                        // Moves the new object onto its cut layer; the final
                                        // argument makes the change quiet.
                                        RhinoDoc.ActiveDoc.Objects.ModifyAttributes(glist, attribute, true);
                                    }
                                    count++;

                                    // In curve mode, each slice also contributes its own Curves
                                    // collection.
                                    if (!createSolidSwitch.Value)
                                    {
                                        if (slicer.OutputSlices != null)
                                        {
                                            if (slicer.OutputSlices.Any())
                                            {
                                                // slicer.OutputSlices[i][j] is the same element as
                                                // cut, read again through the slicer.
                                                if (slicer.OutputSlices[i][j].Slices != null)
                                                    if (slicer.OutputSlices[i][j].Slices.Length == 0)
                                                        continue;
                                                var slice1 = slicer.OutputSlices[i][j].Slices[slc];
                                                if (slice1.Curves != null)
                                                {
                                                    foreach (var e in slice1.Curves)
                                                    {
                                                        var iges = RhinoDoc.ActiveDoc.Objects.Add(e);
                                                        // When halfProgressSwitch is on, these curves are
                                                        // still added but not selected; the remap block then
                                                        // supplies the selected geometry.
                                                        if (!halfProgressSwitch.Value)
                                                            newObjectGuidList.Add(iges);
                                                        if (mirrorSwitch.Value)
                                                        {
                                                            var attribute = new  ObjectAttributes {LayerIndex = cutLayerIndex};
                                                            // Curves go on the same cut layer as the slice they
                                                            // belong to.
                                                            var modified = RhinoDoc.ActiveDoc.Objects.ModifyAttributes(iges, attribute, true);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                 }
                                 slice++;
                             }
                        }
                     layer++;
                 }
                // Add Text Entities
                if (PrimaryList.OutPut != null)
                {
                    // PrimaryList.OutPut is a list of geometry lists. TextEntity items need
                    // AddText, and everything else goes through the general Add.
                    foreach (var listOfLists in PrimaryList.OutPut)
                    {
                        foreach (var g in listOfLists)
                        {
                            if (g is TextEntity)
                            {
                                var gList = RhinoDoc.ActiveDoc.Objects.AddText(g as TextEntity);
                                if (!halfProgressSwitch.Value)
                                    newObjectGuidList.Add(gList);
                            }
                            else
                            {
                                var gList = RhinoDoc.ActiveDoc.Objects.Add(g);
                                if (!halfProgressSwitch.Value)
                                    newObjectGuidList.Add(gList);
                            }
                        }
                    }
                }
                }
                #endregion

                #region Remap

                // When halfProgressSwitch is on, the remapped geometry and the SecondaryList
                // output are added and always recorded for selection, whether or not originals
                // were deleted.
                if (halfProgressSwitch.Value)
                {

                    var transGeometry = remapper.GetTransformedGeometry();
                    // AddRange enumerates the Select once, so each transformed geometry is added
                    // to the document exactly once.
                    newObjectGuidList.AddRange(transGeometry.Select(d => RhinoDoc.ActiveDoc.Objects.Add(d)));
                    if (SecondaryList.OutPut != null)
                        newObjectGuidList
                            .AddRange(SecondaryList.OutPut.SelectMany(a => a, (a, b) => RhinoDoc.ActiveDoc.Objects.Add(b)));
                }
                #endregion

                // Selects every recorded object before the undo record is closed, so the new
                // result is left selected.
                var objCount = RhinoDoc.ActiveDoc.Objects.Select(newObjectGuidList);
                var endRecord = RhinoDoc.ActiveDoc.EndUndoRecord(undoRecord);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Closes the panel, passing false where Ok passes true.
        /// </summary>
        private void OnCancelClicked(object sender, EventArgs e)
        {
            KillControl(false);
        }

        private void OnHelpClicked(object sender, EventArgs e)
        {
            // Opens help for the topic whose name is stored in the string table under this id.
            var open = HelpLauncher.OpenHelp(StringTable.GetString(5206));

        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            KillControl(true);

        }

        private void OnApplyClicked(object sender, EventArgs e)
        {
            // The pending change is now being run, so the run button no longer needs to draw
            // attention.
            ButtonBlinker.StopBlinking(runButton);
            StartSlicing();
        }

        private void OnModeCheckedChanged(object sender, EventArgs e)
        {
            // Shared by the mode buttons; only a ButtonX sender is handled.
            ButtonX button = sender as ButtonX;
            if (button == null)
            {
                return;
            }

            // All four modes are cleared and then the sender is checked, so they act as a radio
            // group.
            sliceButton.Checked = false;
            cancelButton2.Checked = false;
            listDotsButton.Checked = false;
            exportButton.Checked = false;
            button.Checked = true;

            // Stale makes the next run go through listWorker only; slicing and remapping are not
            // redone.
            RaiseRefreshLevel(ProcessState.Stale);
            ButtonBlinker.StartBlinking(runButton);
        }

        private void OnPreviewClicked(object sender, EventArgs e)
        {

            // Preview requests are ignored while a run is in progress.
            if (isRunning)
                return;

            // Changed makes the next run start from remapWorker.
            RaiseRefreshLevel(ProcessState.Changed);
            ButtonBlinker.StartBlinking(runButton);
        }

        void StartSlicing()
        {
            // Snapshots the UI into settings at the moment the run starts. Criterion is cast
            // straight from the combo index, so the combo's item order must match the
            // MinimizeCriterion order.
            settings = new SliceJobOptions()
            {
                OneByOne = oneByOneSwitch.Value,
                SliceParameters = BuildSliceParameters(),
                DeleteOriginalSlices = deleteOriginalSwitch.Value,
                ListType = GetListType(),
                Remap = halfProgressSwitch.Value,
                TextSize = (double)textSizeInput.Value,
                TextPosition = TextPosition.Mid,
                Prefix = prefixBox.Text,
                Criterion = (MinimizeCriterion)listTypeCombo.SelectedIndex
            };

            // Controls are disabled for the run; of the switch cases below, only Completed
            // re-enables them here.
            SetControlsEnabled(false);
            // Clears any earlier cancellation before a new run starts.
            isCancelled = false;

            // refreshLevel selects the stage to run: Ready starts sliceWorker, Changed starts
            // remapWorker, and Stale starts listWorker. Completed has nothing to run.
            switch (refreshLevel)
            {
                case ProcessState.Ready:
                    sliceWorker.RunWorkerAsync();
                    return;
                case ProcessState.Changed:
                    remapWorker.RunWorkerAsync();
                    return;
                case ProcessState.Stale:
                    listWorker.RunWorkerAsync();
                    return;
                case ProcessState.Completed:
                    SetControlsEnabled(true);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Extends the viewport bounding box with the slices and the remapped geometry.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnCalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
            if (slicer.OutputSlices != null)
            {
                if (slicer.OutputSlices.Any())
                {
                    foreach (var o in slicer.OutputSlices)
                    {
                        foreach (var sublist in o)
                        {
                            if (sublist.Slices != null)
                            {
                                // All slice bodies of one cut are measured together.
                                var bList = new List<GeometryBase>();
                                foreach (var slice in sublist.Slices)
                                {
                                    bList.Add(slice.SliceGeometry);
                                }
                                GeometryPreview.CalculateBounds(bList, e);

                                // In curve mode the slice curves are drawn too, so they must be
                                // inside the box as well.
                                if (!createSolidSwitch.Value)
                                {
                                    foreach (var slice in sublist.Slices)
                                    {
                                        GeometryPreview.CalculateBounds(slice.Curves, e);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // Without remap output there is nothing more to include.
            if (remapper == null ||remapper.OutputCurves == null ||  !remapper.OutputCurves.Any())
                return;

            GeometryPreview.CalculateBounds(remapper.OutputCurves, e);
            // Remap sub-objects are added to the box only when createSolidSwitch is on.
            if (!createSolidSwitch.Value)
                return;
            if (remapper.OutPutSubObjects == null)
                return;
            if (!remapper.OutPutSubObjects.Any())
                return;
            foreach (var l in remapper.OutPutSubObjects)
            {
                GeometryPreview.CalculateBounds(l, e);
            }
        }

        /// <summary>
        /// Draws the output of both lists.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnDrawOutput(object sender, DrawEventArgs e)
        {
            // Both label lists are drawn with GeometryPreview's default styling.
            if (PrimaryList.OutPut != null)
                if (PrimaryList.OutPut.Any())
                    foreach (var l in PrimaryList.OutPut)
                    {
                        GeometryPreview.DrawGeometry(l, e);
                    }
            if (SecondaryList.OutPut != null)
                if (SecondaryList.OutPut.Any())
                    foreach (var l in SecondaryList.OutPut)
                    {
                        GeometryPreview.DrawGeometry(l, e);
                    }
        }

        void OnDrawSlices(object sender, DrawEventArgs e)
        {
            // Geometry waiting to be processed is highlighted in yellow.
            if (pendingGeometry != null)
                if (pendingGeometry.Any())
                    GeometryPreview.DrawGeometry(pendingGeometry, e, Color.Yellow, yellowMaterial, yellowMaterial, yellowMaterial, yellowMaterial, Transform.Identity);

            // Original slices are hidden when they are set to be deleted, matching
            // AddSlicesToDocument, which skips adding them in that case.
            if (!deleteOriginalSwitch.Value)
            {
                if (slicer.OutputSlices != null)
                    if (slicer.OutputSlices.Any())
                    {
                        foreach (var li in slicer.OutputSlices)
                        {
                            foreach (var subList in li)
                            {
                                if (subList.Slices != null)
                                {
                                    var bList = new List<GeometryBase>();
                                    foreach (var slice in subList.Slices)
                                    {
                                        bList.Add(slice.SliceGeometry);
                                    }

                                    GeometryPreview.DrawGeometry(bList, e, Color.WhiteSmoke, whiteMaterial, whiteMaterial,
                                        whiteMaterial, whiteMaterial, Transform.Identity);
                                }
                            }
                        }

                        // In curve mode the slice curves are drawn in a second pass, over the
                        // bodies.
                        if (!createSolidSwitch.Value)
                        {
                            if (slicer.OutputSlices != null)
                                if (slicer.OutputSlices.Any())
                                    foreach (var li in slicer.OutputSlices)
                                    {
                                        foreach (var subList in li)
                                        {
                                            if (subList.Slices != null)
                                            {
                                                foreach (var slice in subList.Slices)
                                                {
                                                    GeometryPreview.DrawGeometry(slice.Curves, e, Color.WhiteSmoke, whiteMaterial,
                                                        whiteMaterial,
                                                        whiteMaterial, whiteMaterial, Transform.Identity);
                                                }
                                            }
                                        }
                                    }
                        }
                    }
            }

            // OutPutTransforms and InputGeometry are parallel: transform i is applied to input i,
            // so InputGeometry must have at least as many entries.
            if (remapper.OutPutTransforms != null)
                if (remapper.OutPutTransforms.Any())
                    for (int i = 0; i < remapper.OutPutTransforms.Count; i++)
                    {
                        var t = remapper.OutPutTransforms[i];
                        GeometryPreview.DrawGeometry(remapper.InputGeometry[i], e, new DisplayMaterial(), t);
                    }

            // Remap sub-objects are drawn only in curve mode.
            if (createSolidSwitch.Value) return;
            if (remapper.OutPutSubObjects == null) return;
            if (!remapper.OutPutSubObjects.Any()) return;
            for (int i = 0; i < remapper.OutPutSubObjects.Count; i++)
                GeometryPreview.DrawGeometry(remapper.OutPutSubObjects[i], e, new DisplayMaterial(), Transform.Identity);
        }




        /// <summary>
        /// Enables or disables the panel's controls, switching to the UI thread when needed
        /// </summary>
        /// <param name="enable">Determines if the control elements are enabled</param>
        private void SetControlsEnabled(bool  enable )
        {
            // Called from a worker thread, this re-enters itself on the UI thread through a
            // blocking Invoke and then returns.
            if (InvokeRequired)
            {
                Invoke(new SetControlsEnabledDelegate(SetControlsEnabled),
                    new object[] { enable });
                return;
            }
            buttonPanel.Enabled = enable;
            distancePanel.Enabled = enable;
            sliceGroup.Enabled = enable;
            closeButton.Enabled = enable;
            cancelButton.Enabled = enable;
            applyButton.Enabled = enable;
            runButton.Enabled = enable;
        }

        private ListType GetListType()
        {
            // The checks run in priority order. When none of these three is checked (sliceButton
            // mode), None (no labels) is the fallback.
            if (listDotsButton.Checked)
                return ListType.TextDot;
            if (cancelButton2.Checked)
                return ListType.Curve;
            if (exportButton.Checked)
                return ListType.Text;
            return ListType.None;
        }

        #endregion

        #endregion
    }
}
