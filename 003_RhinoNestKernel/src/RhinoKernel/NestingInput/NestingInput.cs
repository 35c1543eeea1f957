/*
 * Carries nesting input: a numbered group of object Guids, or one geometry paired with its Guid.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace RhinoKernel.NestingInput {
    public struct GroupItem {
        public int Id;
        public List<Guid> Items;
    }

    public struct InputItem {
        public GeometryBase Geometry;
        public Guid Id;
    }
}
