using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel.Remap;
using RNLocalization;
using ListTools = RhinoNestKernel.List.ListTools;
using ListType = RhinoNestKernel.List.ListType;

namespace RhinoNest.Commands.Remap
{
    /// <summary>
    /// Lays the selected planar parts flat on the XY plane, in a row below them, through the
    /// kernel's Tools.Remap: the preview shows where each part goes, with its label (none, dot,
    /// text or text curves; named by order, object name, layer or block, after the prefix), and
    /// closing the panel adds the laid-flat copies and their labels to the document.
    /// </summary>
    public partial class RemapControl
    {
        /// <summary>The objects the remap works on.</summary>
        private sealed class DocumentContext
        {
            internal IEnumerable<RhinoObject> RhinoObjects = Enumerable.Empty<RhinoObject>();
        }

        private readonly DocumentContext documentContext = new DocumentContext();
        private IEnumerable<InputItem> inputItems;
        private bool isLocked;
        private bool EnableCommandResult;
        private ListType _rotateTo;
        private MinimizeCriterion transformSettings;
        private IProgress<int> progressReporter;
        private CancellationTokenSource cancelSource;
        private (ListTools.OneByOneType, string, ListType) listingState;
        private RemapMouseCallback remapCommandButton;

        private IContainer components;
        private RhinoNest.UI.SelectGeometry.SelectGeometry selectGeometry;
        private GroupPanel groupTransform;
        private GroupPanel groupMapping;
        private GroupPanel groupRemove;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel7;
        private TableLayoutPanel tableLayoutPanel9;
        private TableLayoutPanel tableLayoutPanel11;
        private TableLayoutPanel tblAxisX2Z;
        private ButtonX buttonFirst;
        private ButtonX buttonPrevious;
        private ButtonX buttonNext;
        private ButtonX buttonLast;
        private ButtonX buttonFlipHor;
        private ButtonX buttonFlipVert;
        private ButtonX buttonFlipBack;
        private NumericUpDown numericAngle;
        private NumericUpDown numericRotateGridY;
        private NumericUpDown numericRotateGridZ;
        private SwitchButton switchRotateMold;
        private SwitchButton switchCustom;
        private Label labelXRotate;
        private Label labelTopToX;
        private Label labelAxisX2Z;
        private Label labelParallelAxisX;
        private Label labelCustom;
        private Label labelStart;
        private Label labelCenter;
        private Label labelType;
        private ComboBoxEx comboAnchor;
        private ComboBoxEx comboType;
        private ComboItem comboItemBottomCenter;
        private ComboItem comboItemLeftTop;
        private ComboItem comboItemTopRight;
        private ComboItem comboItemTopCenter;
        private ComboItem comboItemPickPosition;
        private ComboItem comboItemCenter;
        private ComboItem comboItemLeft;
        private ComboItem comboItemRight;
        private StyleManager styleManager;
        private Panel panelBottomToLeft;
        private Panel panelBottomToTop;
        private Panel panelAxisXToTop;
        private Panel panelAxisXToLeft;
        private Panel panelAxisXToZ;

        public RemapControl()
        {
            isLocked = true;
            InitializeComponent();
            LocalizeControls();
            isLocked = false;
        }

        /// <summary>Adds the laid-flat copies and their labels when addToDoc is set.</summary>
        public override void KillControl(bool addToDoc = true)
        {
            cancelSource?.Cancel();
            if (remapCommandButton != null)
                remapCommandButton.Enabled = false;
            DisplayPipeline.DrawOverlay -= OnDrawOverlay;

            if (addToDoc && remapTool?.RemapItems != null)
            {
                var doc = RhinoDoc.ActiveDoc;
                var undo = doc.BeginUndoRecord(Localize.sRhinoNest_Remap);
                foreach (var item in remapTool.RemapItems)
                {
                    foreach (var obj in item.InputObjectsIds.Select(id => doc.Objects.Find(id)).Where(o => o != null))
                    {
                        var geometry = obj.Geometry.Duplicate();
                        geometry.Transform(item.EndTransform);
                        doc.Objects.Add(geometry, obj.Attributes.Duplicate());
                    }
                    if (item.ListInfo?.Geometry != null)
                        foreach (var label in item.ListInfo.Geometry)
                        {
                            if (label is TextEntity text)
                                doc.Objects.AddText(text);
                            else
                                doc.Objects.Add(label);
                        }
                }
                doc.EndUndoRecord(undo);
            }

            RhinoDoc.ActiveDoc.Views.Redraw();
            base.KillControl(addToDoc);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Helpers

        private void LocalizeControls()
        {
            SetTopic(Localize.sRhinoNest_Remap);
            buttonFirst.Tag = ListType.None;
            buttonPrevious.Tag = ListType.TextDot;
            buttonNext.Tag = ListType.Text;
            buttonLast.Tag = ListType.Curve;
            buttonFirst.Text = Localize.sNone;
            buttonPrevious.Text = Localize.sText_Dot;
            buttonNext.Text = Localize.sText_Type;
            buttonLast.Text = Localize.sText_Curves;
            comboType.Items.Clear();
            comboType.Items.AddRange(new object[] { Localize.sObjects_Num, Localize.sList_by_object_s_name, Localize.sList_by_layer_s_name, Localize.sList_by_block_s_name, Localize.sList_one_by_one });
            comboType.SelectedIndex = 0;
            comboAnchor.Items.Clear();
            comboAnchor.Items.AddRange(new object[] { Localize.sNone, "X", "Y" });
            comboAnchor.SelectedIndex = 0;
            labelType.Text = Localize.sList_By;
            labelCustom.Text = Localize.sMinimize_By;
            labelStart.Text = Localize.sPrefix;
            labelCenter.Text = Localize.sNegativeZ;
            labelAxisX2Z.Text = Localize.sRotation;
            var toolTip = new ToolTip();
            toolTip.SetToolTip(buttonFlipHor, Localize.sMirror_Horizontal);
            toolTip.SetToolTip(buttonFlipVert, Localize.sMirror_Vertical);
            toolTip.SetToolTip(buttonFlipBack, Localize.sFlip);
        }

        private (ListTools.OneByOneType, string, ListType) GetListingState()
        {
            return (oneByOneMode, filterTextBox.Text, _rotateTo);
        }

        /// <summary>Enables the panel's inputs, or disables them while the remap runs.</summary>
        private void CommandItem(bool enabled)
        {
            groupTransform.Enabled = enabled;
            groupMapping.Enabled = enabled;
            groupRemove.Enabled = enabled;
            panelBottomToTop.Enabled = enabled;
        }

        private async Task LoadItemsAsync()
        {
            if (inputItems != null && inputItems.Any())
                await btnRemap_Click();
        }

        /// <summary>Names the items and makes their labels at their laid-flat places.</summary>
        private async Task RefreshListingAsync()
        {
            if (remapTool?.RemapItems == null)
                return;
            await CancelProcessAnChangeButton();
            foreach (var item in remapTool.RemapItems)
            {
                var height = item.EndBB.Diagonal.Length / 10;
                item.ListInfo = Geometry.NestingHelper.CreateListInfo(item.InputObject, _rotateTo, item.Name, true, height, height / 10, 0, item.EndTransform);
            }
            RefreshItemsView();
        }

        private Task RunRemapAsync(RemapMode mode)
        {
            return CleanListing(mode);
        }

        /// <summary>
        /// Turns every part by the rotation angle (while angle input is on) and lays the parts out
        /// again.
        /// </summary>
        private async Task UpdateFieldAngles(RemapMode mode)
        {
            if (remapTool?.RemapItems == null)
                return;
            cancelSource = new CancellationTokenSource();
            await remapTool.ComputeItemsTransform(transformSettings, cancelSource.Token, progressReporter);
            if (switchRotateMold.Value)
            {
                var rotation = Transform.Rotation(RhinoMath.ToRadians((double)numericAngle.Value), Vector3d.ZAxis, Point3d.Origin);
                remapTool.RemapItems.ForEach(item => item.TransformToCenter = rotation * item.TransformToCenter);
            }
            await remapTool.PositionItems(cancelSource.Token, progressReporter);
            await CleanListing(mode);
        }

        private void SetCancelLabelItemText(string text)
        {
            progressBar.Text = text;
        }

        private void DisplayMessage(string text)
        {
            progressBar.Text = text;
        }

        private void CleanProgress()
        {
            Invoke((Action)(() =>
            {
                progressBar.Value = 0;
                progressBar.Text = string.Empty;
            }));
        }

        private void RefreshItemsView()
        {
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>Mirrors every part about its own centre, then lays the parts out again.</summary>
        private async void MirrorItems(Transform mirror)
        {
            if (isLocked || remapTool?.RemapItems == null)
                return;
            remapTool.RemapItems.ForEach(item => item.TransformToCenter = mirror * item.TransformToCenter);
            await remapTool.PositionItems(CancellationToken.None, progressReporter);
            await CleanListing(RemapMode.Refresh);
        }

        private void OnDrawOverlay(object sender, DrawEventArgs e)
        {
            if (remapTool?.RemapItems == null)
                return;
            foreach (var item in remapTool.RemapItems)
            {
                var curve = item.InputObject.ExternalCurve.DuplicateCurve();
                curve.Transform(item.EndTransform);
                e.Display.DrawCurve(curve, System.Drawing.Color.Orange);
                if (item.ListInfo?.Geometry != null)
                    GeometryPreview.DrawGeometry(item.ListInfo.Geometry, e);
            }
        }

        #endregion

        #region Designer handlers

        private void Remap_Load(object sender, EventArgs e)
        {
            DisplayPipeline.DrawOverlay += OnDrawOverlay;
            selectGeometry.LoadRhinoPreSelectedGeometry(null, true);
        }

        private void selectGeometry_SelectedGeometry(object sender, UI.SelectGeometry.GeometryArgs e)
        {
            documentContext.RhinoObjects = selectGeometry.ObjectsID.Select(id => RhinoDoc.ActiveDoc.Objects.Find(id)).Where(o => o != null).ToList();
            LoadInputItems();
        }

        private void selectGeometry_StartSelecting(object sender, EventArgs e)
        {
            CommandItem(false);
        }

        private void selectGeometry_FinishSelecting(object sender, EventArgs e)
        {
            CommandItem(true);
        }

        private void buttonFlipHor_Click(object sender, EventArgs e)
        {
            MirrorItems(Transform.Mirror(Point3d.Origin, Vector3d.XAxis));
        }

        private void buttonFlipVert_Click(object sender, EventArgs e)
        {
            MirrorItems(Transform.Mirror(Point3d.Origin, Vector3d.YAxis));
        }

        /// <summary>Turns every part over.</summary>
        private async void buttonFlipBack_Click(object sender, EventArgs e)
        {
            if (isLocked || remapTool?.RemapItems == null)
                return;
            remapTool.RemapItems.ForEach(item => item.Flip = !item.Flip);
            await remapTool.PositionItems(CancellationToken.None, progressReporter);
            await CleanListing(RemapMode.Refresh);
        }

        private async void numericAngle_ValueChanged(object sender, EventArgs e)
        {
            if (isLocked) return;
            await UpdateFieldAngles(RemapMode.Refresh);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void numericRotateGridY_ValueChanged(object sender, EventArgs e)
        {
            UpdateUIElements();
        }

        private void numericRotateGridZ_ValueChanged(object sender, EventArgs e)
        {
            RefreshRemap();
        }

        /// <summary>Enter in the prefix box names and labels the parts again.</summary>
        private void customPoint_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                RefreshRemapPreview();
        }

        /// <summary>Clicking the progress bar cancels the running remap.</summary>
        private void progresssMapping_Click(object sender, EventArgs e)
        {
            cancelSource?.Cancel();
        }

        private void tableLayoutPanel3_Paint(object sender, PaintEventArgs e)
        {
        }

        #endregion
    }
}
