using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using Extension_Library;
using Extension = Extension_Library.Controls;
using Rhino;
using Rhino.UI;
using RhinoNest.Commands;
using RhinoNestKernel.Kernel.Sheet;

namespace RhinoNest.UI
{
    /// <summary>
    /// Dialog form for creating new sheets
    /// </summary>
    public partial class SheetSelector : Form
    {
        //Private
        private bool _valueChanged;

        //Public
        public bool ButtonOkClicked;
        public double LengthX;
        public double LengthY;
        public bool SetValues;

        public SheetSelector():this(null)
        {
           
        }

        public SheetSelector(RhinoNestSheet sheet)
        {
            InitializeComponent();
            // Sheet has not been assigned yet, so red always starts selected; Load copies it into
            // a sheet whose colour is empty.
            btnColorRed.Selected(Sheet == null);

            // With no sheet given, it is built from the designer defaults of 500 x 500 with no
            // unit system.
            Sheet = sheet ?? new RhinoNestSheet((double) numSizeX.Value, (double) numSizeY.Value, UnitSystem.None);
        }

        /// <summary>
        /// Color has been changed by pressing color sample panel
        /// </summary>
        public bool ColorSheetChangedByPanel { get; set; }

        /// <summary>
        /// New Sheet to add (save)
        /// </summary>
        public RhinoNestSheet Sheet { get; set; }

        /// <summary>
        /// If true no need to move it to document
        /// </summary>
        public bool SheetFromDocument { get; set; }

        #region EVENT HANDLING

        /// <summary>
        /// Method in case de ButtonOk is clicked to create the picture sheet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSheetCreate_Click(object sender, EventArgs e)
        {
           
            // Only this path sets ButtonOkClicked. Taking the sheet from the current drawing
            // returns OK without it.
            SheetFromDocument = false; //Sheet will be created by script - saved in library - and moved to view
            ButtonOkClicked = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Method in case de ButtonOk is clicked to use current selection 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSheetFromCurrent_Click(object sender, EventArgs e)
        {
            
            SheetFromDocument = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// No sheet selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoveSheet_Click(object sender, EventArgs e)
        {
            // Removing returns Cancel with Sheet null.
            Sheet = null;
            SheetFromDocument = false;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Reset view and value 
        /// </summary>
        private void ResetView()
        {
            // Setting the controls below raises their change events. Without this flag,
            // ThicknessDoubleValue would replace Sheet partway through, and the thickness,
            // comments and colour read afterwards would come from the new sheet.
            _valueChanged = true;
            // A positive LengthX typed earlier wins over the sheet's own length. Zero or a
            // negative value falls back to Sheet.LenX().
            numSizeX.Value = Convert.ToDecimal(LengthX > 0d ? LengthX : Sheet.LenX());
            numSizeY.Value = Convert.ToDecimal(LengthY > 0d ? LengthY : Sheet.LenY());
            numThickness.Value = Convert.ToDecimal(Sheet.PanelThickness);
            txtSheetComments.Text = Sheet.Comments;
            foreach (var control in panelColor.Controls)
            {
                var panel = control as ButtonX;
                if (panel == null) continue;
                // Only RGB is compared, so alpha is ignored. The first matching button is
                // selected.
                if (panel.BackColor.R == Sheet.Color.R && panel.BackColor.G == Sheet.Color.G && panel.BackColor.B == Sheet.Color.B) //Colors are completely similar
                {
                    panel.Selected(true);
                    break;
                }
            } 
            _valueChanged = false;
        }
        
        /// <summary>
        /// Load the form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SheetSelector_Load(object sender, EventArgs e)
        {
            // This must run before the colour fallback below, because an empty colour matches no
            // button and leaves the constructor's selection in place.
            ResetView(); 

            if (Sheet != null)
            {
                //If sheet is not null and color is not set by panel color
                if (Sheet.Color == Color.Empty)//Color are empty set the value by selected panel color
                {
                    // There is no break, so if several buttons are selected, the last one in
                    // control order sets the colour.
                    foreach (var control in panelColor.Controls)
                    {
                        var panel = control as ButtonX;
                        if (panel != null)
                        {
                            if (panel.IsSelected())
                            {
                                Sheet.Color = panel.BackColor;
                            }
                        }
                    }
                }
            }

            //Focus on first box
            var focusWorker = new BackgroundWorker();
            // Load runs before the form is shown, so focus is set after a 100 ms delay. The
            // completion handler is where the focus is set.
            focusWorker.DoWork += (o, args) => System.Threading.Thread.Sleep(100);
            focusWorker.RunWorkerCompleted += (sender1, e1) => Extension.SetFocusThreadSafe(numSizeX); 
            focusWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Mouse hover over. Change the icon.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonX_MouseEnter(object sender, EventArgs e)
        {
            var b = sender as ButtonX;
            if (b == null) return;
            b.Image = ImageResources.hoverImage;
        }

        /// <summary>
        ///  Mouse no longer over. Change the icon.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonX_MouseLeave(object sender, EventArgs e)
        {
            var b = sender as ButtonX;
            if (b == null) return;

            b.Selected(b.IsSelected()); 
        }

        private void ButtonX_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Recreate the sheet from the size and thickness values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThicknessDoubleValue(object sender, EventArgs e)
        {
            if (_valueChanged) return;
            LengthX = (double) numSizeX.Value;
            LengthY = (double) numSizeY.Value;
            // Each edit builds a new sheet in the active document's units, carrying over the earlier
            // colour and comments. LengthX and LengthY are kept so ResetView prefers them.
            Sheet = new RhinoNestSheet(LengthX, LengthY, RhinoDoc.ActiveDoc.ModelUnitSystem)
            {
                PanelThickness = (double) numThickness.Value,
                Color = Sheet.Color,
                Comments = Sheet.Comments
            };
            SetValues = true;
        }

        /// <summary>
        /// Set the panel color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPanelCOlor_Click(object sender, EventArgs e)
        {
            if (_valueChanged) return; 
            foreach (var panelControls in panelColor.Controls)
            {
                var panel = panelControls as ButtonX;
                if (panel == null) continue;
                // Only the clicked button stays selected.
                panel.Selected(panelControls == sender);
                if (panelControls != sender) continue;
                Sheet.Color = panel.BackColor;
                ColorSheetChangedByPanel = true; 
            }
        }

        /// <summary>
        /// Set the comments of the sheet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSheetName_TextChanged(object sender, EventArgs e)
        {
            if (_valueChanged) return;
            Sheet.Comments = txtSheetComments.Text; 
        }
        #endregion
    }
}
