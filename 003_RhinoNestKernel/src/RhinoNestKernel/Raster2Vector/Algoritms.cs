using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace RhinoNestKernel.Raster2Vector
{
    /// <summary>
    /// Picture operations used by the raster to vector tracer.
    /// </summary>
    public static class Algoritms
    {
        /// <summary>
        /// Returns a new 32 bit picture with the colour of every pixel inverted (alpha is kept), so
        /// dark and light parts swap for the tracer. The source bitmap is left to the caller.
        /// </summary>
        public static Bitmap InvertImage(Bitmap image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            Bitmap result = CopyToArgb(image);
            int width = result.Width;
            int height = result.Height;

            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try
            {
                byte[] row = new byte[width * 4];
                for (int y = 0; y < height; y++)
                {
                    IntPtr line = data.Scan0 + y * data.Stride;
                    Marshal.Copy(line, row, 0, row.Length);

                    // Bytes are B, G, R, A: the three colours flip, alpha stays.
                    for (int i = 0; i < row.Length; i += 4)
                    {
                        row[i] = (byte)(255 - row[i]);
                        row[i + 1] = (byte)(255 - row[i + 1]);
                        row[i + 2] = (byte)(255 - row[i + 2]);
                    }

                    Marshal.Copy(row, 0, line, row.Length);
                }
            }
            finally
            {
                result.UnlockBits(data);
            }

            return result;
        }

        /// <summary>
        /// Copies any picture (indexed, 24 bit, ...) into a new 32 bit ARGB bitmap of the same
        /// pixel size, so its pixels can be read and written the same way.
        /// </summary>
        internal static Bitmap CopyToArgb(Image image)
        {
            var result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                result.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (Graphics graphics = Graphics.FromImage(result))
            {
                // Pixel for pixel: no blending, scaling or smoothing.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
            }

            return result;
        }
    }
}
