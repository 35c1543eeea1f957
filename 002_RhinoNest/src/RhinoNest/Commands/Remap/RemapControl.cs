/*
 * Runs the remap panel's listing. The label-type buttons, the ordering combo and the anchor combo
 * store their choice in fields and then call CleanListing. CleanListing disables the remap mouse
 * callback, loads and/or refreshes the listing asynchronously, turns the callback back on and
 * redraws the active Rhino document. Item-name collection runs on a thread-pool task, so it and
 * the progress reporter reach controls through Invoke. The isLocked flag makes the event handlers
 * ignore input.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Rhino;
using Rhino.Geometry;
using RhinoNest.UI.Panels;
using RhinoNestKernel;
using RhinoNestKernel.Remap;
using RhinoNestKernel.Tools;
using ListTools = RhinoNestKernel.List.ListTools;
using ListType = RhinoNestKernel.List.ListType;
using RNLocalization;

namespace RhinoNest.Commands.Remap
{
    public partial class RemapControl : PanelUserControl
    {
        /// <summary>
        /// Ordering used when collecting item names; set from comboType's selected index.
        /// </summary>
        private ListTools.OneByOneType oneByOneMode;
        private bool zNegative;
        private RhinoNestKernel.Tools.Remap remapTool;
        /// <summary>
        /// Set to true only when oneByOneMode is OneByOne, and passed to the item-name collection.
        /// </summary>
        private bool isOneByOne;
        private TextBoxX filterTextBox;
        private ProgressBarX progressBar;

        #region Progress indicator

        /// <summary>
        /// May be called from a worker thread, so Invoke runs the bar update on the UI thread and
        /// waits for it.
        /// </summary>
        private void ReportProgress(int value)
        {
            Invoke((Action)(() => progressBar.Value = value));
        }

        /// <summary>
        /// Writes the bar directly, so it must be called on the UI thread.
        /// </summary>
        private void ResetProgress()
        {
            progressBar.Value = 0;
        }

        /// <summary>
        /// Runs inside Task.Run from CancelProcessAnChangeButton, so the filter text is read
        /// through Invoke instead of from the worker thread.
        /// </summary>
        private void CollectItemNames()
        {
            var filterText = (string)Invoke((Func<string>)(() => filterTextBox.Text));
            ListTools.GetItemsNames(oneByOneMode, remapTool, filterText, isOneByOne);
            CleanProgress();
        }

        #endregion

        #region Items

        /// <summary>
        /// Copies the panel's current zNegative flag onto the item.
        /// </summary>
        private void ApplyZNegative(RemapItem item)
        {
            item.ZNegative = zNegative;
        }

        private void SetItemZNegative(RemapItem item)
        {
            item.ZNegative = zNegative;
        }

        #endregion

        #region Events

        private async void buttonLast_Click(object sender, EventArgs e)
        {
            // Clicks are ignored while the panel is locked.
            if (isLocked) return;
            var button = sender as ButtonX;
            if (button == null) return;
            // The four label type buttons act as a single choice: all are cleared, then only the
            // clicked one is checked.
            buttonFirst.Checked = false;
            buttonPrevious.Checked = false;
            buttonNext.Checked = false;
            buttonLast.Checked = false;
            button.Checked = true;
            // Tag must hold a ListType on every label type button, or this cast throws.
            _rotateTo = (ListType) button.Tag;
            await CleanListing(RemapMode.Refresh);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        #endregion

        #region ComboBox Events

        private async void comboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isLocked) return;
            // Indices 0 to 4 map to the five ordering types; any other index leaves oneByOneMode
            // as it was.
            switch (comboType.SelectedIndex)
            {
                case 0:
                    oneByOneMode = ListTools.OneByOneType.Order;
                    break;
                case 1:
                    oneByOneMode = ListTools.OneByOneType.Name;
                    break;
                case 2:
                    oneByOneMode = ListTools.OneByOneType.Layer;
                    break;
                case 3:
                    oneByOneMode = ListTools.OneByOneType.Block;
                    break;
                case 4:
                    oneByOneMode = ListTools.OneByOneType.OneByOne;
                    break;
            }

            await CleanListing(RemapMode.Refresh);
            isOneByOne = oneByOneMode == ListTools.OneByOneType.OneByOne ? true : isOneByOne = false;
        }

        private async void comboLocalizedError_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isLocked) return;
            // The anchor combo's index is cast straight to MinimizeCriterion, so its item order
            // must match that enum's values.
            transformSettings = (MinimizeCriterion) comboAnchor.SelectedIndex;
            // Standard mode reloads the items before refreshing, while the other handlers only
            // refresh.
            await CleanListing(RemapMode.Standard).ConfigureAwait(false);
        }

        #endregion

        #region Clean Listing

        /// <summary>
        /// The remap callback is off while the listing is rebuilt and back on at the end. Standard
        /// loads and then refreshes, Refresh only refreshes, and any other mode skips both and just
        /// toggles the command items and redraws.
        /// </summary>
        private async Task CleanListing(RemapMode mode)
        {
            if (remapCommandButton != null)
            {
                remapCommandButton.Enabled = false;
            }

            if (progressReporter == null)
            {
                // Created once and reused; each report goes to ReportProgress, which marshals to
                // the UI thread.
                progressReporter = new Progress<int>(ReportProgress);
            }

            if (cancelSource == null)
            {
                // Created on first use and kept across later calls.
                cancelSource = new CancellationTokenSource();
            }

            listingState = GetListingState();
            CommandItem(false);
            if (mode == RemapMode.Standard || mode == RemapMode.Refresh)
            {
                if (mode == RemapMode.Standard)
                {
                    await LoadItemsAsync();
                }

                await RefreshListingAsync();
            }

            CommandItem(true);
            if (remapCommandButton == null)
            {
                // The callback is created on the first completed listing and is bound to
                // remapTool.
                remapCommandButton = new RemapMouseCallback(remapTool);
            }

            remapCommandButton.Enabled = true;

            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private async Task CancelProcessAnChangeButton()
        {
            SetCancelLabelItemText(Localize.sClick_to_cancel_Listing__);
            // Names are collected off the UI thread, so the panel stays responsive while the
            // cancel prompt is shown.
            await Task.Run(() => CollectItemNames());
        }

        #endregion

    }
}
