using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using RhinoNest.UI.SelectGeometry;
using System.Windows.Forms;

namespace RhinoNest.Commands.Remap
{
    public partial class RemapControl : RhinoNest.UI.Panels.PanelUserControl
    {
		void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RhinoNest.Commands.Remap.RemapControl));
            this.selectGeometry = new RhinoNest.UI.SelectGeometry.SelectGeometry();
            this.groupTransform = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonLast = new DevComponents.DotNetBar.ButtonX();
            this.buttonNext = new DevComponents.DotNetBar.ButtonX();
            this.buttonPrevious = new DevComponents.DotNetBar.ButtonX();
            this.buttonFirst = new DevComponents.DotNetBar.ButtonX();
            this.buttonFlipBack = new DevComponents.DotNetBar.ButtonX();
            this.buttonFlipVert = new DevComponents.DotNetBar.ButtonX();
            this.buttonFlipHor = new DevComponents.DotNetBar.ButtonX();
            this.groupMapping = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.numericAngle = new System.Windows.Forms.NumericUpDown();
            this.switchRotateMold = new DevComponents.DotNetBar.Controls.SwitchButton();
            this.labelXRotate = new System.Windows.Forms.Label();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.numericRotateGridY = new System.Windows.Forms.NumericUpDown();
            this.labelTopToX = new System.Windows.Forms.Label();
            this.tblAxisX2Z = new System.Windows.Forms.TableLayoutPanel();
            this.labelAxisX2Z = new System.Windows.Forms.Label();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.numericRotateGridZ = new System.Windows.Forms.NumericUpDown();
            this.labelParallelAxisX = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.comboAnchor = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboItemBottomCenter = new DevComponents.Editors.ComboItem();
            this.comboItemLeftTop = new DevComponents.Editors.ComboItem();
            this.comboItemTopRight = new DevComponents.Editors.ComboItem();
            this.comboItemTopCenter = new DevComponents.Editors.ComboItem();
            this.comboItemPickPosition = new DevComponents.Editors.ComboItem();
            this.labelCustom = new System.Windows.Forms.Label();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.filterTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelStart = new System.Windows.Forms.Label();
            this.switchCustom = new DevComponents.DotNetBar.Controls.SwitchButton();
            this.labelCenter = new System.Windows.Forms.Label();
            this.comboType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboItemCenter = new DevComponents.Editors.ComboItem();
            this.comboItemLeft = new DevComponents.Editors.ComboItem();
            this.comboItemRight = new DevComponents.Editors.ComboItem();
            this.labelType = new System.Windows.Forms.Label();
            this.styleManager = new DevComponents.DotNetBar.StyleManager(this.components);
            this.progressBar = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.panelBottomToLeft = new System.Windows.Forms.Panel();
            this.panelBottomToTop = new System.Windows.Forms.Panel();
            this.panelAxisXToTop = new System.Windows.Forms.Panel();
            this.panelAxisXToLeft = new System.Windows.Forms.Panel();
            this.panelAxisXToZ = new System.Windows.Forms.Panel();
            this.groupRemove = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.groupTransform.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupMapping.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericAngle)).BeginInit();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericRotateGridY)).BeginInit();
            this.tblAxisX2Z.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericRotateGridZ)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panelBottomToLeft.SuspendLayout();
            this.panelBottomToTop.SuspendLayout();
            this.panelAxisXToTop.SuspendLayout();
            this.panelAxisXToLeft.SuspendLayout();
            this.panelAxisXToZ.SuspendLayout();
            this.groupRemove.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTopic
            // 
            this.panelTopic.Size = new System.Drawing.Size(925, 19);
            this.panelTopic.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelTopic.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.panelTopic.Style.BackColor2.Color = System.Drawing.SystemColors.ActiveCaptionText;
            this.panelTopic.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelTopic.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelTopic.Style.ForeColor.Color = System.Drawing.Color.White;
            this.panelTopic.Style.GradientAngle = 90;
            // 
            // selectGeometry
            // 
            this.selectGeometry.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("selectGeometry.BackgroundImage")));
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
            this.selectGeometry.GeometryType = RhinoNest.UI.SelectGeometry.GeometryType.Any;
            this.selectGeometry.HideElements = false;
            this.selectGeometry.HideMainButton = false;
            this.selectGeometry.ImagePath = null;
            this.selectGeometry.IsSelecting = false;
            this.selectGeometry.LoadDefaultElement = true;
            this.selectGeometry.Location = new System.Drawing.Point(0, 19);
            this.selectGeometry.LockElements = false;
            this.selectGeometry.Margin = new System.Windows.Forms.Padding(6);
            this.selectGeometry.Name = "selectGeometry";
            this.selectGeometry.QuantityInterval = false;
            this.selectGeometry.QuantityToSelect = 0U;
            this.selectGeometry.Required = true;
            this.selectGeometry.RhinoMold = false;
            this.selectGeometry.ShowFlipButton = false;
            this.selectGeometry.ShowTextInViewport = true;
            this.selectGeometry.Size = new System.Drawing.Size(925, 65);
            this.selectGeometry.SubObjectSelection = false;
            this.selectGeometry.TabIndex = 1;
            this.selectGeometry.Texture = null;
            this.selectGeometry.WorkAsButton = false;
            this.selectGeometry.FinishSelecting += new System.EventHandler(this.selectGeometry_FinishSelecting);
            this.selectGeometry.SelectedGeometry += new System.EventHandler<RhinoNest.UI.SelectGeometry.GeometryArgs>(this.selectGeometry_SelectedGeometry);
            this.selectGeometry.StartSelecting += new System.EventHandler(this.selectGeometry_StartSelecting);
            // 
            // groupTransform
            // 
            this.groupTransform.BackColor = System.Drawing.Color.Transparent;
            this.groupTransform.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupTransform.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupTransform.Controls.Add(this.tableLayoutPanel1);
            this.groupTransform.DisabledBackColor = System.Drawing.Color.Empty;
            this.groupTransform.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupTransform.Location = new System.Drawing.Point(4, 4);
            this.groupTransform.Name = "groupTransform";
            this.groupTransform.Padding = new System.Windows.Forms.Padding(4);
            this.groupTransform.Size = new System.Drawing.Size(917, 73);
            // 
            // 
            // 
            this.groupTransform.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupTransform.Style.BackColorGradientAngle = 90;
            this.groupTransform.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.groupTransform.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupTransform.Style.BorderBottomWidth = 1;
            this.groupTransform.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupTransform.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupTransform.Style.BorderLeftWidth = 1;
            this.groupTransform.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupTransform.Style.BorderRightWidth = 1;
            this.groupTransform.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupTransform.Style.BorderTopWidth = 1;
            this.groupTransform.Style.CornerDiameter = 4;
            this.groupTransform.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupTransform.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupTransform.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupTransform.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // 
            // 
            this.groupTransform.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.groupTransform.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupTransform.TabIndex = 2;
            this.groupTransform.Text = "Preview";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.buttonLast, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonNext, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonPrevious, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonFirst, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(903, 40);
            this.tableLayoutPanel1.TabIndex = 94;
            // 
            // buttonLast
            // 
            this.buttonLast.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonLast.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.buttonLast.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonLast.FocusCuesEnabled = false;
            this.buttonLast.Location = new System.Drawing.Point(453, 7);
            this.buttonLast.Name = "buttonLast";
            this.buttonLast.Size = new System.Drawing.Size(217, 26);
            this.buttonLast.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonLast.TabIndex = 3;
            this.buttonLast.Text = "Last";
            this.buttonLast.Click += new System.EventHandler(this.buttonLast_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonNext.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.buttonNext.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonNext.FocusCuesEnabled = false;
            this.buttonNext.Image = ((System.Drawing.Image)(resources.GetObject("buttonNext.Image")));
            this.buttonNext.Location = new System.Drawing.Point(676, 7);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(220, 26);
            this.buttonNext.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonNext.TabIndex = 2;
            this.buttonNext.Click += new System.EventHandler(this.buttonLast_Click);
            // 
            // buttonPrevious
            // 
            this.buttonPrevious.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonPrevious.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.buttonPrevious.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonPrevious.FocusCuesEnabled = false;
            this.buttonPrevious.Image = ((System.Drawing.Image)(resources.GetObject("buttonPrevious.Image")));
            this.buttonPrevious.Location = new System.Drawing.Point(7, 7);
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Size = new System.Drawing.Size(217, 26);
            this.buttonPrevious.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonPrevious.TabIndex = 1;
            this.buttonPrevious.Click += new System.EventHandler(this.buttonLast_Click);
            // 
            // buttonFirst
            // 
            this.buttonFirst.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonFirst.Checked = true;
            this.buttonFirst.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.buttonFirst.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonFirst.FocusCuesEnabled = false;
            this.buttonFirst.Image = ((System.Drawing.Image)(resources.GetObject("buttonFirst.Image")));
            this.buttonFirst.Location = new System.Drawing.Point(230, 7);
            this.buttonFirst.Name = "buttonFirst";
            this.buttonFirst.Size = new System.Drawing.Size(217, 26);
            this.buttonFirst.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonFirst.TabIndex = 0;
            this.buttonFirst.Click += new System.EventHandler(this.buttonLast_Click);
            // 
            // buttonFlipBack
            // 
            this.buttonFlipBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonFlipBack.ColorTable = DevComponents.DotNetBar.eButtonColor.Magenta;
            this.buttonFlipBack.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonFlipBack.Image = ((System.Drawing.Image)(resources.GetObject("buttonFlipBack.Image")));
            this.buttonFlipBack.Location = new System.Drawing.Point(54, 4);
            this.buttonFlipBack.Name = "buttonFlipBack";
            this.buttonFlipBack.Size = new System.Drawing.Size(25, 29);
            this.buttonFlipBack.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonFlipBack.TabIndex = 85;
            this.buttonFlipBack.Click += new System.EventHandler(this.buttonFlipBack_Click);
            // 
            // buttonFlipVert
            // 
            this.buttonFlipVert.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonFlipVert.ColorTable = DevComponents.DotNetBar.eButtonColor.Magenta;
            this.buttonFlipVert.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonFlipVert.Image = ((System.Drawing.Image)(resources.GetObject("buttonFlipVert.Image")));
            this.buttonFlipVert.Location = new System.Drawing.Point(29, 4);
            this.buttonFlipVert.Name = "buttonFlipVert";
            this.buttonFlipVert.Size = new System.Drawing.Size(25, 29);
            this.buttonFlipVert.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonFlipVert.TabIndex = 84;
            this.buttonFlipVert.Click += new System.EventHandler(this.buttonFlipVert_Click);
            // 
            // buttonFlipHor
            // 
            this.buttonFlipHor.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonFlipHor.ColorTable = DevComponents.DotNetBar.eButtonColor.Magenta;
            this.buttonFlipHor.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonFlipHor.Image = ((System.Drawing.Image)(resources.GetObject("buttonFlipHor.Image")));
            this.buttonFlipHor.Location = new System.Drawing.Point(4, 4);
            this.buttonFlipHor.Name = "buttonFlipHor";
            this.buttonFlipHor.Size = new System.Drawing.Size(25, 29);
            this.buttonFlipHor.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonFlipHor.TabIndex = 83;
            this.buttonFlipHor.Click += new System.EventHandler(this.buttonFlipHor_Click);
            // 
            // groupMapping
            // 
            this.groupMapping.BackColor = System.Drawing.Color.Transparent;
            this.groupMapping.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupMapping.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupMapping.Controls.Add(this.tableLayoutPanel5);
            this.groupMapping.Controls.Add(this.tableLayoutPanel7);
            this.groupMapping.Controls.Add(this.tblAxisX2Z);
            this.groupMapping.Controls.Add(this.tableLayoutPanel11);
            this.groupMapping.Controls.Add(this.tableLayoutPanel2);
            this.groupMapping.Controls.Add(this.tableLayoutPanel4);
            this.groupMapping.DisabledBackColor = System.Drawing.Color.Empty;
            this.groupMapping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupMapping.Location = new System.Drawing.Point(4, 4);
            this.groupMapping.Name = "groupMapping";
            this.groupMapping.Padding = new System.Windows.Forms.Padding(4);
            this.groupMapping.Size = new System.Drawing.Size(917, 228);
            // 
            // 
            // 
            this.groupMapping.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupMapping.Style.BackColorGradientAngle = 90;
            this.groupMapping.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.groupMapping.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupMapping.Style.BorderBottomWidth = 1;
            this.groupMapping.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupMapping.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupMapping.Style.BorderLeftWidth = 1;
            this.groupMapping.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupMapping.Style.BorderRightWidth = 1;
            this.groupMapping.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupMapping.Style.BorderTopWidth = 1;
            this.groupMapping.Style.CornerDiameter = 4;
            this.groupMapping.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupMapping.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupMapping.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupMapping.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // 
            // 
            this.groupMapping.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.groupMapping.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupMapping.TabIndex = 92;
            this.groupMapping.Text = "Input";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel5.Controls.Add(this.numericAngle, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.labelXRotate, 0, 0);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(4, 169);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(903, 33);
            this.tableLayoutPanel5.TabIndex = 103;
            // 
            // numericAngle
            // 
            this.numericAngle.DecimalPlaces = 2;
            this.numericAngle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numericAngle.Enabled = this.switchRotateMold.Value;
            this.numericAngle.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericAngle.Location = new System.Drawing.Point(454, 7);
            this.numericAngle.Name = "numericAngle";
            this.numericAngle.Size = new System.Drawing.Size(442, 20);
            this.numericAngle.TabIndex = 103;
            this.numericAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericAngle.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericAngle.ValueChanged += new System.EventHandler(this.numericAngle_ValueChanged);
            // 
            // switchRotateMold
            // 
            this.switchRotateMold.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.switchRotateMold.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.switchRotateMold.Dock = System.Windows.Forms.DockStyle.Left;
            this.switchRotateMold.FocusCuesEnabled = false;
            this.switchRotateMold.Location = new System.Drawing.Point(454, 7);
            this.switchRotateMold.Name = "switchRotateMold";
            this.switchRotateMold.Size = new System.Drawing.Size(60, 19);
            this.switchRotateMold.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.switchRotateMold.TabIndex = 100;
            this.switchRotateMold.ValueChanged += new System.EventHandler(this.switchRotateMold_ValueChanged);
            // 
            // labelXRotate
            // 
            this.labelXRotate.AutoSize = true;
            this.labelXRotate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelXRotate.Location = new System.Drawing.Point(7, 4);
            this.labelXRotate.Name = "labelXRotate";
            this.labelXRotate.Size = new System.Drawing.Size(441, 25);
            this.labelXRotate.TabIndex = 104;
            this.labelXRotate.Text = "Rotate Mold XY:";
            this.labelXRotate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel7.Controls.Add(this.numericRotateGridY, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.labelTopToX, 0, 0);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel7.Location = new System.Drawing.Point(4, 136);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(903, 33);
            this.tableLayoutPanel7.TabIndex = 102;
            // 
            // numericRotateGridY
            // 
            this.numericRotateGridY.DecimalPlaces = 3;
            this.numericRotateGridY.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numericRotateGridY.Enabled = this.switchRotateMold.Value;
            this.numericRotateGridY.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.numericRotateGridY.Location = new System.Drawing.Point(454, 7);
            this.numericRotateGridY.Name = "numericRotateGridY";
            this.numericRotateGridY.Size = new System.Drawing.Size(442, 20);
            this.numericRotateGridY.TabIndex = 103;
            this.numericRotateGridY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericRotateGridY.Value = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.numericRotateGridY.ValueChanged += new System.EventHandler(this.numericRotateGridY_ValueChanged);
            // 
            // labelTopToX
            // 
            this.labelTopToX.AutoSize = true;
            this.labelTopToX.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelTopToX.Location = new System.Drawing.Point(7, 4);
            this.labelTopToX.Name = "labelTopToX";
            this.labelTopToX.Size = new System.Drawing.Size(441, 25);
            this.labelTopToX.TabIndex = 104;
            this.labelTopToX.Text = "Rotate Grid XY:";
            this.labelTopToX.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tblAxisX2Z
            // 
            this.tblAxisX2Z.ColumnCount = 2;
            this.tblAxisX2Z.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblAxisX2Z.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblAxisX2Z.Controls.Add(this.switchRotateMold, 0, 0);
            this.tblAxisX2Z.Controls.Add(this.labelAxisX2Z, 0, 0);
            this.tblAxisX2Z.Dock = System.Windows.Forms.DockStyle.Top;
            this.tblAxisX2Z.Location = new System.Drawing.Point(4, 103);
            this.tblAxisX2Z.Name = "tblAxisX2Z";
            this.tblAxisX2Z.Padding = new System.Windows.Forms.Padding(4);
            this.tblAxisX2Z.RowCount = 1;
            this.tblAxisX2Z.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblAxisX2Z.Size = new System.Drawing.Size(903, 33);
            this.tblAxisX2Z.TabIndex = 102;
            // 
            // labelAxisX2Z
            // 
            this.labelAxisX2Z.AutoSize = true;
            this.labelAxisX2Z.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAxisX2Z.Location = new System.Drawing.Point(7, 4);
            this.labelAxisX2Z.Name = "labelAxisX2Z";
            this.labelAxisX2Z.Size = new System.Drawing.Size(441, 25);
            this.labelAxisX2Z.TabIndex = 105;
            this.labelAxisX2Z.Text = "Mold Flip Horizontal:";
            this.labelAxisX2Z.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.ColumnCount = 2;
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel11.Controls.Add(this.numericRotateGridZ, 1, 0);
            this.tableLayoutPanel11.Controls.Add(this.labelParallelAxisX, 0, 0);
            this.tableLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel11.Location = new System.Drawing.Point(4, 70);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel11.RowCount = 1;
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.Size = new System.Drawing.Size(903, 33);
            this.tableLayoutPanel11.TabIndex = 102;
            // 
            // numericRotateGridZ
            // 
            this.numericRotateGridZ.DecimalPlaces = 2;
            this.numericRotateGridZ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numericRotateGridZ.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericRotateGridZ.Location = new System.Drawing.Point(454, 7);
            this.numericRotateGridZ.Name = "numericRotateGridZ";
            this.numericRotateGridZ.Size = new System.Drawing.Size(442, 20);
            this.numericRotateGridZ.TabIndex = 14;
            this.numericRotateGridZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericRotateGridZ.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericRotateGridZ.ValueChanged += new System.EventHandler(this.numericRotateGridZ_ValueChanged);
            // 
            // labelParallelAxisX
            // 
            this.labelParallelAxisX.AutoSize = true;
            this.labelParallelAxisX.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelParallelAxisX.Location = new System.Drawing.Point(7, 4);
            this.labelParallelAxisX.Name = "labelParallelAxisX";
            this.labelParallelAxisX.Size = new System.Drawing.Size(441, 25);
            this.labelParallelAxisX.TabIndex = 102;
            this.labelParallelAxisX.Text = "Rotate Grid Z:";
            this.labelParallelAxisX.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.comboAnchor, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelCustom, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(4, 37);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(903, 33);
            this.tableLayoutPanel2.TabIndex = 102;
            // 
            // comboAnchor
            // 
            this.comboAnchor.DisplayMember = "Text";
            this.comboAnchor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboAnchor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboAnchor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAnchor.FormattingEnabled = true;
            this.comboAnchor.ItemHeight = 14;
            this.comboAnchor.Items.AddRange(new object[] {
            this.comboItemBottomCenter,
            this.comboItemLeftTop,
            this.comboItemTopRight,
            this.comboItemTopCenter,
            this.comboItemPickPosition});
            this.comboAnchor.Location = new System.Drawing.Point(454, 7);
            this.comboAnchor.Name = "comboAnchor";
            this.comboAnchor.Size = new System.Drawing.Size(442, 20);
            this.comboAnchor.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboAnchor.TabIndex = 92;
            this.comboAnchor.SelectedIndexChanged += new System.EventHandler(this.comboLocalizedError_SelectedIndexChanged);
            // 
            // comboItemBottomCenter
            // 
            this.comboItemBottomCenter.Text = ((string)(resources.GetObject("comboItemBottomCenter.Text")));
            // 
            // comboItemLeftTop
            // 
            this.comboItemLeftTop.Text = ((string)(resources.GetObject("comboItemLeftTop.Text")));
            // 
            // comboItemTopRight
            // 
            this.comboItemTopRight.Text = ((string)(resources.GetObject("comboItemTopRight.Text")));
            // 
            // comboItemTopCenter
            // 
            this.comboItemTopCenter.Text = ((string)(resources.GetObject("comboItemTopCenter.Text")));
            // 
            // comboItemPickPosition
            // 
            this.comboItemPickPosition.Text = ((string)(resources.GetObject("comboItemPickPosition.Text")));
            // 
            // labelCustom
            // 
            this.labelCustom.AutoSize = true;
            this.labelCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCustom.Location = new System.Drawing.Point(7, 4);
            this.labelCustom.Name = "labelCustom";
            this.labelCustom.Size = new System.Drawing.Size(441, 25);
            this.labelCustom.TabIndex = 101;
            this.labelCustom.Text = "Rotation Origin:";
            this.labelCustom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.Controls.Add(this.filterTextBox, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelStart, 0, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(4, 4);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(903, 33);
            this.tableLayoutPanel4.TabIndex = 102;
            // 
            // customPoint
            // 
            // 
            // 
            // 
            this.filterTextBox.Border.Class = "TextBoxBorder";
            this.filterTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.filterTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filterTextBox.Location = new System.Drawing.Point(454, 7);
            this.filterTextBox.Name = "customPoint";
            this.filterTextBox.PreventEnterBeep = true;
            this.filterTextBox.Size = new System.Drawing.Size(442, 20);
            this.filterTextBox.TabIndex = 94;
            this.filterTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.customPoint_KeyDown);
            // 
            // labelCustom
            // 
            this.labelStart.AutoSize = true;
            this.labelStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelStart.Location = new System.Drawing.Point(7, 4);
            this.labelStart.Name = "labelCustom";
            this.labelStart.Size = new System.Drawing.Size(441, 25);
            this.labelStart.TabIndex = 100;
            this.labelStart.Text = "Mholding Origin:";
            this.labelStart.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // switchCustom
            // 
            // 
            // 
            // 
            this.switchCustom.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.switchCustom.Dock = System.Windows.Forms.DockStyle.Left;
            this.switchCustom.Location = new System.Drawing.Point(454, 7);
            this.switchCustom.Name = "switchCustom";
            this.switchCustom.Size = new System.Drawing.Size(60, 19);
            this.switchCustom.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.switchCustom.TabIndex = 97;
            this.switchCustom.ValueChanged += new System.EventHandler(this.switchCustom_ValueChanged);
            // 
            // labelRotate
            // 
            this.labelCenter.AutoSize = true;
            this.labelCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCenter.Location = new System.Drawing.Point(7, 4);
            this.labelCenter.Name = "labelRotate";
            this.labelCenter.Size = new System.Drawing.Size(441, 25);
            this.labelCenter.TabIndex = 104;
            this.labelCenter.Text = "Rotation Angle:";
            this.labelCenter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboType
            // 
            this.comboType.DisplayMember = "Text";
            this.comboType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboType.FormattingEnabled = true;
            this.comboType.ItemHeight = 14;
            this.comboType.Items.AddRange(new object[] {
            this.comboItemCenter,
            this.comboItemLeft,
            this.comboItemRight});
            this.comboType.Location = new System.Drawing.Point(454, 7);
            this.comboType.Name = "comboType";
            this.comboType.Size = new System.Drawing.Size(442, 20);
            this.comboType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboType.TabIndex = 95;
            this.comboType.SelectedIndexChanged += new System.EventHandler(this.comboType_SelectedIndexChanged);
            // 
            // comboItemCenter
            // 
            this.comboItemCenter.Text = "Center";
            // 
            // comboItemLeft
            // 
            this.comboItemLeft.Text = "Left";
            // 
            // comboItemRight
            // 
            this.comboItemRight.Text = "Right";
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelType.Location = new System.Drawing.Point(7, 4);
            this.labelType.Name = "labelType";
            this.labelType.Size = new System.Drawing.Size(441, 26);
            this.labelType.TabIndex = 103;
            this.labelType.Text = "Mirror Type:";
            this.labelType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // styleManager
            // 
            this.styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2010Silver;
            this.styleManager.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(87)))), ((int)(((byte)(154))))));
            // 
            // progresssMapping
            // 
            // 
            // 
            // 
            this.progressBar.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar.Location = new System.Drawing.Point(4, 4);
            this.progressBar.Name = "progresssMapping";
            this.progressBar.Size = new System.Drawing.Size(917, 17);
            this.progressBar.TabIndex = 93;
            this.progressBar.TextVisible = true;
            this.progressBar.Click += new System.EventHandler(this.progresssMapping_Click);
            // 
            // panelMount
            // 
            this.panelBottomToLeft.AutoScroll = true;
            this.panelBottomToLeft.Controls.Add(this.groupTransform);
            this.panelBottomToLeft.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelBottomToLeft.Location = new System.Drawing.Point(0, 185);
            this.panelBottomToLeft.Name = "panelMount";
            this.panelBottomToLeft.Padding = new System.Windows.Forms.Padding(4);
            this.panelBottomToLeft.Size = new System.Drawing.Size(925, 81);
            this.panelBottomToLeft.TabIndex = 94;
            // 
            // panelAxisXToZ
            // 
            this.panelBottomToTop.Controls.Add(this.buttonFlipBack);
            this.panelBottomToTop.Controls.Add(this.buttonFlipVert);
            this.panelBottomToTop.Controls.Add(this.buttonFlipHor);
            this.panelBottomToTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelBottomToTop.Location = new System.Drawing.Point(0, 527);
            this.panelBottomToTop.Name = "panelAxisXToZ";
            this.panelBottomToTop.Padding = new System.Windows.Forms.Padding(4);
            this.panelBottomToTop.Size = new System.Drawing.Size(925, 37);
            this.panelBottomToTop.TabIndex = 95;
            // 
            // panelAxisXToTop
            // 
            this.panelAxisXToTop.BackColor = System.Drawing.Color.Transparent;
            this.panelAxisXToTop.Controls.Add(this.progressBar);
            this.panelAxisXToTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelAxisXToTop.Location = new System.Drawing.Point(0, 502);
            this.panelAxisXToTop.Name = "panelAxisXToTop";
            this.panelAxisXToTop.Padding = new System.Windows.Forms.Padding(4);
            this.panelAxisXToTop.Size = new System.Drawing.Size(925, 25);
            this.panelAxisXToTop.TabIndex = 98;
            // 
            // panelAxisXToLeft
            // 
            this.panelAxisXToLeft.BackColor = System.Drawing.Color.Transparent;
            this.panelAxisXToLeft.Controls.Add(this.groupMapping);
            this.panelAxisXToLeft.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelAxisXToLeft.Location = new System.Drawing.Point(0, 266);
            this.panelAxisXToLeft.Name = "panelAxisXToLeft";
            this.panelAxisXToLeft.Padding = new System.Windows.Forms.Padding(4);
            this.panelAxisXToLeft.Size = new System.Drawing.Size(925, 236);
            this.panelAxisXToLeft.TabIndex = 99;
            // 
            // panelAxisXToZ
            // 
            this.panelAxisXToZ.Controls.Add(this.groupRemove);
            this.panelAxisXToZ.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelAxisXToZ.Location = new System.Drawing.Point(0, 84);
            this.panelAxisXToZ.Name = "panelAxisXToZ";
            this.panelAxisXToZ.Padding = new System.Windows.Forms.Padding(4);
            this.panelAxisXToZ.Size = new System.Drawing.Size(925, 101);
            this.panelAxisXToZ.TabIndex = 103;
            // 
            // groupRemove
            // 
            this.groupRemove.BackColor = System.Drawing.Color.Transparent;
            this.groupRemove.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupRemove.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupRemove.Controls.Add(this.tableLayoutPanel3);
            this.groupRemove.Controls.Add(this.tableLayoutPanel9);
            this.groupRemove.DisabledBackColor = System.Drawing.Color.Empty;
            this.groupRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupRemove.Location = new System.Drawing.Point(4, 4);
            this.groupRemove.Name = "groupRemove";
            this.groupRemove.Padding = new System.Windows.Forms.Padding(4);
            this.groupRemove.Size = new System.Drawing.Size(917, 93);
            // 
            // 
            // 
            this.groupRemove.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupRemove.Style.BackColorGradientAngle = 90;
            this.groupRemove.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.groupRemove.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupRemove.Style.BorderBottomWidth = 1;
            this.groupRemove.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupRemove.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupRemove.Style.BorderLeftWidth = 1;
            this.groupRemove.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupRemove.Style.BorderRightWidth = 1;
            this.groupRemove.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupRemove.Style.BorderTopWidth = 1;
            this.groupRemove.Style.CornerDiameter = 4;
            this.groupRemove.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupRemove.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupRemove.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupRemove.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // 
            // 
            this.groupRemove.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.groupRemove.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupRemove.TabIndex = 3;
            this.groupRemove.Text = "Output";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.switchCustom, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelCenter, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(4, 38);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(903, 30);
            this.tableLayoutPanel3.TabIndex = 101;
            this.tableLayoutPanel3.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel3_Paint);
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 2;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel9.Controls.Add(this.comboType, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.labelType, 0, 0);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel9.Location = new System.Drawing.Point(4, 4);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Size = new System.Drawing.Size(903, 34);
            this.tableLayoutPanel9.TabIndex = 94;
            // 
            // RemapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBottomToTop);
            this.Controls.Add(this.panelAxisXToTop);
            this.Controls.Add(this.panelAxisXToLeft);
            this.Controls.Add(this.panelBottomToLeft);
            this.Controls.Add(this.panelAxisXToZ);
            this.Controls.Add(this.selectGeometry);
            this.Name = "RemapControl";
            this.Size = new System.Drawing.Size(925, 830);
            this.Load += new System.EventHandler(this.Remap_Load);
            this.Controls.SetChildIndex(this.panelTopic, 0);
            this.Controls.SetChildIndex(this.selectGeometry, 0);
            this.Controls.SetChildIndex(this.panelAxisXToZ, 0);
            this.Controls.SetChildIndex(this.panelBottomToLeft, 0);
            this.Controls.SetChildIndex(this.panelAxisXToLeft, 0);
            this.Controls.SetChildIndex(this.panelAxisXToTop, 0);
            this.Controls.SetChildIndex(this.panelBottomToTop, 0);
            this.groupTransform.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupMapping.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericAngle)).EndInit();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericRotateGridY)).EndInit();
            this.tblAxisX2Z.ResumeLayout(false);
            this.tblAxisX2Z.PerformLayout();
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericRotateGridZ)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.panelBottomToLeft.ResumeLayout(false);
            this.panelBottomToTop.ResumeLayout(false);
            this.panelAxisXToTop.ResumeLayout(false);
            this.panelAxisXToLeft.ResumeLayout(false);
            this.panelAxisXToZ.ResumeLayout(false);
            this.groupRemove.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel9.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
