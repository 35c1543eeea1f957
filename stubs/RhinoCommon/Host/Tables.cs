// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.DocObjects.Tables, the document's tables
// (objects in document order, layers, groups, views, fonts, block definitions). Plain: no blocks,
// one font, no redraw (there is no renderer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
    public sealed class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly RhinoDoc _doc;
        // Every object ever added, in insertion (document) order; deleted ones stay flagged.
        private readonly List<RhinoObject> _objects = new List<RhinoObject>();

        internal ObjectTable(RhinoDoc doc)
        {
            _doc = doc;
        }

        // The objects not deleted, in document order (a snapshot, so callers may change the table
        // while they walk it).
        internal List<RhinoObject> Live()
        {
            lock (_doc.SyncRoot)
            {
                return _objects.Where(o => !o.IsDeleted).ToList();
            }
        }

        private RhinoObject FindLive(Guid id)
        {
            lock (_doc.SyncRoot)
            {
                return _objects.FirstOrDefault(o => !o.IsDeleted && o.Id == id);
            }
        }

        // The table keeps its own copy of the geometry and of the attributes.
        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            if (geometry == null)
                return Guid.Empty;
            var attrs = attributes?.Duplicate() ?? _doc.CreateDefaultAttributes();
            if (attrs.LayerIndex < 0 || attrs.LayerIndex >= _doc.Layers.Count)
                attrs.LayerIndex = _doc.Layers.CurrentLayerIndex;
            var obj = new RhinoObject(_doc, geometry.Duplicate(), attrs);
            lock (_doc.SyncRoot)
            {
                _objects.Add(obj);
            }
            return obj.Id;
        }

        public Guid Add(GeometryBase geometry)
        {
            return Add(geometry, null);
        }

        public Guid AddCurve(Curve curve)
        {
            return Add(curve, null);
        }

        public Guid AddCurve(Curve curve, ObjectAttributes attributes)
        {
            return Add(curve, attributes);
        }

        public Guid AddPoint(Point3d point, ObjectAttributes attributes)
        {
            return Add(new Rhino.Geometry.Point(point), attributes);
        }

        public Guid AddText(TextEntity text)
        {
            return Add(text, null);
        }

        public Guid AddTextDot(string text, Point3d location)
        {
            return Add(new TextDot(text, location), null);
        }

        public bool Delete(Guid objectId, bool quiet)
        {
            var obj = FindLive(objectId);
            if (obj == null)
                return false;
            obj.IsDeleted = true;
            obj.IsSelected = false;
            return true;
        }

        public bool Delete(ObjRef objref, bool quiet)
        {
            return objref != null && Delete(objref.ObjectId, quiet);
        }

        public int Delete(IEnumerable<Guid> objectIds, bool quiet)
        {
            return objectIds?.ToList().Count(id => Delete(id, quiet)) ?? 0;
        }

        // Deleted objects are not found.
        public RhinoObject Find(Guid objectId)
        {
            return FindLive(objectId);
        }

        public RhinoObject[] FindByGroup(int groupIndex)
        {
            return Live().Where(o => o.Attributes.Groups.Contains(groupIndex)).ToArray();
        }

        // Every object not deleted (hidden and locked ones too), in document order.
        public IEnumerator<RhinoObject> GetEnumerator()
        {
            return Live().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings)
        {
            var visibleOnly = settings != null && settings.VisibleFilter;
            return Live().Where(o => !visibleOnly || !o.IsHidden).ToList();
        }

        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips)
        {
            return Live().Where(o => o.IsSelected).ToList();
        }

        public bool Hide(Guid objectId, bool ignoreLayerMode)
        {
            return SetState(FindLive(objectId), o => { o.IsHidden = true; o.IsSelected = false; });
        }

        public bool Hide(RhinoObject obj, bool ignoreLayerMode)
        {
            return obj != null && Hide(obj.Id, ignoreLayerMode);
        }

        public bool Show(Guid objectId, bool ignoreLayerMode)
        {
            return SetState(FindLive(objectId), o => o.IsHidden = false);
        }

        public bool Show(RhinoObject obj, bool ignoreLayerMode)
        {
            return obj != null && Show(obj.Id, ignoreLayerMode);
        }

        public bool Lock(Guid objectId, bool ignoreLayerMode)
        {
            return SetState(FindLive(objectId), o => { o.IsLocked = true; o.IsSelected = false; });
        }

        public bool Unlock(Guid objectId, bool ignoreLayerMode)
        {
            return SetState(FindLive(objectId), o => o.IsLocked = false);
        }

        public bool Unlock(RhinoObject obj, bool ignoreLayerMode)
        {
            return obj != null && Unlock(obj.Id, ignoreLayerMode);
        }

        private bool SetState(RhinoObject obj, Action<RhinoObject> change)
        {
            if (obj == null)
                return false;
            lock (_doc.SyncRoot)
            {
                change(obj);
            }
            return true;
        }

        // The object takes a copy of the attributes (its layer, colour and groups among them).
        public bool ModifyAttributes(Guid objectId, ObjectAttributes newAttributes, bool quiet)
        {
            var obj = FindLive(objectId);
            if (obj == null || newAttributes == null)
                return false;
            var attrs = newAttributes.Duplicate();
            if (attrs.LayerIndex < 0 || attrs.LayerIndex >= _doc.Layers.Count)
                attrs.LayerIndex = obj.Attributes.LayerIndex;
            obj.Attributes = attrs;
            return true;
        }

        // The object keeps its id and attributes and takes a copy of the new geometry.
        private bool ReplaceGeometry(ObjRef objref, GeometryBase geometry)
        {
            var obj = objref == null ? null : FindLive(objref.ObjectId);
            if (obj == null || geometry == null)
                return false;
            obj.Geometry = geometry.Duplicate();
            return true;
        }

        public bool Replace(ObjRef objref, Brep brep)
        {
            return ReplaceGeometry(objref, brep);
        }

        public bool Replace(ObjRef objref, Surface surface)
        {
            return ReplaceGeometry(objref, surface);
        }

        public bool Replace(ObjRef objref, Curve curve)
        {
            return ReplaceGeometry(objref, curve);
        }

        public bool Replace(ObjRef objref, Mesh mesh)
        {
            return ReplaceGeometry(objref, mesh);
        }

        // Selecting fails for hidden and locked objects.
        public bool Select(Guid objectId, bool select)
        {
            var obj = FindLive(objectId);
            if (obj == null || (select && (obj.IsHidden || obj.IsLocked)))
                return false;
            obj.IsSelected = select;
            return true;
        }

        public int Select(IEnumerable<Guid> objectIds)
        {
            return objectIds?.ToList().Count(id => Select(id, true)) ?? 0;
        }

        public int UnselectAll()
        {
            var selected = Live().Where(o => o.IsSelected).ToList();
            selected.ForEach(o => o.IsSelected = false);
            return selected.Count;
        }

        // deleteOriginal true transforms the object in place (same id); false adds a transformed
        // copy with the same attributes and leaves the original.
        public Guid Transform(RhinoObject obj, Transform xform, bool deleteOriginal)
        {
            var live = obj == null ? null : FindLive(obj.Id);
            if (live == null)
                return Guid.Empty;
            var geometry = live.Geometry.Duplicate();
            if (!geometry.Transform(xform))
                return Guid.Empty;
            if (!deleteOriginal)
                return Add(geometry, live.Attributes);
            live.Geometry = geometry;
            return live.Id;
        }
    }

    public sealed class LayerTable
    {
        private readonly List<Layer> _layers = new List<Layer>();

        internal LayerTable()
        {
            _layers.Add(new Layer { Name = "Default" });
        }

        public int Count
        {
            get
            {
                lock (_layers)
                {
                    return _layers.Count;
                }
            }
        }

        // The layers not deleted.
        public int ActiveCount
        {
            get
            {
                lock (_layers)
                {
                    return _layers.Count(l => !l.IsDeleted);
                }
            }
        }

        public int CurrentLayerIndex => 0;
        public Layer CurrentLayer => this[CurrentLayerIndex];

        // Throws IndexOutOfRangeException for an index outside 0..Count-1.
        public Layer this[int index]
        {
            get
            {
                lock (_layers)
                {
                    if (index < 0 || index >= _layers.Count)
                        throw new IndexOutOfRangeException();
                    return _layers[index];
                }
            }
        }

        // The table keeps a copy of the layer; returns its index.
        public int Add(Layer layer)
        {
            if (layer == null)
                return -1;
            lock (_layers)
            {
                _layers.Add(layer.Copy());
                return _layers.Count - 1;
            }
        }

        internal Color ColorOf(int index)
        {
            lock (_layers)
            {
                return index >= 0 && index < _layers.Count ? _layers[index].Color : Color.Black;
            }
        }
    }

    // Groups are numbered from 0; an object's groups are kept in its attributes.
    public sealed class GroupTable
    {
        private readonly RhinoDoc _doc;
        private int _count;

        internal GroupTable(RhinoDoc doc)
        {
            _doc = doc;
        }

        public int Add()
        {
            lock (_doc.SyncRoot)
            {
                return _count++;
            }
        }

        public int Add(IEnumerable<Guid> objectIds)
        {
            // Read the ids first: they may come from a query that adds the objects.
            var ids = objectIds?.ToList() ?? new List<Guid>();
            var index = Add();
            foreach (var id in ids)
                AddToGroup(index, id);
            return index;
        }

        public bool AddToGroup(int groupIndex, Guid objectId)
        {
            var obj = _doc.Objects.Find(objectId);
            if (obj == null || groupIndex < 0 || groupIndex >= _count)
                return false;
            lock (_doc.SyncRoot)
            {
                if (!obj.Attributes.Groups.Contains(groupIndex))
                    obj.Attributes.Groups.Add(groupIndex);
            }
            return true;
        }

        public RhinoObject[] GroupMembers(int groupIndex)
        {
            return _doc.Objects.FindByGroup(groupIndex);
        }

        public int GroupObjectCount(int groupIndex)
        {
            return GroupMembers(groupIndex).Length;
        }
    }

    public sealed class ViewTable
    {
        internal ViewTable(RhinoDoc doc)
        {
            ActiveView = new RhinoView(doc);
        }

        public RhinoView ActiveView { get; }

        // No renderer: nothing to redraw.
        public bool RedrawEnabled { get; set; } = true;

        public void Redraw()
        {
        }
    }

    // One font: every index gives it (text outlines use the system sans-serif anyway).
    public sealed class FontTable
    {
        private readonly Font _default = new Font("Arial");

        internal FontTable()
        {
        }

        public Font this[int index] => _default;
    }

    // No blocks: nothing is ever found.
    public sealed class InstanceDefinitionTable
    {
        internal InstanceDefinitionTable()
        {
        }

        public InstanceDefinition Find(Guid instanceId, bool ignoreDeletedInstanceDefinitions)
        {
            return null;
        }
    }
}
