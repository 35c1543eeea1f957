using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using RhinoNest.UI.Panels;
using RhinoNest.UI.SelectGeometry;
using RhinoNestKernel.List;
using RNLocalization;

namespace RhinoNest.Commands.List
{
    /// <summary>
    /// The List command's panel: numbers the selected parts in order and labels each one (text
    /// dots, texts or text curves, after an optional prefix) through the kernel's RhinoNestList.
    /// Preview shows the labels; OK adds them to the document as one undo step.
    /// </summary>
    public class RhinoNestListControl : PanelUserControl
    {
        private readonly RhinoNestList list;

        private SelectGeometry selectGeometry;
        private ComboBoxEx typeComboBox;
        private ComboBoxEx positionComboBox;
        private TextBoxX prefixTextBox;
        private NumericUpDown textSizeUpDown;
        private SwitchButton fitSwitch;
        private ButtonX previewButton;
        private ButtonX okButton;
        private ButtonX cancelButton;

        public RhinoNestListControl()
        {
            InitializeComponent();
            SetTopic(Localize.sList);
            list = new RhinoNestList();
        }

        public override void KillControl(bool addToDoc = true)
        {
            if (addToDoc && list.OutPut != null)
            {
                var undo = RhinoDoc.ActiveDoc.BeginUndoRecord(Localize.sList);
                foreach (var geometry in list.OutPut.Where(g => g != null).SelectMany(g => g))
                {
                    if (geometry is TextEntity text)
                        RhinoDoc.ActiveDoc.Objects.AddText(text);
                    else
                        RhinoDoc.ActiveDoc.Objects.Add(geometry);
                }
                RhinoDoc.ActiveDoc.EndUndoRecord(undo);
            }
            DisplayPipeline.DrawOverlay -= OnDrawOverlay;
            RhinoDoc.ActiveDoc.Views.Redraw();
            base.KillControl(addToDoc);
        }

        /// <summary>Labels the selected parts with the panel's values.</summary>
        private void ComputeLabels()
        {
            ButtonBlinker.StopBlinking(previewButton);
            list.InputGeometry = selectGeometry.ObjectsID
                .Select(id => RhinoDoc.ActiveDoc.Objects.Find(id)?.Geometry)
                .Where(g => g != null).ToList();
            list.ListType = (ListType)(typeComboBox.SelectedIndex + 1);
            list.TextPosition = (TextPosition)positionComboBox.SelectedIndex;
            list.TextSize = (double)textSizeUpDown.Value;
            list.Prefix = prefixTextBox.Text;
            list.Compute(Vector3d.ZAxis, false, fitSwitch.Value);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void OnDrawOverlay(object sender, DrawEventArgs e)
        {
            if (list.OutPut == null)
                return;
            foreach (var labels in list.OutPut.Where(g => g != null))
                GeometryPreview.DrawGeometry(labels, e);
        }

        private void OnParameterChanged(object sender, EventArgs e)
        {
            ButtonBlinker.StartBlinking(previewButton);
        }

        private void OnLoad(object sender, EventArgs e)
        {
            DisplayPipeline.DrawOverlay += OnDrawOverlay;
            selectGeometry.LoadRhinoPreSelectedGeometry(null, true);
        }

        private void InitializeComponent()
        {
            selectGeometry = new SelectGeometry { Dock = DockStyle.Top, Height = 40, GeometryType = GeometryType.Any };
            typeComboBox = new ComboBoxEx { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            typeComboBox.Items.AddRange(new object[] { Localize.sText_Dot, Localize.sText_Type, Localize.sText_Curves });
            typeComboBox.SelectedIndex = 0;
            positionComboBox = new ComboBoxEx { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            positionComboBox.Items.AddRange(new object[] { "Top", "Middle", "Bottom" });
            positionComboBox.SelectedIndex = 1;
            prefixTextBox = new TextBoxX { Dock = DockStyle.Fill };
            textSizeUpDown = new NumericUpDown { DecimalPlaces = 2, Minimum = 0.01m, Maximum = 100000m, Value = 3m, Dock = DockStyle.Fill };
            fitSwitch = new SwitchButton { Dock = DockStyle.Fill };
            previewButton = new ButtonX { Text = Localize.sPreview, Width = 80, Dock = DockStyle.Left };
            okButton = new ButtonX { Text = Localize.sOk, Width = 60, Dock = DockStyle.Left };
            cancelButton = new ButtonX { Text = Localize.sCancel, Width = 60, Dock = DockStyle.Left };

            var rows = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, Height = 5 * 28 + 8 };
            rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            AddRow(rows, Localize.sText_Type, typeComboBox);
            AddRow(rows, "Position:", positionComboBox);
            AddRow(rows, Localize.sPrefix, prefixTextBox);
            AddRow(rows, Localize.sText_Size, textSizeUpDown);
            AddRow(rows, Localize.sFit_text_on_curve, fitSwitch);
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 34, Padding = new Padding(4) };
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton, previewButton });

            selectGeometry.SelectedGeometry += (s, e) => ComputeLabels();
            typeComboBox.SelectedIndexChanged += OnParameterChanged;
            positionComboBox.SelectedIndexChanged += OnParameterChanged;
            prefixTextBox.TextChanged += OnParameterChanged;
            textSizeUpDown.ValueChanged += OnParameterChanged;
            fitSwitch.ValueChanged += OnParameterChanged;
            previewButton.Click += (s, e) => ComputeLabels();
            okButton.Click += (s, e) => KillControl(true);
            cancelButton.Click += (s, e) => KillControl(false);

            Controls.Add(buttons);
            Controls.Add(rows);
            Controls.Add(selectGeometry);
            Controls.SetChildIndex(panelTopic, 0);
            Controls.SetChildIndex(selectGeometry, 0);
            Controls.SetChildIndex(rows, 0);
            Controls.SetChildIndex(buttons, 0);
            Name = "RhinoNestListControl";
            Size = new Size(360, 320);
            Load += OnLoad;
        }

        private static void AddRow(TableLayoutPanel rows, string text, Control input)
        {
            rows.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
            rows.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight });
            rows.Controls.Add(input);
        }
    }
}
