/*
 * Renders one landscape, page-sized bitmap for a single PartRecord, laid out top to bottom. A dark
 * banner holds the material name, a logo, and a right-aligned group of built-by text, sheet and
 * priority. The supplied job image is scaled into a large central area. A footer row of three
 * outlined boxes holds the description, the title and a thumbnail or fallback logo. Page units are
 * multiplied by PixelsPerUnit, so the 297 by 210 page becomes a 2970 by 2100 pixel image. FitImage
 * keeps an image's aspect ratio inside a padded rectangle, and the DrawText overloads write either
 * a header/value pair on one line or word-wrapped text; fonts and brushes are built once in the
 * constructor and shared by every call.
 */
namespace Geometry
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <remarks/>
    internal class LabelRenderer
    {
        /// <summary>
        /// The three portions add up to 1.0 and split the usable width l = 285 into footer boxes.
        /// (int)(285*0.2)*10 gives 570, (int)(285*0.7)*10 gives 1990, and Math.Round(28.5,
        /// AwayFromZero)*10 gives 290, for a total of 2850 pixels, exactly the banner width.
        /// </summary>
        private const double PropertiesPortion = 0.7; //Length of the pallet card
        private const int PixelsPerUnit = 10; //Image resolution per unit.
        private const int SecondaryResolution = 10;
        private const double StatsPortion = 0.2; //Length of the job card
        private const double LogoPortion = 0.1; //Length of the IXVANOR image as portion of the whole pallet card
        private const double BorderWidth = 2d;
        /// <summary>
        /// Subtracted twice from PageLength to give the usable width l used by the banner, the job
        /// area and the footer.
        /// </summary>
        private const double SideMargin = 6d;
        private const double PageWidth = 210d;
        private const double PageLength = 297d;
        private const double HeaderOffset = 9d;
        private const double PageMargin = 18d;
        private const double FooterHeight = 21d;
        private const double ImageHeight = 151d;
        private Font titleFont;
        private Font subtitleFont;
        private PartRecord part;
        private Font smallFont;
        private Font settingsFont;
        private Brush textBrush;
        private Brush headerBrush;
        private int imageHeight;
        private int imageWidth;
        private Brush bannerBrush;
        /// <summary>
        /// Shared by all four fonts created in the constructor.
        /// </summary>
        private string fontFamily = StringTable.ReadString(157);
        private string builtByText = StringTable.ReadString(168);

        /// <summary>
        /// PageLength drives the pixel width and PageWidth the height, so the bitmap is landscape
        /// at 2970 by 2100 pixels.
        /// </summary>
        internal LabelRenderer(PartRecord record)
        {
            this.part = record;
            this.imageWidth = (int)(PageLength * (double)PixelsPerUnit);
            this.imageHeight = (int)(PageWidth * (double)PixelsPerUnit);
            this.textBrush = new SolidBrush(Color.Black);
            this.headerBrush = new SolidBrush(Color.DarkGray);
            this.bannerBrush = new SolidBrush(Color.FromArgb(34, 34, 34));
            // Fonts are sized in millimetres, so their pixel size depends on the resolution of the
            // Graphics they are drawn with. settingsFont.Size still reports 6, which DrawText uses
            // for line spacing.
            this.smallFont = new Font(this.fontFamily, 6F, GraphicsUnit.Millimeter);
            this.subtitleFont = new Font(this.fontFamily, 8F, GraphicsUnit.Millimeter);
            this.titleFont = new Font(this.fontFamily, 10F, GraphicsUnit.Millimeter);
            this.settingsFont = new Font(this.fontFamily, 6F, GraphicsUnit.Millimeter);
        }

        internal int Margin
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// Returns a new bitmap owned by the caller and only reads jobImage. Everything starts at x
        /// = 60: the banner spans y 180 to 270, the job area y 290 to 1800, and the footer y 1820
        /// to 2030, all inside the 2100-pixel height.
        /// </summary>
        internal Image RenderLabel(Image jobImage)
        {
            // l = 297 - 12 = 285 units. At 10 pixels per unit that is 2850 pixels, so content
            // running from x = 60 ends at 2910 and leaves a 60-pixel right margin.
            double l = PageLength - (2d * SideMargin);
            // Format32bppRgb has no alpha channel, so the white fill below is what defines the
            // background.
            Bitmap bitmap = new Bitmap(this.imageWidth, this.imageHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

            using (Graphics graph = Graphics.FromImage(bitmap))
            {
                Brush brush2 = new SolidBrush(Color.Black);
                Brush brush3 = new SolidBrush(Color.DimGray);
                Brush brush4 = new SolidBrush(Color.White);
                Pen pen = new Pen(brush3, 1F);
                Pen mypen = new Pen(brush2, 1F);

                graph.FillRectangle(brush4, 0, 0, imageWidth, imageHeight);

                int location = 60;
                System.Drawing.Point point = new System.Drawing.Point(location, 180);
                System.Drawing.Size size = new System.Drawing.Size((int)Math.Round(l * PixelsPerUnit, MidpointRounding.AwayFromZero), 90);
                graph.FillRectangle(this.bannerBrush, new Rectangle(point, size));
                //Draw Title in Card
                SizeF adjustedBoundingBox = graph.MeasureString(this.part.Material, this.titleFont);
                // Centres the material text in the banner both ways, using the size measured with
                // titleFont.
                System.Drawing.Point point3 = new System.Drawing.Point(point.X + size.Width / 2 - (int)adjustedBoundingBox.Width / 2, (int)((point.Y + (size.Height / 2F)) - (adjustedBoundingBox.Height / 2F)));
                graph.DrawString(this.part.Material, this.titleFont, brush4, point3);
                //Draw Logos
                Image image = Logos.RN4_logo;
                // The logo is a 50 by 50 pixel square placed 20 pixels in from the banner's
                // top-left corner.
                float imagesize = (float)Math.Round(5d * PixelsPerUnit, MidpointRounding.AwayFromZero);
                graph.DrawImage(image, (int)(point.X + 20d), (int)(point.Y + 20d), imagesize, imagesize);

                //Draw Company on right
                SizeF boundingbox2 = graph.MeasureString(this.builtByText, this.smallFont);
                SizeF boundingbox3 = graph.MeasureString(this.part.Sheet.ToString(), this.titleFont);
                SizeF boundingbox4 = graph.MeasureString(string.Format(StringTable.ReadString(145), this.part.Priority), this.subtitleFont);
                float totalWidth = (boundingbox2.Width + boundingbox4.Width) + boundingbox3.Width;
                // The three strings are measured together so the group ends 20 pixels before the
                // banner's right edge. That edge is at x = 60 + 2850 = 2910, so the group starts
                // at 2890 minus the rounded total width.
                int x = (point.X + size.Width) - ((int)Math.Round((double)totalWidth, MidpointRounding.AwayFromZero)) - ((int)Math.Round(20d, MidpointRounding.AwayFromZero));
                // Shifts the smaller built-by text down by half the height difference so it sits
                // vertically centred beside the larger sheet number, which is drawn at the title's
                // y.
                float y = (float)Math.Round((double)((boundingbox3.Height - boundingbox2.Height) / 2F), MidpointRounding.AwayFromZero);
                graph.DrawString(this.builtByText, this.smallFont, brush3, new PointF((float)x, point3.Y + y));
                graph.DrawString(this.part.Sheet.ToString(), this.titleFont, brush4, new PointF((float)(x + boundingbox2.Width), point3.Y));

                // The priority text is moved down by the full height difference, which aligns its
                // bottom with the bottom of the sheet number.
                y = (float)Math.Round((double)(boundingbox3.Height - boundingbox4.Height), MidpointRounding.AwayFromZero);
                graph.DrawString(string.Format(StringTable.ReadString(145), this.part.Priority), this.subtitleFont, brush4, new PointF(((x + boundingbox2.Width) + boundingbox3.Width), point3.Y + y));

                //Print Job
                Point point4 = new Point(location, point.Y + size.Height + 20);
                // The cast applies to l before the multiplication; with l = 285 the width is still
                // 2850.
                Size size4 = new Size((int)l * 10, 1510);
                Rectangle trg = new Rectangle(point4, size4);

                // FitImage returns x, y, width and height in that order, which is the argument
                // order DrawImage expects.
                float[] transformation = this.FitImage(trg, jobImage);
                graph.DrawImage(jobImage, transformation[0], transformation[1], transformation[2], transformation[3]);

                //Job Stats
                int y2 = point4.Y + size4.Height + 20;
                System.Drawing.Point point2 = new System.Drawing.Point(location, y2);
                Size size2 = new Size((int)(l * StatsPortion) * 10, (int)FooterHeight * 10);
                Rectangle rectangle = new Rectangle(point2, size2);
                graph.DrawRectangle(mypen, rectangle);
                // The description is drawn inside the stats box, which is inset by 20 pixels on
                // every side.
                this.DrawStats(rectangle, this.GetStats(), graph);

                //Job properties
                Point point6 = new Point(location + size2.Width, y2);
                Size size6 = new Size((int)(l * PropertiesPortion) * 10, (int)FooterHeight * 10);
                Rectangle propertiesArea = new Rectangle(point6, size6);
                graph.DrawRectangle(mypen, propertiesArea);

                // The properties box outline is always drawn; only its text is skipped when the
                // title is null or empty.
                if (!String.IsNullOrEmpty(this.part.Title))
                {
                    var titleArea = this.Inset(propertiesArea);
                    this.DrawText(titleArea, this.part.Title, brush2, graph);
                }

                //Material used identifiers
                int x2 = location + size2.Width + size6.Width;
                Point location6 = new Point(x2, y2);
                Size size3 = new Size((int)Math.Round(l * LogoPortion, MidpointRounding.AwayFromZero) * 10, (int)FooterHeight * 10);
                Rectangle rectangle2 = new Rectangle(location6, size3);
                graph.DrawRectangle(mypen, rectangle2);

                // The part's thumbnail is preferred; the bundled logo is drawn only when Thumbnail
                // is null.
                Image ixvanor_logo = this.part.Thumbnail ?? Logos.IXVANOR_Logo_400px;

                float[] IXVANORTransform = this.FitImage(rectangle2, ixvanor_logo);
                graph.DrawImage(ixvanor_logo, IXVANORTransform[0], IXVANORTransform[1], IXVANORTransform[2], IXVANORTransform[3]);



            }

            return bitmap;
        }
        /// <summary>
        /// Portrait Transformation
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        private float[] FitToHeight(Rectangle bounds, Image image)
        {
            // Used when the image is relatively taller than the bounds. Height is the bounds
            // height minus 20 pixels top and bottom, and width keeps the image's aspect ratio.
            // Example: bounds 2850 by 1510 at x 60 and a 1000 by 1000 image give height and width
            // 1470, with x = 60 + 1425 - 735 = 750.
            float[] Transform = new float[4];
            //Y
            Transform[1] = bounds.Y + 20F;
            //Height
            var newHeight = bounds.Size.Height - 40F;
            Transform[3] = newHeight;
            float scaler = (newHeight) / (image.Height);
            Transform[2] = image.Width * scaler;

            //Recalculate X-Pos
            float differenceX = (bounds.Width / 2F) - (Transform[2] / 2F);
            Transform[0] = (float)Math.Round(bounds.X + differenceX, MidpointRounding.ToEven);

            return Transform;
        }

        /// <summary>
        /// LandscapeTransformation
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        private float[] FitImage(Rectangle bounds, Image image)
        {

            // Compares the image's aspect ratio with the target's. Example: a 2000 by 1000 job
            // image has ratio 2, while the 2850 by 1510 job area has about 1.887. Their quotient
            // is above 1, so the image is fitted to the width.
            double oldAspectRatio = ((double)image.Size.Width / (double)image.Size.Height);
            double newAspectRatio = bounds.Width / (double)bounds.Height;

            if (oldAspectRatio / newAspectRatio > 1)
                return FitToWidth(bounds, image);
            else
                return FitToHeight(bounds, image);
        }

        /// <summary>
        /// Write a single string and highlight it's header (Setting left of the = sign) with a gray color.
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="setting"></param>
        /// <param name="graphics"></param>
        private void DrawText(Rectangle bounds, Tuple<string, string> setting, Graphics graphics)
        {
            // The name is drawn in headerBrush, and the value starts right after the measured
            // width of the name on the same line.
            string name = setting.Item1;
            string value = setting.Item2;
            Point location = bounds.Location;
            PointF location2 = (PointF)location;

            //Writing Settings Name
            if (!string.IsNullOrEmpty(name))
            {
                graphics.DrawString(name, this.settingsFont, this.headerBrush, location2);
                location2.X += graphics.MeasureString(name, this.settingsFont).Width;
            }
            //Writing Setting Value
            if (!string.IsNullOrEmpty(value))
            {
                // When the value is too wide, words are added one at a time, each followed by
                // StringTable entry 154. Adding stops at the first word that would push past the
                // limit, and only that single line is drawn; the remaining words are not drawn.
                if (graphics.MeasureString(value, this.settingsFont).Width > bounds.Width)
                {
                    string[] words = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    string line = "";
                    for (int i = 0; i < words.Length; i++)
                    {
                        float width = graphics.MeasureString(line + words[i], this.settingsFont).Width;
                        if (location2.X + width > bounds.Width)
                        {
                            break;
                        }
                        line = line + words[i] + StringTable.ReadString(154);

                    }
                    graphics.DrawString(line, this.settingsFont, this.textBrush, location2);
                }
                else
                {
                    graphics.DrawString(value, this.settingsFont, this.textBrush, location2);
                }
            }
        }

        /// <summary>
        /// Write a single string and don't highlight it's leading string.
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="text"></param>
        /// <param name="brush"></param>
        /// <param name="graphics"></param>
        private void DrawText(Rectangle bounds, string text, Brush brush, Graphics graphics)
        {
            // Wraps text at word boundaries onto as many lines as fit. The line step is
            // settingsFont.Size * 0.5 * 10, which is 30 pixels for the 6 mm font.
            SizeF strWdth = graphics.MeasureString(text, this.settingsFont);
            if (strWdth.Width > bounds.Width)
            {
                Queue<string> strQueue = new Queue<string>(text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                string str = "";
                int yOffset = bounds.Y;
                var offset = (int)(this.settingsFont.Size * 0.5F * 10F);
                while (strQueue.Count > 0)
                {
                    var term = strQueue.Dequeue();
                    // The word that overflows is not lost: it starts the next line. A first word
                    // wider than the bounds produces an empty first line.
                    if (graphics.MeasureString(str + term, this.settingsFont).Width > bounds.Width)
                    {
                        graphics.DrawString(str, this.settingsFont, brush, bounds.X, yOffset);
                        str = term + StringTable.ReadString(154);
                        yOffset += offset;
                        //It's the entire Height of the rendered character
                        if (yOffset + this.settingsFont.Size >= bounds.Bottom )
                        {
                            return;
                        }

                    }
                    else
                    {
                        str = str + term + StringTable.ReadString(154);
                    }
                }
                // Draws the last partial line that was still being built when the queue ran empty.
                if (str.Length > 0)
                {
                    graphics.DrawString(str, this.settingsFont, brush, bounds.X, yOffset);
                }

            }
            else
            {
                graphics.DrawString(text, this.settingsFont, brush, bounds.Location);
            }
        }

        /// <summary>
        /// Landscape Transformation
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        private float[] FitToWidth(Rectangle bounds, Image image)
        {
            // Used when the image is relatively wider than the bounds. Width is the bounds width
            // minus 20 pixels on each side, and height scales to match. With the 2000 by 1000
            // example the size is 2810 by 1405, and y = 290 + 755 - 702.5 = 342.5, which rounds to
            // even as 342.
            float[] Transform = new float[4];
            //X
            Transform[0] = bounds.X + 20F;
            //Width
            var newWidth = bounds.Size.Width - 40D;
            Transform[2] = (float)newWidth;
            float scaler = (float)(newWidth / image.Width);
            Transform[3] = image.Height * scaler;

            //Recalculate Y-Pos
            float differenceY = (bounds.Height / 2F) - (Transform[3] / 2F);
            Transform[1] = (float)Math.Round(bounds.Y + differenceY, MidpointRounding.ToEven);

            return Transform;
        }

        /// <summary>
        /// Splits the inset area into equal rows, one per setting. GetStats always supplies one
        /// entry, so that row takes the whole inset height; an empty list would throw
        /// DivideByZeroException in the integer division.
        /// </summary>
        private void DrawStats(Rectangle bounds, List<Tuple<string, string>> settings, Graphics graphics)
        {

            Rectangle rectangle = this.Inset(bounds);
            int rowHeight = rectangle.Height / settings.Count;
            for (int i = 0; i < settings.Count; i++)
            {
                Rectangle rectangle2 = new Rectangle(rectangle.X, rectangle.Y + (rowHeight * i), rectangle.Width, rowHeight);
                this.DrawText(rectangle2, settings[i], graphics);

            }
        }

        /// <summary>
        /// Shrinks a rectangle by 20 pixels on every side. Example: the 570 by 210 stats box
        /// becomes 530 by 170, moved 20 pixels right and down.
        /// </summary>
        private Rectangle Inset(Rectangle bounds)
        {
            int overset = 20;
            Rectangle result = new Rectangle()
            {
                X = bounds.X + overset,
                Y = bounds.Y + overset,
                Width = bounds.Width - (overset * 2),
                Height = bounds.Height - (overset * 2),
            };

            return result;
        }

        /// <summary>
        /// The name is empty, so DrawText draws only the description, with no gray header.
        /// </summary>
        private List<Tuple<string, string>> GetStats()
        {
            var source = new List<Tuple<string, string>>();
            source.Add(new Tuple<string, string>("", this.part.Description));
            return source;
        }
    }
}
