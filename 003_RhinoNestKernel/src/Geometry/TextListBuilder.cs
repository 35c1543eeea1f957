/*
 * Builds a numbered text label for each selected object: a text dot, a text entity or text curves,
 * placed on the object's outline at a chosen height. BuildTexts resolves the object ids into nest
 * objects through a document selection. It fills TextPositions with one Z value per object, then
 * computes a label string and a placement plane for each object. GetTextOrigin finds a point well
 * inside the outline. The per-object geometry in resultGeometry is then handed to
 * RhinoNestList.FitTextOnObjects, which can replace it through its ref argument.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.List;
using RhinoNestKernel.Slice3D;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Geometry
{
    internal class TextListBuilder
    {
        RhinoNestKernel.List.TextPosition textPosition;
        double textSize;
        string prefix;
        bool cancelPending;
        List<string> oneByOneStrings;
        /// <summary>
        /// One Z height per nest object, filled by ComputeTextPositions and read by index in
        /// BuildTexts.
        /// </summary>
        double[] textPositions;
        /// <summary>
        /// One inner list of label geometry per object that produced geometry; rebuilt on every
        /// BuildTexts call.
        /// </summary>
        internal List<List<GeometryBase>> resultGeometry;
        List<Guid> objectIds;
        List<RhinoNestObject> nestObjects;
        RhinoNestKernel.List.ListType listType;
        /// <summary>
        /// Set by RequestCancel and polled once per object in the BuildTexts loop; cleared both at
        /// the start of a build and when a cancel is honoured.
        /// </summary>
        internal bool CancelPending
        {
            get { return cancelPending; }
            private set { cancelPending = value; }
        }
        internal List<string> OneByOneStrings
        {
            get { return oneByOneStrings; }
            set { oneByOneStrings = value; }
        }
        internal double[] TextPositions
        {
            get { return textPositions; }
            private set { textPositions = value; }
        }
        internal RhinoNestKernel.List.ListType ListType
        {
            get { return listType; }
            set { listType = value; }
        }
        internal RhinoNestKernel.List.TextPosition TextPosition
        {
            get { return textPosition; }
            set { textPosition = value; }
        }
        internal double TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }
        internal string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }
        /// <summary>
        /// Write-only; BuildTexts reads the backing field, so ids must be set here or through the
        /// constructor before building.
        /// </summary>
        internal List<Guid> ObjectIds
        {
            set { objectIds = value; }
        }
        internal event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public void RequestCancel()
        {
            CancelPending = true;
        }
        internal TextListBuilder(List<Guid> ids)
        {
            objectIds = ids;
        }
        internal TextListBuilder() { }
        /// <summary>
        /// Set the text for each object in the list. You can set the Prefix and the
        /// type of list created.
        /// </summary>
        /// <param name="mode"></param>
        internal void BuildTexts(bool mode)
        {
            // A cancel requested before this call is discarded, so only a RequestCancel made
            // during the loop stops the build.
            CancelPending = false;
            if (ListType == ListType.None) return;

            #region Get the objects 
            List<Guid> ids = objectIds;

            nestObjects = new List<RhinoNestObject>();
            DocumentObjectSelection oSelection = new DocumentObjectSelection(RhinoDoc.ActiveDoc);
            // Ids are resolved against the active document; the selection decides which of them
            // become nest objects.
            oSelection.AddObjects(ids.Select(id => RhinoDoc.ActiveDoc.Objects.Find(id)));
            nestObjects = oSelection.ObjectsToNest.Objects.Values.ToList();

            resultGeometry = new List<List<GeometryBase>>();
            if (nestObjects == null) return;
            if (nestObjects.Any() == false) return;

            // Must run before the loop, which reads TextPositions[i] for every object.
            ComputeTextPositions(oSelection.ObjectsToNest);
            #endregion

            List<string> list_strings = new List<string>();
            List<Plane> list_located_planes = new List<Plane>();
            List<Curve> list_planar_outlines = new List<Curve>();

            for (int i = 0; i < nestObjects.Count; i++)
            {
                if (CancelPending == true)
                {
                    CancelPending = false;
                    return;
                }

                // Progress is reported before object i is handled, so it runs from 0 up to below
                // 100, e.g. 3 of 4 objects reports 75.
                double progress = ((double)i / (double)nestObjects.Count) * 100.0;
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs
                {
                    Progress = (int)progress
                });

                Curve outline_curve = nestObjects[i].ExternalCurve;
                Curve dup_crv = outline_curve.DuplicateCurve();

                Plane plane;
                // When the outline has no plane, one is fitted through the points at the domain
                // start, the quarter point and the midpoint.
                if (!dup_crv.TryGetPlane(out plane)) plane = new Plane(dup_crv.PointAt(dup_crv.Domain.Min), dup_crv.PointAt((dup_crv.Domain.Min + dup_crv.Domain.Mid) / 2), dup_crv.PointAt(dup_crv.Domain.Mid));
                // The origin moves to a point inside the outline at this object's Z height; the
                // axes are then reset so the text always lies along world X and Y.
                plane.Origin = GetTextOrigin(dup_crv, TextPositions[i]);
                plane.XAxis = Vector3d.XAxis;
                plane.YAxis = Vector3d.YAxis;
                string prefix = Prefix;
                // A non-empty prefix gets a separator from the string table appended before the
                // item number.
                if (!string.IsNullOrEmpty(Prefix)) prefix += StringTable.ReadString(3691);
                // Custom strings are used only when there is exactly one per object; otherwise the
                // 1-based index is used, e.g. prefix "P" gives "P" + separator + "3" for the third
                // object.
                if (OneByOneStrings != null) { if (OneByOneStrings.Count == nestObjects.Count) { prefix += OneByOneStrings[i]; } else { prefix += (i + 1).ToString(CultureInfo.InvariantCulture); } } else { prefix += (i + 1).ToString(CultureInfo.InvariantCulture); }

                list_strings.Add(prefix);
                list_located_planes.Add(plane);
                // The original outline is kept, not the duplicate, and the three parallel lists
                // gain an entry even when geometry creation below fails.
                list_planar_outlines.Add(outline_curve);

                switch (ListType)
                {
                    case ListType.TextDot:
                        resultGeometry.Add(new List<GeometryBase> { new TextDot(prefix, plane.Origin) });
                        break;
                    case ListType.Text:
                        TextEntity textAsText;
                        // On failure, continue skips only the geometry, so resultGeometry can hold
                        // fewer entries than list_strings.
                        if (!GeometryHelpers.CreateTextEntity(prefix, plane, TextSize, out textAsText)) continue;
                        resultGeometry.Add(new List<GeometryBase> { textAsText });
                        break;
                    case ListType.Curve:
                        List<Curve> textAsCurves;
                        if (!GeometryHelpers.CreateTextCurves(prefix, plane, TextSize, out textAsCurves, true)) continue;
                        if (textAsCurves == null) continue;
                        if (textAsCurves.Any()) resultGeometry.Add(new List<GeometryBase>(from item in textAsCurves select (GeometryBase)item));
                        break;
                }
            }

            
            var list_geo = resultGeometry;
            // The fitting step receives all labels, planes and outlines together with mode and may
            // swap in a new geometry list.
            RhinoNestList.FitTextOnObjects(list_strings, list_located_planes, ListType, TextSize, list_planar_outlines, mode, ref list_geo);
            resultGeometry = list_geo;
        }

        /// <summary>
        /// Gets the text origin point.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        static Point3d GetTextOrigin(Curve c, double large_z)
        {
            // Open or non-planar curves yield Point3d.Unset rather than a sampled point.
            if (c.IsClosed == false) return Point3d.Unset;

            if (!c.IsPlanar(0.001)) return Point3d.Unset;

            var tempCurve = c.DuplicateCurve();
            var plane = Plane.WorldXY;
            // A curve not in world XY is mapped onto it so the sampling grid and the containment
            // test work in 2D; the point is mapped back at the end.
            if (!tempCurve.IsInPlane(Plane.WorldXY))
            {
                tempCurve.TryGetPlane(out plane);
                tempCurve.Transform(Transform.PlaneToPlane(plane, Plane.WorldXY));
            }

            var box = tempCurve.GetBoundingBox(false);
            var deltaX = box.Max.X - box.Min.X;
            var deltaY = box.Max.Y - box.Min.Y;
            var distMax = Math.Max(deltaX, deltaY);

            // An 8 by 8 grid starts at the box minimum with a step of one eighth of each extent,
            // so the max edges are never sampled.
            const int iterations = 8;
            var distX = deltaX / iterations;
            var distY = deltaY / iterations;

            double maxDist = 0;
            Point3d point = Point3d.Unset;
            for (var x = 0; x < iterations; x++)
            {
                var tempX = box.Min.X + (distX * x);
                for (var y = 0; y < iterations; y++)
                {
                    var tempY = box.Min.Y + (distY * y);

                    var pointt = new Point3d(tempX, tempY, 0);

                    // Among grid points inside the outline, the one farthest from the curve wins;
                    // squared lengths are compared, which keeps the same order as distances.
                    if (tempCurve.Contains(pointt) == PointContainment.Inside)
                    {
                        double t;

                        if (tempCurve.ClosestPoint(pointt, out t, distMax))
                        {
                            var dist = (tempCurve.PointAt(t) - pointt).SquareLength;

                            if (dist > maxDist)
                            {
                                maxDist = dist;
                                point = pointt;
                            }
                        }
                    }
                }
            }
            // When no grid point falls inside, e.g. for a thin ring, the area centroid is used, or
            // the bounding box centre if area properties cannot be computed.
            if (point == Point3d.Unset)
            {
                var auxPoint = AreaMassProperties.Compute(c);
                var centroid = (auxPoint == null) ? c.GetBoundingBox(false).Center : auxPoint.Centroid;
                // The Z is replaced by the height from TextPositions in both branches, whatever
                // plane the curve lies in.
                centroid.Z = large_z;
                return centroid;
            }

            point.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            point.Z = large_z;
            return point;
        }

        /// <summary>
        /// Generates the <see cref="TextPositions"/> array
        /// of the same length as the number of objects selected
        /// The values range in the Z extent of the objects
        /// </summary>
        /// <param name="objectManager"></param>
        private void ComputeTextPositions(RhinoNestKernel.ObjectManager objectManager)
        {
            TextPositions = new double[nestObjects.Count];
            for (int p = 0; p < nestObjects.Count; p++)
            {
                // Only the first Rhino object mapped to the nest object is measured.
                var ids = objectManager.GetRhinoObjectIds(nestObjects[p].Id);
                var brep = RhinoDoc.ActiveDoc.Objects.Find(ids[0]).DuplicateGeometry();
                // If no geometry is found, the entry keeps its default of 0.
                if (brep == null) continue;

                var box = brep.GetBoundingBox(true);
                // Any TextPosition other than Top, Mid or Bottom also leaves the height at 0.
                switch (TextPosition)
                {
                    case RhinoNestKernel.List.TextPosition.Top:
                        TextPositions[p] = box.Max.Z;
                        break;
                    case RhinoNestKernel.List.TextPosition.Mid:
                        TextPositions[p] = box.Center.Z;
                        break;
                    case RhinoNestKernel.List.TextPosition.Bottom:
                        TextPositions[p] = box.Min.Z;
                        break;
                }
            }
        }
    }
}
