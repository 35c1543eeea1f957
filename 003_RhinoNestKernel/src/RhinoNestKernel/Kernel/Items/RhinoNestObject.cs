/*
 * Represents one nestable part: a closed outer curve, the geometry carried with it, and a cached
 * area and lowest Z. Static factories build parts from input items, or from curves grouped by
 * containment. The instance methods turn the outer curve into a polyline, pass it through
 * NestingObject and Optimization.PrepareItems, and store the resulting MObject list in
 * ConvertedNestingObject. InitializeObjectsToKernel runs that conversion over a list, reading each
 * part's Parameters, and gathers all the MObjects into the nesting values. Other helpers measure
 * parts, detect holes among contained curves, and cut bounding polylines against a sheet diagonal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Geometry;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using RhinoKernel.NestingInput;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Nesting;

namespace RhinoNestKernel.Kernel.Items
{
    public class RhinoNestObject
    {
        /// <summary>
        /// Geometry that travels with the part. TransformGeometry moves it together with the outer
        /// curve, and BuildFromCurves merges it in from enclosed parts.
        /// </summary>
        public List<GeometryBase> ContainedGeometry;
        public RhinoNestObjectParameters Parameters;
        /// <summary>
        /// The copy constructor shares this list with the source instead of duplicating it.
        /// </summary>
        public List<List<ResultKernel>> ResultOfHoles;
        /// <summary>
        /// The outline that drives area, validity, nesting conversion and hole detection. Area,
        /// TransformGeometry, GetLeftBounding and GetMinLengthOfTheObject use it without a null
        /// check, so it must be set before they are called.
        /// </summary>
        private Curve _externalCurve;
        private int _id;
        /// <summary>
        /// Lowest Z passed to UpdateMinZ. It stays null until the first call, and until then
        /// GetZCompensation returns the identity.
        /// </summary>
        private double? _minZ;
        #region Properties

        public double Area
        {
            get
            {
                // A value of -1 means the area has not been computed. If ComputeArea cannot get
                // mass properties, the value stays -1, Area returns -1, and every later read tries
                // the computation again.
                if (_realArea < 0) ComputeArea();
                return _realArea;
            }
        }

        /// <summary>
        /// A lazy filter, so it is evaluated again on each enumeration and reflects later changes
        /// to ContainedGeometry.
        /// </summary>
        public IEnumerable<Curve> ContainedCurves => ContainedGeometry.Where(a => a is Curve).Cast<Curve>();

        public List<MObject> ConvertedNestingObject { get; set; }

        /// <summary>
        ///     Gets or sets the external curve.
        /// </summary>
        /// <value>The external curve.</value>
        public Curve ExternalCurve
        {
            get { return _externalCurve; }
            set { _externalCurve = value; }
        }

        /// <summary>
        ///     Gets the z compensation.
        /// </summary>
        /// <value>The z compensation.</value>
        public Transform GetZCompensation
        {
            get
            {
                // For example, a _minZ of 2.5 gives a translation of (0, 0, -2.5), which moves the
                // lowest point down to Z = 0.
                if (_minZ.HasValue)
                    return Transform.Translation(0, 0, -_minZ.Value);
                return Transform.Identity;
            }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public bool IsGroup { get; set; }

        /// <summary>
        /// Reading this property computes Area if it is not already cached. The area and the
        /// tolerance 0.001 are passed to CurveGrouper.IsBoundingBoxArea.
        /// </summary>
        internal bool IsDegenerate => CurveGrouper.IsBoundingBoxArea(_externalCurve, Area, 0.001);

        #endregion
        #region C/D

        public RhinoNestObject()
        {
            // ContainedGeometry starts as an empty list so that enumerating it never meets null.
            ContainedGeometry = new List<GeometryBase>();
            Parameters = RhinoNestObjectParameters.Default;
        }

        /// <summary>
        /// The curve is stored by reference. Later transforms of this part therefore change the
        /// caller's curve as well.
        /// </summary>
        public RhinoNestObject(Curve externalCurve)
            : this()
        {
            _externalCurve = externalCurve;
            Parameters = RhinoNestObjectParameters.Default;
        }

        public RhinoNestObject(int id, Curve externalCurve, List<GeometryBase> containedGeometry)
            : this(externalCurve)
        {
            _id = id;
            // A null list is replaced by an empty one, which keeps the non-null rule for
            // ContainedGeometry.
            ContainedGeometry = containedGeometry ?? new List<GeometryBase>();
        }

        internal RhinoNestObject(int id, Curve externalCurve)
            : this(externalCurve)
        {
            _id = id;
        }

        /// <summary>
        /// Copies a part; its geometry is duplicated, so changing the copy leaves the original alone.
        /// </summary>
        public RhinoNestObject(RhinoNestObject other)
        {
            _id = other._id;
            // The outer curve and each contained geometry are duplicated, but ResultOfHoles and
            // ConvertedNestingObject below are shared with the source.
            _externalCurve = other._externalCurve?.DuplicateCurve();
            ContainedGeometry = other.ContainedGeometry?.Select(geometry => geometry.Duplicate()).ToList() ?? new List<GeometryBase>();
            Parameters = new RhinoNestObjectParameters(other.Parameters);
            ResultOfHoles = other.ResultOfHoles;
            ConvertedNestingObject = other.ConvertedNestingObject;
            IsGroup = other.IsGroup;
            _minZ = other._minZ;
            // Copying the cached area spares the copy a mass-properties computation.
            _realArea = other._realArea;
        }

        #endregion
        #region P

        /// <summary>
        /// Builds a subset of parts in the order given by indices. Indices at or past the end are
        /// skipped and duplicates are kept. For example, five parts with indices {4, 7, 1} give
        /// [part4, part1]. A negative index throws, because the array is indexed directly.
        /// </summary>
        public static RhinoNestObject[] GetRhinoNestObjectsByIndices(RhinoNestObject[] allRhinoNestObjects,
            int[] indices)
        {
            var res = new List<RhinoNestObject>();
            foreach (var index in indices)
            {
                if (index < allRhinoNestObjects.Length) res.Add(allRhinoNestObjects[index]);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Returns a curve for the mesh, or null
        /// </summary>
        internal static Curve MeshToCurve(Mesh shape)
        {
            Curve curve;
            // On success the curve the helper produced is returned. Otherwise the result is null,
            // so callers must check it.
            if (GeometryHelpers.TryGetMeshCurve(shape, out curve))
            {
                return curve;
            }

            return null;
        }

        /// <summary>
        /// Returns the objects based on the objects position to the given external curve
        /// </summary>
        /// <param name="holeCurves">list of curves containing the given external curve</param>
        /// <param name="containedGeometry">list of geometries which are inside the curves</param>
        /// <param name="prevObjs">List of RhinoNestObject which are containing the containedGeometry</param>
        /// <returns></returns>
        internal static List<RhinoNestObject> BuildFromCurves(IEnumerable<Curve> holeCurves,
            List<GeometryBase> containedGeometry, List<RhinoNestObject> prevObjs)
        {
            // Group the curves by containment
            var res = CurveGrouper.GroupCurves(holeCurves.ToList(), true);
            // When grouping gives as many groups as there were previous parts, the same prevObjs
            // instance is returned unchanged and no new parts are built.
            if (res.Count == prevObjs.Count) return prevObjs;

            List<RhinoNestObject> list = new List<RhinoNestObject>();
            if (res != null)
            {
                foreach (var curveNode in res)
                {
                    List<GeometryBase> lst = new List<GeometryBase>();
                    // Add items which has been added to the current curve
                    List<int> insideIds = new List<int>();
                    // CollectGeometryByIndex selects the contained geometry named by the node's
                    // children and fills insideIds with the ids used just below.
                    lst.AddRange(CurveGrouper.CollectGeometryByIndex(
                        curveNode.Children, containedGeometry, ref insideIds));
                    
                    // Also take into account child geometry which is contained into the enclosed RhinoNestObject
                    foreach (int insideId in insideIds)
                    {
                        // Each inside id is used directly as an index into prevObjs, so every id
                        // must be valid in that list.
                        RhinoNestObject nestObject = prevObjs[insideId];
                        if (nestObject.ContainedGeometry != null)
                            if (nestObject.ContainedGeometry.Count > 0)
                                lst.AddRange(nestObject.ContainedGeometry);
                    }

                    // Each group becomes a new part. Its id is the node's source index and its
                    // outline is the node's curve.
                    list.Add(new RhinoNestObject(curveNode.SourceIndex,
                        curveNode.Curve, lst));
                }
            }

            return list;
        }

        internal static RhinoNestObject CreateFromGeometry(IEnumerable<GeometryBase> outline)
        {
            var tmpParts = new List<InputItem>();
            foreach (var geometryBase in outline)
            {
                tmpParts.Add(new InputItem{Id = Guid.Empty, Geometry = geometryBase});
            }

            RhinoNestObject rnObj;
            List<Guid> tmpGuids;
            // The success flag is discarded, so the method returns null when no closed curve is
            // found or the union fails.
            var res = TryCreateFromInputs(tmpParts, out rnObj, out tmpGuids, Plane.WorldXY);
            return rnObj;
        }

        /// <summary>
        /// Every input's id and geometry are recorded before curves are extracted, so
        /// selectedObjIds and containedGeometry include inputs that yield no curves. Only closed
        /// curves feed the union.
        /// </summary>
        internal static bool TryCreateFromInputs(IEnumerable<InputItem> selectedIds, out RhinoNestObject nestObjToAdd,
            out List<Guid> selectedObjIds, Plane plane)
        {
            nestObjToAdd = null;
            selectedObjIds = new List<Guid>();

            List<Curve> referenceCurves = new List<Curve>();
            var enumerator = selectedIds.GetEnumerator();
            List<GeometryBase> containedGeometry = new List<GeometryBase>();
            while (enumerator.MoveNext())
            {
                InputItem selectedId = enumerator.Current;
                selectedObjIds.Add(selectedId.Id);
                containedGeometry.Add(selectedId.Geometry);
                List<Curve> curvesRes;
                bool curveIsGroup;
                // An input without extractable curves still stays in containedGeometry. It just
                // adds no reference curve.
                if (!GeometryHelpers.TryGetCurves(selectedId.Geometry, out curvesRes, out curveIsGroup, plane)) continue;
                if (curveIsGroup)
                {
                    // When the geometry is a group, its individual curves are also carried as
                    // contained geometry.
                    containedGeometry.AddRange(curvesRes);
                }

                referenceCurves.AddRange(curvesRes.Where(a => a.IsClosed));
            }

            // Check if there are curves selected

            if (referenceCurves.Count > 0)
            {
                Curve resCurve;
                if (GeometryHelpers.TryUnionClosedCurves(referenceCurves, out resCurve, plane))
                {
                    // The part keeps the default id 0. Its outline is the union of all the closed
                    // reference curves.
                    nestObjToAdd = new RhinoNestObject {ContainedGeometry = containedGeometry, ExternalCurve = resCurve};
                }
                else
                {
                    // When the union fails, the first input's geometry is added to the active
                    // Rhino document with a red object color. The method then returns false.
                    var curveObj = RhinoDoc.ActiveDoc.Objects.Add(selectedIds.First().Geometry,
                        new ObjectAttributes() {ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = Color.Red});
                }
            }

            return nestObjToAdd != null;
        }

        #endregion
        /// <summary>
        ///     Transforms the object by the specified matrix
        /// </summary>
        /// <param name="transform"></param>
        internal void TransformGeometry(Transform transform)
        {
            // Transforms in place. The cached _realArea and _minZ are not updated here.
            foreach (var gb in ContainedGeometry)
            {
                gb.Transform(transform);
            }

            ExternalCurve.Transform(transform);
        }

        /// <summary>
        /// Sentinel meaning that the area has not been computed yet. See Area.
        /// </summary>
        private double _realArea = -1;

        public static bool InitializeObjectsToKernel(List<RhinoNestObject> objects, RhinoNestNestingParameters parameters,
            RhinoNestNestingValues nestingValues)
        {
            // PlacedNestCount is reset before any conversion, because every conversion below
            // advances it by reference.
            nestingValues.PlacedNestCount = 0;
            foreach (RhinoNestObject obj in objects)
            {
                // A "find best" criterion or orientation takes the bounding-rectangle path, which
                // expands placement variants. All other parts are converted from their outline
                // directly.
                if (obj.Parameters.Criterion == ObjectCriterion.FindBestCriterion ||
                    obj.Parameters.Orientation == ObjectOrientation.FindBestOrientation)
                {
                    obj.TryNestInBoundingRectangle(nestingValues, parameters.RectangularShape, parameters.OptimizePolylines);
                }
                else
                {
                    obj.TryNestInOutline(nestingValues, parameters.RectangularShape, parameters.OptimizePolylines);
                }
            }

            nestingValues.Objects = new List<MObject>();
            foreach (RhinoNestObject obj in objects)
            {
                // Parts whose conversion failed contribute nothing. The outline path leaves
                // ConvertedNestingObject as it was, while the rectangle path leaves an empty list.
                if (obj.ConvertedNestingObject != null && obj.ConvertedNestingObject.Count != 0)
                {
                    nestingValues.Objects.AddRange(obj.ConvertedNestingObject);
                }
            }

            // If no part produced any MObject, the angles are not normalized and false tells the
            // caller there is nothing to nest.
            if (nestingValues.Objects.Count == 0) return false;

            MObject.NormalizeAngles(nestingValues);
            return true;
        }

        /// <summary>
        /// Assigns priorities by area. Parts that already have a positive priority are raised by
        /// the part count, which puts them above every area rank, since ranks go from 0 up to at
        /// most count - 1. All other parts get the rank of their area in ascending order, and equal
        /// areas share a rank. The list itself is not reordered.
        /// </summary>
        public static void OrderRhinoNestObjectsPriorityByArea(ref List<RhinoNestObject> objects)
        {
            var indicesByArea = new SortedList<double, List<int>>(objects.Count);
            for (int i = 0; i < objects.Count; i++)
            {
                RhinoNestObject obj = objects[i];
                if (obj.Parameters.Priority > 0)
                {
                    // For example, with areas 10, 5 and 10 and priorities 0, 2 and 0, part 1
                    // becomes 2 + 3 = 5. Area 5 is rank 0, but part 1 already has a priority, so
                    // it keeps 5. Area 10 is rank 1, so parts 0 and 2 get 1. Calling the method
                    // again raises the positive priorities again.
                    obj.Parameters.Priority += objects.Count;
                }

                double area = obj.Area;
                // A part whose area could not be computed (-1) gets no rank and keeps its
                // priority.
                if (area < 0) continue;
                if (!indicesByArea.ContainsKey(area))
                {
                    indicesByArea.Add(area, new List<int>(objects.Count));
                }

                indicesByArea[area].Add(i);
            }

            int rank = 0;
            foreach (KeyValuePair<double, List<int>> pair in indicesByArea)
            {
                foreach (int index in pair.Value)
                {
                    if (objects[index].Parameters.Priority <= 0)
                    {
                        objects[index].Parameters.Priority = rank;
                    }
                }

                rank++;
            }
        }

        /// <summary>
        /// Hole detection runs in three stages. First come the closed contained curves that lie
        /// inside the outline without touching it, then those with no other curve inside them, and
        /// finally those large enough. If an earlier stage finds nothing, holes is returned empty
        /// together with false.
        /// </summary>
        public bool DetectHoles(double tolerance, double minLengthObjects, double minAreaObjects, out List<Curve> holes)
        {
            holes = new List<Curve>();
            if (_externalCurve == null) return false;

            List<Curve> innerCurves;
            if (!TryGetInnerClosedCurves(tolerance, ContainedCurves, out innerCurves)) return false;

            List<Curve> candidates;
            if (!TryGetCurvesWithoutInnerCurves(tolerance, innerCurves, out candidates)) return false;

            if (!TryFilterBySize(candidates, minLengthObjects, minAreaObjects, out holes)) return false;

            return true;
        }

        /// <summary>
        /// Builds up to two closed polylines that split the rectangle from min to max along the
        /// part outline. The outline is offset by the difference between the two distances. If that
        /// offset fails, it is scaled about the rectangle centre instead.
        /// </summary>
        public List<Polyline> GetLeftBounding(Point3d min, Point3d max, double distanceSheetItem, double distanceItemItem)
        {
            var boundings = new List<Polyline>();
            Curve curve = ExternalCurve.DuplicateCurve();
            if (Math.Abs(distanceSheetItem - distanceItemItem) > 1e-08)
            {
                double offset = distanceSheetItem - distanceItemItem;
                curve = CurveGrouper.OffsetCurve(curve, offset);
                if (curve == null)
                {
                    curve = ExternalCurve.DuplicateCurve();
                    var offsetMin = new Point3d(min.X + offset, min.Y + offset, 0);
                    var offsetMax = new Point3d(max.X - offset, max.Y - offset, 0);
                    // For example, min (0, 0), max (10, 10) and offset 1 give an inset diagonal
                    // from (1, 1) to (9, 9), so the factor is 8√2 / 10√2 = 0.8.
                    double factor = (offsetMin - offsetMax).Length / (min - max).Length;
                    curve.Transform(Transform.Scale((min + max) / 2.0, factor));
                }
            }

            // The curve is forced clockwise so that the tangent test on the split pieces below
            // always means the same thing.
            if (curve.ClosedCurveOrientation(Plane.WorldXY) == CurveOrientation.CounterClockwise)
            {
                curve.Reverse();
            }

            var diagonal = new LineCurve(new Line(min, max));
            CurveIntersections intersections = Intersection.CurveCurve(curve, diagonal, 1e-06, 1e-06);
            if (intersections == null || intersections.Count == 0) return boundings;

            var leftSide = new List<Curve>();
            var rightSide = new List<Curve>();
            // The first intersection seeds both the top and the bottom point. Later hits replace
            // the bottom if lower, or otherwise the top if higher, so the lowest and highest
            // crossings in Y are kept.
            double topParameter = intersections[0].ParameterA;
            double bottomParameter = intersections[0].ParameterA;
            Point3d top = intersections[0].PointA;
            Point3d bottom = intersections[0].PointA;
            for (int i = 1; i < intersections.Count; i++)
            {
                if (intersections[i].PointA.Y < bottom.Y)
                {
                    bottomParameter = intersections[i].ParameterA;
                    bottom = intersections[i].PointA;
                }
                else if (intersections[i].PointA.Y > top.Y)
                {
                    topParameter = intersections[i].ParameterA;
                    top = intersections[i].PointA;
                }
            }

            var topLeft = new Point3d(min.X, max.Y, 0);
            var bottomRight = new Point3d(max.X, min.Y, 0);
            // Both sides start at the top crossing and end at the bottom crossing. The left side
            // passes through the top-left corner and the right side through the bottom-right
            // corner.
            leftSide.Add(new LineCurve(top, max));
            rightSide.Add(new LineCurve(top, max));
            leftSide.Add(new LineCurve(max, topLeft));
            rightSide.Add(new LineCurve(max, bottomRight));
            leftSide.Add(new LineCurve(topLeft, min));
            rightSide.Add(new LineCurve(bottomRight, min));
            leftSide.Add(new LineCurve(min, bottom));
            rightSide.Add(new LineCurve(min, bottom));

            Curve[] pieces = curve.Split(new[] {topParameter, bottomParameter});
            Curve outerPiece;
            // Splitting at two parameters gives three pieces when the curve seam lies between
            // them. Pieces 0 and 2 are then joined across the seam, so the middle piece is always
            // pieces[1].
            if (pieces.Length > 2)
            {
                outerPiece = Curve.JoinCurves(new List<Curve> {pieces[0], pieces[2]})[0];
            }
            else
            {
                outerPiece = pieces[0];
            }

            Curve innerPiece = pieces[1].DuplicateCurve();
            // The direction of the middle piece at its start decides which side it closes. A
            // positive Y tangent sends it to the left side.
            if (innerPiece.TangentAtStart.Y > 0)
            {
                leftSide.Add(innerPiece);
                rightSide.Add(outerPiece);
            }
            else
            {
                leftSide.Add(outerPiece);
                rightSide.Add(innerPiece);
            }

            Curve[] joined = Curve.JoinCurves(leftSide);
            // A side is added only if it joins into a single curve, so the result may hold zero,
            // one or two polylines.
            if (joined.Length == 1)
            {
                boundings.Add(CurveGrouper.ToPolyline(joined[0]));
            }

            joined = Curve.JoinCurves(rightSide);
            if (joined.Length == 1)
            {
                boundings.Add(CurveGrouper.ToPolyline(joined[0]));
            }

            return boundings;
        }

        /// <summary>
        /// Returns the smallest side of the outline's axis-aligned bounding box, first unrotated
        /// and then at sample angles allowed by the orientation. For example, Angle30 also tests
        /// π/6 and π/3, Angle15 tests π/8, π/4 and 3π/8, and Free tests seventy steps of π/70 up to
        /// π. Orientations without a case use only the unrotated box.
        /// </summary>
        public double GetMinLengthOfTheObject()
        {
            double minLength = float.MaxValue;
            BoundingBox boundingBox = ExternalCurve.GetBoundingBox(true);
            double width = boundingBox.Max.X - boundingBox.Min.X;
            double height = boundingBox.Max.Y - boundingBox.Min.Y;
            double length = width < height ? width : height;
            if (length < minLength) minLength = length;

            switch (Parameters.Orientation)
            {
                case ObjectOrientation.Positive90Negative90:
                case ObjectOrientation.Angle90:
                    length = GetMinLengthAtAngle(Math.PI / 2);
                    if (length < minLength) minLength = length;
                    break;
                case ObjectOrientation.Angle60:
                    length = GetMinLengthAtAngle(Math.PI / 3);
                    if (length < minLength) minLength = length;
                    break;
                case ObjectOrientation.Angle45:
                case ObjectOrientation.Positive45Negative45:
                    for (int i = 1; i < 2; i++)
                    {
                        length = GetMinLengthAtAngle(Math.PI / 4 * i);
                        if (length < minLength) minLength = length;
                    }
                    break;
                case ObjectOrientation.Angle30:
                    for (int i = 1; i < 3; i++)
                    {
                        length = GetMinLengthAtAngle(Math.PI / 6 * i);
                        if (length < minLength) minLength = length;
                    }
                    break;
                case ObjectOrientation.Angle15:
                    for (int i = 1; i < 4; i++)
                    {
                        length = GetMinLengthAtAngle(Math.PI / 8 * i);
                        if (length < minLength) minLength = length;
                    }
                    break;
                case ObjectOrientation.Free:
                case ObjectOrientation.FindBestOrientation:
                    for (int i = 1; i < 71; i++)
                    {
                        length = GetMinLengthAtAngle(Math.PI / 70 * i);
                        if (length < minLength) minLength = length;
                    }
                    break;
            }

            return minLength;
        }

        public bool IsValid()
        {
            if (_externalCurve == null) return false;
            // A part is valid only with a non-null outline that is both valid and closed.
            if (_externalCurve.IsValid) return _externalCurve.IsClosed;
            return false;
        }

        /// <summary>
        /// Keeps a running minimum of the bounding-box Z values. For example, boxes with minimum Z
        /// of 3, then 1, then 2 leave _minZ at 1.
        /// </summary>
        public void UpdateMinZ(BoundingBox bb)
        {
            if (!_minZ.HasValue)
            {
                _minZ = bb.Min.Z;
                return;
            }

            if (bb.Min.Z < _minZ.Value)
            {
                _minZ = bb.Min.Z;
            }
        }

        internal static bool TryNestPolyline(RhinoNestNestingValues nestingValues, Polyline polyline, int id,
            ref List<MObject> singleNest)
        {
            // There is no cached part area here, so -1 is passed as the area.
            bool isDegenerate = CurveGrouper.IsBoundingBoxArea(polyline, -1.0, 0.001);
            var parameters = new RhinoNestObjectParameters();
            NestingObject nestingObject = NestingObject.FromClosedPolyline(polyline, id, parameters, isDegenerate,
                ref nestingValues.PlacedNestCount, true);
            // PlacedNestCount is reset right after the nesting object is built, and BestCount
            // after preparation. Only singleNest carries the result out.
            nestingValues.PlacedNestCount = 0;
            if (!Optimization.PrepareItems(nestingObject, 1, ref singleNest, nestingValues, true))
                return false;

            nestingValues.BestCount = 0;
            if (singleNest == null || singleNest.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns double.MaxValue for an empty dictionary. Reading Area may compute it, and a part
        /// whose computation failed contributes -1.
        /// </summary>
        internal static double GetMinArea(Dictionary<int, RhinoNestObject> nestObjects)
        {
            var minZ = double.MaxValue;
            foreach (RhinoNestObject value in nestObjects.Values)
            {
                if (minZ > value.Area)
                {
                    minZ = value.Area;
                }
            }

            return minZ;
        }

        /// <summary>
        /// Returns double.MaxValue for an empty dictionary. Each part runs the rotation sampling of
        /// GetMinLengthOfTheObject, so Free orientations cost up to 71 bounding-box computations
        /// per part.
        /// </summary>
        internal static double GetMinLength(Dictionary<int, RhinoNestObject> nestObjects)
        {
            var minZ = double.MaxValue;
            foreach (RhinoNestObject value in nestObjects.Values)
            {
                var width = value.GetMinLengthOfTheObject();
                if (minZ > width)
                {
                    minZ = width;
                }
            }

            return minZ;
        }

        internal void ComputeArea()
        {
            AreaMassProperties amp = AreaMassProperties.Compute(ExternalCurve);
            if (amp == null)
                return;
            // The absolute value makes the area independent of the curve's direction. When the
            // computation fails, the previous value, by default -1, is kept.
            _realArea = Math.Abs(amp.Area);
        }

        /// <summary>
        ///     Converts the external curve into a polyline and calculates the single nest objects
        /// </summary>
        /// <returns></returns>
        internal bool TryNestInOutline(RhinoNestNestingValues nestingValues, bool rectangularShape,
            bool optimizePolylines)
        {
            if (_externalCurve == null)
                return false;
            Polyline externalCurve;

            // A rectangular shape replaces the outline with its bounding rectangle in World XY.
            // Otherwise a duplicate is converted with offset 0, which leaves the stored outline
            // untouched.
            if (rectangularShape)
            {
                BoundingBox boundingBox = _externalCurve.GetBoundingBox(true);
                externalCurve = new Rectangle3d(Plane.WorldXY, boundingBox.Min, boundingBox.Max).ToPolyline();
            }
            else if (optimizePolylines)
            {
                externalCurve = CurveGrouper.OffsetToPolyline(_externalCurve.DuplicateCurve(),
                    nestingValues.Resolution, nestingValues.PrecisionTolerance,
                    nestingValues.ConvergenceThreshold, 0.0);
            }
            else
            {
                externalCurve = CurveGrouper.OffsetToPolyline(_externalCurve.DuplicateCurve(),
                    nestingValues.Resolution, nestingValues.PrecisionTolerance,
                    nestingValues.ConvergenceThreshold, 0.0);
            }

            // PlacedNestCount is passed by reference, so the nesting object advances the shared
            // counter.
            NestingObject nestingObject = NestingObject.FromClosedPolyline(externalCurve, _id, Parameters, IsDegenerate,
                ref nestingValues.PlacedNestCount, false);
            var singleNest = new List<MObject>();
            bool canFit = Optimization.PrepareItems(nestingObject, 1, ref singleNest,
                nestingValues, false);

            if (!canFit) return false;
            if (singleNest == null || singleNest.Count == 0)
            {
                return false;
            }

            // ConvertedNestingObject is set only on success, so a failure leaves any earlier value
            // in place.
            ConvertedNestingObject = singleNest;

            return true;
        }
        internal void AddContainedGeometry(RhinoNestObject rhinoNestObject)
        {
            ContainedGeometry.AddRange(rhinoNestObject.ContainedGeometry);
        }

        internal bool TryNestInBoundingRectangle(RhinoNestNestingValues nestingValues, bool rectangularShape,
            bool optimizePolylines)
        {
            if (_externalCurve == null) return false;
            Polyline externalCurve;
            if (rectangularShape)
            {
                var boundingBox = _externalCurve.GetBoundingBox(true);
                externalCurve = new Rectangle3d(Plane.WorldXY, boundingBox.Min, boundingBox.Max).ToPolyline();
            }
            else if (optimizePolylines)
            {
                externalCurve = CurveGrouper.OffsetToPolyline(_externalCurve.DuplicateCurve(),
                    nestingValues.Resolution, nestingValues.PrecisionTolerance,
                    nestingValues.ConvergenceThreshold, 0.0);
            }
            else
            {
                externalCurve = CurveGrouper.OffsetToPolyline(_externalCurve.DuplicateCurve(),
                    nestingValues.Resolution, nestingValues.PrecisionTolerance,
                    nestingValues.ConvergenceThreshold, 0.0);
            }

            // The result is a chain of NestingObject nodes reached through Next. The head is not
            // part of the chain, so each loop starts at content.Next.
            var content = NestingObject.FromPolyline(externalCurve, Parameters, Id, rectangularShape || IsDegenerate,
                ref nestingValues.PlacedNestCount);
            NestingObject.ComputeBestPlacement(content.Next, nestingValues);

            // A fixed criterion is applied to every node. A fixed orientation is applied only when
            // the criterion is "find best" and the orientation is not.
            if (Parameters.Criterion != ObjectCriterion.FindBestCriterion)
            {
                for (NestingObject current = content.Next; current != null; current = current.Next)
                {
                    current.Criterion = (int)Parameters.Criterion;
                    // Criterion values are read as a base-15 pair. A high digit of 5 or more, or a
                    // low digit of 11 or more, adds a mirrored copy with a negated part id right
                    // after the current node. The loop then steps past that copy.
                    if (current.Criterion / 15 >= 5 || current.Criterion % 15 >= 11)
                    {
                        NestingObject rotated = NestingObject.Rotate(current, 0.0);
                        rotated.PartId = -current.PartId;
                        // For example, a copy holding criterion 80 becomes 80 / 15 = 5, and one
                        // holding 12 becomes 12 - 6 = 6.
                        if (rotated.Criterion > 14)
                        {
                            rotated.Criterion /= 15;
                        }

                        if (rotated.Criterion > 10)
                        {
                            rotated.Criterion -= 6;
                        }

                        rotated.Next = current.Next;
                        current.Next = rotated;
                        // Each inserted copy counts as one more placed nest in the shared counter.
                        nestingValues.PlacedNestCount++;
                        current = rotated;
                    }
                }
            }
            else if (Parameters.Orientation != ObjectOrientation.FindBestOrientation)
            {
                for (NestingObject current = content.Next; current != null; current = current.Next)
                {
                    current.OrientationMode = (int)Parameters.Orientation;
                }
            }

            // The list is replaced before preparation. If preparation fails, the part keeps an
            // empty list and the method still returns true.
            ConvertedNestingObject = new List<MObject>();
            var singleNest = new List<MObject>();
            if (Optimization.PrepareItems(content, 1, ref singleNest, nestingValues, false))
            {
                for (int i = 0; i < singleNest.Count; i++)
                {
                    MObject nest = singleNest[i];
                    int index = nest.Direction - 1;
                    if (index < 0)
                    {
                        index = -index;
                    }

                    if (index >= 0)
                    {
                        ConvertedNestingObject.Add(nest);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps curves that contain no other curve. Containment is tested with the other curve's
        /// start point. When a curve intersects a later one, the later curve is marked excluded and
        /// the current one is dropped. Excluded curves are skipped as candidates and ignored in
        /// containment tests. For example, if A encloses B and B encloses nothing, only B is kept.
        /// </summary>
        private bool TryGetCurvesWithoutInnerCurves(double tolerance, List<Curve> curves, out List<Curve> result)
        {
            result = new List<Curve>();
            var excluded = new HashSet<int>();
            for (int i = 0; i < curves.Count; i++)
            {
                if (excluded.Contains(i)) continue;

                bool keep = true;
                Curve curve = curves[i];
                for (int j = i + 1; j < curves.Count; j++)
                {
                    Curve other = curves[j];
                    if (Intersection.CurveCurve(curve, other, tolerance, tolerance).Count > 0)
                    {
                        excluded.Add(j);
                        keep = false;
                        break;
                    }

                    if (!excluded.Contains(j) &&
                        curve.Contains(other.PointAtStart, Plane.WorldXY) == PointContainment.Inside)
                    {
                        keep = false;
                        break;
                    }
                }

                if (!keep) continue;

                // Earlier curves are tested as well, because the forward loop only looked at
                // curves after i.
                for (int j = 0; j < i; j++)
                {
                    if (!excluded.Contains(j) &&
                        curve.Contains(curves[j].PointAtStart, Plane.WorldXY) == PointContainment.Inside)
                    {
                        keep = false;
                        break;
                    }
                }

                if (keep)
                {
                    result.Add(curve);
                }
            }

            return result.Count > 0;
        }

        /// <summary>
        /// Accepts closed curves that do not touch the outline and whose start point lies inside
        /// it. Duplicates are returned so that later stages cannot change the contained geometry.
        /// </summary>
        private bool TryGetInnerClosedCurves(double tolerance, IEnumerable<Curve> curves, out List<Curve> result)
        {
            result = new List<Curve>();
            foreach (Curve curve in curves)
            {
                if (!curve.IsClosed) continue;
                if (Intersection.CurveCurve(_externalCurve, curve, tolerance, tolerance).Count > 0) continue;
                if (_externalCurve.Contains(curve.PointAtStart, Plane.WorldXY) == PointContainment.Inside)
                {
                    result.Add(curve.DuplicateCurve());
                }
            }

            return result.Count > 0;
        }

        /// <summary>
        /// A curve must have both bounding-box sides of at least minLength and an area of at least
        /// minArea. For example, with minLength 2 a curve measuring 5 by 1 is rejected. If its area
        /// cannot be computed, the curve is judged on size alone.
        /// </summary>
        private bool TryFilterBySize(List<Curve> curves, double minLength, double minArea, out List<Curve> result)
        {
            result = new List<Curve>();
            foreach (Curve curve in curves)
            {
                BoundingBox boundingBox = curve.GetBoundingBox(true);
                if (boundingBox.Max.X - boundingBox.Min.X < minLength) continue;
                if (boundingBox.Max.Y - boundingBox.Min.Y < minLength) continue;
                AreaMassProperties amp = AreaMassProperties.Compute(curve);
                if (amp != null && Math.Abs(amp.Area) < minArea) continue;
                result.Add(curve);
            }

            return result.Count > 0;
        }

        /// <summary>
        /// Rotates a duplicate about its bounding-box centre around Z and returns the smaller side
        /// of the new axis-aligned box. For example, a 10 by 2 rectangle gives 2 at π/2, and at π/4
        /// both sides are 12/√2 ≈ 8.49.
        /// </summary>
        private double GetMinLengthAtAngle(double angle)
        {
            Point3d center = ExternalCurve.GetBoundingBox(true).Center;
            Transform rotation = Transform.Rotation(angle, Vector3d.ZAxis, center);
            Curve rotated = ExternalCurve.DuplicateCurve();
            rotated.Transform(rotation);
            BoundingBox boundingBox = rotated.GetBoundingBox(true);
            double width = boundingBox.Max.X - boundingBox.Min.X;
            double height = boundingBox.Max.Y - boundingBox.Min.Y;
            if (width < height) return width;
            return height;
        }

        private class ToleranceItemComparer : IComparer<Tuple<int, double>>
        {
            /// <summary>
            /// Orders by Item2 in descending order, treating values within 1e-12 of each other as
            /// equal. For example, comparing 0.5 with 0.7 returns 1, so 0.7 sorts first.
            /// </summary>
            public int Compare(Tuple<int, double> x, Tuple<int, double> y)
            {
                if (Math.Abs(x.Item2 - y.Item2) < 1e-12) return 0;
                if (x.Item2 < y.Item2) return 1;
                return -1;
            }
        }
    }
}
