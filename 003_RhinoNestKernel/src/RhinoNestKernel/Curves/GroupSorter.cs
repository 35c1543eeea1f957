using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Runtime;
using RhinoNestKernel.Kernel.Items;

namespace RhinoNestKernel.Curves {
    /// <summary>
    /// Sort and separate an input list of guids into usable NestObjects while respecting groups
    /// </summary>
    public sealed class GroupSorter {
        /// <summary>
        /// Main group-sorted output
        /// </summary>
        public List<RhinoNestObject> GroupObjects;
        /// <summary>
        /// All guids that were used for GroupObjects
        /// </summary>
        public HashSet<Guid> UsedGuids;
        /// <summary>
        /// Potential objects to be inserted into the output GroupObjects
        /// </summary>
        private HashSet<Guid> _potentialGuids;
        /// <summary>
        /// Sort and separate a list of Guids
        /// </summary>
        /// <param name="inputIds">Potential objects</param>
        public GroupSorter(IEnumerable<Guid> inputIds) {
            // Duplicate ids collapse here, so each object is considered once no matter how often
            // it was passed in.
            _potentialGuids = new HashSet<Guid>(inputIds);
            GroupObjects = new List<RhinoNestObject>();
        }
        /// <summary>
        /// Sort and separate potential objects into closed Curve Groups.
        /// </summary>
        /// <returns>True if one or more object was sorted, otherwise false.</returns>
        public bool SortGroups() {
            // Reset on every call, but UsedGuids is only ever read in this class, never added to,
            // so the skip check below does not filter anything yet.
            UsedGuids = new HashSet<Guid>( );
            HashSet<int> groupsList = new HashSet<int>( );
            // loop through guids
            foreach ( Guid guid in _potentialGuids ) {
                // check if guid has already been used
                if ( UsedGuids.Contains (guid) ) { continue; }
                RhinoObject obj = RhinoDoc.ActiveDoc.Objects.Find (guid);
                // Ungrouped objects become parts on their own; grouped ones are deferred until
                // every group has been collected.
                if ( obj.GroupCount == 0 ) {
                    CheckObjectForCurves (obj);
                }
                else {
                    // find group with the most objects included
                    int mostObjectsInAnyGroup = 0;
                    int mostObjectGroup = -1;
                    foreach ( int group in obj.Attributes.GetGroupList() ) {
                        int ct = RhinoDoc.ActiveDoc.Groups.GroupObjectCount (group);
                        if (ct > mostObjectsInAnyGroup) {
                            mostObjectsInAnyGroup = ct;
                            mostObjectGroup = group;
                        }
                    }
                    // add group to list
                    if (mostObjectGroup != -1) { groupsList.Add (mostObjectGroup); }
                }
            }
            foreach ( int group in groupsList ) {
                // Groups are built after all lone objects, so group parts always come after lone
                // parts in GroupObjects.
                CheckGroupForCurves (group);
            }
            // return true if any objects added to the main output list
            return GroupObjects.Count > 0;
        }
        /// <summary>
        /// Check given object for closed curves or planar surfaces, add them to the output list
        /// </summary>
        /// <param name="obj">Object to be checked</param>
        private void CheckObjectForCurves(RhinoObject obj) {
            Curve curve = null;
            // Non-curve objects with a Brep form are outlined by their largest planar face edge;
            // anything else is skipped.
            if ( obj.ObjectType != ObjectType.Curve ) {
                if ( obj.Geometry.HasBrepForm ) {
                    curve = GeometryHelpers.GetLargestPlanarFaceEdge (obj.Geometry);
                }
                else {
                    return;
                }
            }
            else {
                curve = obj.Geometry as Curve;
                // Open curves are not used as standalone parts.
                if ( !curve.IsClosed ) {
                    return;
                }
            }
            // GetLargestPlanarFaceEdge can yield null, for example when there is no planar face,
            // and then no part is made.
            if ( curve == null ) { return; }
            // The part index equals its position in GroupObjects at the time it is added.
            GroupObjects.Add (new RhinoNestObject (GroupObjects.Count, curve, new List<GeometryBase> (new GeometryBase [] { obj.Geometry })) { IsGroup = false });
        }
        /// <summary>
        /// Check given group for closed curves, add them to the output list
        /// </summary>
        /// <param name="group">Group to be checked</param>
        private void CheckGroupForCurves(int group) {
            RhinoObject[] groupChildren = RhinoDoc.ActiveDoc.Objects.FindByGroup (group);
            // does the group contain the expected object count? 
            if ( groupChildren.Length != groupChildren.Count (x => _potentialGuids.Contains (x.Id)) ) {
                return;
            }
            List<int> otherObjects = new List<int>();
            List<Tuple<int,Curve,double>> curveObjs = new List<Tuple<int, Curve,double>>();
            // loop through all object children one last time, add them to one of the two lists above
            for ( int i = 0; i < groupChildren.Length; i++ ) {
                RhinoObject child = groupChildren [i];
                Curve curve = null;
                if ( child.ObjectType != ObjectType.Curve ) {
                    if ( child.Geometry.HasBrepForm ) {
                        curve = GeometryHelpers.GetLargestPlanarFaceEdge (child.Geometry);
                        if ( curve == null ) {
                            otherObjects.Add (i);
                            continue;
                        }
                    }
                    else {
                        otherObjects.Add (i);
                        continue;
                    }
                }
                else {
                    curve = child.Geometry as Curve;
                    if ( !curve.IsClosed ) {
                        otherObjects.Add (i);
                        continue;
                    }
                }
                // The sort key is the squared diagonal of the tight bounding box, for example 3 by
                // 4 gives 25, so no square root is needed.
                curveObjs.Add (new Tuple<int, Curve, double> (i, curve, curve.GetBoundingBox (true).Diagonal.SquareLength));
            }
            // return early if the group doesn't have any curves
            if ( curveObjs.Count == 0 && otherObjects.Count == groupChildren.Length ) { return; }
            // sort for largest bounding box
            curveObjs.Sort (new AreaComparer ());
            // The largest closed curve becomes the outline, and its geometry goes first in the
            // attached list, followed by smaller curves and then the non-curves.
            GeometryBase main = groupChildren [curveObjs[0].Item1].Geometry;
            List<GeometryBase> otherGeos = new List<GeometryBase>( ) { main };
            for ( int i = 1; i < curveObjs.Count; i++ ) {
                otherGeos.Add (groupChildren[curveObjs[i].Item1].Geometry);
            }
            for ( int i = 0; i < otherObjects.Count; i++ ) {
                otherGeos.Add ( groupChildren[otherObjects[i]].Geometry);
            }
            GroupObjects.Add (new RhinoNestObject (GroupObjects.Count, curveObjs [0].Item2, otherGeos) { IsGroup = true });
        }
        #region comparer helpers

        /// <summary>
        /// Sorts in descending order so the largest key comes first.
        /// </summary>
        class AreaComparer : IComparer<Tuple<int, Curve, double>> {
            public int Compare(Tuple<int, Curve, double> x, Tuple<int, Curve, double> y) {
                if (x.Item3 < y.Item3) { return 1; }
                if (x.Item3 > y.Item3) { return -1; }
                return 0;
            }
        }

        #endregion
    }
}
