using RNLocalization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using RhinoNest.UI.SelectGeometry;
using RhinoNestKernel.List;
using RhinoNestKernel.Remap;
using RhinoNestKernel.Slice3D;

namespace RhinoNest.Commands.Slice3D
{
    public partial class RhinoNestSlice3DControl
    {
        /// <summary>
        /// The stages still to run: a run starts at the lowest one reached since the last run
        /// (Ready slices, Changed remaps, Stale lists) and goes on to the end.
        /// </summary>
        private enum ProcessState
        {
            Ready,
            Changed,
            Stale,
            Completed
        }

        /// <summary>The panel's values for one run, read before the workers start.</summary>
        private class SliceJobOptions
        {
            public bool OneByOne;
            public Slice3DParameters SliceParameters;
            public bool DeleteOriginalSlices;
            public ListType ListType;
            public bool Remap;
            public double TextSize;
            public TextPosition TextPosition;
            public string Prefix;
            public MinimizeCriterion Criterion;
        }

        private delegate void SetControlsEnabledDelegate(bool enable);

        private delegate void StatusTextSetter(string text);

        private delegate void ProgressValueSetter(int value);

        /// <summary>
        /// The selector on top, the Slice, Remap and List groups one below the other (a label and
        /// its input on each row), and the progress bar and the panel's buttons at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            geometrySelector = new SelectGeometry { Dock = DockStyle.Top, Height = 40, Name = "geometrySelector", QuantityToSelect = 1u };
            distanceLabel = new Label();
            distanceInput = Number(2, 0.01m, 100000m, 2.5m);
            startLabel = new Label { Text = "Divisions:" };
            divisionsInput = Number(0, 1m, 100m, 20m);
            textSizeLabel = new Label { Text = Localize.sThickness };
            spacingInput = Number(2, 0m, 100000m, 0m);
            positionLabel = new Label { Text = "Direction X, Y, Z:" };
            directionXInput = Number(2, -1000m, 1000m, 0m);
            directionYInput = Number(2, -1000m, 1000m, 0m);
            directionZInput = Number(2, -1000m, 1000m, 1m);
            createSolidLabel = new Label();
            createSolidSwitch = new SwitchButton { Value = true };
            autoLabel = new Label { Text = "Close open curves:" };
            autoSwitch = new SwitchButton { Value = true };
            organizeLayersLabel = new Label();
            mirrorSwitch = new SwitchButton();
            remapSlicesLabel = new Label();
            halfProgressSwitch = new SwitchButton();
            remapModeLabel = new LabelX { Text = Localize.sMinimize_By, Enabled = false };
            numberingItem = new ComboItem { Text = Localize.sNone };
            letterItem = new ComboItem { Text = "X" };
            alphaItem = new ComboItem { Text = "Y" };
            listTypeCombo = new ComboBoxEx { DropDownStyle = ComboBoxStyle.DropDownList, Enabled = false };
            listTypeCombo.Items.AddRange(new object[] { numberingItem, letterItem, alphaItem });
            deleteOriginalLabel = new Label { Enabled = false };
            deleteOriginalSwitch = new SwitchButton { Enabled = false };
            sliceButton = new ButtonX { Text = Localize.sNone };
            cancelButton2 = new ButtonX { Text = Localize.sText_Curves };
            exportButton = new ButtonX { Text = "Text" };
            listDotsButton = new ButtonX { Text = Localize.sText_Dot, Checked = true };
            prefixLabel = new LabelX { Text = Localize.sPrefix };
            prefixBox = new TextBoxX();
            statusLabel = new LabelX();
            textSizeInput = Number(2, 0.01m, 100000m, 3m);
            listOneByOneLabel = new LabelX();
            oneByOneSwitch = new SwitchButton();
            reverseLabel = new LabelX { Text = Localize.sFit_text_on_curve };
            reverseSwitch = new SwitchButton();
            progressBar = new ProgressBarX { Dock = DockStyle.Bottom, Height = 20, TextVisible = true };
            runButton = new ButtonX { Text = Localize.sStart, Width = 60 };
            closeButton = new ButtonX { Text = Localize.sOk, Width = 60 };
            cancelButton = new ButtonX { Text = Localize.sCancel, Width = 60 };
            applyButton = new ButtonX { Text = "?", Width = 30 };
            styleManager = new StyleManager(components);

            layoutSlicing = Rows(
                new Control[] { distanceLabel, distanceInput },
                new Control[] { startLabel, divisionsInput },
                new Control[] { textSizeLabel, spacingInput },
                new Control[] { positionLabel, Cells(directionXInput, directionYInput, directionZInput) },
                new Control[] { createSolidLabel, createSolidSwitch },
                new Control[] { autoLabel, autoSwitch },
                new Control[] { organizeLayersLabel, mirrorSwitch });
            sliceGroup = Group(layoutSlicing);
            layoutRemap = Rows(
                new Control[] { remapSlicesLabel, halfProgressSwitch },
                new Control[] { remapModeLabel, listTypeCombo },
                new Control[] { deleteOriginalLabel, deleteOriginalSwitch });
            distancePanel = Group(layoutRemap);
            layoutButtons = Cells(sliceButton, cancelButton2, exportButton, listDotsButton);
            layoutList = Rows(
                new Control[] { layoutButtons },
                new Control[] { prefixLabel, prefixBox },
                new Control[] { statusLabel, textSizeInput },
                new Control[] { listOneByOneLabel, oneByOneSwitch },
                new Control[] { reverseLabel, reverseSwitch });
            buttonPanel = Group(layoutList);
            contentPanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            contentPanel.Controls.Add(buttonPanel);
            contentPanel.Controls.Add(distancePanel);
            contentPanel.Controls.Add(sliceGroup);
            layoutRoot = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = 34, ColumnCount = 4 };
            layoutRoot.Controls.AddRange(new Control[] { runButton, closeButton, cancelButton, applyButton });

            geometrySelector.SelectedGeometry += OnGeometrySelectionChanged;
            geometrySelector.StartSelecting += OnUnlockSelectionClicked;
            geometrySelector.FinishSelecting += OnLockSelectionClicked;
            distanceInput.ValueChanged += OnParametersChanged;
            divisionsInput.ValueChanged += OnParametersChanged;
            spacingInput.ValueChanged += OnParametersChanged;
            autoSwitch.ValueChanged += OnParametersChanged;
            directionXInput.ValueChanged += OnDirectionChanged;
            directionYInput.ValueChanged += OnDirectionChanged;
            directionZInput.ValueChanged += OnDirectionChanged;
            createSolidSwitch.ValueChanged += OnCreateSolidChanged;
            mirrorSwitch.ValueChanged += OnRedrawRequested;
            deleteOriginalSwitch.ValueChanged += OnRedrawRequested;
            halfProgressSwitch.ValueChanged += OnRemapSwitchChanged;
            listTypeCombo.SelectedIndexChanged += OnPreviewClicked;
            sliceButton.Click += OnModeCheckedChanged;
            cancelButton2.Click += OnModeCheckedChanged;
            exportButton.Click += OnModeCheckedChanged;
            listDotsButton.Click += OnModeCheckedChanged;
            prefixBox.TextChanged += OnSliceOptionChanged;
            textSizeInput.ValueChanged += OnSliceOptionChanged;
            reverseSwitch.ValueChanged += OnSliceOptionChanged;
            oneByOneSwitch.ValueChanged += OnRefreshRequested;
            listOneByOneLabel.Click += OnOutputNamesReset;
            progressBar.Click += OnProgressBarClicked;
            runButton.Click += OnApplyClicked;
            closeButton.Click += OnOkClicked;
            cancelButton.Click += OnCancelClicked;
            applyButton.Click += OnHelpClicked;

            Controls.Add(contentPanel);
            Controls.Add(progressBar);
            Controls.Add(layoutRoot);
            Controls.Add(geometrySelector);
            Controls.SetChildIndex(panelTopic, 0);
            Controls.SetChildIndex(geometrySelector, 0);
            Controls.SetChildIndex(layoutRoot, 0);
            Controls.SetChildIndex(progressBar, 0);
            Controls.SetChildIndex(contentPanel, 0);
            Name = "RhinoNestSlice3DControl";
            Size = new Size(360, 720);
            Load += OnControlLoaded;
        }

        private static NumericUpDown Number(int decimals, decimal minimum, decimal maximum, decimal value)
        {
            return new NumericUpDown { DecimalPlaces = decimals, Minimum = minimum, Maximum = maximum, Value = value, Dock = DockStyle.Fill };
        }

        /// <summary>A row of equal cells.</summary>
        private static TableLayoutPanel Cells(params Control[] controls)
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = controls.Length, Height = 28, Margin = Padding.Empty };
            foreach (var control in controls)
            {
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / controls.Length));
                control.Dock = DockStyle.Fill;
                table.Controls.Add(control);
            }
            return table;
        }

        /// <summary>Rows of a label and its input (or one control across both columns).</summary>
        private static TableLayoutPanel Rows(params Control[][] rows)
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = rows.Length };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            for (var i = 0; i < rows.Length; i++)
            {
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
                foreach (var control in rows[i])
                    control.Dock = DockStyle.Fill;
                if (rows[i][0] is Label label)
                    label.TextAlign = ContentAlignment.MiddleRight;
                table.Controls.Add(rows[i][0], 0, i);
                if (rows[i].Length > 1)
                    table.Controls.Add(rows[i][1], 1, i);
                else
                    table.SetColumnSpan(rows[i][0], 2);
            }
            return table;
        }

        private static GroupPanel Group(TableLayoutPanel rows)
        {
            var group = new GroupPanel { Dock = DockStyle.Top, Height = rows.RowCount * 28 + 28, Padding = new Padding(4, 20, 4, 4) };
            group.Controls.Add(rows);
            return group;
        }
    }
}
