/*
 * Turns a selection of Rhino objects or raw geometry items into nestable parts held in an
 * ObjectManager, with a map from each source Rhino id to the internal id of the part that absorbed
 * it. Block instances are expanded from their definitions and placed by their transforms, and a
 * group whose members were all selected becomes one part. The ids these steps consume go into an
 * omitted set so the per-item pass skips them. The remaining items are converted one by one,
 * outlines lying inside another outline are folded into it, unconvertible items are attached to
 * parts whose outline box they overlap, and the manager is rebuilt with new internal ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using RhinoNestKernel;
using RhinoNestKernel.Kernel.Items;

namespace RhinoKernel.NestingInput
{
    public class DocumentObjectSelection
    {
        RhinoDoc rhinoDoc;
        /// <summary>
        /// Replaced by a new instance at the end of every AddObjects(InputItem) call, so a
        /// reference read from ObjectsToNest before that call points at the discarded manager.
        /// </summary>
        ObjectManager _objectsToNest;

        protected const int CONTAINED_TEST_STEPS = 10;
        /// <summary>
        /// Used both as the amount bounding boxes are inflated or shrunk before RTree searches and
        /// as the tolerance of the planar curve relationship test.
        /// </summary>
        protected const double TOLERANCE = 0.001;

        /// <summary>
        /// Ids of the whole input of the first AddObjects call; a group is merged only when every
        /// member is in this set.
        /// </summary>
        HashSet<Guid> _objectsToAdd;
        /// <summary>
        /// Group indices already considered, so each group is checked once even when several
        /// selected members belong to it; created on first use.
        /// </summary>
        HashSet<int> _groupedObjectsGroups;
        /// <summary>
        /// Ids already consumed by an instance or a merged group; the per-item pass skips them and
        /// group checks reject groups containing them.
        /// </summary>
        HashSet<Guid> _omittedObjects;

        /// <summary>
        /// Passed to RhinoNestObject.TryCreateFromInputs; stays WorldXY unless the Plane
        /// constructor is used.
        /// </summary>
        Plane _orientationPlane;

        /// <summary>
        /// Makes Initialize run once, so the nested AddObjects call from the RhinoObject overload
        /// keeps the sets that overload already filled.
        /// </summary>
        bool _initialized = false;

        /// <summary>
        /// sets ObjectsToNest and leaves the rests to an external call to AddObjects
        /// </summary>        
        public DocumentObjectSelection()
        {
            _objectsToNest = new ObjectManager();
            _orientationPlane = Plane.WorldXY;
        }

        public DocumentObjectSelection(RhinoDoc doc)
            : this()
        {
            this.rhinoDoc = doc;
        }

        public DocumentObjectSelection(Plane basePlane)
            : this()
        {
            _orientationPlane = basePlane;
        }

        public ObjectManager ObjectsToNest
        {
            get
            {
                return _objectsToNest;
            }
        }

        /// <summary>
        /// The input is enumerated several times here, so a lazy sequence is evaluated again at
        /// each pass.
        /// </summary>
        public void AddObjects(IEnumerable<InputItem> objects)
        {
            // Empty ids are replaced before Initialize records the ids, so items can be told apart
            // in the sets and the id map.
            DefaultId(objects);

            Initialize(objects.Select(item => item.Id));

            var notConvertibleItems = new List<InputItem>();

            foreach (var inputItem in objects)
            {
                // Skips ids taken by an instance or group in the RhinoObject overload.
                if (_omittedObjects.Contains(inputItem.Id))
                    continue;
                RhinoNestObject objectToNest;
                List<Guid> rhinoObjectIds;
                if (RhinoNestObject.TryCreateFromInputs(new InputItem[] { inputItem }, out objectToNest, out rhinoObjectIds, _orientationPlane))
                {
                    _objectsToNest.Add(objectToNest, rhinoObjectIds);
                }
                else
                {
                    // Items that fail conversion are not dropped here but handed to
                    // SimplifyAnnotations.
                    notConvertibleItems.Add(inputItem);
                }
            }

            // Containment merging runs first so leftover items attach to the merged outer
            // outlines, and UpdateGuidMap runs last because it renumbers the keys both earlier
            // steps use.
            CheckIntersect();
            SimplifyAnnotations(notConvertibleItems);
            UpdateGuidMap();
        }

        /// <summary>
        /// Copies the sequence only when it is not already an array.
        /// </summary>
        public void AddObjects(IEnumerable<RhinoObject> objects)
        {
            RhinoObject[] objectsArray = objects as RhinoObject[];
            if (!(objects is RhinoObject[]))
                objectsArray = objects.ToArray();
            
            // Initialize must precede instance and group handling, which read _objectsToAdd and
            // _omittedObjects; the nested AddObjects call then finds the sets already made.
            Initialize(objectsArray.Select(rhinoObject => rhinoObject.Id));
            // Instances run before groups, so a group holding a selected block instance finds that
            // id omitted and is not merged as a whole.
            HandleRhinoInstances(objectsArray);
            HandleRhinoGroups(objectsArray);
            AddObjects(objectsArray.Select(rhinoObject => new InputItem { Id = rhinoObject.Id, Geometry = rhinoObject.Geometry }));
        }

        /// <summary>
        /// Each selected block instance becomes one part: the definition's geometry is built into a
        /// RhinoNestObject once per definition id and cached, and each instance gets a copy
        /// transformed by its own Xform. The instance id is marked omitted before conversion, so an
        /// instance whose definition fails to convert is dropped rather than retried per item.
        /// </summary>
        void HandleRhinoInstances(IEnumerable<RhinoObject> objects)
        {
            using (var objIter = objects.GetEnumerator())
            {
                var instanceDefinitionGeometry = new Dictionary<Guid, RhinoNestObject>();
                while (objIter.MoveNext())
                {
                    RhinoObject rhinoObject = objIter.Current;
                    if (rhinoObject is InstanceObject)
                    {
                        // Skips an instance already consumed, for example when it appears twice in
                        // the input.
                        if (_omittedObjects.Contains(rhinoObject.Id) || !(rhinoObject is InstanceObject))
                            continue;
                        _omittedObjects.Add(rhinoObject.Id);
                        var instanceObject = rhinoObject as InstanceObject;
                        var instanceReference = (InstanceReferenceGeometry)instanceObject.DuplicateGeometry();
                        var instanceDefinition = rhinoObject.Document.InstanceDefinitions.Find(instanceReference.ParentIdefId, false);
                        if (!instanceDefinitionGeometry.ContainsKey(instanceReference.ParentIdefId))
                        {
                            List<GeometryBase> geo = GetGeometryBaseRecursively(rhinoObject.Document, instanceObject);
                            try
                            {
                                // An InvalidOperationException leaves no cache entry, so later
                                // instances of the same definition retry the build and are skipped
                                // too if it fails again.
                                RhinoNestObject newNestingObject = RhinoNestObject.CreateFromGeometry(geo);
                                instanceDefinitionGeometry.Add(instanceReference.ParentIdefId, newNestingObject);
                            }
                            catch (InvalidOperationException)
                            {
                            }
                        }
                        if (instanceDefinitionGeometry.ContainsKey(instanceReference.ParentIdefId))
                        {
                            if (instanceDefinitionGeometry[instanceReference.ParentIdefId] != null)
                            {
                                // Copying keeps the cached definition-space object untransformed
                                // for the next instance.
                                var newNestObject = new RhinoNestObject(instanceDefinitionGeometry[instanceReference.ParentIdefId]);
                                newNestObject.TransformGeometry(instanceReference.Xform);
                                _objectsToNest.Add(newNestObject, new List<Guid> { rhinoObject.Id });
                            }
                        }
                    }
                }
            }
        }

        void HandleRhinoGroups(IEnumerable<RhinoObject> objects)
        {
            var enumerator = objects.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var rhinoObject = enumerator.Current;
                if (_omittedObjects.Contains(rhinoObject.Id))
                    continue;
                if (rhinoObject.GroupCount > 0)
                {
                    rhinoObject.GetGroupList().ToList().ForEach(CheckForValidGroup);
                }
            }
        }

        /// <summary>
        /// Merges a group into one part only when all its members were selected and none is already
        /// consumed; otherwise the members are left for the per-item pass. A three-member group
        /// with only two members selected is skipped, and those two become separate parts. The
        /// group index is recorded before the checks, so a rejected group is not retried.
        /// </summary>
        void CheckForValidGroup(int tbd)
        {
            if (_groupedObjectsGroups == null)
            {
                _groupedObjectsGroups = new HashSet<int>();
            }
            if (_groupedObjectsGroups.Contains(tbd))
                return;
            var wasInSet = _groupedObjectsGroups.Add(tbd);
            // Reads the document passed to the constructor; with the Plane or parameterless
            // constructor the active document.
            RhinoObject[] groupMembers = (rhinoDoc ?? RhinoDoc.ActiveDoc).Groups.GroupMembers(tbd);
            if (groupMembers.ToList().Where(rhinoObject => !_objectsToAdd.Contains(rhinoObject.Id)).Count() > 0)
            {
                return;
            }
            if (groupMembers.ToList().Where(rhinoObject => _omittedObjects.Contains(rhinoObject.Id)).Count() > 0)
            {
                return;
            }
            RhinoNestObject newRhinoMapObject;
            List<Guid> rhinoObjectIds;
            // If the combined conversion fails, the members stay unconsumed and are converted one
            // by one later.
            if (RhinoNestObject.TryCreateFromInputs(groupMembers.Select(rhinoObject => new InputItem { Id = rhinoObject.Id, Geometry = rhinoObject.Geometry }), out newRhinoMapObject, out rhinoObjectIds, _orientationPlane))
            {
                // Omits the ids reported by the conversion, not necessarily every group member.
                rhinoObjectIds.ForEach(guid => {
                    if (!_omittedObjects.Contains(guid))
                    { _omittedObjects.Add(guid); }
                });
                var internalObjectId = _objectsToNest.Add(newRhinoMapObject, rhinoObjectIds);
            }
        }

        void DefaultId(IEnumerable<InputItem> objects)
        {
            var enumerator = objects.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                if (item.Id == Guid.Empty)
                    item.Id = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Rebuilds the manager after CheckIntersect removed absorbed entries: each remaining part
        /// is added to a fresh ObjectManager to get a new internal id, and every Rhino id the old
        /// manager listed for it is mapped to that new id.
        /// </summary>
        void UpdateGuidMap()
        {
            var newObjectManager = new ObjectManager();
            foreach (var obj in _objectsToNest.Objects)
            {
                var rhinoIds = _objectsToNest.GetRhinoObjectIds(obj.Key);
                var newInternalId = newObjectManager.Add(obj.Value);
                rhinoIds.ForEach(id => newObjectManager.GuidInternalRootIdMap.Add(id, newInternalId));
            }
            _objectsToNest = newObjectManager;
        }

        /// <summary>
        /// Nested instance geometry is taken from each definition, placed by the inner reference's
        /// transform; the outer instance's own transform is applied by the caller.
        /// </summary>
        List<GeometryBase> GetGeometryBaseRecursively(RhinoDoc document, InstanceObject instanceObject)
        {
            List<GeometryBase> list = new List<GeometryBase>();
            InstanceReferenceGeometry instanceReference = (InstanceReferenceGeometry)instanceObject.DuplicateGeometry();
            var instanceDefinition = document.InstanceDefinitions.Find(instanceReference.ParentIdefId, false);
            // Plain geometry is added as the definition's own object; only results of nested
            // references are duplicated before transforming, so the definition's geometry is not
            // moved.
            var objects = instanceDefinition.GetObjects();
            foreach (var item in objects)
            {
                if (item is InstanceObject)
                {
                    // Block A holding a reference to block B moved by T gets B's curves back in
                    // B's space, moves them by T here, and so ends with a list all in A's space.
                    var innerTransform = ((InstanceReferenceGeometry)item.Geometry).Xform;
                    foreach (var geometry in GetGeometryBaseRecursively(document, item as InstanceObject))
                    {
                        var placed = geometry.Duplicate();
                        placed.Transform(innerTransform);
                        list.Add(placed);
                    }
                    continue;
                }
                list.Add(item.Geometry);
            }

            return list;
        }

        /// <summary>
        /// The sets then hold the ids of that first input for the lifetime of the instance.
        /// </summary>
        void Initialize(IEnumerable<Guid> objects)
        {
            if (_initialized)
                return;
            _initialized = true;
            _objectsToAdd = new HashSet<Guid>(objects);
            _omittedObjects = new HashSet<Guid>();
        }

        /// <summary>
        /// Folds each part whose outline lies inside another part's outline into the outer part,
        /// removes it and maps its Rhino ids to the outer key. Keys are popped from a stack and
        /// neighbours found through an RTree of outline boxes; removed keys stay in the tree, so
        /// the callback guard skips them.
        /// </summary>
        void CheckIntersect()
        {
            var remainingKeys = new Stack<int>();
            var markedForDelete = new HashSet<int>();
            var rtree = new RTree();
            foreach (var nestObject in _objectsToNest.Objects)
            {
                rtree.Insert(nestObject.Value.ExternalCurve.GetBoundingBox(true), nestObject.Key);
                remainingKeys.Push(nestObject.Key);
            }
            while (remainingKeys.Count > 0)
            {
                // A key absorbed earlier as an inner part is not processed again.
                int key = remainingKeys.Pop();
                if (markedForDelete.Contains(key))
                {
                    continue;
                }
                BoundingBox bb = _objectsToNest.Objects[key].ExternalCurve.GetBoundingBox(true);
                bb.Inflate(TOLERANCE);
                rtree.Search(bb, (sender, args) =>
                {
                    if (args.Cancel || (key == args.Id) || !_objectsToNest.Objects.ContainsKey(args.Id) || markedForDelete.Contains(args.Id))
                    {
                        return;
                    }
                    RhinoNestObject internalNestObject = _objectsToNest.Objects[args.Id];
                    RhinoNestObject outerNestObject = _objectsToNest.Objects[key];
                    // The relationship is judged in the world XY plane.
                    RegionContainment contained = Curve.PlanarClosedCurveRelationship(outerNestObject.ExternalCurve, internalNestObject.ExternalCurve, Plane.WorldXY, TOLERANCE);
                    if (contained == RegionContainment.Disjoint)
                    {
                        return;
                    }
                    if (contained == RegionContainment.MutualIntersection)
                    {
                        // An ambiguous crossing is tested again by GeometryHelpers; if it still
                        // reports MutualIntersection, both parts stay separate.
                        contained = GeometryHelpers.GetRegionContainment(outerNestObject.ExternalCurve, internalNestObject.ExternalCurve, 5);
                    }
                    // The hit lies inside the current part, so it is absorbed and marked so it is
                    // neither popped nor matched again.
                    if (contained == RegionContainment.BInsideA)
                    {
                        outerNestObject.AddContainedGeometry(_objectsToNest.Objects[args.Id]);
                        markedForDelete.Add(args.Id);
                        _objectsToNest.Objects.Remove(args.Id);
                        _objectsToNest.MapRootIds(key, args.Id);
                    }
                    else if (contained == RegionContainment.AInsideB)
                    {
                        // The current part lies inside the hit, so it is absorbed into the hit and
                        // the search is cancelled because the current key no longer exists; it was
                        // already popped, and the ContainsKey check skips it as a later hit.
                        _objectsToNest.Objects[args.Id].AddContainedGeometry(outerNestObject);
                        _objectsToNest.Objects.Remove(key);
                        _objectsToNest.MapRootIds(args.Id, key);
                        args.Cancel = true;
                        return;
                    }
                }
                    );
            }
        }
        
        /// <summary>
        /// Annotations are indexed by their plane origin, text dots by their point and other
        /// geometry by its box. Each hit's geometry is added to the part's ContainedGeometry and
        /// its id is mapped to the part key; an item hitting several parts is added to each but
        /// maps to the last one searched, and an item hitting none is attached nowhere.
        /// </summary>
        void SimplifyAnnotations(List<InputItem> objects)
        {
            var rtree = new RTree();
            // RTree ids are list indexes so hits can be mapped back to their items.
            int index = 0;
            foreach (var item in objects)
            {
                switch (item.Geometry.ObjectType)
                {
                    case ObjectType.Annotation:
                        var annotation = item.Geometry as AnnotationBase;
                        rtree.Insert(annotation.Plane.Origin, index);
                        break;
                    case ObjectType.TextDot:
                        rtree.Insert((item.Geometry as TextDot).Point, index);
                        break;
                    default:
                        var boundingBox = item.Geometry.GetBoundingBox(true);
                        // Other geometry is shrunk by the tolerance in the plane, so that something
                        // only touching a part's edge does not get attached while flat geometry
                        // keeps a valid box.
                        boundingBox.Inflate(-TOLERANCE, -TOLERANCE, 0);
                        rtree.Insert(boundingBox, index);
                        break;
                }
                index++;
            }
            using (var enumerator = _objectsToNest.Objects.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var nestObj = enumerator.Current;
                    BoundingBox boundingBox = nestObj.Value.ExternalCurve.GetBoundingBox(true);
                    boundingBox.Inflate(TOLERANCE);
                    // The part key travels as the search tag, so the callback knows which part to
                    // extend.
                    rtree.Search(boundingBox, (sender, args) =>
                    {
                        int storedIndex = Convert.ToInt32(args.Tag);
                        _objectsToNest.Objects[storedIndex].ContainedGeometry.Add(objects[args.Id].Geometry);
                        
                        if (_objectsToNest.GuidInternalRootIdMap.ContainsKey(objects[args.Id].Id))
                        {
                            _objectsToNest.GuidInternalRootIdMap[objects[args.Id].Id] = storedIndex;
                        }
                        else
                        {
                            _objectsToNest.GuidInternalRootIdMap.Add(objects[args.Id].Id, storedIndex);
                        }
                    }, nestObj.Key);
                }
            }
        }
    }
}
