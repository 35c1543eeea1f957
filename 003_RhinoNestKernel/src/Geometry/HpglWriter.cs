/*
 * Converts Rhino curves into text lines and writes them to a file. WriteHpglFile overwrites the
 * file with four header lines from StringTable, the last one formatted with the stock value. It
 * then asks TryGetHpglLines for each curve. That method flattens the curve to a polyline and
 * returns a framing line, one line per vertex with coordinates divided by xScale and rounded to
 * integers, and the framing line again.
 */
using RhinoNestKernel.Kernel.Items;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Geometry
{
    [Rhino.Commands.CommandStyleAttribute(Rhino.Commands.Style.ScriptRunner)]
    static internal class HpglWriter
    {
        internal static bool TryGetHpglLines(Rhino.Geometry.Curve curve, ref string[] res)
        {
            var linesList = new List<string>();
            if (curve == null) return false;            
            // Flattening uses the active document's absolute tolerance, so the vertex count
            // depends on the open document. A null result means the curve could not be
            // approximated.
            var poly = curve.ToPolyline(0, 0, 0.0, 0.0, 0.0, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, 0.0, 0.0, true);
            if (poly == null) return false;
            poly.TryGetPolyline(out var points);
            if(points == null) return false;
            linesList.Add(StringTable.ReadString(4627));
            linesList.Add(StringTable.ReadString(4638));

            // The first vertex uses one format template and every later vertex uses another. Both
            // take X then Y, each divided by xScale, so X = 1.0 becomes 40.
            linesList.Add(string.Format(StringTable.ReadString(4645), 
                Convert.ToInt32(points[0].X/xScale), 
                Convert.ToInt32(points[0].Y/xScale)));
            for (int i = 1; i < points.Count; i++)
            {
                linesList.Add(string.Format(StringTable.ReadString(4668),
                    Convert.ToInt32(points[i].X / xScale),
                    Convert.ToInt32(points[i].Y / xScale)));
            }
            linesList.Add(StringTable.ReadString(4638));
            res = linesList.ToArray();
            return true;
        }

        internal static bool WriteHpglFile(string strPath, Rhino.Geometry.Curve[] curves, float stock)
        {
            if (curves == null) return false;                                    
            
            var sw = new StreamWriter(strPath, false);
            sw.WriteLine(StringTable.ReadString(4691));
            sw.WriteLine(StringTable.ReadString(4698));
            sw.WriteLine(StringTable.ReadString(4705));
            // Invariant culture keeps a dot as the decimal separator whatever the machine locale.
            sw.WriteLine(string.Format(StringTable.ReadString(4712), stock.ToString(CultureInfo.InvariantCulture)));
            foreach (var curve in curves)
            {
                string[] res = null;
                // Null curves and curves that cannot be flattened are skipped, and the method
                // still returns true.
                if(TryGetHpglLines(curve, ref res))
                { 
                    foreach (var str in res)
                    {
                        sw.WriteLine(str);
                    }                    
                }
            }
            sw.Close();
            return true;

        }
        internal const string Extension = "hpgl";
        private const double xScale = 0.025;
    }
}
