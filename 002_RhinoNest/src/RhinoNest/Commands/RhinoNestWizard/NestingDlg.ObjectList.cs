/*
 * Runs the object and sheet pages of the nesting wizard: exporting presets, importing a folder of
 * files, the select, invert and clear buttons, editing parameters for the selected objects,
 * deleting objects and first-time setup. Selection flows through RefreshSelectionState. It
 * rebuilds selectedSheetIndices from each list item's Tag, which is an index into
 * objectManager.Objects. It then fills the copies, priority, rotation and criterion editors and
 * mirrors the selection in the Rhino document. The layoutApplied flag holds back
 * RefreshSelectionState while the buttons change many items, and cancelled holds back the
 * parameter handlers while editors are set from code.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Display;
using RhinoNest.UI.InputBox;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using RNLocalization;
using Extension = Extension_Library.Controls;
using ButtonEffects;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
#endregion

namespace RhinoNest.Commands.RhinoNestWizard
{

    public partial class NestingDlg : Form
    {
        #region Events
        #region Methods
        #region Buttons

        #region btExportXml

        private void OnExportPresetClick(object sender, EventArgs e)
        {
            // Reads the control values into nestingParameters first, so the saved preset matches
            // what the form shows.
            ReadParametersFromForm();

            var name = "";

            // name starts empty and is filled by ref; any result other than OK saves nothing.
            var res = InputBox.InputBoxTool(Localize.sNesting_Parameters, Localize.sPreset_Name, ref name);

            if (res == DialogResult.OK)
            {
                var nestingParametersPath = RhinoNestPlugin.ThePlugin.ParametersFolder;
                nestingParametersPath = Path.Combine(nestingParametersPath, name);
                // ChangeExtension replaces whatever extension was typed, so "fast" becomes
                // "fast.xml" and "fast.txt" also becomes "fast.xml".
                nestingParametersPath = Path.ChangeExtension(nestingParametersPath, "xml");


                if (File.Exists(nestingParametersPath)) //if file exist
                {
                    // Answering No returns before saving, which leaves both the existing file and
                    // the preset list unchanged.
                    if (MessageBox.Show(Localize.NestingDlg_btExportXml_Click_The_file_already_exist__do_you_want_to_override_it_, Localize.AplicationTitle, MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }
                }
                Geometry.NestingXmlStore.SaveParameters(nestingParametersPath, nestingParameters);

                // Reloads the presets so the new or overwritten file shows up.
                LoadPresets();
            }
        }

        #endregion

        #region btRefresh

        private void OnRefreshClick(object sender, EventArgs e)
        {
            DeleteSelectedFiles();
        }

        #endregion

        #region btShowParameters

        private void OnShowParametersTabClick(object sender, EventArgs e)
        {
            // Switches mainTabs to the tab at index 1, the second tab.
            mainTabs.SelectedTabIndex = 1;
        }

        #endregion

        #region btImportFiles
        /// <summary>
        /// Import 3dm, igs , stp files into rhino
        /// </summary>
        private void ImportFilesFromFolder(object sender, EventArgs e)
        {

            var fldr = new FolderBrowserDialog
            {
                RootFolder = Environment.SpecialFolder.Desktop,
                Description = Localize.sPlease__select_a_folder_with__3dm__dxf__dwg__igs_or__stp_files_
            };
            // Returning on anything other than OK means no folder is read when the dialog is
            // dismissed.
            if (fldr.ShowDialog() != DialogResult.OK) return;

            // GetFiles with no pattern returns every file at the top level of the folder, without
            // subfolders; FileImporter reports the files it could not read through errfiles.
            var files = Directory.GetFiles(fldr.SelectedPath);
            List<string> errfiles;
            List<List<Guid>> objectsguid;
            var success = FileImporter.ImportFiles(files, out errfiles, out objectsguid);

            //log errors
            if (errfiles.Any())
            {
                // Writes a header line and then one line per failed file to the Rhino command
                // line.
                RhinoApp.WriteLine(Localize.sThe_following_files_couldn_t_be_imported);
                foreach (var file in errfiles)
                {
                    RhinoApp.WriteLine(file);

                }
            }
            else
            {
                RhinoApp.WriteLine(Localize.sAll_files_was_imported_successfully);
            }

            //select imported objects
            var listGuids = new List<Guid>();
            // objectsguid holds one id list per imported file; flattening them lets a single
            // Select call cover every imported object.
            foreach (var s in objectsguid)
            {
                listGuids.AddRange(s);

            }
            if (listGuids.Any())
            {
                // The objects must be selected before the -AddGroup script runs, because that
                // command groups the current selection; the false argument runs it without echo.
                RhinoDoc.ActiveDoc.Objects.Select(listGuids);

                var res = RhinoApp.RunScript("_-AddGroup", false);

                // Runs after the group exists, so it sees the document state that includes the
                // grouped objects.
                UpdateSelectedObjects();

            }
        }
        #endregion

        #region btSelectAll
        private void SelectAllItems(object sender, EventArgs e)
        {
            // While layoutApplied is true, RefreshSelectionState returns at once, so the per-item
            // changes below do no work; after the flag is cleared, one explicit call refreshes
            // everything.
            layoutApplied = true;
            for (var i = 0; i < objectListView.Items.Count; i++)
            {
                objectListView.Items[i].Selected = true;
            }
            objectListView.Refresh();
            var focus = objectListView.Focus();
            layoutApplied = false;

            RefreshSelectionState(null, null);
        }
        #endregion

        #region btInvertSelection
        private void InvertItemSelection(object sender, EventArgs e)
        {
            layoutApplied = true;
            for (var i = 0; i < objectListView.Items.Count; i++)
            {
                // Toggles each item on its own: with three items and only the first selected, the
                // result is the second and third selected.
                objectListView.Items[i].Selected = !objectListView.Items[i].Selected;
            }
            objectListView.Refresh();
            var focus = objectListView.Focus();
            layoutApplied = false;

            RefreshSelectionState(null, null);
        }
        #endregion

        #region btUnselectAll
        private void ClearItemSelection(object sender, EventArgs e)
        {
            layoutApplied = true;
            for (var i = 0; i < objectListView.Items.Count; i++)
            {
                objectListView.Items[i].Selected = false;
            }
            objectListView.Refresh();
            objectListView.Focus();
            layoutApplied = false;

            RefreshSelectionState(null, null);
        }
        #endregion

        #endregion

        #region chkOptimizePolylines
        private void UpdateDependentControlsEnabled(object sender, EventArgs e)
        {
            // The tolerance, iteration and sheet spacing controls are enabled only while
            // OptimizePolylines is checked.
            OptimizeTolerance.Enabled = OptimizePolylines.Checked;
            OptimizeIterations.Enabled = OptimizePolylines.Checked;
            SheetSpacing.Enabled = OptimizePolylines.Checked;
        }
        #endregion

        #region cmbCriterion

        private void OnCriterionChanged(object sender, EventArgs e)
        {
            // cancelled is raised while RefreshSelectionState sets this combo from code, so this
            // return keeps that display update from being written back into the objects; the null
            // check covers calls made before ResetWizardState creates the list.
            if (cancelled) return;
            if (selectedSheetIndices == null) return;

            // Each item's Tag holds the ObjectCriterion value that ResetWizardState stored, and
            // that value is written to every selected object.
            var selitem = (ComboBoxItem)criterionCombo.SelectedItem;
            foreach (var i in selectedSheetIndices)
            {
                objectManager.Objects[i].Parameters.Criterion = (ObjectCriterion)selitem.Tag;
            }
        }
        #endregion

        #region cmbOrientation

        void OnOrientationChanged(object sender, EventArgs e)
        {
            if (cancelled) return;
            if (selectedSheetIndices == null) return;

            // Same pattern as the criterion handler, with the ObjectOrientation value taken from
            // the item's Tag.
            var selitem = (ComboBoxItem)rotationCombo.SelectedItem;
            foreach (var i in selectedSheetIndices)
            {
                objectManager.Objects[i].Parameters.Orientation = (ObjectOrientation)selitem.Tag;
            }
        }

        #endregion

        #region lbImage
        private void OnSheetSelectionChanged(object sender, EventArgs e)
        {
            // Acts only when exactly one sheet is selected; zero or several selected sheets are
            // ignored.
            if (sheetListView.SelectedItems.Count != 1) return;

            var item = sheetListView.SelectedItems[0];

            if (item == null) return;

            // The selector receives the sheet stored in the item's Tag, and currentSheet is then
            // written back into the Tag, so the item keeps whatever sheet the selector left
            // behind.
            ShowSheetSelector(item.Tag as RhinoNestSheet, true, false);

            item.Tag = currentSheet;

            // Rounds each side to two decimals; sides of 1219.2 and 609.6 in mm give "1219.2x609.6
            // mm", with two spaces from the concatenation.
            var size = string.Format("{0}x{1}", Math.Round(currentSheet.LenX(), 2), Math.Round(currentSheet.LenY(), 2));

            item.Text = size + " " + " " + currentSheet.SheetUnitsAbbreviation + Environment.NewLine;

            UpdateSheetLayout();

            // A sheet with no colour uses image 0 and returns early, which skips the preview
            // render and the list refresh.
            if (currentSheet.Color == Color.Empty)
            {
                item.ImageIndex = 0;
                return;
            }

            // Renders the sheet outline as a 100x100 preview in the sheet's colour.
            var image = Geometry.PolylineRenderer.RenderPolyline(currentSheet.OriginalCurvePolyline, 100, 100, currentSheet.Color, 1f);

            item.ImageList.Images.Add(image);

            // The index comes from the count of sheetImageList, so it points at the image just
            // added only when item.ImageList is that same list; each call appends a new image.
            item.ImageIndex = sheetImageList.Images.Count - 1;

            sheetListView.Refresh();
        }
        #endregion

        #region lvwObjects

        /// <summary>
        /// Compares each item's Tag with Equals and returns the first position that matches, or -1
        /// when nothing matches, so the combo ends up with no selection.
        /// </summary>
        int FindComboIndex<T>(ComboBoxEx cmb, T search)
        {
            for (var i = 0; i < cmb.Items.Count; i++)
            {
                if (((ComboBoxItem)cmb.Items[i]).Tag.Equals(search))
                {
                    return i;
                }
            }
            return -1;
        }

        private void OnCopiesChanged(object sender, EventArgs e)
        {
            if (cancelled) return;
            if (selectedSheetIndices == null) return;

            foreach (var i in selectedSheetIndices)
            {
                // Writes the copies value to every selected object.
                objectManager.Objects[i].Parameters.Copies = Convert.ToInt32(copiesInput.Value);
            }

            // Count labels are refreshed after a copies change; the priority handler below does
            // not refresh them.
            UpdateObjectCountLabels(false);
        }

        private void OnPriorityChanged(object sender, EventArgs e)
        {
            if (cancelled) return;
            if (selectedSheetIndices == null) return;

            foreach (var i in selectedSheetIndices)
            {
                objectManager.Objects[i].Parameters.Priority = Convert.ToInt32(priorityInput.Value);
            }
        }

        /// <summary>
        /// Delete selection
        /// </summary>
        private void OnListKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Delete key is handled; every other key passes through.
            if (e.KeyCode == Keys.Delete)
            {
                // Redrawing is turned off while the objects are deleted and then turned on again
                // with a single Redraw at the end.
                RhinoDoc.ActiveDoc.Views.RedrawEnabled = false;
                var indexes= new List<int>();
                foreach (ListViewItem item  in  objectListView.SelectedItems)
                {
                    indexes.Add((int)item.Tag);
                    objectListView.Items.Remove(item);
                }
                foreach (var i in indexes)
                {
                    // The Rhino geometry is deleted before the entry is removed, because
                    // GetRhinoObjectIds needs the entry to still be in objectManager.Objects.
                    objectManager.GetRhinoObjectIds(objectManager.Objects[i]).ForEach(RhinoNestKernelUtils.DeleteObject);
                    objectManager.RemoveAt(i);
                }
                RhinoDoc.ActiveDoc.Views.RedrawEnabled = true;
                RhinoDoc.ActiveDoc.Views.Redraw();

                UpdateObjectCountLabels(true);
                // No objects are selected after a delete, so all four per-object editor panels are
                // hidden.
                copiesPanel.Visible = false;
                priorityPanel.Visible = false;
                rotationPanel.Visible = false;
                criterionPanel.Visible = false;
            }
        }

        private void RefreshSelectionState(object sender, EventArgs e)
        {
            // Set by the selection buttons so that their bulk changes are handled by one call at
            // the end.
            if (layoutApplied) return;

            //Selection
            selectedSheetIndices.Clear();
            // Rebuilds the index list from each selected item's Tag; this needs the list that
            // ResetWizardState created, because there is no null check here.
            foreach (ListViewItem item in objectListView.SelectedItems)
            {
                selectedSheetIndices.Add((int)item.Tag);
            }

            var commoncopies = objectManager.GetCommonCopies(selectedSheetIndices);
            // -1 means there is no shared copies value; the input is blanked with cancelled
            // raised, so the blank is not written back into the objects.
            if (commoncopies == -1)
            {
                cancelled = true;
                copiesInput.ValueObject = "";
                cancelled = false;
            }
            else
            {
                // The shared count is clamped to the input's minimum and maximum before it is
                // shown.
                copiesInput.Value = RhinoMath.Clamp(commoncopies, copiesInput.MinValue, copiesInput.MaxValue);
                copiesInput.ValueObject = commoncopies;
            }
            var commontags = objectManager.GetCommonPriorities(selectedSheetIndices);
            // Same handling as for copies: -1 blanks the priority input while the handler is held
            // back.
            if (commontags == -1)
            {
                cancelled = true;
                priorityInput.ValueObject = "";
                cancelled = false;
            }
            else
            {
                priorityInput.Value = commontags;
                priorityInput.ValueObject = commontags;
            }
            var commonori = objectManager.GetCommonOrientation(selectedSheetIndices);
            cancelled = true;
            // If no combo item matches the shared orientation, FindComboIndex returns -1 and the
            // combo shows nothing.
            rotationCombo.SelectedIndex = FindComboIndex(rotationCombo, commonori);
            cancelled = false;

            var commoncrit = objectManager.GetCommonCriterion(selectedSheetIndices);
            cancelled = true;
            criterionCombo.SelectedIndex = FindComboIndex(criterionCombo, commoncrit);
            cancelled = false;

            // The editors are shown only when at least one item is selected.
            ShowObjectSettings(selectedSheetIndices.Any());

            // Clears Rhino's selection and then rebuilds it from the list; selected items add
            // their object ids and get highlightColor, and all others get whiteColor.
            var beforeCount = RhinoDoc.ActiveDoc.Objects.UnselectAll();

            var selectedIds = new List<Guid>();

            for (var i = 0; i < objectListView.Items.Count; i++)
            {
                if (objectListView.Items[i].Selected)
                {
                    selectedIds.AddRange(objectManager.GetRhinoObjectIds(objectManager.Objects[(int)objectListView.Items[i].Tag]));
                    objectListView.Items[i].BackColor = highlightColor;
                }
                else
                {
                    objectListView.Items[i].BackColor = whiteColor;
                }
            }

            // Invoke runs the selection and redraw on the thread that owns Rhino's main window and
            // waits for them to finish.
            RhinoApp.MainApplicationWindow.Invoke(new Action(() =>
            {
                RhinoDoc.ActiveDoc.Objects.Select(selectedIds);
                RhinoDoc.ActiveDoc.Views.Redraw();
            }));
            
        }
        #endregion

        #region Initialization

        private void ResetWizardState(object sender, EventArgs e)
        {
            helpLabel.Text = string.Empty;
            countLabel.Text = string.Empty;
            sortLabel.Text = string.Empty;
            statusLabel.Text = string.Empty;
            wizard.WizardPages[1].NextButtonVisible = eWizardButtonState.True;
            resultObjectIds = new List<Guid>();
            // Sets the icon spacing of both list views to 95 by 100.
            Extension.SetSpacing(sheetListView, 95, 100);
            Extension.SetSpacing(parametersListView, 95, 100);

            rotationCombo.Items.Clear();
            foreach (var orientation in Enum.GetValues(typeof(ObjectOrientation)).Cast<ObjectOrientation>())
            {
                var description = EnumDescription<ObjectOrientation>.Description(orientation);
                // The Tag holds the enum value itself, which FindComboIndex and the change
                // handlers read back later.
                var comboItem = new ComboBoxItem(orientation.ToString(), description) { Tag = orientation };
                rotationCombo.Items.Add(comboItem);
            }

            var maxWidth = 0;
            criterionCombo.Items.Clear();
            foreach (var criterion in Enum.GetValues(typeof(ObjectCriterion)).Cast<ObjectCriterion>())
            {
                var description = EnumDescription<ObjectCriterion>.Description(criterion);
                // Widths are measured with sheetCombo's font, and the widest description sets the
                // drop-down width, so no entry is cut off.
                var width = TextRenderer.MeasureText(description, sheetCombo.Font).Width;
                if (width > maxWidth) maxWidth = width;
                var comboItem = new ComboBoxItem(criterion.ToString(), description) { Tag = criterion };
                criterionCombo.Items.Add(comboItem);
            }
            criterionCombo.SelectedIndex = 0;
            criterionCombo.DropDownWidth = maxWidth;

            maxWidth = 0;
            sheetCombo.Items.Clear();
            foreach (var globalCriterion in Enum.GetValues(typeof(GlobalNestingCriterion)).Cast<GlobalNestingCriterion>())
            {
                var description = EnumDescription<GlobalNestingCriterion>.Description(globalCriterion);
                var width = TextRenderer.MeasureText(description, sheetCombo.Font).Width;
                if (width > maxWidth) maxWidth = width;
                var comboItem = new ComboBoxItem(globalCriterion.ToString(), description) { Tag = globalCriterion };
                sheetCombo.Items.Add(comboItem);
            }
            // The global criterion combo starts at index 5, the sixth value in enum order.
            sheetCombo.SelectedIndex = 5;
            sheetCombo.DropDownWidth = maxWidth;

            // Fresh parameters, a sheet with no unit system and sheetIndex 1 are set first;
            // LoadSettings then runs before ApplyParametersToForm, which fills the form.
            nestingParameters = new RhinoNestNestingParameters();
            currentSheet = new RhinoNestSheet(UnitSystem.None);
            sheetIndex = 1;
            LoadSheetPreviews();
            LoadSettings();
            ApplyParametersToForm();
            LoadPresets();
            // Created here so that RefreshSelectionState can clear it and the parameter handlers
            // pass their null checks.
            selectedSheetIndices = new List<int>();
            // Adds this dialog's handler to Rhino's static DrawOverlay event, so each call adds
            // one more subscription.
            DisplayPipeline.DrawOverlay += DisplayPipeline_DrawOverlay;
            ShowObjectSettings(false);
            UpdateSelectedObjects();
            // All four per-object editor panels start hidden until objects are selected in the
            // list.
            wizard.WizardPages[1].FinishButtonEnabled = eWizardButtonState.True;
            copiesPanel.Visible = false;
            priorityPanel.Visible = false;
            rotationPanel.Visible = false;
            criterionPanel.Visible = false;
        }

        #endregion

        #endregion
        #endregion
    }
}
