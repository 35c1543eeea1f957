// The host's part for the Grasshopper components, from the command line: loads rn_grasshopper.gha,
// fills the document from a text file, solves the components named on the command line in order
// (through GH_Solver, as the add-on does) and prints each one's messages and outputs.
//
//   GrasshopperHost document.txt Component input=value ... [Component input=value ...]
//
// A component is named by its name, nickname or class name; an input by its name or nickname
// (an input given twice gets both values). A value is text (a number, x,y,z, a named value),
// `@all` or `@1,2` for document objects (numbered from 1 in file order), or `@Component.Output`
// (`@Component` for its first output) for what an earlier component gave.
// The document has one object a line: `curve x,y,z x,y,z ...` (closed when the last point repeats
// the first), `box x,y,z x,y,z` (a solid from two corners); `#` starts a comment. Geometry is
// printed in the same format; groups and messages as comments; other values as their text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;

namespace GrasshopperHost
{
    static class Program
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: GrasshopperHost document.txt Component input=value ... [Component input=value ...]");
                return 2;
            }
            try
            {
                Run(args);
                return 0;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IOException)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        static void Run(string[] args)
        {
            string dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            Assembly gha = Assembly.LoadFrom(Path.Combine(dir, "rn_grasshopper.gha"));
            List<Type> types = gha.GetTypes().Where(t => typeof(GH_Component).IsAssignableFrom(t) && !t.IsAbstract).ToList();

            var documentObjects = new List<IGH_GeometricGoo>();
            foreach (GeometryBase geometry in ReadDocument(args[0]))
            {
                Guid id = RhinoDoc.ActiveDoc.Objects.Add(geometry);
                documentObjects.Add(Goo(geometry.Duplicate(), id));
            }

            var solved = new List<KeyValuePair<GH_Component, IReadOnlyList<IReadOnlyList<object>>>>();
            for (int a = 1; a < args.Length;)
            {
                Type type = types.FirstOrDefault(t => Named((GH_Component)Activator.CreateInstance(t), args[a]));
                if (type == null)
                {
                    throw new ArgumentException("no component " + args[a] + "; there are: " + string.Join(", ", types.Select(t => ((GH_Component)Activator.CreateInstance(t)).Name)));
                }
                var component = (GH_Component)Activator.CreateInstance(type);
                var inputs = component.Params.Input.Select(p => (List<object>)null).ToArray();
                for (a++; a < args.Length && args[a].Contains("="); a++)
                {
                    string name = args[a].Substring(0, args[a].IndexOf('='));
                    string value = args[a].Substring(name.Length + 1);
                    int index = component.Params.Input.FindIndex(p => Same(p.Name, name) || Same(p.NickName, name));
                    if (index < 0)
                    {
                        throw new ArgumentException(component.Name + " has no input " + name + "; it has: " + string.Join(", ", component.Params.Input.Select(p => p.Name + " (" + p.NickName + ")")));
                    }
                    (inputs[index] = inputs[index] ?? new List<object>()).AddRange(Values(value, documentObjects, solved));
                }
                var outputs = GH_Solver.Solve(component, inputs);
                solved.Add(new KeyValuePair<GH_Component, IReadOnlyList<IReadOnlyList<object>>>(component, outputs));
                Print(component, outputs);
            }
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static bool Named(GH_Component component, string name) => Same(component.Name, name) || Same(component.NickName, name) || Same(component.GetType().Name, name);

        static IEnumerable<object> Values(string value, List<IGH_GeometricGoo> document, List<KeyValuePair<GH_Component, IReadOnlyList<IReadOnlyList<object>>>> solved)
        {
            if (!value.StartsWith("@"))
            {
                return new object[] { value };
            }
            string reference = value.Substring(1);
            if (Same(reference, "all"))
            {
                return document.Select(g => g.DuplicateGeometry());
            }
            if (reference.Length > 0 && char.IsDigit(reference[0]))
            {
                return reference.Split(',').Select(n => int.Parse(n, Inv)).Select(n => n >= 1 && n <= document.Count ? document[n - 1].DuplicateGeometry() : throw new ArgumentException("no document object " + n)).ToList();
            }
            string[] parts = reference.Split(new[] { '.' }, 2);
            var earlier = solved.LastOrDefault(s => Named(s.Key, parts[0]));
            if (earlier.Key == null)
            {
                throw new ArgumentException("no earlier component " + parts[0]);
            }
            int output = parts.Length == 1 ? 0 : earlier.Key.Params.Output.FindIndex(p => Same(p.Name, parts[1]) || Same(p.NickName, parts[1]));
            if (output < 0)
            {
                throw new ArgumentException(earlier.Key.Name + " has no output " + parts[1]);
            }
            return earlier.Value[output];
        }

        static IEnumerable<GeometryBase> ReadDocument(string path)
        {
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                List<Point3d> points = words.Skip(1).Select(Point).ToList();
                if (words[0] == "curve" && points.Count >= 2)
                {
                    yield return new PolylineCurve(points);
                }
                else if (words[0] == "box" && points.Count == 2)
                {
                    yield return Brep.CreateFromBox(new BoundingBox(points[0], points[1]));
                }
                else
                {
                    throw new FormatException("not a document line: " + raw);
                }
            }
        }

        static Point3d Point(string text)
        {
            double[] c = text.Split(',').Select(n => double.Parse(n, Inv)).ToArray();
            return new Point3d(c[0], c[1], c.Length > 2 ? c[2] : 0.0);
        }

        static IGH_GeometricGoo Goo(GeometryBase geometry, Guid id)
        {
            IGH_GeometricGoo goo = geometry is Curve curve ? new GH_Curve(curve) : (IGH_GeometricGoo)new GH_Brep((Brep)geometry);
            goo.ReferenceID = id;
            return goo;
        }

        static void Print(GH_Component component, IReadOnlyList<IReadOnlyList<object>> outputs)
        {
            Console.WriteLine("# " + component.Name);
            foreach (GH_RuntimeMessageLevel level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning })
            {
                foreach (string message in component.RuntimeMessages(level))
                {
                    Console.WriteLine("# " + level.ToString().ToLowerInvariant() + ": " + message);
                }
            }
            for (int i = 0; i < outputs.Count; i++)
            {
                Console.WriteLine("# " + component.Params.Output[i].Name + ": " + outputs[i].Count + " item(s)");
                foreach (object item in outputs[i])
                {
                    PrintItem(item);
                }
            }
        }

        static void PrintItem(object item)
        {
            if (item is GH_GeometryGroup group)
            {
                Console.WriteLine("# group of " + group.Objects.Count);
                group.Objects.ForEach(PrintItem);
            }
            else if (item is IGH_GeometricGoo goo && goo.CastTo(out GeometryBase geometry) || (geometry = item as GeometryBase) != null)
            {
                Console.WriteLine(Format(geometry));
            }
            else
            {
                Console.WriteLine(Convert.ToString(item, Inv).TrimEnd());
            }
        }

        static string Format(GeometryBase geometry)
        {
            if (geometry is Curve curve && curve.TryGetPolyline(out Polyline polyline))
            {
                return "curve " + string.Join(" ", polyline.Select(Format));
            }
            if (geometry is Brep brep)
            {
                BoundingBox box = brep.GetBoundingBox(true);
                Func<Point3d, bool> corner = p => Near(p.X, box.Min.X, box.Max.X) && Near(p.Y, box.Min.Y, box.Max.Y) && Near(p.Z, box.Min.Z, box.Max.Z);
                if (brep.Faces.Count == 6 && brep.Edges.All(e => corner(e.PointAtStart) && corner(e.PointAtEnd)))
                {
                    return "box " + Format(box.Min) + " " + Format(box.Max);
                }
                return "# solid of " + brep.Faces.Count + " faces, by its edges:" + Environment.NewLine + string.Join(Environment.NewLine, brep.Edges.Select(e => Format(e)));
            }
            return "# " + geometry.GetType().Name + " " + Format(geometry.GetBoundingBox(true).Min) + " " + Format(geometry.GetBoundingBox(true).Max);
        }

        static bool Near(double v, double a, double b) => Math.Abs(v - a) < 1e-6 || Math.Abs(v - b) < 1e-6;

        static string Format(Point3d p) => string.Format(Inv, "{0},{1},{2}", Round(p.X), Round(p.Y), Round(p.Z));

        static double Round(double v) => Math.Round(v, 6) == 0 ? 0 : Math.Round(v, 6);
    }
}
