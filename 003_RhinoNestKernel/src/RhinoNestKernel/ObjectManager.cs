/*
 * Keeps the nesting parts keyed by integer ids taken from a counter that only rises, and links
 * Rhino object Guids to the part id each belongs to. Parts enter through Add, AddRange or Join,
 * and each of these assigns the next id. The Guid map is filled by the two-argument Add, Join and
 * MapRootIds. GetRhinoObjectIds reads the map back by scanning for entries whose value matches a
 * part id, and GetRhinoObjects resolves those Guids against the active Rhino document once per
 * part and caches the result. The GetCommon methods summarise a selection of parts and return a
 * sentinel when the values differ.
 */
using Rhino;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Nesting;
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace RhinoNestKernel
{
    public class ObjectManager
    {
        /// <summary>
        /// Each Rhino object Guid maps to the id of the part it belongs to; several Guids may point
        /// at one part, but a Guid, being the key, links to one part at most.
        /// </summary>
        public Dictionary<System.Guid, int> GuidInternalRootIdMap;

        /// <summary>
        /// Parts are keyed by their own Id, which is assigned on entry here, so any Id set before
        /// adding is overwritten.
        /// </summary>
        public Dictionary<int, RhinoNestObject> Objects;


        /// <summary>
        /// Per-part-id cache of live Rhino objects, created lazily by GetRhinoObjects; each entry
        /// reflects the document at the first lookup for that id.
        /// </summary>
        private Dictionary<int, List<RhinoObject>> _cachedRhinoObjects;

        /// <summary>
        /// Highest id handed out so far; 0 means none yet, so the first part gets 1.
        /// </summary>
        private int _lastUsedId;

        public ObjectManager()
        {
            Objects = new Dictionary<int, RhinoNestObject>();
            _lastUsedId = 0;
            GuidInternalRootIdMap = new Dictionary<Guid, int>();
        }

        public int GetLastUsedId
        {
            get { return _lastUsedId; }
        }

        public int Add(RhinoNestObject objectToNest)
        {
            // Pre-increment: with _lastUsedId at 4, the part receives 5 and the counter becomes 5.
            objectToNest.Id = ++_lastUsedId;
            Objects.Add(objectToNest.Id, objectToNest);
            return objectToNest.Id;
        }

        public int Add(RhinoNestObject objectToNest, List<Guid> ids)
        {
            objectToNest.Id = ++_lastUsedId;
            Objects.Add(objectToNest.Id, objectToNest);

            foreach (Guid id in ids)
            {
                // A Guid already linked to some part keeps its first link, so repeated Guids are
                // skipped instead of throwing.
                if (!GuidInternalRootIdMap.ContainsKey(id))
                {
                    GuidInternalRootIdMap.Add(id, objectToNest.Id);
                }
            }

            return objectToNest.Id;
        }

        /// <summary>
        /// Each object's Id is overwritten in place, and Join relies on this to find a renumbered
        /// part through the other manager's old keys.
        /// </summary>
        public void AddRange(List<RhinoNestObject> objectsToNest)
        {
            foreach (RhinoNestObject objectToNest in objectsToNest)
            {
                objectToNest.Id = ++_lastUsedId;
                Objects.Add(objectToNest.Id, objectToNest);
            }
        }

        /// <summary>
        /// Returns a new set of the linked Guids, so callers can change it without touching the
        /// map.
        /// </summary>
        internal HashSet<Guid> GetInternalRootIds()
        {
            if (GuidInternalRootIdMap != null)
            {
                return new HashSet<Guid>(GuidInternalRootIdMap.Keys);
            }

            return null;
        }

        /// <summary>
        /// With onlyNested true, only parts whose RemainingCopies has reached 0 contribute their
        /// Guids; with false, every part does, and parts with no linked Guids add nothing.
        /// </summary>
        internal List<Guid> GetObjectIds(bool onlyNested = true)
        {
            var ids = new List<Guid>();
            foreach (var keyValuePair in Objects)
            {
                if (!onlyNested || keyValuePair.Value.Parameters.RemainingCopies == 0)
                {
                    ids.AddRange(GetRhinoObjectIds(keyValuePair.Value));
                }
            }

            return ids;
        }

        /// <summary>
        /// Relinks every Guid that currently points at objId so that it points at rootId; on an
        /// empty map the call does nothing.
        /// </summary>
        internal void MapRootIds(int rootId, int objId)
        {
            if (GuidInternalRootIdMap != null && GuidInternalRootIdMap.Count > 0)
            {
                GetRhinoObjectIds(objId).ForEach(id => { GuidInternalRootIdMap[id] = rootId; });
            }
        }

        /// <summary>
        /// Resets each part's parameters for a run: they record the part id, all copies become
        /// remaining again, and the hole index returns to 0.
        /// </summary>
        public void ApplyIds()
        {
            foreach (var rhinoNestObject in Objects)
            {
                rhinoNestObject.Value.Parameters.Id = rhinoNestObject.Value.Id;
                rhinoNestObject.Value.Parameters.RemainingCopies = rhinoNestObject.Value.Parameters.Copies;
                rhinoNestObject.Value.Parameters.HoleIndex = 0;
            }
        }

        /// <summary>
        /// Returns the Copies value shared by all selected parts, or -1 when the selection is empty
        /// or the values differ; copies 3, 3, 2 give -1. Each index must be a key in Objects, or
        /// the lookup throws KeyNotFoundException.
        /// </summary>
        public int GetCommonCopies(List<int> selectedIndexs)
        {
            const int output = -1;
            if ((Objects == null) || (Objects.Count == 0) || (selectedIndexs == null) || (selectedIndexs.Count == 0))
                return output;
            int numberOfCopies = Objects[selectedIndexs[0]].Parameters.Copies;
            if (selectedIndexs.Count == 1)
                return numberOfCopies;
            for (int i = 1; i < selectedIndexs.Count; i++)
            {
                if (Objects[selectedIndexs[i]].Parameters.Copies != numberOfCopies)
                {
                    return output;
                }
            }
            return numberOfCopies;
        }

        /// <summary>
        /// Works like GetCommonCopies, with ObjectCriterion.Unset standing for an empty or mixed
        /// selection.
        /// </summary>
        public ObjectCriterion GetCommonCriterion(List<int> selectedIndexs)
        {
            ObjectCriterion output = ObjectCriterion.Unset;
            if ((Objects == null) || (Objects.Count == 0) || (selectedIndexs == null) || (selectedIndexs.Count == 0))
                return output;
            output = Objects[selectedIndexs[0]].Parameters.Criterion;
            if (selectedIndexs.Count == 1)
                return output;
            for (int i = 1; i < selectedIndexs.Count; i++)
            {
                if (Objects[selectedIndexs[i]].Parameters.Criterion != output)
                {
                    return ObjectCriterion.Unset;
                }
            }
            return output;
        }

        /// <summary>
        /// Works like GetCommonCopies, with ObjectOrientation.Unset standing for an empty or mixed
        /// selection.
        /// </summary>
        public ObjectOrientation GetCommonOrientation(List<int> selectedIndexs)
        {
            ObjectOrientation output = ObjectOrientation.Unset;
            if ((Objects == null) || (Objects.Count == 0) || (selectedIndexs == null) || (selectedIndexs.Count == 0))
                return output;
            output = Objects[selectedIndexs[0]].Parameters.Orientation;
            if (selectedIndexs.Count == 1)
                return output;
            for (int i = 1; i < selectedIndexs.Count; i++)
            {
                if (Objects[selectedIndexs[i]].Parameters.Orientation != output)
                {
                    return ObjectOrientation.Unset;
                }
            }
            return output;
        }

        /// <summary>
        /// Works like GetCommonCopies on Priority, with -1 for an empty or mixed selection.
        /// </summary>
        public int GetCommonPriorities(List<int> selectedIndexs)
        {
            const int output = -1;
            if ((Objects == null) || (Objects.Count == 0) || (selectedIndexs == null) || (selectedIndexs.Count == 0))
                return output;
            int numberOfCopies = Objects[selectedIndexs[0]].Parameters.Priority;
            if (selectedIndexs.Count == 1)
                return numberOfCopies;
            for (int i = 1; i < selectedIndexs.Count; i++)
            {
                if (Objects[selectedIndexs[i]].Parameters.Priority != numberOfCopies)
                {
                    return output;
                }
            }
            return numberOfCopies;
        }

        /// <summary>
        /// Scans the whole map, so the cost grows with the total number of linked Guids, not with
        /// the part's own links.
        /// </summary>
        public List<Guid> GetRhinoObjectIds(RhinoNestObject obj)
        {
            return GuidInternalRootIdMap.Where(pair => pair.Value == obj.Id).Select(pair => pair.Key).ToList();
        }


        public List<Guid> GetRhinoObjectIds(int objID)
        {
            return GuidInternalRootIdMap.Where(pair => pair.Value == objID).Select(pair => pair.Key).ToList();
        }

        /// <summary>
        /// Collects the part's Guids, walks the active document once, and keeps the objects whose
        /// Id is among them and that are not deleted. The list is cached under the part id, so
        /// later calls return that same list even if the document or the Guid map has changed.
        /// </summary>
        public List<RhinoObject> GetRhinoObjects(RhinoNestObject obj)
        {
            if (_cachedRhinoObjects==null)
            {
                _cachedRhinoObjects = new Dictionary<int, List<RhinoObject>>();
            }

            if (!_cachedRhinoObjects.ContainsKey(obj.Id))
            {
                var objIds = new HashSet<Guid>(GetRhinoObjectIds(obj));

                var enumerator = RhinoDoc.ActiveDoc.Objects.GetEnumerator();
                var rhinoObjs = new List<RhinoObject>();

                while (enumerator.MoveNext())
                {
                    if (objIds.Contains(enumerator.Current.Id))
                    {
                        if (!enumerator.Current.IsDeleted)
                        {
                            rhinoObjs.Add(enumerator.Current);
                        }
                    }
                }

                _cachedRhinoObjects.Add(obj.Id, rhinoObjs);
            }

            return _cachedRhinoObjects[obj.Id];
        }

        /// <summary>
        /// The other manager's parts are renumbered after this one's last id. Their links follow
        /// each part to its new id; links to parts the other manager no longer holds are skipped.
        /// </summary>
        public void Join(ObjectManager objectsToNest)
        {
            // The joined instances now carry new ids, but objectsToNest.Objects is still keyed by
            // their old ids; the lookup below uses this to find each part's new id.
            AddRange(objectsToNest.Objects.Values.ToList());

            foreach (var oIdPair in objectsToNest.GuidInternalRootIdMap)
            {
                RhinoNestObject joinedObject;
                // A Guid already linked here keeps its existing link.
                if (!GuidInternalRootIdMap.ContainsKey(oIdPair.Key) && objectsToNest.Objects.TryGetValue(oIdPair.Value, out joinedObject))
                {
                    GuidInternalRootIdMap.Add(oIdPair.Key, joinedObject.Id);
                }
            }
        }

        public void RemoveAt(int index)
        {
            if ((index < 0) || (!Objects.ContainsKey(index)))
            {
                throw new ArgumentOutOfRangeException();
            }

            // The counter is not lowered, so later parts never reuse the removed id. Links in
            // GuidInternalRootIdMap to the removed part are dropped as well.
            foreach (Guid linkedId in GetRhinoObjectIds(index))
            {
                GuidInternalRootIdMap.Remove(linkedId);
            }
            Objects.Remove(index);
        }

        public int TotalCopies()
        {
            return Objects.Values.Sum(c => c.Parameters.Copies);
        }

        /// <summary>
        /// After ApplyIds and before any copy is placed, this equals TotalCopies.
        /// </summary>
        public int TotalRemainingCopies()
        {
            return Objects.Values.Sum(c => c.Parameters.RemainingCopies);
        }

        /// <summary>
        /// /It should be used only on load objects
        /// </summary>
        public void UpdateUsedIds(int newId)
        {
            // An equal value is accepted; only lowering the counter throws, because that could
            // hand out an id that is already in use.
            if (_lastUsedId > newId)
                throw new InvalidOperationException();
            _lastUsedId = newId;

        }
    }
}
