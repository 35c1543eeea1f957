/*
 * Builds a label for a nesting part and positions it on the part. The label is a text dot, a text
 * entity or text outline curves. Labels are built at the world origin, in a frame that maps the
 * part's plane onto WorldXY. Each label is then either moved to the centre of the part's first
 * closed curve or, when fitting is asked for, placed by a one-item nest of its bounding rectangle
 * inside the part, shrinking by 10% after each failure. CreateListInfo is the entry point: it
 * picks the orientation, dispatches on the list type and maps the result back onto the part's
 * plane.
 */
namespace Geometry
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Rhino;
    using Rhino.Geometry;
    using RhinoNestKernel;
    using RhinoNestKernel.Kernel.Items;
    using RhinoNestKernel.Kernel.Nesting;
    using RhinoNestKernel.Kernel.Sheet;
    using RhinoNestKernel.List;
    using RhinoNestKernel.Nesting;
    
    /// <summary>
    /// Holds only static members, and each nest attempt builds its own ObjectManager, sheet and
    /// nester, so calls share no state.
    /// </summary>
    internal class NestingHelper
    {
        /// <summary>
        /// Nests the closed curve inside the part, shrinking it about the world origin by 0.9 after
        /// each failed attempt until height drops below minimumHeight. For example, height 10 and
        /// minimum 5 try heights 10, 9, 8.1, 7.29, 6.561, 5.905 and 5.314, then stop at 4.783.
        /// Returns false for a null, invalid or open curve, or when no attempt succeeds, and in
        /// that case the curve is left shrunk.
        /// </summary>
        public static bool TryFitCurveTransform(RhinoNestObject nestObject, 
                Curve curve, 
                double height,
                double minimumHeight,
                double distance,
                out Transform transform)
        {
            transform = Transform.Unset;
            if (curve == null || !curve.IsValid || !curve.IsClosed)
            {
                return false;
            }

            // A negative spacing is clamped to zero; it is then used for both the item-to-item and
            // the item-to-sheet distance.
            if (distance < 0)
            {
                distance = 0;
            }

            var scale = 1.0;
            while (TryNestCurve(curve, nestObject, distance, out transform) != true)
            {
                curve.Scale(0.9);
                scale *= 0.9;
                height *= 0.9;
                if (height < minimumHeight)
                {
                    break;
                }
            }
            // This check is also reached after the break, where transform comes from the last
            // failed attempt and is Unset or invalid.
            if (transform == Transform.Unset || !transform.IsValid)
            {
                return false;
            }

            // The caller's curve is mutated: it ends up both scaled and moved into its nested
            // position. The transform returned shrinks the full-size label as the curve was shrunk.
            curve.Transform(transform);
            transform = transform * Transform.Scale(Point3d.Origin, scale);
            return true;
        }

        /// <summary>
        /// Without an explicit orientation, the outer curve is tested for planarity with tolerance
        /// 1.0. A found plane is mapped to WorldXY so the label can be built flat; otherwise
        /// identity is used. An explicit orientation is applied as given and never undone, so the
        /// result stays in that frame. Returns null for ListType.None or an unknown type, or when
        /// the builder yields nothing.
        /// </summary>
        internal static ListInfo CreateListInfo(RhinoNestObject nestObject, ListType listType, string text, bool fitToObject, double height, double minimumHeight, double distance, Transform? orientation = null)
        {
            var autoOrient = (orientation == null);
            var plane = Plane.Unset;

            if (autoOrient)
            {
                if (nestObject.ExternalCurve.TryGetPlane(out plane, 1.0))
                {
                    orientation = Transform.PlaneToPlane(plane, Plane.WorldXY);
                }
                else
                {
                    orientation = Transform.Identity;
                }
            }

            var listInfo = default(ListInfo);
            switch (listType)
            {
                case ListType.TextDot:
                    listInfo = CreateTextDotListInfo(nestObject, text, orientation.Value);
                    break;
                case ListType.Text:
                    listInfo = CreateTextListInfo(nestObject, text, fitToObject, height, minimumHeight, distance, orientation.Value);
                    break;
                case ListType.Curve:
                    listInfo = CreateCurveListInfo(nestObject, text, fitToObject, height, minimumHeight, distance, orientation.Value);
                    break;
                case ListType.None:
                default:
                    return null;
            }

            // Only a plane found above is mapped back from WorldXY onto the part; with identity
            // the label is already in world coordinates.
            if (autoOrient)
            {
                if (plane != Plane.Unset && listInfo != null)
                {
                    listInfo.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
                }
            }

            return listInfo;
        }

        /// <summary>
        /// Uses the first closed contained curve, so a part without one throws from First. A
        /// duplicate is oriented, and the centre of its bounding box is returned in the oriented
        /// frame.
        /// </summary>
        private static Point3d GetObjectCenter(RhinoNestObject nestObject, Transform orientation)
        {
            var closedCurve = nestObject.ContainedCurves.Where(curve => curve.IsClosed).First().DuplicateCurve();
            var transformed = closedCurve.Transform(orientation);
            var boundingBox = closedCurve.GetBoundingBox(true);

            return boundingBox.Center;
        }

        /// <summary>
        /// Returns the XY bounding rectangle of all curves on WorldXY at Z 0, ignoring their Z
        /// extents, or null when the rectangle is invalid. For example, boxes (0,0)-(2,1) and
        /// (3,-1)-(4,5) give (0,-1)-(4,5).
        /// </summary>
        private static Curve GetBoundingRectangle(List<Curve> curves)
        {
            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var maxX = double.MinValue;
            var maxY = double.MinValue;

            foreach (var curve in curves)
            {
                var boundingBox = curve.GetBoundingBox(true);

                if (minX > boundingBox.Min.X) minX = boundingBox.Min.X;
                if (minY > boundingBox.Min.Y) minY = boundingBox.Min.Y;

                if (maxX < boundingBox.Max.X) maxX = boundingBox.Max.X;
                if (maxY < boundingBox.Max.Y) maxY = boundingBox.Max.Y;
            }

            var rectangle = new Rectangle3d(Plane.WorldXY, new Point3d(minX, minY, 0), new Point3d(maxX, maxY, 0));
            if (!rectangle.IsValid)
            {
                return null;
            }
            else
            {
                return rectangle.ToNurbsCurve();
            }
        }

        /// <summary>
        /// The fit runs against a new RhinoNestObject built from the part and oriented into the
        /// label's frame, the same frame the centre was taken in. The outline rectangle itself is
        /// shrunk and moved by the fit.
        /// </summary>
        private static Transform ComputeFitTransform(Curve outline, RhinoNestObject nestObject, double height, double minimumHeight, double distance, Point3d center, Transform orientation)
        {
            // This translation to the centre is the result whenever the outline is unusable or
            // fitting fails; otherwise the fitted transform replaces it.
            Transform transform = Transform.Translation(new Vector3d(center));

            if (outline != null && outline.IsValid && outline.IsClosed)
            {
                var fitObject = new RhinoNestObject(nestObject);

                fitObject.TransformGeometry(orientation);

                var success = TryFitCurveTransform(fitObject, outline, height, minimumHeight, distance, out var fitted);
                if (success)
                    transform = fitted;
            }

            return transform;
        }

        /// <summary>
        /// Builds text outline curves at the world origin, then places every valid curve with one
        /// transform. That transform is either the fit of the bounding rectangle of all curves or a
        /// translation putting the text origin at the part centre. Returns null when the curves
        /// can't be made or none survive. The stored plane has its origin at the centre even when
        /// fitting places the text elsewhere, and the stored height stays the requested one.
        /// </summary>
        private static ListInfo CreateCurveListInfo(RhinoNestObject nestObject, string text, bool fitToObject, double height, double minimumHeight, double distance, Transform orientation)
        {
            var center = GetObjectCenter(nestObject, orientation);
            var plane = Plane.WorldXY;
            plane.Origin = center;

            List<Curve> list;
            // The text is built at the origin; the transform below moves it onto the part.
            if (!GeometryHelpers.CreateTextCurves(text, Plane.WorldXY, height, out list, true))
            {
                return null;
            }

            var transform = Transform.Identity;
            if (fitToObject)
            {
                transform = ComputeFitTransform(GetBoundingRectangle(list), nestObject, height, minimumHeight, distance, center, orientation);
            }
            else
            {
                transform = Transform.Translation(new Vector3d(center));
            }

            var placed = new List<Curve>();
            foreach (var t in list)
            {
                if (t != null && t.IsValid)
                {
                    var t2 = t.DuplicateCurve();
                    t2.Transform(transform);

                    placed.Add(t2);
                }
            }
            list = placed;

            if (list.Any())
            {
                return new ListInfo(ListType.Curve, text, plane, new List<GeometryBase>(list), height);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Places the label the same way as CreateCurveListInfo, but the rectangle comes from the
        /// text entity's exploded geometry, and the single TextEntity is transformed. The height
        /// stored in ListInfo is the requested one, even if fitting shrank the entity.
        /// </summary>
        private static ListInfo CreateTextListInfo(RhinoNestObject nestObject, string text, bool fitToObject, double height, double minimumHeight, double distance, Transform orientation)
        {
            var textEntity = new TextEntity();
            textEntity.Text = text;
            textEntity.TextHeight = height;
            textEntity.Plane = Plane.WorldXY;

            var font = new System.Drawing.Font(StringTable.ReadString(3698), (float)height, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Millimeter);

            var center = GetObjectCenter(nestObject, orientation);

            var plane = Plane.WorldXY;
            plane.Origin = center;

            var transform = Transform.Identity;
            if (fitToObject)
            {
                transform = ComputeFitTransform(GetBoundingRectangle(textEntity.Explode().ToList()), nestObject, height, minimumHeight, distance, center, orientation);
            }
            else
            {
                transform = Transform.Translation(new Vector3d(center));
            }

            textEntity.Transform(transform);

            if (textEntity != null && textEntity.IsValid)
            {
                return new ListInfo(ListType.Text, text, plane, textEntity, height);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Text dots get no fitting: only the text and the oriented centre are stored.
        /// </summary>
        private static ListInfo CreateTextDotListInfo(RhinoNestObject nestObject, string text, Transform orientation)
        {
            var mittelpunkt = GetObjectCenter(nestObject, orientation);
            return new ListInfo(ListType.TextDot, text, mittelpunkt);
        }

        /// <summary>
        /// Runs a one-item nest: the curve becomes a single item with free orientation and one
        /// copy, and the part's contained curves form the sheet.
        /// </summary>
        private static bool TryNestCurve(Curve curve, RhinoNestObject nestObject, double distance, out Transform transform)
        {
            transform = Transform.Unset;

            var objectManager = new ObjectManager();
            var item = new RhinoNestObject(curve)
            {
                Parameters = new RhinoNestObjectParameters
                {
                    Orientation = RhinoNestKernel.Nesting.ObjectOrientation.Free,
                    RemainingCopies = 1,
                    Copies = 1
                }
            };

            var index = objectManager.Add(item);

            // initialize sheet

            var curves = nestObject.ContainedCurves.ToList();

            // The first contained curve is taken as the sheet boundary without checks, so an empty
            // list throws. Later curves are kept only if valid and closed, and they become the
            // sheet's FixedSheetObj.
            var sheet = new RhinoNestSheet(curves[0], UnitSystem.None, false);
            if (curves.Count > 1)
            {
                var list = new List<Curve>();
                for (int i = 1; i < curves.Count; i++)
                {
                    var t = curves[i];
                    if (t != null && t.IsValid && t.IsClosed)
                    {
                        list.Add(t);
                    }
                }
                sheet.FixedSheetObj = list;
            }

            // initialize nester

            var nestingParameters = new RhinoNestNestingParameters
            {
                Criterion = GlobalNestingCriterion.MinX,
                DistanceItemToItem = distance,
                DistanceItemToSheet = distance,
                TimeOut = 0,
                LimitVariants = 1,
            };
            // The parameters ask for the MinX criterion with a single variant, and they use the
            // same spacing between items and to the sheet.
            var nesting = new RhinoNestNestingFull();

            var result = nesting.NestCollectingResults(objectManager, new List<RhinoNestSheet> { sheet }, nestingParameters);

            // Success needs exactly one result holding exactly one non-null panel entry; anything
            // else returns false with transform still Unset.
            if (result.Count() != 1 || result[0] == null || result[0].Panel.Count() != 1 || result[0].Panel[0] == null)
            {
                return false;
            }

            ResultKernel resultKernel = result[0].Panel[0];
            if (resultKernel != null)
            {
                transform = resultKernel.ToTransform();
            }
            
            // An Unset transform means no kernel result was read; otherwise success depends only
            // on whether the transform is valid.
            if (transform != Transform.Unset)
            {
                return transform.IsValid;
            }
            else 
            {
                return false; 
            }

        }
    }
}
