// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.Runtime.CommonObject and
// Rhino.Geometry.GeometryBase, the bases of all geometry. Plain: no native handles or
// serialization; a duplicate is a member-wise copy whose subclasses copy their own lists.
using Rhino.Collections;

namespace Rhino.Runtime
{
    public abstract class CommonObject
    {
        ArchivableDictionary _userDictionary = new ArchivableDictionary();

        public virtual bool IsValid => true;

        public ArchivableDictionary UserDictionary => _userDictionary ?? (_userDictionary = new ArchivableDictionary());

        // Called on a fresh MemberwiseClone: the base gives the copy its own user dictionary;
        // subclasses (calling base) replace their own reference-type fields with copies.
        protected virtual void DeepCopy()
        {
            _userDictionary = _userDictionary?.Copy() ?? new ArchivableDictionary();
        }

        internal CommonObject CloneDeep()
        {
            CommonObject copy = (CommonObject)MemberwiseClone();
            copy.DeepCopy();
            return copy;
        }
    }
}

namespace Rhino.Geometry
{
    public abstract class GeometryBase : Rhino.Runtime.CommonObject
    {
        public GeometryBase Duplicate()
        {
            return (GeometryBase)CloneDeep();
        }

        public abstract Rhino.DocObjects.ObjectType ObjectType { get; }

        public virtual bool HasBrepForm => false;

        public abstract BoundingBox GetBoundingBox(bool accurate);

        // The box aligned to the plane: a duplicate is moved into the plane's coordinates, its
        // world box taken there and carried back. Returns the box in plane coordinates.
        public BoundingBox GetBoundingBox(Plane plane, out Box worldBox)
        {
            worldBox = new Box();
            if (!plane.IsValid)
            {
                return BoundingBox.Unset;
            }
            GeometryBase copy = Duplicate();
            if (!copy.Transform(Geometry.Transform.ChangeBasis(Plane.WorldXY, plane)))
            {
                return BoundingBox.Unset;
            }
            BoundingBox planeBox = copy.GetBoundingBox(true);
            if (planeBox.IsValid)
            {
                worldBox = new Box(plane, planeBox);
            }
            return planeBox;
        }

        public abstract bool Transform(Transform xform);

        public bool Translate(Vector3d translationVector)
        {
            return Transform(Geometry.Transform.Translation(translationVector));
        }

        public bool Rotate(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            return Transform(Geometry.Transform.Rotation(angleRadians, rotationAxis, rotationCenter));
        }

        // Uniform scale about the world origin.
        public bool Scale(double scaleFactor)
        {
            return Transform(Geometry.Transform.Scale(Point3d.Origin, scaleFactor));
        }
    }
}
