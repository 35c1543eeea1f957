using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using ButtonEffects;

using DevComponents.DotNetBar;

using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;

using RhinoNest.Commands;
using RhinoNestKernel;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using RhinoNestKernel.Report;
using RhinoNestKernel.Tools;
using RNLocalization;

// ReSharper disable LocalizableElement

namespace RhinoNest.Commands.RhinoNestWizard
{
    public partial class NestingDlg : Form
    {
        #region Methods

        private void ReadParametersFromForm()
        {
            nestingParameters.DistanceItemToItem = (double) ItemToItemDistance.Value;
            nestingParameters.DistanceItemToSheet = (double) ItemToSheetDistance.Value;
            // The control-to-parameter pairing here must stay the exact mirror of
            // ApplyParametersToForm. The control names do not follow the parameters, so go by this
            // mapping and not by the names.
            nestingParameters.DistanceSheetToSheetX = (double) NestingTimeBySheet.Value;
            nestingParameters.DistanceSheetToSheetY = (double) LimitOfVariants.Value;
            nestingParameters.TimeOut = (int) NestingCriterionValue.Value;
            nestingParameters.LimitVariants = (int) PolyLineAngleTolerance.Value;
            nestingParameters.AutomaticNesting = AutomaticNesting.Checked;
            var selectedCriterion = (ComboBoxItem) sheetCombo.SelectedItem;
            nestingParameters.Criterion = (GlobalNestingCriterion) selectedCriterion.Tag;
            nestingParameters.RectangularShape = UseRectangularShape.Checked;
            nestingParameters.DeleteOriginal = DeleteOriginal.Checked;
            nestingParameters.SheetPerRow = (int) PolyLineTolerance.Value;
            nestingParameters.FillHoles = includeHiddenCheck.Checked;
            nestingParameters.SaveSheetLeftovers = SaveSheetLeftovers.Checked;
            nestingParameters.PolylineTolerance = (double) OptimizeTolerance.Value;
            nestingParameters.PolylineAngleTolerance = (double) OptimizeIterations.Value;
            nestingParameters.PolylineDistanceTolerance = (double) SheetSpacing.Value;
            nestingParameters.OptimizePolylines = OptimizePolylines.Checked;
        }

        private ReportTarget GetSelectedReportTargets()
        {
            // Starts from the zero value of the flag enum, and each checked box ORs in one format.
            var reportTarget = new ReportTarget();

            if (report3dmCheck.Checked)
                reportTarget |= ReportTarget.Rhino;
            if (reportSvgCheck.Checked)
                reportTarget |= ReportTarget.SVG;
            if (reportHpglCheck.Checked)
                reportTarget |= ReportTarget.HPGL;
            if (reportDxfCheck.Checked)
                reportTarget |= ReportTarget.DXF;
            if (reportPdfCheck.Checked)
                reportTarget |= ReportTarget.PDF;
            if (reportDwgCheck.Checked)
                reportTarget |= ReportTarget.DWG;
            if (reportJpgCheck.Checked)
                reportTarget |= ReportTarget.JPG;

            return reportTarget;
        }

        private void LoadSettings()
        {
            // The second argument is the default used when the key has not been stored yet. For
            // example, sheet spacing falls back to 1.5 in X and Y, and SheetPerRow, TimeOut and
            // LimitVariants fall back to 5.
            nestingParameters.DistanceItemToItem = RhinoNestPlugin.ThePlugin.Settings.GetDouble("NestingOpt_DistanceItemToItem", 0);
            nestingParameters.DistanceItemToSheet = RhinoNestPlugin.ThePlugin.Settings.GetDouble("NestingOpt_DistanceItemToSheet", 0);
            nestingParameters.DistanceSheetToSheetX =
                RhinoNestPlugin.ThePlugin.Settings.GetDouble("NestingOpt_DistanceSheetToSheetX", 1.5);
            nestingParameters.DistanceSheetToSheetY =
                RhinoNestPlugin.ThePlugin.Settings.GetDouble("NestingOpt_DistanceSheetToSheetY", 1.5);
            nestingParameters.SheetPerRow = RhinoNestPlugin.ThePlugin.Settings.GetInteger("NestingOpt_SheetPerRow", 5);
            nestingParameters.TimeOut = RhinoNestPlugin.ThePlugin.Settings.GetInteger("NestingOpt_TimeOut", 5);
            nestingParameters.LimitVariants = RhinoNestPlugin.ThePlugin.Settings.GetInteger("NestingOpt_LimitVariants", 5);
            nestingParameters.Criterion = RhinoNestPlugin.ThePlugin.Settings.GetEnumValue("NestingOpt_Criterion", GlobalNestingCriterion.MinX);
            nestingParameters.AutomaticNesting = RhinoNestPlugin.ThePlugin.Settings.GetBool("NestingOpt_AutomaticNesting", false);
            nestingParameters.RectangularShape = RhinoNestPlugin.ThePlugin.Settings.GetBool("NestingOpt_RectShape", false);
            nestingParameters.DeleteOriginal = RhinoNestPlugin.ThePlugin.Settings.GetBool("NestingOpt_DeleteOrigin", false);
            nestingParameters.SaveSheetLeftovers = RhinoNestPlugin.ThePlugin.Settings.GetBool("NestingOpt_SaveSheetLeftovers", false);
            nestingParameters.FillHoles = RhinoNestPlugin.ThePlugin.Settings.GetBool("NestingOpt_FillHoles", false);
            nestingParameters.PolylineTolerance =
                RhinoNestPlugin.ThePlugin.Settings.GetDouble("NestingOpt_PolylineTolerance", 0.00001);
            nestingParameters.PolylineAngleTolerance =
                RhinoNestPlugin.ThePlugin.Settings.GetDouble("NestingOpt_PolylineAngleTolerance", 0.00001);
            nestingParameters.OptimizePolylines = RhinoNestPlugin.ThePlugin.Settings.GetBool("NestingOpt_OptimizePolylines", false);
            nestingParameters.PolylineDistanceTolerance =
                RhinoNestPlugin.ThePlugin.Settings.GetDouble("NestingOpt_PolylineDistanceTolerance", 0.00001);

            // Report formats are stored as one flags value and applied straight to the checkboxes.
            SetReportCheckboxes(RhinoNestPlugin.ThePlugin.Settings.GetEnumValue("NestingOpt_Reports", ReportTarget.Unset));
        }

        private void LoadSheetPreviews()
        {
            List<RhinoNestSheet> progressSheets;
            var found = Geometry.NestingXmlStore.TryLoadSheets(RhinoNestPlugin.ThePlugin.UserFolder + @"savedSheet.snl", out progressSheets);

            var n = 1;
            sheetListView.Items.Clear();

            // Image 0 is never removed. Sheets with an all-zero colour keep ImageIndex 0, and
            // rendered previews start at index 1, which is why n starts at 1.
            if (sheetImageList.Images.Count > 1)
                for (var c = sheetImageList.Images.Count - 1; c >= 1; c--)
                    sheetImageList.Images.RemoveAt(c);

            foreach (var sheet in progressSheets)
            {
                int imageIndex = 0;

                // Only coloured sheets get a preview and the validity check. Sheets with an
                // all-zero colour are listed with the shared image 0.
                if ((sheet.Color.A > 0) || (sheet.Color.R > 0) || (sheet.Color.G > 0) || (sheet.Color.B > 0))
                {
                    if (sheet == null || !sheet.IsValid)
                        continue;
                    var image = Geometry.PolylineRenderer.RenderPolyline(sheet.OriginalCurvePolyline, 100, 100, sheet.Color, 1f);
                    sheetImageList.Images.Add(image);
                    imageIndex = n;
                    n++;
                }

                // For example, LenX 1200.456, LenY 600 and units "mm" give the label "1200.46x600
                // ( mm )".
                var naming = $"{Math.Round(sheet.LenX(), 2)}x{Math.Round(sheet.LenY(), 2)}";
                var nameAndPath = naming + " (" + @" " + sheet.SheetUnitsAbbreviation + " " + ")";
                var sheetIcon = new ListViewItem
                {
                    Name = nameAndPath,
                    Text = nameAndPath,
                    Tag = sheet,
                    ImageIndex = imageIndex
                };
                sheetListView.Items.Add(sheetIcon);
            }
        }

        private bool GenerateReport()
        {
            string path;

            var dlgFolder = new FolderBrowserDialog();
            var dlgSaveFile = new Rhino.UI.SaveFileDialog();
            // A document with an empty name falls back to a file dialog, with "SheetReports" on
            // the Desktop as the default. Otherwise the chosen folder is combined with the
            // document name to form the base path.
            var nameWithoutExtension = Path.GetFileNameWithoutExtension(RhinoDoc.ActiveDoc.Name);
            if (nameWithoutExtension != "")
                if (dlgFolder.ShowDialog() == DialogResult.OK)
                {
                    path = dlgFolder.SelectedPath;
                    path = Path.Combine(path, nameWithoutExtension);
                }
                else
                {
                    // false is returned only when a dialog is cancelled. Generation failures still
                    // return true and are reported through message boxes.
                    return false;
                }
            else
            {
                dlgSaveFile.FileName = "SheetReports";
                dlgSaveFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (dlgSaveFile.ShowDialog() == DialogResult.OK)
                    path = dlgSaveFile.FileName;
                else
                    return false;
            }

            loadingBar.Text = Localize.sCreating_Report___;

            sortLabel.Visible = false;
            countLabel.Visible = false;
            statusLabel.Visible = false;
            helpLabel.Visible = false;

            loadingBar.Show();

            // With no format box checked, the target is the empty flag set.
            var reportTarget = GetSelectedReportTargets();

            statusLabel.Visible = false;
            sortLabel.Visible = false;
            helpLabel.Visible = false;
            countLabel.Visible = false;

            var reportGenerator = new Geometry.SheetReportWriter(path, reportTarget, RhinoDoc.ActiveDoc, objectManager, nestingResults)
            {
                Preview = LogoStore.Logo
            };
            // Report geometry is placed relative to the minimum corner of sourceSheet.
            reportGenerator.SetOffset(sourceSheet.Min);
            var result = reportGenerator.WriteReport();

            sortLabel.Visible = true;
            countLabel.Visible = true;
            statusLabel.Visible = true;
            helpLabel.Visible = true;

            loadingBar.Hide();

            statusLabel.Visible = true;
            sortLabel.Visible = true;
            helpLabel.Visible = true;
            countLabel.Visible = true;

            // Each flag is checked on its own, so every failed format shows its own message.
            if (result.HasFlag(ReportResult.SVG))
                MessageBox.Show(Localize.sError_on_SVG, Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (result.HasFlag(ReportResult.Rhino))
                MessageBox.Show(Localize.sError_on_3DM, Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (result.HasFlag(ReportResult.HPGL))
                MessageBox.Show(Localize.sError_on_HPGL, Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (result.HasFlag(ReportResult.DXF))
                MessageBox.Show(Localize.sError_on_DXF, Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (result.HasFlag(ReportResult.JPG))
                MessageBox.Show(Localize.sError_on_JPG, Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (result.HasFlag(ReportResult.DWG))
                MessageBox.Show(Localize.sError_on_DWG, Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (result.HasFlag(ReportResult.PDF))
                MessageBox.Show(Localize.sError_on_PDF, Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (result.HasFlag(ReportResult.Success))
                MessageBox.Show(Localize.sReport_done, Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            RhinoApp.SetFocusToMainWindow();

            return true;
        }

        private void UpdateSelectedObjects()
        {
            // The two false arguments leave lights and grips out of the selection.
            var rhinoObjManager = RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).ToList();
            // With nothing selected, Next is disabled and the items already loaded stay unchanged.
            if (!rhinoObjManager.Any())
            {
                wizard.NextButtonControl.Enabled = false;
                return;
            }

            var sessionObjects = new List<ObjRef>();

            foreach (RhinoObject rhinoObj in rhinoObjManager)
            {
                var sessionObject = new ObjRef(rhinoObj);
                sessionObjects.Add(sessionObject);
            }

            StartPreview(sessionObjects);
        }

        private void UpdateObjectCountLabels(bool force = false)
        {
            // unique counts distinct entries and count adds up their copies. For example, entries
            // with counts 2, 1 and 4 give 3 unique and 7 in total.
            var unique = objectManager.Objects.Count;
            var count = objectManager.Objects.Values.Sum(item => item.Parameters.Copies);

            countLabel.Text = string.Format(Localize.sUnique_Objects_0_, unique);
            helpLabel.Text = string.Format(Localize.sUnique_with_copies_0_, count);
            // force also clears the sort and status labels.
            if (force)
            {
                sortLabel.Text = string.Empty;
                statusLabel.Text = string.Empty;
            }
        }

        private void CalculateTotals()
        {
            var item = objectManager.Objects.Values.Sum(i => i.Parameters.Copies);
            var sheet = nestingResults.Sum(s => s.ObjectResults.Count);
            // Invoke runs the update on the UI thread, so this can be called from a non-UI thread.
            // The label reads as "<item copies> of <items placed on sheets>".
            Invoke(new Action(() =>
            {
                progressBar.Text = $@"{item} of {sheet}";
                progressBar.Maximum = item;
                progressBar.Value = sheet;
            }));
        }


        private void ApplyParametersToForm()
        {
            if (nestingParameters == null)
                return;

            // The form is filled from a copy, so clamping on the controls never changes
            // nestingParameters itself.
            var nestingSetting = new RhinoNestNestingParameters(nestingParameters);

            // Values are clamped because NumericUpDown.Value throws ArgumentOutOfRangeException
            // outside Minimum..Maximum. A stored setting beyond the control's range is pulled to
            // the nearest bound instead of failing the load.
            ItemToItemDistance.Value =
                (decimal) RhinoMath.Clamp(nestingSetting.DistanceItemToItem, (double) ItemToItemDistance.Minimum,
                    (double) ItemToItemDistance.Maximum);
            ItemToSheetDistance.Value = (decimal) RhinoMath.Clamp(nestingSetting.DistanceItemToSheet,
                (double) ItemToSheetDistance.Minimum, (double) ItemToSheetDistance.Maximum);
            NestingCriterionValue.Value = (decimal) RhinoMath.Clamp(nestingSetting.TimeOut, (double) NestingCriterionValue.Minimum,
                (double) NestingCriterionValue.Maximum);
            PolyLineAngleTolerance.Value = (decimal) RhinoMath.Clamp(nestingSetting.LimitVariants, (double) PolyLineAngleTolerance.Minimum,
                (double) PolyLineAngleTolerance.Maximum);
            // The combo holds ComboBoxItems, so the item whose Tag is the criterion is selected;
            // ReadParametersFromForm reads the criterion back from that Tag.
            sheetCombo.SelectedIndex = FindComboIndex(sheetCombo, nestingSetting.Criterion);
            AutomaticNesting.Checked = nestingSetting.AutomaticNesting;
            UseRectangularShape.Checked = nestingSetting.RectangularShape;
            DeleteOriginal.Checked = nestingSetting.DeleteOriginal;
            SaveSheetLeftovers.Checked = nestingSetting.SaveSheetLeftovers;
            includeHiddenCheck.Checked = nestingSetting.FillHoles;
            NestingTimeBySheet.Value = (decimal) RhinoMath.Clamp(nestingSetting.DistanceSheetToSheetX,
                (double) NestingTimeBySheet.Minimum, (double) NestingTimeBySheet.Maximum);
            LimitOfVariants.Value = (decimal) RhinoMath.Clamp(nestingSetting.DistanceSheetToSheetY,
                (double) LimitOfVariants.Minimum, (double) LimitOfVariants.Maximum);
            PolyLineTolerance.Value = (decimal) RhinoMath.Clamp(nestingSetting.SheetPerRow, (double) PolyLineTolerance.Minimum,
                (double) PolyLineTolerance.Maximum);
            OptimizeTolerance.Value = (decimal) RhinoMath.Clamp(nestingSetting.PolylineTolerance,
                (double) OptimizeTolerance.Minimum, (double) OptimizeTolerance.Maximum);
            OptimizeIterations.Value = (decimal) RhinoMath.Clamp(nestingSetting.PolylineAngleTolerance,
                (double) OptimizeIterations.Minimum, (double) OptimizeIterations.Maximum);
            SheetSpacing.Value = (decimal) RhinoMath.Clamp(nestingSetting.PolylineDistanceTolerance,
                (double) SheetSpacing.Minimum, (double) SheetSpacing.Maximum);
            OptimizePolylines.Checked = nestingSetting.OptimizePolylines;
        }

#if false // the fuller StartNestingAsync is in NestingDlg.Preview.cs
        private async void StartNestingAsync()
        {
            // Progress<int> captures the current synchronization context, so ReportProgress
            // callbacks are posted to the UI thread when this starts on it.
            var progressIndicator = new Progress<int>(ReportProgress);

            // async void means the caller cannot await this or catch its exceptions.
            // UpdateResultSheet runs only after Nest completes, back on the captured context.
            await new NestingNew().Nest(objectManager, nestingResults, nestingParameters, progressIndicator);

            UpdateResultSheet();
        }
#endif

        private void DeleteSelectedFiles()
        {
            foreach (ListViewItem item in parametersListView.SelectedItems)
            {
                // Each item's Tag holds a file path. The item is removed from the list even when
                // the file no longer exists.
                var path = item.Tag.ToString();
                if (File.Exists(path))
                    File.Delete(path);
                item.Remove();
            }
        }

        private void RemoveSelectedSheets()
        {
            // The count is read before the loop because removing items empties the selection. The
            // result sheet is refreshed only if something was removed.
            var affectResult = sheetListView.SelectedItems.Count > 0;

            foreach (ListViewItem item in sheetListView.SelectedItems)
            {
                item.Remove();
            }

            if (affectResult)
                UpdateResultSheet();
        }

        #endregion
    }
}
