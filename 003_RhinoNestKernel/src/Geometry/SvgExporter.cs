using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Geometry
{
    /// <summary>
    /// Writes the curves of document objects to an SVG file, one path each, in model units with
    /// the y axis turned down as SVG has it. Objects that are not curves are left out.
    /// </summary>
    static internal class SvgExporter
    {
        internal static bool ExportCurves(List<Rhino.DocObjects.ObjRef> objects, string path)
        {
            var tolerance = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            var polylines = new List<Rhino.Geometry.Polyline>();
            foreach (var objRef in objects)
            {
                var curve = objRef?.Object()?.Geometry as Rhino.Geometry.Curve;
                var poly = curve?.ToPolyline(0, 0, 0.0, 0.0, 0.0, tolerance, 0.0, 0.0, true);
                if (poly != null && poly.TryGetPolyline(out var points)) polylines.Add(points);
            }
            if (polylines.Count == 0) return false;

            var all = polylines.SelectMany(p => p).ToList();
            double minX = all.Min(p => p.X), maxX = all.Max(p => p.X);
            double minY = all.Min(p => p.Y), maxY = all.Max(p => p.Y);
            Func<double, string> f = v => v.ToString("0.####", CultureInfo.InvariantCulture);

            var svg = new StringBuilder();
            svg.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            svg.AppendFormat("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\" viewBox=\"0 0 {0} {1}\">",
                f(maxX - minX), f(maxY - minY)).AppendLine();
            foreach (var points in polylines)
            {
                svg.Append("<path fill=\"none\" stroke=\"black\" d=\"");
                for (int i = 0; i < points.Count; i++)
                    svg.Append(i == 0 ? "M" : " L").Append(f(points[i].X - minX)).Append(' ').Append(f(maxY - points[i].Y));
                if (points.IsClosed) svg.Append(" Z");
                svg.AppendLine("\"/>");
            }
            svg.AppendLine("</svg>");
            try
            {
                File.WriteAllText(path, svg.ToString());
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
