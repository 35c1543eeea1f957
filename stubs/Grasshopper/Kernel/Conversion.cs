// Stand-in for Grasshopper (the host's visual-programming add-on): the conversions between goo,
// geometry and plain values (numbers, text, booleans, points, vectors) that parameters and data
// access apply. Plain: no canvas; text is read with the invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    internal static class Conversion
    {
        // The value inside a goo (a group stays itself), or the object as given.
        internal static object Unwrap(object source)
        {
            return source is IGH_Goo goo && goo.CastTo(out object value) ? value : source;
        }

        // The goo for a piece of geometry, or null when there is none for its type.
        internal static IGH_GeometricGoo Wrap(GeometryBase geometry)
        {
            switch (geometry)
            {
                case Curve curve: return new GH_Curve(curve);
                case Brep brep: return new GH_Brep(brep);
                case Mesh mesh: return new GH_Mesh(mesh);
                default: return null;
            }
        }

        // The geometry an output item holds: a group gives all its objects.
        internal static IEnumerable<GeometryBase> Geometries(object item)
        {
            if (item is GH_GeometryGroup group)
            {
                foreach (IGH_GeometricGoo member in group.Objects)
                {
                    foreach (GeometryBase geometry in Geometries(member))
                    {
                        yield return geometry;
                    }
                }
            }
            else if (Unwrap(item) is GeometryBase geometry)
            {
                yield return geometry;
            }
        }

        internal static string Describe(object item)
        {
            return item is IGH_Goo goo ? goo.TypeName : item?.GetType().Name ?? "null";
        }

        // Runs a goo's CastFrom; the project's casts may throw on a foreign source.
        internal static bool TryCastFrom(IGH_Goo target, object source)
        {
            try
            {
                return source != null && target.CastFrom(source);
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        // An item as the type SolveInstance asks for: the item itself, what its goo casts to, a
        // new goo of that type cast from it, or a plain value converted from its value.
        internal static bool TryTo<Q>(object source, out Q target)
        {
            target = default(Q);
            if (source == null)
            {
                return false;
            }
            if (source is Q same)
            {
                target = same;
                return true;
            }
            if (source is IGH_Goo goo && goo.CastTo(out target))
            {
                return true;
            }
            object value = Unwrap(source);
            if (value is Q inner)
            {
                target = inner;
                return true;
            }
            Type type = typeof(Q);
            if (typeof(IGH_Goo).IsAssignableFrom(type))
            {
                if (!type.IsAbstract && !type.IsInterface && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var fresh = (IGH_Goo)Activator.CreateInstance(type);
                    if (TryCastFrom(fresh, source) || (value != source && TryCastFrom(fresh, value)))
                    {
                        target = (Q)fresh;
                        return true;
                    }
                }
                if (Wrap(value as GeometryBase) is Q wrapped)
                {
                    target = wrapped;
                    return true;
                }
                return false;
            }
            if (TryPlain(value, type, out object plain))
            {
                target = (Q)plain;
                return true;
            }
            return false;
        }

        // Numbers, integers, booleans, text, points and vectors from each other and from text.
        internal static bool TryPlain(object value, Type type, out object result)
        {
            result = null;
            if (value == null)
            {
                return false;
            }
            if (type.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            double number;
            if (type == typeof(double))
            {
                if (TryNumber(value, out number))
                {
                    result = number;
                }
            }
            else if (type == typeof(int))
            {
                if (TryNumber(value, out number) && number >= int.MinValue && number <= int.MaxValue)
                {
                    result = (int)Math.Round(number, MidpointRounding.AwayFromZero);
                }
            }
            else if (type == typeof(bool))
            {
                if (value is string text && bool.TryParse(text.Trim(), out bool flag))
                {
                    result = flag;
                }
                else if (TryNumber(value, out number))
                {
                    result = number != 0.0;
                }
            }
            else if (type == typeof(string))
            {
                result = value is Point3d || value is Vector3d ? Coordinates(value) : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(Point3d))
            {
                if (value is Vector3d vector)
                {
                    result = new Point3d(vector.X, vector.Y, vector.Z);
                }
                else if (TryCoordinates(value, out double x, out double y, out double z))
                {
                    result = new Point3d(x, y, z);
                }
            }
            else if (type == typeof(Vector3d))
            {
                if (value is Point3d point)
                {
                    result = new Vector3d(point.X, point.Y, point.Z);
                }
                else if (TryCoordinates(value, out double x, out double y, out double z))
                {
                    result = new Vector3d(x, y, z);
                }
            }
            return result != null;
        }

        static bool TryNumber(object value, out double number)
        {
            number = 0.0;
            if (value is bool flag)
            {
                number = flag ? 1.0 : 0.0;
                return true;
            }
            if (value is string text)
            {
                return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            }
            TypeCode code = Convert.GetTypeCode(value);
            if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
            {
                number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        // "x,y" or "x,y,z" (braces or brackets around them are allowed).
        static bool TryCoordinates(object value, out double x, out double y, out double z)
        {
            x = y = z = 0.0;
            if (!(value is string text))
            {
                return false;
            }
            string[] parts = text.Trim().Trim('{', '}', '(', ')', '[', ']').Split(',');
            if (parts.Length < 2 || parts.Length > 3)
            {
                return false;
            }
            var numbers = new double[3];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                {
                    return false;
                }
            }
            x = numbers[0];
            y = numbers[1];
            z = numbers[2];
            return true;
        }

        static string Coordinates(object value)
        {
            double x, y, z;
            if (value is Point3d p)
            {
                x = p.X; y = p.Y; z = p.Z;
            }
            else
            {
                var v = (Vector3d)value;
                x = v.X; y = v.Y; z = v.Z;
            }
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", x, y, z);
        }
    }
}
