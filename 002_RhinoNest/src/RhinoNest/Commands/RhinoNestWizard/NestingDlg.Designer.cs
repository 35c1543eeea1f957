using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using RNLocalization;

namespace RhinoNest.Commands.RhinoNestWizard
{
    partial class NestingDlg
    {
        // Labels for the inputs that have none among the fields in NestingDlg.cs.
        private Label SheetToSheetXLabel;
        private Label SheetToSheetYLabel;
        private Label SheetPerRowLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Two wizard pages: the objects to nest (list, selection buttons and the settings of the
        /// selected objects), then the sheets, presets and parameters, the run and its results and
        /// the export formats. The status labels and the loading bar sit below both pages.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.wizard = new DevComponents.DotNetBar.Wizard();
            this.introPage = new DevComponents.DotNetBar.WizardPage();
            this.resultsPage = new DevComponents.DotNetBar.WizardPage();
            this.styleManager = new DevComponents.DotNetBar.StyleManager(this.components);
            this.superTooltip = new DevComponents.DotNetBar.SuperTooltip();
            this.iconList = new System.Windows.Forms.ImageList(this.components);
            this.sheetImageList = new System.Windows.Forms.ImageList(this.components);
            this.rowImages = new System.Windows.Forms.ImageList(this.components);
            this.objectListView = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.listPanel = new System.Windows.Forms.Panel();
            this.selectObjectsButton = new DevComponents.DotNetBar.ButtonX();
            this.importButton = new DevComponents.DotNetBar.ButtonX();
            this.selectAllButton = new DevComponents.DotNetBar.ButtonX();
            this.deselectAllButton = new DevComponents.DotNetBar.ButtonX();
            this.invertSelectionButton = new DevComponents.DotNetBar.ButtonX();
            this.copiesPanel = new DevComponents.DotNetBar.PanelEx();
            this.copiesLabel = new DevComponents.DotNetBar.LabelX();
            this.copiesInput = new DevComponents.Editors.IntegerInput();
            this.priorityPanel = new DevComponents.DotNetBar.PanelEx();
            this.priorityLabel = new DevComponents.DotNetBar.LabelX();
            this.priorityInput = new DevComponents.Editors.IntegerInput();
            this.rotationPanel = new DevComponents.DotNetBar.PanelEx();
            this.rotationLabel = new DevComponents.DotNetBar.LabelX();
            this.rotationCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.criterionPanel = new DevComponents.DotNetBar.PanelEx();
            this.criterionLabel = new DevComponents.DotNetBar.LabelX();
            this.criterionCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.countLabel = new DevComponents.DotNetBar.LabelX();
            this.helpLabel = new DevComponents.DotNetBar.LabelX();
            this.sortLabel = new DevComponents.DotNetBar.LabelX();
            this.statusLabel = new DevComponents.DotNetBar.LabelX();
            this.loadingBar = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.sheetPanel = new System.Windows.Forms.Panel();
            this.detailTabs = new DevComponents.DotNetBar.SuperTabControl();
            this.detailTabPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelTab = new DevComponents.DotNetBar.SuperTabItem();
            this.sheetListView = new System.Windows.Forms.ListView();
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addSheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editSheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSheetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainTabs = new DevComponents.DotNetBar.SuperTabControl();
            this.gridTabPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.presetsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.parametersListView = new System.Windows.Forms.ListView();
            this.presetContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deletePresetItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteParametersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parameterTabPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.customTab = new DevComponents.DotNetBar.SuperTabItem();
            this.ItemToItemDistanceLabel = new System.Windows.Forms.Label();
            this.ItemToItemDistance = new System.Windows.Forms.NumericUpDown();
            this.ItemToSheetDistanceLabel = new System.Windows.Forms.Label();
            this.ItemToSheetDistance = new System.Windows.Forms.NumericUpDown();
            this.SheetToSheetXLabel = new System.Windows.Forms.Label();
            this.NestingTimeBySheet = new System.Windows.Forms.NumericUpDown();
            this.SheetToSheetYLabel = new System.Windows.Forms.Label();
            this.LimitOfVariants = new System.Windows.Forms.NumericUpDown();
            this.SheetPerRowLabel = new System.Windows.Forms.Label();
            this.PolyLineTolerance = new System.Windows.Forms.NumericUpDown();
            this.NestingTimeLabel = new System.Windows.Forms.Label();
            this.NestingCriterionValue = new System.Windows.Forms.NumericUpDown();
            this.LimitOfVariantsLabel = new System.Windows.Forms.Label();
            this.PolyLineAngleTolerance = new System.Windows.Forms.NumericUpDown();
            this.NestingCriterionLabel = new System.Windows.Forms.Label();
            this.sheetCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.AutomaticNesting = new System.Windows.Forms.CheckBox();
            this.UseRectangularShape = new System.Windows.Forms.CheckBox();
            this.includeHiddenCheck = new System.Windows.Forms.CheckBox();
            this.DeleteOriginal = new System.Windows.Forms.CheckBox();
            this.SaveSheetLeftovers = new System.Windows.Forms.CheckBox();
            this.OptimizePolylines = new System.Windows.Forms.CheckBox();
            this.PolyLineToleranceLabel = new System.Windows.Forms.Label();
            this.OptimizeTolerance = new System.Windows.Forms.NumericUpDown();
            this.PolyLineAngleToleranceLabel = new System.Windows.Forms.Label();
            this.OptimizeIterations = new System.Windows.Forms.NumericUpDown();
            this.SheetSpacingLabel = new System.Windows.Forms.Label();
            this.SheetSpacing = new System.Windows.Forms.NumericUpDown();
            this.savePresetButton = new System.Windows.Forms.Button();
            this.reportPanel = new System.Windows.Forms.Panel();
            this.sheetTabs = new DevComponents.DotNetBar.SuperTabControl();
            this.sheetTabPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.sheetTab = new DevComponents.DotNetBar.SuperTabItem();
            this.sheetLayout = new System.Windows.Forms.TableLayoutPanel();
            this.SheetNameLabel = new System.Windows.Forms.Label();
            this.SheetSizeLabel = new System.Windows.Forms.Label();
            this.SheetAreaLabel = new System.Windows.Forms.Label();
            this.SheetCountLabel = new System.Windows.Forms.Label();
            this.reportTabs = new DevComponents.DotNetBar.SuperTabControl();
            this.reportTabPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.overviewTab = new DevComponents.DotNetBar.SuperTabItem();
            this.panelGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.panelColumn = new DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn();
            this.panelSizeColumn = new DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn();
            this.panelAreaColumn = new DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn();
            this.objectsNumColumn = new DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn();
            this.objectAreaColumn = new DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn();
            this.optimizationColumn = new DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn();
            this.exportTabs = new DevComponents.DotNetBar.SuperTabControl();
            this.exportTabPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.exportTab = new DevComponents.DotNetBar.SuperTabItem();
            this.exportLayout = new System.Windows.Forms.TableLayoutPanel();
            this.ExportingFormatsLabel = new System.Windows.Forms.Label();
            this.report3dmCheck = new System.Windows.Forms.CheckBox();
            this.reportDxfCheck = new System.Windows.Forms.CheckBox();
            this.reportSvgCheck = new System.Windows.Forms.CheckBox();
            this.reportHpglCheck = new System.Windows.Forms.CheckBox();
            this.reportJpgCheck = new System.Windows.Forms.CheckBox();
            this.reportDwgCheck = new System.Windows.Forms.CheckBox();
            this.reportPdfCheck = new System.Windows.Forms.CheckBox();
            this.undoRecordCheck = new System.Windows.Forms.CheckBox();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.runButton = new System.Windows.Forms.Button();
            this.progressBar = new DevComponents.DotNetBar.Controls.ProgressBarX();
            ((System.ComponentModel.ISupportInitialize)(this.ItemToItemDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemToSheetDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NestingTimeBySheet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LimitOfVariants)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PolyLineTolerance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NestingCriterionValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PolyLineAngleTolerance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OptimizeTolerance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OptimizeIterations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SheetSpacing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // styleManager
            // 
            this.styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2010Silver;
            // 
            // iconList, sheetImageList, rowImages
            // 
            // Image 0 of the sheet and preset lists is the blank picture of an item without a
            // preview.
            this.iconList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.iconList.ImageSize = new System.Drawing.Size(64, 64);
            this.sheetImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.sheetImageList.ImageSize = new System.Drawing.Size(100, 100);
            this.sheetImageList.Images.Add(new System.Drawing.Bitmap(100, 100));
            this.rowImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.rowImages.ImageSize = new System.Drawing.Size(48, 48);
            this.rowImages.Images.Add(new System.Drawing.Bitmap(48, 48));
            // 
            // objectListView
            // 
            this.objectListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectListView.HideSelection = false;
            this.objectListView.LargeImageList = this.iconList;
            this.objectListView.Name = "objectListView";
            this.objectListView.TabIndex = 0;
            this.objectListView.SelectedIndexChanged += new System.EventHandler(this.RefreshSelectionState);
            this.objectListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnListKeyDown);
            // 
            // selectObjectsButton, importButton, selectAllButton, deselectAllButton, invertSelectionButton
            // 
            this.selectObjectsButton.Location = new System.Drawing.Point(6, 6);
            this.selectObjectsButton.Name = "selectObjectsButton";
            this.selectObjectsButton.Size = new System.Drawing.Size(228, 26);
            this.selectObjectsButton.TabIndex = 0;
            this.selectObjectsButton.Text = Localize.sSelect_Objects;
            this.selectObjectsButton.Click += new System.EventHandler(this.CB_SelectObjectsForNest_Click);
            this.importButton.Location = new System.Drawing.Point(6, 36);
            this.importButton.Name = "importButton";
            this.importButton.Size = new System.Drawing.Size(228, 26);
            this.importButton.TabIndex = 1;
            this.importButton.Text = Localize.sImport;
            this.importButton.Click += new System.EventHandler(this.ImportFilesFromFolder);
            this.selectAllButton.Location = new System.Drawing.Point(6, 72);
            this.selectAllButton.Name = "selectAllButton";
            this.selectAllButton.Size = new System.Drawing.Size(228, 26);
            this.selectAllButton.TabIndex = 2;
            this.selectAllButton.Text = Localize.sSelect_All_Items;
            this.selectAllButton.Click += new System.EventHandler(this.SelectAllItems);
            this.deselectAllButton.Location = new System.Drawing.Point(6, 102);
            this.deselectAllButton.Name = "deselectAllButton";
            this.deselectAllButton.Size = new System.Drawing.Size(228, 26);
            this.deselectAllButton.TabIndex = 3;
            this.deselectAllButton.Text = Localize.sDeselect_all_items;
            this.deselectAllButton.Click += new System.EventHandler(this.ClearItemSelection);
            this.invertSelectionButton.Location = new System.Drawing.Point(6, 132);
            this.invertSelectionButton.Name = "invertSelectionButton";
            this.invertSelectionButton.Size = new System.Drawing.Size(228, 26);
            this.invertSelectionButton.TabIndex = 4;
            this.invertSelectionButton.Text = Localize.sInvert_Selection_Items;
            this.invertSelectionButton.Click += new System.EventHandler(this.InvertItemSelection);
            // 
            // copiesPanel
            // 
            this.copiesLabel.Location = new System.Drawing.Point(0, 4);
            this.copiesLabel.Name = "copiesLabel";
            this.copiesLabel.Size = new System.Drawing.Size(84, 20);
            this.copiesLabel.Text = Localize.sCopies;
            this.copiesInput.Location = new System.Drawing.Point(88, 2);
            this.copiesInput.MaxValue = 100000;
            this.copiesInput.MinValue = 1;
            this.copiesInput.Name = "copiesInput";
            this.copiesInput.Size = new System.Drawing.Size(136, 20);
            this.copiesInput.ValueChanged += new System.EventHandler(this.OnCopiesChanged);
            this.copiesPanel.Controls.Add(this.copiesLabel);
            this.copiesPanel.Controls.Add(this.copiesInput);
            this.copiesPanel.Location = new System.Drawing.Point(6, 172);
            this.copiesPanel.Name = "copiesPanel";
            this.copiesPanel.Size = new System.Drawing.Size(228, 26);
            this.copiesPanel.TabIndex = 5;
            // 
            // priorityPanel
            // 
            this.priorityLabel.Location = new System.Drawing.Point(0, 4);
            this.priorityLabel.Name = "priorityLabel";
            this.priorityLabel.Size = new System.Drawing.Size(84, 20);
            this.priorityLabel.Text = Localize.sPriority;
            this.priorityInput.Location = new System.Drawing.Point(88, 2);
            this.priorityInput.MaxValue = 100000;
            this.priorityInput.MinValue = 0;
            this.priorityInput.Name = "priorityInput";
            this.priorityInput.Size = new System.Drawing.Size(136, 20);
            this.priorityInput.ValueChanged += new System.EventHandler(this.OnPriorityChanged);
            this.priorityPanel.Controls.Add(this.priorityLabel);
            this.priorityPanel.Controls.Add(this.priorityInput);
            this.priorityPanel.Location = new System.Drawing.Point(6, 202);
            this.priorityPanel.Name = "priorityPanel";
            this.priorityPanel.Size = new System.Drawing.Size(228, 26);
            this.priorityPanel.TabIndex = 6;
            // 
            // rotationPanel
            // 
            this.rotationLabel.Location = new System.Drawing.Point(0, 4);
            this.rotationLabel.Name = "rotationLabel";
            this.rotationLabel.Size = new System.Drawing.Size(84, 20);
            this.rotationLabel.Text = Localize.sRotation;
            this.rotationCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rotationCombo.Location = new System.Drawing.Point(88, 2);
            this.rotationCombo.Name = "rotationCombo";
            this.rotationCombo.Size = new System.Drawing.Size(136, 20);
            this.rotationCombo.SelectedIndexChanged += new System.EventHandler(this.OnOrientationChanged);
            this.rotationPanel.Controls.Add(this.rotationLabel);
            this.rotationPanel.Controls.Add(this.rotationCombo);
            this.rotationPanel.Location = new System.Drawing.Point(6, 232);
            this.rotationPanel.Name = "rotationPanel";
            this.rotationPanel.Size = new System.Drawing.Size(228, 26);
            this.rotationPanel.TabIndex = 7;
            // 
            // criterionPanel
            // 
            this.criterionLabel.Location = new System.Drawing.Point(0, 4);
            this.criterionLabel.Name = "criterionLabel";
            this.criterionLabel.Size = new System.Drawing.Size(84, 20);
            this.criterionLabel.Text = Localize.sCriterion;
            this.criterionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.criterionCombo.Location = new System.Drawing.Point(88, 2);
            this.criterionCombo.Name = "criterionCombo";
            this.criterionCombo.Size = new System.Drawing.Size(136, 20);
            this.criterionCombo.SelectedIndexChanged += new System.EventHandler(this.OnCriterionChanged);
            this.criterionPanel.Controls.Add(this.criterionLabel);
            this.criterionPanel.Controls.Add(this.criterionCombo);
            this.criterionPanel.Location = new System.Drawing.Point(6, 262);
            this.criterionPanel.Name = "criterionPanel";
            this.criterionPanel.Size = new System.Drawing.Size(228, 26);
            this.criterionPanel.TabIndex = 8;
            // 
            // listPanel
            // 
            this.listPanel.Controls.Add(this.selectObjectsButton);
            this.listPanel.Controls.Add(this.importButton);
            this.listPanel.Controls.Add(this.selectAllButton);
            this.listPanel.Controls.Add(this.deselectAllButton);
            this.listPanel.Controls.Add(this.invertSelectionButton);
            this.listPanel.Controls.Add(this.copiesPanel);
            this.listPanel.Controls.Add(this.priorityPanel);
            this.listPanel.Controls.Add(this.rotationPanel);
            this.listPanel.Controls.Add(this.criterionPanel);
            this.listPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(240, 500);
            this.listPanel.TabIndex = 1;
            // 
            // introPage
            // 
            this.introPage.Controls.Add(this.objectListView);
            this.introPage.Controls.Add(this.listPanel);
            this.introPage.Name = "introPage";
            // 
            // bottomPanel
            // 
            this.countLabel.AutoSize = true;
            this.countLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.countLabel.Name = "countLabel";
            this.countLabel.Padding = new System.Windows.Forms.Padding(4, 4, 12, 0);
            this.helpLabel.AutoSize = true;
            this.helpLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.helpLabel.Name = "helpLabel";
            this.helpLabel.Padding = new System.Windows.Forms.Padding(4, 4, 12, 0);
            this.sortLabel.AutoSize = true;
            this.sortLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.sortLabel.Name = "sortLabel";
            this.sortLabel.Padding = new System.Windows.Forms.Padding(4, 4, 12, 0);
            this.statusLabel.AutoSize = true;
            this.statusLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Padding = new System.Windows.Forms.Padding(4, 4, 12, 0);
            this.loadingBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loadingBar.Name = "loadingBar";
            this.loadingBar.Visible = false;
            this.bottomPanel.Controls.Add(this.loadingBar);
            this.bottomPanel.Controls.Add(this.statusLabel);
            this.bottomPanel.Controls.Add(this.sortLabel);
            this.bottomPanel.Controls.Add(this.helpLabel);
            this.bottomPanel.Controls.Add(this.countLabel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(900, 24);
            this.bottomPanel.TabIndex = 1;
            // 
            // sheetListView, addButton, removeButton, listContextMenu
            // 
            this.sheetListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sheetListView.ContextMenuStrip = this.listContextMenu;
            this.sheetListView.HideSelection = false;
            this.sheetListView.LargeImageList = this.sheetImageList;
            this.sheetListView.Location = new System.Drawing.Point(3, 3);
            this.sheetListView.MultiSelect = false;
            this.sheetListView.Name = "sheetListView";
            this.sheetListView.Size = new System.Drawing.Size(314, 150);
            this.sheetListView.TabIndex = 0;
            this.sheetListView.SelectedIndexChanged += new System.EventHandler(this.OnSheetListSelectionChanged);
            this.sheetListView.DoubleClick += new System.EventHandler(this.OnSheetSelectionChanged);
            this.sheetListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnSheetListKeyDown);
            this.sheetListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnSheetListMouseMove);
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addButton.Location = new System.Drawing.Point(3, 157);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(32, 24);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "+";
            this.addButton.Click += new System.EventHandler(this.OnAddSheetClick);
            this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.removeButton.Location = new System.Drawing.Point(39, 157);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(32, 24);
            this.removeButton.TabIndex = 2;
            this.removeButton.Text = "-";
            this.removeButton.Click += new System.EventHandler(this.OnDeleteButtonClicked);
            this.addSheetMenuItem.Name = "addSheetMenuItem";
            this.addSheetMenuItem.Text = "+";
            this.addSheetMenuItem.Click += new System.EventHandler(this.OnAddSheetClick);
            this.editSheetMenuItem.Name = "editSheetMenuItem";
            this.editSheetMenuItem.Text = Localize.sPanel_Size;
            this.editSheetMenuItem.Click += new System.EventHandler(this.OnSheetSelectionChanged);
            this.deleteSheetMenuItem.Name = "deleteSheetMenuItem";
            this.deleteSheetMenuItem.Text = "-";
            this.deleteSheetMenuItem.Click += new System.EventHandler(this.OnDeleteButtonClicked);
            this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addSheetMenuItem,
            this.editSheetMenuItem,
            this.deleteSheetMenuItem});
            this.listContextMenu.Name = "listContextMenu";
            // 
            // detailTabs
            // 
            this.detailTabPanel.Controls.Add(this.sheetListView);
            this.detailTabPanel.Controls.Add(this.addButton);
            this.detailTabPanel.Controls.Add(this.removeButton);
            this.detailTabPanel.Name = "detailTabPanel";
            this.detailTabPanel.TabItem = this.panelTab;
            this.panelTab.AttachedControl = this.detailTabPanel;
            this.panelTab.Name = "panelTab";
            this.detailTabs.Controls.Add(this.detailTabPanel);
            this.detailTabs.Dock = System.Windows.Forms.DockStyle.Top;
            this.detailTabs.Name = "detailTabs";
            this.detailTabs.Size = new System.Drawing.Size(330, 210);
            this.detailTabs.TabIndex = 0;
            this.detailTabs.Tabs.Add(this.panelTab);
            // 
            // parametersListView, presetContextMenu
            // 
            this.parametersListView.ContextMenuStrip = this.presetContextMenu;
            this.parametersListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersListView.HideSelection = false;
            this.parametersListView.LargeImageList = this.rowImages;
            this.parametersListView.MultiSelect = false;
            this.parametersListView.Name = "parametersListView";
            this.parametersListView.TabIndex = 0;
            this.parametersListView.SelectedIndexChanged += new System.EventHandler(this.OnParametersListSelectionChanged);
            this.parametersListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnParametersListKeyDown);
            this.parametersListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnParametersListMouseMove);
            this.deletePresetItem.Name = "deletePresetItem";
            this.deletePresetItem.Text = Localize.sCustom;
            this.deletePresetItem.Click += new System.EventHandler(this.OnShowParametersTabClick);
            this.deleteParametersMenuItem.Name = "deleteParametersMenuItem";
            this.deleteParametersMenuItem.Text = "-";
            this.deleteParametersMenuItem.Click += new System.EventHandler(this.OnRefreshClick);
            this.presetContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deletePresetItem,
            this.deleteParametersMenuItem});
            this.presetContextMenu.Name = "presetContextMenu";
            this.gridTabPanel.Controls.Add(this.parametersListView);
            this.gridTabPanel.Name = "gridTabPanel";
            this.gridTabPanel.TabItem = this.presetsTab;
            this.presetsTab.AttachedControl = this.gridTabPanel;
            this.presetsTab.Name = "presetsTab";
            // 
            // parameterTabPanel: a label and its input on each row; the control-to-parameter
            // pairing is the one of ReadParametersFromForm.
            // 
            this.ItemToItemDistanceLabel.Location = new System.Drawing.Point(6, 10);
            this.ItemToItemDistanceLabel.Name = "ItemToItemDistanceLabel";
            this.ItemToItemDistanceLabel.Size = new System.Drawing.Size(180, 20);
            this.ItemToItemDistance.DecimalPlaces = 2;
            this.ItemToItemDistance.Location = new System.Drawing.Point(190, 8);
            this.ItemToItemDistance.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.ItemToItemDistance.Name = "ItemToItemDistance";
            this.ItemToItemDistance.Size = new System.Drawing.Size(100, 20);
            this.ItemToItemDistance.TabIndex = 0;
            this.ItemToSheetDistanceLabel.Location = new System.Drawing.Point(6, 36);
            this.ItemToSheetDistanceLabel.Name = "ItemToSheetDistanceLabel";
            this.ItemToSheetDistanceLabel.Size = new System.Drawing.Size(180, 20);
            this.ItemToSheetDistance.DecimalPlaces = 2;
            this.ItemToSheetDistance.Location = new System.Drawing.Point(190, 34);
            this.ItemToSheetDistance.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.ItemToSheetDistance.Name = "ItemToSheetDistance";
            this.ItemToSheetDistance.Size = new System.Drawing.Size(100, 20);
            this.ItemToSheetDistance.TabIndex = 1;
            this.SheetToSheetXLabel.Location = new System.Drawing.Point(6, 62);
            this.SheetToSheetXLabel.Name = "SheetToSheetXLabel";
            this.SheetToSheetXLabel.Size = new System.Drawing.Size(180, 20);
            this.SheetToSheetXLabel.Text = Localize.sDistance_Sheet_to_Sheet_X_;
            this.NestingTimeBySheet.DecimalPlaces = 2;
            this.NestingTimeBySheet.Location = new System.Drawing.Point(190, 60);
            this.NestingTimeBySheet.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.NestingTimeBySheet.Name = "NestingTimeBySheet";
            this.NestingTimeBySheet.Size = new System.Drawing.Size(100, 20);
            this.NestingTimeBySheet.TabIndex = 2;
            this.SheetToSheetYLabel.Location = new System.Drawing.Point(6, 88);
            this.SheetToSheetYLabel.Name = "SheetToSheetYLabel";
            this.SheetToSheetYLabel.Size = new System.Drawing.Size(180, 20);
            this.SheetToSheetYLabel.Text = Localize.sDistance_Sheet_to_Sheet_Y_;
            this.LimitOfVariants.DecimalPlaces = 2;
            this.LimitOfVariants.Location = new System.Drawing.Point(190, 86);
            this.LimitOfVariants.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.LimitOfVariants.Name = "LimitOfVariants";
            this.LimitOfVariants.Size = new System.Drawing.Size(100, 20);
            this.LimitOfVariants.TabIndex = 3;
            this.SheetPerRowLabel.Location = new System.Drawing.Point(6, 114);
            this.SheetPerRowLabel.Name = "SheetPerRowLabel";
            this.SheetPerRowLabel.Size = new System.Drawing.Size(180, 20);
            this.SheetPerRowLabel.Text = Localize.sSheet_Per_Row_;
            this.PolyLineTolerance.Location = new System.Drawing.Point(190, 112);
            this.PolyLineTolerance.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.PolyLineTolerance.Name = "PolyLineTolerance";
            this.PolyLineTolerance.Size = new System.Drawing.Size(100, 20);
            this.PolyLineTolerance.TabIndex = 4;
            this.NestingTimeLabel.Location = new System.Drawing.Point(6, 140);
            this.NestingTimeLabel.Name = "NestingTimeLabel";
            this.NestingTimeLabel.Size = new System.Drawing.Size(180, 20);
            this.NestingCriterionValue.Location = new System.Drawing.Point(190, 138);
            this.NestingCriterionValue.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
            this.NestingCriterionValue.Name = "NestingCriterionValue";
            this.NestingCriterionValue.Size = new System.Drawing.Size(100, 20);
            this.NestingCriterionValue.TabIndex = 5;
            this.LimitOfVariantsLabel.Location = new System.Drawing.Point(6, 166);
            this.LimitOfVariantsLabel.Name = "LimitOfVariantsLabel";
            this.LimitOfVariantsLabel.Size = new System.Drawing.Size(180, 20);
            this.PolyLineAngleTolerance.Location = new System.Drawing.Point(190, 164);
            this.PolyLineAngleTolerance.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.PolyLineAngleTolerance.Name = "PolyLineAngleTolerance";
            this.PolyLineAngleTolerance.Size = new System.Drawing.Size(100, 20);
            this.PolyLineAngleTolerance.TabIndex = 6;
            this.NestingCriterionLabel.Location = new System.Drawing.Point(6, 192);
            this.NestingCriterionLabel.Name = "NestingCriterionLabel";
            this.NestingCriterionLabel.Size = new System.Drawing.Size(180, 20);
            this.sheetCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sheetCombo.Location = new System.Drawing.Point(190, 190);
            this.sheetCombo.Name = "sheetCombo";
            this.sheetCombo.Size = new System.Drawing.Size(120, 20);
            this.sheetCombo.TabIndex = 7;
            this.AutomaticNesting.Location = new System.Drawing.Point(6, 216);
            this.AutomaticNesting.Name = "AutomaticNesting";
            this.AutomaticNesting.Size = new System.Drawing.Size(284, 22);
            this.AutomaticNesting.TabIndex = 8;
            this.UseRectangularShape.Location = new System.Drawing.Point(6, 240);
            this.UseRectangularShape.Name = "UseRectangularShape";
            this.UseRectangularShape.Size = new System.Drawing.Size(284, 22);
            this.UseRectangularShape.TabIndex = 9;
            this.includeHiddenCheck.Location = new System.Drawing.Point(6, 264);
            this.includeHiddenCheck.Name = "includeHiddenCheck";
            this.includeHiddenCheck.Size = new System.Drawing.Size(284, 22);
            this.includeHiddenCheck.TabIndex = 10;
            this.includeHiddenCheck.Text = Localize.sFill_Holes_;
            this.DeleteOriginal.Location = new System.Drawing.Point(6, 288);
            this.DeleteOriginal.Name = "DeleteOriginal";
            this.DeleteOriginal.Size = new System.Drawing.Size(284, 22);
            this.DeleteOriginal.TabIndex = 11;
            this.SaveSheetLeftovers.Location = new System.Drawing.Point(6, 312);
            this.SaveSheetLeftovers.Name = "SaveSheetLeftovers";
            this.SaveSheetLeftovers.Size = new System.Drawing.Size(284, 22);
            this.SaveSheetLeftovers.TabIndex = 12;
            this.OptimizePolylines.Location = new System.Drawing.Point(6, 336);
            this.OptimizePolylines.Name = "OptimizePolylines";
            this.OptimizePolylines.Size = new System.Drawing.Size(284, 22);
            this.OptimizePolylines.TabIndex = 13;
            this.OptimizePolylines.CheckedChanged += new System.EventHandler(this.UpdateDependentControlsEnabled);
            this.PolyLineToleranceLabel.Location = new System.Drawing.Point(6, 364);
            this.PolyLineToleranceLabel.Name = "PolyLineToleranceLabel";
            this.PolyLineToleranceLabel.Size = new System.Drawing.Size(180, 20);
            this.OptimizeTolerance.DecimalPlaces = 5;
            this.OptimizeTolerance.Enabled = false;
            this.OptimizeTolerance.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
            this.OptimizeTolerance.Location = new System.Drawing.Point(190, 362);
            this.OptimizeTolerance.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.OptimizeTolerance.Name = "OptimizeTolerance";
            this.OptimizeTolerance.Size = new System.Drawing.Size(100, 20);
            this.OptimizeTolerance.TabIndex = 14;
            this.PolyLineAngleToleranceLabel.Location = new System.Drawing.Point(6, 390);
            this.PolyLineAngleToleranceLabel.Name = "PolyLineAngleToleranceLabel";
            this.PolyLineAngleToleranceLabel.Size = new System.Drawing.Size(180, 20);
            this.OptimizeIterations.DecimalPlaces = 5;
            this.OptimizeIterations.Enabled = false;
            this.OptimizeIterations.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
            this.OptimizeIterations.Location = new System.Drawing.Point(190, 388);
            this.OptimizeIterations.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.OptimizeIterations.Name = "OptimizeIterations";
            this.OptimizeIterations.Size = new System.Drawing.Size(100, 20);
            this.OptimizeIterations.TabIndex = 15;
            this.SheetSpacingLabel.Location = new System.Drawing.Point(6, 416);
            this.SheetSpacingLabel.Name = "SheetSpacingLabel";
            this.SheetSpacingLabel.Size = new System.Drawing.Size(180, 20);
            this.SheetSpacingLabel.Text = Localize.sPolyLine_Distance_Tolerance_;
            this.SheetSpacing.DecimalPlaces = 5;
            this.SheetSpacing.Enabled = false;
            this.SheetSpacing.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
            this.SheetSpacing.Location = new System.Drawing.Point(190, 414);
            this.SheetSpacing.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.SheetSpacing.Name = "SheetSpacing";
            this.SheetSpacing.Size = new System.Drawing.Size(100, 20);
            this.SheetSpacing.TabIndex = 16;
            this.savePresetButton.Location = new System.Drawing.Point(6, 444);
            this.savePresetButton.Name = "savePresetButton";
            this.savePresetButton.Size = new System.Drawing.Size(284, 26);
            this.savePresetButton.TabIndex = 17;
            this.savePresetButton.Text = Localize.sSave_Preset;
            this.savePresetButton.Click += new System.EventHandler(this.OnExportPresetClick);
            this.parameterTabPanel.AutoScroll = true;
            this.parameterTabPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.ItemToItemDistanceLabel, this.ItemToItemDistance,
            this.ItemToSheetDistanceLabel, this.ItemToSheetDistance,
            this.SheetToSheetXLabel, this.NestingTimeBySheet,
            this.SheetToSheetYLabel, this.LimitOfVariants,
            this.SheetPerRowLabel, this.PolyLineTolerance,
            this.NestingTimeLabel, this.NestingCriterionValue,
            this.LimitOfVariantsLabel, this.PolyLineAngleTolerance,
            this.NestingCriterionLabel, this.sheetCombo,
            this.AutomaticNesting, this.UseRectangularShape, this.includeHiddenCheck,
            this.DeleteOriginal, this.SaveSheetLeftovers, this.OptimizePolylines,
            this.PolyLineToleranceLabel, this.OptimizeTolerance,
            this.PolyLineAngleToleranceLabel, this.OptimizeIterations,
            this.SheetSpacingLabel, this.SheetSpacing,
            this.savePresetButton});
            this.parameterTabPanel.Name = "parameterTabPanel";
            this.parameterTabPanel.TabItem = this.customTab;
            this.customTab.AttachedControl = this.parameterTabPanel;
            this.customTab.Name = "customTab";
            // 
            // mainTabs: presets first, custom parameters second (OnShowParametersTabClick)
            // 
            this.mainTabs.Controls.Add(this.gridTabPanel);
            this.mainTabs.Controls.Add(this.parameterTabPanel);
            this.mainTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTabs.Name = "mainTabs";
            this.mainTabs.TabIndex = 1;
            this.mainTabs.Tabs.Add(this.presetsTab);
            this.mainTabs.Tabs.Add(this.customTab);
            // 
            // sheetPanel
            // 
            this.sheetPanel.Controls.Add(this.mainTabs);
            this.sheetPanel.Controls.Add(this.detailTabs);
            this.sheetPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.sheetPanel.Name = "sheetPanel";
            this.sheetPanel.Size = new System.Drawing.Size(330, 500);
            this.sheetPanel.TabIndex = 0;
            // 
            // sheetTabs
            // 
            this.sheetLayout.ColumnCount = 2;
            this.sheetLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.sheetLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.sheetLayout.Controls.Add(this.SheetNameLabel, 0, 0);
            this.sheetLayout.Controls.Add(this.SheetSizeLabel, 1, 0);
            this.sheetLayout.Controls.Add(this.SheetAreaLabel, 0, 1);
            this.sheetLayout.Controls.Add(this.SheetCountLabel, 1, 1);
            this.sheetLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sheetLayout.Name = "sheetLayout";
            this.sheetLayout.RowCount = 2;
            this.SheetNameLabel.AutoSize = true;
            this.SheetNameLabel.Name = "SheetNameLabel";
            this.SheetSizeLabel.AutoSize = true;
            this.SheetSizeLabel.Name = "SheetSizeLabel";
            this.SheetAreaLabel.AutoSize = true;
            this.SheetAreaLabel.Name = "SheetAreaLabel";
            this.SheetCountLabel.AutoSize = true;
            this.SheetCountLabel.Name = "SheetCountLabel";
            this.sheetTabPanel.Controls.Add(this.sheetLayout);
            this.sheetTabPanel.Name = "sheetTabPanel";
            this.sheetTabPanel.TabItem = this.sheetTab;
            this.sheetTab.AttachedControl = this.sheetTabPanel;
            this.sheetTab.Name = "sheetTab";
            this.sheetTab.Text = Localize.sPanel_Size;
            this.sheetTabs.Controls.Add(this.sheetTabPanel);
            this.sheetTabs.Dock = System.Windows.Forms.DockStyle.Top;
            this.sheetTabs.Name = "sheetTabs";
            this.sheetTabs.Size = new System.Drawing.Size(570, 90);
            this.sheetTabs.TabIndex = 0;
            this.sheetTabs.Tabs.Add(this.sheetTab);
            // 
            // reportTabs: one row per nested sheet
            // 
            this.panelGrid.AllowUserToAddRows = false;
            this.panelGrid.AllowUserToDeleteRows = false;
            this.panelGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.panelGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.panelColumn,
            this.panelSizeColumn,
            this.panelAreaColumn,
            this.objectsNumColumn,
            this.objectAreaColumn,
            this.optimizationColumn});
            this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.ReadOnly = true;
            this.panelGrid.RowHeadersVisible = false;
            this.panelGrid.TabIndex = 0;
            this.panelColumn.Name = "panelColumn";
            this.panelSizeColumn.Name = "panelSizeColumn";
            this.panelAreaColumn.Name = "panelAreaColumn";
            this.objectsNumColumn.Name = "objectsNumColumn";
            this.objectAreaColumn.Name = "objectAreaColumn";
            this.optimizationColumn.Name = "optimizationColumn";
            this.reportTabPanel.Controls.Add(this.panelGrid);
            this.reportTabPanel.Name = "reportTabPanel";
            this.reportTabPanel.TabItem = this.overviewTab;
            this.overviewTab.AttachedControl = this.reportTabPanel;
            this.overviewTab.Name = "overviewTab";
            this.reportTabs.Controls.Add(this.reportTabPanel);
            this.reportTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportTabs.Name = "reportTabs";
            this.reportTabs.TabIndex = 1;
            this.reportTabs.Tabs.Add(this.overviewTab);
            // 
            // exportTabs: the report formats written on Finish
            // 
            this.ExportingFormatsLabel.AutoSize = true;
            this.ExportingFormatsLabel.Name = "ExportingFormatsLabel";
            this.report3dmCheck.AutoSize = true;
            this.report3dmCheck.Name = "report3dmCheck";
            this.report3dmCheck.Text = Localize.sCheck_to_generate_the_report_in_3DM_on_Finish;
            this.reportDxfCheck.AutoSize = true;
            this.reportDxfCheck.Name = "reportDxfCheck";
            this.reportDxfCheck.Text = Localize.sCheck_to_generate_the_report_in_DXF_on_Finish;
            this.reportSvgCheck.AutoSize = true;
            this.reportSvgCheck.Name = "reportSvgCheck";
            this.reportSvgCheck.Text = Localize.sCheck_to_generate_the_report_in_SVG_on_Finish;
            this.reportHpglCheck.AutoSize = true;
            this.reportHpglCheck.Name = "reportHpglCheck";
            this.reportHpglCheck.Text = Localize.sCheck_to_generate_the_report_in_HPGL_on_Finish;
            this.reportJpgCheck.AutoSize = true;
            this.reportJpgCheck.Name = "reportJpgCheck";
            this.reportJpgCheck.Text = Localize.sCheck_to_generate_the_report_in_JPG_on_Finish;
            this.reportDwgCheck.AutoSize = true;
            this.reportDwgCheck.Name = "reportDwgCheck";
            this.reportDwgCheck.Text = Localize.sCheck_to_generate_the_report_in_DWG_on_Finish;
            this.reportPdfCheck.AutoSize = true;
            this.reportPdfCheck.Name = "reportPdfCheck";
            this.reportPdfCheck.Text = Localize.sCheck_to_generate_the_report_in_PDF_on_Finish;
            this.undoRecordCheck.AutoSize = true;
            this.undoRecordCheck.Checked = true;
            this.undoRecordCheck.Name = "undoRecordCheck";
            this.exportLayout.AutoScroll = true;
            this.exportLayout.ColumnCount = 1;
            this.exportLayout.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.ExportingFormatsLabel,
            this.report3dmCheck,
            this.reportDxfCheck,
            this.reportSvgCheck,
            this.reportHpglCheck,
            this.reportJpgCheck,
            this.reportDwgCheck,
            this.reportPdfCheck,
            this.undoRecordCheck});
            this.exportLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.exportLayout.Name = "exportLayout";
            this.exportTabPanel.Controls.Add(this.exportLayout);
            this.exportTabPanel.Name = "exportTabPanel";
            this.exportTabPanel.TabItem = this.exportTab;
            this.exportTab.AttachedControl = this.exportTabPanel;
            this.exportTab.Name = "exportTab";
            this.exportTab.Text = Localize.sExportingFormats;
            this.exportTabs.Controls.Add(this.exportTabPanel);
            this.exportTabs.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.exportTabs.Name = "exportTabs";
            this.exportTabs.Size = new System.Drawing.Size(570, 220);
            this.exportTabs.TabIndex = 2;
            this.exportTabs.Tabs.Add(this.exportTab);
            // 
            // reportPanel
            // 
            this.reportPanel.Controls.Add(this.reportTabs);
            this.reportPanel.Controls.Add(this.sheetTabs);
            this.reportPanel.Controls.Add(this.exportTabs);
            this.reportPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportPanel.Name = "reportPanel";
            this.reportPanel.TabIndex = 1;
            // 
            // buttonPanel: Start (and Stop while running) and the run's progress
            // 
            this.runButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(220, 30);
            this.runButton.TabIndex = 0;
            this.runButton.Text = Localize.sStart;
            this.runButton.Click += new System.EventHandler(this.B_NestNow_ClickAsync);
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar.Name = "progressBar";
            this.progressBar.TextVisible = true;
            this.progressBar.Visible = false;
            this.buttonPanel.Controls.Add(this.progressBar);
            this.buttonPanel.Controls.Add(this.runButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Padding = new System.Windows.Forms.Padding(3);
            this.buttonPanel.Size = new System.Drawing.Size(900, 36);
            this.buttonPanel.TabIndex = 2;
            // 
            // resultsPage
            // 
            this.resultsPage.Controls.Add(this.reportPanel);
            this.resultsPage.Controls.Add(this.sheetPanel);
            this.resultsPage.Controls.Add(this.buttonPanel);
            this.resultsPage.Name = "resultsPage";
            // 
            // wizard
            // 
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.Name = "wizard";
            this.wizard.TabIndex = 0;
            this.wizard.WizardPages.Add(this.introPage);
            this.wizard.WizardPages.Add(this.resultsPage);
            this.wizard.FinishButtonClick += new System.ComponentModel.CancelEventHandler(this.HandleFinish);
            this.wizard.CancelButtonClick += new System.ComponentModel.CancelEventHandler(this.HandleClosing);
            this.wizard.HelpButtonClick += new System.ComponentModel.CancelEventHandler(this.HandleHelp);
            this.wizard.WizardPageChanged += new System.EventHandler<DevComponents.DotNetBar.WizardPageChangeEventArgs>(this.HandlePageChanged);
            // 
            // NestingDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(900, 620);
            this.Controls.Add(this.wizard);
            this.Controls.Add(this.bottomPanel);
            this.MinimizeBox = false;
            this.Name = "NestingDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Localize.sRhinoNest;
            this.Load += new System.EventHandler(this.ResetWizardState);
            this.Shown += new System.EventHandler(this.HandleShown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.HandleFormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.ItemToItemDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemToSheetDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NestingTimeBySheet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LimitOfVariants)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PolyLineTolerance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NestingCriterionValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PolyLineAngleTolerance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OptimizeTolerance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OptimizeIterations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SheetSpacing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
