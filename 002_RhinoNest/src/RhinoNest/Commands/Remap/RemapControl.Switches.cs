/*
 * Handles the remap panel's switch and key events, then recomputes the layout and redraws all
 * Rhino views. Every handler returns at once while isLocked is set. The custom switch copies its
 * value into zNegative and every item, then awaits PositionItems. The rotate switch toggles the
 * angle inputs and refreshes the angles. Enter sets EnableCommandResult so the following key-up
 * skips a second refresh.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Rhino;

using RhinoNest.UI.Panels;

namespace RhinoNest.Commands.Remap
{
    public partial class RemapControl : PanelUserControl
    {
    	private enum RemapMode
    	{
    		Standard,
    		Refresh
    	}

    	private async void switchCustom_ValueChanged(object sender, EventArgs e)
    	{
    		if (isLocked) return;
    		
    		zNegative = switchCustom.Value;
    		
    		// Every item gets the new Z flag before PositionItems, so the layout is recomputed with it.
    		remapTool.RemapItems.ForEach(SetItemZNegative);
    		
    		// A fresh source per run gives cancelSource a token for this layout pass.
    		cancelSource = new CancellationTokenSource();
    		
    		await remapTool.PositionItems(cancelSource.Token, progressReporter);

    		// Invoke runs ResetProgress on the control's own UI thread after the await.
    		Invoke((Action)ResetProgress);
    		
    		RhinoApp.MainApplicationWindow.Invoke((Action)(() => RhinoDoc.ActiveDoc.Views.Redraw()));
    	}

    	private async void switchRotateMold_ValueChanged(object sender, EventArgs e)
    	{
    		if (isLocked) return;
    		
    		// The angle inputs can be changed only while angle input is on.
    		numericAngle.Enabled = switchRotateMold.Value;
    		numericRotateGridY.Enabled = switchRotateMold.Value;
    		
    		await UpdateFieldAngles(RemapMode.Refresh);
    		
    		RhinoApp.MainApplicationWindow.Invoke((Action)(() => RhinoDoc.ActiveDoc.Views.Redraw()));
    	}

    	protected override async void OnKeyDown(KeyEventArgs e)
    	{
    		if (isLocked) return;
    		
    		if (e.KeyCode == Keys.Enter)
    		{
    			EnableCommandResult = true;
    			
    			await UpdateFieldAngles(RemapMode.Refresh);
    			
    			RhinoApp.MainApplicationWindow.Invoke((Action)(() => RhinoDoc.ActiveDoc.Views.Redraw()));
    		}
    	}

    	protected override async void OnKeyUp(KeyEventArgs e)
    	{
    		if (isLocked) return;
    		
    		// After Enter, OnKeyDown has already refreshed, so only other keys refresh here.
    		if (!EnableCommandResult)
    		{
    			await UpdateFieldAngles(RemapMode.Refresh);
    			
    			RhinoApp.MainApplicationWindow.Invoke((Action)(() => RhinoDoc.ActiveDoc.Views.Redraw()));
    		}

    		// Cleared on every key-up, so the next non-Enter release refreshes again.
    		EnableCommandResult = false;
    	}
    }
}
