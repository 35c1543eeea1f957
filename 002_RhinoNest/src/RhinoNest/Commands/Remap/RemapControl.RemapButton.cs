/*
 * Runs the panel's remap pipeline. The button handler creates the remap tool if needed and gives
 * it the current input items. It then sorts them, computes their transforms, adjusts each with
 * ApplyZNegative, positions them, and refreshes the item list and mouse callback. The tool steps
 * share the token from the CancellationTokenSource made for that click. The fine-tune handlers do
 * nothing while isLocked is set.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RhinoKernel.NestingInput;
using RhinoKernelRemap = RhinoNestKernel.Tools.Remap;
using ListTools = RhinoNestKernel.List.ListTools;

namespace RhinoNest.Commands.Remap
{
    public partial class RemapControl : UI.Panels.PanelUserControl
    {
        #region Commands

        private async Task btnRemap_Click()
        {
            // The tool persists across clicks, so later runs reuse the same instance and its
            // state.
            if (this.remapTool == null) { this.remapTool = new RhinoKernelRemap(); }

            // A new source is made each click, so cancellation only reaches the steps of this run.
            cancelSource = new CancellationTokenSource();

            DisplayMessage(RNLocalization.Localize.sClick_to_cancel_Remaping__ + "...");

            await remapTool.SetInput(inputItems, cancelSource.Token, progressReporter);

            DisplayMessage(RNLocalization.Localize.sClick_to_cancel_Remaping__ + "...");

            await this.remapTool.SortItemsToRemap(cancelSource.Token, progressReporter);

            // No progress reporter is passed here, so this step reports no progress.
            await this.remapTool.ComputeItemsTransform(transformSettings, progress: null, cancelToken: cancelSource.Token);

            // Runs after ComputeItemsTransform so each item already has its transform, and before
            // PositionItems so the layout takes the adjusted result.
            this.remapTool.RemapItems.ForEach(ApplyZNegative);

            DisplayMessage(RNLocalization.Localize.sClick_to_cancel_Remaping__ + "...");

            await this.remapTool.PositionItems(cancelSource.Token, progressReporter);

            ListTools.GetItemsNames(oneByOneMode, this.remapTool, filterTextBox.Text, isOneByOne);

            RefreshItemsView();

            // Replaces any previous callback with one bound to the tool's current results.
            this.remapCommandButton = new ButtonEffects.RemapMouseCallback(this.remapTool);
            remapCommandButton.Enabled = true;
        }

        #endregion

        #region FINE TUNE NEST

        async void UpdateUIElements()
        {
            if (isLocked)
                return;

            // All three refresh handlers run the same Refresh mode.
            await RunRemapAsync(RemapMode.Refresh);
        }

        async void RefreshRemap()
        {
            if (isLocked)
                return;

            await RunRemapAsync(RemapMode.Refresh);
        }

        async void RefreshRemapPreview()
        {
            if (isLocked)
                return;

            await RunRemapAsync(RemapMode.Refresh);
        }

        async void LoadInputItems()
        {
            if (isLocked)
                return;

            // Select is deferred, so the document's objects are read again each time inputItems is
            // enumerated.
            inputItems = documentContext.RhinoObjects.Select(obj => new InputItem { Id = obj.Id, Geometry = obj.Geometry });

            // An empty document still replaces inputItems but starts no remap.
            if (inputItems.Any())
                await RunRemapAsync(RemapMode.Standard);
        }

        #endregion
    }
}
