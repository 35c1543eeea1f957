/*
 * This code starts and stops a nesting run from the wizard and manages the dialog state around it.
 * The run button works as a toggle. While the tabs are enabled, a click checks the sheet and the
 * object set, records the document's object ids, locks the tabs and shows a marquee progress bar,
 * then awaits StartNestingAsync under a new CancellationTokenSource. While a run is active, the
 * same click requests cancellation instead. Other helpers capture viewport bitmaps, build object
 * thumbnails with the grid, axes and world icon hidden, and add one result row per nested sheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using RhinoNest.Commands;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using RNLocalization;
using Extension = Extension_Library.Controls;
using RhinoNestKernel.Kernel.Items;

namespace RhinoNest.Commands.RhinoNestWizard
{
    public partial class NestingDlg : Form
    {
        /// <summary>
        /// mainTabs is disabled for the whole run, so its Enabled flag decides whether this click
        /// starts a run or cancels the one in progress.
        /// </summary>
        private async void B_NestNow_ClickAsync(object sender, EventArgs e)
        {
            handlersDetached = false;

            if (currentSheet == null || !currentSheet.IsValid)
            {
                MessageBox.Show(RhinoApp.MainApplicationWindow, Localize.sPlease_select_a_sheet_before_starting_the_nesting_, Localize.AplicationTitle, MessageBoxButtons.OK);
            }
            else
            {
                if (mainTabs.Enabled)
                {
                    var amount = RhinoNestPlugin.ThePlugin.Objects.TotalCopies();

                    if (currentSheet == null)
                    {
                        if (sheetListView.SelectedItems.Count != 0)
                        {
                            var data = sheetListView.SelectedItems[0];
                            currentSheet = (RhinoNestSheet) data.Tag;
                        }
                        else
                        {
                            if (sheetListView.Items.Count <= 0)
                                return;
                            currentSheet = (RhinoNestSheet) sheetListView.Items[0].Tag;
                        }
                    }

                    // The current sheet is copied into sourceSheet only while isRunning is set,
                    // and the flag is then cleared. Later clicks keep that first copy until
                    // isRunning is set again.
                    if (currentSheet.IsValid && isRunning)
                    {
                        sourceSheet = new RhinoNestSheet(currentSheet);

                        isRunning = false;
                    }


                    // Records the id of every object in the active document, which serves as the
                    // set of objects present before this run.
                    sourceObjectIds = RhinoDoc.ActiveDoc.Objects.Select(o => o.Id).ToList();

                    if (sourceObjectIds == null)
                    {
                        sourceObjectIds = new List<Guid>();
                    }

                    // A sheet with zero width or height is rejected with the same message as a
                    // missing sheet.
                    if (currentSheet.LenX() == 0 || currentSheet.LenY() == 0)
                    {
                        MessageBox.Show(
                            Localize.sPlease_select_a_sheet_before_starting_the_nesting_, Localize.sRhinoNest,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    if (objectManager.Objects.Count == 0)
                    {
                        var res = MessageBox.Show(Localize.sSelect_objects_to_nest);
                        return;
                    }

                    // Clears the previous run's result grid and selection, and restarts sheetIndex
                    // at 1 so the new run's sheets are numbered from 1.
                    panelGrid.Rows.Clear();
                    selectedIndices.Clear();
                    sheetIndex = 1;

                    // Parameters are read while the form controls are still enabled, before the
                    // tabs are locked below.
                    ReadParametersFromForm();
                    mainTabs.Enabled = false;
                    detailTabs.Enabled = false;
                    progressBar.Visible = true;
                    progressBar.Value = 0;
                    // The progress maximum is the total copy count taken earlier, so the bar
                    // counts copies rather than distinct objects. The text starts at "0 of
                    // amount".
                    progressBar.Maximum = amount;
                    progressBar.Text = string.Format(Localize.s0_of_1_objects_nested, 0, amount);
                    wizard.BackButtonControl.Enabled = false;
                    PrepareControlsForRun();

                    // Each run gets a new token source, and the cancel branch below cancels
                    // whichever source was created last.
                    cancelSource = new CancellationTokenSource();

                    progressBar.ProgressType = eProgressItemType.Marquee;
                    wizard.WizardPages[1].FinishButtonEnabled = eWizardButtonState.Auto;
                    await StartNestingAsync();

                    // After a cancelled run, this method skips CalculateTotals and
                    // RestoreControlsAfterRun.
                    if (cancelSource.IsCancellationRequested)
                        return;

                    CalculateTotals();
                    // Invoke runs the restore on the form's UI thread.
                    Invoke(new Action(RestoreControlsAfterRun));
                }
                else
                {
                    // The stop path disables runButton so the user cannot request cancellation
                    // twice. The null-conditional call does nothing when no run has ever created a
                    // source.
                    progressBar.Text = Localize.sStopping___;
                    runButton.Text = Localize.sCancel;
                    runButton.Enabled = false;
                    cancelSource?.Cancel();
                }
            }
        }

        /// <summary>
        /// Undoes PrepareControlsForRun's lockout through the thread-safe extension helpers. Only
        /// FinishButtonEnabled is set directly.
        /// </summary>
        private void RestoreControlsAfterRun()
        {
            Extension.VisibleThreadSafe(progressBar, false);
            Extension.TextThreadSafe(runButton, Localize.sStart);
            Extension.EnabledThreadSafe(mainTabs, true);
            Extension.EnabledThreadSafe(detailTabs, true);
            Extension.ProgressTypeThreadSafe(progressBar, eProgressItemType.Standard);
            Extension.EnabledThreadSafe(wizard.BackButtonControl, true);
            wizard.WizardPages[1].FinishButtonEnabled = eWizardButtonState.Auto;
        }

        /// <summary>
        /// Shows the given objects, zooms to extents, and captures the active view in the display
        /// mode looked up by its localized name. The viewport background colour is made
        /// transparent. The objects are hidden again afterwards, whatever their visibility was
        /// before the call.
        /// </summary>
        internal static Bitmap CaptureNestingImage(List<Guid> nfpLine, RhinoDoc doc)
        {
            nfpLine.ForEach(n => doc.Objects.Show(n, true));

            var b = doc.Views.ActiveView.ActiveViewport.ZoomExtents();

            var bitmap = doc.Views.ActiveView.CaptureToBitmap(
                DisplayModeDescription.FindByName(Localize.sConstruction_Wireframe));
            bitmap.MakeTransparent(Rhino.ApplicationSettings.AppearanceSettings.ViewportBackgroundColor);    
            nfpLine.ForEach(n => doc.Objects.Hide(n, true));
            return bitmap;
        }

        /// <summary>
        /// Hides the dialog so objects can be picked in the viewport. The dialog is shown again
        /// only when nothing is picked. Otherwise StartPreview runs on a thread-pool thread, and
        /// this method does not restore visibility itself.
        /// </summary>
        private async void CB_SelectObjectsForNest_Click(object sender, EventArgs e)
        {
            Visible = false;
            RhinoApp.ReleaseMouseCapture();
            ObjRef[] selectedObjects;
            RhinoGet.GetMultipleObjects(Localize.sSelect_Objects, false, ObjectType.AnyObject, out selectedObjects);
            if (selectedObjects == null || !selectedObjects.Any())
            {
                Visible = true;
                return;
            }

            await Task.Run(() => StartPreview(selectedObjects));
            RhinoDoc.ActiveDoc.Objects.UnselectAll();
        }

        /// <summary>
        /// Builds a thumbnail for each object while the construction grid, axes and world-axis icon
        /// are hidden. The icon is hidden by painting its axis colours the viewport background
        /// colour. The original values are saved first and restored afterwards, so they must be
        /// read before being overwritten.
        /// </summary>
        private void LabelNestedObjects()
        {
            var list = RhinoDoc.ActiveDoc.Objects.GetObjectList(new ObjectEnumeratorSettings()
            {
                VisibleFilter = true
            }).ToList();
            var xSys = Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconXAxisColor;
            var ySys = Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconYAxisColor;
            var zSys = Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconZAxisColor;
            var grid = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionGridVisible;
            var axes = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible;
            // Locked objects are unlocked while thumbnails are made, and their ids are kept so
            // exactly those objects can be locked again afterwards.
            var locked = new List<Guid>();
            list.ForEach(o =>
            {
               
                if (o.IsLocked)
                {
                    locked.Add(o.Id);
                    Rhino.RhinoDoc.ActiveDoc.Objects.Unlock(o.Id, true);
                }
            });
            
            Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = false;
            Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = false;
            Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconXAxisColor =
                            Rhino.ApplicationSettings.AppearanceSettings.ViewportBackgroundColor;
            Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconYAxisColor =
                Rhino.ApplicationSettings.AppearanceSettings.ViewportBackgroundColor;
            Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconZAxisColor =
                Rhino.ApplicationSettings.AppearanceSettings.ViewportBackgroundColor;
            
            int count = 0;
            foreach (var rhinoNestObject in objectManager.Objects)
            {
                // Labels are numbered from 0 in enumeration order; for example, the third object
                // gets index 2.
                AddObjectThumbnail(string.Format(StringTable.GetString(5166), count++), rhinoNestObject.Key);
            }

            Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconXAxisColor = xSys;
            Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconYAxisColor = ySys;
            Rhino.ApplicationSettings.AppearanceSettings.WorldCoordIconZAxisColor = zSys;
            Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = grid;
            Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = axes;
            // Shows again every object that was visible at the start, then relocks only the
            // objects that were locked.
            list.ForEach(o => Rhino.RhinoDoc.ActiveDoc.Objects.Show(o, false));
            locked.ForEach(o => Rhino.RhinoDoc.ActiveDoc.Objects.Lock(o, false));



            var b = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ZoomExtents();

            // Invoke is used because this method can run off the UI thread, as it does when
            // reached from the Task.Run preview.
            Invoke(new Action(UpdateNextButtonState));
        }

        private void UpdateNextButtonState()
        {
            // Next is enabled only when at least one object is listed.
            wizard.NextButtonControl.Enabled = objectListView.Items.Count > 0;
        }

        /// <summary>
        /// Puts the object page back into its empty setup state: the loading bar is hidden, the
        /// list and its icons are cleared, and the list is disabled until refreshed.
        /// </summary>
        private void ShowSetupState()
        {
            loadingBar.Visible = false;
            countLabel.Visible = true;
            helpLabel.Visible = true;
            wizard.Enabled = true;
            UpdateObjectCountLabels(true);
            objectListView.Items.Clear();
            iconList.Images.Clear();
            objectListView.Enabled = false;
        }

        private void StartNestingCommand()
        {
            RunOnMainWindow();
        }

        private void RefreshSheetList()
        {
            // Re-enables the object list, which is the counterpart of the disabling in
            // ShowSetupState.
            objectListView.Enabled = true;
            objectListView.Update();
        }

        /// <summary>
        /// Adds a grid row built from the newest result's report. The row number is the count
        /// before adding plus one; for example, with two rows present the new row is numbered 3.
        /// </summary>
        private void AddSheetResultRow()
        {
            var r = nestingResults.Last().ReportData;

            var row = panelGrid.Rows.Add(
                panelGrid.Rows.Count + 1
                , r.SheetInfo
                , r.PanelArea
                , r.ObjectCount
                , r.TotalAreaObjects
                , $"{r.Optimization}{Localize.sPercent}");

            panelGrid.Visible = panelGrid.Rows.Count > 0;
            // The redraw is marshalled to Rhino's main window rather than to this dialog.
            RhinoApp.MainApplicationWindow.Invoke(new Action(() => RhinoDoc.ActiveDoc.Views.Redraw()));
        }

        /// <summary>
        /// Re-enables the page controls directly on the calling thread, and unlike
        /// RestoreControlsAfterRun it also re-enables runButton and resets the back button state.
        /// </summary>
        private void ResetWizardPageState()
        {
            wizard.WizardPages[1].BackButtonEnabled = eWizardButtonState.Auto;
            runButton.Text = Localize.sStart;
            progressBar.Visible = false;
            mainTabs.Enabled = true;
            detailTabs.Enabled = true;
            runButton.Enabled = true;
        }
    }
}
