/*
 * Lays part outlines flat, turns them and lines them up in a row along world X, and works out for
 * each part the transform that carries its geometry there. SetObjects fills the inputs and sizes
 * Flip. Compute then takes each curve in turn: it maps the curve's plane onto world XY, may turn
 * it to the angle ComputeCriterionRotation finds, moves it next to the previous part, drops its
 * geometry onto Z = 0 and may flip it, storing the transforms and moved copies in the OutPut
 * lists. GetTransformedGeometry replays those transforms on fresh copies of the inputs. Compute
 * reports progress through OnProgressChanged and stops at the next part once Cancel has been
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Collections;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Slice3D;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace RhinoNestKernel.Remap
{
    public class RhinoNestRemap
    {
        /// <summary>
        /// Parts whose ContainedCurves are carried along with each outline. When it has any
        /// entries, Compute reads ListObjects[i] for every curve index i, so it must be at least as
        /// long as InputCurves.
        /// </summary>
        public List<RhinoNestObject> ListObjects;
        public RhinoNestRemap() { }

        /// <summary>
        /// Backing delegate for OnProgressChanged; Compute invokes it directly with a null check,
        /// so no subscriber is needed.
        /// </summary>
        private event EventHandler<ProgressChangedEventArgs> onProgressChanged;
        public event EventHandler<ProgressChangedEventArgs> OnProgressChanged
        {
            add { onProgressChanged += value; }
            remove { onProgressChanged -= value; }
        }

        /// <summary>
        /// Set by Cancel and checked once per part at the top of Compute's loop. Compute clears it
        /// on start and when it stops early, so a Cancel made before Compute starts is discarded.
        /// </summary>
        public bool CancelPending { get; private set; }
        public MinimizeCriterion Criterion { get; set; }
        /// <summary>
        /// One flag per input curve, sized by SetObjects; a true entry makes Compute turn that part
        /// upside down. The array is only reallocated when the curve count changes, so flags set on
        /// its elements survive a new SetObjects with the same count.
        /// </summary>
        public bool[] Flip { get; private set; }

        public List<Curve> InputCurves { get; private set; }
        public List<GeometryBase> InputGeometry { get; private set; }
        public List<Guid> InputIds { get; private set; }
        public List<List<GeometryBase>> InputSubGeometry { get; private set; }
        /// <summary>
        /// When true, parts are dropped so their top sits at Z = 0 instead of their bottom.
        /// </summary>
        public bool NegativeZ { get; set; }
        public List<Curve> OutputCurves { get; private set; }
        public List<GeometryBase> OutPutObjects { get; private set; }

        /// <summary>
        /// Only parts with sub-curves add an entry here and in OutPutTransformsSubObjects, so these
        /// indexes need not match part indexes; both are set to null after Compute when no part had
        /// any.
        /// </summary>
        public List<List<GeometryBase>> OutPutSubObjects { get; private set; }

        /// <summary>
        /// One entry per input curve, in input order; null curves get Identity.
        /// </summary>
        public List<Transform> OutPutTransforms { get; private set; }

        public List<List<Transform>> OutPutTransformsSubObjects { get; private set; }

        public void Cancel()
        {
            this.CancelPending = true;
        }

        /// <summary>
        /// Returns false when curves or geometry are missing, their counts differ, or the run is
        /// cancelled. Outputs are reset first, so a false return leaves them empty or holding only
        /// the parts done so far.
        /// </summary>
        public bool Compute()
        {
            this.CancelPending = false;

            this.OutPutTransforms = new List<Transform>();
            this.OutputCurves = new List<Curve>();
            this.OutPutObjects = new List<GeometryBase>();
            this.OutPutSubObjects = new List<List<GeometryBase>>();
            this.OutPutTransformsSubObjects = new List<List<Transform>>();

            if (this.InputCurves == null || !this.InputCurves.Any())
            {
                return false;
            }

            if (this.InputGeometry == null || !this.InputGeometry.Any())
            {
                return false;
            }

            if (this.InputCurves.Count != this.InputGeometry.Count)
            {
                return false;
            }

            var xOffset = 0.0;

            for (var result = 0; result < this.InputCurves.Count; result++)
            {
                if (this.CancelPending)
                {
                    this.CancelPending = false;
                    return false;
                }

                // Progress is the share of parts done before this one, truncated: index 3 of 4
                // reports 75, so the loop never reports 100.
                var progress = ((double)result / (double)this.InputCurves.Count) * 100;
                this.onProgressChanged?.Invoke(this, new ProgressChangedEventArgs { Progress = (int)progress });

                var curve = this.InputCurves[result];
                // A null curve gets an Identity transform and a null curve entry but adds nothing
                // to OutPutObjects or the sub lists.
                if (curve == null)
                {
                    // Transform
                    this.OutPutTransforms.Add(Transform.Identity);

                    // Curve
                    this.OutputCurves.Add(null);
                    continue;
                }

                var duplicatedCurve = curve.DuplicateCurve();

                // rotate
                Plane plane;
                // Non-planar curves, or ones whose plane is invalid, get a plane through the
                // points at the domain start, a quarter of the way in, and the middle.
                if (!duplicatedCurve.TryGetPlane(out plane) || !plane.IsValid)
                {
                    var start = duplicatedCurve.PointAt(duplicatedCurve.Domain.Min);
                    var mid = duplicatedCurve.PointAt((duplicatedCurve.Domain.Min + duplicatedCurve.Domain.Mid) / 2);
                    var end = duplicatedCurve.PointAt(duplicatedCurve.Domain.Mid);

                    plane = new Plane(start, mid, end);
                }

                // Maps the curve's plane onto world XY so the outline lies flat; every later step
                // works on this flattened copy.
                var transformation = Transform.PlaneToPlane(plane, Plane.WorldXY);
                duplicatedCurve.Transform(transformation);

                var transformationDirection = Transform.Identity;
                // With a criterion set, the curve is turned by the angle ComputeCriterionRotation
                // found. Only that rotation matters, since the box move below cancels any shift
                // the plane's origin brings.
                if (this.Criterion != MinimizeCriterion.None)
                {
                    var criterionPlane = ComputeCriterionRotation(duplicatedCurve, this.Criterion == MinimizeCriterion.X);
                    transformationDirection = Transform.PlaneToPlane(Plane.WorldXY, criterionPlane);

                    var direction = duplicatedCurve.Transform(transformationDirection);
                }

                // move
                var bbox = duplicatedCurve.GetBoundingBox(true);
                // Puts the outline's left edge on X = 0, its top on Y = 0 and its lowest point on
                // Z = 0: for a box from (2,3,0) to (12,8,0) the offset is (-2,-8,0), giving X
                // 0..10 and Y -5..0.
                var offset = -new Vector3d(bbox.Min);
                offset.Y -= bbox.Max.Y - bbox.Min.Y;
                var translation = Transform.Translation(offset);

                duplicatedCurve.Transform(translation);

                // dist is the difference between this part's width and the running X position; a
                // hundredth of it becomes the spacing after this part.
                var dist = Math.Abs(bbox.Max.X - bbox.Min.X - xOffset);
                var totalTranslation = Transform.Translation(Vector3d.XAxis * xOffset);
                // Slides the part right to the running X position held in xOffset.
                var currentTranslation = duplicatedCurve.Transform(totalTranslation);

                // Rhino applies the right-hand factor first, so this flattens, rotates, moves to
                // the origin and then slides along X, the same order used on the curve.
                var totalTransformation = totalTranslation * translation * transformationDirection * transformation;
                var mesh = this.InputGeometry[result].Duplicate();
                mesh.Transform(totalTransformation);
                mesh = mesh.Duplicate();
                // This box is of the moved geometry, not the curve; after the Z shift it gives the
                // flip centre and the next part's X position.
                bbox = mesh.GetBoundingBox(true);
                // move Z if is negative
                var direction1 = Vector3d.ZAxis;
                var translation1 = Transform.Translation(direction1 * (this.NegativeZ ? -bbox.Max.Z : -bbox.Min.Z));
                var translationResult = mesh.Transform(translation1);
                // BoundingBox is a struct and Transform changes it in place, so bbox now matches
                // the dropped geometry.
                var result1 = bbox.Transform(translation1);

                List<GeometryBase> subGeometries = new();
                // Sub-curves come only from ListObjects; each is copied so the part's own
                // ContainedCurves are not moved.
                if (ListObjects?.Count > 0)
                {
                    var geometries = ListObjects[result].ContainedCurves.ToList();

                    for (var i = 0; i < geometries.Count; i++)
                    {
                        subGeometries.Add(geometries[i].Duplicate());
                    }
                }

                var subgeometriesBbox = new BoundingBox[subGeometries.Count];
                var subgeometriesTransform = new Transform[subGeometries.Count];
                for (var i = 0; i < subGeometries.Count; i++)
                {
                    // Before the Z drop, sub-curves get exactly the part's transform. Copies of
                    // the ContainedCurves objects are transformed, and the copy that follows
                    // is what goes to the output.
                    subgeometriesTransform[i] = totalTransformation;

                    var subResult = subGeometries[i].Transform(subgeometriesTransform[i]);
                    subGeometries[i] = subGeometries[i].Duplicate();
                    subgeometriesBbox[i] = subGeometries[i].GetBoundingBox(true);
                }

                var subgeometriesTranslation = new Transform[subGeometries.Count];
                for (var i = 0; i < subGeometries.Count; i++)
                {
                    var direction2 = Vector3d.ZAxis;
                    // Each sub-curve is dropped by its own box, not the part's, so each lies on Z
                    // = 0 by itself.
                    var translation2 = Transform.Translation(direction2 * (this.NegativeZ ? -subgeometriesBbox[i].Max.Z : -subgeometriesBbox[i].Min.Z));

                    subgeometriesTranslation[i] = translation2;
                    var trans = subGeometries[i].Transform(subgeometriesTranslation[i]);

                    var subResult = subgeometriesBbox[i].Transform(subgeometriesTranslation[i]);
                }

                // The stored transform takes the Z drop too, as the flipped chain below does.
                totalTransformation = translation1 * totalTransformation;
                // The flip is half a turn about an X-parallel axis through the box centre, so the
                // part keeps its X, Y and Z spans.
                if (this.Flip[result])
                {
                    var transformationFlip1 = Transform.Rotation(Math.PI, Vector3d.XAxis, bbox.Center);
                    var flippedTransformation1 = mesh.Transform(transformationFlip1);

                    // The same chain as before, with the flip applied last.
                    totalTransformation = transformationFlip1 * translation1 * totalTranslation * translation * transformationDirection * transformation;
                    if (subGeometries.Count > 0)
                    {
                        var flips = new Transform[subGeometries.Count];

                        for (var i = 0; i < subGeometries.Count; i++)
                        {
                            // Each sub-curve is flipped about the part's bounding box center, so
                            // it keeps its place on the flipped part.
                            flips[i] = Transform.Rotation(Math.PI, Vector3d.XAxis, bbox.Center);
                            var subRes = subGeometries[i].Transform(flips[i]);

                            subgeometriesTransform[i] = flips[i] * subgeometriesTranslation[i] * totalTranslation * translation * transformationDirection * transformation;
                        }
                    }
                }

                // The next part starts a hundredth of dist past this part's right edge. With
                // widths 50 then 30: the first spans 0..50, dist is 50, so xOffset becomes 50.5;
                // the second spans 50.5..80.5, dist is |30 - 50.5| = 20.5, so the third starts at
                // 80.705.
                xOffset = bbox.Max.X + (dist / 100);

                this.OutPutTransforms.Add(totalTransformation);
                this.OutputCurves.Add(duplicatedCurve);

                this.OutPutObjects.Add(mesh);
                if (subGeometries.Count != 0)
                {
                    this.OutPutTransformsSubObjects.Add(subgeometriesTransform.ToList());
                    this.OutPutSubObjects.Add(subGeometries);
                }
            }
            // Sub lists only ever receive non-empty entries, so both become null exactly when no
            // part had sub-curves.
            if (!OutPutSubObjects.Any(x => x.Count > 0))
            {
                OutPutSubObjects = null;
                OutPutTransformsSubObjects = null;
            }

            return true;
        }

        /// <summary>
        /// Applies each stored transform to a fresh copy of the matching input, skipping null
        /// inputs, then appends copies of the sub-curves. Returns an empty list unless Compute
        /// produced one transform per input.
        /// </summary>
        public List<GeometryBase> GetTransformedGeometry()
        {
            var result = new List<GeometryBase>();

            if (this.InputGeometry == null || this.OutPutTransforms == null || this.InputGeometry.Count != this.OutPutTransforms.Count)
            {
                return result;
            }

            for (var i = 0; i < this.OutPutTransforms.Count; i++)
            {
                var transformation = this.OutPutTransforms[i];
                var inputGeometry = this.InputGeometry[i];

                if (inputGeometry == null)
                {
                    continue;
                }

                var outputGeometry = inputGeometry.Duplicate();
                outputGeometry.Transform(transformation);
                result.Add(outputGeometry);
            }

            if (this.OutPutSubObjects == null || !this.OutPutSubObjects.Any(x => x.Count > 0))
            {
                return result;
            }

            // Sub-objects were already moved by Compute, so they are copied but not transformed
            // again.
            for (var i = 0; i < this.OutPutSubObjects.Count; i++)
            {
                var geometries = this.OutPutSubObjects[i];

                for (var j = 0; j < geometries.Count; j++)
                {
                    var geometry = geometries[j];
                    if (geometry == null)
                    {
                        continue;
                    }

                    var outputGeometry = geometry.Duplicate();
                    result.Add(outputGeometry);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the list and takes InputCurves from the out array of
        /// GeometryHelpers.TryConvertToCurves, whatever the call returns.
        /// </summary>
        public void SetObjects(List<GeometryBase> inputGeometry)
        {
            this.InputGeometry = inputGeometry == null ? new List<GeometryBase>() : new List<GeometryBase>(inputGeometry);

            Curve[] curves;
            var converted = global::Geometry.GeometryHelpers.TryConvertToCurves(this.InputGeometry, out curves);
            this.InputCurves = curves.ToList();

            if (this.Flip == null || this.Flip.Count() != this.InputCurves.Count)
            {
                this.Flip = new bool[this.InputCurves.Count];
            }
        }

        /// <summary>
        /// Takes outlines and geometry separately. inputCurves and rhinoNestObjects must not be
        /// null, as the List copy constructor throws on null. ListObjects is what Compute reads
        /// sub-curves from; InputSubGeometry collects each object's ContainedGeometry.
        /// </summary>
        public void SetObjects( List<GeometryBase> inputGeometry, List<Curve> inputCurves, List<RhinoNestObject> rhinoNestObjects)
        {
            this.InputGeometry = inputGeometry != null ? new List<GeometryBase>(inputGeometry) : new List<GeometryBase>();

            this.InputCurves = new List<Curve>(inputCurves);
            this.ListObjects = new List<RhinoNestObject>(rhinoNestObjects);

            this.InputSubGeometry = new List<List<GeometryBase>>();

            foreach (var geometryBases in this.ListObjects)
            {
                this.InputSubGeometry.Add(geometryBases.ContainedGeometry);
            }

            if (this.Flip == null || this.Flip.Count() != this.InputCurves.Count)
            {
                this.Flip = new bool[this.InputCurves.Count];
            }
        }

        /// <summary>
        /// Finds by trial the turn about the curve's box centre that makes its width along X (isX)
        /// or Y smallest, and returns world XY's axes turned by that angle. A null curve gives
        /// Plane.Unset.
        /// </summary>
        private static Plane ComputeCriterionRotation(Curve curve, bool isX)
        {

            if (curve == null)
            {
                return Plane.Unset;
            }

            var duplicatedCurve = curve.DuplicateCurve();
            var rotationAngle = 0.0;
            var center = duplicatedCurve.GetBoundingBox(false).Center;
            var minCriterion = double.MaxValue;
            // Quarter-degree steps give 1440 trials over a full turn. Each Rotate adds one more
            // step to the copy, so its angle builds up as the loop runs.
            const double rotationStep = Math.PI / 720;
            for (var angle = 0.0; angle < 2 * Math.PI; angle += rotationStep)
            {
                // The curve is rotated before it is measured, so the width found at loop value
                // angle belongs to angle plus one step.
                duplicatedCurve.Rotate(rotationStep, Plane.WorldXY.Normal, center);

                var bbox = duplicatedCurve.GetBoundingBox(false);
                var currentCriterion = isX ? bbox.Max.X - bbox.Min.X : bbox.Max.Y - bbox.Min.Y;
                // Strict less-than keeps the earliest angle when widths tie exactly.
                if (currentCriterion < minCriterion)
                {
                    minCriterion = currentCriterion;
                    rotationAngle = angle + rotationStep;
                }
            }
            // The straight-side check below measures the curve at the angle kept.
            duplicatedCurve = curve.DuplicateCurve();
            duplicatedCurve.Rotate(rotationAngle, Plane.WorldXY.Normal, center);

            // A plane at the box centre with world axes, given the same turn as the curve, so
            // mapping world XY onto it reproduces the rotation.
            var returnPlane = new Plane(center, Vector3d.XAxis, Vector3d.YAxis);
            returnPlane.Rotate(rotationAngle, Plane.WorldXY.Normal, center);

            // Three points on the left side of the turned box (bottom-left corner, left middle,
            // top-left corner), each then pulled onto the curve.
            var bboxPoints = duplicatedCurve.GetBoundingBox(false);
            var ptMin = new Point3d(bboxPoints.Min);
            var ptMed = new Point3d(bboxPoints.Min.X, (bboxPoints.Min.Y + bboxPoints.Max.Y) / 2, bboxPoints.Min.Z);
            var ptMax = new Point3d(bboxPoints.Min.X, bboxPoints.Max.Y, bboxPoints.Min.Z);

            duplicatedCurve.ClosestPoint(ptMin, out var t1);
            duplicatedCurve.ClosestPoint(ptMed, out var t2);
            duplicatedCurve.ClosestPoint(ptMax, out var t3);

            ptMin = duplicatedCurve.PointAt(t1);
            ptMed = duplicatedCurve.PointAt(t2);
            ptMax = duplicatedCurve.PointAt(t3);

            // If the three curve points lie in line within twice the model angle tolerance, the
            // curve has a straight left side, and the curve and plane are turned so that side runs
            // along world Y.
            if (Vector3d.VectorAngle(ptMin - ptMed, ptMed - ptMax) <
                RhinoDoc.ActiveDoc.ModelAngleToleranceRadians * 2)
            {
                var direction = ptMin - ptMax;
                direction.Unitize();

                // align WorldY
                var angle = Vector3d.VectorAngle(Vector3d.YAxis, direction, Plane.WorldXY);

                var rotationPt = ptMin;

                rotationPt.Transform(Transform.Rotation(-angle, Plane.WorldXY.Normal, rotationPt));

                var result = duplicatedCurve.Transform(Transform.Rotation(-angle, Plane.WorldXY.Normal, rotationPt));

                var result2 = returnPlane.Rotate(-angle, Plane.WorldXY.Normal, rotationPt);

                // These shifts move the pivot to the origin; Compute's box move later cancels
                // them, so only the rotation reaches the result.
                var result3 = returnPlane.Translate(new Vector3d(-rotationPt.X, -rotationPt.Y, 0));

                var result4 = duplicatedCurve.Translate(new Vector3d(-rotationPt.X, -rotationPt.Y, 0));
            }
            return returnPlane;
        }
    }
}
