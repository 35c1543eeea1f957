using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using RNLocalization;

namespace RhinoNest.UI.SelectGeometry
{
    /// <summary>
    /// A button that picks the panel's input: document objects of GeometryType (curves also
    /// filtered by CurveType) through the host's object prompt, or an image file. The picked
    /// objects are kept by id and geometry, and SelectedGeometry is raised.
    /// </summary>
    public class SelectGeometry : UserControl
    {
        private readonly Button selectButton;
        private readonly Label countLabel;

        public SelectGeometry()
        {
            selectButton = new Button { Dock = DockStyle.Left, Width = 160 };
            countLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            selectButton.Click += (s, e) => Select();
            Controls.Add(countLabel);
            Controls.Add(selectButton);
            Padding = new Padding(4);
            ResetControl();
        }

        public event EventHandler<GeometryArgs> SelectedGeometry;
        public event EventHandler StartSelecting;
        public event EventHandler FinishSelecting;

        public GeometryType GeometryType { get; set; }
        public CurveType CurveType { get; set; }
        public string CustomDisplayText { get; set; }
        public string CustomToolTipMainText { get; set; }
        public string CustomToolTipTopLeftText { get; set; }
        public string CustomToolTipTopRightText { get; set; }
        public string CustomToolTipBottomLeftText { get; set; }
        public string CustomToolTipBottomRightText { get; set; }
        public bool Flash { get; set; }
        public bool Flip { get; set; }
        public bool HideElements { get; set; }
        public bool HideMainButton { get; set; }
        public string ImagePath { get; set; }
        public bool IsSelecting { get; set; }
        public bool LoadDefaultElement { get; set; }
        public bool LockElements { get; set; }
        public bool QuantityInterval { get; set; }
        /// <summary>The most objects to pick; 0 for any number.</summary>
        public uint QuantityToSelect { get; set; }
        public bool Required { get; set; }
        public bool RhinoMold { get; set; }
        public bool ShowFlipButton { get; set; }
        public bool ShowTextInViewport { get; set; }
        public bool SubObjectSelection { get; set; }
        public Image Texture { get; set; }
        public bool WorkAsButton { get; set; }

        public List<Guid> ObjectsID { get; private set; }
        public List<Guid> CurvesID { get; private set; }
        public List<Curve> Curves { get; private set; }
        public List<Brep> Breps { get; private set; }
        public List<Mesh> Meshes { get; private set; }

        /// <summary>Forgets the picked objects and image.</summary>
        public void ResetControl()
        {
            ObjectsID = new List<Guid>();
            CurvesID = new List<Guid>();
            Curves = new List<Curve>();
            Breps = new List<Brep>();
            Meshes = new List<Mesh>();
            ImagePath = null;
            ShowCount();
        }

        /// <summary>
        /// Takes the given objects, or the document's selected ones when ids is null, as the
        /// picked objects; raiseEvent raises SelectedGeometry.
        /// </summary>
        public void LoadRhinoPreSelectedGeometry(IEnumerable<Guid> ids, bool raiseEvent)
        {
            var doc = RhinoDoc.ActiveDoc;
            var objects = ids == null
                ? doc.Objects.GetSelectedObjects(false, false).Where(Accepts).ToList()
                : ids.Select(id => doc.Objects.Find(id)).Where(o => o != null).ToList();
            Load(objects);
            if (raiseEvent && objects.Any())
                SelectedGeometry?.Invoke(this, new GeometryArgs(Flip));
        }

        /// <summary>Picks the input: an image file, or objects at the host's object prompt.</summary>
        public void Select()
        {
            if (GeometryType == GeometryType.Image)
            {
                // No filter: the localized image filter text has an odd number of '|' parts, which
                // the dialog refuses.
                using (var dialog = new OpenFileDialog { Title = Localize.sSelect_an_image })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    ImagePath = dialog.FileName;
                }
                ShowCount();
                SelectedGeometry?.Invoke(this, new GeometryArgs(Flip));
                return;
            }

            IsSelecting = true;
            StartSelecting?.Invoke(this, EventArgs.Empty);
            var go = new GetObject { GeometryFilter = Filter(), SubObjectSelect = SubObjectSelection };
            go.SetCommandPrompt(CustomDisplayText ?? ButtonText());
            var result = go.GetMultiple(1, (int)QuantityToSelect);
            IsSelecting = false;
            if (result == GetResult.Object)
            {
                Load(go.Objects().Select(o => o.Object()).Where(Accepts).ToList());
                SelectedGeometry?.Invoke(this, new GeometryArgs(Flip));
            }
            FinishSelecting?.Invoke(this, EventArgs.Empty);
        }

        private void Load(List<RhinoObject> objects)
        {
            ResetControl();
            foreach (var obj in objects)
            {
                ObjectsID.Add(obj.Id);
                if (obj.Geometry is Curve curve)
                {
                    CurvesID.Add(obj.Id);
                    Curves.Add(curve);
                }
                else if (obj.Geometry is Brep brep)
                    Breps.Add(brep);
                else if (obj.Geometry is Extrusion extrusion)
                    Breps.Add(extrusion.ToBrep());
                else if (obj.Geometry is Mesh mesh)
                    Meshes.Add(mesh);
            }
            ShowCount();
        }

        private ObjectType Filter()
        {
            switch (GeometryType)
            {
                case GeometryType.Curve: return ObjectType.Curve;
                case GeometryType.Mesh: return ObjectType.Mesh;
                case GeometryType.Brep: return ObjectType.Brep | ObjectType.Extrusion;
                case GeometryType.Surface: return ObjectType.Surface;
                case GeometryType.Point: return ObjectType.Point;
                default: return ObjectType.AnyObject;
            }
        }

        /// <summary>Of the picked type and, for curves, of CurveType.</summary>
        private bool Accepts(RhinoObject obj)
        {
            if (Filter() != ObjectType.AnyObject && (Filter() & obj.ObjectType) == 0)
                return false;
            var curve = obj.Geometry as Curve;
            if (curve == null || CurveType == CurveType.Any)
                return true;
            var planar = curve.IsPlanar(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            switch (CurveType)
            {
                case CurveType.Open: return !curve.IsClosed;
                case CurveType.Closed: return curve.IsClosed;
                case CurveType.Plannar: return planar;
                case CurveType.NonPlanar: return !planar;
                case CurveType.OpenPlanar: return !curve.IsClosed && planar;
                case CurveType.ClosedPlanar: return curve.IsClosed && planar;
                case CurveType.OpenNonPlanar: return !curve.IsClosed && !planar;
                default: return curve.IsClosed && !planar;
            }
        }

        private string ButtonText()
        {
            switch (GeometryType)
            {
                case GeometryType.Curve: return Localize.sSelect_Curves;
                case GeometryType.Mesh: return Localize.sSelect_meshes;
                case GeometryType.Brep: return Localize.sSelect_polysurfaces_and_solids;
                case GeometryType.Surface: return Localize.sSelect_surfaces;
                case GeometryType.Image: return Localize.sSelect_an_image;
                default: return Localize.sSelect_Objects;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowCount();
        }

        private void ShowCount()
        {
            selectButton.Text = CustomDisplayText ?? ButtonText();
            countLabel.Text = GeometryType == GeometryType.Image
                ? System.IO.Path.GetFileName(ImagePath ?? string.Empty)
                : ObjectsID.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
