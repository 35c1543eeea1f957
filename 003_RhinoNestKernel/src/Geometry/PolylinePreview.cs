/*
 * Holds a set of polylines with a drawing color and line thickness, and turns a nested sheet into
 * a preview image. RenderSheet uses only the sheet's X and Y extents from the result to pick pixel
 * dimensions. It draws the supplied curves through PolylineRenderer, then returns what a
 * LabelRenderer built from the part record makes of that image.
 */
namespace Geometry
{
    internal class PolylinePreview
    {
        private System.Drawing.Color color;
        private System.Collections.Generic.List<Rhino.Geometry.Polyline> polylines;
        private float thickness;
        private const int MaxImageSize = 3840;
        /// <summary>
        /// Starts with an empty list and black, and the chained constructor then supplies a
        /// thickness of 1.
        /// </summary>
        internal PolylinePreview(
           )
            : this(
            new System.Collections.Generic.List<Rhino.Geometry.Polyline>(),
            System.Drawing.Color.Black)
        {
        }
        internal PolylinePreview(
           System.Collections.Generic.List<Rhino.Geometry.Polyline>
           polylines,
           System.Drawing.Color color)
            : this(
            polylines,
            color,
            1.0f)
        {
        }
        /// <summary>
        /// The given list is stored by reference through the property, so later changes to that
        /// list show in this preview.
        /// </summary>
        internal PolylinePreview(
           System.Collections.Generic.List<Rhino.Geometry.Polyline>
           polylines,
           System.Drawing.Color color,
           float thickness)
        {
            Polylines = polylines;
            Color = color;
            Thickness = thickness;
        }
        internal System.Drawing.Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color =
                value;
            }
        }
        internal System.Collections.Generic.List<Rhino.Geometry.Polyline>
        Polylines
        {
            get
            {
                return polylines;
            }
            set
            {
                polylines =
                value;
            }
        }
        internal float Thickness
        {
            get
            {
                return thickness;
            }
            set
            {
                thickness =
                value;
            }
        }
        internal static System.Drawing.Image
        RenderSheet(
           RhinoNestKernel.Nesting.SheetResult
           sheetResult,
            System.Collections.Generic.List<Rhino.Geometry.NurbsCurve>
           curves,
           string title,
           PartRecord
           partRecord)
        {
            double width = sheetResult.Sheet.LenX();

            double height = sheetResult.Sheet.LenY();
            int imageWidth = 256;
            int imageHeight = 256;
            // The longer side is scaled to 3840 pixels and the other kept in proportion: for a
            // 2000 by 1000 sheet the scale is 1.92, giving 3840 by 1920, and square sheets take
            // the else branch and scale by height.
            if (width / height > 1.0)
            {
                double scale = 3840.0 / width;
                // This branch truncates toward zero while the other rounds half to even, so a
                // fractional size can come out one pixel apart depending on orientation.
                imageWidth = (int)(width * scale);
                imageHeight = (int)(height * scale);
            }
            else
            {
                double scale = 3840.0 / height;
                imageWidth =
                System.Convert.ToInt32(
                System.Math.Round(width * scale, System.MidpointRounding.ToEven));
                imageHeight =
                System.Convert.ToInt32(
                System.Math.Round(height * scale, System.MidpointRounding.ToEven));
            }
            LabelRenderer labelRenderer = new LabelRenderer(partRecord);
            System.Drawing.Image image;
            // Curves are drawn at a fixed thickness of 1, not at any instance's Thickness.
            image =
            PolylineRenderer.
            RenderCurves(
           curves, imageWidth, imageHeight, 1.0f);
            return labelRenderer.RenderLabel(image);
        }
    }
}
