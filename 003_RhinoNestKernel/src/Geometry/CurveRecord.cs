/*
 * Plain data holder pairing a curve and id with related ids and id-curve entries.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Runtime;

namespace Geometry {
    internal class CurveRecord {
        /// <summary>
        /// Null until assigned, since the class sets no field itself.
        /// </summary>
        public List<Tuple<Guid, Curve>> CurveEntries;
        public List<Guid> RelatedIds;
        public Curve Geometry;
        public Guid Id;
    }
}
