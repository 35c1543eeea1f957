/*
 * Converts Rhino geometry of several kinds (curves, breps, extrusions, meshes, hatches and text)
 * into planar closed outline curves, and edits such curves. The edits cover closing an open pair,
 * splitting around a point, offsetting, trimming, nesting depth and a rotation that minimizes
 * width or height. Type dispatch in TryGetCurves and TryConvertToCurves routes meshes to mesh
 * outlines, breps to meshed outlines or their largest planar face, and hatches to boundaries.
 * TryUnionClosedCurves then reduces several loops to a single outer curve. Text outlines come from
 * GDI+ glyph paths, one character at a time, laid out left to right. No state is shared, but many
 * methods read the active document's absolute tolerance, so a document must be open.
 */
using RhinoNestKernel.Tools;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System.Drawing.Drawing2D;
using Rhino.DocObjects;
using Rhino;
using RhinoNestKernel.Remap;
using Font = System.Drawing.Font;

namespace Geometry
{
  /// <summary>
  /// Stateless helpers. Every method is static and works on the curves it is given or on copies;
  /// the exceptions are noted on the methods concerned.
  /// </summary>
  internal static class GeometryHelpers
  {
    private const String defaultFontName = "Arial";
    private const String alternativeFontName = "SSUnishape";


    /// <summary>
    /// Joins two open curves into one closed loop by adding two straight bridges. It first tries
    /// start-to-start plus end-to-end, then start-to-end plus end-to-start. A bridge pair is
    /// accepted only if the bridges do not cross each other and each bridge meets each curve at
    /// most once, at its own endpoint. For example, two parallel lines pointing the same way get
    /// the first pair, and the result is a rectangle. Fails if either curve is already closed or
    /// the join does not give exactly one curve.
    /// </summary>
    public static bool TryCloseCurvePair(Curve curve1, Curve curve2, out Curve resultCurve)
    {
      resultCurve = null;
      Curve connectionCrvA = null;
      Curve connectionCrvB = null;
      if (curve1.IsClosed || curve2.IsClosed) return false;

      var crvLine1 = new LineCurve(new Line(curve1.PointAtStart, curve2.PointAtStart));
      var crvLine2 = new LineCurve(new Line(curve1.PointAtEnd, curve2.PointAtEnd));

      var crvLine3 = new LineCurve(new Line(curve1.PointAtStart, curve2.PointAtEnd));
      var crvLine4 = new LineCurve(new Line(curve1.PointAtEnd, curve2.PointAtStart));

      // The maximum of 0 rejects bridges that touch each other at all. The maximum of 1 allows
      // only the single contact each bridge has where it starts or ends on a curve.
      if (!CheckCrossing(crvLine1, new List<Curve>() { crvLine2 }, 0)
          && !CheckCrossing(crvLine1, new List<Curve>() { curve1, curve2 }, 1)
          && !CheckCrossing(crvLine2, new List<Curve>() { curve1, curve2 }, 1))
      {
        connectionCrvA = crvLine1;
        connectionCrvB = crvLine2;
      }
      else if (!CheckCrossing(crvLine3, new List<Curve>() { crvLine4 }, 0)
               && !CheckCrossing(crvLine3, new List<Curve>() { curve1, curve2 }, 1)
               && !CheckCrossing(crvLine4, new List<Curve>() { curve1, curve2 }, 1))
      {
        connectionCrvA = crvLine3;
        connectionCrvB = crvLine4;
      }

      if (connectionCrvA != null
          && connectionCrvB != null)
      {
        // The four pieces share endpoints exactly, so a successful join yields one closed curve.
        // Any other count means the bridges did not line up.
        var joinedCurves = Curve.JoinCurves(new Curve[] { curve1, curve2, connectionCrvA, connectionCrvB });
        if (joinedCurves != null && joinedCurves.Length == 1)
        {
          resultCurve = joinedCurves[0];
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Linear scan by Euclidean distance. On a tie the first point found is kept. Returns
    /// Point3d.Unset for an empty sequence.
    /// </summary>
    internal static Point3d FindClosestPoint(IEnumerable<Point3d> points, Point3d pt)
    {
      double minDistance = double.MaxValue;
      Point3d target = Point3d.Unset;
      foreach (Point3d other in points)
      {
        double distance = other.DistanceTo(pt);
        if (distance < minDistance)
        {
          target = other;
          minDistance = distance;
        }
      }
      return target;
    }

    /// <summary>
    /// Tessellates each curve into a polyline, keeping input order. Returns null rather than an
    /// empty list when the input is null or empty.
    /// </summary>
    internal static List<Polyline> ToPolylines(IEnumerable<Curve> curves)
    {
      if (curves == null) return null;
      var tesselationCurves = curves as Curve[] ?? curves.ToArray();
      if (curves == null || !tesselationCurves.Any()) return null;
      var resPolylines = new List<Polyline>();
      foreach (var curve in tesselationCurves)
      {
        Polyline polyline;
        // Tolerances of 0.1 and an angle tolerance of 1 degree control segment density. The final
        // true argument keeps the polyline ends on the curve's endpoints.
        curve.ToPolyline(10, 10, RhinoMath.ToRadians(1), 0.1, 0.1, 0, 0.1, 0, true).TryGetPolyline(out polyline);
        // Merges segments that deviate by less than 0.1, so nearly collinear runs collapse to
        // fewer vertices.
        polyline.ReduceSegments(0.1);
        resPolylines.Add(polyline);
      }
      return resPolylines;
    }

    /// <summary>
    /// A single extracted curve is returned as is, even if open. Several curves must reduce,
    /// through TryUnionClosedCurves in world XY, to one outer closed curve. innerCurves always
    /// holds everything that was extracted, so callers can inspect it on failure.
    /// </summary>
    internal static bool TryGetSingleCurve(GeometryBase geom, out Curve curve, out List<Curve> innerCurves)
    {
      var crvCheck = TryGetCurves(geom, out innerCurves);
      if (innerCurves == null || !innerCurves.Any())
      {
        curve = null;
        return false;
      }
      if (innerCurves.Count == 1)
      {
        curve = innerCurves[0];
        return true;
      }
      return TryUnionClosedCurves(innerCurves, out curve, Plane.WorldXY);
    }

    /// <summary>
    /// Unions the hatch's outer and inner boundary loops. Inner loops lie inside the outer one and
    /// are dropped by the union step, so the result is the outer boundary.
    /// </summary>
    internal static bool TryGetHatchCurve(Hatch hatch, out Curve curve)
    {
      List<Curve> innerCurves;
      var check = TryGetHatchCurves(hatch, out innerCurves);
      return TryUnionClosedCurves(innerCurves, out curve, Plane.WorldXY);
    }

    /// <summary>
    /// Reduces the mesh's world XY outlines to one closed curve. The union step rejects a null or
    /// empty outline list.
    /// </summary>
    internal static bool TryGetMeshCurve(Mesh mesh, out Curve curve)
    {
      List<Curve> innerCurves;
      var check = TryGetMeshCurves(mesh, out innerCurves);
      return TryUnionClosedCurves(innerCurves, out curve, Plane.WorldXY);
    }

    /// <summary>
    /// Unions the bounding boxes of all curves, starting from Unset. Any exception, such as one
    /// from a null entry, is swallowed and reported as false. boundingBox then holds whatever had
    /// been accumulated so far.
    /// </summary>
    internal static bool TryGetCombinedBounds(Curve[] curves, bool accurate, out BoundingBox boundingBox)
    {
      boundingBox = BoundingBox.Unset;
      try
      {
        if (curves == null || !curves.Any())
        {
          return false;
        }
        foreach (Curve t in curves)
        {
          boundingBox.Union(t.GetBoundingBox(accurate));
        }
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Looks each id up in the active document and skips ids that are not found. Returns
    /// BoundingBox.Empty when nothing was found.
    /// </summary>
    internal static BoundingBox GetObjectsBounds(IEnumerable<Guid> objects)
    {
      var boundingBox = BoundingBox.Empty;
      foreach (Guid current in objects)
      {
        RhinoObject rhObj = RhinoDoc.ActiveDoc.Objects.Find(current);
        if (rhObj == null) continue;
        var bnd = rhObj.Geometry.GetBoundingBox(true);
        boundingBox.Union(bnd);
      }
      return boundingBox;
    }

    /// <summary>
    /// Maps each non-null curve to the number of other curves it lies inside, tested in world XY
    /// with a fixed tolerance of 0.001. For three nested rings A, B and C, from outermost to
    /// innermost, the result is A:0, B:1, C:2. The comparison is pairwise, O(n²). The same curve
    /// instance listed twice makes Dictionary.Add throw.
    /// </summary>
    internal static Dictionary<Curve, int> CountContainingCurves(ICollection<Curve> innerCurves)
    {
      var resCurves = new Dictionary<Curve, int>();
      if (innerCurves == null) return resCurves;
      foreach (var curve in innerCurves)
      {
        if (curve == null) continue;
        resCurves.Add(curve, 0);
        foreach (var curve2 in innerCurves)
        {
          if (curve2 == null) continue;
          // Reference comparison skips only the curve itself, so two distinct but identical curves
          // are still compared with each other.
          if ((object) curve == curve2) continue;
          if (Curve.PlanarClosedCurveRelationship(curve, curve2, Plane.WorldXY, 0.001) == RegionContainment.AInsideB)
          {
            resCurves[curve]++;
          }
        }
      }
      return resCurves;
    }

    /// <summary>
    /// Tries brep-convertible geometry first, so extrusions and surfaces take the brep path. Meshes
    /// come next, then plain curves. isBrepForm is set for meshes as well as breps, so it tells
    /// callers the result is derived outline geometry rather than the input curve. The plane is
    /// used only on the brep path. Returns true only for a non-empty list.
    /// </summary>
    internal static bool TryGetCurves(GeometryBase geom, out List<Curve> curves, out bool isBrepForm, Plane plane)
    {
      curves = null;
      isBrepForm = false;
      if (geom == null) return false;
      if (geom.HasBrepForm)
      {
        isBrepForm = true;
        var check = TryGetBrepCurves(Brep.TryConvertBrep(geom), out curves, plane);
      }
      else if (geom.ObjectType == ObjectType.Mesh)
      {
        isBrepForm = true;
        bool check;
        var mesh = geom as Mesh;
        check = TryGetMeshCurves(mesh, out curves);
      }
      else if (geom.ObjectType == ObjectType.Curve)
      {
        curves = new List<Curve>(new[] {geom as Curve});
      }
      return curves != null && curves.Any();
    }

    /// <summary>
    /// Convenience overload that projects onto world XY and discards the brep flag.
    /// </summary>
    internal static bool TryGetCurves(GeometryBase geom, out List<Curve> curves)
    {
      var isBrepForm = false;
      return TryGetCurves(geom, out curves, out isBrepForm, Plane.WorldXY);
    }

    /// <summary>
    /// Builds three parallel segments bridging cA and cB near pointOnSurface. The middle one runs
    /// from cA's closest point to pointOnSurface. The outer two are offset by numLineSpacing/2 to
    /// either side and clipped to cA and cB. For a spacing of 4, the outer lines sit 2 units from
    /// the connector. Fails if cA is not planar or an outer line misses either curve. The connector
    /// itself is not clipped to cB.
    /// </summary>
    internal static bool TryBuildSplitCurves(Curve cA, Curve cB, Point3d pointOnSurface,
                                             double numLineSpacing, out Curve[] lines)
    {
      lines = new Curve[3];
      double t;
      cA.ClosestPoint(pointOnSurface, out t);
      Point3d crvPoint = cA.PointAt(t);
      var connector = new LineCurve(crvPoint, pointOnSurface);
      Point3d mid = (crvPoint + pointOnSurface)/2;
      Plane extPlane;
      if (!cA.TryGetPlane(out extPlane)) return false;
      // The local frame has its origin at the midpoint and its X axis along the connector. Its Y
      // axis is perpendicular to the connector within cA's plane, so translating along Y moves
      // sideways.
      extPlane = new Plane(mid, crvPoint - pointOnSurface,
                           Vector3d.CrossProduct(crvPoint - pointOnSurface, extPlane.Normal));
      var trans1 = Transform.Translation(extPlane.YAxis*numLineSpacing/2);
      var trans2 = Transform.Translation(extPlane.YAxis*-(numLineSpacing/2));
      // Stretching 20 times along X about the midpoint lengthens the offset copies so they reach
      // past both curves before CalculateCoordinate cuts them back.
      var transStr = Transform.Scale(extPlane, 20, 1, 1);

      var l1 = new LineCurve(connector);
      var l2 = new LineCurve(connector);
      // RhinoCommon applies the right-hand transform first, so each copy is shifted sideways and
      // then stretched. The Y shift is unaffected because the scale keeps Y at 1.
      l1.Transform(transStr*trans1);
      l2.Transform(transStr*trans2);

      var newInter1 = CalculateCoordinate(cA, cB, ref l1);
      if (!newInter1) return false;
      var newInter2 = CalculateCoordinate(cA, cB, ref l2);
      if (!newInter2) return false;
      lines[0] = l1;
      lines[1] = connector;
      lines[2] = l2;
      return true;
    }

    internal static Dictionary<int, List<Curve>> GroupCurvesByContainment(ICollection<Curve> innerCurves)
    {
      var resCurves = new Dictionary<int, List<Curve>>();
      foreach (var curve in CountContainingCurves(innerCurves))
      {
        if (resCurves.ContainsKey(curve.Value))
        {
          resCurves[curve.Value].Add(curve.Key);
          continue;
        }
        resCurves.Add(curve.Value, new List<Curve>() {curve.Key});
      }
      return resCurves;
    }

    /// <summary>
    /// Converts each input to one planar closed curve or null. Output indices match input indices,
    /// so callers can pair results with sources. Returns true if at least one entry converted. An
    /// empty input gives a zero-length array and false.
    /// </summary>
    internal static bool TryConvertToCurves(IList<GeometryBase> geoms, out Curve[] curves)
    {
      curves = new Curve[geoms.Count];
      if (!geoms.Any()) return false;
      for (int index = 0; index < geoms.Count; index++)
      {
        var i = geoms[index];
        curves[index] = null;
        if (i == null) continue;
        switch (i.ObjectType)
        {
          case ObjectType.Curve:
            var crvConv = i as Curve;
            if (crvConv == null) break;
            var resultCurve = crvConv.DuplicateCurve();
            // An open curve is closed with a straight segment from its end back to its start. The
            // entry stays null if that join does not give a single curve.
            if (!resultCurve.IsClosed)
            {
              var connector = new LineCurve(resultCurve.PointAtStart, resultCurve.PointAtEnd);
              var joinedCurves = Curve.JoinCurves(new[] {resultCurve, connector});
              if (joinedCurves == null || joinedCurves.Count() != 1) break;
              resultCurve = joinedCurves[0];
            }
            // A non-planar curve is flattened onto the plane through its points at the start,
            // quarter and mid parameters of its domain.
            if (!resultCurve.IsPlanar())
            {
              var p1 = resultCurve.PointAt(resultCurve.Domain.Min);
              var p2 = resultCurve.PointAt((resultCurve.Domain.Min + resultCurve.Domain.Mid)/2);
              var p3 = resultCurve.PointAt(resultCurve.Domain.Mid);
              var plane = new Plane(p1, p2, p3);
              resultCurve.Transform(Transform.PlanarProjection(plane));
            }
            curves[index] = resultCurve;
            break;
          // Breps and extrusions yield the outer edge loop of their largest planar face.
          case ObjectType.Brep:
          case ObjectType.Extrusion:
            curves[index] = GetLargestPlanarFaceEdge(i);
            break;
          case ObjectType.Mesh:
            var me = i as Mesh;
            if (me == null) break;
            Curve meshCurve;
            if (!TryGetMeshCurve(me, out meshCurve)) break;
            curves[index] = meshCurve.DuplicateCurve();
            break;
          case ObjectType.Hatch:
            var ha = i as Hatch;
            if (ha == null) break;
            Curve curve;
            if (!TryGetHatchCurve(ha, out curve)) break;
            curves[index] = curve.DuplicateCurve();
            break;
          // Text is replaced by a rectangle built from its bounding box in the text's own plane.
          // Other annotation types leave the entry null.
          case ObjectType.Annotation:
            var te = i as TextEntity;
            if (te != null)
            {
              var bbox = te.GetBoundingBox(true);
              var rec3d = new Rectangle3d(te.Plane, bbox.Min, bbox.Max);
              curves[index] = rec3d.ToNurbsCurve();
            }
            break;
        }
      }
      return curves.Any(cB => cB != null);
    }

    /// <summary>
    /// Meshes the brep with smooth settings, merges all the meshes into one, and takes that mesh's
    /// outlines as seen along the plane's normal. When no outline comes out, the result of
    /// ExtensionMethods.SliceBrepToCurves is used instead.
    /// </summary>
    internal static bool TryGetBrepCurves(Brep brep, out List<Curve> curves, Plane plane)
    {
      curves = null;
      if (brep == null) return false;
      var outlines = Mesh.CreateFromBrep(brep, MeshingParameters.Smooth);
      if (outlines == null) return false;
      var outlineStep1 = new Mesh();
      foreach (var mesh in outlines)
      {
        outlineStep1.Append(mesh);
      }
      if (!TryGetMeshCurves(outlineStep1, out curves, plane) || (curves == null || !curves.Any()))
      {
        curves = ExtensionMethods.SliceBrepToCurves(brep).ToList();
        Curve.JoinCurves(curves);
      }
      return curves.Any();
    }

    /// <summary>
    /// Outer boundaries are added first (true), then inner ones (false), so the outer loops lead
    /// the list.
    /// </summary>
    internal static bool TryGetHatchCurves(Hatch hatch, out List<Curve> curves)
    {
      curves = new List<Curve>();
      if (hatch == null) return false;
      curves.AddRange(hatch.Get3dCurves(true));
      curves.AddRange(hatch.Get3dCurves(false));
      return curves.Any();
    }

    /// <summary>
    /// Gets the mesh silhouette outlines as seen along the normal of plane, defaulting to world XY.
    /// If that finds nothing for a non-XY plane, the mesh is moved into world XY and retried there.
    /// The resulting curves are mapped back to the original plane. This transforms the caller's
    /// mesh in place. For world XY, a failed outline falls back to BuildClosedPlanarCurve from
    /// naked edges.
    /// </summary>
    internal static bool TryGetMeshCurves(Mesh mesh, out List<Curve> curves,
                                          Plane? plane = null)
    {
      var curvePlane = plane == null ? Plane.WorldXY : plane.Value;
      curves = null;
      if (mesh == null) return false;
      if (!mesh.IsValid) return false;
      var outlinePolyline = mesh.GetOutlines(curvePlane);
      if (outlinePolyline == null || !outlinePolyline.Any())
      {
        if (curvePlane != Plane.WorldXY)
        {
          var check0 = mesh.Transform(Transform.PlaneToPlane(curvePlane, Plane.WorldXY));
          outlinePolyline = mesh.GetOutlines(Plane.WorldXY);
          if (outlinePolyline == null || !outlinePolyline.Any())
          {
            RhinoDoc.ActiveDoc.Objects.Add(mesh);
            return false;
          }
          // Curves found in world XY are transformed with the inverse plane-to-plane mapping so
          // they end up where the mesh was.
          curves = outlinePolyline.Select(item => item.ToNurbsCurve()).Cast<Curve>().ToList();
          curves.ForEach(item => item.Transform(Transform.PlaneToPlane(Plane.WorldXY, curvePlane)));
        }
        else
        {
          var closedCurve = BuildClosedPlanarCurve(mesh);
          if (closedCurve == null) return false;
          curves = new List<Curve>(new Curve[] {closedCurve});
        }
      }
      else
      {
        curves = outlinePolyline.Select(item => item.ToNurbsCurve()).Cast<Curve>().ToList();
      }
      if (curves == null) return false;
      return curves.Count > 0;
    }

    /// <summary>
    /// Cuts out a piece of length about numLineSpacing centred on the point of curve closest to
    /// pointOnSurface. lines[0] is that piece and the remaining pieces follow. On an open curve of
    /// length 100 parameterised by length, a point at 50 and a spacing of 10 give [45..55, 0..45,
    /// 55..100]. A closed curve gives two pieces. A spacing of at least the curve length returns
    /// the whole curve in lines[0], with the rest null.
    /// </summary>
    internal static bool TrySplitAroundPoint(Curve curve, Point3d pointOnSurface, double numLineSpacing,
                                             out Curve[] lines)
    {
      List<Curve> resCurves = new List<Curve>();
      lines = new Curve[3];
      if (curve == null) return false;
      if (Math.Abs(numLineSpacing) < 0.001) return false;
      //no space to fill
      if (numLineSpacing >= curve.GetLength())
      {
        lines[0] = curve;
        return true;
      }
      // Half the spacing is measured on each side of the point, giving the full spacing in total.
      var useSpacing = numLineSpacing/2;
      var crvDuplicate = curve.DuplicateCurve();
      double t;
      double tConnector1;
      double tConnector2;
      if (!curve.ClosestPoint(pointOnSurface, out t)) return false;
      Point3d point1 = new Point3d(), point2 = new Point3d();
      var paraA = t - (useSpacing/2);
      if (crvDuplicate.IsClosed)
      {
        // Moving the seam to t makes the point sit at length zero, so the two cut points are
        // useSpacing before the end and useSpacing after the start.
        if (crvDuplicate.ChangeClosedCurveSeam(t))
        {
          point1 = crvDuplicate.PointAtLength(crvDuplicate.GetLength() - useSpacing);
          point2 = crvDuplicate.PointAtLength(useSpacing);
        }
      }
      else if (paraA < crvDuplicate.Domain.Min)
      {
        // Near the start there is no room before the point. The cut runs from the curve start to
        // useSpacing past the point, or 2*useSpacing when the point is exactly the start.
        if (t == crvDuplicate.Domain.Min)
        {
          point2 = crvDuplicate.PointAtLength(useSpacing*2);
        }
        else
        {
          var split2 = crvDuplicate.Split(t);
          point2 = split2[1].PointAtLength(useSpacing);
        }
        point1 = crvDuplicate.PointAtStart;
      }
      else if (t + (useSpacing/2) > crvDuplicate.Domain.Max)
      {
        // This mirrors the start case: the cut runs from useSpacing before the point, or
        // 2*useSpacing before the end, to the curve end.
        if (t == crvDuplicate.Domain.Max)
        {
          point1 = crvDuplicate.PointAtLength(crvDuplicate.GetLength() - useSpacing*2);
        }
        else
        {
          var split2 = crvDuplicate.Split(t);
          // Reversing the piece before t lets PointAtLength measure backwards from the split
          // point.
          split2[0].Reverse();
          point1 = split2[0].PointAtLength(useSpacing);
        }
        point2 = crvDuplicate.PointAtEnd;
      }
      else
      {
        var split1 = crvDuplicate.Split(t);
        // Reverse works in place, so split1[0] now starts at the point and
        // PointAtLength(useSpacing) lies before it on the original curve.
        var rev1 = split1[0].Reverse();
        point1 = split1[0].PointAtLength(useSpacing);
        point2 = split1[1].PointAtLength(useSpacing);
      }
      // The cut points are mapped back to parameters on the original, unmodified curve, so the
      // trims below use the original seam and direction.
      var closestPoint1 = curve.ClosestPoint(point1, out tConnector1);
      var closestPoint2 = curve.ClosestPoint(point2, out tConnector2);
      resCurves.Add(curve.Trim(tConnector1, tConnector2));
      if (curve.IsClosed)
      {
        // On a closed curve, trimming from tConnector2 to tConnector1 wraps across the seam and
        // returns the remainder as one piece.
        resCurves.Add(curve.Trim(tConnector2, tConnector1));
      }
      else
      {
        if (curve.Domain.Min < tConnector1)
          resCurves.Add(curve.Trim(curve.Domain.Min, tConnector1));
        if (tConnector2 < curve.Domain.Max)
          resCurves.Add(curve.Trim(tConnector2, curve.Domain.Max));
      }
      lines = resCurves.ToArray();
      return true;
    }

    /// <summary>
    /// Keeps each closed curve that lies inside no other curve. A curve that crosses another is
    /// dropped only when all of its sampled points fall inside that other curve. Open and null
    /// curves are ignored. One survivor is returned as a copy. Several survivors must boolean-union
    /// into exactly one curve. For example, a square with a circular hole returns the square, while
    /// two disjoint squares fail.
    /// </summary>
    internal static bool TryUnionClosedCurves(IEnumerable<Curve> closedPlanarCurves, out Curve curve, Plane closedPlanarCurvePlane)
    {
      curve = null;
      if (closedPlanarCurves == null) return false;
      var closedPlanarCurvesArray = closedPlanarCurves as Curve[] ?? closedPlanarCurves.ToArray();
      if (!closedPlanarCurvesArray.Any()) return false;
      var curveList = new List<Curve>();
      var crvConv = closedPlanarCurves as Curve[] ?? closedPlanarCurvesArray.ToArray();
      for (var index0 = 0; index0 <= crvConv.Count() - 1; index0++)
      {
        var item = crvConv[index0];
        if (item == null) continue;
        if (item.IsClosed)
        {
          var isInside = true;
          for (var index = 0; index <= crvConv.Length - 1; index++)
          {
            if (index != index0)
            {
              var innerCurve = crvConv[index];
              if (innerCurve != null)
              {
                // Containment is judged in the given plane with the active document's absolute
                // tolerance.
                var checkCurveContainant = Curve.PlanarClosedCurveRelationship(item, innerCurve, closedPlanarCurvePlane,
                                                                               RhinoDoc.ActiveDoc.
                                                                                 ModelAbsoluteTolerance);
                if (checkCurveContainant == RegionContainment.AInsideB)
                {
                  isInside = false;
                  break;
                }
                if (checkCurveContainant == RegionContainment.MutualIntersection)
                {
                  isInside = !CheckOverlapCurve(item, innerCurve, 5);
                }
              }
            }
          }
          if (isInside)
            curveList.Add(item);
        }
      }
      if (curveList.Count == 1)
      {
        curve = curveList[0].DuplicateCurve();
        return true;
      }
      if (curveList.Count > 0)
      {
        var check = Curve.CreateBooleanUnion(curveList);
        if (check != null && check.Length == 1)
        {
          curve = check[0];
          return true;
        }
        return false;
      }
      return false;
    }

    /// <summary>
    /// Builds one loop from two connector curves curveA and curveB. The part of orCurveA between
    /// the two start points and the part of orCurveB between the two end points close the sides.
    /// Returns null if any input is null, either trim fails, or the join does not give a single
    /// curve.
    /// </summary>
    internal static Curve JoinEndpointCurves(Curve orCurveA, Curve orCurveB, Curve curveA, Curve curveB)
    {
      if (orCurveA == null || orCurveB == null || curveA == null || curveB == null) return null;
      Curve newCrvA;
      if (!TryTrimBetweenPoints(orCurveA, curveA.PointAtStart, curveB.PointAtStart, out newCrvA)) return null;
      Curve newCrvB;
      if (!TryTrimBetweenPoints(orCurveB, curveA.PointAtEnd, curveB.PointAtEnd, out newCrvB)) return null;
      if (newCrvA == null || newCrvB == null) return null;
      var crvJoined = Curve.JoinCurves(new Curve[] {newCrvA, newCrvB, curveA.ToNurbsCurve(), curveB.ToNurbsCurve()});
      return crvJoined != null && crvJoined.Length == 1 ? crvJoined[0] : null;
    }

    /// <summary>
    /// Among the planar faces, with flatness tolerance twice the model tolerance, picks the one
    /// with the largest area. Its adjacent edges are joined into loops. When there are several
    /// loops, the one enclosing the most area is returned, which is the outer boundary. Returns
    /// null if the geometry has no valid brep form or no planar face.
    /// </summary>
    internal static Curve GetLargestPlanarFaceEdge(GeometryBase geom)
    {
      if (!geom.HasBrepForm || !geom.IsValid) return null;
      //extract Brep
      var brep = Brep.TryConvertBrep(geom);
      if (brep == null || !brep.Faces.Any() || !brep.IsValid) return null;
      var area = double.MinValue;
      Curve curve = null;
      for (var index = 0; index < brep.Faces.Count; index++)
      {
        //the planar face with most area is chosen
        var brepFace = brep.Faces[index];
        if (!brepFace.IsPlanar(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance*2)) continue;
        var amp = AreaMassProperties.Compute(brepFace);
        if (amp == null) continue;
        if (amp.Area <= area) continue;
        area = amp.Area;
        var list = new List<Curve>();
        foreach (var tedge in brepFace.AdjacentEdges())
        {
          list.Add(brep.Edges[tedge]);
        }
        var joinedEdges = Curve.JoinCurves(list);
        if (joinedEdges == null || !joinedEdges.Any())
        {
          continue;
        }
        var actONurbs = double.MinValue;
        Curve bead2 = null;
        if (joinedEdges.Count() > 1)
        {
          foreach (var curveIter in joinedEdges)
          {
            var amProp = AreaMassProperties.Compute(curveIter);
            // Loops that are not closed and planar give no area properties and are skipped.
            if (amProp == null || !(amProp is AreaMassProperties)) continue;
            var amArea = amProp.Area;
            if (amArea <= actONurbs) continue;
            actONurbs = amArea;
            bead2 = curveIter;
          }
        }
        else
        {
          bead2 = joinedEdges[0];
        }
        curve = bead2;
      }
      return curve;
    }

    /// <summary>
    /// Draws the text with one of two fonts whose names come from StringTable. The outlines are
    /// then translated so their bounding-box centre sits on the plane's origin. Only the origin is
    /// used: the curves stay parallel to world XY whatever the plane's orientation. Letter spacing
    /// is a quarter of heightBase.
    /// </summary>
    internal static bool CreateTextCurves(string text, Plane plane, double heightBase,
                                          out List<Curve> curves, bool useAlternativeFont)
    {
      Font fontDrawing = !useAlternativeFont
                           ? new Font(StringTable.ReadString(157), (float) heightBase)
                           : new Font(StringTable.ReadString(487), (float) heightBase);
      var seperation = heightBase*0.25;
      var check = ConvertTextToCurve(text, fontDrawing, heightBase, seperation, false, false, out curves);
      BoundingBox textBox;
      TryGetCombinedBounds(curves.ToArray(), false, out textBox);
      var toPlaneOrigin = Transform.Translation(plane.Origin - textBox.Center);
      for (var i = 0; i < curves.Count; i++)
      {
        curves[i].Transform(toPlaneOrigin);
      }
      return curves.Any();
    }

    /// <summary>
    /// Same as CreateTextCurves, except a null font is passed, so ConvertCharToCurve falls back to
    /// the first installed font family.
    /// </summary>
    internal static bool CreateTextCurvesDefault(string text, Plane pln,
                                                 double txtHeight, out List<Curve> curves)
    {
      double seperation = txtHeight*0.25;
      var check = ConvertTextToCurve(text, null, txtHeight, seperation, false, false, out curves);
      BoundingBox textBox;
      TryGetCombinedBounds(curves.ToArray(), false, out textBox);
      var toPlaneOrigin = Transform.Translation(pln.Origin - textBox.Center);
      for (var i = 0; i < curves.Count; i++)
      {
        curves[i].Transform(toPlaneOrigin);
      }
      return curves.Any();
    }

    /// <summary>
    /// Creates the entity in world XY and centres it on the origin using the bounds of its exploded
    /// curves. It then maps the entity from world XY onto pln, so the text is centred on pln's
    /// origin and follows its orientation. Returns false only for null or empty text.
    /// </summary>
    internal static bool CreateTextEntity(string text, Plane pln, double textHeight, out TextEntity curve)
    {
      curve = null;
      if (string.IsNullOrEmpty(text))
      {
        return false;
      }
      var finalText = new TextEntity {Text = text, TextHeight = textHeight, Plane = Plane.WorldXY};
      curve = finalText;
      var crv = curve.Explode();
      var bbox2D = BoundingBox.Empty;
      if (crv != null && crv.Any())
      {
        foreach (var i in crv)
        {
          if (i == null) continue;
          bbox2D.Union(i.GetBoundingBox(false));
        }
      }
      curve.Translate(new Vector3d(-bbox2D.Center));
      curve.Transform(Transform.PlaneToPlane(Plane.WorldXY, pln));
      return true;
    }

    /// <summary>
    /// Checks run in a fixed order: null, invalid, open (skipped when allowOpenCurves is true),
    /// then not lying in the world XY plane. The first failure sets curveState. Lying in world XY
    /// means z = 0 within tolerance, so a flat curve at z = 5 fails.
    /// </summary>
    internal static bool ValidateClosedCurve(Curve curve, out ValidationResult curveState, bool allowOpenCurves)
    {
      curveState = ValidationResult.Valid;
      if (curve == null)
      {
        curveState = ValidationResult.Null;
        return false;
      }
      if (!curve.IsValid)
      {
        curveState = ValidationResult.Invalid;
        return false;
      }
      if (!curve.IsClosed && !allowOpenCurves)
      {
        curveState = ValidationResult.NotClosed;
        return false;
      }
      if (curve.IsInPlane(Plane.WorldXY, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) == false)
      {
        curveState = ValidationResult.NotInPlane;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Decides containment by sampling points, checking A inside B before B inside A. If neither
    /// holds, the result is MutualIntersection; this also happens for curves that do not touch at
    /// all.
    /// </summary>
    internal static RegionContainment GetRegionContainment(Curve curveA, Curve curveB, int numDivisor = 5)
    {
      if (CheckOverlapCurve(curveA, curveB, numDivisor))
      {
        return RegionContainment.AInsideB;
      }
      if (CheckOverlapCurve(curveB, curveA, numDivisor))
      {
        return RegionContainment.BInsideA;
      }
      return RegionContainment.MutualIntersection;
    }

    /// <summary>
    /// Offsets a planar curve to both sides: offsetDist on one side and offsetDist2 (negated) on
    /// the other, each in the curve's own plane. A side is kept only when its distance exceeds tol,
    /// and the method fails only when neither side produced curves. The outputs are the joined
    /// offset pieces and may be empty for one side. Exceptions are reported as false.
    /// </summary>
    internal static bool TryOffsetCurve(Curve curveIn, double offsetDist, double offsetDist2,
                                        double tol, CurveOffsetCornerStyle offsetMode, out Curve[] offsetCurve,
                                        out Curve[] offsetCurve2)
    {
      offsetCurve = null;
      offsetCurve2 = null;
      try
      {
        if (curveIn == null)
        {
          return false;
        }
        if (!curveIn.IsPlanar()) return false;
        Plane curvePlane;
        if (!curveIn.TryGetPlane(out curvePlane)) return false;
        var final1 = new List<Curve>();
        var final2 = new List<Curve>();
        var curveOffset = curveIn.Offset(curvePlane, offsetDist, tol, offsetMode);
        var curveOffset2 = curveIn.Offset(curvePlane, -offsetDist2, tol, offsetMode);
        if (offsetDist > tol && curveOffset != null) final1.AddRange(curveOffset);
        if (offsetDist2 > tol && curveOffset2 != null) final2.AddRange(curveOffset2);
        if (final2.Count < 1 && final1.Count < 1) return false;
        var joined1 = Curve.JoinCurves(final1);
        var joined2 = Curve.JoinCurves(final2);
        offsetCurve = joined1;
        offsetCurve2 = joined2;
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Trims curve between the parameters closest to the two points, keeping the longer of the two
    /// possible pieces. On a closed curve, Trim with the larger parameter first wraps across the
    /// seam. Returns false when either trim gives null. The first ClosestPoint call serves only to
    /// fail early when projection is impossible.
    /// </summary>
    internal static bool TryTrimBetweenPoints(Curve curve, Point3d crossingPoint, Point3d point, out Curve crvNewCopy)
    {
      crvNewCopy = curve.DuplicateCurve();
      double param;
      if (crvNewCopy.ClosestPoint((crossingPoint + point)/2, out param) == false) return false;
      double tempStart, tempEnd;
      var crossingPointOnSurfaceCheck0 = crvNewCopy.ClosestPoint(crossingPoint, out tempStart);
      var crossingPointOnSurfaceCheck1 = crvNewCopy.ClosestPoint(point, out tempEnd);
      // Both orderings are trimmed, so their lengths can be compared and the longer piece kept.
      crvNewCopy = curve.Trim(Math.Max(tempStart, tempEnd), Math.Min(tempStart, tempEnd));
      var crvTemp = curve.Trim(Math.Min(tempStart, tempEnd), Math.Max(tempStart, tempEnd));
      if ((object) crvNewCopy == null || (object) crvTemp == null) return false;
      if (crvNewCopy.GetLength() < crvTemp.GetLength())
      {
        crvNewCopy = curve.Trim(Math.Min(tempStart, tempEnd), Math.Max(tempStart, tempEnd));
      }
      return true;
    }

    /// <summary>
    /// Returns true as soon as any curve meets the line more than maxIntersections times.
    /// Tolerances come from the active document.
    /// </summary>
    private static bool CheckCrossing(LineCurve line, List<Curve> curves, int maxIntersections)
    {
      foreach (var curve in curves)
      {
        var intersections = Intersection.CurveCurve(line, curve, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                                                    RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
        if (intersections != null && intersections.Count > maxIntersections)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Samples numDivisor points per segment of curveA and requires every sample to be inside or on
    /// curveB. DivideByCount with 5 gives 6 parameters including both ends, and the last one is
    /// skipped, so 5 points per segment are taken. An Unset result counts as outside. A curve with
    /// no samples returns true.
    /// </summary>
    private static bool CheckOverlapCurve(Curve curveA, Curve curveB, int numDivisor = 5)
    {
      var segments = curveA.DuplicateSegments();
      var samplePoints = new List<Point3d>();
      segments.ToList().ForEach(segment =>
      {
        var parameters = segment.DivideByCount(numDivisor, true);
        for (var i = 0; i < parameters.Length - 1; i++)
        {
          samplePoints.Add(segment.PointAt(parameters[i]));
        }
      });
      foreach (var samplePoint in samplePoints)
      {
        var containment = curveB.Contains(samplePoint);
        if (containment == PointContainment.Outside || containment == PointContainment.Unset)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Replaces line with the segment between its intersections with curveA and curveB that lie
    /// nearest the line's midpoint. Fails if the line misses either curve. PointA in each event is
    /// the point on the curve passed first.
    /// </summary>
    private static bool CalculateCoordinate(Curve curveA, Curve curveB, ref LineCurve line)
    {
      var tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
      var pointsA = Intersection.CurveCurve(curveA, line, tolerance, 0).Select(ev => ev.PointA).ToList();
      var pointsB = Intersection.CurveCurve(curveB, line, tolerance, 0).Select(ev => ev.PointA).ToList();
      if (!pointsA.Any() || !pointsB.Any()) return false;
      // Using the midpoint picks the crossing nearest the connector rather than far ones that the
      // stretched line may also hit.
      var mid = (line.Line.From + line.Line.To)/2;
      line = new LineCurve(FindClosestPoint(pointsA, mid), FindClosestPoint(pointsB, mid));
      return true;
    }

    /// <summary>
    /// Converts one character's GDI+ glyph path into joined NURBS curves, with the glyph's top-left
    /// at the origin and Y flipped to point up. A null font falls back to the first installed font
    /// family. Heights at or below model tolerance give an empty list. Any exception gives null.
    /// </summary>
    private static void ConvertCharToCurve(char character, Font font, double heightBase, out List<Curve> curves)
    {
      curves = new List<Curve>();
      try
      {
        if (heightBase <= RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) return;
        var path = new GraphicsPath();
        var format = new StringFormat();
        if (font == null)
        {
          font = new Font(FontFamily.Families[0], (float) heightBase, FontStyle.Regular);
        }
        path.AddString(character.ToString(CultureInfo.InvariantCulture), font.FontFamily, (int) font.Style,
                       (float) heightBase, new PointF(0f, 0f), format);
        var points = new List<Point3d>();
        var segments = new List<Curve>();
        var figureStart = Point3d.Origin;
        // The points list holds the current segment's control points. A line flushes at 2 points
        // and a cubic Bezier at 4, and the last point is kept as the start of the next segment.
        for (var i = 0; i <= path.PathPoints.Length - 1; i++)
        {
          var pathPoint = path.PathPoints[i];
          var point = new Point3d(pathPoint.X, pathPoint.Y, 0);
          switch (path.PathTypes[i])
          {
            // Type 0 starts a new figure, and its first point is remembered so a close flag can
            // draw back to it.
            case 0:
              points.Clear();
              points.Add(point);
              figureStart = point;
              break;
            case 1:
              points.Add(point);
              if (points.Count == 2)
              {
                segments.Add(new LineCurve(points[0], points[1]));
                points.Clear();
                points.Add(point);
              }
              break;
            case 3:
              points.Add(point);
              if (points.Count == 4)
              {
                segments.Add(Curve.CreateControlPointCurve(points, 3));
                points.Clear();
                points.Add(point);
              }
              break;
            // Types carrying marker or close flag bits fall here and are treated as a line or
            // Bezier end depending on how many points have gathered.
            default:
              points.Add(point);
              if (points.Count == 4)
              {
                segments.Add(Curve.CreateControlPointCurve(points, 3));
                points.Clear();
                points.Add(point);
              }
              if (points.Count == 2)
              {
                segments.Add(new LineCurve(points[0], points[1]));
                points.Clear();
                points.Add(point);
              }
              break;
          }
          // The flag 0x80 closes the figure: its closing line back to the start is implied.
          if ((path.PathTypes[i] & 0x80) != 0 && point.DistanceTo(figureStart) > 0)
            segments.Add(new LineCurve(point, figureStart));
        }
        // Each segment is rebuilt as a degree-3 curve with 15 control points, so line and Bezier
        // pieces share one representation before joining.
        var joined = Curve.JoinCurves(segments.Select(segment => segment.Rebuild(15, 3, true))
                                              .Where(rebuilt => rebuilt != null)
                                              .Select(rebuilt => rebuilt.DuplicateCurve())
                                              .ToList());
        segments.Clear();
        var joinedList = new List<Curve>();
        if (joined != null)
        {
          joinedList.AddRange(joined);
        }
        var mirrored = new List<Curve>();
        foreach (var joinedCurve in joinedList)
        {
          // GDI+ Y grows downward, so mirroring across the XZ plane through the origin makes
          // glyphs upright in Rhino.
          var mirror = Transform.Mirror(new Point3d(0, 0, 0), new Vector3d(0, 1, 0));
          var copy = joinedCurve.DuplicateCurve();
          copy.Transform(mirror);
          mirrored.Add(copy);
        }
        var result = Curve.JoinCurves(new List<Curve>(mirrored));
        var finalCurves = new List<Curve>();
        finalCurves.AddRange(result);
        curves = finalCurves;
      }
      catch (Exception)
      {
        curves = null;
      }
    }

    /// <summary>
    /// Unions the naked edges flattened to world XY. Returns null if no closed curve comes out.
    /// </summary>
    private static Curve BuildClosedPlanarCurve(Mesh mesh)
    {
      var nonManEdge = mesh.GetNakedEdges();
      if (nonManEdge == null) return null;
      var joinMe = new List<Curve>();
      foreach (var i in nonManEdge)
      {
        Curve nurbsCurve = i.ToNurbsCurve();
        nurbsCurve.Transform(Transform.PlanarProjection(Plane.WorldXY));
        var newC = nurbsCurve.Simplify(CurveSimplifyOptions.All, 0.001, 0.001);
        if (newC != null)
        {
          nurbsCurve = newC;
        }
        joinMe.Add(nurbsCurve);
      }
      var union = Curve.CreateBooleanUnion(joinMe);
      return union == null ? null : union.FirstOrDefault(cb => cb != null && cb.IsClosed);
    }

    /// <summary>
    /// Lays characters out left to right. Each glyph is moved so its left edge sits at shiftWidth,
    /// and shiftWidth then grows by the glyph width plus seperation. With height 10 (seperation
    /// 2.5) and a first glyph 6 wide, the second glyph starts at X = 8.5. Optional mirrors flip
    /// horizontally or vertically about the text centre. Finally all curves are moved so the text's
    /// bounding-box minimum is at the origin. Spaces produce no curves and add no width.
    /// </summary>
    private static bool ConvertTextToCurve(string text, Font font, double heightBase, double seperation,
                                           bool mirrorW, bool bottomO,
                                           out List<Curve> curves)
    {
      curves = new List<Curve>();
      try
      {
        var charArray = text.ToCharArray();
        if (charArray.Length < 1)
        {
          return false;
        }
        curves = new List<Curve>();
        {
          double shiftWidth = 0;
          foreach (var i in charArray)
          {
            List<Curve> crv;
            ConvertCharToCurve(i, font, heightBase, out crv);
            if (crv == null) continue;
            if (!crv.Any()) continue;
            BoundingBox crvBase;
            TryGetCombinedBounds(crv.ToArray(), true, out crvBase);
            var tTo = Transform.Translation(new Vector3d(shiftWidth - crvBase.Min.X, 0, 0));
            foreach (var j in crv)
            {
              j.Transform(tTo);
              curves.Add(j);
            }
            shiftWidth += seperation + (crvBase.Max.X - crvBase.Min.X);
          }
        }
        BoundingBox text2DbBox;
        TryGetCombinedBounds(curves.ToArray(), true, out text2DbBox);
        if (mirrorW)
        {
          for (var i = 0; i < curves.Count; i++)
          {
            var x = curves[i].DuplicateCurve();
            x.Transform(Transform.Mirror(text2DbBox.Center, new Vector3d(1, 0, 0)));
            curves[i] = x;
          }
        }
        if (bottomO)
        {
          for (var i = 0; i < curves.Count; i++)
          {
            var x = curves[i].DuplicateCurve();
            x.Transform(Transform.Mirror(text2DbBox.Center, new Vector3d(0, 1, 0)));
            curves[i] = x;
          }
        }
        // The bounds were taken before the mirrors, but mirroring about the box centre keeps the
        // same box, so this still moves its minimum corner to the origin.
        var tS = Transform.Translation(-new Vector3d(text2DbBox.Min));
        for (var i = 0; i < curves.Count; i++)
        {
          var x = curves[i].DuplicateCurve();
          x.Transform(tS);
          curves[i] = x;
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Rotates a copy in fixed steps about the world Z axis through the origin over a full turn. It
    /// keeps the angle whose bounding box has the smallest extent on the chosen axis. Only a
    /// strictly smaller extent replaces the best, so the first minimum wins, and if no rotation
    /// improves the result the identity rotation is returned. The input curve is not modified.
    /// </summary>
    internal static Transform FindBestRotation(Curve c0, MinimizeCriterion criterion, double dRotationRadians = 0.0043633231299858238)
    {
      if (criterion == MinimizeCriterion.None)
        return Transform.Identity;
      double d = 0;
      double dMinimumSize = GetExtentAlongAxis(criterion, c0);
      Curve c1 = c0.DuplicateCurve();
      for (double pi = dRotationRadians; pi < 2.0*Math.PI; pi += dRotationRadians)
      {
        // The copy is rotated by one step each time, so its total rotation always equals pi, the
        // angle recorded below.
        c1.Rotate(dRotationRadians, Vector3d.ZAxis, Point3d.Origin);
        var newSize = GetExtentAlongAxis(criterion, c1);
        if (dMinimumSize <= newSize) continue;
        d = pi;
        dMinimumSize = newSize;
      }
      return Transform.Rotation(d, Vector3d.ZAxis, Point3d.Origin);
    }

    /// <summary>
    /// Returns the bounding-box width for X. Any other criterion gives the height.
    /// </summary>
    internal static double GetExtentAlongAxis(MinimizeCriterion mc, Curve c0)
    {
      var b0 = c0.GetBoundingBox(true);
      return mc == MinimizeCriterion.X ?
        b0.Max.X - b0.Min.X
        : b0.Max.Y - b0.Min.Y;
    }

    /// <summary>
    /// Outcome codes written by ValidateClosedCurve. Valid is also what the method reports on
    /// success.
    /// </summary>
    internal enum ValidationResult
    {
      Valid = 0,
      Null = 1,
      Invalid = 2,
      NotClosed = 3,
      NotInPlane = 4,
      Unknown = 5,
    }
  }
}
