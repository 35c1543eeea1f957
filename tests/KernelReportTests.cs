using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Geometry;
using Rhino;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using RhinoNestKernel.Report;
using Xunit;
using static Tests.NestingTests;

namespace Tests
{
    /// <summary>Nested sheets laid out on the document and written out as reports.</summary>
    [Collection("RhinoDoc")]
    public class KernelReportTests
    {
        static readonly BoundingBox First = new BoundingBox(new Point3d(0, 0, 0), new Point3d(100, 80, 0));

        /// <summary>Document parts (a frame with a hole, a disc, a bar; two copies each) nested on a 100 by 80 and a 120 by 90 sheet.</summary>
        static (SheetLayout layout, ObjectManager objects, List<Guid> ids) Nested()
        {
            var doc = RhinoDoc.ActiveDoc;
            var ids = new[] { Rect(2000, 0, 60, 30), Rect(2005, 5, 10, 10), Circle(2100, 15, 15), Rect(2200, 0, 70, 40) }.Select(c => doc.Objects.AddCurve(c)).ToList();
            var selection = new DocumentObjectSelection(doc);
            selection.AddObjects(ids.Select(id => doc.Objects.Find(id)));
            var objects = selection.ObjectsToNest;
            foreach (var part in objects.Objects.Values)
                part.Parameters = new RhinoNestObjectParameters(2, 0, ObjectOrientation.Fixed);
            var sheets = new List<RhinoNestSheet> { new RhinoNestSheet(Rect(500, 500, 100, 80), UnitSystem.None, true), new RhinoNestSheet(Rect(-300, 0, 120, 90), UnitSystem.None, true) };
            var parameters = RhinoNestNestingParameters.Default;
            parameters.TimeOut = 5;
            parameters.LimitVariants = 2;
            var layout = new SheetLayout(0, 10, 20);
            foreach (var result in new RhinoNestNestingFull().NestCollectingResults(objects, sheets, parameters))
                layout.AddSheet(result.Panel, result.Sheet, objects);
            Assert.Equal(2, layout.Count);
            Assert.Equal(6, layout.Sum(s => s.ObjectResults.Count));
            return (layout, objects, ids);
        }

        static BoundingBox Placed(SheetResult sheet)
        {
            var outline = sheet.Sheet.OriginalCurve.DuplicateCurve();
            outline.Transform(sheet.SheetTransform);
            return outline.GetBoundingBox(true);
        }

        static bool Within(BoundingBox outer, BoundingBox inner) =>
            inner.Min.X > outer.Min.X - 1e-6 && inner.Min.Y > outer.Min.Y - 1e-6 && inner.Max.X < outer.Max.X + 1e-6 && inner.Max.Y < outer.Max.Y + 1e-6;

        [Fact]
        public void SheetsAreLaidOutInRowsAndPlacedInTheDocument()
        {
            var (layout, objects, ids) = Nested();
            var doc = RhinoDoc.ActiveDoc;

            // In a row: the first at the origin, the next 10 to its right, tops level.
            AssertBox(First, Placed(layout[0]));
            AssertBox(new BoundingBox(new Point3d(110, -10, 0), new Point3d(230, 80, 0)), Placed(layout[1]));
            // One sheet a row: the next row 20 below the lowest sheet.
            layout.ArrangeSheets(10, 20, 1);
            AssertBox(First, Placed(layout[0]));
            AssertBox(new BoundingBox(new Point3d(0, -110, 0), new Point3d(120, -20, 0)), Placed(layout[1]));
            // The report data counts the copies and the share of the sheet they cover.
            foreach (var sheet in layout)
            {
                Assert.Equal(sheet.ObjectResults.Count, sheet.ReportData.ObjectCount);
                Assert.Equal(sheet.ObjectResults.Sum(r => objects.Objects[r.ItemIdent].Area) / sheet.Sheet.AreaFromCurve() * 100, sheet.ReportData.Optimization, 6);
            }

            // The sheets' outlines, and a copy of each part's objects on its placed sheet.
            var before = new HashSet<Guid>(doc.Objects.Select(o => o.Id));
            Assert.True(layout.ExportToDocument(doc, objects));
            var added = doc.Objects.Where(o => !before.Contains(o.Id)).Select(o => o.Geometry.GetBoundingBox(true)).ToList();
            int objectsPerCopy(int item) => objects.GetRhinoObjectIds(item).Count;
            Assert.Equal(2 + layout.Sum(s => s.ObjectResults.Sum(r => objectsPerCopy(r.ItemIdent))), added.Count);
            foreach (var sheet in layout)
            {
                var box = Placed(sheet);
                Assert.Single(added, b => b.Min.DistanceTo(box.Min) < 1e-6 && b.Max.DistanceTo(box.Max) < 1e-6);
                Assert.Equal(sheet.ObjectResults.Sum(r => objectsPerCopy(r.ItemIdent)) + 1, added.Count(b => Within(box, b)));
            }
            foreach (var o in doc.Objects.Where(o => !before.Contains(o.Id) || ids.Contains(o.Id)).ToList())
                doc.Objects.Delete(o.Id, true);
        }

        [Fact]
        public void ReportWritesAPreviewAndTheCurvesOfEachSheet()
        {
            var (layout, objects, ids) = Nested();
            var doc = RhinoDoc.ActiveDoc;
            var folder = Path.Combine(Path.GetTempPath(), "kernel-report-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            int count = doc.Objects.Count();
            Func<string, ReportTarget, ReportResult> write = (name, target) =>
            {
                var writer = new SheetReportWriter(Path.Combine(folder, name), target, doc, objects, layout);
                writer.SetOffset(new PointF(0, 0));
                return writer.WriteReport();
            };

            // The file extensions are hidden texts: each sheet's file is the base path and its number.
            Assert.Equal(ReportResult.Success, write("both", ReportTarget.JPG | ReportTarget.SVG));
            Assert.Equal(ReportResult.Success, write("hpgl", ReportTarget.HPGL));
            for (int i = 0; i < 2; i++)
            {
                var sheet = layout[i];
                var copies = sheet.ObjectResults.Select(r => objects.Objects[r.ItemIdent]).ToList();
                // JPG and SVG went to the same name, the SVG last: one path for the sheet, and
                // each copy's outline and contained curves, in a frame the sheet's size.
                var svg = XElement.Load(Path.Combine(folder, "both" + (i + 1)));
                Assert.Equal(sheet.Sheet.LenX().ToString(), svg.Attribute("width").Value);
                Assert.Equal(sheet.Sheet.LenY().ToString(), svg.Attribute("height").Value);
                Assert.Equal(1 + copies.Sum(c => 1 + c.ContainedCurves.Count()), svg.Elements().Count());
                // The HPGL words are hidden texts: a blank line for each command (head, then each
                // curve's commands). The curves are the sheet's outline and each copy's outline and
                // contained curves, all on the sheet moved to the offset.
                var hpgl = (Curve[])typeof(SheetReportWriter).GetMethod("BuildHpglCurves", PluginJobTests.Any).Invoke(new SheetReportWriter(folder, ReportTarget.HPGL, doc, objects, layout),
                    new object[] { sheet, new PointF(-(float)sheet.Sheet.Min.X, -(float)sheet.Sheet.Min.Y) });
                Assert.Equal(1 + copies.Sum(c => 1 + c.ContainedCurves.Count()), hpgl.Length);
                Assert.All(hpgl, c => Assert.True(Within(new BoundingBox(Point3d.Origin, new Point3d(sheet.Sheet.LenX(), sheet.Sheet.LenY(), 0)), c.GetBoundingBox(true))));
                string[] lines = null;
                Assert.Equal(Enumerable.Repeat("", 4 + hpgl.Sum(c => HpglWriter.TryGetHpglLines(c, ref lines) ? lines.Length : 0)),
                    File.ReadAllLines(Path.Combine(folder, "hpgl" + (i + 1))));
            }
            // The preview drawn with its parts, on a landscape page.
            Assert.Equal(ReportResult.Success, write("jpg", ReportTarget.JPG));
            for (int i = 0; i < 2; i++)
                using (var page = new Bitmap(Path.Combine(folder, "jpg" + (i + 1))))
                {
                    Assert.Equal(new Size(2970, 2100), page.Size);
                    int dark = 0;
                    for (int x = 60; x < 2910; x += 2)
                        for (int y = 290; y < 1800; y += 2)
                            dark += page.GetPixel(x, y).R < 128 ? 1 : 0;
                    Assert.True(dark > 500, "dark pixels " + dark);
                }
            // Formats written by host scripts fail: the scripts are hidden texts.
            Assert.Equal(ReportResult.PDF, write("pdf", ReportTarget.PDF));
            // The temporary curves are gone again.
            Assert.Equal(count, doc.Objects.Count());
            Directory.Delete(folder, true);
            foreach (var id in ids)
                doc.Objects.Delete(id, true);
        }
    }

    /// <summary>The renderers' and writers' own rules, and the XML store with its hidden names.</summary>
    public class KernelReportRuleTests
    {
        [Fact]
        public void RenderersFitTheDrawingToTheImage()
        {
            // A 2:1 sheet thumbnail, filled, centred in a square image with a pixel to spare.
            var sheet = new Polyline(new[] { new Point3d(0, 0, 0), new Point3d(200, 0, 0), new Point3d(200, 100, 0), new Point3d(0, 100, 0), new Point3d(0, 0, 0) });
            using (var image = (Bitmap)PolylineRenderer.RenderPolyline(sheet, 100, 100, Color.Red))
            {
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(2, 30).ToArgb());
                Assert.Equal(0, image.GetPixel(50, 20).A);
                Assert.Equal(0, image.GetPixel(50, 80).A);
            }
            // Outlines drawn as lines: the sheet's edge and the part's edge, nothing inside.
            var curves = new List<NurbsCurve> { Rect(0, 0, 100, 80).ToNurbsCurve(), Rect(40, 30, 20, 20).ToNurbsCurve() };
            using (var image = (Bitmap)PolylineRenderer.RenderCurves(curves, 102, 82))
            {
                Assert.True(image.GetPixel(51, 1).A > 0 && image.GetPixel(41, 40).A > 0 && image.GetPixel(51, 31).A > 0);
                Assert.Equal(0, image.GetPixel(51, 41).A);
                Assert.Equal(0, image.GetPixel(20, 20).A);
            }
            Assert.Null(PolylineRenderer.RenderPolylineGroups(new PolylinePreview[0], 10, 10));
        }

        [Fact]
        public void HpglWriterWritesALinePerPointAndSkipsWhatIsNoCurve()
        {
            var path = Path.GetTempFileName();
            Assert.False(HpglWriter.WriteHpglFile(path, null, 0.1f));
            // Head (4), then per curve: two lines, one per point (5 and 2), one after.
            Assert.True(HpglWriter.WriteHpglFile(path, new Curve[] { Rect(0, 0, 10, 10), null, new LineCurve(new Point3d(0, 0, 0), new Point3d(5, 0, 0)) }, 0.1f));
            Assert.Equal(4 + 8 + 5, File.ReadAllLines(path).Length);
            File.Delete(path);
        }

        [Fact]
        public void XmlStoreRefusesToWriteOrReadWithItsHiddenElementNames()
        {
            var folder = Path.Combine(Path.GetTempPath(), "kernel-xml-" + Guid.NewGuid().ToString("N"));
            var sheets = new List<RhinoNestSheet> { new RhinoNestSheet(Rect(0, 0, 100, 80), UnitSystem.None, true) };
            // A bare file name is refused before anything is written.
            Assert.False(NestingXmlStore.SaveSheets("sheets.xml", sheets));
            // The element names are hidden texts, and an empty name is no XML name: the writers throw.
            Assert.Throws<ArgumentException>(() => NestingXmlStore.SaveSheets(Path.Combine(folder, "sheets.xml"), sheets));
            Assert.Throws<ArgumentException>(() => NestingXmlStore.SaveParameters(Path.Combine(folder, "parameters.xml"), RhinoNestNestingParameters.Default));
            // Reading: the sheet list reports failure, the parameters throw; a missing file is false.
            var file = Path.Combine(folder, "any.xml");
            File.WriteAllText(file, "<list><item>1</item></list>");
            Assert.False(NestingXmlStore.TryLoadSheets(file, out var loaded));
            Assert.Empty(loaded);
            Assert.Throws<ArgumentException>(() => NestingXmlStore.TryLoadParameters(file, out _));
            Assert.False(NestingXmlStore.TryLoadParameters(Path.Combine(folder, "none.xml"), out var parameters));
            Assert.Null(parameters);
            Directory.Delete(folder, true);
        }
    }
}
