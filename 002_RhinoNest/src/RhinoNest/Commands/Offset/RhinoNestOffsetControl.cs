/*
 * Previews inside and outside offsets of the selected curves in the Rhino viewports and, on OK,
 * adds them to the active document. Selected curves are copied into a source list. Any change to
 * the selection, the distances or the corner style reruns UpdateOffsets, which rebuilds the two
 * result lists and redraws. Display pipeline handlers, hooked on Load, draw those lists in their
 * chosen colors and widen the view bounding box to hold them. KillControl may commit the curves
 * under one undo record, then always unhooks the handlers and clears the previews.
 */
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using RhinoNest.UI.SelectGeometry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ButtonEffects;
using RNLocalization;
using DevComponents.DotNetBar;
using DevComponents.Editors;

namespace RhinoNest.Commands.Offset
{
    public class RhinoNestOffsetControl : RhinoNest.UI.Panels.PanelUserControl
    {
        /// <summary>
        /// Curves picked by the user; offsets are always rebuilt from these, never from earlier
        /// results.
        /// </summary>
        private readonly List<Curve> sourceCurves;
        /// <summary>
        /// Offset results on each side; the overlay draws these lists, and KillControl adds them to
        /// the document.
        /// </summary>
        private readonly List<Curve> outsideCurves;
        private readonly List<Curve> insideCurves;
        private System.Drawing.Color outsideColor;
        private System.Drawing.Color insideColor;
        /// <summary>
        /// Mirrors the up-down controls; ReadParameters refreshes these before each rebuild so
        /// UpdateOffsets never reads the controls directly.
        /// </summary>
        private double outsideDistance;
        private double insideDistance;
        private CurveOffsetCornerStyle cornerStyle;

        public RhinoNestOffsetControl()
        {
            // InitializeComponent must run first, because the later steps write to controls it
            // creates.
            InitializeComponent();
            LocalizeControls();
            
            cornerStyle = CurveOffsetCornerStyle.None;
            outsideDistance = 1.0;
            insideDistance = 1.0;

            sourceCurves = new List<Curve>();
            outsideCurves = new List<Curve>();
            insideCurves = new List<Curve>();
            
            // Both preview colors start as the color of the layer at index ActiveCount - 1 of the
            // active document.
            outsideColor = RhinoDoc.ActiveDoc.Layers[RhinoDoc.ActiveDoc.Layers.ActiveCount - 1].Color;
            insideColor = RhinoDoc.ActiveDoc.Layers[RhinoDoc.ActiveDoc.Layers.ActiveCount - 1].Color;

            // Handlers are already wired at this point, so a color change here can raise
            // SelectedColorChanged and trigger a redraw.
            outsideColorPicker.SelectedColor = outsideColor;
            insideColorPicker.SelectedColor = insideColor;    
        }
        
        private void cancelButton_Click(object sender, EventArgs e)
        {
            KillControl(false);
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            HelpLauncher.ShowHelp(StringTable.GetString(16009));
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            KillControl(true);
        }

        private void outsideColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            outsideColor = outsideColorPicker.SelectedColor;
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void insideColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            insideColor = insideColorPicker.SelectedColor;
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void styleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Parameters are read before the rebuild, so the new style is used in the same update.
            ReadParameters();
            UpdateOffsets();
        }

        private void insideDistanceUpDown_ValueChanged(object sender, EventArgs e)
        {
            ReadParameters();
            UpdateOffsets();
        }

        private void outsideDistanceUpDown_ValueChanged(object sender, EventArgs e)
        {
            ReadParameters();
            UpdateOffsets();
        }

        private void selectGeometry_SelectedGeometry(object sender, GeometryArgs e)
        {
            // An empty selection is ignored, so the previous source curves and their previews stay
            // in place.
            if (selectGeometry.CurvesID.Count < 1)
                return;

            sourceCurves.Clear();
            sourceCurves.AddRange(selectGeometry.Curves);
            UpdateOffsets();
        }

        private void RhinoNestOffsetControl_Load(object sender, EventArgs e)
        {
            // Index 1 selects the second combo item; ReadParameters casts that index straight to
            // CurveOffsetCornerStyle, so the item order must match the enum order.
            styleComboBox.SelectedIndex = 1;
            // Curves already selected in Rhino are loaded into the selector, which can raise
            // SelectedGeometry and build the first preview.
            selectGeometry.LoadRhinoPreSelectedGeometry(null, true);
            outsideDistanceUpDown.Value = 1;
            insideDistanceUpDown.Value = 1;

            // These are static pipeline events, so they stay hooked until KillControl removes
            // them.
            DisplayPipeline.DrawOverlay += RhinoNestOffsetControl_DrawOverlay;
            DisplayPipeline.CalculateBoundingBox += RhinoNestOffsetControl_CalculateBoundingBox;

            outsideColorPicker.SelectedColorChanged += outsideColorPicker_SelectedColorChanged;
            insideColorPicker.SelectedColorChanged += insideColorPicker_SelectedColorChanged;
        }
        
        /// <summary>
        /// With addToDoc true, the previews become document curves; with false they are only
        /// discarded.
        /// </summary>
        public override void KillControl(bool addToDoc = true)
        {
            if (addToDoc)
            {
                // insideAttribs carries the outside picker's color and is applied to outsideCurves
                // below, so each side is added in its own picker color.
                ObjectAttributes insideAttribs = RhinoDoc.ActiveDoc.CreateDefaultAttributes();
                insideAttribs.ColorSource = ObjectColorSource.ColorFromObject;
                insideAttribs.ObjectColor = outsideColorPicker.SelectedColor;

                ObjectAttributes outsideAttribs = RhinoDoc.ActiveDoc.CreateDefaultAttributes();
                outsideAttribs.ColorSource = ObjectColorSource.ColorFromObject;
                outsideAttribs.ObjectColor = insideColorPicker.SelectedColor;

                // Every curve added before EndUndoRecord falls into this one record, so a single
                // undo removes the whole batch.
                uint undo = RhinoDoc.ActiveDoc.BeginUndoRecord(Localize.sOffsetInOut);

                if (outsideCurves != null)
                    foreach (Curve crv in outsideCurves)
                        RhinoDoc.ActiveDoc.Objects.AddCurve(crv, insideAttribs);

                if (insideCurves != null)
                    foreach (Curve crv in insideCurves)
                        RhinoDoc.ActiveDoc.Objects.AddCurve(crv, outsideAttribs);

                bool ended = RhinoDoc.ActiveDoc.EndUndoRecord(undo);
            }

            /// Kill Displays ...............
            DisplayPipeline.DrawOverlay -= RhinoNestOffsetControl_DrawOverlay;
            DisplayPipeline.CalculateBoundingBox -= RhinoNestOffsetControl_CalculateBoundingBox;

            // Clearing also empties the overlay in case a redraw happens before the handlers are
            // fully gone.
            if (outsideCurves != null)
                outsideCurves.Clear();
            if (insideCurves != null)
                insideCurves.Clear();
               
            base.KillControl(addToDoc);
        }

        private void UpdateOffsets()
        {
            // With no sources, the current result lists are left untouched rather than cleared.
            if (sourceCurves == null || sourceCurves.Count == 0)
                return;

            outsideCurves.Clear();
            insideCurves.Clear();

            foreach (Curve crv in sourceCurves)
            {
                Curve[] outside, inside;
                // Each source curve is offset both ways at once, using the document's absolute
                // tolerance. One source can yield several curves per side, and a side that returns
                // null is simply skipped.
                Geometry.GeometryHelpers.TryOffsetCurve(crv, outsideDistance, insideDistance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, cornerStyle, out outside, out inside);

                if (outside != null)
                    outsideCurves.AddRange(outside);
                if (inside != null)
                    insideCurves.AddRange(inside);
            }

            // The redraw makes the DrawOverlay handler paint the new lists.
            RhinoDoc.ActiveDoc.Views.Redraw();
        }
        
        private void ReadParameters()
        {
            // The cast depends on the combo item order matching CurveOffsetCornerStyle, which is
            // None, Sharp, Round, Smooth, Chamfer.
            cornerStyle = (CurveOffsetCornerStyle)styleComboBox.SelectedIndex;
            outsideDistance = (double)outsideDistanceUpDown.Value;
            insideDistance = (double)insideDistanceUpDown.Value;
        }

        private void LocalizeControls()
        {
            parametersGroupPanel.Text = Localize.sParameters;
            noneComboItem.Text = Localize.sNone;
            sharpComboItem.Text = Localize.sSharp;
            roundComboItem.Text = Localize.sRound;
            smoothComboItem.Text = Localize.sSmooth;
            chamferComboItem.Text = Localize.sChamfer;
            outsideLabel.Text = Localize.sOutside;
            insideLabel.Text = Localize.sInside;
            styleLabel.Text = Localize.sStyle;

            SetTopic(Localize.sOffsetInOut);

            // Delays are in milliseconds: the tip shows after half a second and hides after five.
            System.Windows.Forms.ToolTip tooltip = new System.Windows.Forms.ToolTip()
            {
                AutoPopDelay = 5000,
                InitialDelay = 500,
                ReshowDelay = 500,
                ShowAlways = true
            };

            tooltip.SetToolTip(this.okButton, Localize.sOk);
            tooltip.SetToolTip(this.helpButton, Localize.sHelp);
            tooltip.SetToolTip(this.cancelButton, Localize.sCancel);
        }

        /// <summary> Draws Everything In Viewport </summary>
        private void RhinoNestOffsetControl_DrawOverlay(object sender, DrawEventArgs e)
        {
            // Curves are drawn as an overlay only; nothing is added to the document until
            // KillControl commits them.
            if (outsideCurves != null)
                foreach (Curve crv in outsideCurves)
                    e.Display.DrawCurve(crv, outsideColor);
            if (insideCurves != null)
                foreach (Curve crv in insideCurves)
                    e.Display.DrawCurve(crv, insideColor);
        }

        /// <summary> To Include Any Geometries In BB </summary>
        private void RhinoNestOffsetControl_CalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
            // Adding each preview's box keeps the curves from being clipped and lets zoom extents
            // include them.
            if (outsideCurves != null)
                foreach (Curve crv in outsideCurves)
                    e.IncludeBoundingBox(crv.GetBoundingBox(false));

            if (insideCurves != null)
                foreach (Curve crv in insideCurves)
                    e.IncludeBoundingBox(crv.GetBoundingBox(false));
        }
        
        #region Override Dispose Method & Controls Fields
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Controls.GroupPanel parametersGroupPanel;
        private DevComponents.DotNetBar.ColorPickerButton insideColorPicker;
        private DevComponents.DotNetBar.LabelX insideLabel;
        private DevComponents.DotNetBar.Controls.ComboBoxEx styleComboBox;
        private DevComponents.Editors.ComboItem noneComboItem;
        private DevComponents.Editors.ComboItem sharpComboItem;
        private DevComponents.Editors.ComboItem roundComboItem;
        private DevComponents.Editors.ComboItem smoothComboItem;
        private DevComponents.Editors.ComboItem chamferComboItem;
        private System.Windows.Forms.NumericUpDown insideDistanceUpDown;
        private DevComponents.DotNetBar.LabelX styleLabel;
        private DevComponents.DotNetBar.ColorPickerButton outsideColorPicker;
        private DevComponents.DotNetBar.LabelX outsideLabel;
        private System.Windows.Forms.NumericUpDown outsideDistanceUpDown;
        private DevComponents.DotNetBar.ButtonX okButton;
        private DevComponents.DotNetBar.ButtonX helpButton;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private RhinoNest.UI.SelectGeometry.SelectGeometry selectGeometry;
        private DevComponents.DotNetBar.StyleManager styleManager;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.TableLayoutPanel styleTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel insideTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel outsideTableLayoutPanel;

        /// <summary>
        /// Disposes the designer container, then lets the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the child controls and wires their events. Value and index setters
        /// run later in Load and the constructor, so their change handlers then fire against the
        /// already-created fields.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RhinoNestOffsetControl));
            this.parametersGroupPanel = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.styleTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.insideDistanceUpDown = new System.Windows.Forms.NumericUpDown();
            this.styleLabel = new DevComponents.DotNetBar.LabelX();
            this.insideTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.insideColorPicker = new DevComponents.DotNetBar.ColorPickerButton();
            this.insideLabel = new DevComponents.DotNetBar.LabelX();
            this.outsideTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.outsideDistanceUpDown = new System.Windows.Forms.NumericUpDown();
            this.outsideColorPicker = new DevComponents.DotNetBar.ColorPickerButton();
            this.outsideLabel = new DevComponents.DotNetBar.LabelX();
            this.styleComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.noneComboItem = new DevComponents.Editors.ComboItem();
            this.sharpComboItem = new DevComponents.Editors.ComboItem();
            this.roundComboItem = new DevComponents.Editors.ComboItem();
            this.smoothComboItem = new DevComponents.Editors.ComboItem();
            this.chamferComboItem = new DevComponents.Editors.ComboItem();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            this.helpButton = new DevComponents.DotNetBar.ButtonX();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.selectGeometry = new RhinoNest.UI.SelectGeometry.SelectGeometry();
            this.styleManager = new DevComponents.DotNetBar.StyleManager(this.components);
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.parametersGroupPanel.SuspendLayout();
            this.styleTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.insideDistanceUpDown)).BeginInit();
            this.insideTableLayoutPanel.SuspendLayout();
            this.outsideTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outsideDistanceUpDown)).BeginInit();
            this.buttonsPanel.SuspendLayout();
            this.SuspendLayout();
            // panelTopic
            this.panelTopic.Size = new System.Drawing.Size(1445, 19);
            this.panelTopic.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelTopic.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.panelTopic.Style.BackColor2.Color = System.Drawing.SystemColors.ActiveCaptionText;
            this.panelTopic.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelTopic.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelTopic.Style.ForeColor.Color = System.Drawing.Color.White;
            this.panelTopic.Style.GradientAngle = 90;
            // parametersGroupPanel
            this.parametersGroupPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.parametersGroupPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.parametersGroupPanel.Controls.Add(this.styleTableLayoutPanel);
            this.parametersGroupPanel.Controls.Add(this.insideTableLayoutPanel);
            this.parametersGroupPanel.Controls.Add(this.outsideTableLayoutPanel);
            this.insideTableLayoutPanel.Controls.Add(this.insideDistanceUpDown, 0, 0);
            this.parametersGroupPanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.parametersGroupPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.parametersGroupPanel.Location = new System.Drawing.Point(0, 92);
            this.parametersGroupPanel.Name = "parametersGroupPanel";
            this.parametersGroupPanel.Size = new System.Drawing.Size(1445, 144);
            this.parametersGroupPanel.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.parametersGroupPanel.Style.BackColorGradientAngle = 90;
            this.parametersGroupPanel.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.parametersGroupPanel.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.parametersGroupPanel.Style.BorderBottomWidth = 1;
            this.parametersGroupPanel.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.parametersGroupPanel.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.parametersGroupPanel.Style.BorderLeftWidth = 1;
            this.parametersGroupPanel.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.parametersGroupPanel.Style.BorderRightWidth = 1;
            this.parametersGroupPanel.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.parametersGroupPanel.Style.BorderTopWidth = 1;
            this.parametersGroupPanel.Style.CornerDiameter = 4;
            this.parametersGroupPanel.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.parametersGroupPanel.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.parametersGroupPanel.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.parametersGroupPanel.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.parametersGroupPanel.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.parametersGroupPanel.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.parametersGroupPanel.TabIndex = 101;
            this.parametersGroupPanel.Text = "Colors ::";
            // styleTableLayoutPanel
            this.styleTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.styleTableLayoutPanel.ColumnCount = 2;
            this.styleTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.styleTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.styleTableLayoutPanel.Controls.Add(this.styleComboBox, 0, 0);
            this.styleTableLayoutPanel.Controls.Add(this.styleLabel, 0, 0);
            this.styleTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleTableLayoutPanel.Location = new System.Drawing.Point(0, 80);
            this.styleTableLayoutPanel.Name = "styleTableLayoutPanel";
            this.styleTableLayoutPanel.Padding = new System.Windows.Forms.Padding(4);
            this.styleTableLayoutPanel.RowCount = 1;
            this.styleTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.styleTableLayoutPanel.Size = new System.Drawing.Size(1439, 40);
            this.styleTableLayoutPanel.TabIndex = 107;
            // insideDistanceUpDown
            this.insideDistanceUpDown.DecimalPlaces = 2;
            this.insideDistanceUpDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.insideDistanceUpDown.Location = new System.Drawing.Point(722, 7);
            this.insideDistanceUpDown.Name = "insideDistanceUpDown";
            this.insideDistanceUpDown.Size = new System.Drawing.Size(710, 20);
            this.insideDistanceUpDown.TabIndex = 91;
            this.insideDistanceUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.insideDistanceUpDown.ValueChanged += new System.EventHandler(this.insideDistanceUpDown_ValueChanged);
            // styleLabel
            this.styleLabel.AutoSize = true;
            this.styleLabel.BackColor = System.Drawing.Color.Transparent;
            this.styleLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.styleLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.styleLabel.Location = new System.Drawing.Point(685, 7);
            this.styleLabel.Name = "styleLabel";
            this.styleLabel.PaddingRight = 4;
            this.styleLabel.Size = new System.Drawing.Size(31, 15);
            this.styleLabel.TabIndex = 99;
            this.styleLabel.Text = "Style :";
            // insideTableLayoutPanel
            this.insideTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.insideTableLayoutPanel.ColumnCount = 3;
            this.insideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.insideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.insideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.insideTableLayoutPanel.Controls.Add(this.insideColorPicker, 0, 0);
            this.insideTableLayoutPanel.Controls.Add(this.insideLabel, 0, 0);
            this.insideTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.insideTableLayoutPanel.Location = new System.Drawing.Point(0, 40);
            this.insideTableLayoutPanel.Name = "insideTableLayoutPanel";
            this.insideTableLayoutPanel.Padding = new System.Windows.Forms.Padding(4);
            this.insideTableLayoutPanel.RowCount = 1;
            this.insideTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.insideTableLayoutPanel.Size = new System.Drawing.Size(1439, 40);
            this.insideTableLayoutPanel.TabIndex = 102;
            // insideColorPicker
            this.insideColorPicker.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.insideColorPicker.ColorTable = DevComponents.DotNetBar.eButtonColor.Magenta;
            this.insideColorPicker.Image = ((System.Drawing.Image)(resources.GetObject("c37a1f1095cb835f7a578bd4a9377e8b9.Image")));
            this.insideColorPicker.Location = new System.Drawing.Point(702, 7);
            this.insideColorPicker.MinimumSize = new System.Drawing.Size(28, 0);
            this.insideColorPicker.Name = "insideColorPicker";
            this.insideColorPicker.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.insideColorPicker.Size = new System.Drawing.Size(34, 22);
            this.insideColorPicker.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.insideColorPicker.TabIndex = 100;
            this.insideColorPicker.SelectedColorChanged += new System.EventHandler(this.insideColorPicker_SelectedColorChanged);
            // insideLabel
            this.insideLabel.AutoSize = true;
            this.insideLabel.BackColor = System.Drawing.Color.Transparent;
            this.insideLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.insideLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.insideLabel.Location = new System.Drawing.Point(660, 7);
            this.insideLabel.Name = "insideLabel";
            this.insideLabel.PaddingRight = 4;
            this.insideLabel.Size = new System.Drawing.Size(36, 15);
            this.insideLabel.TabIndex = 93;
            this.insideLabel.Text = "Inside :";
            // outsideTableLayoutPanel
            this.outsideTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.outsideTableLayoutPanel.ColumnCount = 3;
            this.outsideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.outsideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.outsideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.outsideTableLayoutPanel.Controls.Add(this.outsideDistanceUpDown, 0, 0);
            this.outsideTableLayoutPanel.Controls.Add(this.outsideColorPicker, 0, 0);
            this.outsideTableLayoutPanel.Controls.Add(this.outsideLabel, 0, 0);
            this.outsideTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.outsideTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.outsideTableLayoutPanel.Name = "outsideTableLayoutPanel";
            this.outsideTableLayoutPanel.Padding = new System.Windows.Forms.Padding(4);
            this.outsideTableLayoutPanel.RowCount = 1;
            this.outsideTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.outsideTableLayoutPanel.Size = new System.Drawing.Size(1439, 40);
            this.outsideTableLayoutPanel.TabIndex = 101;
            // outsideDistanceUpDown
            this.outsideDistanceUpDown.DecimalPlaces = 2;
            this.outsideDistanceUpDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outsideDistanceUpDown.Location = new System.Drawing.Point(742, 7);
            this.outsideDistanceUpDown.Name = "outsideDistanceUpDown";
            this.outsideDistanceUpDown.Size = new System.Drawing.Size(690, 20);
            this.outsideDistanceUpDown.TabIndex = 90;
            this.outsideDistanceUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.outsideDistanceUpDown.Value = new decimal(new int[] {
            6,
            0,
            0,
            65536});
            this.outsideDistanceUpDown.ValueChanged += new System.EventHandler(this.outsideDistanceUpDown_ValueChanged);
            // outsideColorPicker
            this.outsideColorPicker.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.outsideColorPicker.ColorTable = DevComponents.DotNetBar.eButtonColor.Magenta;
            this.outsideColorPicker.Image = ((System.Drawing.Image)(resources.GetObject("c134ba2e93e47c0f99417140b94dc7393.Image")));
            this.outsideColorPicker.Location = new System.Drawing.Point(703, 7);
            this.outsideColorPicker.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.outsideColorPicker.MinimumSize = new System.Drawing.Size(28, 0);
            this.outsideColorPicker.Name = "outsideColorPicker";
            this.outsideColorPicker.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.outsideColorPicker.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.outsideColorPicker.Size = new System.Drawing.Size(32, 23);
            this.outsideColorPicker.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.outsideColorPicker.TabIndex = 97;
            this.outsideColorPicker.SelectedColorChanged += new System.EventHandler(this.outsideColorPicker_SelectedColorChanged);
            // outsideLabel
            this.outsideLabel.AutoSize = true;
            this.outsideLabel.BackColor = System.Drawing.Color.Transparent;
            this.outsideLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.outsideLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.outsideLabel.Location = new System.Drawing.Point(652, 7);
            this.outsideLabel.Name = "outsideLabel";
            this.outsideLabel.PaddingRight = 4;
            this.outsideLabel.Size = new System.Drawing.Size(44, 15);
            this.outsideLabel.TabIndex = 94;
            this.outsideLabel.Text = "Outside :";
            // styleComboBox
            this.styleComboBox.DisplayMember = "Text";
            this.styleComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.styleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.styleComboBox.FormattingEnabled = true;
            this.styleComboBox.ItemHeight = 14;
            this.styleComboBox.Items.AddRange(new object[] {
            this.noneComboItem,
            this.sharpComboItem,
            this.roundComboItem,
            this.smoothComboItem,
            this.chamferComboItem});
            this.styleComboBox.Location = new System.Drawing.Point(77, 61);
            this.styleComboBox.Name = "styleComboBox";
            this.styleComboBox.Size = new System.Drawing.Size(155, 20);
            this.styleComboBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.styleComboBox.TabIndex = 92;
            this.styleComboBox.SelectedIndexChanged += new System.EventHandler(this.styleComboBox_SelectedIndexChanged);
            // okButton
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.okButton.Image = ImageResources.accept;
            this.okButton.Location = new System.Drawing.Point(4, 4);
            this.okButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(22, 33);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.okButton.TabIndex = 102;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // helpButton
            this.helpButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.helpButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.helpButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.helpButton.Image = ImageResources.HelpImage;
            this.helpButton.Location = new System.Drawing.Point(48, 4);
            this.helpButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(27, 33);
            this.helpButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.helpButton.TabIndex = 104;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // cancelButton
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.cancelButton.Image = ImageResources.delete;
            this.cancelButton.Location = new System.Drawing.Point(26, 4);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(22, 33);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.cancelButton.TabIndex = 103;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // selectGeometry
            this.selectGeometry.BackgroundImage = ((System.Drawing.Image)(resources.GetObject(StringTable.GetString(4986))));
            this.selectGeometry.CurveType = RhinoNest.UI.SelectGeometry.CurveType.Any;
            this.selectGeometry.CustomDisplayText = null;
            this.selectGeometry.CustomToolTipBottomLeftText = null;
            this.selectGeometry.CustomToolTipBottomRightText = null;
            this.selectGeometry.CustomToolTipMainText = null;
            this.selectGeometry.CustomToolTipTopLeftText = null;
            this.selectGeometry.CustomToolTipTopRightText = null;
            this.selectGeometry.Dock = System.Windows.Forms.DockStyle.Top;
            this.selectGeometry.Flash = true;
            this.selectGeometry.Flip = false;
            this.selectGeometry.GeometryType = RhinoNest.UI.SelectGeometry.GeometryType.Curve;
            this.selectGeometry.HideElements = false;
            this.selectGeometry.HideMainButton = false;
            this.selectGeometry.ImagePath = null;
            this.selectGeometry.IsSelecting = false;
            this.selectGeometry.LoadDefaultElement = true;
            this.selectGeometry.Location = new System.Drawing.Point(0, 19);
            this.selectGeometry.LockElements = false;
            this.selectGeometry.Name = "selectGeometry";
            this.selectGeometry.QuantityInterval = false;
            this.selectGeometry.QuantityToSelect = ((uint)(0u));
            this.selectGeometry.Required = true;
            this.selectGeometry.RhinoMold = false;
            this.selectGeometry.ShowFlipButton = false;
            this.selectGeometry.ShowTextInViewport = true;
            this.selectGeometry.Size = new System.Drawing.Size(1445, 73);
            this.selectGeometry.SubObjectSelection = false;
            this.selectGeometry.TabIndex = 105;
            this.selectGeometry.Texture = null;
            this.selectGeometry.WorkAsButton = false;
            this.selectGeometry.SelectedGeometry += new System.EventHandler<RhinoNest.UI.SelectGeometry.GeometryArgs>(this.selectGeometry_SelectedGeometry);
            // styleManager
            this.styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2010Silver;
            this.styleManager.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(87)))), ((int)(((byte)(154))))));
            // buttonsPanel
            this.buttonsPanel.Controls.Add(this.helpButton);
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonsPanel.Location = new System.Drawing.Point(0, 471);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Padding = new System.Windows.Forms.Padding(4);
            this.buttonsPanel.Size = new System.Drawing.Size(1445, 41);
            this.buttonsPanel.TabIndex = 106;
            // RhinoNestOffsetControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonsPanel);
            this.Controls.Add(this.parametersGroupPanel);
            this.Controls.Add(this.selectGeometry);
            this.Name = "RhinoNestOffsetControl";
            this.Size = new System.Drawing.Size(1445, 512);
            this.Load += new System.EventHandler(this.RhinoNestOffsetControl_Load);
            this.Controls.SetChildIndex(this.panelTopic, 0);
            this.Controls.SetChildIndex(this.selectGeometry, 0);
            this.Controls.SetChildIndex(this.parametersGroupPanel, 0);
            this.Controls.SetChildIndex(this.buttonsPanel, 0);
            this.parametersGroupPanel.ResumeLayout(false);
            this.styleTableLayoutPanel.ResumeLayout(false);
            this.styleTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.insideDistanceUpDown)).EndInit();
            this.insideTableLayoutPanel.ResumeLayout(false);
            this.insideTableLayoutPanel.PerformLayout();
            this.outsideTableLayoutPanel.ResumeLayout(false);
            this.outsideTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outsideDistanceUpDown)).EndInit();
            this.buttonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Override Dispose Method
    }
}
