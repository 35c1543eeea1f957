/*
 * Spins a PictureBox's background image. On the first background paint it clones BackgroundImage
 * as the unrotated source. Each later background paint outside a designer advances an angle by
 * elapsed time and swaps in a freshly rotated copy from RotateImage. The copy from the previous
 * paint is disposed once it has been replaced.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Core
{
    class RotatingPictureBox : PictureBox
    {
        /// <summary>
        /// Set from turnsPerSecond only when the source image is first captured, so later
        /// TurnsPerSecond changes don't alter it; 1 turn/s gives 0.001.
        /// </summary>
        private float turnsPerMillisecond;

        private float currentAngle;

        /// <summary>
        /// Every frame is rotated from this clone rather than the previous frame, so interpolation
        /// blur never accumulates.
        /// </summary>
        private Image originalImage;

        private float turnsPerSecond = 1f;

        private DateTime lastPaintTime;

        private Image rotatedImage;
        
        // Definitions
        [Category("Spinner")]
        [Description("Number of turns per second of the spinner")]
        [Browsable(true)]
        [DefaultValue(typeof(float), "1.0")]
        public float TurnsPerSecond
        {
            get { return turnsPerSecond; }
            set { turnsPerSecond = value; }
        }

        public bool IsInDesignMode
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

        /// <summary>
        /// Draws img onto a same-size bitmap rotated about its centre (translate to centre, rotate,
        /// translate back); corners that swing outside are clipped, and the caller owns the
        /// returned bitmap.
        /// </summary>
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

        public RotatingPictureBox()
        {

        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (this.originalImage == null && this.BackgroundImage != null)
            {
                this.lastPaintTime = DateTime.UtcNow;
                this.originalImage = (Image)this.BackgroundImage.Clone();
                this.turnsPerMillisecond = this.turnsPerSecond / 1000f;
            }
            if (!this.IsInDesignMode && this.originalImage != null)
            {
                DateTime utcNow = DateTime.UtcNow;
                TimeSpan timeSpan = utcNow - this.lastPaintTime;
                this.lastPaintTime = utcNow;
                // Step = rate × the Milliseconds part of the time since the last paint; at 1
                // turn/s and 50 ms that is 0.05 turns, so the angle advances 18 degrees.
                float num = this.turnsPerMillisecond * (float)timeSpan.Milliseconds;
                this.currentAngle += num * 360f;
                this.currentAngle %= 360f;
                Image previousRotated = this.rotatedImage;
                this.rotatedImage = RotatingPictureBox.RotateImage(this.originalImage, this.currentAngle);
                this.BackgroundImage = this.rotatedImage;
                // The old frame is disposed only after BackgroundImage points at the new one, so
                // the control never holds a disposed image.
                if (previousRotated != null)
                {
                    previousRotated.Dispose();
                }
                Console.WriteLine(this.currentAngle);
            }
            base.OnPaintBackground(pevent);
        }
    }
}
