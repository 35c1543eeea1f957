/*
 * Draws Rhino polylines into a bitmap of the requested size, scaled to fit and centred. Every
 * entry point turns polylines into 2D point lists through ToScreenPoints, which also reports their
 * bounding box. The box is then shrunk to a uniform scale so that its limiting side fills the
 * bitmap less 2 pixels, and the points are shifted so the box centre sits at the origin. A
 * translate transform then moves that origin to the bitmap centre. RenderPolylineGroups strokes
 * each polyline in its group's colour, RenderPolyline fills a single polyline as a polygon, and
 * RenderCurves converts NURBS curves and draws them in black through the group path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Geometry
{
	internal class PolylineRenderer
	{
		/// <summary>
		/// Returns null when groups is null or empty, or when width or height is zero; otherwise it
		/// returns a new bitmap that the caller owns.
		/// </summary>
		internal static Image RenderPolylineGroups(IEnumerable<PolylinePreview> groups, int width, int height, float thickness = 1f)
		{
			if (groups == null)
			{
				return null;
			}
			// Materialises the sequence once so it is not enumerated twice.
			PolylinePreview[] groupArray = (groups as PolylinePreview[]) ?? groups.ToArray();
			if (!groupArray.Any() || width == 0 || height == 0)
			{
				return null;
			}
			List<List<PointF>> pointLists = new List<List<PointF>>();
			List<Color> colors = new List<Color>();
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			// pointLists and colors grow in step, one colour per polyline, so index i in the
			// drawing loop pairs each polyline with its group's colour.
			foreach (PolylinePreview group in groupArray)
			{
				float groupMinX;
				float groupMaxX;
				float groupMinY;
				float groupMaxY;
				foreach (List<PointF> points in ToScreenPoints(group.Polylines, out groupMinX, out groupMaxX, out groupMinY, out groupMaxY))
				{
					pointLists.Add(points);
					colors.Add(group.Color);
				}
				if (groupMinX < minX)
				{
					minX = groupMinX;
				}
				if (groupMaxX > maxX)
				{
					maxX = groupMaxX;
				}
				if (groupMinY < minY)
				{
					minY = groupMinY;
				}
				if (groupMaxY > maxY)
				{
					maxY = groupMaxY;
				}
			}
			// Extents are kept as fractional values rather than rounded to whole units.
			float extentX = maxX - minX;
			float extentY = maxY - minY;
			float aspect = (float)width / (float)height;
			float scale;
			// Picks the side that limits the fit. For example, width 200 and height 100 give
			// aspect 2; extents 50 by 10 give ratio 5, which is more than 2, so scale = 198 / 50 =
			// 3.96 and the drawing spans 198 by 39.6 pixels.
			if ((float)extentX / (float)extentY > aspect)
			{
				scale = (float)(width - 2) / (float)extentX;
			}
			else
			{
				scale = (float)(height - 2) / (float)extentY;
			}
			float centerX = (minX + maxX) / 2f;
			float centerY = (minY + maxY) / 2f;
			foreach (List<PointF> points in pointLists)
			{
				for (int i = 0; i < points.Count; i++)
				{
					// Rewrites the lists from ToScreenPoints in place, so that centre and scale
					// are applied only once before drawing.
					points[i] = new PointF((points[i].X - centerX) * scale, (points[i].Y - centerY) * scale);
				}
			}
			Bitmap bitmap = new Bitmap(width, height);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// Moves the origin to the bitmap centre, where the centred points are drawn, which
			// leaves a 1 pixel margin on the limiting side.
			graphics.TranslateTransform((float)width / 2f, (float)height / 2f);
			for (int i = 0; i < pointLists.Count; i++)
			{
				List<PointF> points = pointLists[i];
				Pen pen = new Pen(new SolidBrush(colors[i]), thickness);
				graphics.DrawLines(pen, points.ToArray());
			}
			graphics.Dispose();
			return bitmap;
		}

		/// <summary>
		/// Uses the same fit-and-centre steps as RenderPolylineGroups, but fills a single polyline
		/// as a polygon instead of stroking it.
		/// </summary>
		internal static Image RenderPolyline(Rhino.Geometry.Polyline polyline, int width, int height, Color color, float thickness = 1f)
		{
			if (width == 0 || height == 0)
			{
				return null;
			}
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			float lineMinX;
			float lineMaxX;
			float lineMinY;
			float lineMaxY;
			IEnumerable<List<PointF>> screenPoints = ToScreenPoints(new List<Rhino.Geometry.Polyline>
			{
				polyline
			}, out lineMinX, out lineMaxX, out lineMinY, out lineMaxY);
			// ToScreenPoints returns exactly one list per input polyline, so here pointLists holds
			// one entry and index 0 is that polyline.
			List<PointF>[] pointLists = screenPoints.ToArray();
			if (!pointLists.Any())
			{
				return null;
			}
			// The starting bounds are float.MaxValue and float.MinValue, so these comparisons
			// simply take the polyline's own bounds.
			if (lineMinX < minX)
			{
				minX = lineMinX;
			}
			if (lineMaxX > maxX)
			{
				maxX = lineMaxX;
			}
			if (lineMinY < minY)
			{
				minY = lineMinY;
			}
			if (lineMaxY > maxY)
			{
				maxY = lineMaxY;
			}
			float extentX = maxX - minX;
			float extentY = maxY - minY;
			float aspect = (float)width / (float)height;
			float scale;
			if ((float)extentX / (float)extentY > aspect)
			{
				scale = (float)(width - 2) / (float)extentX;
			}
			else
			{
				scale = (float)(height - 2) / (float)extentY;
			}
			float centerX = (minX + maxX) / 2f;
			float centerY = (minY + maxY) / 2f;
			for (int i = 0; i < pointLists[0].Count; i++)
			{
				pointLists[0][i] = new PointF((pointLists[0][i].X - centerX) * scale, (pointLists[0][i].Y - centerY) * scale);
			}
			Bitmap bitmap = new Bitmap(width, height);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.TranslateTransform((float)width / 2f, (float)height / 2f);
			SolidBrush solidBrush = new SolidBrush(color);
			graphics.FillPolygon(solidBrush, pointLists[0].ToArray());
			graphics.Dispose();
			return bitmap;
		}

		/// <summary>
		/// Converts the curves to polylines and renders them as a single black group, so the fit
		/// and null rules of RenderPolylineGroups apply.
		/// </summary>
		internal static Image RenderCurves(List<Rhino.Geometry.NurbsCurve> curves, int width, int height, float thickness = 1f)
		{
			List<PolylinePreview> groups = new List<PolylinePreview>();
			List<Rhino.Geometry.Polyline> polylines = GeometryHelpers.ToPolylines(curves);
			Color black = Color.Black;
			PolylinePreview item = new PolylinePreview(polylines, black);
			groups.Add(item);
			return PolylineRenderer.RenderPolylineGroups(groups, width, height, thickness);
		}

		/// <summary>
		/// Returns one point list per polyline, in input order. The out bounds cover every point of
		/// every polyline; with no points they stay at the MaxValue and MinValue starting values.
		/// </summary>
		private static IEnumerable<List<PointF>> ToScreenPoints(List<Rhino.Geometry.Polyline> polylines, out float minX, out float maxX, out float minY, out float maxY)
		{
			minX = float.MaxValue;
			maxX = float.MinValue;
			minY = float.MaxValue;
			maxY = float.MinValue;
			List<List<PointF>> result = new List<List<PointF>>();
			for (int i = 0; i < polylines.Count; i++)
			{
				List<PointF> points = new List<PointF>();
				foreach (Rhino.Geometry.Point3d current in polylines[i])
				{
					// Y is negated because GDI+ Y grows downward, so model +Y still points up in
					// the image.
					PointF pointF = new PointF(Convert.ToSingle(current.X), Convert.ToSingle(-current.Y));
					if (pointF.X < minX)
					{
						minX = pointF.X;
					}
					if (pointF.X > maxX)
					{
						maxX = pointF.X;
					}
					if (pointF.Y < minY)
					{
						minY = pointF.Y;
					}
					if (pointF.Y > maxY)
					{
						maxY = pointF.Y;
					}
					points.Add(pointF);
				}
				result.Add(points);
			}
			return result;
		}
	}
}
