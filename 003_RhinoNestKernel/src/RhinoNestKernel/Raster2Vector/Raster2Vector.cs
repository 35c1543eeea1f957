using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Rhino.Geometry;

namespace RhinoNestKernel.Raster2Vector
{
    /// <summary>
    /// Traces the dark regions of a picture into closed polylines. One pixel is one model unit,
    /// the picture's bottom left corner is the origin and y points up (row 0 is at y = height).
    /// Outer boundaries run counter-clockwise, the boundaries of holes clockwise.
    /// </summary>
    public class Raster2Vector
    {
        // Luminance below this (the middle of 0..255) is dark.
        private const double DARK_LIMIT = 127.5;
        // Turn in degrees that makes a corner at sharpness 1 and at the highest sharpness.
        private const double CORNER_TURN_LOW = 65.0;
        private const double CORNER_TURN_HIGH = 40.0;
        private const double SHARPNESS_MAX = 40.0;
        // Pixel steps on each side of a vertex over which its turn is measured.
        private const int CORNER_REACH = 5;

        // Steps along the pixel grid: +x, +y, -x, -y (a left turn is the next one).
        private static readonly int[] DX = { 1, 0, -1, 0 };
        private static readonly int[] DY = { 0, 1, 0, -1 };
        // Pixel ahead on the left and ahead on the right of a vertex, per direction.
        private static readonly int[] LEFT_X = { 0, -1, -1, 0 };
        private static readonly int[] LEFT_Y = { 0, 0, -1, -1 };
        private static readonly int[] RIGHT_X = { 0, 0, -1, -1 };
        private static readonly int[] RIGHT_Y = { -1, 0, 0, -1 };

        private string _imageFile;
        private volatile bool _cancel;

        /// <summary>
        /// Raised on the computing thread when Compute starts.
        /// </summary>
        public event EventHandler OnCompute;

        /// <summary>
        /// Raised on the computing thread when Compute ends (finished, cancelled or failed).
        /// </summary>
        public event EventHandler OnComputeFinish;

        public Raster2Vector()
        {
            // The panel's defaults.
            SmoothFactor = 50;
            CleaningPixel = 1;
            CornerTolerance = 1;
            Tolerance = 0.25;
            Curves = new List<Curve>();
        }

        #region PROPERTIES

        /// <summary>
        /// The picture to trace. Setting it reads the picture (an unreadable file throws) and makes
        /// MeshImage; null or empty clears it.
        /// </summary>
        public string ImageFile
        {
            get { return _imageFile; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _imageFile = value;
                    MeshImage = null;
                    return;
                }

                int width;
                int height;
                using (Bitmap picture = LoadPicture(value))
                {
                    width = picture.Width;
                    height = picture.Height;
                }

                _imageFile = value;
                MeshImage = MakeImageMesh(width, height);
            }
        }

        /// <summary>
        /// Smoothing passes over every outline, 0 for none (the panel's slider gives 0..100).
        /// </summary>
        public int SmoothFactor { get; set; }

        /// <summary>
        /// Dark specks, and holes inside dark parts, of fewer pixels than this are removed.
        /// </summary>
        public int CleaningPixel { get; set; }

        /// <summary>
        /// Largest distance in pixels the simplified outlines may leave the smoothed ones.
        /// </summary>
        public double Tolerance { get; set; }

        /// <summary>
        /// Sharpness 0..40: 0 keeps no corner, every outline is smoothed through. From 1 on, a
        /// vertex whose outline turns by at least 65 degrees (1, right angles) down to 40 degrees
        /// (40) is a corner: it stays where it is and smoothing stops at it. Below 40 degrees
        /// the pixel stairs themselves would read as corners.
        /// </summary>
        public double CornerTolerance { get; set; }

        /// <summary>
        /// The closed polylines of the last Compute; empty before it and after a cancelled one.
        /// </summary>
        public List<Curve> Curves { get; private set; }

        /// <summary>
        /// A rectangle the size of the picture, (0,0) to (width,height); null without a picture.
        /// </summary>
        public Mesh MeshImage { get; private set; }

        #endregion

        #region METHODS

        /// <summary>
        /// Traces ImageFile with the current parameters into Curves.
        /// </summary>
        public void Compute()
        {
            _cancel = false;
            Curves = new List<Curve>();

            OnCompute?.Invoke(this, EventArgs.Empty);

            try
            {
                List<Curve> curves = Trace();

                // A cancel after the last check still leaves nothing.
                if (!_cancel)
                    Curves = curves;
            }
            catch (OperationCanceledException)
            {
                Curves = new List<Curve>();
            }
            finally
            {
                OnComputeFinish?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops a running Compute, which then leaves Curves empty.
        /// </summary>
        public void Cancel()
        {
            _cancel = true;
        }

        private void CheckCancel()
        {
            if (_cancel)
                throw new OperationCanceledException();
        }

        private List<Curve> Trace()
        {
            var curves = new List<Curve>();
            string file = _imageFile;
            if (string.IsNullOrEmpty(file))
                return curves;

            // Parameters are read once, the panel may change them while this runs.
            int passes = Math.Max(0, SmoothFactor);
            int minPixels = Math.Max(0, CleaningPixel);
            double tolerance = Math.Max(0.0, Tolerance);
            double cornerTurn = CornerTurn(CornerTolerance);

            int width;
            int height;
            bool[] dark;
            using (Bitmap picture = LoadPicture(file))
            {
                width = picture.Width;
                height = picture.Height;
                dark = ReadDarkPixels(picture);
            }

            RemoveSmallRegions(dark, width, height, true, minPixels);
            RemoveSmallRegions(dark, width, height, false, minPixels);

            foreach (Pt[] loop in TraceLoops(dark, width, height))
            {
                CheckCancel();

                Pt[] outline = Refine(loop, passes, tolerance, cornerTurn);
                var points = new List<Point3d>(outline.Length + 1);
                foreach (Pt point in outline)
                    points.Add(new Point3d(point.X, point.Y, 0.0));
                points.Add(points[0]);

                curves.Add(new PolylineCurve(points));
            }

            return curves;
        }

        #endregion

        #region PICTURE

        /// <summary>
        /// Reads the file into memory and returns a 32 bit copy, so the file is never locked.
        /// </summary>
        private static Bitmap LoadPicture(string path)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (Image image = Image.FromStream(stream))
                return Algoritms.CopyToArgb(image);
        }

        private static Mesh MakeImageMesh(int width, int height)
        {
            var mesh = new Mesh();
            mesh.Vertices.Add(new Point3f(0f, 0f, 0f));
            mesh.Vertices.Add(new Point3f(width, 0f, 0f));
            mesh.Vertices.Add(new Point3f(width, height, 0f));
            mesh.Vertices.Add(new Point3f(0f, height, 0f));
            mesh.Faces.AddFace(0, 1, 2, 3);
            return mesh;
        }

        /// <summary>
        /// Dark pixels, indexed [y * width + x] with y up (row 0 of the picture is y = height - 1).
        /// </summary>
        private bool[] ReadDarkPixels(Bitmap picture)
        {
            int width = picture.Width;
            int height = picture.Height;
            var dark = new bool[width * height];

            BitmapData data = picture.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                byte[] row = new byte[width * 4];
                for (int r = 0; r < height; r++)
                {
                    CheckCancel();
                    Marshal.Copy(data.Scan0 + r * data.Stride, row, 0, row.Length);

                    int y = height - 1 - r;
                    for (int x = 0; x < width; x++)
                    {
                        int i = x * 4;
                        double luminance = 0.114 * row[i] + 0.587 * row[i + 1] + 0.299 * row[i + 2];
                        // Transparent parts count as white paper.
                        double alpha = row[i + 3] / 255.0;
                        luminance = luminance * alpha + 255.0 * (1.0 - alpha);
                        dark[y * width + x] = luminance < DARK_LIMIT;
                    }
                }
            }
            finally
            {
                picture.UnlockBits(data);
            }

            return dark;
        }

        /// <summary>
        /// Flips regions of fewer than minPixels pixels: dark specks (8-connected, as the tracer
        /// joins dark pixels that touch at a corner) anywhere, light ones (4-connected) only when
        /// they are holes, not touching the picture's border.
        /// </summary>
        private void RemoveSmallRegions(bool[] dark, int width, int height, bool value, int minPixels)
        {
            if (minPixels <= 1)
                return;

            var seen = new bool[dark.Length];
            var region = new List<int>();
            var stack = new Stack<int>();

            for (int start = 0; start < dark.Length; start++)
            {
                if (start % width == 0)
                    CheckCancel();
                if (seen[start] || dark[start] != value)
                    continue;

                region.Clear();
                bool border = false;
                seen[start] = true;
                stack.Push(start);

                while (stack.Count > 0)
                {
                    int i = stack.Pop();
                    region.Add(i);
                    int x = i % width;
                    int y = i / width;
                    if (x == 0 || y == 0 || x == width - 1 || y == height - 1)
                        border = true;

                    for (int dy = -1; dy <= 1; dy++)
                    {
                        for (int dx = -1; dx <= 1; dx++)
                        {
                            if (dx == 0 && dy == 0)
                                continue;
                            if (!value && dx != 0 && dy != 0)
                                continue;

                            int nx = x + dx;
                            int ny = y + dy;
                            if (nx < 0 || ny < 0 || nx >= width || ny >= height)
                                continue;

                            int n = ny * width + nx;
                            if (seen[n] || dark[n] != value)
                                continue;

                            seen[n] = true;
                            stack.Push(n);
                        }
                    }
                }

                if (region.Count < minPixels && (value || !border))
                {
                    foreach (int i in region)
                        dark[i] = !value;
                }
            }
        }

        #endregion

        #region TRACING

        private static bool IsDark(bool[] dark, int width, int height, int x, int y)
        {
            // Outside the picture is light.
            return x >= 0 && y >= 0 && x < width && y < height && dark[y * width + x];
        }

        /// <summary>
        /// Follows the pixel edges between dark and light, dark on the left, into closed loops
        /// through the pixel corners: so outer boundaries come out counter-clockwise and holes
        /// clockwise. Dark pixels touching at a corner are joined (8-connected).
        /// </summary>
        private List<Pt[]> TraceLoops(bool[] dark, int width, int height)
        {
            var loops = new List<Pt[]>();
            // Horizontal edges already followed: the edge from (x, y) to (x + 1, y).
            var visited = new bool[width * (height + 1)];
            var points = new List<Pt>();

            for (int y = 0; y <= height; y++)
            {
                CheckCancel();
                for (int x = 0; x < width; x++)
                {
                    if (visited[y * width + x])
                        continue;

                    bool above = IsDark(dark, width, height, x, y);
                    bool below = IsDark(dark, width, height, x, y - 1);
                    if (above == below)
                        continue;

                    // Rightwards under a dark pixel, leftwards over one.
                    int startX = above ? x : x + 1;
                    int startY = y;
                    int startDirection = above ? 0 : 2;

                    int cx = startX;
                    int cy = startY;
                    int d = startDirection;
                    points.Clear();

                    do
                    {
                        if (d == 0)
                            visited[cy * width + cx] = true;
                        else if (d == 2)
                            visited[cy * width + cx - 1] = true;

                        cx += DX[d];
                        cy += DY[d];

                        bool left = IsDark(dark, width, height, cx + LEFT_X[d], cy + LEFT_Y[d]);
                        bool right = IsDark(dark, width, height, cx + RIGHT_X[d], cy + RIGHT_Y[d]);

                        // Dark ahead on the right: turn right; dark only ahead on the left: go on;
                        // no dark ahead: turn left.
                        int next = right ? (d + 3) & 3 : left ? d : (d + 1) & 3;

                        if (right && !left)
                        {
                            // Two dark pixels meet at this corner: the corner is cut by half a
                            // pixel, so a loop passing it twice does not touch itself.
                            points.Add(new Pt(cx - 0.5 * DX[d], cy - 0.5 * DY[d]));
                            points.Add(new Pt(cx + 0.5 * DX[next], cy + 0.5 * DY[next]));
                        }
                        else
                        {
                            points.Add(new Pt(cx, cy));
                        }

                        d = next;
                    }
                    while (cx != startX || cy != startY || d != startDirection);

                    loops.Add(points.ToArray());
                }
            }

            return loops;
        }

        #endregion

        #region OUTLINES

        /// <summary>
        /// Turn in degrees from which a vertex is a corner, see CornerTolerance (infinity: none).
        /// </summary>
        private static double CornerTurn(double sharpness)
        {
            if (sharpness <= 0.0)
                return double.PositiveInfinity;

            double s = Math.Min(Math.Max(sharpness, 1.0), SHARPNESS_MAX);
            return CORNER_TURN_LOW - (CORNER_TURN_LOW - CORNER_TURN_HIGH) * (s - 1.0) / (SHARPNESS_MAX - 1.0);
        }

        /// <summary>
        /// Smooths and simplifies one pixel loop. If that folds a thin part over itself, the
        /// loop is simplified unsmoothed, and at last only its straight runs are merged.
        /// </summary>
        private Pt[] Refine(Pt[] loop, int passes, double tolerance, double cornerTurn)
        {
            bool[] corners = FindCorners(loop, cornerTurn);

            Pt[] outline = Simplify(Smooth(loop, corners, passes), corners, tolerance);
            if (IsSimple(outline))
                return outline;

            outline = Simplify(loop, corners, tolerance);
            if (IsSimple(outline))
                return outline;

            return Simplify(loop, corners, 0.0);
        }

        /// <summary>
        /// Marks the vertices that turn by cornerTurn degrees or more, measured over a few pixel
        /// steps on each side, keeping only the sharpest one of each group.
        /// </summary>
        private static bool[] FindCorners(Pt[] loop, double cornerTurn)
        {
            int n = loop.Length;
            var corners = new bool[n];
            if (double.IsInfinity(cornerTurn) || n < 4)
                return corners;

            // Small loops (a few pixels) are measured over shorter reaches.
            int reach = Math.Max(1, Math.Min(CORNER_REACH, n / 8));
            var turn = new double[n];
            for (int i = 0; i < n; i++)
            {
                Pt back = loop[(i - reach + n) % n];
                Pt here = loop[i];
                Pt ahead = loop[(i + reach) % n];
                double ax = here.X - back.X;
                double ay = here.Y - back.Y;
                double bx = ahead.X - here.X;
                double by = ahead.Y - here.Y;
                turn[i] = Math.Abs(Math.Atan2(ax * by - ay * bx, ax * bx + ay * by)) * 180.0 / Math.PI;
            }

            for (int i = 0; i < n; i++)
            {
                if (turn[i] < cornerTurn)
                    continue;

                // A sharper neighbour, or an equal one with a lower index, wins.
                bool sharpest = true;
                for (int k = -reach; k <= reach && sharpest; k++)
                {
                    int j = (i + k + n) % n;
                    if (j != i && (turn[j] > turn[i] || (turn[j] == turn[i] && j < i)))
                        sharpest = false;
                }

                corners[i] = sharpest;
            }

            return corners;
        }

        /// <summary>
        /// Neighbour averaging, passes times, with the corners held. It is done twice ("twicing"):
        /// the outline is averaged, then the averaged difference to the pixel outline is added
        /// back, so stair steps go while curves keep their size (plain averaging shrinks them).
        /// </summary>
        private Pt[] Smooth(Pt[] loop, bool[] corners, int passes)
        {
            int n = loop.Length;
            // Small loops would be averaged away: at most n * n / 25 passes keeps about 90 % of
            // the size of a loop of n steps.
            passes = (int)Math.Min(passes, (long)n * n / 25);
            if (passes <= 0 || n < 3)
                return loop;

            Pt[] smooth = Average(loop, corners, passes);

            var rest = new Pt[n];
            for (int i = 0; i < n; i++)
                rest[i] = new Pt(loop[i].X - smooth[i].X, loop[i].Y - smooth[i].Y);
            rest = Average(rest, corners, passes);

            for (int i = 0; i < n; i++)
                smooth[i] = new Pt(smooth[i].X + rest[i].X, smooth[i].Y + rest[i].Y);

            return smooth;
        }

        private Pt[] Average(Pt[] points, bool[] held, int passes)
        {
            int n = points.Length;
            var current = (Pt[])points.Clone();
            var next = new Pt[n];

            for (int pass = 0; pass < passes; pass++)
            {
                CheckCancel();
                for (int i = 0; i < n; i++)
                {
                    if (held[i])
                    {
                        next[i] = current[i];
                        continue;
                    }

                    Pt before = current[(i + n - 1) % n];
                    Pt after = current[(i + 1) % n];
                    next[i] = new Pt(0.5 * current[i].X + 0.25 * (before.X + after.X), 0.5 * current[i].Y + 0.25 * (before.Y + after.Y));
                }

                Pt[] swap = current;
                current = next;
                next = swap;
            }

            return current;
        }

        /// <summary>
        /// Douglas-Peucker on the closed loop: the corners (or, without corners, a vertex and the
        /// vertex farthest from it) are kept and each piece between them is reduced.
        /// </summary>
        private static Pt[] Simplify(Pt[] points, bool[] corners, double tolerance)
        {
            int n = points.Length;
            if (n < 4)
                return points;

            // A tolerance of 0 still merges straight runs.
            double limit = Math.Max(tolerance, 1e-9);
            var keep = new bool[n];

            var anchors = new List<int>();
            for (int i = 0; i < n; i++)
            {
                if (corners[i])
                    anchors.Add(i);
            }

            if (anchors.Count < 2)
            {
                int first = anchors.Count == 1 ? anchors[0] : 0;
                int farthest = first;
                double best = -1.0;
                for (int i = 0; i < n; i++)
                {
                    double dx = points[i].X - points[first].X;
                    double dy = points[i].Y - points[first].Y;
                    if (dx * dx + dy * dy > best)
                    {
                        best = dx * dx + dy * dy;
                        farthest = i;
                    }
                }

                anchors.Clear();
                anchors.Add(Math.Min(first, farthest));
                anchors.Add(Math.Max(first, farthest));
            }

            // Pieces run between indices that may pass the end of the array (taken modulo n).
            var pieces = new Stack<KeyValuePair<int, int>>();
            for (int k = 0; k < anchors.Count; k++)
            {
                keep[anchors[k]] = true;
                int to = k + 1 < anchors.Count ? anchors[k + 1] : anchors[0] + n;
                pieces.Push(new KeyValuePair<int, int>(anchors[k], to));
            }

            while (pieces.Count > 0)
            {
                KeyValuePair<int, int> piece = pieces.Pop();
                int from = piece.Key;
                int to = piece.Value;
                if (to - from < 2)
                    continue;

                int farthest = -1;
                double best = -1.0;
                for (int i = from + 1; i < to; i++)
                {
                    double distance = DistanceToSegment(points[i % n], points[from % n], points[to % n]);
                    if (distance > best)
                    {
                        best = distance;
                        farthest = i;
                    }
                }

                if (best > limit)
                {
                    keep[farthest % n] = true;
                    pieces.Push(new KeyValuePair<int, int>(from, farthest));
                    pieces.Push(new KeyValuePair<int, int>(farthest, to));
                }
            }

            var result = new List<Pt>();
            for (int i = 0; i < n; i++)
            {
                if (keep[i])
                    result.Add(points[i]);
            }

            if (result.Count < 3)
            {
                // Thinner than the tolerance: the vertex farthest from the two kept is added back.
                Pt a = result[0];
                Pt b = result[result.Count - 1];
                int farthest = 0;
                double best = -1.0;
                for (int i = 0; i < n; i++)
                {
                    double distance = DistanceToSegment(points[i], a, b);
                    if (distance > best)
                    {
                        best = distance;
                        farthest = i;
                    }
                }

                keep[farthest] = true;
                result.Clear();
                for (int i = 0; i < n; i++)
                {
                    if (keep[i])
                        result.Add(points[i]);
                }
            }

            return result.ToArray();
        }

        private static double DistanceToSegment(Pt p, Pt a, Pt b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double length = dx * dx + dy * dy;
            double t = length > 0.0 ? ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length : 0.0;
            t = Math.Max(0.0, Math.Min(1.0, t));
            double ex = a.X + t * dx - p.X;
            double ey = a.Y + t * dy - p.Y;
            return Math.Sqrt(ex * ex + ey * ey);
        }

        #endregion

        #region SELF INTERSECTION

        /// <summary>
        /// True when the closed polygon has no repeated vertex, no spike and no two edges that
        /// cross or touch.
        /// </summary>
        private static bool IsSimple(Pt[] polygon)
        {
            int n = polygon.Length;
            if (n < 3)
                return false;

            for (int i = 0; i < n; i++)
            {
                Pt a = polygon[i];
                Pt b = polygon[(i + 1) % n];
                Pt c = polygon[(i + 2) % n];
                if (a.X == b.X && a.Y == b.Y)
                    return false;

                // Turning straight back along the same line.
                double cross = (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
                double dot = (b.X - a.X) * (c.X - b.X) + (b.Y - a.Y) * (c.Y - b.Y);
                if (Math.Abs(cross) < 1e-12 && dot < 0.0)
                    return false;

                // Every later edge but the neighbours (the last edge is the first one's neighbour).
                for (int j = i + 2; j < (i == 0 ? n - 1 : n); j++)
                {
                    if (SegmentsMeet(a, b, polygon[j], polygon[(j + 1) % n]))
                        return false;
                }
            }

            return true;
        }

        private static bool SegmentsMeet(Pt p1, Pt p2, Pt q1, Pt q2)
        {
            int o1 = Orientation(p1, p2, q1);
            int o2 = Orientation(p1, p2, q2);
            int o3 = Orientation(q1, q2, p1);
            int o4 = Orientation(q1, q2, p2);

            if (o1 * o2 < 0 && o3 * o4 < 0)
                return true;

            return (o1 == 0 && OnSegment(q1, p1, p2)) || (o2 == 0 && OnSegment(q2, p1, p2))
                || (o3 == 0 && OnSegment(p1, q1, q2)) || (o4 == 0 && OnSegment(p2, q1, q2));
        }

        private static int Orientation(Pt a, Pt b, Pt c)
        {
            double cross = (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
            if (Math.Abs(cross) < 1e-9)
                return 0;
            return cross > 0.0 ? 1 : -1;
        }

        private static bool OnSegment(Pt p, Pt a, Pt b)
        {
            return p.X >= Math.Min(a.X, b.X) - 1e-9 && p.X <= Math.Max(a.X, b.X) + 1e-9
                && p.Y >= Math.Min(a.Y, b.Y) - 1e-9 && p.Y <= Math.Max(a.Y, b.Y) + 1e-9;
        }

        #endregion

        /// <summary>
        /// A point of a loop in model units.
        /// </summary>
        private struct Pt
        {
            public readonly double X;
            public readonly double Y;

            public Pt(double x, double y)
            {
                X = x;
                Y = y;
            }
        }
    }
}
