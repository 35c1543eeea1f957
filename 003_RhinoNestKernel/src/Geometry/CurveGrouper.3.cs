using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Collections;
using Rhino.Geometry.Collections;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;
namespace Geometry {
	internal static partial class CurveGrouper{
		private static Polyline OffsetPolyline(Polyline myPolyline, double dist, bool closePolyline){
			int i = 0;
			int i2 = 1;
			// The input must be closed with its last point repeating the first, so Count - 2 is
			// the real vertex before vertex 0.
			Vector3d startLeft = GetBisector(myPolyline[i], myPolyline[myPolyline.Count - 2], myPolyline[i2]);
			Vector3d startLeft2 = GetBisector(myPolyline[i2], myPolyline[i], myPolyline[(i2 + 1) % myPolyline.Count]);
			Vector3d vector3d = myPolyline[i2] - myPolyline[i];
			bool flag = vector3d.Unitize();
			// num is the sine of the angle between the edge and the bisector. Dividing by it makes
			// the ray's perpendicular distance to the edge equal dist; at a square corner, sine
			// 0.707 gives a ray length of 1.414 * dist.
			double num = Math.Abs(vector3d.X * startLeft.Y - vector3d.Y * startLeft.X);
			Line line = new Line(myPolyline[i], startLeft * dist / num);
			vector3d = myPolyline[(i2 + 1) % myPolyline.Count] - myPolyline[i2];
			vector3d.Unitize();
			num = Math.Abs(vector3d.X * startLeft2.Y - vector3d.Y * startLeft2.X);
			Line line2 = new Line(myPolyline[i2], startLeft2 * dist / num);
			double a;
			double b;
			// The offset rays of an edge's two end vertices cross within their length only when
			// the offset would fold that edge over.
			if (Intersection.LineLine(line, line2, out a, out b, 1E-05, true))
			{
				Line line3 = new Line(myPolyline[i], myPolyline[i] - myPolyline[myPolyline.Count - 2]);
				line2 = new Line(myPolyline[i2], myPolyline[i2] - myPolyline[(i2 + 1) % myPolyline.Count]);
				if (Intersection.LineLine(line3, line2, out a, out b))
				{
					// Vertex 0 and the next vertex merge to one midpoint. The trailing closing
					// duplicate is also dropped, and the closure is re-added at the end.
					myPolyline[i] = (myPolyline[i2] + myPolyline[myPolyline.Count - 1]) / 2.0;
					myPolyline.RemoveAt(i2);
					myPolyline.RemoveAt(myPolyline.Count - 1);
				}
			}
			if (myPolyline.Count > 1 && myPolyline[0] == myPolyline[myPolyline.Count - 1])
			{
				myPolyline.RemoveAt(myPolyline.Count - 1);
			}
			// The count shrinks while looping after each merge, so the modulo indices wrap against
			// the current length.
			for (int j = i; j < myPolyline.Count; j++)
			{
				i2 = (j + 1) % myPolyline.Count;
				int num2 = ((j - 1 < 0) ? (myPolyline.Count - 1) : (j - 1));
				startLeft = GetBisector(myPolyline[j], myPolyline[num2], myPolyline[i2]);
				startLeft2 = GetBisector(myPolyline[i2], myPolyline[j], myPolyline[(i2 + 1) % myPolyline.Count]);
				vector3d = myPolyline[i2] - myPolyline[j];
				flag = vector3d.Unitize();
				num = Math.Abs(vector3d.X * startLeft.Y - vector3d.Y * startLeft.X);
				line = new Line(myPolyline[j], startLeft * dist / num);
				vector3d = myPolyline[(i2 + 1) % myPolyline.Count] - myPolyline[i2];
				flag = vector3d.Unitize();
				num = Math.Abs(vector3d.X * startLeft2.Y - vector3d.Y * startLeft2.X);
				line2 = new Line(myPolyline[i2], startLeft2 * dist / num);
				if (Intersection.LineLine(line, line2, out a, out b, 1E-05, true))
				{
					Line line4 = new Line(myPolyline[j], myPolyline[j] - myPolyline[num2]);
					line2 = new Line(myPolyline[i2], myPolyline[i2] - myPolyline[(i2 + 1) % myPolyline.Count]);
					if (Intersection.LineLine(line4, line2, out a, out b))
					{
						myPolyline[j] = (myPolyline[j] + myPolyline[i2]) / 2.0;
						myPolyline.RemoveAt(i2);
					}
				}
			}
			if (closePolyline && (myPolyline[0] - myPolyline.Last).Length > 0.0)
			{
				myPolyline.Add(myPolyline[0]);
			}
			return myPolyline;
		}

		private static Curve ToNonSelfIntersectingCurve(Polyline myPolyline){
			if (myPolyline[0] != myPolyline[myPolyline.Count - 1])
			{
				myPolyline.Add(myPolyline[0]);
			}
			int count = myPolyline.Count;
			for (int i = 0; i < count - 1; i++)
			{
				for (int j = i + 1; j < count - 1; j++)
				{
					Point2d p = new Point2d(myPolyline[i]);
					Vector2d v = new Vector2d(myPolyline[i + 1].X - p.X, myPolyline[i + 1].Y - p.Y);
					Point2d p2 = new Point2d(myPolyline[j]);
					Vector2d v2 = new Vector2d(myPolyline[j + 1].X - p2.X, myPolyline[j + 1].Y - p2.Y);
					Point2d point2d = default(Point2d);
					int num = IntersectRays(p, v, p2, v2, ref point2d);
					if (num <= -1)
					{
						continue;
					}
					List<Point3d> list = new List<Point3d>();
					// The points up to segment i and those after segment j are kept, and the loop
					// between the two segments is cut out.
					for (int k = 0; k <= i; k++)
					{
						list.Add(myPolyline[k]);
					}
					if (num == 0)
					{
						// Points are rebuilt on the XY plane, so the outline is taken as lying at
						// Z = 0.
						list.Add(new Point3d(point2d.X, point2d.Y, 0.0));
					}
					for (int l = j + 1; l < count; l++)
					{
						list.Add(myPolyline[l]);
					}
					// After the j++ the scan resumes at i + 2 on the shortened polyline, skipping
					// the segment next to i.
					j = i + 1;
					myPolyline = new Polyline(list);
					count = myPolyline.Count;
				}
			}
			return myPolyline.ToNurbsCurve();
		}
	}
}
