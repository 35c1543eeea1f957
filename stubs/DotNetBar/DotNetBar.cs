// Stand-in for the DevComponents DotNetBar control suite, which is not served: each control is a
// subclass of the nearest Windows Forms control, and only the members the project calls are here,
// doing what their names say. Styling members are kept as plain values; nothing is themed.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eBallonStyle { Office2007Alert }
    public enum eBorderType { SingleLine }
    public enum eButtonColor { Flat, BlueWithBackground, Magenta, Office2007WithBackground, OrangeWithBackground }
    public enum eColorSchemePart { ItemText, PanelBackground, PanelBackground2, PanelBorder, PanelText }
    public enum eCornerType { Square, Rounded }
    public enum eDotNetBarStyle { Office2007, Office2010, StyleManagerControlled, Windows7 }
    public enum eHotTrackingStyle { Color }
    public enum eProgressItemType { Standard, Marquee }
    public enum eSliderLabelPosition { Top }
    public enum eStyle { Office2010Silver }
    public enum eStyleBorderType { Solid }
    public enum eStyleTextAlignment { Near, Center }
    public enum eTooltipColor { Apple, Red }
    public enum eWizardButtonState { Auto, True, False }

    /// <summary>The look of a control's background; kept as values, nothing is drawn from it.</summary>
    public class ElementStyle : Component
    {
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public int BackColorGradientAngle { get; set; }
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public int BorderBottomWidth { get; set; }
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public int BorderLeftWidth { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public int BorderRightWidth { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public int BorderTopWidth { get; set; }
        public string Class { get; set; }
        public int CornerDiameter { get; set; }
        public eCornerType CornerType { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eColorSchemePart TextColorSchemePart { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; }
    }

    public class ColorEx
    {
        public Color Color { get; set; }
        public eColorSchemePart ColorSchemePart { get; set; }
    }

    public class ItemStyle
    {
        public StringAlignment Alignment { get; set; }
        public ColorEx BackColor1 { get; } = new ColorEx();
        public ColorEx BackColor2 { get; } = new ColorEx();
        public eBorderType Border { get; set; }
        public ColorEx BorderColor { get; } = new ColorEx();
        public ColorEx ForeColor { get; } = new ColorEx();
        public int GradientAngle { get; set; }
    }

    public class BaseItem : Component
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public virtual string Text { get; set; }
        public override string ToString() => Text;
    }

    public class PopupItem : BaseItem { }
    public class ButtonItem : PopupItem { }
    public class ImageItem : BaseItem { }

    /// <summary>An entry of a combo box; the box shows its Text.</summary>
    public class ComboBoxItem : ImageItem
    {
        public ComboBoxItem(string name, string text)
        {
            Name = name;
            Text = text;
        }
    }

    /// <summary>The tab of a SuperTabControl; its text is the header of the attached panel.</summary>
    public class SuperTabItem : BaseItem
    {
        public SuperTabControlPanel AttachedControl { get; set; }

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                if (AttachedControl != null) AttachedControl.Text = value;
            }
        }
    }

    /// <summary>A push button that can also stay pressed (Checked).</summary>
    public class ButtonX : Button
    {
        private bool _checked;

        public bool Checked
        {
            get => _checked;
            set
            {
                _checked = value;
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
            }
        }

        public eButtonColor ColorTable { get; set; }
        public eHotTrackingStyle HotTrackingStyle { get; set; }
        public Size ImageFixedSize { get; set; }
        public bool FocusCuesEnabled { get; set; }
        public eDotNetBarStyle Style { get; set; }
    }

    /// <summary>A button that picks a color with the color dialog.</summary>
    public class ColorPickerButton : ButtonX
    {
        private Color _selectedColor;

        public event EventHandler SelectedColorChanged;

        public Color SelectedColor
        {
            get => _selectedColor;
            set
            {
                _selectedColor = value;
                BackColor = value;
                SelectedColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public Rectangle SelectedColorImageRectangle { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var dialog = new ColorDialog { Color = SelectedColor })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SelectedColor = dialog.Color;
        }
    }

    public class LabelX : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        public int PaddingRight
        {
            get => Padding.Right;
            set => Padding = new Padding(Padding.Left, Padding.Top, value, Padding.Bottom);
        }

        public StringAlignment TextAlignment { get; set; }

        public bool WordWrap
        {
            get => !AutoSize;
            set => AutoSize = !value;
        }
    }

    public class PanelControl : Panel
    {
        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color DisabledBackColor { get; set; }
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();
    }

    /// <summary>A panel that shows its Text centred, as a title bar.</summary>
    public class PanelEx : Panel
    {
        public ItemStyle Style { get; } = new ItemStyle();

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>Tabs: each SuperTabControlPanel is a page.</summary>
    public class SuperTabControl : TabControl
    {
        public new SuperTabItem SelectedTab
        {
            get
            {
                foreach (var item in Tabs)
                    if (((SuperTabItem)item).AttachedControl == base.SelectedTab) return (SuperTabItem)item;
                return null;
            }
            set => base.SelectedTab = value?.AttachedControl;
        }

        public int SelectedTabIndex
        {
            get => SelectedIndex;
            set => SelectedIndex = value;
        }

        public ArrayList Tabs { get; } = new ArrayList();
    }

    public class SuperTabControlPanel : TabPage
    {
        public SuperTabItem TabItem { get; set; }
    }

    public class StyleManager : Component
    {
        public StyleManager(IContainer container)
        {
            container?.Add(this);
        }

        public eStyle ManagerStyle { get; set; }
        public Metro.ColorTables.MetroColorGeneratorParameters MetroColorParameters { get; set; }
    }

    public class SuperTooltipInfo
    {
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText;
            BodyText = bodyText;
        }

        public string HeaderText { get; set; }
        public string BodyText { get; set; }
        public Size CustomSize { get; set; }
    }

    /// <summary>Rich tool tips shown through a plain ToolTip.</summary>
    public class SuperTooltip : Component
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private readonly Hashtable _infos = new Hashtable();
        private IWin32Window _shownOn;

        public void SetSuperTooltip(Component component, SuperTooltipInfo info)
        {
            _infos[component] = info;
            if (component is Control control)
                _toolTip.SetToolTip(control, info == null ? null : info.HeaderText + "\n" + info.BodyText);
        }

        public void ShowTooltip(object component, Point screenLocation)
        {
            var info = _infos[component] as SuperTooltipInfo;
            if (!(component is Control control) || info == null) return;
            _shownOn = control;
            var at = control.PointToClient(screenLocation);
            _toolTip.Show(info.HeaderText + "\n" + info.BodyText, control, at);
        }

        public void HideTooltip()
        {
            if (_shownOn != null) _toolTip.Hide(_shownOn);
            _shownOn = null;
        }
    }

    /// <summary>A pop-up window (alerts).</summary>
    public class Balloon : Form
    {
        public Balloon()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
        }

        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public eBallonStyle Style { get; set; }

        public event EventHandler CloseButtonClick;

        /// <summary>Shows the pop-up; with <paramref name="focus"/> false it does not take the focus.</summary>
        public void Show(bool focus)
        {
            Show();
            if (focus) Activate();
        }
    }

    public class ContextMenuStrip : System.Windows.Forms.ContextMenuStrip { }

    /// <summary>A wizard page; a change of its button states shows at once while it is the selected page.</summary>
    public class WizardPage : PanelControl
    {
        private eWizardButtonState _back, _finish, _next;
        internal Wizard Owner;

        public eWizardButtonState BackButtonEnabled { get => _back; set { _back = value; UpdateOwnerButtons(); } }
        public eWizardButtonState FinishButtonEnabled { get => _finish; set { _finish = value; UpdateOwnerButtons(); } }
        public eWizardButtonState NextButtonVisible { get => _next; set { _next = value; UpdateOwnerButtons(); } }

        private void UpdateOwnerButtons()
        {
            if (Owner != null && Owner.SelectedPage == this) Owner.UpdateButtons();
        }
    }

    public class WizardPageChangeEventArgs : EventArgs { }

    public class WizardPageCollection : CollectionBase
    {
        private readonly Wizard _owner;

        internal WizardPageCollection(Wizard owner)
        {
            _owner = owner;
        }

        public WizardPage this[int index] => (WizardPage)List[index];

        public void Add(WizardPage page) => List.Add(page);

        protected override void OnInsertComplete(int index, object value) => _owner.PageAdded((WizardPage)value);
    }

    /// <summary>
    /// Pages shown one at a time above a row of Back, Next, Finish and Cancel buttons. Back and Next
    /// move between the pages; Finish and Cancel raise their events.
    /// </summary>
    public class Wizard : Control
    {
        private readonly Panel _pageArea = new Panel { Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button _helpButton = new Button { Text = "Help" };
        private int _selectedPageIndex = -1;

        public Wizard()
        {
            WizardPages = new WizardPageCollection(this);
            CancelButtonControl = new ButtonX { Text = "Cancel" };
            FinishButtonControl = new ButtonX { Text = "Finish" };
            NextButtonControl = new ButtonX { Text = "Next >" };
            BackButtonControl = new ButtonX { Text = "< Back" };
            _buttons.Controls.AddRange(new Control[] { CancelButtonControl, FinishButtonControl, NextButtonControl, BackButtonControl, _helpButton });
            Controls.Add(_pageArea);
            Controls.Add(_buttons);
            BackButtonControl.Click += (s, e) => { if (SelectedPageIndex > 0) SelectedPageIndex--; };
            NextButtonControl.Click += (s, e) => { if (SelectedPageIndex < WizardPages.Count - 1) SelectedPageIndex++; };
            FinishButtonControl.Click += (s, e) => FinishButtonClick?.Invoke(this, new CancelEventArgs());
            CancelButtonControl.Click += (s, e) => CancelButtonClick?.Invoke(this, new CancelEventArgs());
            _helpButton.Click += (s, e) => HelpButtonClick?.Invoke(this, new CancelEventArgs());
        }

        public event CancelEventHandler FinishButtonClick;
        public event CancelEventHandler CancelButtonClick;
        public event CancelEventHandler HelpButtonClick;
        public event EventHandler<WizardPageChangeEventArgs> WizardPageChanged;

        public ButtonX BackButtonControl { get; }
        public ButtonX NextButtonControl { get; }
        public ButtonX FinishButtonControl { get; }
        public ButtonX CancelButtonControl { get; }
        public WizardPageCollection WizardPages { get; }

        public string BackButtonText { get => BackButtonControl.Text; set => BackButtonControl.Text = value; }
        public string NextButtonText { get => NextButtonControl.Text; set => NextButtonControl.Text = value; }
        public string FinishButtonText { get => FinishButtonControl.Text; set => FinishButtonControl.Text = value; }
        public string CancelButtonText { get => CancelButtonControl.Text; set => CancelButtonControl.Text = value; }
        public string HelpButtonText { get => _helpButton.Text; set => _helpButton.Text = value; }

        public WizardPage SelectedPage => _selectedPageIndex < 0 ? null : WizardPages[_selectedPageIndex];

        public int SelectedPageIndex
        {
            get => _selectedPageIndex;
            set
            {
                _selectedPageIndex = value;
                for (var i = 0; i < WizardPages.Count; i++)
                    WizardPages[i].Visible = i == value;
                UpdateButtons();
                WizardPageChanged?.Invoke(this, new WizardPageChangeEventArgs());
            }
        }

        internal void PageAdded(WizardPage page)
        {
            page.Owner = this;
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            _pageArea.Controls.Add(page);
            if (_selectedPageIndex < 0) SelectedPageIndex = 0;
        }

        /// <summary>Shows the buttons as the selected page's states say (Auto: by its position).</summary>
        public void UpdateButtons()
        {
            var page = SelectedPage;
            if (page == null) return;
            var last = _selectedPageIndex == WizardPages.Count - 1;
            BackButtonControl.Enabled = page.BackButtonEnabled == eWizardButtonState.Auto ? _selectedPageIndex > 0 : page.BackButtonEnabled == eWizardButtonState.True;
            NextButtonControl.Visible = page.NextButtonVisible != eWizardButtonState.False;
            NextButtonControl.Enabled = !last;
            FinishButtonControl.Enabled = page.FinishButtonEnabled == eWizardButtonState.Auto ? last : page.FinishButtonEnabled == eWizardButtonState.True;
        }
    }
}

namespace DevComponents.DotNetBar.Metro.ColorTables
{
    public struct MetroColorGeneratorParameters
    {
        public MetroColorGeneratorParameters(Color canvasColor, Color baseColor)
        {
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }

        // Draws each item's text (the designers set DrawMode.OwnerDrawFixed).
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    public class DataGridViewLabelXColumn : DataGridViewTextBoxColumn { }

    public class DataGridViewX : DataGridView { }

    public class GroupPanel : PanelControl { }

    public class ListViewEx : ListView { }

    public class ProgressBarX : ProgressBar
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        public eProgressItemType ProgressType
        {
            get => Style == ProgressBarStyle.Marquee ? eProgressItemType.Marquee : eProgressItemType.Standard;
            set => Style = value == eProgressItemType.Marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
        }

        public bool TextVisible { get; set; }
    }

    public class Slider : TrackBar
    {
        // DotNetBar's slider runs 0..100 unless told otherwise.
        public Slider()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Maximum = 100;
        }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eSliderLabelPosition LabelPosition { get; set; }
        public eDotNetBarStyle Style { get; set; }
    }

    /// <summary>An on/off switch: a check box whose Value is its checked state.</summary>
    public class SwitchButton : CheckBox
    {
        public SwitchButton()
        {
            Appearance = Appearance.Button;
            CheckedChanged += (s, e) => ValueChanged?.Invoke(this, e);
        }

        public event EventHandler ValueChanged;

        public bool Value
        {
            get => Checked;
            set => Checked = value;
        }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public bool FocusCuesEnabled { get; set; }
        public eDotNetBarStyle Style { get; set; }
    }

    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();
        public bool PreventEnterBeep { get; set; }
    }
}

namespace DevComponents.Editors
{
    /// <summary>An entry of a ComboBoxEx; the box shows its Text.</summary>
    public class ComboItem : System.ComponentModel.Component
    {
        public string Text { get; set; }
        public override string ToString() => Text;
    }

    /// <summary>A whole-number input box.</summary>
    public class IntegerInput : NumericUpDown
    {
        public int MaxValue
        {
            get => (int)Maximum;
            set => Maximum = value;
        }

        public int MinValue
        {
            get => (int)Minimum;
            set => Minimum = value;
        }

        public new int Value
        {
            get => (int)base.Value;
            set => base.Value = Math.Max(Minimum, Math.Min(Maximum, value));
        }

        /// <summary>The value, or null (shown blank) when there is none.</summary>
        public object ValueObject
        {
            get => string.IsNullOrEmpty(Text) ? null : (object)Value;
            set
            {
                if (value == null || value as string == string.Empty)
                    Text = string.Empty;
                else
                    Value = Convert.ToInt32(value);
            }
        }
    }
}
