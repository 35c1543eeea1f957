/*
 * Runs the sheet and preset lists of the nesting dialog. Sheets are added or edited through a
 * SheetSelector dialog, and preset choices are loaded into the form. Sheets are stored as
 * RhinoNestSheet objects in each ListViewItem.Tag, and presets as their name strings. Selecting or
 * editing a sheet updates the shared currentSheet field and then redraws the active document's
 * views. Both lists show hover tooltips through background workers, which poll the shared
 * hoveredItem field to know when to close the tooltip's host form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using ButtonEffects;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Display;

using Rhino.Runtime;
using Rhino.UI;
using RhinoNest.UI;
using RhinoNestKernel;
using RhinoNestKernel.Kernel.Sheet;
using RNLocalization;
using RhinoNestKernel.Nesting;
using Point = Rhino.Geometry.Point;
using System.Drawing.Imaging;
using ButtonItem = DevComponents.DotNetBar.ButtonItem;
using ComboBoxItem = DevComponents.DotNetBar.ComboBoxItem;
using ContextMenuStrip = DevComponents.DotNetBar.ContextMenuStrip;


namespace RhinoNest.Commands.RhinoNestWizard
{
#pragma warning disable 618
    public partial class NestingDlg : Form
#pragma warning restore 618
    {
        /// <summary>
        /// Toolbar delete does the same removal as pressing Delete in the sheet list.
        /// </summary>
        private void OnDeleteButtonClicked(object sender, EventArgs e)
        {
            RemoveSelectedSheets();
        }

        /// <summary>
        /// A null sheet means a new sheet is being added; a non-null sheet means the selected list
        /// item is being edited. With fromIcon false, the existing sheetSelector instance is reused
        /// instead of replaced, so nested calls see the state left by the previous dialog round.
        /// </summary>
        private void ShowSheetSelector(RhinoNestSheet sheet, bool fromIcon = true, bool sheetFromDocument = false)
        {
            // Built from the incoming sheet so that currentSheet can be restored to it when the
            // dialog is cancelled; it stays null when adding.
            RhinoNestSheet oldSheet = null;
            if(sheet!=null)
                oldSheet = new RhinoNestSheet(sheet);
            
            // Only a call from the UI creates a new selector; the recursive calls below must keep
            // the same instance and its Sheet, lengths and flags.
            if(fromIcon)
                sheetSelector = new SheetSelector(sheet);

            var dialogResult = sheetSelector.ShowDialog(RhinoApp.MainApplicationWindow);
            // The outcome is read from the selector itself, because nested ShowSheetSelector calls
            // may have reshown it since the first ShowDialog.
            if (sheetSelector.DialogResult == DialogResult.OK)
            {

                // The user chose to take the sheet outline from the document, so the selection is
                // handed to ObjectSelectedFromDocument before the dialog is reopened.
                if (sheetSelector.SheetFromDocument)
                {
                    ObjectSelectedFromDocument(true, sheetSelector.Sheet, sheetSelector.ColorSheetChangedByPanel);

                    // Stops without adding anything if there is no current sheet or if either the
                    // picked sheet or currentSheet is invalid.
                    if (currentSheet == null || !sheetSelector.Sheet.IsValid || !currentSheet.IsValid)
                        return;

                    // Reopens the same selector preloaded with the picked sheet; fromIcon false
                    // means this nested call neither creates a selector nor touches the list item.
                    ShowSheetSelector(sheetSelector.Sheet, false, false);

                    sheetSelector.SheetFromDocument = false;
                    // Keeps reshowing the dialog until its OK button was really clicked, or until
                    // it no longer holds a sheet.
                    while (!sheetSelector.ButtonOkClicked && sheetSelector.Sheet != null)
                    {
                        ShowSheetSelector(sheetSelector.Sheet, false, false);
                    }

                    // Cancel in the last reopened dialog discards the picked outline and restores
                    // the snapshot.
                    if (sheetSelector.DialogResult == DialogResult.Cancel)
                        currentSheet = oldSheet;

                    // Only the add path creates a list item here; when editing, the block at the
                    // end of this method updates the existing item instead.
                    if (sheet == null && sheetSelector.Sheet != null)
                    {
                        if (sheetSelector.SetValues)
                        {
                            // Typed lengths replace the picked outline's dimensions. SetValues is
                            // cleared so the edit block below does not apply them a second time.
                            sheetSelector.Sheet = RhinoNestSheet.GetEditedSheetCurveFromLengths(sheetSelector.Sheet, sheetSelector.LengthX, sheetSelector.LengthY);
                            sheetSelector.SetValues = false;
                        }
                        AddSheetItem(sheetSelector.Sheet);
                    }
                }
                else
                {
                    // Plain add from the dialog; in this branch, edits of an existing sheet are
                    // handled only by the block further down.
                    if (sheetSelector.Sheet != null && sheet == null)
                    {
                        if(sheetFromDocument)
                        {
                            if (sheetSelector.Sheet.OriginalCurvePolyline != null)
                            {
                                if (sheetSelector.SetValues)
                                {
                                    sheetSelector.Sheet = RhinoNestSheet.GetEditedSheetCurveFromLengths(sheetSelector.Sheet,
                                        sheetSelector.LengthX, sheetSelector.LengthY);
                                }
                                else
                                {
                                    // Without typed values, the lengths come from the polyline's
                                    // bounding extents. For example, points with X from 10 to 110
                                    // and Y from 5 to 55 give 100 by 50.
                                    Point3d maxTestPoint = new Point3d(sheetSelector.Sheet.OriginalCurvePolyline.Max(a => a.X), sheetSelector.Sheet.OriginalCurvePolyline.Max(a => a.Y), 0);
                                    Point3d minTestPoint = new Point3d(sheetSelector.Sheet.OriginalCurvePolyline.Min(a => a.X), sheetSelector.Sheet.OriginalCurvePolyline.Min(a => a.Y), 0);

                                    sheetSelector.Sheet = RhinoNestSheet.GetEditedSheetCurveFromLengths(sheetSelector.Sheet,
                                        maxTestPoint.X - minTestPoint.X, maxTestPoint.Y - minTestPoint.Y);
                                }
                            }
                        }
                        // The new sheet becomes current before it is listed. AddSheetItem then
                        // skips it silently if it is invalid.
                        currentSheet = sheetSelector.Sheet;
                        AddSheetItem(currentSheet);
                    }
                }

                // Edit path: the sheet passed in is the one stored in the selected list item.
                if (sheet != null)
                {

                    if (sheetSelector.Sheet != null)
                    {
                        if (sheetSelector.SetValues)
                        {
                            if (oldSheet != null)
                            {
                                // oldSheet is the base for the rebuilt curve, so a colour chosen
                                // in the panel must be copied onto it or it would be lost.
                                if (sheetSelector.ColorSheetChangedByPanel)
                                {
                                    oldSheet.Color = sheetSelector.Sheet.Color;
                                }
                            }

                            // oldSheet is non-null whenever sheet is, so the edited curve is
                            // rebuilt from the state before the dialog opened, using the typed
                            // lengths.
                            sheetSelector.Sheet = RhinoNestSheet.GetEditedSheetCurveFromLengths(oldSheet ?? sheetSelector.Sheet,
                                                                    sheetSelector.LengthX, sheetSelector.LengthY);
                            sheetSelector.SetValues = false;
                        }

                        // Nested calls stop here so that only the outermost call, started from the
                        // UI, rewrites the list item.
                        if (!fromIcon)
                            return;
                        
                        // Editing expects a selected list item, and the edited sheet replaces that
                        // item's Tag.
                        sheetListView.SelectedItems[0].Tag = sheetSelector.Sheet;

                        // Convert.ToInt64 rounds to the nearest whole number, with ties to even,
                        // so 1220.5 by 610.7 is shown as 1220 by 611.
                        sheetListView.SelectedItems[0].Text = String.Format(StringTable.GetString(8670), Convert.ToInt64(sheetSelector.Sheet.LenX()),
                                                                        Convert.ToInt64(sheetSelector.Sheet.LenY()));
                        currentSheet = sheetSelector.Sheet;
                        RhinoDoc.ActiveDoc.Views.Redraw();

                    }
                }
            }
            else
            {
                // Closing the dialog without OK restores the previous current sheet, or null if a
                // new sheet was being added.
                currentSheet = oldSheet;
            }
        }


        /// <summary>
        /// Only the Delete key acts; every other key is ignored.
        /// </summary>
        void OnSheetListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
                return;

            RemoveSelectedSheets();
        }

        /// <summary>
        /// The tooltip is rebuilt only when the pointer moves onto a different item, so moving
        /// within one item does not start another worker.
        /// </summary>
        void OnSheetListMouseMove(object sender, MouseEventArgs e)
        {
            var hit = sheetListView.HitTest(e.X, e.Y);
            var item = hit.Item;
            if (hit.Item != null)
            {
                if (hoveredItem != item)
                {
                    hoveredItem = item;
                    // hoveredItem is already updated, so an item whose Tag is not a sheet still
                    // ends any earlier tooltip's polling loop but shows nothing.
                    var sheet = item.Tag as RhinoNestSheet;
                    if (sheet == null)
                        return;

                    SuperTooltipInfo info = BuildSheetTooltip(sheet);
                    superTooltip.SetSuperTooltip(sheetListView, info);

                    var location = sheetListView.PointToScreen(item.Position);

                    // Moves the tooltip up by its height minus the icon height so its bottom lines
                    // up with the icon's bottom. A 110-pixel tooltip over 64-pixel icons moves up
                    // 46 pixels.
                    location.Y -= info.CustomSize.Height - sheetListView.LargeImageList.ImageSize.Height;

                    var backgroundWorker = new BackgroundWorker();
                    // The worker creates a 1x1 topmost form and shows the tooltip on the UI
                    // thread. Invoke is synchronous, so hitForm is set before polling starts.
                    backgroundWorker.DoWork += (s, args) =>
                    {
                        var hoverItem = args.Argument as ListViewItem;

                        Form hitForm = null;
                        Invoke(new Action(() =>
                        {
                            hitForm = new Form
                            {
                                Size = new Size(1, 1),
                                Location = location,
                                TopMost = true,
                                ShowInTaskbar = false
                            };
                            hitForm.Show();
                            superTooltip.ShowTooltip(hoverItem, location);
                        }));

                        // Waits until the UI thread changes hoveredItem, either to another item or
                        // to null when the pointer leaves all items.
                        while (hoveredItem == hoverItem)
                            Thread.Sleep(1);
                        try
                        {
                            // The form is hidden through BeginInvoke because this runs on the
                            // worker thread; any exception, such as one from a form that is
                            // already gone, is ignored.
                            hitForm.BeginInvoke(new Action(hitForm.Hide));
                        }
                        catch
                        {
                            // ignored
                        }
                    };

                    backgroundWorker.RunWorkerAsync(item);
                }

            }
            else
            {
                // Clearing hoveredItem also ends the running worker's loop, and the tooltip is
                // hidden right away.
                if (hoveredItem != null)
                {
                    hoveredItem = null;
                    superTooltip.HideTooltip();
                }
            }
        }

        void OnSheetListSelectionChanged(object sender, EventArgs e)
        {
            if (sheetListView.SelectedItems.Count != 0)
            {
                var sheetItem = sheetListView.SelectedItems[0];

                // currentSheet works on a duplicate of the stored sheet, passed through ScaleSheet
                // with 0, so the Tag object is not the one currentSheet refers to.
                currentSheet = RhinoNestSheet.ScaleSheet(((RhinoNestSheet)sheetItem.Tag).Duplicate(), 0);
                RhinoDoc.ActiveDoc.Views.Redraw();
                isRunning = true;
            }
            // Delete and edit appear only when a sheet is selected, and add appears only when none
            // is selected.
            deleteSheetMenuItem.Visible = sheetListView.SelectedItems.Count > 0;
            editSheetMenuItem.Visible = sheetListView.SelectedItems.Count > 0;
            addSheetMenuItem.Visible = sheetListView.SelectedItems.Count == 0;
        }

        /// <summary>
        /// Delete on the preset list removes the selected preset files.
        /// </summary>
        void OnParametersListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
                return;

            DeleteSelectedFiles();
        }

        /// <summary>
        /// Same hover scheme as the sheet list, except that the Tag holds a preset name and the
        /// values shown are read from parametersRepository.
        /// </summary>
        private void OnParametersListMouseMove(object sender, MouseEventArgs e)
        {
            var hit = parametersListView.HitTest(e.X, e.Y);
            var item = hit.Item;
            if (hit.Item != null)
            {
                if (hoveredItem != item)
                {
                    hoveredItem = item;
                    var presetName = item.Tag as string;
                    // Items without a string Tag show no tooltip, but hoveredItem has already been
                    // updated.
                    if (presetName == null)
                        return;

                    RhinoNestNestingParameters parameters = parametersRepository.GetParameters(presetName);
                    SuperTooltipInfo info = BuildParametersTooltip(item.Text, parameters);
                    superTooltip.SetSuperTooltip(parametersListView, info);


                    var location = parametersListView.PointToScreen(item.Position);

                    location.Y -= info.CustomSize.Height - parametersListView.LargeImageList.ImageSize.Height;

                    var backgroundWorker = new BackgroundWorker();
                    backgroundWorker.DoWork += (s, args) =>
                    {
                        var hoverItem = args.Argument as ListViewItem;
                        Form hitForm = null;
                        Invoke(new Action(() =>
                        {
                            hitForm = new Form
                            {
                                Size = new Size(1, 1),
                                Location = location,
                                TopMost = true,
                                ShowInTaskbar = false
                            };
                            hitForm.Show();
                            superTooltip.ShowTooltip(hoverItem, location);
                        }));

                        while (hoveredItem == hoverItem)
                            Thread.Sleep(1);
                        
                        try
                        {
                            hitForm.BeginInvoke(new Action(hitForm.Hide));
                        }
                        catch
                        {
                            // ignored
                        }
                    };

                    backgroundWorker.RunWorkerAsync(item);
                }

            }
            else
            {
                if(hoveredItem != null)
                {
                    hoveredItem = null;
                    superTooltip.HideTooltip();
                }
            }

        }
 
        private void OnParametersListSelectionChanged(Object sender, EventArgs e)
        {

            if (parametersListView.SelectedIndices.Count > 0)
            {
                RhinoNestNestingParameters recurse;
                // The Tag name is loaded from the XML store. If loading fails, nestingParameters
                // and the form are left unchanged.
                if (Geometry.NestingXmlStore.TryLoadParameters(parametersListView.SelectedItems[0].Tag.ToString(), out recurse))
                {
                    nestingParameters = recurse;
                    ApplyParametersToForm();
                }
            }

            // The delete-parameters entry appears only with a selection; deletePresetItem appears
            // only without one.
            deleteParametersMenuItem.Visible = parametersListView.SelectedIndices.Count > 0;
            deletePresetItem.Visible = (parametersListView.SelectedIndices.Count < 1);
        }

        // Tooltip for a parameter preset
        private static SuperTooltipInfo BuildParametersTooltip(string item, RhinoNestNestingParameters recurse)
        {

            // The header puts the preset's display name, in upper case, into the string-table
            // format.
            string str = Environment.NewLine + String.Format(StringTable.GetString(8698), item.ToUpper());

            // Every row uses the same string-table format, taking a localized label and a value.
            string strToolTip = Environment.NewLine + Environment.NewLine;
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sDistance_Item_to_Item_, recurse.DistanceItemToItem);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sDistance_Item_to_Sheet_, recurse.DistanceItemToSheet);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sDistance_Sheet_to_Sheet_X_, recurse.DistanceSheetToSheetX);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sDistance_Sheet_to_Sheet_Y_, recurse.DistanceSheetToSheetY);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sSheet_Per_Row_, recurse.SheetPerRow);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sAutomatic_Nesting_, recurse.AutomaticNesting ? Localize.sYes : Localize.sNo);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sNesting_Criterion_, recurse.Criterion);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sDelete_Original, recurse.DeleteOriginal ? Localize.sYes : Localize.sNo);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sLimit_of_Variants_, recurse.LimitVariants);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sFill_Holes_, recurse.FillHoles);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sSave_Sheet_Leftovers_, recurse.SaveSheetLeftovers);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sDelete_Original, recurse.OptimizePolylines ? Localize.sYes : Localize.sNo);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sPolyLine_Angle_Tolerance_, recurse.PolylineAngleTolerance);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sPolyLine_Distance_Tolerance_, recurse.PolylineDistanceTolerance);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sPolyLine_Length_Tolerance_, recurse.PolylineTolerance);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sRectangular_Shape_, recurse.RectangularShape ? Localize.sYes : Localize.sNo);
            strToolTip += String.Format(StringTable.GetString(8767), Localize.sTimeout_, recurse.TimeOut);

            // The fixed CustomSize is also used by the mouse-move handler to place the tooltip
            // above the icon.
            var info = new SuperTooltipInfo(
                str,
                   String.Empty,
                   strToolTip,
                   null,
                   null,
                   eTooltipColor.Red)
            {
                CustomSize = new Size(350, 220)
            };
            return info;
        }

        // Tooltip for a sheet
        private static SuperTooltipInfo BuildSheetTooltip(RhinoNestSheet currSheet)
        {
            // Each measurement is first formatted with one string-table format and then inserted
            // as the value of the row format.
            string strToolTip = string.Format(StringTable.GetString(8767), Localize.sBox_Length_X, string.Format(StringTable.GetString(8913), currSheet.LenX()));
            strToolTip += string.Format(StringTable.GetString(8767), Localize.sBox_Length_Y, string.Format(StringTable.GetString(8913), currSheet.LenY()));
            strToolTip += string.Format(StringTable.GetString(8767), Localize.sBox_Length_Z, string.Format(StringTable.GetString(8913), currSheet.PanelThickness));
            strToolTip += Environment.NewLine;
            strToolTip += string.Format(StringTable.GetString(8767), Localize.sBox_Diagonal, string.Format(StringTable.GetString(8913), currSheet.Diagonal()));
            strToolTip += string.Format(StringTable.GetString(8767), Localize.sSheet_Area, string.Format(StringTable.GetString(8913), currSheet.AreaFromCurve()));
            strToolTip += string.Format(StringTable.GetString(8767), Localize.sUnits, currSheet.SheetUnits.ToString());
            strToolTip += string.Format(StringTable.GetString(8767), Localize.sComments_, currSheet.Comments);

            // No header text; the fixed 210x110 size feeds the same placement offset as the preset
            // tooltip.
            var info = new SuperTooltipInfo(
                string.Empty,
                   string.Empty,
                   strToolTip,
                   null,
                   null,
                   eTooltipColor.Apple)
            {
                CustomSize = new Size(210, 110)
            };
            return info;
        }

        /// <summary>
        /// Adds a thumbnail item for object index i, with the index as its text and Tag. If the
        /// capture returns null, the item is added without an image.
        /// </summary>
        private void AddObjectThumbnail(string keyName, int i)
        {
            Bitmap img = CaptureNestingImage(objectManager.GetRhinoObjectIds(objectManager.Objects[i]), RhinoDoc.ActiveDoc);

            ListViewItem item;

            if (img != null)
            {
                objectListView.LargeImageList.Images.Add(img);
                // The image index is the last slot in the image list, which is the one just added.
                item = objectListView.Items.Add(keyName, i.ToString(), objectListView.LargeImageList.Images.Count - 1);
            }
            else
            {
                item = objectListView.Items.Add(keyName, i.ToString());
            }   

            item.Tag = i;
        }

        /// <summary>
        /// Lists a valid sheet with a rendered thumbnail and selects it; invalid sheets are skipped
        /// without any message.
        /// </summary>
        private void AddSheetItem(RhinoNestSheet sheetToShow)
        {
            int imageIndex = 0;

            if (sheetToShow.IsValid)
            {
                if (sheetToShow.Color == Color.Empty)
                {
                    // An empty colour is replaced on the sheet object itself, so the default also
                    // sticks to the sheet stored in Tag.
                    sheetToShow.Color = Color.IndianRed;
                }

                Image img = Geometry.PolylineRenderer.RenderPolyline(sheetToShow.OriginalCurvePolyline, 100, 100, sheetToShow.Color, 1f);

                sheetImageList.Images.Add(img);
                imageIndex = sheetImageList.Images.Count - 1;

                // Lengths are rounded to two decimals, so 1220.456 shows as 1220.46. String-table
                // pieces then add the unit abbreviation after the size.
                var Name = String.Format(StringTable.GetString(8670), Math.Round(sheetToShow.LenX(), 2), Math.Round(sheetToShow.LenY(), 2));
                string strName = Name + StringTable.GetString(8689) + StringTable.GetString(8692) + sheetToShow.SheetUnitsAbbreviation + StringTable.GetString(8695);
                
                var item = new ListViewItem {Name = strName, Text = strName, Tag = sheetToShow, ImageIndex = imageIndex};
                
                
                
                ListViewItem itemAdded = sheetListView.Items.Add(item);

                // Selecting the new last item raises the list's selection-change event before the
                // thumbnails are redrawn.
                sheetListView.Items[sheetListView.Items.Count - 1].Selected = true;
                RedrawSheetImages();
            }
        }

        private void RunOnMainWindow()
        {
            // Invoke runs LabelNestedObjects on the Rhino main window's thread and blocks the
            // caller until it finishes.
            RhinoApp.MainApplicationWindow.Invoke(new Action(LabelNestedObjects));
        }
    }
}
