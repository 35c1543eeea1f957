// Stand-in for RhinoCommon (the CAD host's SDK): the Rhino.Geometry value types (points, vectors,
// intervals, lines, planes, 4x4 transforms, boxes, rectangles). Plain: only the members the
// project calls; everything is computed in double precision.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rhino.Geometry
{
    public struct Point3d : IEquatable<Point3d>, IComparable<Point3d>, IComparable
    {
        double _x, _y, _z;

        public Point3d(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public Point3d(Point3d point)
        {
            _x = point._x;
            _y = point._y;
            _z = point._z;
        }

        public double X { get => _x; set => _x = value; }
        public double Y { get => _y; set => _y = value; }
        public double Z { get => _z; set => _z = value; }

        public static Point3d Origin => new Point3d(0, 0, 0);
        public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return _x;
                    case 1: return _y;
                    case 2: return _z;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        internal bool IsValidPoint => RhinoMath.IsValidDouble(_x) && RhinoMath.IsValidDouble(_y) && RhinoMath.IsValidDouble(_z);

        public double DistanceTo(Point3d other)
        {
            double dx = other._x - _x, dy = other._y - _y, dz = other._z - _z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        // Homogeneous: the result is divided by the fourth row when it is not 1 (or 0).
        public void Transform(Transform xform)
        {
            this = xform.ApplyToPoint(this);
        }

        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a._x + b._x, a._y + b._y, a._z + b._z);
        public static Point3d operator +(Point3d a, Vector3d v) => new Point3d(a._x + v.X, a._y + v.Y, a._z + v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a._x - b._x, a._y - b._y, a._z - b._z);
        public static Point3d operator -(Point3d a, Vector3d v) => new Point3d(a._x - v.X, a._y - v.Y, a._z - v.Z);
        public static Point3d operator -(Point3d a) => new Point3d(-a._x, -a._y, -a._z);
        public static Point3d operator /(Point3d a, double d) => new Point3d(a._x / d, a._y / d, a._z / d);
        public static bool operator ==(Point3d a, Point3d b) => a._x == b._x && a._y == b._y && a._z == b._z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);

        public bool Equals(Point3d other) => this == other;
        public override bool Equals(object obj) => obj is Point3d p && this == p;
        public override int GetHashCode() => _x.GetHashCode() ^ (_y.GetHashCode() * 397) ^ (_z.GetHashCode() * 7919);

        // Ordered by X, then Y, then Z (LINQ Min/Max over points use it).
        public int CompareTo(Point3d other)
        {
            int c = _x.CompareTo(other._x);
            if (c != 0) return c;
            c = _y.CompareTo(other._y);
            return c != 0 ? c : _z.CompareTo(other._z);
        }

        int IComparable.CompareTo(object obj) => obj is Point3d p ? CompareTo(p) : 1;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", _x, _y, _z);
    }

    public struct Vector3d : IEquatable<Vector3d>
    {
        double _x, _y, _z;

        public Vector3d(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public Vector3d(Point3d point)
        {
            _x = point.X;
            _y = point.Y;
            _z = point.Z;
        }

        public double X { get => _x; set => _x = value; }
        public double Y { get => _y; set => _y = value; }
        public double Z { get => _z; set => _z = value; }

        public static Vector3d Zero => new Vector3d(0, 0, 0);
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public double Length => Math.Sqrt(_x * _x + _y * _y + _z * _z);
        public double SquareLength => _x * _x + _y * _y + _z * _z;
        public bool IsValid => RhinoMath.IsValidDouble(_x) && RhinoMath.IsValidDouble(_y) && RhinoMath.IsValidDouble(_z);
        public bool IsUnitVector => IsValid && Math.Abs(Length - 1.0) <= RhinoMath.SqrtEpsilon;

        // Scales to length 1; a zero or invalid vector is left as it is and gives false.
        public bool Unitize()
        {
            if (!IsValid)
            {
                return false;
            }
            double len = Length;
            if (len <= 0.0 || double.IsInfinity(len))
            {
                return false;
            }
            _x /= len;
            _y /= len;
            _z /= len;
            return true;
        }

        // Rotates about an axis through the origin (right-hand rule).
        public bool Rotate(double angleRadians, Vector3d rotationAxis)
        {
            if (!rotationAxis.IsValid || rotationAxis.Length <= 0.0 || !RhinoMath.IsValidDouble(angleRadians))
            {
                return false;
            }
            this = Geometry.Transform.Rotation(angleRadians, rotationAxis, Point3d.Origin).ApplyToVector(this);
            return true;
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
        {
            return new Vector3d(a._y * b._z - a._z * b._y, a._z * b._x - a._x * b._z, a._x * b._y - a._y * b._x);
        }

        // Angle in 0..pi between the two vectors; Unset when either has no length.
        public static double VectorAngle(Vector3d a, Vector3d b)
        {
            double la = a.Length, lb = b.Length;
            if (!(la > 0.0) || !(lb > 0.0) || !a.IsValid || !b.IsValid)
            {
                return RhinoMath.UnsetValue;
            }
            double cos = (a * b) / (la * lb);
            return Math.Acos(RhinoMath.Clamp(cos, -1.0, 1.0));
        }

        // Signed angle in 0..2pi from a to b, both seen in the plane (counter-clockwise about its
        // normal); Unset when either vanishes in the plane.
        public static double VectorAngle(Vector3d a, Vector3d b, Plane plane)
        {
            double ax = a * plane.XAxis, ay = a * plane.YAxis;
            double bx = b * plane.XAxis, by = b * plane.YAxis;
            if ((ax == 0.0 && ay == 0.0) || (bx == 0.0 && by == 0.0))
            {
                return RhinoMath.UnsetValue;
            }
            double angle = Math.Atan2(ax * by - ay * bx, ax * bx + ay * by);
            if (angle < 0.0)
            {
                angle += 2.0 * Math.PI;
            }
            if (angle >= 2.0 * Math.PI)
            {
                angle = 0.0;
            }
            return angle;
        }

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a._x + b._x, a._y + b._y, a._z + b._z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a._x, -a._y, -a._z);
        public static Vector3d operator *(Vector3d a, double d) => new Vector3d(a._x * d, a._y * d, a._z * d);
        public static Vector3d operator *(double d, Vector3d a) => new Vector3d(a._x * d, a._y * d, a._z * d);
        public static double operator *(Vector3d a, Vector3d b) => a._x * b._x + a._y * b._y + a._z * b._z;
        public static Vector3d operator /(Vector3d a, double d) => new Vector3d(a._x / d, a._y / d, a._z / d);
        public static bool operator ==(Vector3d a, Vector3d b) => a._x == b._x && a._y == b._y && a._z == b._z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);

        public bool Equals(Vector3d other) => this == other;
        public override bool Equals(object obj) => obj is Vector3d v && this == v;
        public override int GetHashCode() => _x.GetHashCode() ^ (_y.GetHashCode() * 397) ^ (_z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", _x, _y, _z);
    }

    public struct Point2d : IEquatable<Point2d>
    {
        double _x, _y;

        public Point2d(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public Point2d(Point3d point)
        {
            _x = point.X;
            _y = point.Y;
        }

        public double X { get => _x; set => _x = value; }
        public double Y { get => _y; set => _y = value; }

        public static Point2d Unset => new Point2d(RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p._x + v.X, p._y + v.Y);
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a._x - b._x, a._y - b._y);

        public bool Equals(Point2d other) => _x == other._x && _y == other._y;
        public override bool Equals(object obj) => obj is Point2d p && Equals(p);
        public override int GetHashCode() => _x.GetHashCode() ^ (_y.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", _x, _y);
    }

    public struct Vector2d : IEquatable<Vector2d>
    {
        double _x, _y;

        public Vector2d(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double X { get => _x; set => _x = value; }
        public double Y { get => _y; set => _y = value; }

        public double Length => Math.Sqrt(_x * _x + _y * _y);

        public bool Unitize()
        {
            double len = Length;
            if (!(len > 0.0) || double.IsInfinity(len) || !RhinoMath.IsValidDouble(_x) || !RhinoMath.IsValidDouble(_y))
            {
                return false;
            }
            _x /= len;
            _y /= len;
            return true;
        }

        public bool Equals(Vector2d other) => _x == other._x && _y == other._y;
        public override bool Equals(object obj) => obj is Vector2d v && Equals(v);
        public override int GetHashCode() => _x.GetHashCode() ^ (_y.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", _x, _y);
    }

    // Mesh vertices as the host hands them out, and values in an ArchivableDictionary.
    public struct Point3f
    {
        public Point3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct Point4d
    {
    }

    public struct Vector3f
    {
    }

    public struct Ray3d
    {
    }

    // Passed through geometry filters and closest-point queries; the project never reads it.
    public struct ComponentIndex
    {
    }

    public struct Interval : IEquatable<Interval>
    {
        double _t0, _t1;

        public Interval(double t0, double t1)
        {
            _t0 = t0;
            _t1 = t1;
        }

        public double T0 { get => _t0; set => _t0 = value; }
        public double T1 { get => _t1; set => _t1 = value; }
        public double Min => Math.Min(_t0, _t1);
        public double Max => Math.Max(_t0, _t1);
        public double Mid => 0.5 * (_t0 + _t1);

        // Signed: negative for a decreasing interval.
        public double Length => _t1 - _t0;

        // Normalized 0..1 to the interval: 0 gives T0, 1 gives T1.
        public double ParameterAt(double normalizedParameter)
        {
            return (1.0 - normalizedParameter) * _t0 + normalizedParameter * _t1;
        }

        public double NormalizedParameterAt(double intervalParameter)
        {
            double len = _t1 - _t0;
            if (len == 0.0)
            {
                return intervalParameter == _t0 ? 0.0 : RhinoMath.UnsetValue;
            }
            return (intervalParameter - _t0) / len;
        }

        public bool Equals(Interval other) => _t0 == other._t0 && _t1 == other._t1;
        public override bool Equals(object obj) => obj is Interval i && Equals(i);
        public override int GetHashCode() => _t0.GetHashCode() ^ (_t1.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", _t0, _t1);
    }

    public struct Line : IEquatable<Line>
    {
        Point3d _from, _to;

        public Line(Point3d from, Point3d to)
        {
            _from = from;
            _to = to;
        }

        public Line(Point3d start, Vector3d span)
        {
            _from = start;
            _to = start + span;
        }

        // A line of the given length along the direction.
        public Line(Point3d start, Vector3d direction, double length)
        {
            Vector3d d = direction;
            if (!d.Unitize())
            {
                d = Vector3d.Zero;
            }
            _from = start;
            _to = start + d * length;
        }

        public Point3d From { get => _from; set => _from = value; }
        public Point3d To { get => _to; set => _to = value; }
        public double Length => _from.DistanceTo(_to);
        public bool IsValid => _from.IsValidPoint && _to.IsValidPoint && _from != _to;

        // t is 0 at From and 1 at To.
        public Point3d PointAt(double t)
        {
            double s = 1.0 - t;
            return new Point3d(s * _from.X + t * _to.X, s * _from.Y + t * _to.Y, s * _from.Z + t * _to.Z);
        }

        // Null for an invalid (zero-length) line.
        public NurbsCurve ToNurbsCurve()
        {
            return IsValid ? new NurbsCurve(new[] { _from, _to }) : null;
        }

        public bool Equals(Line other) => _from == other._from && _to == other._to;
        public override bool Equals(object obj) => obj is Line l && Equals(l);
        public override int GetHashCode() => _from.GetHashCode() ^ (_to.GetHashCode() * 397);
    }

    public struct Plane : IEquatable<Plane>
    {
        Point3d _origin;
        Vector3d _x, _y, _z;

        // Orthonormal frame: X along xDirection, Y the part of yDirection square to X, Z = X x Y.
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            this = FromFrame(origin, xDirection, yDirection);
        }

        // X toward xPoint, Y toward yPoint (made square to X). Collinear points give Unset.
        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint)
        {
            this = FromFrame(origin, xPoint - origin, yPoint - origin);
        }

        // Z along the normal; X is a vector square to it made from its two largest components,
        // so the normal +Z gives world X and Y.
        public Plane(Point3d origin, Vector3d normal)
        {
            Vector3d z = normal;
            if (!z.Unitize())
            {
                this = Unset;
                _origin = origin;
                return;
            }
            double[] n = { z.X, z.Y, z.Z };
            int i = 0;
            for (int k = 1; k < 3; k++)
            {
                if (Math.Abs(n[k]) > Math.Abs(n[i]))
                {
                    i = k;
                }
            }
            int j1 = (i + 1) % 3, j2 = (i + 2) % 3;
            int j = Math.Abs(n[j2]) > Math.Abs(n[j1]) ? j2 : j1;
            double[] xv = new double[3];
            xv[j] = n[i];
            xv[i] = -n[j];
            Vector3d x = new Vector3d(xv[0], xv[1], xv[2]);
            x.Unitize();
            _origin = origin;
            _z = z;
            _x = x;
            _y = Vector3d.CrossProduct(z, x);
            _y.Unitize();
        }

        static Plane FromFrame(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Vector3d x = xDirection;
            if (!x.Unitize())
            {
                Plane bad = Unset;
                bad._origin = origin;
                return bad;
            }
            // A remainder of Y that is tiny next to the input counts as collinear.
            Vector3d y = yDirection + x * -(yDirection * x);
            if (!(y.Length > RhinoMath.ZeroTolerance * Math.Max(1.0, yDirection.Length)) || !y.Unitize())
            {
                Plane bad = Unset;
                bad._origin = origin;
                return bad;
            }
            Vector3d z = Vector3d.CrossProduct(x, y);
            z.Unitize();
            Plane p = new Plane();
            p._origin = origin;
            p._x = x;
            p._y = y;
            p._z = z;
            return p;
        }

        public static Plane WorldXY => new Plane { _origin = Point3d.Origin, _x = Vector3d.XAxis, _y = Vector3d.YAxis, _z = Vector3d.ZAxis };
        public static Plane WorldYZ => new Plane { _origin = Point3d.Origin, _x = Vector3d.YAxis, _y = Vector3d.ZAxis, _z = Vector3d.XAxis };
        public static Plane Unset => new Plane { _origin = Point3d.Unset, _x = Vector3d.Unset, _y = Vector3d.Unset, _z = Vector3d.Unset };

        public Point3d Origin { get => _origin; set => _origin = value; }
        public Vector3d XAxis { get => _x; set => _x = value; }
        public Vector3d YAxis { get => _y; set => _y = value; }
        public Vector3d ZAxis => _z;
        public Vector3d Normal => _z;

        // Origin and axes valid, axes of unit length, square to each other and right-handed.
        public bool IsValid
        {
            get
            {
                if (!_origin.IsValidPoint || !_x.IsValid || !_y.IsValid || !_z.IsValid)
                {
                    return false;
                }
                const double tol = 1e-6;
                if (Math.Abs(_x.Length - 1) > tol || Math.Abs(_y.Length - 1) > tol || Math.Abs(_z.Length - 1) > tol)
                {
                    return false;
                }
                if (Math.Abs(_x * _y) > tol || Math.Abs(_y * _z) > tol || Math.Abs(_z * _x) > tol)
                {
                    return false;
                }
                return (Vector3d.CrossProduct(_x, _y) + -_z).Length <= tol * 10;
            }
        }

        public Point3d PointAt(double u, double v, double w)
        {
            return _origin + _x * u + _y * v + _z * w;
        }

        // [a, b, c, d] with a*x + b*y + c*z + d = 0: (a, b, c) is the normal.
        public double[] GetPlaneEquation()
        {
            return new[] { _z.X, _z.Y, _z.Z, -(_z.X * _origin.X + _z.Y * _origin.Y + _z.Z * _origin.Z) };
        }

        // The point's coordinates along the plane's X, Y and Z axes, measured from its origin.
        public bool RemapToPlaneSpace(Point3d ptSample, out Point3d ptPlane)
        {
            Vector3d d = ptSample - _origin;
            ptPlane = new Point3d(d * _x, d * _y, d * _z);
            return IsValid;
        }

        public bool Translate(Vector3d delta)
        {
            if (!delta.IsValid)
            {
                return false;
            }
            _origin = _origin + delta;
            return true;
        }

        public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation)
        {
            if (!axis.IsValid || !(axis.Length > 0.0))
            {
                return false;
            }
            return Transform(Geometry.Transform.Rotation(angle, axis, centerOfRotation));
        }

        // The origin moves as a point and the axes as directions; the frame is made square
        // again (X kept, Y squared to it, Z = X x Y, so a mirror gives a right-handed plane).
        public bool Transform(Transform xform)
        {
            if (!xform.IsValid)
            {
                return false;
            }
            Point3d o = xform.ApplyToPoint(_origin);
            Vector3d x = xform.ApplyToPoint(_origin + _x) - o;
            Vector3d y = xform.ApplyToPoint(_origin + _y) - o;
            Plane p = FromFrame(o, x, y);
            if (!p.IsValid)
            {
                return false;
            }
            this = p;
            return true;
        }

        public static bool operator ==(Plane a, Plane b) => a._origin == b._origin && a._x == b._x && a._y == b._y && a._z == b._z;
        public static bool operator !=(Plane a, Plane b) => !(a == b);

        public bool Equals(Plane other) => this == other;
        public override bool Equals(object obj) => obj is Plane p && this == p;
        public override int GetHashCode() => _origin.GetHashCode() ^ (_x.GetHashCode() * 397) ^ (_y.GetHashCode() * 7919);
    }

    // A 4x4 matrix acting on column vectors: p' = M * (x, y, z, 1). A * B applies B first.
    public struct Transform : IEquatable<Transform>
    {
        internal double M00, M01, M02, M03;
        internal double M10, M11, M12, M13;
        internal double M20, M21, M22, M23;
        internal double M30, M31, M32, M33;

        internal double this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M00;
                    case 1: return M01;
                    case 2: return M02;
                    case 3: return M03;
                    case 4: return M10;
                    case 5: return M11;
                    case 6: return M12;
                    case 7: return M13;
                    case 8: return M20;
                    case 9: return M21;
                    case 10: return M22;
                    case 11: return M23;
                    case 12: return M30;
                    case 13: return M31;
                    case 14: return M32;
                    case 15: return M33;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M00 = value; break;
                    case 1: M01 = value; break;
                    case 2: M02 = value; break;
                    case 3: M03 = value; break;
                    case 4: M10 = value; break;
                    case 5: M11 = value; break;
                    case 6: M12 = value; break;
                    case 7: M13 = value; break;
                    case 8: M20 = value; break;
                    case 9: M21 = value; break;
                    case 10: M22 = value; break;
                    case 11: M23 = value; break;
                    case 12: M30 = value; break;
                    case 13: M31 = value; break;
                    case 14: M32 = value; break;
                    case 15: M33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        static Transform Diagonal(double d)
        {
            return new Transform { M00 = d, M11 = d, M22 = d, M33 = 1.0 };
        }

        public static Transform Identity => Diagonal(1.0);

        public static Transform Unset
        {
            get
            {
                Transform t = new Transform();
                for (int i = 0; i < 16; i++)
                {
                    t[i / 4, i % 4] = RhinoMath.UnsetValue;
                }
                return t;
            }
        }

        // Every entry a real number (not Unset, NaN or infinite).
        public bool IsValid
        {
            get
            {
                for (int i = 0; i < 16; i++)
                {
                    if (!RhinoMath.IsValidDouble(this[i / 4, i % 4]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public static Transform Translation(Vector3d motion)
        {
            return Translation(motion.X, motion.Y, motion.Z);
        }

        public static Transform Translation(double dx, double dy, double dz)
        {
            Transform t = Identity;
            t.M03 = dx;
            t.M13 = dy;
            t.M23 = dz;
            return t;
        }

        // Right-hand rotation about the axis through the centre. Sines and cosines within 1e-14
        // of 0 are snapped, so quarter and half turns are exact.
        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            double s = Math.Sin(angleRadians), c = Math.Cos(angleRadians);
            if (Math.Abs(s) < 1e-14)
            {
                s = 0.0;
                c = c < 0 ? -1.0 : 1.0;
            }
            else if (Math.Abs(c) < 1e-14)
            {
                c = 0.0;
                s = s < 0 ? -1.0 : 1.0;
            }
            return Rotation(s, c, rotationAxis, rotationCenter);
        }

        // Rotation about the world Z axis through the centre.
        public static Transform Rotation(double angleRadians, Point3d rotationCenter)
        {
            return Rotation(angleRadians, Vector3d.ZAxis, rotationCenter);
        }

        // The rotation about the centre that turns startDirection onto endDirection (about their
        // common normal; half a turn about a square axis when they point opposite ways).
        public static Transform Rotation(Vector3d startDirection, Vector3d endDirection, Point3d rotationCenter)
        {
            Vector3d u = startDirection, v = endDirection;
            if (!u.Unitize() || !v.Unitize())
            {
                return Identity;
            }
            Vector3d axis = Vector3d.CrossProduct(u, v);
            double s = axis.Length, c = u * v;
            if (s <= RhinoMath.ZeroTolerance)
            {
                if (c > 0)
                {
                    return Identity;
                }
                Plane p = new Plane(Point3d.Origin, u);
                return Rotation(0.0, -1.0, p.XAxis, rotationCenter);
            }
            axis = axis / s;
            return Rotation(s, c, axis, rotationCenter);
        }

        static Transform Rotation(double s, double c, Vector3d axis, Point3d center)
        {
            Vector3d k = axis;
            if (!k.Unitize())
            {
                return Identity;
            }
            double x = k.X, y = k.Y, z = k.Z, t = 1.0 - c;
            Transform r = Identity;
            r.M00 = c + t * x * x;
            r.M01 = t * x * y - s * z;
            r.M02 = t * x * z + s * y;
            r.M10 = t * x * y + s * z;
            r.M11 = c + t * y * y;
            r.M12 = t * y * z - s * x;
            r.M20 = t * x * z - s * y;
            r.M21 = t * y * z + s * x;
            r.M22 = c + t * z * z;
            // p' = R (p - c) + c
            r.M03 = center.X - (r.M00 * center.X + r.M01 * center.Y + r.M02 * center.Z);
            r.M13 = center.Y - (r.M10 * center.X + r.M11 * center.Y + r.M12 * center.Z);
            r.M23 = center.Z - (r.M20 * center.X + r.M21 * center.Y + r.M22 * center.Z);
            return r;
        }

        public static Transform Scale(Point3d anchor, double scaleFactor)
        {
            Transform t = Diagonal(scaleFactor);
            t.M03 = anchor.X * (1.0 - scaleFactor);
            t.M13 = anchor.Y * (1.0 - scaleFactor);
            t.M23 = anchor.Z * (1.0 - scaleFactor);
            return t;
        }

        // Scales by x, y and z along the plane's axes, keeping its origin fixed.
        public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
        {
            Transform d = Identity;
            d.M00 = xScaleFactor;
            d.M11 = yScaleFactor;
            d.M22 = zScaleFactor;
            return Frame(plane) * d * ToFrame(plane);
        }

        // Reflection in the plane through the point with the given normal.
        public static Transform Mirror(Point3d pointOnMirrorPlane, Vector3d normalToMirrorPlane)
        {
            Vector3d n = normalToMirrorPlane;
            if (!n.Unitize())
            {
                return Identity;
            }
            double d = 2.0 * (n * new Vector3d(pointOnMirrorPlane));
            Transform t = Identity;
            t.M00 = 1 - 2 * n.X * n.X;
            t.M01 = -2 * n.X * n.Y;
            t.M02 = -2 * n.X * n.Z;
            t.M10 = t.M01;
            t.M11 = 1 - 2 * n.Y * n.Y;
            t.M12 = -2 * n.Y * n.Z;
            t.M20 = t.M02;
            t.M21 = t.M12;
            t.M22 = 1 - 2 * n.Z * n.Z;
            t.M03 = d * n.X;
            t.M13 = d * n.Y;
            t.M23 = d * n.Z;
            return t;
        }

        // Drops points straight onto the plane (along its normal).
        public static Transform PlanarProjection(Plane plane)
        {
            Vector3d n = plane.ZAxis;
            if (!n.Unitize())
            {
                return Unset;
            }
            double d = n * new Vector3d(plane.Origin);
            Transform t = Identity;
            t.M00 = 1 - n.X * n.X;
            t.M01 = -n.X * n.Y;
            t.M02 = -n.X * n.Z;
            t.M10 = t.M01;
            t.M11 = 1 - n.Y * n.Y;
            t.M12 = -n.Y * n.Z;
            t.M20 = t.M02;
            t.M21 = t.M12;
            t.M22 = 1 - n.Z * n.Z;
            t.M03 = d * n.X;
            t.M13 = d * n.Y;
            t.M23 = d * n.Z;
            return t;
        }

        // Moves geometry with plane0 onto plane1: a point at (u, v, w) in plane0 lands at
        // (u, v, w) in plane1.
        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            return Frame(plane1) * ToFrame(plane0);
        }

        // Re-expresses coordinates: a point given by (u, v, w) in plane0 gets the coordinates it
        // has in plane1. ChangeBasis(WorldXY, p) gives world points their coordinates in p.
        public static Transform ChangeBasis(Plane plane0, Plane plane1)
        {
            return ToFrame(plane1) * Frame(plane0);
        }

        // Plane coordinates -> world.
        static Transform Frame(Plane p)
        {
            Transform t = Identity;
            t.M00 = p.XAxis.X; t.M01 = p.YAxis.X; t.M02 = p.ZAxis.X; t.M03 = p.Origin.X;
            t.M10 = p.XAxis.Y; t.M11 = p.YAxis.Y; t.M12 = p.ZAxis.Y; t.M13 = p.Origin.Y;
            t.M20 = p.XAxis.Z; t.M21 = p.YAxis.Z; t.M22 = p.ZAxis.Z; t.M23 = p.Origin.Z;
            return t;
        }

        // World -> plane coordinates (the inverse of Frame; Unset for a degenerate plane).
        static Transform ToFrame(Plane p)
        {
            return Frame(p).TryGetInverse(out Transform inv) ? inv : Unset;
        }

        internal Point3d ApplyToPoint(Point3d p)
        {
            double x = M00 * p.X + M01 * p.Y + M02 * p.Z + M03;
            double y = M10 * p.X + M11 * p.Y + M12 * p.Z + M13;
            double z = M20 * p.X + M21 * p.Y + M22 * p.Z + M23;
            double w = M30 * p.X + M31 * p.Y + M32 * p.Z + M33;
            if (w != 1.0 && w != 0.0)
            {
                x /= w;
                y /= w;
                z /= w;
            }
            return new Point3d(x, y, z);
        }

        // Directions ignore the translation part.
        internal Vector3d ApplyToVector(Vector3d v)
        {
            return new Vector3d(M00 * v.X + M01 * v.Y + M02 * v.Z,
                                M10 * v.X + M11 * v.Y + M12 * v.Z,
                                M20 * v.X + M21 * v.Y + M22 * v.Z);
        }

        // Gauss-Jordan with partial pivoting; false when singular.
        internal bool TryGetInverse(out Transform inverse)
        {
            double[,] a = new double[4, 8];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    a[r, c] = this[r, c];
                }
                a[r, 4 + r] = 1.0;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                {
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = r;
                    }
                }
                if (Math.Abs(a[pivot, col]) < 1e-300 || !IsValid)
                {
                    inverse = Unset;
                    return false;
                }
                if (pivot != col)
                {
                    for (int c = 0; c < 8; c++)
                    {
                        double tmp = a[col, c];
                        a[col, c] = a[pivot, c];
                        a[pivot, c] = tmp;
                    }
                }
                double pv = a[col, col];
                for (int c = 0; c < 8; c++)
                {
                    a[col, c] /= pv;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col || a[r, col] == 0.0)
                    {
                        continue;
                    }
                    double f = a[r, col];
                    for (int c = 0; c < 8; c++)
                    {
                        a[r, c] -= f * a[col, c];
                    }
                }
            }
            inverse = new Transform();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    inverse[r, c] = a[r, 4 + c];
                }
            }
            return true;
        }

        public static Transform operator *(Transform a, Transform b)
        {
            Transform m = new Transform();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
                }
            }
            return m;
        }

        public static bool operator ==(Transform a, Transform b)
        {
            for (int i = 0; i < 16; i++)
            {
                if (a[i / 4, i % 4] != b[i / 4, i % 4])
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator !=(Transform a, Transform b) => !(a == b);

        public bool Equals(Transform other) => this == other;
        public override bool Equals(object obj) => obj is Transform t && this == t;

        public override int GetHashCode()
        {
            int h = 17;
            for (int i = 0; i < 16; i++)
            {
                h = h * 31 + this[i / 4, i % 4].GetHashCode();
            }
            return h;
        }
    }

    // An axis-aligned box. A default (never set) box is invalid, like Empty and Unset; a box
    // is valid when it was given points with Min <= Max on every axis.
    public struct BoundingBox : IEquatable<BoundingBox>
    {
        Point3d _min, _max;
        bool _set;

        public BoundingBox(Point3d min, Point3d max)
        {
            _min = min;
            _max = max;
            _set = true;
        }

        internal BoundingBox(IEnumerable<Point3d> points)
        {
            _min = _max = Point3d.Origin;
            _set = false;
            foreach (Point3d p in points)
            {
                if (!p.IsValidPoint)
                {
                    continue;
                }
                if (!_set)
                {
                    _min = _max = p;
                    _set = true;
                    continue;
                }
                _min = new Point3d(Math.Min(_min.X, p.X), Math.Min(_min.Y, p.Y), Math.Min(_min.Z, p.Z));
                _max = new Point3d(Math.Max(_max.X, p.X), Math.Max(_max.Y, p.Y), Math.Max(_max.Z, p.Z));
            }
            if (!_set)
            {
                this = Empty;
            }
        }

        public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
        public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);

        public Point3d Min { get => _min; set { _min = value; _set = true; } }
        public Point3d Max { get => _max; set { _max = value; _set = true; } }

        public bool IsValid => _set && _min.IsValidPoint && _max.IsValidPoint &&
                               _min.X <= _max.X && _min.Y <= _max.Y && _min.Z <= _max.Z;

        public Point3d Center => new Point3d(0.5 * (_min.X + _max.X), 0.5 * (_min.Y + _max.Y), 0.5 * (_min.Z + _max.Z));
        public Vector3d Diagonal => _max - _min;

        // Bottom (Min.Z) corners counter-clockwise from Min, then the top corners likewise.
        public Point3d[] GetCorners()
        {
            double x0 = _min.X, y0 = _min.Y, z0 = _min.Z, x1 = _max.X, y1 = _max.Y, z1 = _max.Z;
            return new[]
            {
                new Point3d(x0, y0, z0), new Point3d(x1, y0, z0), new Point3d(x1, y1, z0), new Point3d(x0, y1, z0),
                new Point3d(x0, y0, z1), new Point3d(x1, y0, z1), new Point3d(x1, y1, z1), new Point3d(x0, y1, z1),
            };
        }

        // Grows the box by the amount on every side; an invalid box stays as it is.
        public void Inflate(double amount)
        {
            Inflate(amount, amount, amount);
        }

        public void Inflate(double xAmount, double yAmount, double zAmount)
        {
            if (!IsValid)
            {
                return;
            }
            Vector3d d = new Vector3d(xAmount, yAmount, zAmount);
            _min = _min - d;
            _max = _max + d;
        }

        // The box around the eight transformed corners.
        public bool Transform(Transform xform)
        {
            if (!IsValid || !xform.IsValid)
            {
                return false;
            }
            Point3d[] corners = GetCorners();
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = xform.ApplyToPoint(corners[i]);
            }
            this = new BoundingBox(corners);
            return IsValid;
        }

        // An invalid box adds nothing: the union with it is the other box.
        public void Union(BoundingBox other)
        {
            this = Union(this, other);
        }

        public static BoundingBox Union(BoundingBox a, BoundingBox b)
        {
            if (!b.IsValid)
            {
                return a;
            }
            if (!a.IsValid)
            {
                return b;
            }
            return new BoundingBox(
                new Point3d(Math.Min(a._min.X, b._min.X), Math.Min(a._min.Y, b._min.Y), Math.Min(a._min.Z, b._min.Z)),
                new Point3d(Math.Max(a._max.X, b._max.X), Math.Max(a._max.Y, b._max.Y), Math.Max(a._max.Z, b._max.Z)));
        }

        public bool Equals(BoundingBox other) => _min == other._min && _max == other._max && _set == other._set;
        public override bool Equals(object obj) => obj is BoundingBox b && Equals(b);
        public override int GetHashCode() => _min.GetHashCode() ^ (_max.GetHashCode() * 397);
    }

    // A box aligned to a plane: the intervals are plane coordinates.
    public struct Box
    {
        Plane _plane;
        Interval _x, _y, _z;

        internal Box(Plane plane, BoundingBox planeBox)
        {
            _plane = plane;
            _x = new Interval(planeBox.Min.X, planeBox.Max.X);
            _y = new Interval(planeBox.Min.Y, planeBox.Max.Y);
            _z = new Interval(planeBox.Min.Z, planeBox.Max.Z);
        }

        // Same order as BoundingBox.GetCorners, in the plane's frame.
        public Point3d[] GetCorners()
        {
            double x0 = _x.T0, x1 = _x.T1, y0 = _y.T0, y1 = _y.T1, z0 = _z.T0, z1 = _z.T1;
            return new[]
            {
                _plane.PointAt(x0, y0, z0), _plane.PointAt(x1, y0, z0), _plane.PointAt(x1, y1, z0), _plane.PointAt(x0, y1, z0),
                _plane.PointAt(x0, y0, z1), _plane.PointAt(x1, y0, z1), _plane.PointAt(x1, y1, z1), _plane.PointAt(x0, y1, z1),
            };
        }
    }

    // A rectangle in a plane: X and Y are intervals of plane coordinates.
    public struct Rectangle3d
    {
        Plane _plane;
        Interval _x, _y;

        // The corners are taken in plane coordinates (their height over the plane is dropped).
        public Rectangle3d(Plane plane, Point3d cornerA, Point3d cornerB)
        {
            _plane = plane;
            plane.RemapToPlaneSpace(cornerA, out Point3d a);
            plane.RemapToPlaneSpace(cornerB, out Point3d b);
            _x = new Interval(a.X, b.X);
            _y = new Interval(a.Y, b.Y);
        }

        public Rectangle3d(Plane plane, double width, double height)
        {
            _plane = plane;
            _x = new Interval(0, width);
            _y = new Interval(0, height);
        }

        // A valid plane and finite, non-zero sides (inverted MaxValue/MinValue extremes are not).
        public bool IsValid => _plane.IsValid && Side(_x) && Side(_y);

        static bool Side(Interval i)
        {
            return RhinoMath.IsValidDouble(i.T0) && RhinoMath.IsValidDouble(i.T1) &&
                   RhinoMath.IsValidDouble(i.Length) && i.Length != 0.0;
        }

        // Closed: the four corners from (X.T0, Y.T0) round to (X.T0, Y.T1), then the first again.
        public Polyline ToPolyline()
        {
            Point3d p0 = _plane.PointAt(_x.T0, _y.T0, 0);
            return new Polyline(new[]
            {
                p0,
                _plane.PointAt(_x.T1, _y.T0, 0),
                _plane.PointAt(_x.T1, _y.T1, 0),
                _plane.PointAt(_x.T0, _y.T1, 0),
                p0,
            });
        }

        public NurbsCurve ToNurbsCurve()
        {
            return new NurbsCurve(ToPolyline());
        }
    }
}
