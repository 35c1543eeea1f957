/*
 * Cuts Rhino Breps and meshes into a stack of parallel planar sections along a direction, and
 * turns each section into either a flat contour or an extruded solid slab. A caller fills
 * InputGeometry through AddGeometry, sets Parameters and the start and end points (by hand or with
 * ComputeInitialSlicePoint), then calls Compute. For each geometry, Compute walks planes from the
 * start point toward the end point, collects outer contours and holes at each plane into a
 * SliceLevel, and then gives each slice its SliceGeometry. When Parameters.Thickness is not zero,
 * slices without holes get an offset of their contour as a hole, which is then reshaped against
 * the contours of neighbouring levels. Parameters is shared, writable state: slicing can overwrite
 * Parameters.Distance, while CancelPending, OutPutElements and OutputSlices change as the run goes
 * and progress is raised through OnProgressChanged.
 */
using Geometry;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RhinoNestKernel.Slice3D
{
    public class RhinoNestSlice3D
    {
        /// <summary>
        /// Smallest length, offset tolerance and comparison margin used throughout; lengths,
        /// heights, thicknesses and direction lengths at or below it count as zero.
        /// </summary>
        private const double TOLERANCE = 0.000000000001;
        /// <summary>
        /// Step between successive section planes for the geometry being sliced, set by
        /// Geometry_2_Slices either from Parameters.Distance or from the slicing length divided by
        /// Parameters.Divisions.
        /// </summary>
        private double _distance;
        private List<GeometryBase> input_geometry;
        /// <summary>
        /// Running total of slices produced in one Compute call; GetSlices adds each level's slice
        /// count, and Compute resets it to zero.
        /// </summary>
        private int output_elements;
        /// <summary>
        /// Holds one list of levels per input geometry whose slicing succeeded, so a failing
        /// geometry leaves no entry and the indices need not line up with InputGeometry.
        /// </summary>
        private List<List<SliceLevel>> output_slices;
        private EventHandler<ProgressChangedEventArgs> onProgressChanged;
        /// <summary>
        /// Raised from the slicing and slice-building loops with a whole-number percentage measured
        /// over all geometries together.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> OnProgressChanged
        {
            // Adds the handler without a lock: it builds the combined delegate and publishes it
            // with CompareExchange, retrying whenever another thread replaced the field between
            // the read and the swap, so no concurrent subscription is lost.
            add
            {
                var handler = onProgressChanged;
                EventHandler<ProgressChangedEventArgs> previousHandler;
                do
                {
                    previousHandler = handler;
                    var newHandler = previousHandler + value;
                    handler = Interlocked.CompareExchange(ref onProgressChanged, newHandler, previousHandler);
                } while (!ReferenceEquals(handler, previousHandler));
            }

            // Removes the handler with the same compare-and-swap retry loop as add.
            remove
            {
                var handler = onProgressChanged;
                EventHandler<ProgressChangedEventArgs> previousHandler;
                do
                {
                    previousHandler = handler;
                    var newHandler = previousHandler - value;
                    handler = Interlocked.CompareExchange(ref onProgressChanged, newHandler, previousHandler);
                } while (!ReferenceEquals(handler, previousHandler));
            }
        }
        /// <summary>
        /// Set by Cancel and cleared at the start of Compute; the loops poll it between geometries,
        /// between section planes and between levels, so a cancel only takes effect at those
        /// points.
        /// </summary>
        private bool pending_cancel;

        /// <summary>
        /// Section planes start one step past this point and move along Parameters.Direction toward
        /// EndPointSlicing; only the part of end minus start that lies along the direction sets the
        /// slicing length.
        /// </summary>
        private Point3d start_point_slicing;
        private Point3d end_point_slicing;
        public List<GeometryBase> InputGeometry
        {
            get { return input_geometry; }
            private set { input_geometry = value; }
        }
        public bool CancelPending
        {
            get { return pending_cancel; }
            private set { pending_cancel = value; }
        }
        public Point3d EndPointSlicing
        {
            get { return end_point_slicing; }
            set { end_point_slicing = value; }
        }
        public int OutPutElements
        {
            get { return output_elements; }
            private set { output_elements = value; }
        }
        public List<List<SliceLevel>> OutputSlices
        {
            get { return output_slices; }
            private set { output_slices = value; }
        }
        public Slice3DParameters Parameters { get; set; }
        public Point3d StartPointSlicing
        {
            get { return start_point_slicing; }
            set { start_point_slicing = value; }
        }

        /// <summary>
        /// Parameters stays null until the caller sets it, and ValidateData stops Compute from
        /// running without it.
        /// </summary>
        public RhinoNestSlice3D()
        {
            InputGeometry = new List<GeometryBase>();
        }
        /// <summary>
        /// Copies the sequence into a list first and keeps only items that have a Brep form or are
        /// meshes; all other items are dropped without notice.
        /// </summary>
        public void AddGeometry(IEnumerable<GeometryBase> geometry)
        {
            geometry.ToList().ForEach(AddGeometryHelper);
        }

        public void Cancel()
        {
            CancelPending = true;
        }

        /// <summary>
        /// Returns false if validation fails or a cancel is seen before a geometry starts;
        /// OutputSlices then holds the levels of the geometries already finished. A geometry whose
        /// slicing returns false is skipped rather than ending the run, and true is still returned.
        /// </summary>
        public bool Compute()
        {
            // Counters and the cancel flag are reset on every run, so a Cancel issued before
            // Compute has no effect.
            OutPutElements = 0;
            CancelPending = false;

            if (!ValidateData())
            {
                return false;
            }
            // A new list is made on every run, so earlier results are dropped even when this run
            // stops early.
            OutputSlices = new List<List<SliceLevel>>();
            foreach (GeometryBase geometryBase in InputGeometry)
            {
                if (CancelPending)
                {
                    return false;
                }
                List<SliceLevel> slices_levels;
                if (Geometry_2_Slices(geometryBase, out slices_levels))
                {
                    OutputSlices.Add(slices_levels);
                }
            }
            return true;

        }

        /// <summary>
        /// Picks the two bounding-box corners that lie lowest and highest along direction and
        /// stores them as the start and end points. Null geometry returns false before anything is
        /// assigned, so the previous points stay in place.
        /// </summary>
        public bool ComputeInitialSlicePoint(GeometryBase geometry, Vector3d direction)
        {
            Point3d start = Point3d.Unset;
            Point3d end = Point3d.Unset;
            if (geometry == null)
            {
                return false;
            }
            // The world box only supplies the centre; the box aligned to a plane whose normal is
            // direction supplies the corners, so its faces are perpendicular or parallel to
            // direction.
            var geometry_world_bb = geometry.GetBoundingBox(true);
            Plane b_plane = new Plane(geometry_world_bb.Center, direction);
            Box bounding_box;
            geometry.GetBoundingBox(b_plane, out bounding_box);

            bool success = ComputeInitialStartEndCorner(geometry_world_bb.Center, bounding_box, direction, out start, out end);

            StartPointSlicing = start;
            EndPointSlicing = end;

            return success;
        }

        /// <summary>
        /// Uses the first added geometry and Parameters.Direction, so it needs at least one
        /// geometry and a non-null Parameters; the other geometries are sliced between the same two
        /// points.
        /// </summary>
        public bool ComputeInitialSlicePoint()
        {
            return ComputeInitialSlicePoint(InputGeometry[0], Parameters.Direction);
        }

        /// <summary>
        /// Compares the four plane-equation coefficients one by one within tolerance, which is
        /// raised to at least TOLERANCE. The coefficients come from each plane's normal and origin,
        /// so two planes on the same surface whose normals point opposite ways give negated
        /// coefficients and are reported as not coplanar.
        /// </summary>
        public bool IsCoplanar(Plane plane, Plane testPlane, double tolerance)
        {
            if (!plane.IsValid || !testPlane.IsValid)
            {
                return false;
            }
            tolerance = tolerance < TOLERANCE ? TOLERANCE : tolerance;
            var planeEquation = plane.GetPlaneEquation();
            var testPlaneEquation = testPlane.GetPlaneEquation();
            const int a = 0, b = 1, c = 2, d = 3;

            if (Math.Abs(planeEquation[a] - testPlaneEquation[a]) < tolerance &&
                Math.Abs(planeEquation[b] - testPlaneEquation[b]) < tolerance &&
                Math.Abs(planeEquation[c] - testPlaneEquation[c]) < tolerance &&
                Math.Abs(planeEquation[d] - testPlaneEquation[d]) < tolerance
            )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empties the geometry list but leaves Parameters, the slicing points and the last
        /// OutputSlices in place.
        /// </summary>
        public void ResetGeometry()
        {
            InputGeometry.Clear();
        }

        /// <summary>
        /// Rotates each box corner so that direction maps onto world Z about the box centre, which
        /// makes the rotated Z the corner's position along direction. The corner with the smallest
        /// Z becomes start and the one with the largest becomes end; the comparisons are strict, so
        /// the first corner reached wins a tie. The stored points are the original corners, not the
        /// rotated copies.
        /// </summary>
        private static bool ComputeInitialStartEndCorner(Point3d bounding_box_center, Box bounding_box, Vector3d direction, out Point3d start, out Point3d end)
        {
            Point3d[] corners = bounding_box.GetCorners();
            Transform transform = Transform.Rotation(direction, Vector3d.ZAxis, bounding_box_center);
            double min_value = double.MaxValue;
            double max_value = double.MinValue;
            end = start = Point3d.Unset;
            foreach (Point3d point3D in corners)
            {
                Point3d new_point = new Point3d(point3D);
                new_point.Transform(transform);

                if (min_value > new_point.Z)
                {
                    min_value = new_point.Z;
                    start = point3D;
                }
                if (max_value < new_point.Z)
                {
                    max_value = new_point.Z;
                    end = point3D;
                }
            }

            // The points stay Unset only if no corner ever updated the extremes.
            if (end == Point3d.Unset || start == Point3d.Unset)
            {
                return false;
            }

            if ((direction * (end - start)) < 0)
            {
                var auxPoint = new Point3d(start);
                end = start;
                start = end;
            }

            return true;
        }
        /// <summary>
        /// Intersects the geometry with plane and returns the section as curves. Anything with a
        /// Brep form, a mesh included, is converted and intersected as a Brep at the active
        /// document's absolute tolerance, so a document must be open. Other meshes go through
        /// MeshPlane, and each polyline becomes a NURBS curve. Both paths then join the pieces and
        /// pass them through CurveCombiner in Union mode; false means no section curves remained.
        /// </summary>
        private static bool GetGeometryBrepForm(GeometryBase geometry, Plane plane, out Curve[] geometry_planar_intersection_regions)
        {
            geometry_planar_intersection_regions = null;


            if (geometry.HasBrepForm)
            {
                Point3d[] intersection_points;
                if (!Intersection.BrepPlane(Brep.TryConvertBrep(geometry), plane, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, out geometry_planar_intersection_regions, out intersection_points))
                {
                    return false;
                }
            }
            else if (geometry is Mesh)
            {
                Polyline[] polylines = Intersection.MeshPlane(geometry as Mesh, plane);
                if (polylines == null || polylines.Any() == false)
                {
                    return false;
                }
                List<Curve> curves = new List<Curve>();
                for (int i = 0; i < polylines.Length; i++)
                {
                    var polyline = polylines[i];
                    if (polyline != null)
                    {
                        // Appending the first point closes a mesh section polyline whose ends lie
                        // more than TOLERANCE apart, so it converts into a closed curve.
                        if ((polyline[0] - polyline.Last()).Length > TOLERANCE)
                        {
                            ((RhinoList<Point3d>)(polyline)).Add(polyline[0]);
                        }
                        curves.Add(((Curve)polyline.ToNurbsCurve()));
                    }
                }
                geometry_planar_intersection_regions = curves.OfType<Curve>().ToArray();
            }
            else
            {
                return false;
            }

            // Pieces from both paths that share ends are joined before the union step.
            geometry_planar_intersection_regions = Curve.JoinCurves(geometry_planar_intersection_regions);
            CurveCombiner combiner = new CurveCombiner(geometry_planar_intersection_regions);
            combiner.CombineCurves(CurveCombiner.CombineMode.Union);
            geometry_planar_intersection_regions = combiner.ResultCurves.ToArray();
            return geometry_planar_intersection_regions != null && geometry_planar_intersection_regions.Any();
        }

        /// <summary>
        /// Groups the curves into nested nodes with CurveGrouper, appends each top-level curve to
        /// closed_result_curves and each of its direct children to holes_curves; deeper descendants
        /// are not visited. Both lists are appended to, never cleared, and a null grouping leaves
        /// them unchanged.
        /// </summary>
        private static void JoinCurvesAndSplitCloseAndHoles(List<Curve> curves,
            ref List<Curve> closed_result_curves,
            ref List<Curve> holes_curves)
        {
            List<CurveGrouper.CurveNode> grouped_curves = CurveGrouper.GroupCurves(curves, false);
            if (grouped_curves == null)
            {
                return;
            }
            foreach (CurveGrouper.CurveNode node in grouped_curves)
            {
                closed_result_curves.Add(node.Curve);
                if (node.Children != null)
                {
                    foreach (CurveGrouper.CurveNode child in node.Children)
                    {
                        holes_curves.Add(child.Curve);
                    }
                }
            }
        }

        /// <summary>
        /// Sections the geometry at geometry_plane, keeps open section curves only when
        /// TryClosingCurve can close them, then maps every curve from geometry_plane onto
        /// volume_plane, so sections taken at an offset plane land on the base plane. The mapped
        /// curves are split into outer contours and holes and appended to the ref lists; false
        /// means the plane gave no section.
        /// </summary>
        private bool UpdateClosedAndHolesCurves(GeometryBase geometry_to_slice, Plane geometry_plane,
            Plane volume_plane, ref List<Curve> closed_result_curves, ref List<Curve> holes_curves)
        {
            Curve[] planar_intersection_regions;
            if (!GetGeometryBrepForm(geometry_to_slice, geometry_plane, out planar_intersection_regions) ||
                planar_intersection_regions == null || !planar_intersection_regions.Any())
            {
                return false;
            }
            List<Curve> curves_to_process = new List<Curve>(planar_intersection_regions.Length);

            for (int i = 0; i < planar_intersection_regions.Length; i++)
            {
                Curve current_curve = planar_intersection_regions[i];
                if (!current_curve.IsClosed)
                {
                    if (!TryClosingCurve(current_curve, out current_curve))
                    {
                        continue;
                    }
                }
                // PlaneToPlane keeps each curve's place within the plane and removes only the
                // offset along the normal; when both planes are the same, the curve stays where it
                // is.
                current_curve.Transform(Transform.PlaneToPlane(geometry_plane, volume_plane));
                curves_to_process.Add(current_curve.DuplicateCurve());
            }
            JoinCurvesAndSplitCloseAndHoles(curves_to_process, ref closed_result_curves, ref holes_curves);
            return true;
        }

        private static Curve GetClosedOffsetCurve(Curve geometry, Plane plane, double thickness)
        {
            var offset_region = geometry.DuplicateCurve();
            Curve[] offset_result;
            if (offset_region.ClosedCurveOrientation(plane) == CurveOrientation.CounterClockwise)
            {
                offset_result = offset_region.Offset(plane, thickness, TOLERANCE, CurveOffsetCornerStyle.Smooth);
            }
            else
            {
                offset_result = offset_region.Offset(plane, -thickness, TOLERANCE, CurveOffsetCornerStyle.Smooth);
            }

            if (offset_result == null || offset_result.Length == 0)
            {
                return null;
            }

            var joined_curve = Curve.JoinCurves(offset_result, TOLERANCE);

            if (joined_curve.Length != 1)
            {
                joined_curve = Curve.JoinCurves(offset_result, 0.01);
                if (joined_curve.Length != 1)
                {
                    return null;
                }
            }

            if (!joined_curve[0].IsClosed)
            {
                joined_curve[0].MakeClosed(0.001);
                if (!joined_curve[0].IsClosed)
                {
                    return null;
                }
            }

            return joined_curve[0].DuplicateCurve();
        }

        /// <summary>
        /// Maps a step within one geometry onto the overall 0 to 100 range. The slicing loop and
        /// the slice-building loop go on counting the same steps against the same max, so each
        /// geometry spans about 100 divided by the number of geometries. For example, with two
        /// geometries and 10 divisions, step 5 of the first gives 5 / 10 * 50 / 2 = 12.5, reported
        /// as 12, and the second geometry starts from a baseline of 50.
        /// </summary>
        private void OnProgressChange(int i, int max_progress, double previous_progress)
        {
            double progress = ((double)i / max_progress) * 50;
            progress = progress / (InputGeometry.Count);
            progress = progress + previous_progress;
            onProgressChanged?.Invoke(this, new ProgressChangedEventArgs { Progress = (int)progress });
        }

        private void AddGeometryHelper(GeometryBase geometry)
        {
            if (geometry.HasBrepForm || geometry is Mesh)
            {
                InputGeometry.Add(geometry);
            }
        }
        /// <summary>
        /// Builds an Extrusion from an outer profile and hole profiles in plane, running from the
        /// plane origin along its normal for height. A negative height extrudes the other way, and
        /// a height within TOLERANCE of zero or any failed check gives null. Each profile is mapped
        /// with ChangeBasis between WorldXY and plane and reduced to two dimensions, the form that
        /// SetOuterProfile and AddInnerProfile take.
        /// </summary>
        private Extrusion CreatePlanarExtrusion(Curve outer_profile, Curve[] inner_profiles, Plane plane, double height)
        {
            if (outer_profile == null || Math.Abs(height) <= TOLERANCE)
            {
                return null;
            }
            Line path_curve = new Line()
            {
                From = plane.PointAt(0.0, 0.0, 0.0),
                To = plane.PointAt(0.0, 0.0, height)
            };

            if (!(path_curve.IsValid && path_curve.Length > TOLERANCE))
            {
                return null;
            }
            // The plane's Y axis serves as the up vector and must be a unit vector at right angles
            // to the path; an orthonormal plane meets this, so the check only turns away malformed
            // planes.
            Vector3d plane_normal = plane.YAxis;
            Vector3d trajectory = path_curve.To - path_curve.From;
            trajectory.Unitize();
            if (!(plane_normal.IsValid && (plane_normal.IsUnitVector) && Math.Abs(plane_normal * trajectory) <= 1.49011611938477E-08))
            {
                return null;
            }

            Transform transformation = Transform.ChangeBasis(Plane.WorldXY, plane);
            Curve outer_profile_to_process = outer_profile.DuplicateCurve();
            outer_profile_to_process.Transform(transformation);
            outer_profile_to_process.ChangeDimension(2);
            var extrusion_result = new Extrusion();
            extrusion_result.SetOuterProfile(outer_profile_to_process, true);

            foreach (var inner_profile in inner_profiles)
            {
                if (inner_profile == null)
                {
                    continue;
                }
                // The same local is reused for each hole profile once the outer profile has been
                // set; null holes are passed over.
                outer_profile_to_process = inner_profile.DuplicateCurve();
                outer_profile_to_process.Transform(transformation);
                outer_profile_to_process.ChangeDimension(2);
                extrusion_result.AddInnerProfile(outer_profile_to_process);
            }
            extrusion_result.SetPathAndUp(path_curve.From, path_curve.To, plane_normal);

            if (!extrusion_result.IsValid)
            {
                return null;
            }
            return extrusion_result;
        }
        /// <summary>
        /// Gives every slice a solid. UpdateResultSlicesGeometry first derives and matches the hole
        /// curves; then each slice's contour is extruded along slice_direction by distance, with
        /// holes when it has any and as a plain capped extrusion otherwise. A slice whose Brep
        /// cannot be built gets no new SliceGeometry. Progress goes on from the caller's step
        /// count, and afterwards every level is moved along Parameters.Direction by
        /// Parameters.Distance.
        /// </summary>
        private bool CreateSolidSlices(Vector3d slice_direction, double thickness, double distance,
            int step_progress, int max_progress, double before_progress, ref List<SliceLevel> results_slices)
        {

            UpdateResultSlicesGeometry(results_slices, thickness);
            //Goes from start to end
            for (int i = 0; i < results_slices.Count; i++)
            {
                if (CancelPending)
                {
                    return false;
                }
                step_progress++;
                OnProgressChange(step_progress, max_progress, before_progress);
                var current_slice_level = results_slices[i];
                if (current_slice_level.Slices != null)
                {
                    for (int j = 0; j < current_slice_level.Slices.Length; j++)
                    {
                        Brep resulting_brep = null;
                        // The hole-aware builder returns false for a slice without holes, which
                        // sends plain contours to the fallback below.
                        if (!CreateBrepFromCurveProjection(current_slice_level.Slices[j].Curve,
                                current_slice_level.Slices[j].Curves, slice_direction, distance, out resulting_brep))
                        {
                            if (!CreateBrepFromCurveProjection(current_slice_level.Slices[j].Curve,
                                    slice_direction, distance, out resulting_brep))
                            {
                                continue;
                            }

                        }
                        if (resulting_brep == null || resulting_brep.IsValid == false)
                        {
                            continue;
                        }
                        current_slice_level.Slices[j].SliceGeometry = resulting_brep;
                    }
                }
            }

            MoveAllSlicesToMatchStartPositionWithEndPosition(results_slices);

            return true;
        }
        /// <summary>
        /// Reshapes the holes of each level against the outer contours of the levels before and
        /// after it. The loop stops before the last level, so that level's holes stay as they are,
        /// and the first level only sees the level after it. Only hole lists change, and the
        /// neighbour lookups read outer contours, so the result does not depend on the order in
        /// which levels are handled.
        /// </summary>
        private void MatchPreviousAndCurrentSlices(ref List<SliceLevel> slice_holders)
        {
            for (int index = 0; index < slice_holders.Count - 1; index++)
            {
                List<Curve> to_check_curves = new List<Curve>();
                if (index > 0)
                {
                    to_check_curves.AddRange(SliceCurves(index - 1, slice_holders));
                }
                if (index < slice_holders.Count - 1)
                {
                    to_check_curves.AddRange(SliceCurves(index + 1, slice_holders));
                }

                for (int j = 0; j < slice_holders[index].Slices.Length; j++)
                {
                    SliceLevel.Slice curve_slice = slice_holders[index].Slices[j];
                    List<Curve> resulting_holes = new List<Curve>();
                    for (int i = 0; i < curve_slice.Curves.Count; i++)
                    {
                        resulting_holes.AddRange(GetBooleanedAndMatchedCurves(curve_slice.Curve, curve_slice.Curves[i],
                            to_check_curves));
                    }

                    // The matched pieces from all holes of this slice are grouped together and
                    // replace the slice's whole hole list.
                    CurveCombiner combiner = new CurveCombiner(resulting_holes);
                    combiner.CombineCurves(CurveCombiner.CombineMode.Grouped);
                    curve_slice.Curves = combiner.ResultCurves;
                }
            }
        }
        private bool TryOffsetClosedRegion(SliceLevel.Slice slice, out Curve result_curve)
        {
            result_curve = slice.Curve.DuplicateCurve();
            if (slice.Curves == null)
            {
                return false;
            }
            Point3d center = result_curve.GetBoundingBox(true).Center;
            Plane plane = new Plane(center, Parameters.Direction);
            for (int i = 0; i < slice.Curves.Count; i++)
            {
                if (Intersection.CurveCurve(result_curve, slice.Curves[i], TOLERANCE, TOLERANCE).Count > 0)
                {
                    Curve offset_curve = GetClosedOffsetCurve(result_curve.DuplicateCurve(), plane, -Parameters.Thickness);
                    if (offset_curve == null || (offset_curve.GetLength() / result_curve.GetLength()) < 0.01)
                    {
                        offset_curve = CurveGrouper.Offset(result_curve, Parameters.Thickness, plane, 0.01, true, true);
                    }
                    if (offset_curve == null || (offset_curve.GetLength() / result_curve.GetLength()) < 0.01)
                    {
                        return false;
                    }
                    i--;
                    result_curve = offset_curve.DuplicateCurve();
                }
            }
            return true;
        }
        private Curve[] RegionsBooleanIntersection(Curve main_curve, Curve intersecting_curve)
        {
            var intersections = Intersection.CurveCurve(main_curve, intersecting_curve, TOLERANCE, TOLERANCE);
            if (intersections.Count == 0)
            {
                if (main_curve.Contains(intersecting_curve.PointAtStart) ==
                    PointContainment.Inside)
                {
                    return new[] { intersecting_curve };
                }
                return new[] { main_curve };
            }
            List<double> mainCurveIntersections = new List<double>(intersections.Count);
            List<double> intCurveIntersections = new List<double>(intersections.Count);
            for (int i = 0; i < intersections.Count; i++)
            {
                mainCurveIntersections.Add(intersections[i].ParameterA);
                intCurveIntersections.Add(intersections[i].ParameterB);
            }
            Curve[] main_curve_split = main_curve.Split(mainCurveIntersections);
            Curve[] intersecting_points_split = intersecting_curve.Split(intCurveIntersections);

            List<Curve> joinedResult = new List<Curve>();

            for (int i = 0; i < main_curve_split.Length; i++)
            {
                var mid = main_curve_split[i].PointAt(main_curve_split[i].Domain.Mid);
                if (intersecting_curve.Contains(mid) == PointContainment.Inside)
                {
                    joinedResult.Add(main_curve_split[i]);
                }
            }

            for (int i = 0; i < intersecting_points_split.Length; i++)
            {
                var mid = intersecting_points_split[i].PointAt(intersecting_points_split[i].Domain.Mid);
                if (main_curve.Contains(mid) == PointContainment.Inside || main_curve.Contains(mid) == PointContainment.Coincident)
                {
                    joinedResult.Add(intersecting_points_split[i]);
                }
            }
            return Curve.JoinCurves(joinedResult, 0.001);
        }
        /// <summary>
        /// Replaces one hole with the neighbour contours that fit it. When the hole is planar, each
        /// neighbour contour is projected flat onto the hole's plane. A contour lying wholly inside
        /// the hole is kept as is, for instance a 30-wide contour inside a 40-wide hole replaces
        /// it. A contour crossing the hole is intersected with it, and the first piece is kept if
        /// it lies inside main_curve. When nothing is kept, including for a non-planar hole, a copy
        /// of the original hole comes back.
        /// </summary>
        private List<Curve> GetBooleanedAndMatchedCurves(Curve main_curve, Curve intersecting_curve,
            IEnumerable<Curve> match_curves_list)
        {
            List<Curve> resulting_curves = new List<Curve>();
            Curve intersecting_curve_to_process = intersecting_curve.DuplicateCurve();
            Plane plane;
            if (intersecting_curve.TryGetPlane(out plane))
            {
                var planar_transform = Transform.PlanarProjection(plane);

                foreach (Curve slice_curve in match_curves_list)
                {
                    Curve slice_curve_to_process = slice_curve.DuplicateCurve();
                    slice_curve_to_process.Transform(planar_transform);


                    // The containment test uses a tolerance of 1e-3 in the hole's plane.
                    var result = Curve.PlanarClosedCurveRelationship(intersecting_curve, slice_curve, plane, 1.0E-3);

                    if (result == RegionContainment.BInsideA)
                    {
                        resulting_curves.Add(slice_curve_to_process);
                    }
                    else if (result == RegionContainment.MutualIntersection)
                    {
                        var solved_boolean_int = Curve.CreateBooleanIntersection(intersecting_curve_to_process,
                            slice_curve_to_process);
                        if (solved_boolean_int.Length > 0)
                        {
                            result = Curve.PlanarClosedCurveRelationship(main_curve, solved_boolean_int[0], plane,
                                1.0E-3);
                            if (result == RegionContainment.BInsideA)
                            {
                                resulting_curves.Add(solved_boolean_int[0]);
                            }
                        }
                    }
                }
            }
            if (resulting_curves.Count == 0)
            {
                return new List<Curve>() { intersecting_curve_to_process };
            }

            CurveCombiner combiner = new CurveCombiner(resulting_curves);
            combiner.CombineCurves(CurveCombiner.CombineMode.Grouped);
            return combiner.ResultCurves;
        }

        /// <summary>
        /// Extrudes a closed contour along transformation scaled by magnitud and caps it into a
        /// solid. The passed curve itself is closed when its ends lie within 0.01, and it is
        /// reversed when counter-clockwise in WorldXY, so the caller's slice contour is changed.
        /// The return value is the Brep's validity.
        /// </summary>
        private bool CreateBrepFromCurveProjection(Curve curve_to_transform, Vector3d transformation, double magnitud,
            out Brep resulting_brep)
        {
            resulting_brep = null;
            if (!curve_to_transform.IsClosed)
            {
                curve_to_transform.MakeClosed(0.01);
                if (!curve_to_transform.IsClosed)
                {
                    return false;
                }
            }

            if (curve_to_transform.ClosedCurveOrientation(Plane.WorldXY) == CurveOrientation.CounterClockwise)
            {
                curve_to_transform.Reverse();
            }

            Vector3d offsetVector = transformation * magnitud;
            var result = Surface.CreateExtrusion(curve_to_transform, offsetVector);
            var projected_brep = result.ToBrep();
            if (projected_brep == null)
            {
                resulting_brep = Surface.CreateExtrusion(curve_to_transform, offsetVector).ToBrep();
                if (resulting_brep == null)
                {
                    return false;
                }
            }
            else
            {
                resulting_brep = projected_brep;
            }

            if (resulting_brep == null)
            {
                return false;
            }

            if (!resulting_brep.IsSolid)
            {
                // CapPlanarHoles gives null when it cannot cap, and the uncapped Brep is then
                // kept.
                var capped = resulting_brep.CapPlanarHoles(TOLERANCE);
                if (capped != null)
                {
                    resulting_brep = capped;
                }
            }
            // Flipping an inward-facing solid makes its face normals point outward.
            if (resulting_brep.SolidOrientation == BrepSolidOrientation.Inward)
            {
                resulting_brep.Flip();
            }

            return resulting_brep.IsValid;
        }
        /// <summary>
        /// Builds a slab with holes from a closed contour and its hole curves. It needs at least
        /// one hole and otherwise returns false, leaving solid contours to the plain builder. Every
        /// curve is closed in place within 0.01. The contour and the holes are then reversed where
        /// needed so that none runs counter-clockwise seen from a plane through the contour's
        /// bounding-box centre with normal transformation. That same plane is where the extrusion
        /// starts, and it runs magnitud along the plane's normal.
        /// </summary>
        private bool CreateBrepFromCurveProjection(Curve main_closed_curve, List<Curve> closed_holes_curves,
            Vector3d transformation, double magnitud,
            out Brep resulting_brep)
        {
            resulting_brep = null;
            if (main_closed_curve == null || closed_holes_curves == null || closed_holes_curves.Count == 0)
            {
                return false;
            }

            if (!MakeClosed(main_closed_curve))
            {
                return false;
            }

            if (closed_holes_curves != null && closed_holes_curves != null)
            {
                foreach (var holes_curve in closed_holes_curves)
                {
                    if (holes_curve != null && !MakeClosed(holes_curve))
                    {
                        return false;
                    }
                }
            }

            var boundingBox = main_closed_curve.GetBoundingBox(true);
            var center = boundingBox.Center;
            var plane = new Plane(center, transformation);

            if (main_closed_curve.ClosedCurveOrientation(plane) == CurveOrientation.CounterClockwise)
            {
                main_closed_curve.Reverse();
            }

            foreach (var holes_curve in closed_holes_curves)
            {
                if (holes_curve != null && holes_curve.ClosedCurveOrientation(plane) == CurveOrientation.CounterClockwise)
                {
                    holes_curve.Reverse();
                }
            }

            Extrusion extrude = CreatePlanarExtrusion(main_closed_curve, closed_holes_curves.ToArray(), plane, magnitud);
            if (extrude == null)
            {
                return false;
            }

            resulting_brep = extrude.ToBrep();
            if (resulting_brep == null)
            {
                return false;

            }

            if (resulting_brep.SolidOrientation == BrepSolidOrientation.Inward)
            {
                resulting_brep.Flip();
            }

            return resulting_brep.IsValid;
        }

        /// <summary>
        /// Surface mode: each slice's SliceGeometry is just its outer contour curve, while the hole
        /// curves from UpdateResultSlicesGeometry stay in the slice's Curves list. Cancel is
        /// checked once per level, and progress moves one step per level.
        /// </summary>
        private bool CreateSurfaceSlices(Vector3d slice_direction, double thickness, int step_progress, int max_progress,
            double before_progress,
            ref List<SliceLevel> results_slices)
        {
            UpdateResultSlicesGeometry(results_slices, thickness);
            //Goes from outside to the surface
            for (int i = 0; i < results_slices.Count; i++)
            {
                if (CancelPending)
                {
                    return false;
                }
                step_progress++;
                OnProgressChange(step_progress, max_progress, before_progress);
                var current_slice_level = results_slices[i];
                if (current_slice_level.Slices != null)
                {
                    for (int j = 0; j < current_slice_level.Slices.Length; j++)
                    {
                        var current_slice = current_slice_level.Slices[j];
                        current_slice.SliceGeometry = current_slice.Curve;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only when thickness is not zero. Each slice without holes gets an offset of its
        /// contour by thickness as its only hole, built with CurveGrouper.Offset in a plane through
        /// the contour's start whose normal is Parameters.Direction. Slices that already had holes
        /// keep them, and MatchPreviousAndCurrentSlices then runs over all levels. A zero thickness
        /// leaves every slice as it is.
        /// </summary>
        private void UpdateResultSlicesGeometry(List<SliceLevel> slice_holders, double thickness)
        {

            if (Math.Abs(thickness) > TOLERANCE)
            {
                for (int i = 0; i < slice_holders.Count; i++)
                {
                    SliceLevel current_plane = slice_holders[i];
                    for (int j = 0; j < current_plane.Slices.Length; j++)
                    {
                        if (current_plane.Slices[j].Curves != null && current_plane.Slices[j].Curves.Count > 0)
                        {
                            continue;
                        }
                        if (current_plane.Slices[j].Curve == null)
                        {
                            continue;
                        }
                        Curve contour = current_plane.Slices[j].Curve.DuplicateCurve();
                        Curve to_offset_curve = contour.DuplicateCurve();
                        Plane plane = new Plane(contour.PointAtStart, Parameters.Direction);
                        Curve result_curve = CurveGrouper.Offset(to_offset_curve, thickness, plane, 0.01, true, true);
                        if (result_curve == null)
                        {
                            continue;
                        }

                        // An offset that shrinks below 1% of the contour's length is dropped; for
                        // example, a contour 200 long with an offset 1.5 long gives a ratio of
                        // 0.0075.
                        if ((result_curve.GetLength() / to_offset_curve.GetLength()) < 0.01)
                        {
                            continue;
                        }

                        // The minimum distance comes from GetDistancesBetweenCurves at 0.01, with
                        // CurveGrouper.ClosestDistance as a fallback; a distance within TOLERANCE
                        // means the offset touches the contour and is not used.
                        if (!Curve.GetDistancesBetweenCurves(to_offset_curve, result_curve, 0.01, out _,
                                out _, out _, out double min_distance, out _, out _))
                        {
                            if (!CurveGrouper.ClosestDistance(to_offset_curve, result_curve, out min_distance))
                            {
                                continue;
                            }
                        }

                        if (Math.Abs(min_distance) < TOLERANCE)
                        {
                            continue;
                        }
                        // The offset becomes the only hole, so the slice turns into a band between
                        // the contour and the offset.
                        current_plane.Slices[j].Curves = new List<Curve> { result_curve };
                    }
                }
                MatchPreviousAndCurrentSlices(ref slice_holders);

            }

        }

        /// <summary>
        /// Collects the outer contour of every slice on one level, holes excluded; the curves are
        /// the level's own instances, not copies.
        /// </summary>
        private List<Curve> SliceCurves(int index, List<SliceLevel> slice_holders)
        {
            List<Curve> result = new List<Curve>();
            for (int i = 0; i < slice_holders[index].Slices.Length; i++)
            {
                result.Add(slice_holders[index].Slices[i].Curve);
            }
            return result;
        }

        /// <summary>
        /// Moves every level by Parameters.Direction times Parameters.Distance. Direction is not
        /// unitized here, so the move length is Distance times the direction's length.
        /// </summary>
        private void MoveAllSlicesToMatchStartPositionWithEndPosition(List<SliceLevel> slice_holders)
        {
            double distance = Parameters.Distance;
            for (int i = 0; i < slice_holders.Count; i++)
            {
                Transform transform = Transform.Translation(Parameters.Direction * distance);
                TransformSlice(slice_holders[i], transform);
            }
        }

        /// <summary>
        /// Works out the spacing and count of the section planes, then hands the walk to
        /// Transform_Slices. The slicing length is the dot product of Direction with end minus
        /// start, which equals the distance along the direction only when Direction has unit
        /// length. With Divisions set, the step becomes length / Divisions unless that already
        /// equals Distance; otherwise the count is length / Distance, truncated.
        /// </summary>
        private bool Geometry_2_Slices(GeometryBase geometryBase, out List<SliceLevel> outputResults)
        {
            outputResults = new List<SliceLevel>();
            Point3d currentPoint = new Point3d(StartPointSlicing);
            Vector3d pointDistance = EndPointSlicing - StartPointSlicing;
            double lenDistance = Parameters.Direction * pointDistance;
            int division;
            double before_ofsset = 0.0;
            _distance = Parameters.Distance;
            if (Parameters.Divisions > 0)
            {
                // For example, a length of 100 with 4 divisions and Distance 10 gives a step of
                // 25. Surface mode then sets Distance to 25, while solid mode keeps Distance 10
                // and sets before_ofsset to (25 - 10) / 2 = 7.5.
                double tmpStepSize = lenDistance / Parameters.Divisions;
                if (Math.Abs(tmpStepSize - Parameters.Distance) > TOLERANCE)
                {
                    _distance = tmpStepSize;
                    //When slicing a Solid
                    //Slice are created from position one to the other
                    if (Parameters.CreateSolid)
                    {
                        if (Parameters.Distance > 0)
                        {
                            before_ofsset = (_distance - Parameters.Distance) / 2.0;
                        }
                        else
                        {
                            // Writing Parameters.Distance changes the shared Parameters object, so
                            // the new value holds for later geometries in this run and for later
                            // runs; on the next geometry the step then equals Distance and the
                            // else branch below is taken.
                            Parameters.Distance = _distance;
                        }
                    }
                    else
                    {
                        Parameters.Distance = _distance;
                    }
                    division = Parameters.Divisions;
                }
                else
                {
                    // The cast truncates, so a length of 95 with Distance 10 gives 9.
                    division = (int)(lenDistance / Parameters.Distance);
                }
            }
            else
            {
                division = (int)(lenDistance / Parameters.Distance);
            }
            // The first plane lies one step past the start point, so no section is taken at the
            // start itself.
            currentPoint += Parameters.Direction * _distance;
            return Transform_Slices(geometryBase, currentPoint, Parameters.Distance, before_ofsset, lenDistance, division,
                _distance, ref outputResults);
        }

        /// <summary>
        /// Returns false for a geometry with no levels, and otherwise builds the slice geometry in
        /// solid or surface mode; a cancel seen during or right after building also gives false.
        /// </summary>
        private bool IsAllValid_Slices(int currentProgressStep, int max_progress_step, double before_progress,
            ref List<SliceLevel> input_slices_holders)
        {
            if (!input_slices_holders.Any())
            {
                return false;
            }

            if (Parameters.CreateSolid)
            {
                if (!CreateSolidSlices(Parameters.Direction, Parameters.Thickness, Parameters.Distance, currentProgressStep, max_progress_step, before_progress, ref input_slices_holders))
                {
                    return false;
                }

            }
            else
            {
                //Goes from outside to the surface
                currentProgressStep--;
                if (!CreateSurfaceSlices(Parameters.Direction, Parameters.Thickness, currentProgressStep, max_progress_step, before_progress, ref input_slices_holders))
                {
                    return false;
                }
            }

            if (CancelPending)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks the section planes and collects one SliceLevel for each plane that cuts the
        /// geometry. progress is this geometry's baseline, its index over the geometry count times
        /// 100. The loop ends once the covered distance reaches totalDistance, not after a count;
        /// divisions only scales progress. For example, a length of 100 with step and distance both
        /// 25 takes sections at 25, 50 and 75 past the start, giving three levels.
        /// </summary>
        private bool Transform_Slices(GeometryBase geometryBase, Point3d currentPoint, double distance, double offset,
            double totalDistance, int divisions, double distanceBetweenPlanes, ref List<SliceLevel> OutputSlices)
        {
            double progress = (double)InputGeometry.IndexOf(geometryBase) / InputGeometry.Count * 100;
            int i = 0;
            if (CancelPending)
            {
                return false;
            }
            // Solid mode first adds one level behind the first plane: the point moves back by
            // offset, the sections look backward by Distance, and the level is moved back by
            // Distance. The point then moves forward by twice offset, and that amount counts
            // toward the covered distance.
            if (Parameters.CreateSolid)
            {
                currentPoint -= Parameters.Direction * offset;
                SliceLevel current_slice_level;
                if (GetSlices(geometryBase, currentPoint, -Parameters.Distance, out current_slice_level))
                {
                    Transform negative_half_slice_transform = Transform.Translation(-Parameters.Direction * Parameters.Distance);
                    TransformSlice(current_slice_level, negative_half_slice_transform);
                    OutputSlices.Add(current_slice_level);
                }
                else
                {
                    // A plane that misses the geometry adds no level and only writes a message
                    // from the string table to the command line.
                    RhinoApp.WriteLine(StringTable.ReadString(118));
                }
                currentPoint += 2 * Parameters.Direction * offset;
                distance += 2 * offset;
            }

            while (distance < totalDistance)
            {
                if (CancelPending)
                {
                    return false;
                }
                // i counts the planes tried and is handed on as the starting progress step for
                // building the slices.
                i++;
                OnProgressChange(i, divisions, progress);
                SliceLevel current_slice_level;
                if (GetSlices(geometryBase, currentPoint, Parameters.Distance, out current_slice_level))
                {
                    OutputSlices.Add(current_slice_level);
                }

                else
                {
                    RhinoApp.WriteLine(StringTable.ReadString(118));
                }

                currentPoint += Parameters.Direction * distanceBetweenPlanes;
                distance += distanceBetweenPlanes;
            }

            bool success = IsAllValid_Slices(i, divisions, progress, ref OutputSlices);
            return success;
        }

        /// <summary>
        /// Builds one SliceLevel from the base section at currentPoint plus sections at half of
        /// distance and, for a positive distance, at the full distance, both mapped back onto the
        /// base plane. The base section must exist. An extra section's contours are merged only if
        /// there are no more of them than in the base section, and its holes are checked the same
        /// way on their own: a base with 2 contours accepts a half-way section with 2 and drops one
        /// with 3. Contours are combined in Simple mode, holes in Grouped mode, and the union is
        /// regrouped into nested nodes.
        /// </summary>
        private bool GetSlices(GeometryBase geometryBase, Point3d currentPoint, double distance,
            out SliceLevel outputResults)
        {
            outputResults = new SliceLevel();
            List<Curve> closedConvertedCurves = new List<Curve>();
            List<Curve> holesCurves = new List<Curve>();

            // The plane's normal is Parameters.Direction, and here it is both the section plane
            // and the target plane, so the base section is not moved.
            Plane yzVolumenPlane = new Plane(currentPoint, Parameters.Direction);
            //Get Curve Section From a surface
            //Correction based on the slice level
            if (!UpdateClosedAndHolesCurves(geometryBase, yzVolumenPlane, yzVolumenPlane, ref closedConvertedCurves, ref holesCurves))
            {
                return false;
            }
            int iniListSizeClosed = closedConvertedCurves.Count;
            int iniListSizeHoles = holesCurves.Count;
            List<Curve> closedConvertedCurvesUp = new List<Curve>();
            List<Curve> holesCurvesUp = new List<Curve>();

            //Get Curve Section From a surface
            //Correction based on the slice level
            Plane yzVolumenPlaneUp = new Plane(currentPoint + Parameters.Direction * (distance * 0.5), Parameters.Direction);
            bool solvedUp = UpdateClosedAndHolesCurves(geometryBase, yzVolumenPlaneUp, yzVolumenPlane, ref closedConvertedCurvesUp, ref holesCurvesUp);
            // A failed extra section leaves its lists empty, so the count checks pass and nothing
            // is added.
            if (iniListSizeClosed >= closedConvertedCurvesUp.Count)
            {
                closedConvertedCurves.AddRange(closedConvertedCurvesUp);
            }
            if (iniListSizeHoles >= holesCurvesUp.Count)
            {
                holesCurves.AddRange(holesCurvesUp);
            }


            if (distance > 0)
            {
                //Get Curve Section From a surface
                //Correction based on the slice level

                closedConvertedCurvesUp = new List<Curve>();
                holesCurvesUp = new List<Curve>();
                Plane yzVolumenPlaneUpEnd = new Plane(currentPoint + (Parameters.Direction * distance), Parameters.Direction);
                solvedUp = UpdateClosedAndHolesCurves(geometryBase, yzVolumenPlaneUpEnd, yzVolumenPlane, ref closedConvertedCurvesUp, ref holesCurvesUp);
                if (iniListSizeClosed >= closedConvertedCurvesUp.Count)
                {
                    closedConvertedCurves.AddRange(closedConvertedCurvesUp);
                }
                if (iniListSizeHoles >= holesCurvesUp.Count)
                {
                    holesCurves.AddRange(holesCurvesUp);
                }


            }

            if (closedConvertedCurves.Count == 0)
            {
                return false;
            }
            CurveCombiner combiner = new CurveCombiner(closedConvertedCurves);
            combiner.CombineCurves(CurveCombiner.CombineMode.Simple);
            closedConvertedCurves = combiner.ResultCurves;
            if (closedConvertedCurves.Count == 0)
            {
                return false;
            }

            //Now use holes in section
            combiner = new CurveCombiner(holesCurves);
            combiner.CombineCurves(CurveCombiner.CombineMode.Grouped);
            holesCurves = combiner.ResultCurves;
            // Holes go back in with the contours so that GroupCurves rebuilds the nesting from all
            // curves at once.
            closedConvertedCurves.AddRange(holesCurves);
            //Create the Slices
            List<CurveGrouper.CurveNode> outList = CurveGrouper.GroupCurves(closedConvertedCurves.ToList(), false);
            // Each top-level node becomes one Slice, with its direct children as the slice's
            // holes.
            outputResults.Slices = new SliceLevel.Slice[outList.Count];

            for (int i = 0; i < outList.Count; i++)
            {
                SliceLevel.Slice s = new SliceLevel.Slice(outList[i].Curve.DuplicateCurve());
                if (outList[i].Children != null)
                {
                    if (outList[i].Children.Count > 0)
                    {
                        s.Curves = new List<Curve>();
                        foreach (CurveGrouper.CurveNode sliceResult in outList[i].Children)
                        {
                            s.Curves.Add(sliceResult.Curve);
                        }
                    }
                }

                outputResults.Slices[i] = new SliceLevel.Slice(s);

            }
            // Adds this level's top-level regions to the run total.
            OutPutElements += outputResults.Slices.Length;
            return true;
        }

        private bool GetIntersectedRegions(Curve main_curve, SliceLevel slice_level, double offset,
            out List<Curve> result_curves)
        {
            result_curves = new List<Curve>();
            if (main_curve == null || slice_level.Slices == null || slice_level.Slices.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < slice_level.Slices.Length; i++)
            {
                SliceLevel.Slice slice = slice_level.Slices[i];
                List<Curve> curves = slice.Curves;
                if (curves == null || curves.Count == 0)
                {
                    curves = new List<Curve> { slice.Curve.DuplicateCurve() };
                }
                foreach (Curve curve in curves)
                {
                    Curve moved_curve = curve.DuplicateCurve();
                    moved_curve.Transform(Transform.Translation(Parameters.Direction * offset));
                    Curve[] intersection_result = RegionsBooleanIntersection(main_curve, moved_curve);
                    if (intersection_result.Length != 1)
                    {
                        return false;
                    }
                    Curve region = intersection_result[0];
                    if (!region.IsClosed)
                    {
                        region = Curve.JoinCurves(new Curve[] { region, new LineCurve(new Line(region.PointAtEnd, region.PointAtStart)) }, 0.001)[0];
                    }
                    region = CurveGrouper.RemoveSelfIntersections(region.DuplicateCurve());
                    result_curves.Add(region.DuplicateCurve());
                }
            }
            CurveCombiner combiner = new CurveCombiner(result_curves);
            combiner.CombineCurves(CurveCombiner.CombineMode.Union);
            result_curves = combiner.ResultCurves;
            return result_curves.Count > 0;
        }

        /// <summary>
        /// Replaces each slice's contour and holes with moved copies, so curves held elsewhere are
        /// not moved. Null holes are left out of the new list, a null hole list stays null, and a
        /// level without slices is left alone.
        /// </summary>
        private void TransformSlice(SliceLevel slice, Transform transform)
        {
            if (slice.Slices == null)
            {
                return;
            }

            foreach (SliceLevel.Slice sectionCurve in slice.Slices)
            {
                Curve contour = sectionCurve.Curve.DuplicateCurve();
                contour.Transform(transform);
                sectionCurve.Curve = contour;
                if (sectionCurve.Curves == null)
                {
                    continue;
                }

                List<Curve> holes = new List<Curve>();
                foreach (Curve internalCurve in sectionCurve.Curves)
                {
                    if (internalCurve == null)
                    {
                        continue;
                    }
                    Curve region = internalCurve.DuplicateCurve();
                    region.Transform(transform);
                    holes.Add(region);
                }
                sectionCurve.Curves = holes;
            }
        }

        /// <summary>
        /// Closes the curve in place when the gap between its ends is at most 0.01 and reports
        /// whether it ended up closed; a curve that is already closed is left untouched.
        /// </summary>
        private bool MakeClosed(Curve curve_to_close)
        {
            if (!curve_to_close.IsClosed)
            {
                curve_to_close.MakeClosed(0.01);
                if (!curve_to_close.IsClosed)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives back a closed copy. A closed input is duplicated; an open one is closed with a
        /// straight segment from its end back to its start, whatever the gap, but only when
        /// Parameters.CloseOpenCurves is true, and false is returned otherwise. The first joined
        /// curve is taken as the result.
        /// </summary>
        private bool TryClosingCurve(Curve curve_to_process, out Curve resulting_curve)
        {
            resulting_curve = null;
            if (curve_to_process == null)
            {
                return false;
            }

            if (curve_to_process.IsClosed)
            {
                resulting_curve = curve_to_process.DuplicateCurve();
                return true;
            }

            if (Parameters.CloseOpenCurves == false)
            {
                return false;
            }

            LineCurve line = new LineCurve(new Line(curve_to_process.PointAtEnd, curve_to_process.PointAtStart));
            resulting_curve = Curve.JoinCurves(new Curve[] { curve_to_process, line })[0].DuplicateCurve();
            return true;
        }

        private bool AddSectionCurves(GeometryBase geometry_to_slice, Plane geometry_plane, Plane volume_plane,
            ref List<Curve> section_curves)
        {
            Curve[] planar_intersection_regions;
            if (GetGeometryBrepForm(geometry_to_slice, geometry_plane, out planar_intersection_regions) &&
                planar_intersection_regions != null)
            {
                for (int i = 0; i < planar_intersection_regions.Length; i++)
                {
                    Curve current_curve = planar_intersection_regions[i];
                    if (!current_curve.IsClosed)
                    {
                        if (!TryClosingCurve(current_curve, out current_curve))
                        {
                            continue;
                        }
                    }
                    current_curve.Transform(Transform.PlaneToPlane(geometry_plane, volume_plane));
                    section_curves.Add(current_curve);
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts the run only with at least one geometry, non-null Parameters and a Direction
        /// longer than TOLERANCE. With fewer than 2 divisions, Distance must be at least TOLERANCE;
        /// with 2 or more divisions a zero Distance passes, because Geometry_2_Slices then takes
        /// the step from the division count.
        /// </summary>
        private bool ValidateData()
        {
            if (InputGeometry == null || !InputGeometry.Any())
            {
                return false;
            }
            if (Parameters == null)
            {
                return false;
            }

            if (Parameters.Direction.Length < TOLERANCE)
            {
                return false;
            }

            if (Parameters.Divisions < 2)
            {
                if (Parameters.Distance < TOLERANCE)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
