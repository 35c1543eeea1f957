// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.Geometry.RTree and RTreeEventArgs.
// Plain: the "tree" is a list searched in full, in insertion order.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    public class RTreeEventArgs : EventArgs
    {
        internal RTreeEventArgs(int id, object tag)
        {
            Id = id;
            Tag = tag;
        }

        public int Id { get; }
        public object Tag { get; set; }

        // Set by the callback to stop the search.
        public bool Cancel { get; set; }
    }

    public class RTree
    {
        readonly List<KeyValuePair<BoundingBox, int>> _items = new List<KeyValuePair<BoundingBox, int>>();

        public bool Insert(BoundingBox box, int elementId)
        {
            if (!box.IsValid)
            {
                return false;
            }
            _items.Add(new KeyValuePair<BoundingBox, int>(box, elementId));
            return true;
        }

        public bool Insert(Point3d point, int elementId)
        {
            return Insert(new BoundingBox(point, point), elementId);
        }

        public bool Search(BoundingBox box, EventHandler<RTreeEventArgs> callback)
        {
            return Search(box, callback, null);
        }

        // Calls back for every element whose box touches the search box (boxes that only share
        // a face count). The tag is passed on to each call. False for an invalid box or no callback.
        public bool Search(BoundingBox box, EventHandler<RTreeEventArgs> callback, object tag)
        {
            if (!box.IsValid || callback == null)
            {
                return false;
            }
            foreach (KeyValuePair<BoundingBox, int> item in _items.ToArray())
            {
                BoundingBox b = item.Key;
                if (b.Min.X > box.Max.X || b.Max.X < box.Min.X ||
                    b.Min.Y > box.Max.Y || b.Max.Y < box.Min.Y ||
                    b.Min.Z > box.Max.Z || b.Max.Z < box.Min.Z)
                {
                    continue;
                }
                var args = new RTreeEventArgs(item.Value, tag);
                callback(this, args);
                tag = args.Tag;
                if (args.Cancel)
                {
                    break;
                }
            }
            return true;
        }
    }
}
