// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.Display, the display pipeline, its
// events, materials and the one view (a top view). Plain: there is no renderer, so nothing raises
// the pipeline's events, Draw* calls draw nothing and a captured view is a blank bitmap.
using System;
using System.Drawing;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class DisplayPipeline
    {
        internal DisplayPipeline()
        {
        }

        public static event EventHandler<DrawEventArgs> DrawOverlay;
        public static event EventHandler<DrawEventArgs> PostDrawObjects;
        public static event EventHandler<CalculateBoundingBoxEventArgs> CalculateBoundingBox;
        public static event EventHandler<CalculateBoundingBoxEventArgs> CalculateBoundingBoxZoomExtents;

        public DisplayPipelineAttributes DisplayPipelineAttributes { get; } = new DisplayPipelineAttributes();

        public void DrawCurve(Curve curve, Color color)
        {
        }

        public void DrawCurve(Curve curve, Color color, int thickness)
        {
        }

        public void DrawBrepShaded(Brep brep, DisplayMaterial material)
        {
        }

        public void DrawBrepWires(Brep brep, Color color)
        {
        }

        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material)
        {
        }

        public void DrawMeshWires(Mesh mesh, Color color)
        {
        }

        public void DrawDot(Point3d worldPosition, string text)
        {
        }

        public void Draw3dText(string text, Color color, Plane textPlane, double height, string fontface)
        {
        }

        public void DrawObject(RhinoObject rhinoObject, Transform xform)
        {
        }

        public void PushModelTransform(Transform xform)
        {
        }

        public void PopModelTransform()
        {
        }
    }

    // Plain data: the look of a wireframe view.
    public class DisplayPipelineAttributes
    {
        internal DisplayPipelineAttributes()
        {
        }

        public string EnglishName => "Wireframe";
        public Color CurveColor { get; set; } = Color.Black;
        public int CurveThickness { get; set; } = 1;
        public bool ShadingEnabled { get; set; }
        public bool ShowCurves { get; set; } = true;
        public bool XrayAllObjects { get; set; }
    }

    public class DrawEventArgs : EventArgs
    {
        internal DrawEventArgs(DisplayPipeline display)
        {
            Display = display;
        }

        public DisplayPipeline Display { get; }
    }

    public class CalculateBoundingBoxEventArgs : DrawEventArgs
    {
        internal CalculateBoundingBoxEventArgs(DisplayPipeline display)
            : base(display)
        {
        }

        // Nothing raises the events that carry these, so no box is collected.
        public void IncludeBoundingBox(BoundingBox box)
        {
        }
    }

    // Plain data.
    public class DisplayMaterial
    {
        public DisplayMaterial()
        {
        }

        public DisplayMaterial(Material material)
        {
            if (material != null)
                Diffuse = material.DiffuseColor;
        }

        public DisplayMaterial(Color diffuse)
        {
            Diffuse = diffuse;
        }

        public DisplayMaterial(Color diffuse, double transparency)
        {
            Diffuse = diffuse;
            Transparency = transparency;
        }

        public Color Diffuse { get; set; } = Color.White;
        public Color Ambient { get; set; } = Color.Black;
        public Color Specular { get; set; } = Color.White;
        public Color Emission { get; set; } = Color.Black;
        public double Transparency { get; set; }
        public bool IsTwoSided { get; set; }

        // No renderer, so the texture is not kept; true when the file exists.
        public bool SetBitmapTexture(string filename, bool front)
        {
            return System.IO.File.Exists(filename);
        }
    }

    public class DisplayModeDescription
    {
        private readonly string _englishName;

        private DisplayModeDescription(string englishName)
        {
            _englishName = englishName;
        }

        public static DisplayModeDescription FindByName(string englishName)
        {
            return new DisplayModeDescription(englishName);
        }

        public override string ToString()
        {
            return _englishName;
        }
    }

    public class RhinoView
    {
        internal RhinoView(RhinoDoc doc)
        {
            ActiveViewport = new RhinoViewport(doc);
        }

        public RhinoViewport ActiveViewport { get; }

        // No renderer: the capture is the empty view, a bitmap of the viewport's size in the
        // background colour.
        public Bitmap CaptureToBitmap(DisplayModeDescription mode)
        {
            var bitmap = new Bitmap(ActiveViewport.Width, ActiveViewport.Height);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Rhino.ApplicationSettings.AppearanceSettings.ViewportBackgroundColor);
            return bitmap;
        }

        public void Redraw()
        {
        }
    }

    // A top view: screen x goes along world X, screen y down along world -Y, around a centre
    // point at a number of model units per pixel. ZoomExtents fits the visible objects.
    public class RhinoViewport
    {
        private readonly RhinoDoc _doc;
        private double _centerX, _centerY;
        private double _unitsPerPixel = 0.1;

        internal RhinoViewport(RhinoDoc doc)
        {
            _doc = doc;
        }

        internal int Width => 800;
        internal int Height => 600;

        public bool ConstructionGridVisible { get; set; } = true;
        public bool ConstructionAxesVisible { get; set; } = true;

        public bool ZoomExtents()
        {
            var box = BoundingBox.Empty;
            foreach (var obj in _doc.Objects.GetObjectList(new ObjectEnumeratorSettings { VisibleFilter = true }))
                box.Union(obj.Geometry?.GetBoundingBox(true) ?? BoundingBox.Empty);
            if (!box.IsValid)
                return true;
            _centerX = (box.Min.X + box.Max.X) / 2;
            _centerY = (box.Min.Y + box.Max.Y) / 2;
            var sizeX = box.Max.X - box.Min.X;
            var sizeY = box.Max.Y - box.Min.Y;
            // A 10% margin; a point-like box keeps a sensible scale.
            var scale = Math.Max(sizeX / Width, sizeY / Height) * 1.1;
            if (scale > 0)
                _unitsPerPixel = scale;
            return true;
        }

        // The vertical line (from above down) through the world point under the screen point.
        public bool GetFrustumLine(double screenX, double screenY, out Line worldLine)
        {
            var x = _centerX + (screenX - Width / 2.0) * _unitsPerPixel;
            var y = _centerY - (screenY - Height / 2.0) * _unitsPerPixel;
            worldLine = new Line(new Point3d(x, y, 1.0e4), new Point3d(x, y, -1.0e4));
            return true;
        }
    }
}
