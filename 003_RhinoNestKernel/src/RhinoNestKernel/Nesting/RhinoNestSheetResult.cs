/*
 * Flattens nested placement data for one sheet: each entry's object and transform go into
 * SheetObjects in input order, and its Guid list is appended to one combined TransformedObjectsIds
 * list.
 */
using System;
using System.Collections.Generic;
using RhinoNestKernel.Kernel.Items;
using Rhino;
using Rhino.Geometry;

namespace RhinoNestKernel.Nesting
{
    public struct RhinoNestSheetResult
    {
        public RhinoNestProject SheetInfo;
        public List<Tuple<RhinoNestObject, Transform>> SheetObjects;
        public List<Guid> TransformedObjectsIds;
        public RhinoNestSheetResult(
           RhinoNestProject
           sheet,
           List<Tuple<RhinoNestObject, Transform, List<Guid>>>
           nestedInfo)
        {
            // As a struct, copies of this value share these two lists, so adding through one copy
            // shows in all.
            TransformedObjectsIds = new List<Guid>();
            SheetObjects = new List<Tuple<RhinoNestObject, Transform>>();
            SheetInfo =
            sheet;
            foreach (Tuple<RhinoNestObject, Transform, List<Guid>> entry in
           nestedInfo)
            {
                TransformedObjectsIds.AddRange(entry.Item3);
                SheetObjects.
                Add(new Tuple<RhinoNestObject, Transform>(entry.Item1, entry.Item2));
            }
        }
    }
}
