// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.DocObjects, the document's objects and
// their attributes, layers, materials, fonts and object references. Plain: no blocks are ever
// made (InstanceObject/InstanceDefinition exist as types only), materials and fonts are defaults.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    // RhinoCommon's bit values.
    [Flags]
    public enum ObjectType : uint
    {
        None = 0,
        Point = 1,
        Curve = 4,
        Surface = 8,
        Brep = 0x10,
        Mesh = 0x20,
        Annotation = 0x200,
        InstanceReference = 0x1000,
        TextDot = 0x2000,
        Hatch = 0x10000,
        Extrusion = 0x40000000,
        AnyObject = 0xFFFFFFFF
    }

    public enum ObjectColorSource
    {
        ColorFromLayer = 0,
        ColorFromObject = 1
    }

    public class ObjectAttributes
    {
        // Group indices, in the order the object joined them.
        internal List<int> Groups = new List<int>();

        public int LayerIndex { get; set; }
        public string Name { get; set; } = string.Empty;
        public Color ObjectColor { get; set; } = Color.Black;
        public ObjectColorSource ColorSource { get; set; } = ObjectColorSource.ColorFromLayer;

        public ObjectAttributes Duplicate()
        {
            var copy = (ObjectAttributes)MemberwiseClone();
            copy.Groups = new List<int>(Groups);
            return copy;
        }

        public int[] GetGroupList()
        {
            return Groups.ToArray();
        }
    }

    public class RhinoObject
    {
        internal RhinoObject(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes)
        {
            Document = doc;
            Id = Guid.NewGuid();
            Geometry = geometry;
            Attributes = attributes;
        }

        public Guid Id { get; internal set; }
        public RhinoDoc Document { get; }
        public GeometryBase Geometry { get; internal set; }
        public ObjectAttributes Attributes { get; internal set; }
        public bool IsDeleted { get; internal set; }
        public bool IsLocked { get; internal set; }
        internal bool IsHidden;
        internal bool IsSelected;

        public ObjectType ObjectType => Geometry?.ObjectType ?? ObjectType.None;
        public int GroupCount => Attributes.Groups.Count;

        public GeometryBase DuplicateGeometry()
        {
            return Geometry?.Duplicate();
        }

        public int[] GetGroupList()
        {
            return Attributes.GetGroupList();
        }

        // The material shows the colour the object is drawn with.
        public Material GetMaterial(bool frontMaterial)
        {
            var color = Attributes.ColorSource == ObjectColorSource.ColorFromObject
                ? Attributes.ObjectColor
                : Document.Layers.ColorOf(Attributes.LayerIndex);
            return new Material { DiffuseColor = color };
        }
    }

    // The object type of block instances; the stand-in never makes one.
    public class InstanceObject : RhinoObject
    {
        internal InstanceObject(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes)
            : base(doc, geometry, attributes)
        {
        }

        public InstanceDefinition InstanceDefinition { get; internal set; }
    }

    public class InstanceDefinition
    {
        internal InstanceDefinition()
        {
        }

        public string Name { get; internal set; } = string.Empty;

        public RhinoObject[] GetObjects()
        {
            return new RhinoObject[0];
        }
    }

    public class Layer
    {
        public Guid Id { get; internal set; } = Guid.NewGuid();
        public string Name { get; set; } = string.Empty;
        public Color Color { get; set; } = Color.Black;
        public Guid ParentLayerId { get; set; }
        public bool IsDeleted { get; internal set; }

        internal Layer Copy()
        {
            return (Layer)MemberwiseClone();
        }
    }

    public class Material
    {
        internal Color DiffuseColor = Color.White;

        public static Material DefaultMaterial => new Material();
    }

    // A font of the document's font table.
    public class Font
    {
        internal Font(string faceName)
        {
            FaceName = faceName;
        }

        internal string FaceName;

        public override string ToString()
        {
            return FaceName;
        }
    }

    public class ObjRef
    {
        private readonly RhinoObject _object;

        public ObjRef(Guid id)
        {
            ObjectId = id;
        }

        public ObjRef(RhinoObject rhinoObject)
        {
            _object = rhinoObject;
            ObjectId = rhinoObject?.Id ?? Guid.Empty;
        }

        public Guid ObjectId { get; }

        // The referenced object, or null when it is not (or no longer) in the document.
        public RhinoObject Object()
        {
            return _object ?? RhinoDoc.ActiveDoc.Objects.Find(ObjectId);
        }
    }

    public class ObjectEnumeratorSettings
    {
        // True: hidden objects are left out.
        public bool VisibleFilter { get; set; }
    }
}
