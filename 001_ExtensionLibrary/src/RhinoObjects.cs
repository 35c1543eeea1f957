using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.Collections;
using Rhino.Geometry.Intersect;
using Rhino.Geometry.Morphs;

namespace Extension_Library
{
    public static partial class RhinoObjects
    {
        /// <summary>
        /// A byte counter wraps from 255 back to 0, so the seeds, and with them the colour
        /// sequence, repeat every 256 calls.
        /// </summary>
        static byte _rndPointer;

        #region "PUBLIC METHODS"

        /// <summary>
        /// Adds a mesh to the active doc using only the specified faces.
        /// The new mesh is welded.
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="faces"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Guid AddFacesToDoc(this Mesh mesh, IEnumerable<int> faces, Color color)
        {
            Mesh selectedFaces = new Mesh();
            // Face indices must be valid for the source mesh. An empty sequence adds an empty
            // mesh.
            foreach (int iF in faces)
            {
                // Every face gets its own fresh vertices, so no vertex is shared between faces. n
                // triangles add 3n vertices and n quads add 4n.
                int a = selectedFaces.Vertices.Add(mesh.Vertices[mesh.Faces[iF].A]);
                int b = selectedFaces.Vertices.Add(mesh.Vertices[mesh.Faces[iF].B]);
                int c = selectedFaces.Vertices.Add(mesh.Vertices[mesh.Faces[iF].C]);
                // Face indices keep their A, B, C(, D) order, so face orientation matches the
                // source mesh.
                if (!mesh.Faces[iF].IsQuad)
                {
                    selectedFaces.Faces.AddFace(a, b, c);
                    continue;
                }
                //Else it's quad
                int d = selectedFaces.Vertices.Add(mesh.Vertices[mesh.Faces[iF].D]);
                selectedFaces.Faces.AddFace(a, b, c, d);
            }
            return selectedFaces.AddToDoc(color);
        }

        /// <summary>
        /// Geometry will be added to the document's active layer, properties of the object will be preserved
        /// </summary>
        /// <returns></returns>
        public static Guid AddToDoc(this GeometryBase obj)
        {
            // Null geometry returns Guid.Empty before the active document is touched.
            return obj == null ? Guid.Empty : AddToDoc(obj, RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color);
        }

        /// <summary>
        /// Geometry will be added to the document with the specified color, the rest of the properties of the object will be preserved
        /// </summary>
        /// <returns></returns>
        public static Guid AddToDoc(this GeometryBase obj, Color color)
        {
            if (obj == null) return Guid.Empty;
            // The colour comes from the object itself, so later layer colour changes do not
            // repaint it.
            ObjectAttributes att = new ObjectAttributes() { ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = color };

            return RhinoDoc.ActiveDoc.Objects.Add(obj, att);
        }

        /// <summary>
        /// Adds an enumerable of objects to a document
        /// </summary>
        /// <param name="objs"></param>
        /// <param name="color"></param>
        public static List<Guid> AddToDoc(this IEnumerable<GeometryBase> objs, Color color)
        {
            // Null or empty input returns an empty list without touching the document.
            return objs == null || !objs.Any()
                ? new List<Guid>()
                : objs.Select(curve => AddToDoc(curve, color)).ToList();
        }

        public static List<Guid> AddToDoc(this IEnumerable<GeometryBase> objs)
        {
            // Unlike the colour overload, null input returns null rather than an empty list.
            return objs?.Select(curve => AddToDoc(curve)).ToList();
        }

        /// <summary>
        /// Adds a point to the specified document with the specified color
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="color"></param>
        public static Guid AddToDoc(this Point3d pt, Color color)
        {
            // Unset points are not added and return Guid.Empty.
            if(pt == Point3d.Unset) return Guid.Empty;
            ObjectAttributes att = new ObjectAttributes() { ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = color };

            return RhinoDoc.ActiveDoc.Objects.AddPoint(pt, att);
        }
        public static List<Guid> AddToDoc(this IEnumerable<Point3d> pts, Color color)
        {
            return pts.Select(pt => AddToDoc(pt, color)).ToList();
        }
        public static List<Guid> AddToDoc(this IEnumerable<Point3d> pts)
        {
            return pts.Select(pt => AddToDoc(pt)).ToList();
        }
        /// <summary>
        /// The current layer's colour is copied onto the point, so it stays fixed if the layer
        /// colour later changes.
        /// </summary>
        public static Guid AddToDoc(this Point3d pt)
        {
            return pt.AddToDoc(RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color);
        }

        /// <summary>
        /// This adds a text dot rather than a point object.
        /// </summary>
        public static Guid AddToDoc(this Point3d pt, string text)
        {
            return RhinoDoc.ActiveDoc.Objects.AddTextDot(text, pt);
        }

        /// <summary>
        /// Adds a plane to the doc as a set of lines that start at the plane origin
        /// and reach to the length of the line size in the positive X, Y and Z axes
        /// with colors Red, Green and Blue
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="lineSize"></param>
        /// <returns></returns>
        public static List<Guid> AddToDoc(this Plane plane, double lineSize)
        {
            // Each axis line spans axis * lineSize from the origin, so with unit axes each line is
            // lineSize long. The three ids are grouped so the plane is selected as one.
            var guids = new List<Guid>()
                        {
                            new Line(plane.Origin, plane.XAxis*lineSize).ToNurbsCurve().AddToDoc(Color.Red),
                            new Line(plane.Origin, plane.YAxis*lineSize).ToNurbsCurve().AddToDoc(Color.Green),
                            new Line(plane.Origin, plane.ZAxis*lineSize).ToNurbsCurve().AddToDoc(Color.Blue)
                        };
            //Add the objects to a group
            RhinoDoc.ActiveDoc.Groups.Add(guids);
            return guids;
        }
        public static List<Guid> AddToDoc(this Plane plane)
        {
            // The default axis length is 1 model unit.
            return plane.AddToDoc(1);
        }

        public static Guid AddToDocWithRandomColor(this GeometryBase obj, out Color color)
        {
            //Otherwise rendered brep gets random colors unstable for the same given unique guid
            _rndPointer++;
            // Seeding with the running counter makes the colours repeat between sessions. The nth
            // call in a session always gets the same colour, where an unseeded Random would pick
            // different colours on every run.
            Random rnd = new Random(_rndPointer);
            // Next(255) gives 0 to 254 per channel. The alpha argument is 0.
            color = Color.FromArgb(0, rnd.Next(255), rnd.Next(255), rnd.Next(255));
            return obj.AddToDoc(color);
        }
        public static Guid AddToDocWithRandomColor(this GeometryBase obj)
        {
            Color c;
            return obj.AddToDocWithRandomColor(out c);
        }

        /// <summary>
        /// Scales and positions this curves base at 0,0
        /// </summary>
        /// <returns>True if operation was successful, false otherwise</returns>
        public static bool CenterAndUnitize(this Curve crv)
        {
            if (crv == null) return false;
            //Get the bounding box of the object, including its width
            var box = crv.GetBoundingBox(true);
            //Get Bounding boxes center
            Point3d center = box.Center;
            //Use the Y from the min value
            center.Y = box.Min.Y;

            //Get the width and height
            double width = box.Max.X - box.Min.X;
            double height = box.Max.Y - box.Min.Y;
            //Can not use curve if it has no width or height
            if (Math.Abs(width) < double.Epsilon ||
               Math.Abs(height) < double.Epsilon)
                return false;

            // Scaling happens about the base point before the translation, so the base point
            // itself stays fixed while scaling and then lands exactly on the origin.
            Plane basePlane = Plane.WorldXY;
            basePlane.Origin = center;
            //Unitize around the base point
            crv.Transform(Rhino.Geometry.Transform.Scale(basePlane, 1 / width, 1 / height, 1));
            //Move it to 0,0
            crv.Translate(new Vector3d(-center));
            //If it's not counterclockwise
            if (crv.ClosedCurveOrientation(Plane.WorldXY) != CurveOrientation.CounterClockwise)
                //Then reverse it
                crv.Reverse();

            return true;
        }
        /// <summary>
        /// Gets the orientation of the brep
        /// </summary>
        /// <param name="brep"></param>
        /// <returns>The orientation of the brep. 'Inward' if its normals are pointing indors,
        /// 'Outward'if normals are pointing outwards, 'Unknown' if orientation is unclear and
        /// 'None' if the brep is null</returns>
        public static BrepSolidOrientation CheckOrientation(this Brep brep)
        {
            if (brep == null) return BrepSolidOrientation.None;

            //Get a long enough line to be sure it will intersect the geometry since it might be long
            BoundingBox box = brep.GetBoundingBox(true);

            //Make sure vector is long enough so it reaches the other side of the input by creating a line 2 times
            //length of the boundingBox's diagonal size
            double s = (box.Max - box.Min).Length;

            //Find if point intersects with the volume of the brep or not
            Point3d closestPoint;
            ComponentIndex cIndex;
            double s1, s2;
            Vector3d normal;
            // Any failure of the closest-point search or the intersection reports Unknown rather
            // than guessing.
            if (!brep.ClosestPoint(box.Center, out closestPoint, out cIndex, out s1, out s2, s, out normal))
                return BrepSolidOrientation.Unknown;

            Curve[] crvs;
            Point3d[] p;

            // The ray starts on the brep at the closest point and runs along its normal for twice
            // the box diagonal, so it reaches past the far side. The orientation is read from the
            // parity of the hit count.
            if (!Intersection.CurveBrep(new Line(closestPoint, normal * s * 2).ToNurbsCurve(), brep, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                   out crvs, out p))
                return BrepSolidOrientation.Unknown;
            //If points are odd, then orientation should be outwards
            return p.Length % 2 == 0
                ? BrepSolidOrientation.Inward
                : BrepSolidOrientation.Outward;
        }


        /// <summary>
        /// Adds a point to the curve to make it into a closed curve, does nothing if curve is already closed
        /// </summary>
        /// <param name="crv"></param>
        /// <param name="comfort"></param>
        /// <returns></returns>
        public static Curve CloseCurve(this Curve crv, double comfort)
        {
            if (crv == null) return null;
            // Closed input is returned as the same instance, not a copy.
            if (crv.IsClosed) return crv;
            //Create a new middle point
            Point3d[] pts = new Point3d[3] { crv.PointAtStart, (crv.PointAtStart + crv.PointAtEnd) / 2, crv.PointAtEnd };
            //Move midpoint in a Y direction
            pts[1].Transform(Rhino.Geometry.Transform.Translation(Vector3d.YAxis * -comfort));

            // Three points at degree 3 give a single smooth bridge through the shifted midpoint.
            Curve newCurve = Curve.CreateInterpolatedCurve(pts, 3);
            Curve[] jCrvaTemp = Curve.JoinCurves(new[] { crv, newCurve });
            // If the join does not yield exactly one curve, the original open curve is returned
            // unchanged.
            return jCrvaTemp?.Length != 1 ? crv : jCrvaTemp[0];

        }

        /// <summary>
        /// Returns a control point curve that changes its offset amount from initialDistance to finalDistance
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="initialDistance">Initial distance at the start of the curve, measured in Y axis</param>
        /// <param name="finalDistance">Final distance at the end of the curve</param>
        /// <param name="rotationVector">The normal vector direction to offset, this vector will be perpendicular to the offset</param>
        /// <returns></returns>
        public static Curve CustomOffset(this Curve curve, double initialDistance, double finalDistance, Vector3d rotationVector)
        {
            if (curve == null) return null;
            //Small amount of the domain percentage that will be used to measure normals and curvature
            double domainSample = (curve.Domain.Max - curve.Domain.Min) * 0.0001;
            double curveLength = curve.GetLength();
            //List of outlinePoints
            List<Point3d> outlinePoints = new List<Point3d>();
            //The kinks of the curve are pre-calculated parameteres
            List<double> tArray = curve.GetOffsetParameters(0.2d, initialDistance > 0);
            //The points at the kink locations
            List<Point3d> kinkPointArray = tArray.Select(curve.PointAt).ToList();

            for (int i0 = 0; i0 < kinkPointArray.Count; i0++)
            {
                //Get the tangent
                Vector3d normal = curve.GetTangent(tArray[i0], domainSample);
                //Rotate it in the rotation vector 90 degrees
                normal.Rotate(Math.PI / 2, rotationVector);

                //Find a percentage of the curves length and create a line with a byArc of final distances
                //over its entire length
                double percentage = curve.GetLength(new Interval(curve.Domain.Min, tArray[i0])) / curveLength;
                // The offset is interpolated linearly along arc length. For example, with initial
                // 2, final 4 and a point at 25% of the length, the distance is 0.75*2 + 0.25*4 =
                // 2.5.
                double distance = (1 - percentage) * initialDistance + percentage * finalDistance;

                Line line = new Line(kinkPointArray[i0], normal, distance);

                double t;
                // An offset point is kept only when no part of the curve lies within |distance| -
                // 0.001 of it. Points that would land closer to another part of the curve are
                // dropped.
                if (!curve.ClosestPoint(line.To, out t, Math.Abs(distance) - 0.001))
                    outlinePoints.Add(line.To);
            }
            // This builds a degree 3 control-point curve through the kept points, so the result
            // only approximates the offset points.
            return Curve.CreateControlPointCurve(outlinePoints, 3);
        }

        /// <summary>
        /// Duplicates an enumerable of objects that inherit
        /// from GeometryBase using LINQ queries and protecting
        /// from null values and null replies
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input"></param>
        /// <returns></returns>
        public static IEnumerable<T> Duplicate<T>(this IEnumerable<T> input) where T : GeometryBase
        {
            return input?
                .Where(geo => geo != null)
                .Select(geo => geo.Duplicate())
                .Cast<T>();
        }


        public static ArchivableDictionary Duplicate(this ArchivableDictionary dic)
        {
            // The copy keeps the same parent user data, version and name as the source before its
            // contents are added.
            ArchivableDictionary newDic = new ArchivableDictionary(dic.ParentUserData)
            {
                Version = dic.Version,
                Name = dic.Name
            };
            newDic.AddContentsFrom(dic);
            return newDic;
        }

        /// <summary>
        /// Flips enumerable of geometryBase if its a brep or mesh,
        /// Flip operations do not alter bounding box, they simply make surface normals face the opposite direction
        /// There is a chance success report comes false even when operation is successful
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool Flip(this IEnumerable<GeometryBase> input)
        {
            if (input == null) return false;
            bool sucess = true;
            foreach (GeometryBase item in input)
            {
                // Meshes and breps are flipped in place. Any other item, including null, makes the
                // result false, but the remaining items are still flipped.
                if (item is Mesh)
                    ((Mesh)item).Flip(true, true, true);
                else if (item is Brep)
                    ((Brep)item).Flip();
                else sucess = false;
            }
            return sucess;
        }

        /// <summary>
        /// Morphs objects in geometry input based on the target curved specified
        /// A line across the width of the geometry's bounding box is used as a base curve
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="targetCurve"></param>
        /// <param name="quick">Quick, vertex only preview</param>
        /// <returns></returns>
        public static bool FlowByCurve(this IEnumerable<GeometryBase> geometry, Rhino.Geometry.Curve targetCurve, bool quick = true)
        {
            //Check sanity of operation
            if (geometry == null || targetCurve == null) return false;

            BoundingBox box = RhinoObjects.GetBoundingBox(geometry);
            //Find a width line to create BaseCurve from
            Point3d right = new Point3d(box.Max);
            Point3d left = new Point3d(box.Min);
            right.Y = box.Center.Y;
            left.Y = box.Center.Y;
            right.Z = box.Min.Z;
            left.Z = box.Min.Z;

            NurbsCurve baseCurve = new Line(right, left).ToNurbsCurve();
            // Geometry with no X extent, or only null items (empty box), gives a zero-length base
            // curve and the flow is refused.
            if (baseCurve.GetLength() < double.Epsilon) return false;

            return geometry.FlowByCurve(baseCurve, targetCurve, quick);
        }

            /// <summary>
        /// Morphs objects in geometry input based on the target curved specified
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="baseCurve">The base curve to morph from</param>
        /// <param name="targetCurve"></param>
        /// <param name="quick">Quick, vertex only preview</param>
        /// <returns></returns>
        public static bool FlowByCurve(this IEnumerable<GeometryBase> geometry, Rhino.Geometry.Curve baseCurve, Rhino.Geometry.Curve targetCurve, bool quick = true)
        {
            //Check sanity of operation
            if (geometry == null) return false;

            bool result = true;
            // Each item is morphed in place. A failed item sets the result false but the loop
            // continues with the rest.
            using (FlowSpaceMorph flowMorph = new FlowSpaceMorph(baseCurve, targetCurve, false))
            {
                flowMorph.PreserveStructure = false;
                flowMorph.QuickPreview = quick;

                foreach (GeometryBase item in geometry)
                {
                    // Null items are skipped without affecting the result.
                    if (item == null) continue;
                    //Transform all objects and check their result status
                    if (!flowMorph.Morph(item))
                        result = false;

                    //Breps are unstable, these actions will make them remain closed lined (instead of half succesful half failures)
                    if (quick) continue;
                    (item as Brep)?.JoinNakedEdges(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the combined bounding box of all the input objects
        /// </summary>
        /// <param name="inputObjects"></param>
        /// <param name="accurate"></param>
        /// <returns></returns>
        public static BoundingBox GetBoundingBox(this IEnumerable<RhinoObject> inputObjects, bool accurate = false)
        {
            return inputObjects.Select(obj => obj.Geometry).GetBoundingBox(accurate);
        }

        /// <summary>
        /// Gets a boundingbox that fits all breps inside an enumerable of enumerables of breps
        /// </summary>
        /// <param name="inputObjects"></param>
        /// <param name="accurate">Uses the mesh bounding box</param>
        /// <returns></returns>
        public static BoundingBox GetBoundingBox(this IEnumerable<IEnumerable<GeometryBase>> inputObjects, bool accurate = false)
        {
            var box = BoundingBox.Empty;
            foreach (IEnumerable<GeometryBase> enurbase in inputObjects)
            {
                // Union with an empty box keeps the other box, so empty groups do not shrink or
                // move the result.
                box.Union(enurbase.GetBoundingBox(accurate));
            }
            return box;
        }

        /// <summary>
        /// Gets the combined bounding box of all the input geometry
        /// </summary>
        /// <param name="inputObjects"></param>
        /// <param name="accurate">If true meshes will be used to get a more accurate bbox</param>
        /// <returns></returns>
        public static BoundingBox GetBoundingBox(this IEnumerable<GeometryBase> inputObjects,
            bool accurate = false)
        {
            var box = BoundingBox.Empty;
            if (inputObjects == null) return box;
            // Null items are ignored. If none remain, the result is BoundingBox.Empty.
            box = inputObjects.Where(geometryBase => geometryBase != null)
                .Aggregate(box, (current, geometryBase) => 
                BoundingBox.Union(current, geometryBase
                    .GetBoundingBox(accurate)));

            return box;
        }

        /// <summary>
        /// Returns the display material of the first object in the collection, or returns a new display material
        /// if the collection is empty
        /// </summary>
        /// <param name="objs"></param>
        /// <returns></returns>
        public static DisplayMaterial GetFirstDisplayMaterial(this ICollection<RhinoObject> objs)
        {
            // The material of the first object only is used. Null or empty input gives a default
            // material.
            return objs == null || !objs.Any()
                ? new DisplayMaterial()
                : new DisplayMaterial(objs.First().GetMaterial(true));
        }

        /// <summary>
        /// Gets an array of segments where is alternating curvature changes are seen, along with the highest curvature parameter of that change
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="minCurvature">Minimum curvature where extremes will not be calculated for</param>
        /// <returns>A dictionary with Keys being the curve's parameter and values being the curvature at that parameter</returns>
        public static Dictionary<double, double> GetHighCurvatureParams(this Curve curve, double minCurvature = 0.0)
        {
            // Sampling every 0.001 length units, ends included, means long curves produce many
            // samples.
            double[] tArray = curve.DivideByLength(0.001, true);
            //The inverting direction index
            int iLastDir = 0;
            //Set vectors initial tangent
            Vector3d tangentStart = curve.TangentAtStart;
            //Small amount of the domain percentage that will be used to measure normals and curvature
            double domainSample = (curve.Domain.Max - curve.Domain.Min) * 0.01;
            //Parameters and their peak curvatures
            var outlines = new Dictionary<double, double>();
            //Initial peak with zero parameter and curvature
            KeyValuePair<double, double> peak = new KeyValuePair<double, double>(0, 0);
            foreach (double t in tArray)
            {
                int iCurDir = 0;
                Vector3d curvatureVec = curve.CurvatureAt(t);
                double curvature = curvatureVec.Length;
                Vector3d normal = curve.GetTangent(t, domainSample);

                // Direction is the signed turn from the previous tangent in the world YZ plane.
                // Below PI gives -1, above PI gives +1, and exactly PI (after rounding) gives 0.
                double angle = Math.Round(Vector3d.VectorAngle(tangentStart, normal, Plane.WorldYZ), 3) % 6.283;
                if (angle < Math.PI)
                    iCurDir = -1;
                else if (angle > Math.PI)
                    iCurDir = 1;

                //If its the highest curvature so far
                if (curvature > peak.Value)
                    peak = new KeyValuePair<double, double>(t, curvature);
                // A change of turn direction closes the current run. Its peak is recorded only if
                // it exceeds minCurvature, then the peak is reset to (0, 0). Because iLastDir
                // starts at 0, the first non-zero direction also closes a run.
                if (iLastDir != iCurDir)
                {
                    //If the peak curvature is above the minimum
                    if (peak.Value > minCurvature)
                        outlines.Add(peak.Key, peak.Value);
                    //Reset peak curvature
                    peak = new KeyValuePair<double, double>();
                }
                //Update
                iLastDir = iCurDir;
                // The next sample's turn is measured against this sample's tangent, not the curve
                // start.
                tangentStart = normal;
            }
            //Make sure last peak curvature param is considered
            if (peak.Value > minCurvature && !(outlines.ContainsKey(peak.Key)))
                outlines.Add(peak.Key, peak.Value);

            return outlines;
        }

        public static Curve[] GetOutLines(this Brep brep)
        {
            // The default outline uses 20 slices.
            return brep.GetOutLines(20);
        }

        /// <summary>
        /// Gets the outline points of the input brep
        /// The arbitrary horizontal cross section method is used with the amount of iterations
        /// to get the outline
        /// </summary>
        /// <param name="brep"></param>
        /// <param name="iterations"></param>
        /// <returns></returns>
        public static Curve[] GetOutLines(this Brep brep, int iterations)
        {
            //Bounding box of the face
            BoundingBox box = brep.GetBoundingBox(true);
            //List that will hold all the curves that outline the face in the end
            List<Curve> crvs = new List<Curve>();

            //Divide the combined brep bbxo into a few iterations Z, and for every Z facing XY plane intersect defining our outline
            for (double i = box.Min.Z; i < box.Max.Z; i += (box.Max.Z - box.Min.Z) / iterations)
            {
                //XY plane
                Plane plane = new Plane(new Point3d(box.Center.X, box.Center.Y, i), Vector3d.XAxis, Vector3d.YAxis);
                Curve[] curves;
                Point3d[] points;

                //Check intersection of brep and the plane
                if (!(Intersection.BrepPlane(brep, plane, 0.001, out curves, out points))) continue;
                if (curves == null || !curves.Any()) continue;
                curves = Curve.JoinCurves(curves);
                foreach (Curve crv in curves)
                {
                    // Each section is flattened to world XY so all outlines lie in one plane
                    // before the union.
                    crv.Transform(Rhino.Geometry.Transform.PlanarProjection(Plane.WorldXY));
                    crvs.Add(crv.ToNurbsCurve());
                }
            }

            CurveIntersectionsSorter curveIntersections = new CurveIntersectionsSorter(crvs.ToList());
            curveIntersections.SortAndJoinCurves();
            // A single section is returned directly. Otherwise the sections are merged by boolean
            // union, which can return null.
            return crvs.Count != 1 ? Curve.CreateBooleanUnion(crvs) : new[] { crvs[0] };
        }

        /// <summary>
        /// Returns the tangent of this curve at a given parameter and smooths extremes
        /// by setting its parameter a Percentage (1%) of the domain away from its extreme
        /// </summary>
        /// <param name="c"></param>
        /// <param name="t">The parameter</param>
        /// 
        /// <returns>Tangent vector</returns>
        public static Vector3d GetTangent(this Curve c, double t)
        {
            double domainPercentage = (c.Domain.Max - c.Domain.Min) * 0.0001;
            // Exact domain ends are moved inward by 0.01% of the domain, so the central difference
            // below can be used there too.
            if (t == c.Domain.Min)
                t += domainPercentage;
            else if (t == c.Domain.Max)
                t -= domainPercentage;
            return c.GetTangent(t, domainPercentage);
        }

        /// <summary>
        /// Gets the tangent of a curve at the specified normal. The parameter is not inside the domain of the curve,
        /// the parameter to the left and right of that parameter will be used.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="t"></param>
        /// <param name="domainPercentage"></param>
        /// <returns></returns>
        public static Vector3d GetTangent(this Curve c, double t, double domainPercentage)
        {
            Vector3d normal; 
            // Strictly inside the domain, the tangent is the unitized chord between t - d and t +
            // d. At or outside the ends, the curve's own tangent is used.
            if (t > c.Domain.Min && t < c.Domain.Max)
            {
                Point3d leftPoint = c.PointAt(t - domainPercentage);
                Point3d rightPoint = c.PointAt(t + domainPercentage);
                normal = rightPoint - leftPoint;
            }
            else
            {
                normal = c.TangentAt(t);
            }
            // The result is a unit vector. A zero-length chord stays zero after Unitize.
            normal.Unitize();
            return normal;
        }

        /// <summary>
        /// Joins segments of a given curve, returns the original curve in case of an error
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Curve JoinSegments(this Curve input)
        {
            // Null input returns null and closed input is returned as-is.
            if (input == null) return null;
            if (input.IsClosed) return input;
            //Duplicate the segments
            Curve[] newSegments = input.DuplicateSegments();
            //If curve returns one segment, it's not composed of segments and will crash if the join operation is performed
            if (newSegments != null && newSegments.Length < 2) return input;
            Curve[] results = Curve.JoinCurves(newSegments);

            //If unable to join segments, return the original curve
            return results?.Length != 1 ? input : results[0];
        }

        /// <summary>
        /// Replaces geometry in the active doc
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="oldIds"></param>
        public static void ReplaceGeometryInActiveDoc(this IEnumerable<GeometryBase> geometry, IEnumerable<Guid> oldIds)
        {
            // ReSharper disable PossibleMultipleEnumeration
            if (geometry == null || oldIds == null) return;
            // The inputs are materialised once, so lazy sequences are not enumerated twice and
            // both can be indexed.
            var ids = oldIds as Guid[] ?? oldIds.ToArray();
            var geoArray = geometry as GeometryBase[] ?? geometry.ToArray();
            // Geometry and ids are matched by position, so the counts must agree or nothing is
            // replaced.
            if (ids.Count() != geoArray.Count())
                throw new Exception("Non matching object count");
            for (int i = 0; i < geoArray.Count(); i++)
            {
                Guid id = ids[i];
                GeometryBase geo = geoArray[i];
                // Only brep, surface, curve and mesh geometry are replaced. Other object types are
                // passed over without notice.
                switch (geo.ObjectType)
                {
                    case ObjectType.Brep:
                        RhinoDoc.ActiveDoc.Objects.Replace(new ObjRef(id), geo as Brep);
                        break;
                    case ObjectType.Surface:
                        RhinoDoc.ActiveDoc.Objects.Replace(new ObjRef(id), geo as Surface);
                        break;
                    case ObjectType.Curve:
                        RhinoDoc.ActiveDoc.Objects.Replace(new ObjRef(id), geo as Curve);
                        break;
                    case ObjectType.Mesh:
                        RhinoDoc.ActiveDoc.Objects.Replace(new ObjRef(id), geo as Mesh);
                        break;
                }
            }
            // ReSharper restore PossibleMultipleEnumeration
        }

        public static void ReplaceGeometryInActiveDoc(this IEnumerable<GeometryBase> geometry, IEnumerable<RhinoObject> oldObjects)
        {
            // RhinoObjects are reduced to their ids and matched by position.
            ReplaceGeometryInActiveDoc(geometry, oldObjects.Select(rhinoObject => rhinoObject.Id));
        }
        public static void ReplaceGeometryInActiveDoc(this GeometryBase geo, Guid id)
        {
            ReplaceGeometryInActiveDoc(new[] { geo }, new[] { id });
        }
        public static void ReplaceGeometryInActiveDoc(this GeometryBase geo, RhinoObject rhObj)
        {
            ReplaceGeometryInActiveDoc(new[] { geo }, new[] { rhObj.Id });
        }

        /// <summary>
        /// Sets the contents of ths ArchivableDictionary to this objects usedr dictioanry
        /// (In the Geometry class of the RhObj, so that it's stored this way in memory until the
        /// documnet is rebuiilt
        /// </summary>
        /// <param name="rhObj"></param>
        /// <param name="dictionary"></param>
        public static void SetUserDictionary(this RhinoObject rhObj, ArchivableDictionary dictionary)
        {
            // Each value is routed to the typed Set overload that matches its runtime type. The
            // first matching branch wins, so order matters where types overlap. Values of types
            // not listed are not copied.
            foreach (KeyValuePair<string, object> kVP in dictionary)
            {
                // Set stores under the same key, so keys already in the geometry's dictionary are
                // overwritten.
                if (kVP.Value is IEnumerable<ObjRef>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<ObjRef>)kVP.Value);
                else if (kVP.Value is SizeF)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (SizeF)kVP.Value);
                else if (kVP.Value is System.Drawing.Font)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (System.Drawing.Font)kVP.Value);
                else if (kVP.Value is Interval)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Interval)kVP.Value);
                else if (kVP.Value is Point2d)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Point2d)kVP.Value);
                else if (kVP.Value is Point3d)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Point3d)kVP.Value);
                else if (kVP.Value is Point4d)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Point4d)kVP.Value);
                else if (kVP.Value is Vector2d)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Vector2d)kVP.Value);
                else if (kVP.Value is Vector3d)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Vector3d)kVP.Value);
                else if (kVP.Value is BoundingBox)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (BoundingBox)kVP.Value);
                else if (kVP.Value is Ray3d)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Ray3d)kVP.Value);
                else if (kVP.Value is Transform)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Transform)kVP.Value);
                else if (kVP.Value is Plane)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Plane)kVP.Value);
                else if (kVP.Value is Line)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Line)kVP.Value);
                else if (kVP.Value is Point3f)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Point3f)kVP.Value);
                else if (kVP.Value is Vector3f)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Vector3f)kVP.Value);
                else if (kVP.Value is ArchivableDictionary)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (ArchivableDictionary)kVP.Value);
                else if (kVP.Value is MeshingParameters)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (MeshingParameters)kVP.Value);
                else if (kVP.Value is GeometryBase)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (GeometryBase)kVP.Value);
                else if (kVP.Value is ObjRef)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (ObjRef)kVP.Value);
                else if (kVP.Value is Size)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Size)kVP.Value);
                else if (kVP.Value is RectangleF)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (RectangleF)kVP.Value);
                else if (kVP.Value is IEnumerable<byte>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<byte>)kVP.Value);
                else if (kVP.Value is PointF)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (PointF)kVP.Value);
                else if (kVP.Value is bool)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (bool)kVP.Value);
                else if (kVP.Value is byte)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (byte)kVP.Value);
                else if (kVP.Value is Rectangle)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Rectangle)kVP.Value);
                else if (kVP.Value is Int16)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Int16)kVP.Value);
                else if (kVP.Value is UInt16)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (UInt16)kVP.Value);
                else if (kVP.Value is Int32)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Int32)kVP.Value);
                else if (kVP.Value is UInt32)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (UInt32)kVP.Value);
                else if (kVP.Value is Int64)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Int64)kVP.Value);
                else if (kVP.Value is float)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (float)kVP.Value);
                else if (kVP.Value is Double)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Double)kVP.Value);
                else if (kVP.Value is sbyte)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (sbyte)kVP.Value);
                else if (kVP.Value is IEnumerable<bool>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<bool>)kVP.Value);
                else if (kVP.Value is String)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (string)kVP.Value);
                else if (kVP.Value is System.Drawing.Point)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (System.Drawing.Point)kVP.Value);
                else if (kVP.Value is Color)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Color)kVP.Value);
                else if (kVP.Value is IEnumerable<string>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<string>)kVP.Value);
                else if (kVP.Value is IEnumerable<Guid>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<Guid>)kVP.Value);
                else if (kVP.Value is Guid)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (Guid)kVP.Value);
                else if (kVP.Value is IEnumerable<float>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<float>)kVP.Value);
                else if (kVP.Value is IEnumerable<Int32>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<Int32>)kVP.Value);
                else if (kVP.Value is IEnumerable<Int16>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<Int16>)kVP.Value);
                else if (kVP.Value is IEnumerable<sbyte>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<sbyte>)kVP.Value);
                else if (kVP.Value is IEnumerable<Double>)
                    rhObj.Geometry.UserDictionary.Set(kVP.Key, (IEnumerable<Double>)kVP.Value);
            }
        }

        /// <summary>
        /// Meshes one geometry: a mesh comes back as it is, anything with a brep form is meshed into
        /// one mesh, and anything else gives null.
        /// </summary>
        public static Mesh ToMesh(this GeometryBase geometry, MeshingParameters parameters)
        {
            if (geometry is Mesh mesh)
                return mesh;
            var brep = Brep.TryConvertBrep(geometry);
            var meshes = brep == null ? null : Mesh.CreateFromBrep(brep, parameters);
            if (meshes == null)
                return null;
            var joined = new Mesh();
            foreach (var part in meshes)
                joined.Append(part);
            return joined;
        }

        /// <summary>
        /// (Checkout) Converts an input enumerable of mesh objects to a List of Mesh geometry objects and checks for null values
        /// </summary>
        /// <param name="inputGeometry"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static List<Mesh> ToMesh(this IEnumerable<GeometryBase> inputGeometry, MeshingParameters parameters)
        {
            // Each item is converted with the same meshing parameters, and the list keeps the
            // input order.
            return inputGeometry.Select(geo => geo.ToMesh(parameters)).ToList();
        }

        /// <summary>
        /// Applies transform to a group of geometries or surfaces
        /// There is a chance success report comes false even when operation is successful
        /// </summary>
        /// <param name="input"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        /// <param name="checkOrientation">If true, inward facing meshes and breps
        /// are flipped after the transform</param>
        public static bool Transform(this IEnumerable<GeometryBase> input, Transform t, bool
            checkOrientation = false)
        {
            if (input == null) return false;
            bool success = true;
            foreach (GeometryBase geo in input)
            {
                if (geo == null) continue;
                // A failed transform marks the result false and skips the orientation check for
                // that item. Nulls are skipped silently.
                if (!geo.Transform(t))
                {
                    success = false;
                }
                else
                {
                    if (checkOrientation)
                    {
                        Mesh mesh = geo as Mesh;
                        if (mesh != null)
                        {
                            // The flip is based on the shape after the transform. A -1 solid
                            // orientation means the normals point inward.
                            if (mesh.SolidOrientation() == -1)
                                mesh.Flip(true, true, true);
                            // Meshes skip the brep check that follows.
                            continue;
                        }

                        Brep brep = geo as Brep;
                        if (brep != null)
                        {
                            if (brep.SolidOrientation == BrepSolidOrientation.Inward)
                                brep.Flip();
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Applies transform without checking orientation to a multi dimensional input
        /// </summary>
        /// <param name="input"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool Transform(this IEnumerable<IEnumerable<GeometryBase>> input, Transform t)
        {
            bool success = true;
            foreach (IEnumerable<GeometryBase> objs in input)
            {
                // Every inner group is transformed even after a failure, without orientation
                // checks, and the result reports whether all succeeded.
                if (!objs.Transform(t))
                    success = false;
            }
            return success;
        }

        /// <summary>
        /// This function creates an array of points where the curve should be
        /// split so that each segment contains no more than one turn of the curve
        /// Instead of simply relying on equally dividedy scales
        /// </summary>
        /// <param name="sampleLength">Initially divided length, acepting that the curve doesn't have significant turns</param>
        /// <param name="positiveY">True: an accepted turn is from 0 to 180, False: an accepted turn is from 180 to 360</param>
        /// <returns></returns>
        private static List<double> GetOffsetParameters(this Curve crv, double sampleLength, bool positiveY)
        {
            double[] tArray = crv.DivideByLength(sampleLength, true) ?? new[] { crv.Domain.Min, crv.Domain.Max };
            List<double> paramArray = new List<double>
            {
                //Get last parameter
                crv.Domain.Max
            };
            // The first sample's turn is measured against world Z; each later sample is measured
            // against the previous tangent.
            Vector3d xSideVector = Vector3d.ZAxis;

            //Small amount of the domain percentage that will be used to measure normals and curvature
            double domainSample = (crv.Domain.Max - crv.Domain.Min) * 0.01;

            // The last division parameter is never visited here; Domain.Max is already in the list
            // from its initialiser.
            for (int i = 0; i < tArray.Length - 1; i++)
            {
                double t = tArray[i];
                //First check curvature at that point
                Vector3d vec = crv.CurvatureAt(t);
                double curvature = vec.Length;

                Vector3d normal = crv.GetTangent(t, domainSample);

                // This is the angle in the world YZ plane, rounded to 3 decimals and folded by
                // 6.283. Values below PI count as a turn toward the positive side.
                bool withinX =
                    Math.Round(Vector3d.VectorAngle(xSideVector, normal, Plane.WorldYZ), 3)
                    % 6.283 < Math.PI;
                xSideVector = normal;

                if (curvature < 0.2 || withinX && positiveY || !withinX && !positiveY)
                {
                    // Contains only removes exact duplicates. Parameters that differ by rounding
                    // are both kept, and the final sort orders them.
                    if (!paramArray.Contains(t))
                        paramArray.Add(t);
                }
                else
                {
                    // Sample density grows with curvature. For example, curvature 0.6 gives (1.6 *
                    // 5) = 8 divisions and curvature 2.0 gives 15.
                    int nextDivCount = (int)((curvature + 1) * 5);
                    //Divide to sub paramArray
                    Curve segment = crv.Trim(t, tArray[i + 1]);
                    foreach (double t2 in segment.DivideByCount(nextDivCount, true))
                    {
                        double t3;
                        if (!crv.ClosestPoint(segment.PointAt(t2), out t3)) continue;
                        if (!paramArray.Contains(t3))
                            paramArray.Add(t3);
                    }
                }
            }
            // Parameters arrive out of order from the sub-segment passes, so callers get them
            // sorted ascending.
            return paramArray.OrderBy(t => t).ToList();
        }
        #endregion
    }
}
