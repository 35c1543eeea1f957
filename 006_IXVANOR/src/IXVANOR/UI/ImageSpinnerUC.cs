/*
 * Spins the control's background image like a loading spinner. The source comes from
 * SetSourceImage, or is cloned from BackgroundImage on first paint. Each background paint outside
 * a designer rotates that source by a time-advanced angle and assigns the result as
 * BackgroundImage. The constructor enables user painting with double buffering, so each frame is
 * drawn off-screen first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IXVANOR.UI
{
    public partial class ImageSpinnerUC : UserControl
    {
        private float turnsPerMillisecond;

        private float currentAngle;

        private Image originalImage;

        private float turnsPerSecond = 1f;

        /// <summary>
        /// When false, paints keep the last frame and neither the angle nor lastPaintTime advances.
        /// </summary>
        private bool rotationEnabled = true;

        private DateTime lastPaintTime;

        private Image rotatedImage;

        // Definitions
        [Category("Spinner")]
        [Description("Number of turns per second of the spinner")]
        [Browsable(true)]
        [DefaultValue(typeof(float), "1.0")]
        public float TurnsXSecond
        {
            get { return turnsPerSecond; }
            set { turnsPerSecond = value; }
        }

        /// <summary>
        /// LicenseManager covers a design-time usage context; walking up Parent catches a control
        /// whose own Site is null but whose ancestor is sited in design mode.
        /// </summary>
        public bool IsDesignerHosted
        {
            get
            {
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                {
                    return true;
                }
                for (Control control = this; control != null; control = control.Parent)
                {
                    if (control.Site != null && control.Site.DesignMode)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static Image RotateImage(Image img, float rotationAngle)
        {
            Bitmap bitmap = new Bitmap(img.Width, img.Height);
            bitmap.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            Graphics graphics = Graphics.FromImage(bitmap);

            graphics.TranslateTransform((float)bitmap.Width / 2f, (float)bitmap.Height / 2f);
            graphics.RotateTransform(rotationAngle);
            graphics.TranslateTransform(-(float)bitmap.Width / 2f, -(float)bitmap.Height / 2f);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(img, new Point(0, 0));
            graphics.Dispose();

            return bitmap;
        }

        public ImageSpinnerUC()
        {
            CreateUI();
            
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
        }

        internal void SetRotationEnabled(bool v)
        {
            rotationEnabled = v;
        }

        /// <summary>
        /// Unlike the first-paint path, which only runs while originalImage is null, this replaces
        /// any earlier source. It also restarts the timing and rate. The angle is kept.
        /// </summary>
        internal void SetSourceImage(Image image)
        {
            originalImage = (Image)image.Clone();
            lastPaintTime = DateTime.UtcNow;
            turnsPerMillisecond = turnsPerSecond / 1000f;
            BackgroundImage = image;
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (originalImage == null && BackgroundImage != null)
            {
                this.lastPaintTime = DateTime.UtcNow;
                this.originalImage = (Image)BackgroundImage.Clone();
                this.turnsPerMillisecond = this.turnsPerSecond / 1000f;
            }

            if (!IsDesignerHosted)
            {
                if (originalImage != null && rotationEnabled == true)
                {
                    DateTime utcNow = DateTime.UtcNow;
                    TimeSpan timeSpan = utcNow - this.lastPaintTime;
                    this.lastPaintTime = utcNow;
                    // Same step as the other spinner: at 1 turn/s and 40 ms, 0.04 turns, i.e. 14.4
                    // degrees.
                    float num = this.turnsPerMillisecond * (float)timeSpan.Milliseconds;
                    this.currentAngle += num * 360f;
                    this.currentAngle %= 360f;
                    // Dispose the previous frame only after the new one is assigned.
                    Image previousRotated = this.rotatedImage;
                    this.rotatedImage = RotateImage(originalImage, this.currentAngle);
                    BackgroundImage = this.rotatedImage;
                    if (previousRotated != null)
                    {
                        previousRotated.Dispose();
                    }
                }
            }
            base.OnPaintBackground(pevent);
        }
    }
}
