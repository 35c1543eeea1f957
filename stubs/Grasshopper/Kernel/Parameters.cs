// Stand-in for Grasshopper (the host's visual-programming add-on): the parameter types behind
// the Add*Parameter calls (integer with named values, number, boolean, text, point, vector,
// curve, geometry, group, generic). Plain: no canvas, no menus; each converts what it is given.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Parameters
{
    // Integers as GH_Integer; a named value's name (any case) stands for its integer.
    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        readonly List<KeyValuePair<string, int>> m_named = new List<KeyValuePair<string, int>>();

        public Param_Integer() : base(new GH_InstanceDescription("Integer", "Int", "Integer numbers", "Params", "Primitive"))
        {
        }

        public override Guid ComponentGuid => new Guid("a1173136-4bf4-4ad0-9339-1d1e25750fef");

        public void AddNamedValue(string name, int value)
        {
            m_named.Add(new KeyValuePair<string, int>(name, value));
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_Integer value)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Plural(ref List<GH_Integer> values)
        {
            return GH_GetterResult.cancel;
        }

        internal override bool TryConvert(object source, out object result)
        {
            if (source is string text)
            {
                KeyValuePair<string, int> named = m_named.Find(n => string.Equals(n.Key, text.Trim(), StringComparison.OrdinalIgnoreCase));
                if (named.Key != null)
                {
                    result = new GH_Integer(named.Value);
                    return true;
                }
            }
            return base.TryConvert(source, out result);
        }
    }

    // The plain parameters keep plain values (double, bool, string, Point3d, Vector3d).
    public class Param_Number : GH_Param<IGH_Goo>
    {
        public Param_Number() : base(new GH_InstanceDescription("Number", "Num", "Numbers", "Params", "Primitive"))
        {
        }

        public override Guid ComponentGuid => new Guid("a27b2869-cbbb-4a7c-a1d1-5355eea4ba09");

        internal override bool TryConvert(object source, out object result)
        {
            return Conversion.TryPlain(Conversion.Unwrap(source), typeof(double), out result);
        }
    }

    public class Param_Boolean : GH_Param<IGH_Goo>
    {
        public Param_Boolean() : base(new GH_InstanceDescription("Boolean", "Bool", "Booleans", "Params", "Primitive"))
        {
        }

        public override Guid ComponentGuid => new Guid("3911a1ee-559c-4ed8-99d9-d318058c8841");

        internal override bool TryConvert(object source, out object result)
        {
            return Conversion.TryPlain(Conversion.Unwrap(source), typeof(bool), out result);
        }
    }

    public class Param_String : GH_Param<IGH_Goo>
    {
        public Param_String() : base(new GH_InstanceDescription("Text", "Txt", "Text", "Params", "Primitive"))
        {
        }

        public override Guid ComponentGuid => new Guid("24a4e1c5-46c2-4eda-ab9e-d62ad3be8938");

        internal override bool TryConvert(object source, out object result)
        {
            return Conversion.TryPlain(Conversion.Unwrap(source), typeof(string), out result);
        }
    }

    public class Param_Point : GH_Param<IGH_Goo>
    {
        public Param_Point() : base(new GH_InstanceDescription("Point", "Pt", "Points", "Params", "Geometry"))
        {
        }

        public override Guid ComponentGuid => new Guid("f477ab63-ed71-471e-8248-f95b69579bae");

        internal override bool TryConvert(object source, out object result)
        {
            return Conversion.TryPlain(Conversion.Unwrap(source), typeof(Point3d), out result);
        }
    }

    public class Param_Vector : GH_Param<IGH_Goo>
    {
        public Param_Vector() : base(new GH_InstanceDescription("Vector", "Vec", "Vectors", "Params", "Geometry"))
        {
        }

        public override Guid ComponentGuid => new Guid("a9b0a77c-9e18-4001-8618-c70ad1879529");

        internal override bool TryConvert(object source, out object result)
        {
            return Conversion.TryPlain(Conversion.Unwrap(source), typeof(Vector3d), out result);
        }
    }

    // Curves as GH_Curve (GH_Curve.CastFrom takes a curve or a goo holding one).
    public class Param_Curve : GH_Param<GH_Curve>
    {
        public Param_Curve() : base(new GH_InstanceDescription("Curve", "Crv", "Curves", "Params", "Geometry"))
        {
        }

        public override Guid ComponentGuid => new Guid("e33ecfe4-a935-4fb7-b637-cc4ab075f729");
    }

    // Geometric goo; plain geometry is wrapped (kept as it is when no goo type wraps it).
    public class Param_Geometry : GH_Param<IGH_GeometricGoo>
    {
        public Param_Geometry() : base(new GH_InstanceDescription("Geometry", "Geo", "Geometry", "Params", "Geometry"))
        {
        }

        public override Guid ComponentGuid => new Guid("80ef0bae-9e84-45f0-87c8-5ddf2a6f0f80");

        internal override bool TryConvert(object source, out object result)
        {
            result = source;
            if (source is IGH_GeometricGoo)
            {
                return true;
            }
            var geometry = Conversion.Unwrap(source) as GeometryBase;
            result = (object)Conversion.Wrap(geometry) ?? geometry;
            return result != null;
        }
    }

    // Geometry groups; a single geometric object becomes a group of one.
    public class Param_Group : GH_Param<GH_GeometryGroup>
    {
        public Param_Group() : base(new GH_InstanceDescription("Group", "Grp", "Geometry groups", "Params", "Geometry"))
        {
        }

        public override Guid ComponentGuid => new Guid("d0648c94-55a6-4772-915d-2fe57e5d5346");
    }

    // Anything; plain geometry is wrapped in its goo.
    public class Param_GenericObject : GH_Param<IGH_Goo>
    {
        public Param_GenericObject() : base(new GH_InstanceDescription("Data", "D", "Any data", "Params", "Primitive"))
        {
        }

        public override Guid ComponentGuid => new Guid("8b6d5402-640d-468d-946a-970cecc2e21f");

        internal override bool TryConvert(object source, out object result)
        {
            result = (object)Conversion.Wrap(source as GeometryBase) ?? source;
            return result != null;
        }
    }
}
