// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.Collections (RhinoList<T>, Point3dList,
// ArchivableDictionary) and the UserData type a dictionary may belong to. Plain: the dictionary
// keeps its values in memory (no archive reading or writing); only the members the project
// calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;

namespace Rhino.DocObjects.Custom
{
    // The user data that owns a dictionary. Nothing in the stand-in creates one: dictionaries of
    // geometry have none.
    public abstract class UserData
    {
    }
}

namespace Rhino.Collections
{
    public class RhinoList<T> : IEnumerable<T>
    {
        internal readonly List<T> Items;

        internal RhinoList()
        {
            Items = new List<T>();
        }

        internal RhinoList(IEnumerable<T> items)
        {
            Items = items == null ? new List<T>() : new List<T>(items);
        }

        public int Count => Items.Count;
        public T First => Items[0];
        public T Last => Items[Items.Count - 1];

        public T this[int index]
        {
            get => Items[index];
            set => Items[index] = value;
        }

        public void Add(T item)
        {
            Items.Add(item);
        }

        public bool Remove(T item)
        {
            return Items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            Items.RemoveAt(index);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Point3dList : RhinoList<Point3d>
    {
        internal Point3dList()
        {
        }

        internal Point3dList(IEnumerable<Point3d> points) : base(points)
        {
        }

        public void Transform(Transform xform)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i] = xform.ApplyToPoint(Items[i]);
            }
        }
    }

    // String keys in the order they were first set; setting a key again replaces its value in
    // place. Geometry and dictionaries are stored as copies, lists as arrays.
    public class ArchivableDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        readonly List<string> _keys = new List<string>();
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal ArchivableDictionary()
        {
        }

        public ArchivableDictionary(UserData parentUserData)
        {
            ParentUserData = parentUserData;
        }

        public UserData ParentUserData { get; private set; }
        public string Name { get; set; }
        public int Version { get; set; }

        void Put(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (!_values.ContainsKey(key))
            {
                _keys.Add(key);
            }
            _values[key] = value;
        }

        bool PutValue(string key, object value)
        {
            Put(key, value);
            return true;
        }

        static object CopyValue(object value)
        {
            if (value is GeometryBase geometry)
            {
                return geometry.Duplicate();
            }
            if (value is ArchivableDictionary dictionary)
            {
                return dictionary.Copy();
            }
            if (value is Array array)
            {
                return array.Clone();
            }
            return value;
        }

        // A copy with its own entries (geometry, nested dictionaries and arrays copied too).
        internal ArchivableDictionary Copy()
        {
            ArchivableDictionary copy = new ArchivableDictionary(ParentUserData) { Name = Name, Version = Version };
            copy.AddContentsFrom(this);
            return copy;
        }

        // Copies every entry of the source in, replacing entries with the same key.
        public bool AddContentsFrom(ArchivableDictionary source)
        {
            if (source == null)
            {
                return false;
            }
            foreach (string key in source._keys.ToArray())
            {
                Put(key, CopyValue(source._values[key]));
            }
            return true;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            foreach (string key in _keys.ToArray())
            {
                yield return new KeyValuePair<string, object>(key, _values[key]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool Set(string key, bool val) => PutValue(key, val);
        public bool Set(string key, byte val) => PutValue(key, val);
        public bool Set(string key, sbyte val) => PutValue(key, val);
        public bool Set(string key, short val) => PutValue(key, val);
        public bool Set(string key, ushort val) => PutValue(key, val);
        public bool Set(string key, int val) => PutValue(key, val);
        public bool Set(string key, uint val) => PutValue(key, val);
        public bool Set(string key, long val) => PutValue(key, val);
        public bool Set(string key, float val) => PutValue(key, val);
        public bool Set(string key, double val) => PutValue(key, val);
        public bool Set(string key, string val) => PutValue(key, val);
        public bool Set(string key, Guid val) => PutValue(key, val);
        public bool Set(string key, Color val) => PutValue(key, val);
        public bool Set(string key, System.Drawing.Point val) => PutValue(key, val);
        public bool Set(string key, PointF val) => PutValue(key, val);
        public bool Set(string key, Rectangle val) => PutValue(key, val);
        public bool Set(string key, RectangleF val) => PutValue(key, val);
        public bool Set(string key, Size val) => PutValue(key, val);
        public bool Set(string key, SizeF val) => PutValue(key, val);
        public bool Set(string key, Interval val) => PutValue(key, val);
        public bool Set(string key, Point2d val) => PutValue(key, val);
        public bool Set(string key, Point3d val) => PutValue(key, val);
        public bool Set(string key, Point4d val) => PutValue(key, val);
        public bool Set(string key, Vector2d val) => PutValue(key, val);
        public bool Set(string key, Vector3d val) => PutValue(key, val);
        public bool Set(string key, BoundingBox val) => PutValue(key, val);
        public bool Set(string key, Ray3d val) => PutValue(key, val);
        public bool Set(string key, Transform val) => PutValue(key, val);
        public bool Set(string key, Plane val) => PutValue(key, val);
        public bool Set(string key, Line val) => PutValue(key, val);
        public bool Set(string key, Point3f val) => PutValue(key, val);
        public bool Set(string key, Vector3f val) => PutValue(key, val);
        public bool Set(string key, MeshingParameters val) => PutValue(key, val);
        public bool Set(string key, ArchivableDictionary val) => PutValue(key, val?.Copy());
        public bool Set(string key, GeometryBase val) => PutValue(key, val?.Duplicate());
        public bool Set(string key, IEnumerable<bool> val) => PutValue(key, val?.ToArray());
        public bool Set(string key, IEnumerable<byte> val) => PutValue(key, val?.ToArray());
        public bool Set(string key, IEnumerable<sbyte> val) => PutValue(key, val?.ToArray());
        public bool Set(string key, IEnumerable<short> val) => PutValue(key, val?.ToArray());
        public bool Set(string key, IEnumerable<int> val) => PutValue(key, val?.ToArray());
        public bool Set(string key, IEnumerable<float> val) => PutValue(key, val?.ToArray());
        public bool Set(string key, IEnumerable<double> val) => PutValue(key, val?.ToArray());
        public bool Set(string key, IEnumerable<string> val) => PutValue(key, val?.ToArray());
        public bool Set(string key, IEnumerable<Guid> val) => PutValue(key, val?.ToArray());
        public void Set(string key, ObjRef val) => Put(key, val);
        public void Set(string key, IEnumerable<ObjRef> val) => Put(key, val?.ToArray());
        public void Set(string key, System.Drawing.Font val) => Put(key, val);
    }
}
