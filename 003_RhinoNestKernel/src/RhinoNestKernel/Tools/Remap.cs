/*
 * Groups planar input geometry by the plane it lies in, turns each group into nesting items and
 * lays those items out below the bounds of the input. SetInput fills the shared bounding box and a
 * two-level table keyed by plane normal and then by offset along that normal. SortItemsToRemap
 * reads that table to build RemapItems, one per object to nest, and ComputeItemsTransform and
 * PositionItems then walk RemapItems. Each stage runs on a worker task, reports percent progress
 * and checks the cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Geometry;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Remap;
namespace RhinoNestKernel.Tools
{
    public class Remap
    {
        /// <summary>
        /// Union of the bounding boxes of all input geometry, filled by SetInput and used by
        /// PositionItems to find its starting point.
        /// </summary>
        private BoundingBox BB;
        public List<RemapItem> RemapItems;

        /// <summary>
        /// Keys are matched exactly, so normals or offsets that differ only by rounding end up in
        /// separate groups.
        /// </summary>
        private Dictionary<Vector3d, Dictionary<double, List<InputItem>>> HashedPlanes;
        private const double PlaneTol = 0.01;

        public Remap()
        {              
        }
        /// <summary>
        /// Needs RemapItems from SortItemsToRemap. The bool returned by ComputeTransform is not
        /// used.
        /// </summary>
        public async Task ComputeItemsTransform(MinimizeCriterion criterium, CancellationToken cancelToken,
            IProgress<int>  progress= null)
        {
            double i = 0;
            await Task.Run(() =>
            {
                this.RemapItems.ForEach(
                    item =>
                    {
                        // Returning from the lambda skips only this item, so after cancellation
                        // the loop still visits each remaining item without doing work.
                        if (cancelToken.IsCancellationRequested) return;
                        bool result = item.ComputeTransform(criterium);
                        // With 4 items, the first report is 1 / 4 * 100 = 25.
                        progress?.Report((int)(++i / (double)RemapItems.Count * 100.0));
                    });
            });
        }
        public async Task SetInput(
            IEnumerable<InputItem> inputGeometry, CancellationToken cancelToken, IProgress<int> progress = null)
        {
            // On null or empty input, HashedPlanes and BB keep whatever they held before.
            if (inputGeometry != null && inputGeometry.Any())
            {

                HashedPlanes = new Dictionary<Vector3d, Dictionary<double, List<InputItem>>>();
                var iterator = inputGeometry.GetEnumerator();
                // Starts as Unset so that the first Union takes the first box as it is.
                this.BB = BoundingBox.Unset;
                int count = inputGeometry.Count();
                double i = 0;

                await Task.Run(() =>
                {
                        // Here a cancel leaves the whole loop, unlike the per-item return in the
                        // ForEach stages.
                        while (iterator.MoveNext())
                        {
                            if (cancelToken.IsCancellationRequested)
                                return;

                            GeometryBase geom = iterator.Current.Geometry;
                            this.BB.Union(geom.GetBoundingBox(true));

                            Curve baseCurve = null;
                            // Brep-capable geometry is reduced to the edge of its largest planar
                            // face, and a curve is used as it is. Anything else, or a curve that
                            // is not planar within PlaneTol, is skipped but still counts toward
                            // progress.
                            if (geom.HasBrepForm)
                            {
                                InputItem ii = iterator.Current;
                                baseCurve = GeometryHelpers.GetLargestPlanarFaceEdge(ii.Geometry);
                            }
                            else if (geom is Curve)
                            {
                                baseCurve = geom as Curve;
                            }
                            if (baseCurve != null)
                            {
                                Plane basePlane;

                                if (baseCurve.TryGetPlane(out basePlane, PlaneTol))
                                {
                                    Plane basePlaneReveresed = new Plane(Point3d.Origin, basePlane.Normal);
                                    Point3d newPos;
                                    // In a plane through the world origin with the same normal,
                                    // the Z of the base origin is its signed offset along that
                                    // normal. For example, normal (0,0,1) and origin (5,5,3) give
                                    // Z = 3.
                                    if (basePlaneReveresed.RemapToPlaneSpace(basePlane.Origin, out newPos))
                                    {
                                        if (!HashedPlanes.ContainsKey(basePlane.Normal))
                                            HashedPlanes.Add(basePlane.Normal, new Dictionary<double, List<InputItem>>());
                                        if (!HashedPlanes[basePlane.Normal].ContainsKey(newPos.Z))
                                            HashedPlanes[basePlane.Normal].Add(newPos.Z, new List<InputItem>());
                                        HashedPlanes[basePlane.Normal][newPos.Z].Add(iterator.Current);
                                    }
                                }
                            }
                            progress?.Report((int)((double) (++i) / (double) count * 100.0));
                        }
                });
            }
        }
        public async Task SortItemsToRemap(CancellationToken cancelToken, IProgress<int> progress = null)
        {
            if (HashedPlanes != null && HashedPlanes.Any())
            {
                RemapItems = new List<RemapItem>();
                int count = HashedPlanes.Count;
                int id = 0;
                double i = 0;

                await Task.Run(() =>
                {
                        foreach(var dir in HashedPlanes.Keys)
                        { 
                            foreach(var posItem in HashedPlanes[dir].Keys)
                            {
                                if (cancelToken.IsCancellationRequested)
                                    return;
                                var plane = new Plane(Point3d.Origin, dir);
                                // Rebuilds a plane at the grouped offset. For the example above,
                                // the origin moves to (0,0,3).
                                bool res =  plane.Translate(dir*posItem);
                                // Every item that shares this normal and offset goes into one
                                // selection built on that plane.
                                var photocopy = new DocumentObjectSelection(plane);
                                photocopy.AddObjects(HashedPlanes[dir][posItem]);

                                // Each object to nest becomes one RemapItem, with Index counting
                                // up from 1 across all groups.
                                foreach (var obj in photocopy.ObjectsToNest.Objects)
                                    {
                                        RemapItem rI = new RemapItem()
                                        {
                                            Index = ++id,
                                            InputObject = obj.Value,
                                            TransformToCenter = Transform.Identity,
                                            OrignialPlane = plane,
                                            InputObjectsIds = photocopy.ObjectsToNest.GetRhinoObjectIds(obj.Key),
                                          OriginalNamePosition = obj.Value.ExternalCurve.GetBoundingBox(true).Center
                                        };
                                        RemapItems.Add(rI);
                                    }
                                progress?.Report((int) ((++i)/count*100.0));
                            }
                        }
                });
            }
        }
        internal async Task PositionItems(CancellationToken cancelToken, IProgress<int> progress = null)
        {
            // Placement starts 1.5 units below the lowest Y of the input. Each ComputeEndTransform
            // returns the point for the next item, so items are laid out in the order of
            // RemapItems.
            Point3d createInitPoint = new Point3d(this.BB.Min.X, BB.Min.Y - 1.5 , 0);
            double marginY = 1.5;
            int count = this.RemapItems.Count;
            int i = 0;
            await Task.Run(() =>
            {
                this.RemapItems.ForEach(
                    item =>
                    {
                        if (cancelToken.IsCancellationRequested) return;
                        createInitPoint = item.ComputeEndTransform(createInitPoint, marginY);
                        progress?.Report((int)((double)++i / count * 100.0));
                    });
            });
        }
    }
}
