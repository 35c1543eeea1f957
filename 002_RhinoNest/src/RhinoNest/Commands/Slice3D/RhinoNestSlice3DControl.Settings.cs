/*
 * Turns slicer results into nesting objects, asks the user for a name for each slice, builds slice
 * parameters from the panel inputs, applies per-slice transforms, and handles the panel's UI
 * events. Most handlers share one pattern: return early while isRunning is set, lower refreshLevel
 * through RaiseRefreshLevel, and start blinking the run button. The slicer, remapper and both list
 * workers are shared with the rest of the class; clicking the progress bar cancels all four and
 * clears their outputs. pendingGeometry holds only the slice currently being named, and is emptied
 * after each level and whenever naming is abandoned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using RhinoNest.UI.InputBox;
using RhinoNest.UI.Panels;
using RhinoNest.UI.SelectGeometry;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.List;
using RhinoNestKernel.Remap;
using RhinoNestKernel.Slice3D;
using RNLocalization;

namespace RhinoNest.Commands.Slice3D {
    public partial class RhinoNestSlice3DControl : PanelUserControl {
        /// <summary>
        /// Each slice adds one copy of its outline to baseCurves and a second, separate copy
        /// wrapped in a RhinoNestObject, so the two outputs never share a curve instance. Returns
        /// false for null or empty input, and also when no level had any slices.
        /// </summary>
        private bool TryGetSliceResults(List<SliceLevel> sliceLevels, out List<RhinoNestObject> objects,
            out List<Curve> baseCurves) {
            objects = new List<RhinoNestObject>();
            baseCurves = new List<Curve>();
            if (sliceLevels == null || sliceLevels.Count == 0) return false;

            foreach (var sliceLevel in sliceLevels)
                if (sliceLevel.Slices != null)
                    foreach (var slice in sliceLevel.Slices) {
                        baseCurves.Add(slice.Curve.DuplicateCurve());
                        var rObj = new RhinoNestObject(slice.Curve.DuplicateCurve());
                        // ContainedGeometry is only created when the slice has at least one inner
                        // curve, so slices with null or empty Curves give objects whose
                        // ContainedGeometry is left unassigned here.
                        if (slice.Curves != null)
                            if (slice.Curves.Count > 0) {
                                rObj.ContainedGeometry = new List<GeometryBase>();
                                List<Curve> duplicateGeometry = new List<Curve>();
                                foreach (var geometryBase in slice.Curves)
                                    duplicateGeometry.Add(geometryBase.DuplicateCurve());
                                rObj.ContainedGeometry.AddRange(duplicateGeometry);
                            }

                        objects.Add(rObj);
                    }

            if (objects.Count > 0)
                if (objects.Count == baseCurves.Count)
                    return true;

            return false;
        }

        /// <summary>
        /// Walks every slice of every level in slicer.OutputSlices and collects one name per slice,
        /// in traversal order. Returns false only when the user confirms a cancel; in that case
        /// layers holds just the names gathered before it.
        /// </summary>
        private bool TryNameSlices(out List<string> layers) {
            layers = new List<string>();
            // The suggested name counts slices across all levels without restarting per level. For
            // example, with levels of 2 and 3 slices the suggestions run from "1" to "5".
            int intLayer = 1;
            foreach (var sliceLevels in slicer.OutputSlices)
                foreach (var sliceLevel in sliceLevels)
                    if (sliceLevel.Slices != null) {
                        foreach (var slice in sliceLevel.Slices) {
                            var geom = slice.SliceGeometry;
                            // pendingGeometry is replaced with only the current slice before
                            // Redraw, so a redraw while the prompt is open has just that slice
                            // available.
                            pendingGeometry = new List<GeometryBase> {geom};
                            RhinoDoc.ActiveDoc.Views.Redraw();

                            string strLayer = intLayer.ToString(CultureInfo.InvariantCulture);
                            // Choosing No in the confirmation continues the loop, and whatever
                            // strLayer holds after the prompt is still added as the name.
                            if (InputBox.InputBoxTool(string.Empty, Localize.sObject_s_name, ref strLayer) ==
                                DialogResult.Cancel)
                                if (MessageBox.Show(Localize.sAre_you_sure_to_Cancel_, Localize.sRhinoNest,
                                        MessageBoxButtons.YesNo) == DialogResult.Yes) {
                                    pendingGeometry = new List<GeometryBase>();
                                    return false;
                                }

                            layers.Add(strLayer);
                            intLayer++;
                        }

                        pendingGeometry = new List<GeometryBase>();
                    }

            return true;
        }

        /// <summary>
        /// Reads the current panel values into a parameter object. The cast to int truncates
        /// Divisions toward zero, and Direction is the unitized vector kept by OnDirectionChanged.
        /// </summary>
        private Slice3DParameters BuildSliceParameters() {
            return new Slice3DParameters {
                CloseOpenCurves = autoSwitch.Value,
                CreateSolid = createSolidSwitch.Value,
                Divisions = (int) divisionsInput.Value,
                Thickness = (double) spacingInput.Value,
                Distance = (double) distanceInput.Value,
                Direction = defaultNormal
            };
        }


        /// <summary>
        /// Returns null when there are no transforms. Otherwise it returns new levels whose curves
        /// and geometry are transformed duplicates, leaving the input untouched.
        /// </summary>
        private List<SliceLevel> TransformSliceLevels(List<SliceLevel> sliceLevels,
            List<Transform> transforms) {
            if (transforms == null || transforms.Count == 0) return null;
            // intT advances once per slice across all levels, so transforms is read as one flat
            // list in traversal order. For example, levels of 2 and 3 slices use transforms 0–1
            // and then 2–4. A list shorter than the slice count makes the indexer throw.
            int intT = 0;

            List<SliceLevel> retSlices = new List<SliceLevel>();
            foreach (var sliceLevel in sliceLevels)
                if (sliceLevel.Slices != null) {
                    SliceLevel temp = new SliceLevel();
                    temp.Slices = new SliceLevel.Slice[sliceLevel.Slices.Length];

                    for (int i = 0; i < sliceLevel.Slices.Length; i++) {
                        var slice = new SliceLevel.Slice(sliceLevel.Slices[i]);
                        var c = slice.Curve.DuplicateCurve();
                        c.Transform(transforms[intT]);
                        var g = slice.SliceGeometry.Duplicate();
                        var t = g.Transform(transforms[intT]);

                        var newSlice = new SliceLevel.Slice(c, g);
                        // Inner curves are duplicated before the same transform is applied, so
                        // they stay aligned with the transformed outline.
                        if (slice.Curves != null) {
                            var newGeom = new List<Curve>();
                            foreach (var geo in slice.Curves) {
                                var no = geo.DuplicateCurve();
                                var r = no.Transform(transforms[intT]);

                                newGeom.Add(no);
                            }

                            newSlice.Curves = newGeom;
                        }

                        temp.Slices[i] = newSlice;
                        intT++;
                    }

                    retSlices.Add(temp);
                }

            return retSlices;
        }

        private void OnRefreshRequested(object sender, EventArgs e) {
            // A refresh request made during a run is ignored.
            if (isRunning)
                return;

            // Clearing cachedLabels discards the stored labels so they are built again on the next
            // run.
            cachedLabels = null;
            RaiseRefreshLevel(ProcessState.Stale);
            ButtonBlinker.StartBlinking(runButton);
        }

        /// <summary>
        /// Cancels the slicer, remapper and both list workers first, then clears every output
        /// collection that exists. Ready and needsRecalculation then mark the work as needing a
        /// full recalculation.
        /// </summary>
        private void OnProgressBarClicked(object sender, EventArgs e) {
            isCancelled = true;
            slicer.Cancel();
            remapper.Cancel();
            PrimaryList.Cancel();
            SecondaryList.Cancel();
            if (slicer.OutputSlices != null) slicer.OutputSlices.Clear();
            if (remapper.OutPutTransforms != null) remapper.OutPutTransforms.Clear();
            if (remapper.OutputCurves != null) remapper.OutputCurves.Clear();
            if (remapper.OutPutSubObjects != null) remapper.OutPutSubObjects.Clear();
            if (remapper.OutPutTransformsSubObjects != null) remapper.OutPutTransformsSubObjects.Clear();
            if (remapper.OutPutObjects != null) remapper.OutPutObjects.Clear();
            if (SecondaryList.OutPut != null) SecondaryList.OutPut.Clear();
            if (PrimaryList.OutPut != null) PrimaryList.OutPut.Clear();
            RaiseRefreshLevel(ProcessState.Ready);
            needsRecalculation = true;
            ButtonBlinker.StartBlinking(runButton);
        }

        private void OnLockSelectionClicked(object sender, EventArgs e) {
            // Locking only runs when the selection holds exactly one object id.
            if (geometrySelector.ObjectsID.Any() == false)
                return;

            if (geometrySelector.ObjectsID.Count != 1)
                return;

            foreach (var list in geometrySelector.ObjectsID) {
                bool b = RhinoDoc.ActiveDoc.Objects.Lock(list, true);
            }

            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void OnGeometrySelectionChanged(object arg1, GeometryArgs arg2) {
            // The slicer's geometry is reset before any check, so an empty or multi-object
            // selection leaves the slicer with no input.
            slicer.ResetGeometry();
            if (geometrySelector.ObjectsID == null)
                return;
            if (geometrySelector.ObjectsID.Count != 1)
                return;

            var breps = new List<Brep>();
            // Breps and meshes from the selector are both added to the slicer when present.
            if (geometrySelector.Breps != null)
                if (geometrySelector.Breps.Any())
                    slicer.AddGeometry(geometrySelector.Breps);
            var meshes = new List<Mesh>();
            if (geometrySelector.Meshes != null)
                if (geometrySelector.Meshes.Any())
                    slicer.AddGeometry(geometrySelector.Meshes);

            if (slicer.InputGeometry == null)
                return;
            if (breps.Count != slicer.InputGeometry.Count || meshes.Count != slicer.InputGeometry.Count) {
                RaiseRefreshLevel(ProcessState.Ready);
                ButtonBlinker.StartBlinking(runButton);
            }

            RelateDivisionsAndDistance();
        }

        private void OnUnlockSelectionClicked(object sender, EventArgs e) {
            if (geometrySelector.ObjectsID.Any() == false)
                return;

            if (geometrySelector.ObjectsID.Count != 1)
                return;

            foreach (var list in geometrySelector.ObjectsID) {
                bool b = RhinoDoc.ActiveDoc.Objects.Unlock(list, true);
            }

            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Keeps the lower of the current and requested state in enum order, so a call can move
        /// refreshLevel down but never up.
        /// </summary>
        private void RaiseRefreshLevel(ProcessState level) {
            var current = refreshLevel;
            if (level < current)
                refreshLevel = level;
        }

        private void SetProgressText(string text) {
            // Called off the UI thread, the method re-invokes itself on the control's thread and
            // returns, so progressBar is only touched on the thread that owns it.
            if (InvokeRequired) {
                Invoke(new StatusTextSetter(SetProgressText), text);
                return;
            }

            progressBar.Text = text;
        }

        private void SetProgressValue(int value) {
            if (InvokeRequired) {
                Invoke(new ProgressValueSetter(SetProgressValue), value);
                return;
            }

            progressBar.Value = value;
        }

        /// <summary>
        /// Hooks the display pipeline events used to draw previews and to extend the bounding box
        /// for zoom.
        /// </summary>
        private void OnControlLoaded(object sender, EventArgs e) {
            DisplayPipeline.CalculateBoundingBox += OnCalculateBoundingBox;
            DisplayPipeline.CalculateBoundingBoxZoomExtents += OnCalculateBoundingBox;
            DisplayPipeline.PostDrawObjects += OnDrawSlices;
            DisplayPipeline.DrawOverlay += OnDrawOutput;
            // isRunning is set around the programmatic selection change so that the handlers here
            // that check isRunning return early instead of marking the panel stale.
            isRunning = true;
            listTypeCombo.SelectedIndex = 1;
            isRunning = false;
            // Objects already selected in Rhino are loaded into the selector when the panel opens.
            geometrySelector.LoadRhinoPreSelectedGeometry(null, true);
            RaiseRefreshLevel(ProcessState.Ready);
        }

        private void OnRedrawRequested(object sender, EventArgs e) {
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void OnRemapSwitchChanged(object sender, EventArgs e) {
            // Turning remapping off also forces delete-original off before that switch is
            // disabled, so it cannot stay on while it is greyed out.
            if (!halfProgressSwitch.Value)
                deleteOriginalSwitch.Value = false;

            remapModeLabel.Enabled = halfProgressSwitch.Value;
            listTypeCombo.Enabled = halfProgressSwitch.Value;
            deleteOriginalSwitch.Enabled = halfProgressSwitch.Value;
            deleteOriginalLabel.Enabled = halfProgressSwitch.Value;
            RaiseRefreshLevel(ProcessState.Changed);
            ButtonBlinker.StartBlinking(runButton);
        }

        private void OnCreateSolidChanged(object sender, EventArgs e) {
            RaiseRefreshLevel(ProcessState.Stale);
            ButtonBlinker.StartBlinking(runButton);
        }

        private void OnOutputNamesReset(object sender, EventArgs e) {
            cachedLabels = null;
            ButtonBlinker.StartBlinking(runButton);
        }

        private void ApplyLocalization() {
            SetTopic(Localize.sSlice_3D);
            sliceGroup.Text = Localize.sSlice;
            distanceLabel.Text = Localize.sDistance;
            createSolidLabel.Text = Localize.sCreate_Solid;
            distancePanel.Text = Localize.sRemap;
            remapSlicesLabel.Text = Localize.sRemap_Slices;
            deleteOriginalLabel.Text = Localize.sDelete_Original_Slices;
            organizeLayersLabel.Text = Localize.sOrganize_In_Layers;
            buttonPanel.Text = Localize.sList;
            listOneByOneLabel.Text = Localize.sList_one_by_one;
            statusLabel.Text = Localize.sText_Size;
            // Delays are in milliseconds; ShowAlways shows tips even when the panel is not the
            // active window.
            var toolTip = new ToolTip {AutoPopDelay = 5000, InitialDelay = 500, ReshowDelay = 500, ShowAlways = true};
            toolTip.SetToolTip(cancelButton, Localize.sCancel);
            toolTip.SetToolTip(closeButton, Localize.sOk);
            toolTip.SetToolTip(applyButton, Localize.sHelp);
            toolTip.SetToolTip(listDotsButton, Localize.sText_Dot);
            toolTip.SetToolTip(cancelButton2, Localize.sText_Curves);
        }

        private void OnSliceOptionChanged(object sender, EventArgs e) {
            if (isRunning)
                return;
            RaiseRefreshLevel(ProcessState.Stale);
            ButtonBlinker.StartBlinking(runButton);
        }

        private void OnDirectionChanged(object sender, EventArgs e) {
            if (isRunning)
                return;
            // The direction comes from the three inputs and is unitized, for example (0, 0, 2)
            // becomes (0, 0, 1). The divisions and distance inputs are then brought back in step
            // with it.
            defaultNormal = new Vector3d((double) directionXInput.Value,
                (double) directionYInput.Value,
                (double) directionZInput.Value);
            defaultNormal.Unitize();
            RelateDivisionsAndDistance();
            // Forwarding to OnParametersChanged marks the result for full recalculation, not just
            // as stale.
            OnParametersChanged(sender, e);
        }


        private void OnParametersChanged(object sender, EventArgs e) {
            if (isRunning)
                return;
            // needsRecalculation together with Ready is what separates a parameter change from the
            // option changes above, which only set Stale.
            needsRecalculation = true;
            RaiseRefreshLevel(ProcessState.Ready);
            ButtonBlinker.StartBlinking(runButton);
        }

        protected override void Dispose(bool disposing) {
            // The designer's components are disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }
    }
}
