/*
 * A Rhino side panel that turns a picked raster image into curves. The user picks an image, can
 * rotate, mirror or invert it, and sets the tracing parameters with sliders and a tolerance box.
 * Preview runs the kernel's Compute on a BackgroundWorker, and the viewport overlay draws the
 * image mesh and the traced curves. Two pieces of state are shared by the handlers: _path, the
 * current image file, and _raster2Vector, which holds the parameters and the results. Load hooks
 * the display handlers and KillControl unhooks them; OK joins the curves and adds them to the
 * document, while Cancel adds nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using RhinoNest.UI.Panels;
using RhinoNest.UI.SelectGeometry;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using RhinoNestKernel.Raster2Vector;
using ToolTip = System.Windows.Forms.ToolTip;

namespace RhinoNest.Commands.Raster2Vector
{
    /// <summary>
    /// Derives from PanelUserControl, which supplies panelTopic, SetTopic and the base KillControl
    /// used here.
    /// </summary>
    public class RhinoNestRaster2VectorControl : PanelUserControl
    {

        #region ATTRIBUTES
        /// <summary>
        /// Runs the trace off the UI thread so the panel stays responsive; it is created with
        /// cancellation support.
        /// </summary>
        private BackgroundWorker _computer;
        /// <summary>
        /// Holds the image, the trace parameters and the results (MeshImage, Curves), which the
        /// overlay, the bounding box handler and KillControl all read.
        /// </summary>
        private RhinoNestKernel.Raster2Vector.Raster2Vector _raster2Vector;
        /// <summary>
        /// Current working image; while it is empty, the transform buttons and the parameter-change
        /// handlers return early. Each transform replaces it with a new temp file.
        /// </summary>
        private string _path;

        #endregion

        #region CONTROLS
        private IContainer components;
        private ProgressBarX _processBar;
        private ButtonX _buttonPreview;
        private ButtonX _buttonOk;
        private ButtonX _buttonHelp;
        private ButtonX _buttonCancel;
        private GroupPanel _groupParameters;
        private Slider _sharpness;
        private ButtonX _buttonTrace;
        private Slider _cleaning;
        private Slider _smoothing;
        private ButtonX _buttonShow;
        /// <summary>
        /// Tolerance input with two decimal places; the designer default is 0.25.
        /// </summary>
        private NumericUpDown _neutro;
        private LabelX _tolerance;
        private ButtonX _buttonInvert;
        private ButtonX _buttonMirrorH;
        private ButtonX _buttonToRight;
        private ButtonX _buttonToLeft;
        private ButtonX _buttonMirrorV;
        private SelectGeometry _crop;
        private StyleManager _styleManager;
        private System.Windows.Forms.Panel _panelContent;
        private System.Windows.Forms.Panel _panelButtons;
        private TableLayoutPanel _tableTolerance;
        #endregion

        /// <summary>
        /// Instance a new class.
        /// </summary>
        public RhinoNestRaster2VectorControl()
        {
            /*   This call is required by the Windows Form Designer.   */
            InitializeComponent();

            _computer = new BackgroundWorker
            {
                WorkerSupportsCancellation = true
            };

            // DoWork runs on a pool thread; RunWorkerCompleted re-enables the controls once
            // Compute returns.
            _computer.DoWork += OnCompute;
            _computer.RunWorkerCompleted += OnComputeFinish;

            #region Localization

            _groupParameters.Text = RNLocalization.Localize.sParameters;
            _smoothing.Text = RNLocalization.Localize.sSmoothing;
            _cleaning.Text = RNLocalization.Localize.sCleaning;
            _sharpness.Text = RNLocalization.Localize.sSharpness;
            _tolerance.Text = RNLocalization.Localize.sTolerance;

            SetTopic(RNLocalization.Localize.sRaster2Vector);

            // Delays are in milliseconds: the tip shows after 0.5 s and stays up 5 s. ShowAlways
            // shows tips even when the panel's form is inactive.
            ToolTip toolTip1 = new ToolTip
            {
                AutoPopDelay = 5000,
                InitialDelay = 500,
                ReshowDelay = 500,
                ShowAlways = true
            };

            // Set up the ToolTip text for the buttons.
            toolTip1.SetToolTip(_buttonMirrorH, RNLocalization.Localize.sMirror_Horizontal);
            toolTip1.SetToolTip(_buttonMirrorV, RNLocalization.Localize.sMirror_Vertical);
            toolTip1.SetToolTip(_buttonToLeft, RNLocalization.Localize.sRotate_To_Left);
            toolTip1.SetToolTip(_buttonToRight, RNLocalization.Localize.sRotate_To_Right);
            toolTip1.SetToolTip(_buttonInvert, RNLocalization.Localize.sInvert);
            toolTip1.SetToolTip(_buttonShow, RNLocalization.Localize.sShow_Picture);
            toolTip1.SetToolTip(_buttonTrace, RNLocalization.Localize.sTrace);
            toolTip1.SetToolTip(_buttonCancel, RNLocalization.Localize.sCancel);
            toolTip1.SetToolTip(_buttonOk, RNLocalization.Localize.sOk);
            toolTip1.SetToolTip(_buttonHelp, RNLocalization.Localize.sHelp);
            toolTip1.SetToolTip(_buttonPreview, RNLocalization.Localize.sPreview);
            #endregion

            _raster2Vector = new RhinoNestKernel.Raster2Vector.Raster2Vector();
            // The kernel raises these around its computation, possibly from the worker thread, so
            // both handlers marshal through Invoke.
            _raster2Vector.OnCompute += (s, e) => ShowProcessRunning();
            _raster2Vector.OnComputeFinish += (s, e) => ShowProcess();
        }

        #region METHODS

        public override void KillControl(bool addToDoc = true)
        {
            // Stops the Preview button blinking before the panel goes away.
            ButtonBlinker.StopAllBlinking();

            if (addToDoc)
            {
                // One undo record wraps the group creation and every added curve, so a single undo
                // removes the whole result.
                var undoSerial = RhinoDoc.ActiveDoc.BeginUndoRecord(RNLocalization.Localize.sRaster2Vector);
                // The group is created before the null check, so it exists even when there are no
                // curves.
                int groupIndex = RhinoDoc.ActiveDoc.Groups.Add();

                if (_raster2Vector != null && _raster2Vector.Curves != null)
                {
                    // Joins traced segments whose ends meet into longer curves; each joined result
                    // becomes one document object in the group.
                    var polylines = Curve.JoinCurves(_raster2Vector.Curves);

                    foreach (var polyline in polylines)
                    {
                        var id = RhinoDoc.ActiveDoc.Objects.AddCurve(polyline);
                        var added = RhinoDoc.ActiveDoc.Groups.AddToGroup(groupIndex, id);
                    }
                }

                RhinoDoc.ActiveDoc.EndUndoRecord(undoSerial);
            }

            base.KillControl(addToDoc);

            // Must mirror the subscriptions made in RedrawView, or the overlay would keep drawing
            // after the panel closes.
            DisplayPipeline.CalculateBoundingBox -= OnCalculateBoundingBox;
            DisplayPipeline.DrawOverlay -= OnDrawOverlay;
            DisplayPipeline.CalculateBoundingBoxZoomExtents -= OnCalculateBoundingBox;

            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        #endregion

        #region EVENTS

        #region BUTTONS UP RIGHT CORNER

        private void OnCancel(object sender, EventArgs e)
        {
            // false skips adding curves, so Cancel discards the trace.
            KillControl(false);
        }

        private void OnHelp(object sender, EventArgs e)
        {
            var started = HelpLauncher.ShowHelp(StringTable.GetString(7868));
        }


        #endregion

        /// <summary>
        /// Every transform handler follows the same order: change the image into a new temp file,
        /// point the kernel at it, redraw, then blink Preview to show the curves are stale.
        /// </summary>
        private void OnInvert(object sender, EventArgs e)
        {

            if (string.IsNullOrEmpty(_path))
                return;

            Invert();

            _raster2Vector.ImageFile = _path;

            RhinoDoc.ActiveDoc.Views.Redraw();

            ButtonBlinker.StartBlinking(_buttonPreview);
        }

        private void Mirror_Horizontal(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_path))
                return;

            MirrorH();

            _raster2Vector.ImageFile = _path;

            RhinoDoc.ActiveDoc.Views.Redraw();

            ButtonBlinker.StartBlinking(_buttonPreview);
        }

        private void Mirror_Vertical(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_path))
                return;

            MirrorV();

            _raster2Vector.ImageFile = _path;

            RhinoDoc.ActiveDoc.Views.Redraw();

            ButtonBlinker.StartBlinking(_buttonPreview);
        }

        private void OnApply(object sender, EventArgs e)
        {
            KillControl(true);
        }

        #region PREVIEW

        /// <summary>
        /// Stops the blink, then copies the four UI values into the kernel: smoothing and sharpness
        /// sliders (sharpness 0 to 40), cleaning slider (0 to 25), and the decimal tolerance
        /// converted to double.
        /// </summary>
        private void OnPreview(object sender, EventArgs e)
        {
            ButtonBlinker.StopBlinking(_buttonPreview);

            if (_raster2Vector == null)
                return;

            _raster2Vector.SmoothFactor = _smoothing.Value;
            _raster2Vector.CleaningPixel = _cleaning.Value;
            _raster2Vector.Tolerance = (double)_neutro.Value;
            _raster2Vector.CornerTolerance = _sharpness.Value;

            // Parameters are copied even while a run is busy, but no second run starts; the new
            // values take effect on the next Preview.
            if (_computer.IsBusy)
                return;

            _computer.RunWorkerAsync();

            // Redraws right away; the curves appear once the worker finishes and the kernel's
            // finish event redraws again.
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        #endregion

        private void OnRotateToLeft(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_path))
                return;

            RotateToLeft();

            _raster2Vector.ImageFile = _path;

            RhinoDoc.ActiveDoc.Views.Redraw();

            ButtonBlinker.StartBlinking(_buttonPreview);
        }

        private void OnRotateToRight(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_path))
                return;

            RotateToRight();

            _raster2Vector.ImageFile = _path;

            RhinoDoc.ActiveDoc.Views.Redraw();

            ButtonBlinker.StartBlinking(_buttonPreview);
        }

        /// <summary>
        /// Toggles image display; OnDrawOverlay reads Checked on every redraw.
        /// </summary>
        private void ShowMap(object sender, EventArgs e)
        {
            _buttonShow.Checked = !_buttonShow.Checked;

            RhinoDoc.ActiveDoc.Views.Redraw();
        }


        /// <summary>
        /// Toggles curve display the same way for the traced curves.
        /// </summary>
        private void ClickMap(object sender, EventArgs e)
        {
            _buttonTrace.Checked = !_buttonTrace.Checked;

            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        private void ToleranceClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_path))
                return;

            ButtonBlinker.StartBlinking(_buttonPreview);
        }

        /// <summary>
        /// Wired to clicking the progress bar. OnCompute never reads CancellationPending, so
        /// stopping a running Compute relies on the kernel's Cancel.
        /// </summary>
        private void Cancel(object sender, EventArgs e)
        {
            if (_computer.IsBusy)
            {
                _computer.CancelAsync();
                _raster2Vector.Cancel();
            }

            // Resets the bar even when nothing was running.
            ShowProcess();
        }

        /// <summary>
        /// Runs on Load; hooks the overlay and both bounding box events so zoom extents includes
        /// the image mesh.
        /// </summary>
        private void RedrawView(object sender, EventArgs e)
        {
            DisplayPipeline.CalculateBoundingBox += OnCalculateBoundingBox;
            DisplayPipeline.DrawOverlay += OnDrawOverlay;
            DisplayPipeline.CalculateBoundingBoxZoomExtents += OnCalculateBoundingBox;
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        #region MEMORY OF CROP

        private void OnCropSelected(object sender, GeometryArgs e)
        {
            // Any() on the string means at least one character, so null and empty paths are both
            // ignored.
            if (_crop.ImagePath != null && _crop.ImagePath.Any())
            {
                _path = _crop.ImagePath;
                try
                {
                    // Setting ImageFile may throw on an unreadable image; the catch reports the
                    // message and resets the picker.
                    _raster2Vector.ImageFile = _crop.ImagePath;
                    ButtonBlinker.StartBlinking(_buttonPreview);
                }
                catch (Exception exception)
                {
                    var result = MessageBox.Show(exception.Message, RNLocalization.Localize.sRhinoNest_Loading_Problem);
                    _crop.ResetControl();
                }
            }
        }


        #endregion

    


        /// <summary>
        /// Shared by all three sliders; only marks the preview as stale, with no recompute.
        /// </summary>
        private void SliderValueChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_path))
                return;

            ButtonBlinker.StartBlinking(_buttonPreview);
        }

        #region TEMPORARY FILES

        private static string GetNewFileName()
        {
            // A GUID name in the temp folder gives a new file each time, so Save never targets the
            // file the Bitmap was loaded from, which GDI+ keeps open while the Bitmap lives.
            string random = Guid.NewGuid() + ".jpg";
            return Path.Combine(Path.GetTempPath(), random);
        }
        #endregion

        #region BACKGROUND WORKER EVENTS

        private void OnCompute(object sender, DoWorkEventArgs e)
        {
            // Called on the worker thread; disables the inputs through the UI-thread marshal in
            // SetProccessText.
            SetProccessText(false);

            _raster2Vector.Compute();
        }

        private void OnComputeFinish(object sender, RunWorkerCompletedEventArgs e)
        {
            SetProccessText(true);
        }

        #endregion

        #region ENABLE ALL CONTROLS

        private void SetProccessText(bool isnotbusy)
        {
            // UI controls may only be touched on their own thread, so a worker-thread call
            // re-enters this method through Invoke.
            if (InvokeRequired)
            {
                Invoke(new SetEnabledDelegate(SetProccessText), new object[] { isnotbusy });
                return;
            }

            // The progress bar is not in this list, so it stays clickable for cancelling during a
            // run.
            _crop.Enabled = isnotbusy;
            _groupParameters.Enabled = isnotbusy;
            _buttonOk.Enabled = isnotbusy;
            _buttonCancel.Enabled = isnotbusy;
            _buttonHelp.Enabled = isnotbusy;
            _buttonPreview.Enabled = isnotbusy;
        }

        #endregion

        #region ROTATE PICTURE

        private void RotateToLeft()
        {
            if (string.IsNullOrEmpty(_path))
                return;

            Bitmap picture = new Bitmap(_path);
            // Rotate270FlipNone turns the image 270° clockwise, which is a quarter turn
            // counter-clockwise.
            picture.RotateFlip(RotateFlipType.Rotate270FlipNone);
            _path = GetNewFileName();
            picture.Save(_path);
        }

        private void MirrorH()
        {
            if (string.IsNullOrEmpty(_path))
                return;

            Bitmap picture = new Bitmap(_path);
            // Rotate180FlipX, a half turn plus a left-right flip, amounts to a top-to-bottom flip.
            picture.RotateFlip(RotateFlipType.Rotate180FlipX);
            _path = GetNewFileName();
            picture.Save(_path);
            picture.Dispose();
        }

        private void Invert()
        {
            if (string.IsNullOrEmpty(_path))
                return;

            // Loads a new Bitmap from _path and passes it to InvertImage; the returned bitmap is
            // saved to a new temp file.
            Bitmap picture = Algoritms.InvertImage(new Bitmap(_path));
            var newPath = GetNewFileName();
            picture.Save(newPath);
            _path = newPath;
            // Points the kernel at the inverted copy.
            _raster2Vector.ImageFile = _path;
        }



        private void RotateToRight()
        {
            if (string.IsNullOrEmpty(_path))
                return;
            Bitmap picture = new Bitmap(_path);
            // Rotate90FlipNone turns the image a quarter turn clockwise.
            picture.RotateFlip(RotateFlipType.Rotate90FlipNone);
            _path = GetNewFileName();
            picture.Save(_path);
            picture.Dispose();
        }


        private void MirrorV()
        {
            if (string.IsNullOrEmpty(_path))
                return;

            Bitmap picture = new Bitmap(_path);
            // RotateNoneFlipX swaps left and right without rotating.
            picture.RotateFlip(RotateFlipType.RotateNoneFlipX);
            _path = GetNewFileName();
            picture.Save(_path);
        }


        #endregion

        #region INVOKES
        private delegate void ActionHandler();
        private delegate void SetEnabledDelegate(bool val);

        /// <summary>
        /// Returns the bar to an idle state and redraws. Invoke runs the lambda directly when
        /// called on the UI thread (from Cancel) and marshals it when raised from the worker.
        /// </summary>
        private void ShowProcess()
        {
            Invoke(new Action(() =>
            {
                _processBar.Value = 0;
                _processBar.ProgressType = eProgressItemType.Standard;
                _processBar.Text = string.Empty;
                RhinoDoc.ActiveDoc.Views.Redraw();
            }));
        }

        /// <summary>
        /// Switches the bar to an indeterminate marquee and shows the cancel hint while the kernel
        /// computes.
        /// </summary>
        private void ShowProcessRunning()
        {
            Invoke(new Action(() =>
            {
                _processBar.ProgressType = eProgressItemType.Marquee;
                _processBar.Text = RNLocalization.Localize.sClick_To_Cancel;
            }));
        }

        #endregion

        #region PAINT SCREEN

        private void OnDrawOverlay(object sender, DrawEventArgs e)
        {
            if (_buttonShow.Checked)
            {
                if (_raster2Vector.MeshImage != null)
                {
                    var dm = new DisplayMaterial();
                    // Textures the image mesh with the current image file so the picture shows
                    // under the traced curves.
                    var flag = dm.SetBitmapTexture(_raster2Vector.ImageFile, true);
                   
                    e.Display.DrawMeshShaded(_raster2Vector.MeshImage, dm);
                }
            }

            if (_buttonTrace.Checked)
            {
                // This return only skips curve drawing, because it is the last block in the
                // method.
                if (_raster2Vector.Curves == null)
                    return;
                
                foreach (Curve curve in _raster2Vector.Curves)
                {
                    // Each traced curve is drawn in red, 3 pixels wide, as an overlay and not as a
                    // document object.
                    e.Display.DrawCurve(curve, Color.Red, 3);
                }
            }
        }

        private void OnCalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
            // Without this, viewport clipping and zoom extents would ignore the overlay mesh,
            // which is not a document object.
            if (_raster2Vector.MeshImage != null)
                e.IncludeBoundingBox(_raster2Vector.MeshImage.GetBoundingBox(false));
        }

        #endregion


        /// <summary>
        /// Disposes the designer container, which owns _styleManager.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            
            base.Dispose(disposing);
        }
  
        #endregion

        #region DESIGNER

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RhinoNestRaster2VectorControl));
            _processBar = new ProgressBarX();
            _buttonPreview = new ButtonX();
            _groupParameters = new GroupPanel();
            _tableTolerance = new TableLayoutPanel();
            _neutro = new NumericUpDown();
            _tolerance = new LabelX();
            _sharpness = new Slider();
            _buttonTrace = new ButtonX();
            _cleaning = new Slider();
            _smoothing = new Slider();
            _buttonShow = new ButtonX();
            _buttonInvert = new ButtonX();
            _buttonMirrorH = new ButtonX();
            _buttonToRight = new ButtonX();
            _buttonToLeft = new ButtonX();
            _buttonMirrorV = new ButtonX();
            _crop = new SelectGeometry();
            _buttonOk = new ButtonX();
            _buttonHelp = new ButtonX();
            _buttonCancel = new ButtonX();
            _styleManager = new StyleManager(components);
            _panelContent = new System.Windows.Forms.Panel();
            _panelButtons = new System.Windows.Forms.Panel();
            _groupParameters.SuspendLayout();
            _tableTolerance.SuspendLayout();
            ((ISupportInitialize)_neutro).BeginInit();
            _panelContent.SuspendLayout();
            _panelButtons.SuspendLayout();
            SuspendLayout();
            // 
            // panelTopic
            // 
            panelTopic.Size = new System.Drawing.Size(1138, 19);
            panelTopic.Style.Alignment = StringAlignment.Center;
            panelTopic.Style.BackColor1.Color = Color.FromArgb(227, 239, 255);
            panelTopic.Style.BackColor2.Color = SystemColors.ActiveCaptionText;
            panelTopic.Style.Border = eBorderType.SingleLine;
            panelTopic.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            panelTopic.Style.ForeColor.Color = Color.White;
            panelTopic.Style.GradientAngle = 90;
            // 
            // _processBar
            // 
            _processBar.BackgroundStyle.CornerType = eCornerType.Square;
            _processBar.Dock = DockStyle.Top;
            _processBar.Location = new System.Drawing.Point(4, 269);
            _processBar.Name = StringTable.GetString(7794);
            _processBar.Size = new System.Drawing.Size(1130, 23);
            _processBar.TabIndex = 68;
            _processBar.TextVisible = true;
            _processBar.Click += Cancel;
            // 
            // _buttonPreview
            // 
            _buttonPreview.AccessibleRole = AccessibleRole.PushButton;
            _buttonPreview.ColorTable = eButtonColor.Flat;
            _buttonPreview.Dock = DockStyle.Right;
            _buttonPreview.Image = ImageResources.ICO_BUTTON_PREVIEW;
            _buttonPreview.Location = new System.Drawing.Point(1107, 4);
            _buttonPreview.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            _buttonPreview.Name = StringTable.GetString(7926);
            _buttonPreview.Size = new System.Drawing.Size(27, 31);
            _buttonPreview.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonPreview.TabIndex = 67;
            _buttonPreview.Click += OnPreview;
            // 
            // _groupParameters
            // 
            _groupParameters.CanvasColor = SystemColors.Control;
            _groupParameters.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            _groupParameters.Controls.Add(_tableTolerance);
            _groupParameters.Controls.Add(_sharpness);
            _groupParameters.Controls.Add(_buttonTrace);
            _groupParameters.Controls.Add(_cleaning);
            _groupParameters.Controls.Add(_smoothing);
            _groupParameters.Controls.Add(_buttonShow);
            _groupParameters.Controls.Add(_buttonInvert);
            _groupParameters.Controls.Add(_buttonMirrorH);
            _groupParameters.Controls.Add(_buttonToRight);
            _groupParameters.Controls.Add(_buttonToLeft);
            _groupParameters.Controls.Add(_buttonMirrorV);
            _groupParameters.DisabledBackColor = Color.Empty;
            _groupParameters.Dock = DockStyle.Top;
            _groupParameters.Location = new System.Drawing.Point(4, 57);
            _groupParameters.Name = StringTable.GetString(4236);
            _groupParameters.Size = new System.Drawing.Size(1130, 212);
            _groupParameters.Style.BackColor2SchemePart = eColorSchemePart.PanelBackground2;
            _groupParameters.Style.BackColorGradientAngle = 90;
            _groupParameters.Style.BackColorSchemePart = eColorSchemePart.PanelBackground;
            _groupParameters.Style.BorderBottom = eStyleBorderType.Solid;
            _groupParameters.Style.BorderBottomWidth = 1;
            _groupParameters.Style.BorderColorSchemePart = eColorSchemePart.PanelBorder;
            _groupParameters.Style.BorderLeft = eStyleBorderType.Solid;
            _groupParameters.Style.BorderLeftWidth = 1;
            _groupParameters.Style.BorderRight = eStyleBorderType.Solid;
            _groupParameters.Style.BorderRightWidth = 1;
            _groupParameters.Style.BorderTop = eStyleBorderType.Solid;
            _groupParameters.Style.BorderTopWidth = 1;
            _groupParameters.Style.CornerDiameter = 4;
            _groupParameters.Style.CornerType = eCornerType.Rounded;
            _groupParameters.Style.TextAlignment = eStyleTextAlignment.Center;
            _groupParameters.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            _groupParameters.Style.TextLineAlignment = eStyleTextAlignment.Near;
            _groupParameters.StyleMouseDown.CornerType = eCornerType.Square;
            _groupParameters.StyleMouseOver.CornerType = eCornerType.Square;
            _groupParameters.TabIndex = 69;
            _groupParameters.Text = StringTable.GetString(2409);
            // 
            // _tableTolerance
            // 
            _tableTolerance.BackColor = Color.Transparent;
            _tableTolerance.ColumnCount = 2;
            _tableTolerance.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableTolerance.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableTolerance.Controls.Add(_neutro, 1, 0);
            _tableTolerance.Controls.Add(_tolerance, 0, 0);
            _tableTolerance.Dock = DockStyle.Top;
            _tableTolerance.Location = new System.Drawing.Point(0, 111);
            _tableTolerance.Name = StringTable.GetString(4656);
            _tableTolerance.Padding = new System.Windows.Forms.Padding(4);
            _tableTolerance.RowCount = 1;
            _tableTolerance.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableTolerance.Size = new System.Drawing.Size(1124, 37);
            _tableTolerance.TabIndex = 63;
            // 
            // _neutro
            // 
            _neutro.DecimalPlaces = 2;
            _neutro.Dock = DockStyle.Fill;
            _neutro.Location = new System.Drawing.Point(565, 7);
            _neutro.Name = StringTable.GetString(7953);
            _neutro.Size = new System.Drawing.Size(552, 20);
            _neutro.TabIndex = 8;
            _neutro.TextAlign = HorizontalAlignment.Center;
            _neutro.Value = new decimal(new int[] { 25, 0, 0, 131072 });
            _neutro.Click += ToleranceClicked;
            // 
            // _tolerance
            // 
            _tolerance.AutoSize = true;
            _tolerance.BackColor = Color.Transparent;
            _tolerance.BackgroundStyle.CornerType = eCornerType.Square;
            _tolerance.Dock = DockStyle.Right;
            _tolerance.Location = new System.Drawing.Point(504, 7);
            _tolerance.Name = StringTable.GetString(7986);
            _tolerance.PaddingRight = 4;
            _tolerance.Size = new System.Drawing.Size(55, 15);
            _tolerance.TabIndex = 9;
            _tolerance.Text = StringTable.GetString(8017);
            // 
            // _sharpness
            // 
            _sharpness.BackColor = Color.Transparent;
            _sharpness.BackgroundStyle.CornerType = eCornerType.Square;
            _sharpness.Dock = DockStyle.Top;
            _sharpness.LabelPosition = eSliderLabelPosition.Top;
            _sharpness.Location = new System.Drawing.Point(0, 74);
            _sharpness.Maximum = 40;
            _sharpness.Name = StringTable.GetString(8036);
            _sharpness.Size = new System.Drawing.Size(1124, 37);
            _sharpness.Style = eDotNetBarStyle.StyleManagerControlled;
            _sharpness.TabIndex = 56;
            _sharpness.Text = StringTable.GetString(8067);
            _sharpness.Value = 1;
            _sharpness.ValueChanged += SliderValueChanged;
            // 
            // _buttonTrace
            // 
            _buttonTrace.AccessibleRole = AccessibleRole.CheckButton;
            _buttonTrace.BackColor = Color.Transparent;
            _buttonTrace.Checked = true;
            _buttonTrace.ColorTable = eButtonColor.OrangeWithBackground;
            _buttonTrace.FocusCuesEnabled = false;
            _buttonTrace.Image = ImageResources.ICO_BUTTON_R2V_TRACE;
            _buttonTrace.Location = new System.Drawing.Point(198, 154);
            _buttonTrace.Name = StringTable.GetString(8086);
            _buttonTrace.Size = new System.Drawing.Size(31, 24);
            _buttonTrace.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonTrace.TabIndex = 62;
            _buttonTrace.Click += ClickMap;
            // 
            // _cleaning
            // 
            _cleaning.BackColor = Color.Transparent;
            _cleaning.BackgroundStyle.CornerType = eCornerType.Square;
            _cleaning.Dock = DockStyle.Top;
            _cleaning.LabelPosition = eSliderLabelPosition.Top;
            _cleaning.Location = new System.Drawing.Point(0, 37);
            _cleaning.Maximum = 25;
            _cleaning.Name = StringTable.GetString(8109);
            _cleaning.Size = new System.Drawing.Size(1124, 37);
            _cleaning.Style = eDotNetBarStyle.StyleManagerControlled;
            _cleaning.TabIndex = 13;
            _cleaning.Text = StringTable.GetString(8138);
            _cleaning.Value = 1;
            _cleaning.ValueChanged += SliderValueChanged;
            // 
            // _smoothing
            // 
            _smoothing.BackColor = Color.Transparent;
            _smoothing.BackgroundStyle.CornerType = eCornerType.Square;
            _smoothing.Dock = DockStyle.Top;
            _smoothing.LabelPosition = eSliderLabelPosition.Top;
            _smoothing.Location = new System.Drawing.Point(0, 0);
            _smoothing.Name = StringTable.GetString(8155);
            _smoothing.Size = new System.Drawing.Size(1124, 37);
            _smoothing.Style = eDotNetBarStyle.StyleManagerControlled;
            _smoothing.TabIndex = 12;
            _smoothing.Text = StringTable.GetString(8184);
            _smoothing.Value = 50;
            _smoothing.ValueChanged += SliderValueChanged;
            // 
            // _buttonShow
            // 
            _buttonShow.AccessibleRole = AccessibleRole.CheckButton;
            _buttonShow.BackColor = Color.Transparent;
            _buttonShow.Checked = true;
            _buttonShow.ColorTable = eButtonColor.OrangeWithBackground;
            _buttonShow.FocusCuesEnabled = false;
            _buttonShow.Image = ImageResources.ICO_BUTTON_R2V_IMAGE;
            _buttonShow.Location = new System.Drawing.Point(165, 154);
            _buttonShow.Name = StringTable.GetString(8203);
            _buttonShow.Size = new System.Drawing.Size(31, 24);
            _buttonShow.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonShow.TabIndex = 61;
            _buttonShow.Click += ShowMap;
            // 
            // _buttonInvert
            // 
            _buttonInvert.AccessibleRole = AccessibleRole.PushButton;
            _buttonInvert.BackColor = Color.Transparent;
            _buttonInvert.ColorTable = eButtonColor.OrangeWithBackground;
            _buttonInvert.FocusCuesEnabled = false;
            _buttonInvert.Image = ImageResources.ICO_BUTTON_R2V_INVERTIR;
            _buttonInvert.Location = new System.Drawing.Point(132, 154);
            _buttonInvert.Name = StringTable.GetString(8238);
            _buttonInvert.Size = new System.Drawing.Size(31, 24);
            _buttonInvert.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonInvert.TabIndex = 58;
            _buttonInvert.Click += OnInvert;
            // 
            // _buttonMirrorH
            // 
            _buttonMirrorH.AccessibleRole = AccessibleRole.PushButton;
            _buttonMirrorH.BackColor = Color.Transparent;
            _buttonMirrorH.ColorTable = eButtonColor.OrangeWithBackground;
            _buttonMirrorH.FocusCuesEnabled = false;
            _buttonMirrorH.Image = ImageResources.ICO_BUTTON_R2V_MIRROR_HOZIONTAL;
            _buttonMirrorH.Location = new System.Drawing.Point(0, 154);
            _buttonMirrorH.Name = StringTable.GetString(8263);
            _buttonMirrorH.Size = new System.Drawing.Size(31, 24);
            _buttonMirrorH.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonMirrorH.TabIndex = 57;
            _buttonMirrorH.Click += Mirror_Horizontal;
            // 
            // _buttonToRight
            // 
            _buttonToRight.AccessibleRole = AccessibleRole.PushButton;
            _buttonToRight.BackColor = Color.Transparent;
            _buttonToRight.ColorTable = eButtonColor.OrangeWithBackground;
            _buttonToRight.FocusCuesEnabled = false;
            _buttonToRight.Image = ImageResources.BUTTON_R2V_VOLTEAR_DCHA;
            _buttonToRight.Location = new System.Drawing.Point(99, 154);
            _buttonToRight.Name = StringTable.GetString(8308);
            _buttonToRight.Size = new System.Drawing.Size(31, 24);
            _buttonToRight.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonToRight.TabIndex = 60;
            _buttonToRight.Click += OnRotateToRight;
            // 
            // _buttonToLeft
            // 
            _buttonToLeft.AccessibleRole = AccessibleRole.PushButton;
            _buttonToLeft.BackColor = Color.Transparent;
            _buttonToLeft.ColorTable = eButtonColor.OrangeWithBackground;
            _buttonToLeft.FocusCuesEnabled = false;
            _buttonToLeft.Image = ImageResources.ICO_BUTTON_R2V_VOLTEAR_IZQ;
            _buttonToLeft.Location = new System.Drawing.Point(66, 154);
            _buttonToLeft.Name = StringTable.GetString(8347);
            _buttonToLeft.Size = new System.Drawing.Size(31, 24);
            _buttonToLeft.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonToLeft.TabIndex = 59;
            _buttonToLeft.Click += OnRotateToLeft;
            // 
            // _buttonMirrorV
            // 
            _buttonMirrorV.AccessibleRole = AccessibleRole.PushButton;
            _buttonMirrorV.BackColor = Color.Transparent;
            _buttonMirrorV.ColorTable = eButtonColor.OrangeWithBackground;
            _buttonMirrorV.FocusCuesEnabled = false;
            _buttonMirrorV.Image = ImageResources.ICO_BUTTON_R2V_MIRROR_VERTICAL;
            _buttonMirrorV.Location = new System.Drawing.Point(33, 154);
            _buttonMirrorV.Name = StringTable.GetString(8384);
            _buttonMirrorV.Size = new System.Drawing.Size(31, 24);
            _buttonMirrorV.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonMirrorV.TabIndex = 58;
            _buttonMirrorV.Click += Mirror_Vertical;
            // 
            // _crop
            // 
            _crop.BackgroundImage = (System.Drawing.Image)resources.GetObject(StringTable.GetString(4986));
            _crop.CurveType = CurveType.Any;
            _crop.CustomDisplayText = null;
            _crop.CustomToolTipBottomLeftText = null;
            _crop.CustomToolTipBottomRightText = null;
            _crop.CustomToolTipMainText = null;
            _crop.CustomToolTipTopLeftText = null;
            _crop.CustomToolTipTopRightText = null;
            _crop.Dock = DockStyle.Top;
            _crop.Flash = true;
            _crop.Flip = false;
            _crop.GeometryType = GeometryType.Image;
            _crop.HideElements = false;
            _crop.HideMainButton = false;
            _crop.ImagePath = null;
            _crop.IsSelecting = false;
            _crop.LoadDefaultElement = true;
            _crop.Location = new System.Drawing.Point(4, 4);
            _crop.LockElements = false;
            _crop.Name = StringTable.GetString(5049);
            _crop.QuantityInterval = false;
            _crop.QuantityToSelect = 0u;
            _crop.Required = true;
            _crop.RhinoMold = false;
            _crop.ShowFlipButton = false;
            _crop.ShowTextInViewport = true;
            _crop.Size = new System.Drawing.Size(1130, 53);
            _crop.SubObjectSelection = false;
            _crop.TabIndex = 70;
            _crop.Texture = null;
            _crop.WorkAsButton = false;
            _crop.SelectedGeometry += OnCropSelected;
            // 
            // _buttonOk
            // 
            _buttonOk.AccessibleRole = AccessibleRole.PushButton;
            _buttonOk.ColorTable = eButtonColor.Flat;
            _buttonOk.Dock = DockStyle.Left;
            _buttonOk.Image = ImageResources.accept;
            _buttonOk.Location = new System.Drawing.Point(4, 4);
            _buttonOk.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            _buttonOk.Name = StringTable.GetString(2711);
            _buttonOk.Size = new System.Drawing.Size(22, 31);
            _buttonOk.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonOk.TabIndex = 64;
            _buttonOk.Click += OnApply;
            // 
            // _buttonHelp
            // 
            _buttonHelp.AccessibleRole = AccessibleRole.PushButton;
            _buttonHelp.ColorTable = eButtonColor.Flat;
            _buttonHelp.Dock = DockStyle.Left;
            _buttonHelp.Image = ImageResources.HelpImage;
            _buttonHelp.Location = new System.Drawing.Point(26, 4);
            _buttonHelp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            _buttonHelp.Name = StringTable.GetString(4145);
            _buttonHelp.Size = new System.Drawing.Size(27, 31);
            _buttonHelp.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonHelp.TabIndex = 66;
            _buttonHelp.Click += OnHelp;
            // 
            // _buttonCancel
            // 
            _buttonCancel.AccessibleRole = AccessibleRole.PushButton;
            _buttonCancel.ColorTable = eButtonColor.Flat;
            _buttonCancel.Dock = DockStyle.Left;
            _buttonCancel.Image = ImageResources.delete;
            _buttonCancel.Location = new System.Drawing.Point(53, 4);
            _buttonCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            _buttonCancel.Name = StringTable.GetString(4087);
            _buttonCancel.Size = new System.Drawing.Size(22, 31);
            _buttonCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            _buttonCancel.TabIndex = 65;
            _buttonCancel.Click += OnCancel;
            // 
            // _styleManager
            // 
            _styleManager.ManagerStyle = eStyle.Office2010Silver;
            _styleManager.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(Color.White, Color.FromArgb(43, 87, 154));
            // 
            // _panelContent
            // 
            _panelContent.AutoScroll = true;
            _panelContent.Controls.Add(_processBar);
            _panelContent.Controls.Add(_groupParameters);
            _panelContent.Controls.Add(_crop);
            _panelContent.Dock = DockStyle.Top;
            _panelContent.Location = new System.Drawing.Point(0, 19);
            _panelContent.Name = StringTable.GetString(3223);
            _panelContent.Padding = new System.Windows.Forms.Padding(4);
            _panelContent.Size = new System.Drawing.Size(1138, 300);
            _panelContent.TabIndex = 71;
            // 
            // _panelButtons
            // 
            _panelButtons.Controls.Add(_buttonCancel);
            _panelButtons.Controls.Add(_buttonHelp);
            _panelButtons.Controls.Add(_buttonOk);
            _panelButtons.Controls.Add(_buttonPreview);
            _panelButtons.Dock = DockStyle.Bottom;
            _panelButtons.Location = new System.Drawing.Point(0, 530);
            _panelButtons.Name = StringTable.GetString(3236);
            _panelButtons.Padding = new System.Windows.Forms.Padding(4);
            _panelButtons.Size = new System.Drawing.Size(1138, 39);
            _panelButtons.TabIndex = 71;
            // 
            // RhinoNestRaster2VectorControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_panelButtons);
            Controls.Add(_panelContent);
            Name = StringTable.GetString(8425);
            Size = new System.Drawing.Size(1138, 569);
            Load += RedrawView;
            Controls.SetChildIndex(panelTopic, 0);
            Controls.SetChildIndex(_panelContent, 0);
            Controls.SetChildIndex(_panelButtons, 0);
            _groupParameters.ResumeLayout(false);
            _tableTolerance.ResumeLayout(false);
            _tableTolerance.PerformLayout();
            ((ISupportInitialize)_neutro).EndInit();
            _panelContent.ResumeLayout(false);
            _panelButtons.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

    }
}
