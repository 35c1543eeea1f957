/*
 * Builds containment trees from a list of curves, where a node's children are curves found inside
 * its curve. ClassifyCurvePair gives the relation of two curves as a code from 0 to 3. GroupCurves
 * duplicates each curve and inserts it into the tree through InsertCurve. ResolveTopLevelNodes
 * then merges top-level nodes that turn out to be related, using NestCurveNode. FlattenCurves and
 * CollectGeometryByIndex walk the finished trees, the latter mapping SourceIndex back into a
 * geometry list that runs parallel to the input curves.
 */
using Rhino.Geometry;
using System.Collections.Generic;
using System;
using Rhino.Geometry.Intersect;

namespace Geometry
{
    internal static partial class CurveGrouper
    {
        /// <summary>
        /// A node in a containment tree. Children holds curves found inside Curve and is null for a
        /// leaf. SourceIndex points back into the caller's input list and stays -1 when not given.
        /// </summary>
        internal class CurveNode
        {
            internal Curve Curve;
            internal List<CurveNode> Children;
            internal int SourceIndex = -1;
            internal CurveNode(Curve curve, int sourceIndex = -1, List<CurveNode> children = null)
            {
                this.Curve = curve;
                this.SourceIndex = sourceIndex;
                this.Children = children;
            }
        }
        /// <summary>
        /// Relation codes are 3 for unrelated, 2 for crossing, 1 when second lies inside first, and
        /// 0 when first lies inside second. Callers treat any value below 2 as nesting.
        /// </summary>
        internal static System.Int32 ClassifyCurvePair(Curve first, Curve second, bool allowOpenCurves)
        {
            // With open curves disallowed, one open curve makes the pair unrelated before any
            // geometry is tested.
            if (!allowOpenCurves)
            {
                if (!first.IsClosed || !second.IsClosed)
                {
                    return 3;
                }
            }
            // An intersection or overlap within 0.00001 counts as crossing. Code 2 is settled
            // here, before containment, so the start-point tests below run only on curves that
            // don't cross.
            CurveIntersections intersections = Rhino.Geometry.Intersect.Intersection.CurveCurve(first, second, 0.00001, 0.00001);
            if (intersections != null)
            {
                if (intersections.Count > 0)
                {
                    return 2;
                }
            }
            Plane firstPlane, secondPlane;
            // A curve without a plane of its own gets one through the points at the domain start,
            // the quarter and the middle of its domain. For example, domain [0,4] samples
            // parameters 0, 1 and 2.
            if (!first.TryGetPlane(out firstPlane))
            {
                Point3d start = first.PointAt(first.Domain.Min);
                Point3d quarter = first.PointAt((first.Domain.Min + first.Domain.Mid) / 2);
                Point3d middle = first.PointAt(first.Domain.Mid);
                firstPlane = new Plane(start, quarter, middle);
            }
            if (!second.TryGetPlane(out secondPlane))
            {
                Point3d start = second.PointAt(second.Domain.Min);
                Point3d quarter = second.PointAt((second.Domain.Min + second.Domain.Mid) / 2);
                Point3d middle = second.PointAt(second.Domain.Mid);
                secondPlane = new Plane(start, quarter, middle);
            }
            // Normals whose dot product is more than 0.0001 away from ±1 mean the planes are not
            // parallel. Opposite normals still pass because of the absolute value.
            if (1 - Math.Abs(firstPlane.Normal * secondPlane.Normal) > 0.0001)
            {
                return 3;
            }
            // This is the distance of the first plane's origin from the second plane. More than
            // 0.0001 means the planes are parallel but separate.
            if (Math.Abs((firstPlane.Origin - secondPlane.Origin) * secondPlane.Normal) > 0.0001)
            {
                return 3;
            }
            // Only the other curve's start point is tested, relying on the earlier intersection
            // check to rule out a partial overlap.
            if (first.IsClosed)
            {
                if (first.Contains(second.PointAtStart, firstPlane) == PointContainment.Inside)
                {
                    return 1;
                }
            }
            if (second.IsClosed)
            {
                if (second.Contains(first.PointAtStart, secondPlane) == PointContainment.Inside)
                {
                    return 0;
                }
            }
            // Reached by open pairs when allowOpenCurves is set and by disjoint closed curves.
            return 3;
        }
        /// <summary>
        /// Returns null, not an empty list, for no curves. curves[0] is used unchecked, while later
        /// null entries are skipped, so their indices never appear as a SourceIndex.
        /// </summary>
        internal static List<CurveNode> GroupCurves(List<Curve> curves, bool allowOpenCurves = false)
        {
            if (curves.Count == 0)
            {
                return null;
            }
            // Duplicates keep the trees from sharing curve objects with the input list.
            Curve firstCurve = curves[0].DuplicateCurve();
            List<CurveNode> nodes = new List<CurveNode>(curves.Count) { new CurveNode(firstCurve, 0, null) };
            for (int index = 1; index < curves.Count; index++)
            {
                if (curves[index] != null)
                {
                    Curve curve = curves[index].DuplicateCurve();
                    InsertCurve(nodes, index, curve, allowOpenCurves);
                }
            }
            // Insertion stops at the first related node, so a second pass is needed to merge
            // top-level nodes that turn out to be related.
            return ResolveTopLevelNodes(nodes, allowOpenCurves);
        }
        /// <summary>
        /// Each node is compared only with later nodes that are not yet absorbed. When a pair is
        /// related, the enclosed node is nested into the enclosing one, and the enclosing node
        /// stays in the result.
        /// </summary>
        private static List<CurveNode> ResolveTopLevelNodes(List<CurveNode> nodes, bool allowOpenCurves)
        {
            List<CurveNode> result = new List<CurveNode>();
            HashSet<int> handled = new HashSet<int>();
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!handled.Contains(i))
                {
                    handled.Add(i);
                    CurveNode node = nodes[i];
                    for (int j = i + 1; j < nodes.Count; j++)
                    {
                        if (!handled.Contains(j))
                        {
                            CurveNode other = nodes[j];
                            int relation = ClassifyCurvePair(node.Curve, other.Curve, allowOpenCurves);
                            if (relation < 2)
                            {
                                NestCurveNode(node, other, relation, allowOpenCurves);
                                handled.Add(j);
                                if (relation == 0)
                                {
                                    // The enclosing curve becomes the node compared with the rest
                                    // and the one added to result. For example, if A lies inside
                                    // B, A is nested under B and B is kept.
                                    node = other;
                                }
                            }
                        }
                    }
                    result.Add(node);
                }
            }
            return result;
        }
        private static void NestCurveNode(CurveNode parent, CurveNode child, System.Int32 relation, bool allowOpenCurves)
        {
            // Relation 0 means the child actually encloses the parent, so the arguments are
            // swapped. The tree of the node that stays in the result is not rearranged to match.
            if (relation == 0)
            {
                relation = 1;
                NestCurveNode(child, parent, relation, allowOpenCurves);
                return;
            }
            if (relation == 1)
            {
                if (parent.Children == null || parent.Children.Count == 0)
                {
                    parent.Children = new List<CurveNode>() { child };
                    return;
                }
                // The child goes into the first existing child it relates to. If it relates to
                // none, it is appended as a new sibling.
                for (int i = 0; i < parent.Children.Count; i++)
                {
                    relation = ClassifyCurvePair(parent.Children[i].Curve, child.Curve, allowOpenCurves);
                    if (relation < 2)
                    {
                        NestCurveNode(parent.Children[i], child, relation, allowOpenCurves);
                        return;
                    }
                }
                parent.Children.Add(child);
                return;
            }
        }
        private static void InsertCurve(List<CurveNode> nodes, System.Int32 sourceIndex, Curve curve, bool allowOpenCurves)
        {
            // After the loop, relation holds either the first nesting code (the loop broke) or the
            // last unrelated code, so the append below runs only when nothing matched. An empty
            // list leaves it at -1 and adds nothing.
            System.Int32 relation = -1;
            for (int i = 0; i < nodes.Count; i++)
            {
                CurveNode node = nodes[i];
                relation = ClassifyCurvePair(node.Curve, curve, allowOpenCurves);
                if (relation < 2)
                {
                    if (relation == 0)
                    {
                        // A new curve that encloses node replaces it at the same position, with
                        // node as its only child. Later top-level nodes it may also enclose stay
                        // in place until ResolveTopLevelNodes runs.
                        CurveNode outer = new CurveNode(curve, sourceIndex, new List<CurveNode>() { node });
                        nodes[i] = outer;
                        break;
                    }
                    if (relation == 1)
                    {
                        if (node.Children == null)
                        {
                            node.Children = new List<CurveNode>() { new CurveNode(curve, sourceIndex, null) };
                            break;
                        }
                        // Recursion lets the curve sink through nested levels. For example, with
                        // A{B}, a curve C inside B ends as A{B{C}}.
                        InsertCurve(node.Children, sourceIndex, curve, allowOpenCurves);
                        break;
                    }
                }
            }
            if (relation >= 2)
            {
                nodes.Add(new CurveNode(curve, sourceIndex, null));
            }
        }
        /// <summary>
        /// Returns only leaf curves: a node with children contributes its descendants' leaves but
        /// not its own curve. For example, A{B, C{D}} yields B and D.
        /// </summary>
        internal static List<Curve> FlattenCurves(List<CurveNode> nodes)
        {
            List<Curve> curves = new List<Curve>();
            foreach (CurveNode node in nodes)
            {
                if (node.Children != null)
                {
                    curves.AddRange(CurveGrouper.FlattenCurves(node.Children));
                }
                else
                {
                    curves.Add(node.Curve);
                }
            }
            return curves;
        }
        /// <summary>
        /// A preorder walk in which each node's geometry is followed by its descendants'. indices
        /// receives the matching SourceIndex at each step, so both lists stay parallel. A node
        /// whose SourceIndex falls outside geometries, such as the default -1, is skipped together
        /// with its whole subtree.
        /// </summary>
        internal static List<GeometryBase> CollectGeometryByIndex(List<CurveNode> nodes, List<GeometryBase> geometries, ref List<System.Int32> indices)
        {
            List<GeometryBase> result = new List<GeometryBase>();
            if (nodes != null)
            {
                foreach (CurveNode node in nodes)
                {
                    if (node.SourceIndex < geometries.Count && node.SourceIndex >= 0)
                    {
                        result.Add(geometries[node.SourceIndex]);
                        indices.Add(node.SourceIndex);
                        if (node.Children != null)
                        {
                            if (node.Children.Count != 0)
                            {
                                result.AddRange(CurveGrouper.CollectGeometryByIndex(node.Children, geometries, ref indices));
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
