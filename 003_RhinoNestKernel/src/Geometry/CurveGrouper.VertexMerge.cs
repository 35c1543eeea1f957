/*
 * Cleans up closed polylines in the XY plane. One routine merges the two ends of any edge that
 * would vanish in an offset of a given distance, and the other cuts out loops where segments
 * cross, returning a NURBS curve. Both edit the polyline passed in and read a last point equal to
 * the first as the closing point. Corner directions and crossings come from the class's
 * GetBisector and IntersectRays helpers.
 */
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
		/// <summary>
		/// Moves no point outward. For each edge it casts rays from both ends along the corner
		/// bisectors, each long enough to reach distance dist from the edge. If the rays cross, the
		/// edge would vanish in the offset, so its ends become their midpoint.
		/// </summary>
		private static Polyline OffsetPolyline(Polyline myPolyline, double dist, bool closePolyline){
			int i = 0;
			int nextIndex = 1;
			// Count - 2 is the vertex before index 0, because index Count - 1 repeats index 0.
			Vector3d startBisector = GetBisector(myPolyline[i], myPolyline[myPolyline.Count - 2], myPolyline[nextIndex]);
			Vector3d endBisector = GetBisector(myPolyline[nextIndex], myPolyline[i], myPolyline[(nextIndex + 1) % myPolyline.Count]);
			Vector3d edgeDirection = myPolyline[nextIndex] - myPolyline[i];
			bool unitized = edgeDirection.Unitize();
			// edgeSine is the sine of the angle between the edge and the bisector. Dividing by it makes
			// the ray's perpendicular distance to the edge equal dist; at a square corner, sine
			// 0.707 gives a ray length of 1.414 * dist.
			double edgeSine = Math.Abs(edgeDirection.X * startBisector.Y - edgeDirection.Y * startBisector.X);
			Line startLine = new Line(myPolyline[i], startBisector * dist / edgeSine);
			edgeDirection = myPolyline[(nextIndex + 1) % myPolyline.Count] - myPolyline[nextIndex];
			edgeDirection.Unitize();
			edgeSine = Math.Abs(edgeDirection.X * endBisector.Y - edgeDirection.Y * endBisector.X);
			Line endLine = new Line(myPolyline[nextIndex], endBisector * dist / edgeSine);
			double a;
			double b;
			// The final true limits the test to the finite ray segments, within 1E-05.
			if (Intersection.LineLine(startLine, endLine, out a, out b, 1E-05, true))
			{
				// This overload tests infinite lines and fails only when they are parallel, so
				// parallel neighbouring edges block the merge.
				Line prevEdgeLine = new Line(myPolyline[i], myPolyline[i] - myPolyline[myPolyline.Count - 2]);
				endLine = new Line(myPolyline[nextIndex], myPolyline[nextIndex] - myPolyline[(nextIndex + 1) % myPolyline.Count]);
				if (Intersection.LineLine(prevEdgeLine, endLine, out a, out b))
				{
					// The last point still equals the old point 0, so (0,0) and (2,0) give (1,0);
					// both removals then leave an open ring.
					myPolyline[i] = (myPolyline[nextIndex] + myPolyline[myPolyline.Count - 1]) / 2.0;
					myPolyline.RemoveAt(nextIndex);
					myPolyline.RemoveAt(myPolyline.Count - 1);
				}
			}
			// Drops the closing duplicate so the loop can wrap its indices with modulo Count.
			if (myPolyline.Count > 1 && myPolyline[0] == myPolyline[myPolyline.Count - 1])
			{
				myPolyline.RemoveAt(myPolyline.Count - 1);
			}
			// A merge shortens the list mid-loop, and the merged point is not retested against its
			// new neighbour in this pass.
			for (int j = i; j < myPolyline.Count; j++)
			{
				nextIndex = (j + 1) % myPolyline.Count;
				int prevIndex = ((j - 1 < 0) ? (myPolyline.Count - 1) : (j - 1));
				startBisector = GetBisector(myPolyline[j], myPolyline[prevIndex], myPolyline[nextIndex]);
				endBisector = GetBisector(myPolyline[nextIndex], myPolyline[j], myPolyline[(nextIndex + 1) % myPolyline.Count]);
				edgeDirection = myPolyline[nextIndex] - myPolyline[j];
				unitized = edgeDirection.Unitize();
				edgeSine = Math.Abs(edgeDirection.X * startBisector.Y - edgeDirection.Y * startBisector.X);
				startLine = new Line(myPolyline[j], startBisector * dist / edgeSine);
				edgeDirection = myPolyline[(nextIndex + 1) % myPolyline.Count] - myPolyline[nextIndex];
				unitized = edgeDirection.Unitize();
				edgeSine = Math.Abs(edgeDirection.X * endBisector.Y - edgeDirection.Y * endBisector.X);
				endLine = new Line(myPolyline[nextIndex], endBisector * dist / edgeSine);
				if (Intersection.LineLine(startLine, endLine, out a, out b, 1E-05, true))
				{
					Line prevEdgeLine = new Line(myPolyline[j], myPolyline[j] - myPolyline[prevIndex]);
					endLine = new Line(myPolyline[nextIndex], myPolyline[nextIndex] - myPolyline[(nextIndex + 1) % myPolyline.Count]);
					if (Intersection.LineLine(prevEdgeLine, endLine, out a, out b))
					{
						myPolyline[j] = (myPolyline[j] + myPolyline[nextIndex]) / 2.0;
						myPolyline.RemoveAt(nextIndex);
					}
				}
			}
			// Appends point 0 again only when asked and while the ring is open.
			if (closePolyline && (myPolyline[0] - myPolyline.Last).Length > 0.0)
			{
				myPolyline.Add(myPolyline[0]);
			}
			return myPolyline;
		}

		/// <summary>
		/// Tests pairs of segments i &lt; j in XY. On a hit it cuts out the points between them,
		/// inserting the crossing when IntersectRays returns 0.
		/// </summary>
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
					Point2d startI = new Point2d(myPolyline[i]);
					Vector2d dirI = new Vector2d(myPolyline[i + 1].X - startI.X, myPolyline[i + 1].Y - startI.Y);
					Point2d startJ = new Point2d(myPolyline[j]);
					Vector2d dirJ = new Vector2d(myPolyline[j + 1].X - startJ.X, myPolyline[j + 1].Y - startJ.Y);
					Point2d crossing = default(Point2d);
					// Results of -1 or less skip the pair.
					int hitKind = IntersectRays(startI, dirI, startJ, dirJ, ref crossing);
					if (hitKind <= -1)
					{
						continue;
					}
					// With count 7, i = 1 and j = 4, this keeps points 0 and 1, the crossing if
					// any, then points 5 and 6.
					List<Point3d> trimmedPoints = new List<Point3d>();
					for (int k = 0; k <= i; k++)
					{
						trimmedPoints.Add(myPolyline[k]);
					}
					if (hitKind == 0)
					{
						// The crossing gets Z = 0 whatever height the other points have.
						trimmedPoints.Add(new Point3d(crossing.X, crossing.Y, 0.0));
					}
					for (int l = j + 1; l < count; l++)
					{
						trimmedPoints.Add(myPolyline[l]);
					}
					// After the increment, the scan of the shortened polyline resumes at segment i
					// + 2.
					j = i + 1;
					myPolyline = new Polyline(trimmedPoints);
					count = myPolyline.Count;
				}
			}
			return myPolyline.ToNurbsCurve();
		}
	}
}
