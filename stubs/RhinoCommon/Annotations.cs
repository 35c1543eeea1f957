// Stand-in for RhinoCommon (the CAD host's SDK): annotation and other non-curve geometry:
// AnnotationBase, TextEntity (its glyph outlines come from System.Drawing's GraphicsPath),
// TextDot, Hatch (kept as its boundary curves), Point and InstanceReferenceGeometry.
// Plain: no dimension styles, fonts are the system's sans-serif; a hatch has no pattern.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Rhino.Geometry
{
    public abstract class AnnotationBase : GeometryBase
    {
        internal AnnotationBase()
        {
        }

        public Plane Plane { get; set; } = Plane.WorldXY;

        public string Text { get; set; } = string.Empty;

        public double TextHeight { get; set; } = 1.0;

        public override Rhino.DocObjects.ObjectType ObjectType => Rhino.DocObjects.ObjectType.Annotation;

        // The plane's origin and axes go through the transform; the height follows the scale of
        // the Y axis.
        public override bool Transform(Transform xform)
        {
            Plane p = Plane;
            Point3d o = p.Origin, x = p.Origin + p.XAxis, y = p.Origin + p.YAxis;
            o.Transform(xform);
            x.Transform(xform);
            y.Transform(xform);
            Vector3d vx = x - o, vy = y - o;
            double scale = vy.Length;
            var moved = new Plane(o, vx, vy);
            if (!moved.IsValid)
            {
                return false;
            }
            Plane = moved;
            TextHeight *= scale;
            return true;
        }
    }

    public class TextEntity : AnnotationBase
    {
        public TextEntity()
        {
        }

        // Index into the document's font table; the outlines always use the system sans-serif.
        public int FontIndex { get; set; }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            Curve[] outlines = Explode();
            if (outlines.Length == 0)
            {
                return new BoundingBox(Plane.Origin, Plane.Origin);
            }
            BoundingBox box = outlines[0].GetBoundingBox(accurate);
            foreach (Curve c in outlines.Skip(1))
            {
                box.Union(c.GetBoundingBox(accurate));
            }
            return box;
        }

        // The glyph outlines as closed curves: capital letters TextHeight tall, the first line's
        // baseline on the plane's X axis from its origin, Y up.
        public Curve[] Explode()
        {
            var result = new List<Curve>();
            if (string.IsNullOrEmpty(Text) || !(TextHeight > 0))
            {
                return result.ToArray();
            }
            const float em = 100f;
            FontFamily family = FontFamily.GenericSansSerif;
            using (var path = new GraphicsPath())
            using (var format = new StringFormat(StringFormat.GenericTypographic))
            {
                double capHeight = CapHeight(family, em, format);
                double scale = TextHeight / capHeight;
                double ascent = em * family.GetCellAscent(FontStyle.Regular) / (double)family.GetEmHeight(FontStyle.Regular);
                path.AddString(Text, family, (int)FontStyle.Regular, em, new PointF(0, 0), format);
                path.Flatten(new Matrix(), (float)Math.Max(0.02, Math.Min(0.25, 0.002 / scale)));
                PointF[] pts = path.PathPoints;
                byte[] types = path.PathTypes;
                Plane plane = Plane;
                var figure = new List<Point3d>();
                for (int i = 0; i <= pts.Length; i++)
                {
                    bool start = i == pts.Length || (types[i] & 0x07) == 0;
                    if (start && figure.Count > 0)
                    {
                        if (figure.Count >= 3)
                        {
                            if (figure[0] != figure[figure.Count - 1])
                            {
                                figure.Add(figure[0]);
                            }
                            result.Add(new PolylineCurve(figure));
                        }
                        figure = new List<Point3d>();
                    }
                    if (i == pts.Length)
                    {
                        break;
                    }
                    double u = pts[i].X * scale, v = (ascent - pts[i].Y) * scale;
                    Point3d p = plane.PointAt(u, v, 0);
                    if (figure.Count == 0 || figure[figure.Count - 1].DistanceTo(p) > 0)
                    {
                        figure.Add(p);
                    }
                }
            }
            return result.ToArray();
        }

        static double _capHeight;

        static double CapHeight(FontFamily family, float em, StringFormat format)
        {
            if (_capHeight > 0)
            {
                return _capHeight;
            }
            using (var h = new GraphicsPath())
            {
                h.AddString("H", family, (int)FontStyle.Regular, em, new PointF(0, 0), format);
                RectangleF r = h.GetBounds();
                _capHeight = r.Height > 0 ? r.Height : em * 0.7;
            }
            return _capHeight;
        }
    }

    public class TextDot : GeometryBase
    {
        public TextDot(string text, Point3d location)
        {
            Text = text;
            Point = location;
        }

        public Point3d Point { get; set; }

        public string Text { get; set; }

        public override Rhino.DocObjects.ObjectType ObjectType => Rhino.DocObjects.ObjectType.TextDot;

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Point, Point);

        public override bool Transform(Transform xform)
        {
            Point3d p = Point;
            p.Transform(xform);
            Point = p;
            return true;
        }
    }

    // A hatch kept as its boundary: outer loops and inner (hole) loops.
    public class Hatch : GeometryBase
    {
        List<Curve> _outer, _inner;

        internal Hatch(IEnumerable<Curve> outer, IEnumerable<Curve> inner)
        {
            _outer = (outer ?? Enumerable.Empty<Curve>()).Where(c => c != null).Select(c => c.DuplicateCurve()).ToList();
            _inner = (inner ?? Enumerable.Empty<Curve>()).Where(c => c != null).Select(c => c.DuplicateCurve()).ToList();
        }

        public override Rhino.DocObjects.ObjectType ObjectType => Rhino.DocObjects.ObjectType.Hatch;

        protected override void DeepCopy()
        {
            base.DeepCopy();
            _outer = _outer.Select(c => c.DuplicateCurve()).ToList();
            _inner = _inner.Select(c => c.DuplicateCurve()).ToList();
        }

        public Curve[] Get3dCurves(bool outer)
        {
            return (outer ? _outer : _inner).Select(c => c.DuplicateCurve()).ToArray();
        }

        // A solid fill explodes to its boundary curves.
        public GeometryBase[] Explode()
        {
            return _outer.Concat(_inner).Select(c => (GeometryBase)c.DuplicateCurve()).ToArray();
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            BoundingBox box = BoundingBox.Empty;
            bool first = true;
            foreach (Curve c in _outer.Concat(_inner))
            {
                if (first)
                {
                    box = c.GetBoundingBox(accurate);
                    first = false;
                }
                else
                {
                    box.Union(c.GetBoundingBox(accurate));
                }
            }
            return box;
        }

        public override bool Transform(Transform xform)
        {
            foreach (Curve c in _outer.Concat(_inner))
            {
                c.Transform(xform);
            }
            return true;
        }
    }

    public class Point : GeometryBase
    {
        internal Point(Point3d location)
        {
            Location = location;
        }

        internal Point3d Location { get; set; }

        public override Rhino.DocObjects.ObjectType ObjectType => Rhino.DocObjects.ObjectType.Point;

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Location, Location);

        public override bool Transform(Transform xform)
        {
            Point3d p = Location;
            p.Transform(xform);
            Location = p;
            return true;
        }
    }

    // A block instance: the definition's id and the transform that places it.
    public class InstanceReferenceGeometry : GeometryBase
    {
        internal InstanceReferenceGeometry(Guid instanceDefinitionId, Transform transform)
        {
            ParentIdefId = instanceDefinitionId;
            Xform = transform;
        }

        public Guid ParentIdefId { get; }

        public Transform Xform { get; private set; }

        public override Rhino.DocObjects.ObjectType ObjectType => Rhino.DocObjects.ObjectType.InstanceReference;

        // The definition's geometry is the document's, so the instance alone has no extent.
        public override BoundingBox GetBoundingBox(bool accurate) => BoundingBox.Empty;

        public override bool Transform(Transform xform)
        {
            Xform = xform * Xform;
            return true;
        }
    }
}
