using System.Drawing;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace RhinoNest.UI
{
    partial class SheetSelector
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnSheetFromCurrent = new System.Windows.Forms.Button();
            this.lblSizeX = new DevComponents.DotNetBar.LabelX();
            this.numSizeX = new System.Windows.Forms.NumericUpDown();
            this.lblSizeY = new DevComponents.DotNetBar.LabelX();
            this.numSizeY = new System.Windows.Forms.NumericUpDown();
            this.btnRemoveSheet = new DevComponents.DotNetBar.ButtonX();
            this.btnSheetCreate = new DevComponents.DotNetBar.ButtonX();
            this.panelSheetButtons = new System.Windows.Forms.Panel();
            this.btnColorRed = new DevComponents.DotNetBar.ButtonX();
            this.btnColorGreen = new DevComponents.DotNetBar.ButtonX();
            this.btnColorBlue = new DevComponents.DotNetBar.ButtonX();
            this.btnColorYellow = new DevComponents.DotNetBar.ButtonX();
            this.btnColorGray = new DevComponents.DotNetBar.ButtonX();
            this.btnColorCyan = new DevComponents.DotNetBar.ButtonX();
            this.btnColorOrange = new DevComponents.DotNetBar.ButtonX();
            this.btnColorViolet = new DevComponents.DotNetBar.ButtonX();
            this.lblThickness = new DevComponents.DotNetBar.LabelX();
            this.numThickness = new System.Windows.Forms.NumericUpDown();
            this.groupSize = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.panelColor = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.groupComments = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.txtSheetComments = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.panelSize = new System.Windows.Forms.Panel();
            this.panelComments = new System.Windows.Forms.Panel();
            this.panelColors = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numSizeX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSizeY)).BeginInit();
            this.panelSheetButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numThickness)).BeginInit();
            this.groupSize.SuspendLayout();
            this.panelColor.SuspendLayout();
            this.groupComments.SuspendLayout();
            this.panelSize.SuspendLayout();
            this.panelComments.SuspendLayout();
            this.panelColors.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSheetFromCurrent
            // 
            this.btnSheetFromCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSheetFromCurrent.Location = new System.Drawing.Point(119, 2);
            this.btnSheetFromCurrent.Margin = new System.Windows.Forms.Padding(2);
            this.btnSheetFromCurrent.Name = StringTable.GetString(2508);
            this.btnSheetFromCurrent.Size = new System.Drawing.Size(99, 71);
            this.btnSheetFromCurrent.TabIndex = 86;
            this.btnSheetFromCurrent.Text = StringTable.GetString(2543);
            this.btnSheetFromCurrent.UseVisualStyleBackColor = true;
            this.btnSheetFromCurrent.Click += new System.EventHandler(this.btnSheetFromCurrent_Click);
            // 
            // lblSizeX
            // 
            this.lblSizeX.BackColor = System.Drawing.Color.Transparent;
            this.lblSizeX.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSizeX.Location = new System.Drawing.Point(11, 2);
            this.lblSizeX.Name = StringTable.GetString(2578);
            this.lblSizeX.Size = new System.Drawing.Size(14, 19);
            this.lblSizeX.TabIndex = 84;
            this.lblSizeX.Text = StringTable.GetString(2593);
            // 
            // numSizeX
            // 
            this.numSizeX.DecimalPlaces = 1;
            this.numSizeX.Location = new System.Drawing.Point(31, 3);
            this.numSizeX.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
            this.numSizeX.Name = StringTable.GetString(2596);
            this.numSizeX.Size = new System.Drawing.Size(83, 20);
            this.numSizeX.TabIndex = 0;
            this.numSizeX.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numSizeX.Value = new decimal(new int[] { 500, 0, 0, 0 });
            this.numSizeX.ValueChanged += new System.EventHandler(this.ThicknessDoubleValue);
            // 
            // lblSizeY
            // 
            this.lblSizeY.BackColor = System.Drawing.Color.Transparent;
            this.lblSizeY.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSizeY.Location = new System.Drawing.Point(11, 28);
            this.lblSizeY.Name = StringTable.GetString(2631);
            this.lblSizeY.Size = new System.Drawing.Size(14, 19);
            this.lblSizeY.TabIndex = 84;
            this.lblSizeY.Text = StringTable.GetString(2646);
            // 
            // numSizeY
            // 
            this.numSizeY.DecimalPlaces = 1;
            this.numSizeY.Location = new System.Drawing.Point(31, 29);
            this.numSizeY.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
            this.numSizeY.Name = StringTable.GetString(2649);
            this.numSizeY.Size = new System.Drawing.Size(83, 20);
            this.numSizeY.TabIndex = 82;
            this.numSizeY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numSizeY.Value = new decimal(new int[] { 500, 0, 0, 0 });
            this.numSizeY.ValueChanged += new System.EventHandler(this.ThicknessDoubleValue);
            // 
            // btnRemoveSheet
            // 
            this.btnRemoveSheet.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemoveSheet.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnRemoveSheet.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRemoveSheet.FocusCuesEnabled = false;
            this.btnRemoveSheet.Image = ImageResources.delete;
            this.btnRemoveSheet.Location = new System.Drawing.Point(201, 0);
            this.btnRemoveSheet.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnRemoveSheet.Name = StringTable.GetString(2684);
            this.btnRemoveSheet.Size = new System.Drawing.Size(28, 30);
            this.btnRemoveSheet.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRemoveSheet.TabIndex = 105;
            this.btnRemoveSheet.Click += new System.EventHandler(this.btnRemoveSheet_Click);
            // 
            // btnSheetCreate
            // 
            this.btnSheetCreate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSheetCreate.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnSheetCreate.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSheetCreate.FocusCuesEnabled = false;
            this.btnSheetCreate.Image = ImageResources.accept;
            this.btnSheetCreate.Location = new System.Drawing.Point(173, 0);
            this.btnSheetCreate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnSheetCreate.Name = StringTable.GetString(2711);
            this.btnSheetCreate.Size = new System.Drawing.Size(28, 30);
            this.btnSheetCreate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSheetCreate.TabIndex = 104;
            this.btnSheetCreate.Click += new System.EventHandler(this.btnSheetCreate_Click);
            // 
            // panelSheetButtons
            // 
            this.panelSheetButtons.Controls.Add(this.btnSheetCreate);
            this.panelSheetButtons.Controls.Add(this.btnRemoveSheet);
            this.panelSheetButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSheetButtons.Location = new System.Drawing.Point(0, 238);
            this.panelSheetButtons.Margin = new System.Windows.Forms.Padding(2);
            this.panelSheetButtons.Name = StringTable.GetString(2728);
            this.panelSheetButtons.Size = new System.Drawing.Size(229, 30);
            this.panelSheetButtons.TabIndex = 5;
            // 
            // btnColorRed
            // 
            this.btnColorRed.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnColorRed.BackColor = System.Drawing.Color.FromArgb(255, 128, 128);
            this.btnColorRed.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnColorRed.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnColorRed.FocusCuesEnabled = false;
            this.btnColorRed.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnColorRed.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnColorRed.Location = new System.Drawing.Point(8, 4);
            this.btnColorRed.Name = StringTable.GetString(2741);
            this.btnColorRed.Size = new System.Drawing.Size(20, 20);
            this.btnColorRed.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnColorRed.TabIndex = 6;
            this.btnColorRed.Click += new System.EventHandler(this.btnPanelCOlor_Click);
            this.btnColorRed.MouseEnter += new System.EventHandler(this.ButtonX_MouseEnter);
            this.btnColorRed.MouseLeave += new System.EventHandler(this.ButtonX_MouseLeave);
            this.btnColorRed.MouseHover += new System.EventHandler(this.ButtonX_MouseHover);
            // 
            // btnColorGreen
            // 
            this.btnColorGreen.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnColorGreen.BackColor = System.Drawing.Color.PaleGreen;
            this.btnColorGreen.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnColorGreen.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnColorGreen.FocusCuesEnabled = false;
            this.btnColorGreen.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnColorGreen.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnColorGreen.Location = new System.Drawing.Point(33, 4);
            this.btnColorGreen.Name = StringTable.GetString(2768);
            this.btnColorGreen.Size = new System.Drawing.Size(20, 20);
            this.btnColorGreen.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnColorGreen.TabIndex = 7;
            this.btnColorGreen.Click += new System.EventHandler(this.btnPanelCOlor_Click);
            this.btnColorGreen.MouseEnter += new System.EventHandler(this.ButtonX_MouseEnter);
            this.btnColorGreen.MouseLeave += new System.EventHandler(this.ButtonX_MouseLeave);
            this.btnColorGreen.MouseHover += new System.EventHandler(this.ButtonX_MouseHover);
            // 
            // btnColorBlue
            // 
            this.btnColorBlue.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnColorBlue.BackColor = System.Drawing.Color.FromArgb(128, 128, 255);
            this.btnColorBlue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnColorBlue.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnColorBlue.FocusCuesEnabled = false;
            this.btnColorBlue.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnColorBlue.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnColorBlue.Location = new System.Drawing.Point(83, 4);
            this.btnColorBlue.Name = StringTable.GetString(2795);
            this.btnColorBlue.Size = new System.Drawing.Size(20, 20);
            this.btnColorBlue.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnColorBlue.TabIndex = 9;
            this.btnColorBlue.Click += new System.EventHandler(this.btnPanelCOlor_Click);
            this.btnColorBlue.MouseEnter += new System.EventHandler(this.ButtonX_MouseEnter);
            this.btnColorBlue.MouseLeave += new System.EventHandler(this.ButtonX_MouseLeave);
            this.btnColorBlue.MouseHover += new System.EventHandler(this.ButtonX_MouseHover);
            // 
            // btnColorYellow
            // 
            this.btnColorYellow.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnColorYellow.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.btnColorYellow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnColorYellow.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnColorYellow.FocusCuesEnabled = false;
            this.btnColorYellow.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnColorYellow.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnColorYellow.Location = new System.Drawing.Point(58, 4);
            this.btnColorYellow.Name = StringTable.GetString(2822);
            this.btnColorYellow.Size = new System.Drawing.Size(20, 20);
            this.btnColorYellow.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnColorYellow.TabIndex = 8;
            this.btnColorYellow.Click += new System.EventHandler(this.btnPanelCOlor_Click);
            this.btnColorYellow.MouseEnter += new System.EventHandler(this.ButtonX_MouseEnter);
            this.btnColorYellow.MouseLeave += new System.EventHandler(this.ButtonX_MouseLeave);
            this.btnColorYellow.MouseHover += new System.EventHandler(this.ButtonX_MouseHover);
            // 
            // btnColorGray
            // 
            this.btnColorGray.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnColorGray.BackColor = System.Drawing.Color.DarkGray;
            this.btnColorGray.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnColorGray.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnColorGray.FocusCuesEnabled = false;
            this.btnColorGray.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnColorGray.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnColorGray.Location = new System.Drawing.Point(183, 4);
            this.btnColorGray.Name = StringTable.GetString(2849);
            this.btnColorGray.Size = new System.Drawing.Size(20, 20);
            this.btnColorGray.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnColorGray.TabIndex = 13;
            this.btnColorGray.Click += new System.EventHandler(this.btnPanelCOlor_Click);
            this.btnColorGray.MouseEnter += new System.EventHandler(this.ButtonX_MouseEnter);
            this.btnColorGray.MouseLeave += new System.EventHandler(this.ButtonX_MouseLeave);
            this.btnColorGray.MouseHover += new System.EventHandler(this.ButtonX_MouseHover);
            // 
            // btnColorCyan
            // 
            this.btnColorCyan.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnColorCyan.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.btnColorCyan.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnColorCyan.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnColorCyan.FocusCuesEnabled = false;
            this.btnColorCyan.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnColorCyan.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnColorCyan.Location = new System.Drawing.Point(158, 4);
            this.btnColorCyan.Name = StringTable.GetString(2876);
            this.btnColorCyan.Size = new System.Drawing.Size(20, 20);
            this.btnColorCyan.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnColorCyan.TabIndex = 12;
            this.btnColorCyan.Click += new System.EventHandler(this.btnPanelCOlor_Click);
            this.btnColorCyan.MouseEnter += new System.EventHandler(this.ButtonX_MouseEnter);
            this.btnColorCyan.MouseLeave += new System.EventHandler(this.ButtonX_MouseLeave);
            this.btnColorCyan.MouseHover += new System.EventHandler(this.ButtonX_MouseHover);
            // 
            // btnColorOrange
            // 
            this.btnColorOrange.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnColorOrange.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
            this.btnColorOrange.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnColorOrange.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnColorOrange.FocusCuesEnabled = false;
            this.btnColorOrange.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnColorOrange.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnColorOrange.Location = new System.Drawing.Point(133, 4);
            this.btnColorOrange.Name = StringTable.GetString(2903);
            this.btnColorOrange.Size = new System.Drawing.Size(20, 20);
            this.btnColorOrange.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnColorOrange.TabIndex = 11;
            this.btnColorOrange.Click += new System.EventHandler(this.btnPanelCOlor_Click);
            this.btnColorOrange.MouseEnter += new System.EventHandler(this.ButtonX_MouseEnter);
            this.btnColorOrange.MouseLeave += new System.EventHandler(this.ButtonX_MouseLeave);
            this.btnColorOrange.MouseHover += new System.EventHandler(this.ButtonX_MouseHover);
            // 
            // btnColorViolet
            // 
            this.btnColorViolet.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnColorViolet.BackColor = System.Drawing.Color.Violet;
            this.btnColorViolet.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnColorViolet.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnColorViolet.FocusCuesEnabled = false;
            this.btnColorViolet.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnColorViolet.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnColorViolet.Location = new System.Drawing.Point(108, 4);
            this.btnColorViolet.Name = StringTable.GetString(2930);
            this.btnColorViolet.Size = new System.Drawing.Size(20, 20);
            this.btnColorViolet.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnColorViolet.TabIndex = 10;
            this.btnColorViolet.Click += new System.EventHandler(this.btnPanelCOlor_Click);
            this.btnColorViolet.MouseEnter += new System.EventHandler(this.ButtonX_MouseEnter);
            this.btnColorViolet.MouseLeave += new System.EventHandler(this.ButtonX_MouseLeave);
            this.btnColorViolet.MouseHover += new System.EventHandler(this.ButtonX_MouseHover);
            // 
            // lblThickness
            // 
            this.lblThickness.BackColor = System.Drawing.Color.Transparent;
            this.lblThickness.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblThickness.Location = new System.Drawing.Point(11, 54);
            this.lblThickness.Name = StringTable.GetString(2957);
            this.lblThickness.Size = new System.Drawing.Size(14, 19);
            this.lblThickness.TabIndex = 86;
            this.lblThickness.Text = StringTable.GetString(2972);
            // 
            // numThickness
            // 
            this.numThickness.DecimalPlaces = 1;
            this.numThickness.Location = new System.Drawing.Point(31, 55);
            this.numThickness.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
            this.numThickness.Name = StringTable.GetString(2975);
            this.numThickness.Size = new System.Drawing.Size(83, 20);
            this.numThickness.TabIndex = 85;
            this.numThickness.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numThickness.ValueChanged += new System.EventHandler(this.ThicknessDoubleValue);
            // 
            // groupSize
            // 
            this.groupSize.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupSize.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupSize.Controls.Add(this.btnSheetFromCurrent);
            this.groupSize.Controls.Add(this.numSizeX);
            this.groupSize.Controls.Add(this.lblThickness);
            this.groupSize.Controls.Add(this.numSizeY);
            this.groupSize.Controls.Add(this.numThickness);
            this.groupSize.Controls.Add(this.lblSizeX);
            this.groupSize.Controls.Add(this.lblSizeY);
            this.groupSize.DisabledBackColor = System.Drawing.Color.Empty;
            this.groupSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupSize.Location = new System.Drawing.Point(3, 3);
            this.groupSize.Name = StringTable.GetString(3010);
            this.groupSize.Size = new System.Drawing.Size(223, 99);
            this.groupSize.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupSize.Style.BackColorGradientAngle = 90;
            this.groupSize.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.groupSize.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupSize.Style.BorderBottomWidth = 1;
            this.groupSize.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupSize.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupSize.Style.BorderLeftWidth = 1;
            this.groupSize.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupSize.Style.BorderRightWidth = 1;
            this.groupSize.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupSize.Style.BorderTopWidth = 1;
            this.groupSize.Style.CornerDiameter = 4;
            this.groupSize.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupSize.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupSize.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupSize.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupSize.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupSize.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupSize.TabIndex = 87;
            this.groupSize.Text = StringTable.GetString(3041);
            // 
            // panelColor
            // 
            this.panelColor.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelColor.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelColor.Controls.Add(this.btnColorRed);
            this.panelColor.Controls.Add(this.btnColorGreen);
            this.panelColor.Controls.Add(this.btnColorGray);
            this.panelColor.Controls.Add(this.btnColorYellow);
            this.panelColor.Controls.Add(this.btnColorCyan);
            this.panelColor.Controls.Add(this.btnColorBlue);
            this.panelColor.Controls.Add(this.btnColorOrange);
            this.panelColor.Controls.Add(this.btnColorViolet);
            this.panelColor.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelColor.Location = new System.Drawing.Point(3, 3);
            this.panelColor.Name = StringTable.GetString(3064);
            this.panelColor.Size = new System.Drawing.Size(223, 27);
            this.panelColor.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelColor.Style.BackColorGradientAngle = 90;
            this.panelColor.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelColor.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.panelColor.Style.BorderBottomWidth = 1;
            this.panelColor.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelColor.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.panelColor.Style.BorderLeftWidth = 1;
            this.panelColor.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.panelColor.Style.BorderRightWidth = 1;
            this.panelColor.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.panelColor.Style.BorderTopWidth = 1;
            this.panelColor.Style.CornerDiameter = 4;
            this.panelColor.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.panelColor.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.panelColor.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelColor.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.panelColor.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.panelColor.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.panelColor.TabIndex = 88;
            // 
            // groupComments
            // 
            this.groupComments.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupComments.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupComments.Controls.Add(this.txtSheetComments);
            this.groupComments.DisabledBackColor = System.Drawing.Color.Empty;
            this.groupComments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupComments.Location = new System.Drawing.Point(3, 3);
            this.groupComments.Name = StringTable.GetString(3109);
            this.groupComments.Padding = new System.Windows.Forms.Padding(3);
            this.groupComments.Size = new System.Drawing.Size(223, 88);
            this.groupComments.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupComments.Style.BackColorGradientAngle = 90;
            this.groupComments.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.groupComments.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupComments.Style.BorderBottomWidth = 1;
            this.groupComments.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupComments.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupComments.Style.BorderLeftWidth = 1;
            this.groupComments.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupComments.Style.BorderRightWidth = 1;
            this.groupComments.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupComments.Style.BorderTopWidth = 1;
            this.groupComments.Style.CornerDiameter = 4;
            this.groupComments.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupComments.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupComments.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupComments.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupComments.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupComments.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupComments.TabIndex = 89;
            this.groupComments.Text = StringTable.GetString(3146);
            // 
            // txtSheetComments
            // 
            this.txtSheetComments.Border.Class = StringTable.GetString(3163);
            this.txtSheetComments.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSheetComments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSheetComments.Location = new System.Drawing.Point(3, 3);
            this.txtSheetComments.MaxLength = 50;
            this.txtSheetComments.Multiline = true;
            this.txtSheetComments.Name = StringTable.GetString(3190);
            this.txtSheetComments.PreventEnterBeep = true;
            this.txtSheetComments.Size = new System.Drawing.Size(215, 65);
            this.txtSheetComments.TabIndex = 87;
            this.txtSheetComments.TextChanged += new System.EventHandler(this.txtSheetName_TextChanged);
            // 
            // panelSize
            // 
            this.panelSize.Controls.Add(this.groupSize);
            this.panelSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSize.Location = new System.Drawing.Point(0, 0);
            this.panelSize.Margin = new System.Windows.Forms.Padding(2);
            this.panelSize.Name = StringTable.GetString(3223);
            this.panelSize.Padding = new System.Windows.Forms.Padding(3);
            this.panelSize.Size = new System.Drawing.Size(229, 105);
            this.panelSize.TabIndex = 90;
            // 
            // panelComments
            // 
            this.panelComments.Controls.Add(this.groupComments);
            this.panelComments.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelComments.Location = new System.Drawing.Point(0, 105);
            this.panelComments.Margin = new System.Windows.Forms.Padding(2);
            this.panelComments.Name = StringTable.GetString(3236);
            this.panelComments.Padding = new System.Windows.Forms.Padding(3);
            this.panelComments.Size = new System.Drawing.Size(229, 94);
            this.panelComments.TabIndex = 1;
            // 
            // panelColors
            // 
            this.panelColors.Controls.Add(this.panelColor);
            this.panelColors.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelColors.Location = new System.Drawing.Point(0, 199);
            this.panelColors.Margin = new System.Windows.Forms.Padding(2);
            this.panelColors.Name = StringTable.GetString(3249);
            this.panelColors.Padding = new System.Windows.Forms.Padding(3);
            this.panelColors.Size = new System.Drawing.Size(229, 33);
            this.panelColors.TabIndex = 2;
            // 
            // SheetSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(229, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelColors);
            this.Controls.Add(this.panelComments);
            this.Controls.Add(this.panelSize);
            this.Controls.Add(this.panelSheetButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = StringTable.GetString(3262);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.GetString(3289);
            this.Load += new System.EventHandler(this.SheetSelector_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numSizeX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSizeY)).EndInit();
            this.panelSheetButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numThickness)).EndInit();
            this.groupSize.ResumeLayout(false);
            this.panelColor.ResumeLayout(false);
            this.groupComments.ResumeLayout(false);
            this.panelSize.ResumeLayout(false);
            this.panelComments.ResumeLayout(false);
            this.panelColors.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnSheetFromCurrent;
        private System.Windows.Forms.NumericUpDown numSizeX;
        private DevComponents.DotNetBar.LabelX lblSizeX;
        private DevComponents.DotNetBar.LabelX lblSizeY;
        private System.Windows.Forms.NumericUpDown numSizeY;
        private DevComponents.DotNetBar.ButtonX btnRemoveSheet;
        private DevComponents.DotNetBar.ButtonX btnSheetCreate;
        private System.Windows.Forms.Panel panelSheetButtons;
        private DevComponents.DotNetBar.ButtonX btnColorRed;
        private DevComponents.DotNetBar.ButtonX btnColorGreen;
        private DevComponents.DotNetBar.ButtonX btnColorBlue;
        private DevComponents.DotNetBar.ButtonX btnColorYellow;
        private DevComponents.DotNetBar.ButtonX btnColorGray;
        private DevComponents.DotNetBar.ButtonX btnColorCyan;
        private DevComponents.DotNetBar.ButtonX btnColorOrange;
        private DevComponents.DotNetBar.ButtonX btnColorViolet;
        private DevComponents.DotNetBar.LabelX lblThickness;
        private System.Windows.Forms.NumericUpDown numThickness;
        private DevComponents.DotNetBar.Controls.GroupPanel groupSize;
        private DevComponents.DotNetBar.Controls.GroupPanel panelColor;
        private DevComponents.DotNetBar.Controls.GroupPanel groupComments;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSheetComments;
        private System.Windows.Forms.Panel panelSize;
        private System.Windows.Forms.Panel panelComments;
        private System.Windows.Forms.Panel panelColors;
    }
}
