using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Input;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using RhinoNestKernel.Report;
using RNLocalization;
using Extension = Extension_Library.Controls;

namespace RhinoNest.Commands.RhinoNestWizard
{
    public partial class NestingDlg : Form
    {
        private sealed partial class DropPointContext
        {
            public Point Location;
            public NestingDlg Owner;
        }

        /// <summary>
        /// Draws the nested sheets with their parts while there are results, otherwise the sheet in
        /// use.
        /// </summary>
        private void DisplayPipeline_DrawOverlay(object sender, DrawEventArgs e)
        {
            if (nestingResults != null && nestingResults.Count > 0)
                nestingResults.ToList().ForEach(new SheetDrawScope { DrawArgs = e, Owner = this }.DrawSheet);
            else if (currentSheet?.OriginalCurve != null)
                e.Display.DrawCurve(currentSheet.OriginalCurve, currentSheet.Color, 3);
        }

        private void NestingProgress_ProgressChanged(object sender, double fraction)
        {
            Invoke(new Action(new ProgressUpdateScope { Owner = this, Fraction = fraction }.UpdateProgress));
        }

        /// <summary>
        /// Each pass of the engine fills one more sheet: it is added to the results and to the
        /// overview grid, and the counts and the Stop button follow. Raised on the engine's thread.
        /// </summary>
        private void NestingOnNestingPartialResult(object sender, PartialResult e)
        {
            if (e.Panel.Count == 0)
                return;
            nestingResults.AddSheet(e.Panel, e.Sheet, objectManager);
            var totalCopies = objectManager.TotalCopies();
            var counts = new NestedCountLabelUpdater
            {
                Owner = this,
                TotalCount = totalCopies,
                NestedCount = totalCopies - objectManager.TotalRemainingCopies()
            };
            Invoke(new Action(AddSheetResultRow));
            Invoke(new Action(counts.UpdateCountLabels));
            sheetIndex++;
            Extension.TextThreadSafe(runButton,
                Localize.sStop_Working_on_panel_ + sheetIndex.ToString(CultureInfo.InvariantCulture));
        }

        private void ShowPreviewAtPoint(object control, Point location)
        {
            if (InvokeRequired)
            {
                Invoke(new ControlPointHandler(ShowPreviewAtPoint), control, location);
                return;
            }
            superTooltip.ShowTooltip(control, location);
        }

        private void ShowObjectSettings(bool show)
        {
            copiesPanel.Visible = show;
            priorityPanel.Visible = show;
            rotationPanel.Visible = show;
            criterionPanel.Visible = show;
        }

        private void SetReportCheckboxes(ReportTarget reportTarget)
        {
            report3dmCheck.Checked = reportTarget.HasFlag(ReportTarget.Rhino);
            reportDxfCheck.Checked = reportTarget.HasFlag(ReportTarget.DXF);
            reportSvgCheck.Checked = reportTarget.HasFlag(ReportTarget.SVG);
            reportHpglCheck.Checked = reportTarget.HasFlag(ReportTarget.HPGL);
            reportJpgCheck.Checked = reportTarget.HasFlag(ReportTarget.JPG);
            reportDwgCheck.Checked = reportTarget.HasFlag(ReportTarget.DWG);
            reportPdfCheck.Checked = reportTarget.HasFlag(ReportTarget.PDF);
        }

        /// <summary>
        /// Shows the current sheet's name, size, area and the number of sheets in the sheet tab.
        /// </summary>
        private void UpdateSheetLayout()
        {
            SheetNameLabel.Text = currentSheet.Comments;
            SheetSizeLabel.Text = string.Format(Localize.sPanel_Size_0_, string.Format("{0}x{1} {2}",
                Math.Round(currentSheet.LenX(), 2), Math.Round(currentSheet.LenY(), 2), currentSheet.SheetUnitsAbbreviation));
            SheetAreaLabel.Text = string.Format(Localize.sPanel_Area_0_, Math.Round(currentSheet.AreaFromCurve(), 2));
            SheetCountLabel.Text = sheetListView.Items.Count.ToString(CultureInfo.InvariantCulture);
        }

        private void RedrawSheetImages()
        {
            sheetListView.Refresh();
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// After sheets were removed from the list the first one left becomes the current sheet;
        /// with none left there is no sheet to nest on.
        /// </summary>
        private void UpdateResultSheet()
        {
            if (sheetListView.Items.Count > 0)
                sheetListView.Items[0].Selected = true;
            else
                currentSheet = null;
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void PrepareControlsForRun()
        {
            panelGrid.Visible = false;
            wizard.WizardPages[1].BackButtonEnabled = DevComponents.DotNetBar.eWizardButtonState.False;
        }

        private void OnAddSheetClick(object sender, EventArgs e)
        {
            ShowSheetSelector(null, true, true);
        }

        /// <summary>
        /// The sheet is a closed planar curve picked in the document, with the thickness and
        /// comments set in the selector and its colour when one was picked there; it goes back to
        /// the selector and, with makeCurrent, becomes the current sheet (null with no usable curve).
        /// </summary>
        private void ObjectSelectedFromDocument(bool makeCurrent, RhinoNestSheet sheet, bool colorFromPanel)
        {
            ObjRef picked;
            var result = RhinoGet.GetOneObject(Localize.sSelect_a_closed_Planar_curve, false, ObjectType.Curve, out picked);
            var curve = picked?.Object()?.Geometry as Rhino.Geometry.Curve;
            RhinoNestSheet pickedSheet = null;
            if (result == Result.Success && curve != null && curve.IsClosed && curve.IsPlanar())
            {
                pickedSheet = new RhinoNestSheet(curve, RhinoDoc.ActiveDoc.ModelUnitSystem)
                {
                    PanelThickness = sheet.PanelThickness,
                    Comments = sheet.Comments,
                    Color = colorFromPanel ? sheet.Color : Color.Empty
                };
                sheetSelector.Sheet = pickedSheet;
            }
            if (makeCurrent)
                currentSheet = pickedSheet;
        }

        /// <summary>
        /// Adds to the document, on each nested sheet, the outline of what is left of it around
        /// the placed parts.
        /// </summary>
        private void CreateSheetLeftovers()
        {
            var doc = RhinoDoc.ActiveDoc;
            foreach (var result in nestingResults)
            {
                var parts = result.ObjectResults.Select(r =>
                {
                    var part = objectManager.Objects[r.ItemIdent].ExternalCurve.DuplicateCurve();
                    part.Transform(r.ToTransform());
                    return part;
                }).ToList();
                // Past seven attempts the kernel takes the pieces as they are.
                var leftovers = RhinoNestSheet.SplitSheetAroundCurves(result.Sheet, parts, 8,
                    nestingParameters.DistanceItemToItem, Rhino.Geometry.Transform.Identity);
                if (leftovers == null)
                    continue;
                foreach (var leftover in leftovers)
                {
                    // Each piece was moved to the origin; it goes back on its sheet, then where the
                    // sheet was laid out.
                    var place = result.SheetTransform * Rhino.Geometry.Transform.Translation(-leftover.Translation);
                    var attributes = new ObjectAttributes { ObjectColor = result.Sheet.Color, ColorSource = ObjectColorSource.ColorFromObject };
                    foreach (var outline in new[] { leftover.OriginalCurve }.Concat(leftover.FixedSheetObj))
                    {
                        var curve = outline.DuplicateCurve();
                        curve.Transform(place);
                        doc.Objects.AddCurve(curve, attributes);
                    }
                }
            }
            doc.Views.Redraw();
        }
    }
}
