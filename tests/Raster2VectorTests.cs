using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using Rhino.Geometry;
using RhinoNestKernel.Raster2Vector;
using Xunit;

namespace Tests
{
    public class Raster2VectorTests
    {
        /// <summary>
        /// A 40 x 30 rectangle and a ring (radii 30 and 15) in black on a white 160 x 120 PNG.
        /// </summary>
        private static string DrawPicture()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var picture = new Bitmap(160, 120))
            {
                using (Graphics graphics = Graphics.FromImage(picture))
                {
                    graphics.SmoothingMode = SmoothingMode.None;
                    graphics.Clear(Color.White);
                    graphics.FillRectangle(Brushes.Black, 10, 10, 40, 30);
                    graphics.FillEllipse(Brushes.Black, 70, 30, 60, 60);
                    graphics.FillEllipse(Brushes.White, 85, 45, 30, 30);
                }

                picture.Save(file);
            }

            return file;
        }

        [Fact]
        public void RectangleAndRingTraceToThreeClosedCurves()
        {
            string file = DrawPicture();
            try
            {
                var tracer = new Raster2Vector { ImageFile = file };
                tracer.Compute();

                // Model units, y up (y = 120 - row): area, box, and perimeter (area may be off by a
                // pixel along it).
                var expected = new[]
                {
                    new { Area = 1200.0, MinX = 10.0, MinY = 80.0, MaxX = 50.0, MaxY = 110.0, Perimeter = 140.0 },
                    new { Area = Math.PI * 900, MinX = 70.0, MinY = 30.0, MaxX = 130.0, MaxY = 90.0, Perimeter = Math.PI * 60 },
                    new { Area = Math.PI * 225, MinX = 85.0, MinY = 45.0, MaxX = 115.0, MaxY = 75.0, Perimeter = Math.PI * 30 },
                };

                Assert.Equal(3, tracer.Curves.Count);
                foreach (var shape in expected)
                {
                    Curve curve = tracer.Curves.Single(c => Math.Abs(c.GetBoundingBox(true).Min.X - shape.MinX) < 1.0);
                    BoundingBox box = curve.GetBoundingBox(true);

                    Assert.True(curve.IsClosed);
                    Assert.InRange(box.Min.X, shape.MinX - 1, shape.MinX + 1);
                    Assert.InRange(box.Min.Y, shape.MinY - 1, shape.MinY + 1);
                    Assert.InRange(box.Max.X, shape.MaxX - 1, shape.MaxX + 1);
                    Assert.InRange(box.Max.Y, shape.MaxY - 1, shape.MaxY + 1);
                    Assert.InRange(AreaMassProperties.Compute(curve).Area, shape.Area - shape.Perimeter, shape.Area + shape.Perimeter);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CancelledRunLeavesNoCurves()
        {
            string file = DrawPicture();
            try
            {
                var tracer = new Raster2Vector { ImageFile = file };
                bool finished = false;
                tracer.OnCompute += (sender, e) => tracer.Cancel();
                tracer.OnComputeFinish += (sender, e) => finished = true;

                tracer.Compute();

                Assert.True(finished);
                Assert.NotNull(tracer.Curves);
                Assert.Empty(tracer.Curves);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
