// Stand-in for Grasshopper (the host's visual-programming add-on): goo, the wrappers that carry
// values between components (integers, curves, breps, meshes, geometry groups), with the casts
// the solver uses to hand each input to SolveInstance in the type asked for. Plain: no canvas,
// no preview, no baking of single goo.
using System;
using System.Collections.Generic;
using System.Globalization;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        string TypeName { get; }
        bool CastFrom(object source);
        bool CastTo<Q>(out Q target);
    }

    public interface IGH_GeometricGoo : IGH_Goo
    {
        Guid ReferenceID { get; set; }
        IGH_GeometricGoo DuplicateGeometry();
        BoundingBox GetBoundingBox(Transform xform);
        IGH_GeometricGoo Transform(Transform xform);
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        T m_value;

        protected GH_Goo()
        {
        }

        protected GH_Goo(T internal_data)
        {
            m_value = internal_data;
        }

        public virtual T Value
        {
            get => m_value;
            set => m_value = value;
        }

        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();

        // Takes a value of the wrapped type, or the value of another goo that holds one.
        public virtual bool CastFrom(object source)
        {
            if (source is T value)
            {
                Value = value;
                return true;
            }
            if (source is IGH_Goo goo && goo.CastTo(out T inner))
            {
                Value = inner;
                return true;
            }
            return false;
        }

        // Gives the wrapped value when it is of the type asked for.
        public virtual bool CastTo<Q>(out Q target)
        {
            if (Value is Q value)
            {
                target = value;
                return true;
            }
            target = default(Q);
            return false;
        }

        public virtual bool Read(GH_IReader reader)
        {
            return true;
        }

        public virtual bool Write(GH_IWriter writer)
        {
            return true;
        }

        public override string ToString()
        {
            return Value == null ? "Null " + TypeName : Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer()
        {
        }

        public GH_Integer(int internal_data) : base(internal_data)
        {
        }

        public override bool IsValid => true;
        public override string TypeName => "Integer";
        public override string TypeDescription => "A 32-bit signed integer";
        public override IGH_Goo Duplicate() => new GH_Integer(Value);

        // Integers, whole-number text, other numbers (rounded) and booleans (1/0).
        public override bool CastFrom(object source)
        {
            if (!Conversion.TryPlain(Conversion.Unwrap(source), typeof(int), out object value))
            {
                return false;
            }
            Value = (int)value;
            return true;
        }
    }

    // Geometry goo: the value is the geometry, ReferenceID the document object it came from.
    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo where T : GeometryBase
    {
        protected GH_GeometricGoo()
        {
        }

        protected GH_GeometricGoo(T internal_data) : base(internal_data)
        {
        }

        public Guid ReferenceID { get; set; }

        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => typeof(T).Name;
        public override string TypeDescription => "Geometry of the type " + typeof(T).Name;
        public override IGH_Goo Duplicate() => DuplicateGeometry();

        // The same goo around a copy of the geometry (the reference id is kept).
        public virtual IGH_GeometricGoo DuplicateGeometry()
        {
            var copy = (GH_GeometricGoo<T>)MemberwiseClone();
            copy.Value = (T)Value?.Duplicate();
            return copy;
        }

        // A moved copy; it no longer stands for the document object, so it has no reference id.
        public virtual IGH_GeometricGoo Transform(Transform xform)
        {
            var copy = (GH_GeometricGoo<T>)DuplicateGeometry();
            copy.ReferenceID = Guid.Empty;
            copy.Value?.Transform(xform);
            return copy;
        }

        public virtual BoundingBox GetBoundingBox(Transform xform)
        {
            if (Value == null)
            {
                return BoundingBox.Empty;
            }
            if (xform.Equals(Rhino.Geometry.Transform.Identity))
            {
                return Value.GetBoundingBox(true);
            }
            GeometryBase moved = Value.Duplicate();
            moved.Transform(xform);
            return moved.GetBoundingBox(true);
        }

        public override string ToString()
        {
            return Value == null ? "Null " + TypeName : TypeName;
        }
    }

    public class GH_Curve : GH_GeometricGoo<Curve>
    {
        public GH_Curve()
        {
        }

        public GH_Curve(Curve curve) : base(curve)
        {
        }
    }

    public class GH_Brep : GH_GeometricGoo<Brep>
    {
        public GH_Brep(Brep brep) : base(brep)
        {
        }
    }

    public class GH_Mesh : GH_GeometricGoo<Mesh>
    {
        public GH_Mesh(Mesh mesh) : base(mesh)
        {
        }
    }

    // Several geometric goo kept and moved together.
    public class GH_GeometryGroup : IGH_GeometricGoo
    {
        readonly List<IGH_GeometricGoo> m_objects = new List<IGH_GeometricGoo>();

        public GH_GeometryGroup()
        {
        }

        public List<IGH_GeometricGoo> Objects => m_objects;

        public Guid ReferenceID { get; set; }
        public string TypeName => "Group";

        public IGH_GeometricGoo DuplicateGeometry()
        {
            var copy = new GH_GeometryGroup { ReferenceID = ReferenceID };
            m_objects.ForEach(o => copy.m_objects.Add(o?.DuplicateGeometry()));
            return copy;
        }

        // A moved copy of the group; the objects in this group stay where they are.
        public IGH_GeometricGoo Transform(Transform xform)
        {
            var copy = new GH_GeometryGroup();
            m_objects.ForEach(o => copy.m_objects.Add(o?.Transform(xform)));
            return copy;
        }

        public BoundingBox GetBoundingBox(Transform xform)
        {
            BoundingBox box = BoundingBox.Empty;
            m_objects.ForEach(o =>
            {
                if (o != null)
                {
                    box.Union(o.GetBoundingBox(xform));
                }
            });
            return box;
        }

        // A group takes the objects of another group, or one geometric object (goo or geometry).
        public bool CastFrom(object source)
        {
            if (source is GH_GeometryGroup group)
            {
                m_objects.AddRange(group.m_objects);
                return true;
            }
            IGH_GeometricGoo goo = source as IGH_GeometricGoo ?? Conversion.Wrap(source as GeometryBase);
            if (goo == null)
            {
                return false;
            }
            m_objects.Add(goo);
            return true;
        }

        public bool CastTo<Q>(out Q target)
        {
            if (this is Q self)
            {
                target = self;
                return true;
            }
            target = default(Q);
            return false;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Group ({0} objects)", m_objects.Count);
        }
    }
}
