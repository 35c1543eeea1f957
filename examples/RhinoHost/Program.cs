// The start: a small WinForms program that does for the plug-in what the CAD host does. It makes
// the document from a text file, loads RhinoNest.rhp, shows the registered panels and runs the
// command line from standard input; at the end it shuts the plug-in down and writes the document.
//
//   RhinoHost [document.txt] [-o out.txt]
//
// Document format, one object a line ('#' starts a comment):
//   curve x,y,z x,y,z ...   a polyline; closed when the last point repeats the first
//   box x,y,z x,y,z         a solid box between two corners
// The document is written back in the same format: curves as their points, breps as 'box' when
// they are boxes and else as their edges (one 'curve' line each); text dots and texts as a comment
// line with their text and place, other objects (meshes) as a comment line naming them.
//
// Command line: each line runs a command by its English name; the command's prompts read the
// lines that follow. 'Options' shows the plug-in's options pages, 'Exit' (or the end of input)
// ends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Rhino;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.UI;

namespace RhinoHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string documentPath = null, outputPath = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "-o" && i + 1 < args.Length)
                    outputPath = args[++i];
                else
                    documentPath = args[i];
            }

            var doc = RhinoDoc.ActiveDoc;
            if (documentPath != null)
                DocumentFile.Read(File.ReadAllLines(documentPath), doc);

            // Standard input is read beside the message loop; commands and their prompts take the
            // lines in turn through Console.In.
            Console.SetIn(new LineQueueReader(Console.In, Thread.CurrentThread));

            var plugIn = PlugIn.Load(Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RhinoNest.rhp")));
            if (plugIn == null)
                return 1;
            RhinoApp.WriteLine(plugIn.Name + " " + plugIn.Version + " loaded");

            foreach (var panel in Panels.RegisteredPanels)
                ShowWindow(panel.Caption, (Control)Activator.CreateInstance(panel.PanelType), new Size(220, 560));

            while (true)
            {
                RhinoApp.WriteLine("Command:");
                var line = Console.In.ReadLine();
                if (line == null || line.Trim().Equals("Exit", StringComparison.OrdinalIgnoreCase))
                    break;
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                if (line.Equals("Options", StringComparison.OrdinalIgnoreCase))
                    ShowOptions(plugIn);
                else
                    RhinoApp.RunScript(line, false);
            }

            plugIn.Shutdown();
            if (outputPath == null)
                DocumentFile.Write(Console.Out, doc);
            else
                using (var writer = new StreamWriter(outputPath))
                    DocumentFile.Write(writer, doc);
            return 0;
        }

        private static void ShowWindow(string caption, Control control, Size size)
        {
            var form = new Form { Text = caption, ClientSize = size };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
        }

        // The options pages, one tab each (child pages after their parent).
        private static void ShowOptions(PlugIn plugIn)
        {
            var tabs = new TabControl();
            var pages = new Queue<OptionsDialogPage>(plugIn.GetOptionsPages());
            while (pages.Count > 0)
            {
                var page = pages.Dequeue();
                var tab = new TabPage(page.EnglishPageTitle);
                if (page.PageControl is Control control)
                {
                    control.Dock = DockStyle.Fill;
                    tab.Controls.Add(control);
                }
                tabs.TabPages.Add(tab);
                page.Children.ForEach(pages.Enqueue);
            }
            ShowWindow("Options", tabs, new Size(420, 360));
        }
    }

    /// <summary>
    /// Console.In for the commands: lines of standard input, read on a background thread. While
    /// the main thread waits for a line it keeps the windows working (message loop).
    /// </summary>
    internal class LineQueueReader : TextReader
    {
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
        private readonly Thread _mainThread;

        public LineQueueReader(TextReader input, Thread mainThread)
        {
            _mainThread = mainThread;
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    _lines.Add(line);
                _lines.CompleteAdding();
            }) { IsBackground = true }.Start();
        }

        public override string ReadLine()
        {
            string line;
            if (Thread.CurrentThread != _mainThread)
                return _lines.TryTake(out line, Timeout.Infinite) ? line : null;
            while (!_lines.TryTake(out line, 20))
            {
                if (_lines.IsCompleted)
                    return null;
                Application.DoEvents();
            }
            return line;
        }
    }

    /// <summary>The document's text format (see the top of this file).</summary>
    internal static class DocumentFile
    {
        public static void Read(IEnumerable<string> lines, RhinoDoc doc)
        {
            var number = 0;
            foreach (var raw in lines)
            {
                number++;
                var comment = raw.IndexOf('#');
                var words = (comment < 0 ? raw : raw.Substring(0, comment)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                var points = words.Skip(1).Select(ParsePoint).ToList();
                if (points.Any(p => p == null))
                    RhinoApp.WriteLine("line " + number + ": a point is not x,y or x,y,z");
                else if (words[0] == "curve" && points.Count >= 2)
                    doc.Objects.AddCurve(new PolylineCurve(points.Select(p => p.Value)));
                else if (words[0] == "box" && points.Count == 2)
                    doc.Objects.Add(Brep.CreateFromBox(new BoundingBox(points[0].Value, points[1].Value)));
                else
                    RhinoApp.WriteLine("line " + number + ": not 'curve' with two or more points or 'box' with two corners");
            }
        }

        public static void Write(TextWriter writer, RhinoDoc doc)
        {
            foreach (var obj in doc.Objects)
            {
                if (obj.Geometry is Curve curve)
                    writer.WriteLine(CurveLine(curve));
                else if (obj.Geometry is Brep brep)
                {
                    if (IsBox(brep, out var box))
                        writer.WriteLine("box " + Format(box.Min) + " " + Format(box.Max));
                    else
                        foreach (var edge in brep.Edges)
                            writer.WriteLine(CurveLine(edge));
                }
                else if (obj.Geometry is TextDot dot)
                    writer.WriteLine("# text dot \"" + dot.Text + "\" at " + Format(dot.Point));
                else if (obj.Geometry is TextEntity text)
                    writer.WriteLine("# text \"" + text.Text + "\" at " + Format(text.Plane.Origin) + ", height " + text.TextHeight.ToString("0.######", CultureInfo.InvariantCulture));
                else
                    writer.WriteLine("# " + obj.Geometry?.GetType().Name + " (not written)");
            }
        }

        private static string CurveLine(Curve curve)
        {
            curve.TryGetPolyline(out var polyline);
            return "curve " + string.Join(" ", polyline.Select(Format));
        }

        // Six faces whose corners are all corners of the bounding box.
        private static bool IsBox(Brep brep, out BoundingBox box)
        {
            box = brep.GetBoundingBox(true);
            var corners = box.GetCorners();
            return brep.Faces.Count == 6 && brep.IsSolid &&
                   brep.Edges.All(e => corners.Any(c => c.DistanceTo(e.PointAtStart) < 1e-9) && corners.Any(c => c.DistanceTo(e.PointAtEnd) < 1e-9));
        }

        // Null when the text is not x,y or x,y,z.
        private static Point3d? ParsePoint(string text)
        {
            var parts = text.Split(',');
            var values = new double[3];
            if (parts.Length < 2 || parts.Length > 3)
                return null;
            for (var i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return null;
            return new Point3d(values[0], values[1], values[2]);
        }

        private static string Format(Point3d point)
        {
            return string.Join(",", new[] { point.X, point.Y, point.Z }.Select(v => v.ToString("0.######", CultureInfo.InvariantCulture)));
        }
    }
}
