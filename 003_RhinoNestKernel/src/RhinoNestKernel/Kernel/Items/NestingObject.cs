/*
 * Represents a nestable part as a singly linked chain of Side segments hung under a sentinel head,
 * with the chain kept ordered by the left x of each segment so that left-to-right sweeps can stop
 * early. The two factories turn a Rhino polyline into such a chain by joining consecutive vertices
 * and closing the loop. SortSides then flips each segment to run left to right and merges it into
 * order. Rotate, AlignToOrigin and ShiftAndSplice make rotated copies, translate contours and
 * merge one contour into another. ComputeBestPlacement analyses an aligned, rotated copy through
 * the shared RhinoNestNestingValues state (MValues, CurrentStrip, Packing) and classifies the part
 * by writing OrientationMode and Criterion, then nulls the shared lists it allocated.
 */
using System;
using System.Collections.Generic;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using Rhino.Geometry;
using Rhino.Collections;

namespace RhinoNestKernel.Kernel.Items
{
    /// <summary>
    /// A part to be nested. Instances are also chained through Next, and both factories return a
    /// blank head object whose Next is the real part.
    /// </summary>
    public class NestingObject
    {
        /// <summary>
        /// Null after construction by every method here; the copy constructor duplicates the list
        /// rather than sharing it.
        /// </summary>
        internal List<double> Offsets;
        internal int Multiplicity;
        internal int SubType;
        internal int PartId;
        internal int Group;
        internal int CopiesLeft;
        internal int Layer;
        internal int OrientationMode;
        internal int Rank;
        internal bool Mirrored;
        internal int Criterion;
        /// <summary>
        /// Next object in a chain; the copy constructor clones the whole tail, while Rotate leaves
        /// it null.
        /// </summary>
        internal NestingObject Next;
        /// <summary>
        /// Sentinel Side: real segments start at Contour.Next. After SortSides each segment has
        /// Start x &lt;= End x, and the chain is ascending by Start x.
        /// </summary>
        internal Side Contour;
        /// <summary>
        /// Set by AlignToOrigin to the subtracted left bound minus the margin it is given; MinY is
        /// set to the subtracted y bound.
        /// </summary>
        internal double MinX;
        internal double MinY;
        internal double Rotation;
        internal double Shift;
        internal double Slack;
        internal double Priority;
        /// <summary>
        /// Two points stored as parallel x/y arrays (index 0 and 1); Rotate turns them with the
        /// contour, but AlignToOrigin does not translate them.
        /// </summary>
        internal double[] XCoords;
        internal double[] YCoords;


        /// <summary>
        /// Leaves Offsets null and Next null and allocates the two-point coordinate arrays, so
        /// XCoords[1] and YCoords[1] are always indexable.
        /// </summary>
        internal NestingObject()
        {
            Contour = new Side();
            XCoords = new double[2];
            YCoords = new double[2];
            Next = null;
        }
        /// <summary>
        /// Copies every field. Offsets and the coordinate arrays get fresh storage, so edits to the
        /// copy's arrays do not reach p.
        /// </summary>
        internal NestingObject(NestingObject p)
        {
            Contour = new Side(p.Contour);
            PartId = p.PartId;
            Group = p.Group;
            Layer = p.Layer;
            Mirrored = p.Mirrored;
            Offsets = p.Offsets != null ? new List<double>(p.Offsets) : null;
            Multiplicity = p.Multiplicity;
            Rotation = p.Rotation;
            Shift = p.Shift;
            CopiesLeft = p.CopiesLeft;
            XCoords = new double[] { p.XCoords[0], p.XCoords[1] };
            YCoords = new double[] { p.YCoords[0], p.YCoords[1] };
            MinX = p.MinX;
            MinY = p.MinY;
            Priority = p.Priority;
            Slack = p.Slack;
            Criterion = p.Criterion;
            SubType = p.SubType;
            OrientationMode = p.OrientationMode;
            Rank = p.Rank;
            // Recursive: cloning one object clones every object after it in the chain, with one
            // call level per object.
            Next = p.Next != null ? new NestingObject(p.Next) : null;
        }
      
        /// <summary>
        /// Moves c's segments by (xsh, ysh) and prepends them to p's chain. When direct is 0, c is
        /// first replaced by a copy rotated by Distanza, so the caller's c is untouched; otherwise
        /// c's own Side objects are moved and become shared with p.
        /// </summary>
        internal static void ShiftAndSplice(NestingObject p, NestingObject c, double xsh, double ysh, double Distanza, int direct)
        {
            if (direct == 0)
            {

                c = Rotate(c, Distanza);
            }
            Side t = c.Contour;
            // Translates each segment and remembers the last one in t. If c has no segments, t
            // stays at the sentinel and the splice below leaves p unchanged.
            for (Side l = c.Contour.Next; l != null; l = l.Next)
            {
                {
                    l.Start[0] += xsh;
                    l.End[0] += xsh;
                    l.Start[1] += ysh;
                    l.End[1] += ysh;
                }
                t = l;
            }
            // The spliced segments go in front of p's segments without re-sorting, so p's chain is
            // no longer ordered by Start x after this call.
            t.Next = p.Contour.Next;
            p.Contour.Next = c.Contour.Next;
            if (direct == 0)
            {
                c.Offsets = null;
                c = null;
            }
        } 
        /// <summary>
        /// Sorts the loose chain l0 and merges it into p's already ordered chain. Step one flips
        /// any segment whose Start x exceeds its End x, then insertion-sorts it into a temporary
        /// list headed by d2. Step two walks p's chain once and slots each sorted segment in.
        /// Example: loose starts 5, 2, 8 merged into p's 3, 6 give 2, 3, 5, 6, 8.
        /// </summary>
        internal static void SortSides(NestingObject p, Side l0)
        {
            Side d;
            Side e;
            Side d2 = new Side();
            d2.Next = null;
            Side d1 = d2;
            // The temporary head's key sits far below any expected coordinate, so every real
            // segment sorts after it.
            d2.Start[0] = -1000000000.0;
            Side c = l0;
            for (; c != null; c = e)
            {
                e = c.Next;
                double distance = c.Start[0] - c.End[0];
                if (distance > 0.0)
                {
                    distance = c.Start[0];
                    c.Start[0] = c.End[0];
                    c.End[0] = distance;
                    distance = c.Start[1];
                    c.Start[1] = c.End[1];
                    c.End[1] = distance;
                }
                // d1 is a cursor into the sorted list; it is reset to the head only when the new
                // key is smaller than the cursor's key. For ascending input this avoids rescanning
                // from the start.
                if (c.Start[0] < d1.Start[0])
                {
                    d1 = d2;
                }

                d = d1.Next;

                // Stops at the first strictly larger key, so equal keys keep their arrival order.
                for (; d != null; d = d.Next)
                {
                    if (d.Start[0] > c.Start[0])
                    {
                        break;
                    }
                    d1 = d;
                }
                c.Next = d;
                d1.Next = c;
            }
            d1 = p.Contour;
            d = d2.Next;
            for (; d != null; d = e)
            {
                e = d.Next;
                c = d1.Next;
                // Because the incoming segments are ascending, d1 never needs to move backwards.
                // Equal keys are placed before p's existing segments with the same Start x.
                while (c != null && c.Start[0] < d.Start[0])
                {
                    d1 = c;
                    c = c.Next;
                }

                // Past p's last segment the remaining sorted segments are already in order and
                // still linked, so they are attached in one step.
                if (c == null)
                {
                    d1.Next = d;
                    return;
                }

                d.Next = d1.Next;
                d1.Next = d;
            }
        }

        /// <summary>
        /// Unlinks every segment lying wholly at or left of x (End x &lt;= x) and keeps those that
        /// cross x. It relies on the Start x ordering: the scan ends at the first segment starting
        /// beyond x. Example: x = 10 with segments 2–5, 3–12, 11–15 removes 2–5, keeps 3–12 and
        /// stops at 11–15.
        /// </summary>
        internal static void RemoveCovered(NestingObject p, double x)
        {
            Side l = p.Contour.Next;
            Side u = p.Contour;
            while (l != null && l.Start[0] <= x)
            {
                if (l.End[0] <= x)
                {
                    u.Next = l.Next;
                    l = null;
                }
                else
                {
                    u = l;
                }
                l = u.Next;
            }
        }
        /// <summary>
        /// Walks the chain without changing it, so the segments stay linked under Contour; only
        /// Offsets is reset.
        /// </summary>
        internal static void ClearSides(NestingObject p)
        {
            Side v = null;
            for (Side t = p.Contour.Next; t != null; t = v)
            {
                v = t.Next;
            }
            p.Offsets = null;
        }
        /// <summary>
        /// Classifies p by writing OrientationMode and Criterion, and does not move p's own
        /// contour. Analysis runs on pp, a copy rotated by the best angle and aligned to the
        /// origin.
        /// </summary>
        internal static void ComputeBestPlacement(NestingObject p, RhinoNestNestingValues parameters)
        {
            double s1, dd, dd2;
            int d, d1, dir, D2;
            double dy = 0.0, dx = 0.0;
            int dx1 = 0;

            MObject ref1 = new MObject();
            MObject ref2 = new MObject();
             
            // One MValues slot for each index from 0 to 180, all allocated before the rotation
            // table fills them.
            parameters.MValues = new List<MObject.Mvalue>(2*90+1);

            for (int i = 0; i < 2 * 90 + 1; i++)
            {
                parameters.MValues.Add(new MObject.Mvalue());
            }

            s1 = 0.0;

            dd = double.MaxValue;

            d = Optimization.ComputeRotationTable(p, 0.0, Math.PI, parameters);
            // FindBestRotation's result is taken as degrees and converted to radians, then folded
            // into [-PI/2, PI/2]. Example: 150° is 2.618 rad, above PI/2, so it becomes 2.618 -
            // PI, or -30°.
            s1 = Optimization.FindBestRotation(d, 4, 0.0, 0.0, 0.0, ref dd, ref dy, null, null, ref dx1, parameters, true) * (Math.PI / 180.0);

            if (s1 > Math.PI / 2)
            {
                s1 -= Math.PI;
            }
            if (s1 < -Math.PI / 2)
            {
                s1 += Math.PI;
            }

            d1 = 0;
            dir = 0;
            D2 = 0;
            dd2 = double.MaxValue;

            NestingObject pp = Rotate(p, s1);
            pp.Criterion = 14;
            // The tiny extra margin is added to OffsetY before it is stored as the left margin in
            // MinX; the return value is always 1.
            int aligned = AlignToOrigin(pp, parameters.OffsetY + 0.00001f);

            d = Optimization.ComputeRotationTable(pp, 0.0, Math.PI, parameters);



            if (parameters.CurrentStrip == null) parameters.CurrentStrip = new Strip();
            Strip.ScanObjectStrips(pp, parameters.OffsetX, parameters.OffsetY, parameters, 1, 0.0, 99999999.0);

            Strip.ComputeStripLevels(parameters);



            MObject.InitializeFromNestingObject(pp, ref1, 0.0, parameters);
            pp.Offsets = null;

            Evaluate.BuildProfile(ref1, 0);

            parameters.Packing.LastIndex = (3 * ref1.Width) + 3;
            // Index bounds for the packing grid are derived from the profile's Width and Weight
            // counts plus an offset term scaled by GridY.
            parameters.Packing.FirstIndex = (int)((3 * ref1.Weight) + (parameters.OffsetX * 1.5 / parameters.GridY) + 24);
            double sx = (ref1.Rotation / ref1.Width) / ref1.Weight;
            // sy is the ratio of the profile's two extents in grid units. Example: Width 10,
            // Weight 5 and equal grid steps give 2, which passes on. A ratio of at least 4,000,000
            // either way exits at once with mode 1 and criterion 2.
            double sy = ref1.Width * parameters.GridX / (ref1.Weight * parameters.GridY);





            if (Math.Abs(sy) > 1e-8)
            {
                if (4000000 <= sy || 4000000 <= 1 / sy)
                {
                    p.OrientationMode = 1;
                    parameters.MValues = null;
                    ref1.Strips = null;
                    p.Criterion = 2;
                    return;
                }
            }


            // Second early exit: when sx exceeds Clearance, the result is mode 3, criterion 4.
            // Otherwise the part gets mode 15, criterion 14, and the strip search below may refine
            // the criterion.
            if (sx > parameters.Clearance)
            {
                p.OrientationMode = 3;
                parameters.MValues = null;
                ref1.Strips =  null;
                p.Criterion = 4;
                return;
            }

            else
            {
                p.OrientationMode = 15;
                p.Criterion = 14;
            }
              
            StripBox.BuildStripList(parameters.Packing.LastIndex, parameters.Packing.FirstIndex, parameters.Packing);

            // ref2 receives a 180° point-reflected copy of ref1's grid state and is passed nowhere
            // below before it is cleared.
            CopyStateTo(ref1, ref2, parameters.GridX, parameters.GridY);

            int tmax = ref1.Width + 2;
            int j = ref1.Weight;


            int w = StripBox.ReserveSpans(tmax, j, ref1, int.MaxValue, 0, parameters.Generation, parameters.Packing);

            // Tries every column offset t from 2 to 2·Width+2. For each feasible strip chain, two
            // FindBestRotation calls (modes 10 and 12) fill dd/dy/D2 and dd2/dx/dir through ref,
            // and these values carry over between iterations.
            for (int t = 2; t < ((2 * (ref1.Width)) + 3); t++)
            {
                FeasibleStrip s = FeasibleStrip.TryPlaceStrip(ref1, t, int.MaxValue, parameters.Packing);
                if (s != null)
                {
                    // la strip c'è
                    FeasibleStrip u= s ;
                    FeasibleStrip v= u ;

                    // la percorro
                    for (; u != null; u = u.Next)
                    {
                        int cspace = Optimization.FindBestRotation(1, 10, (t - (tmax)) * parameters.GridX, (u.Span[0] - j) * parameters.GridY, (u.Span[1] - j) * parameters.GridY, ref dd, ref dy, u.Next, v, ref D2, parameters, true);
                       
                        int tmin = Optimization.FindBestRotation(d, 12, (t - (tmax)) * parameters.GridX, (u.Span[0] - j) * parameters.GridY, (u.Span[1] - j) * parameters.GridY, ref dd2, ref dx, u.Next, v, ref dir, parameters, true);
                        if (dir != 0 && D2 != 0 && tmin >= 0 && cspace >= 0)
                        {
                            d1 = 1;
                        }
                        // v is the chain head only for the first strip in each chain; later calls
                        // receive null.
                        v = null;
                    }
                    FeasibleStrip.ReleaseList(ref s);

                 

                }
            }
           
            

            // Reads dir as the last call left it. d1 is set if any single strip gave both non-zero
            // directions and non-negative results, which yields criterion 10; otherwise 12. If dir
            // is 0, criterion 14 stays.
            if (dir != 0)
            {
                if (d1 != 0)
                {
                    p.Criterion = 10;
                }
                else
                {
                  
                    p.Criterion = 12;
                }
            }

            // Drops the shared working lists so the next call starts from fresh allocations.
            parameters.Packing.Strips = null;
            parameters.Packing.Evaluations = null;
            StripBox.FlattenStrips(parameters.Packing);
            ref2.Strips = null;
            ref1.Strips = null;
            parameters.MValues = null;
        }
        /// <summary>
        /// Fills s1 with vert's state reflected through the origin: positions, centre and scale are
        /// negated, the angle gains PI, and strip columns and rows are mirrored. Example: Width 10
        /// maps strip column 2 to 7, and with Weight 8, bounds [1,3] become [4,6].
        /// </summary>
        internal static void CopyStateTo(MObject vert, MObject s1, double stepx, double stepy)
        {
            s1.Evaluations = null;
            s1.Evaluations = new List<Evaluate>();
            for (int i = 0; i < vert.Width; i++)
            {
                s1.Evaluations.Add(new Evaluate());
            }
            s1.Area = vert.Area;
            s1.SheetIndex = vert.SheetIndex;
            s1.Mirrored = vert.Mirrored;
            s1.Position[0] = -vert.Position[0];
            s1.Position[1] = -vert.Position[1];
            s1.Center[0] = -vert.Center[0];
            s1.Center[1] = -vert.Center[1];
            s1.Scale = -vert.Scale;

            s1.Angle = vert.Angle + Math.PI;

            s1.Rotation = vert.Rotation;
            s1.Spacing = vert.Spacing;
            s1.Priority = vert.Priority;
            s1.Slot = vert.Slot;
            s1.Group = vert.Group;

            s1.Offset = 0;
            s1.Width = vert.Width;
            s1.Weight = vert.Weight;
            s1.Height = vert.Height;

            s1.Direction = vert.Direction;
            s1.Grade = vert.Grade;
            s1.Path = vert.Path;
            s1.PartCount = vert.PartCount;

            s1.X = -vert.Width * stepx - vert.X;
            s1.Y = -vert.Weight * stepy - vert.Y;

            s1.Strips = new List<Strip>();
            // Allocates PartCount + 1 strips but fills only the first PartCount; the last keeps
            // its defaults.
            for (int i = 0; i < vert.PartCount + 1; i++)
            {
                s1.Strips.Add(new Strip());
            }

            int t = 0;
            for (; t < vert.PartCount; t++)
            {
                s1.Strips[t].Group = (vert.Width - vert.Strips[t].Group - 1);
                // Level and Rank are swapped, matching the reversal of direction.
                s1.Strips[t].Level = vert.Strips[t].Rank;
                s1.Strips[t].Rank = vert.Strips[t].Level;
                s1.Strips[t].Bounds[0] = (vert.Weight - vert.Strips[t].Bounds[1] - 1);
                s1.Strips[t].Bounds[1] = (vert.Weight - vert.Strips[t].Bounds[0] - 1);
            }
            // Evaluations are copied in reverse column order, so entry t takes vert's entry Width
            // - t - 1.
            if (vert.Evaluations != null)
            {
                t = 0;
                while (t < vert.Width)
                {
                    s1.Evaluations[t].Max = vert.Evaluations[vert.Width - t - 1].Max;
                    s1.Evaluations[t].Sum = vert.Evaluations[vert.Width - t - 1].Sum;
                    t++;
                }
            }
        }
        /// <summary>
        /// Returns a new object whose segments and two coordinate points are rotated about the
        /// origin by theta (x' = x·cos - y·sin, y' = x·sin + y·cos). Example: PI/2 maps (1,0) to
        /// (0,1). The segments are re-sorted because rotation changes left-to-right order. Group,
        /// Layer, Mirrored, MinX/MinY and Next are not copied, and theta 0 serves as a plain copy.
        /// </summary>
        internal static NestingObject Rotate(NestingObject p, double theta)
        {
            Side t = new Side();
            Side l1 = t;
            double s = Math.Sin(theta);
            double c = Math.Cos(theta);
            double x, y;

            for (Side l = p.Contour.Next; l != null; l = l.Next)
            {
                l1.Next = new Side();
                l1 = l1.Next;
                l1.Length = l.Length;
                l1.Start[0] = l.Start[0] * c - l.Start[1] * s;
                l1.Start[1] = l.Start[0] * s + l.Start[1] * c;
                l1.End[0] = l.End[0] * c - l.End[1] * s;
                l1.End[1] = l.End[0] * s + l.End[1] * c;
            }
            l1.Next = null;
            NestingObject n = new NestingObject();
            n.Rotation = p.Rotation;
            n.Slack = p.Slack;
            n.Priority = p.Priority;
            n.Rank = p.Rank;
            n.Shift = p.Shift;
            n.Multiplicity = p.Multiplicity;
            n.PartId = p.PartId;
            n.Offsets = null;
            n.Contour.Next = null;
            n.CopiesLeft = p.CopiesLeft;
            n.OrientationMode = p.OrientationMode;
            n.SubType = p.SubType;
            n.Criterion = p.Criterion;
            x = p.XCoords[0] * c - p.YCoords[0] * s;
            y = p.XCoords[0] * s + p.YCoords[0] * c;
            n.XCoords[0] = x;
            n.YCoords[0] = y;
            x = p.XCoords[1] * c - p.YCoords[1] * s;
            y = p.XCoords[1] * s + p.YCoords[1] * c;
            n.XCoords[1] = x;
            n.YCoords[1] = y;
            SortSides(n, t.Next);
            return n;
        }
        



        /// <summary>
        /// Builds the part from the polyline's vertices. Segment k runs from vertex k-1 to vertex
        /// k, and the first segment is then started at the last vertex so the loop closes. At least
        /// one vertex is needed: with none, q.Next is null and reading its Start throws. A repeated
        /// closing vertex is kept and yields a zero-length segment.
        /// </summary>
        internal static NestingObject FromPolyline(Polyline p, RhinoNestObjectParameters parameters, int FileNest, bool proportional, ref int id)
        {
            NestingObject g = new NestingObject();
            int k;
            Side q = new Side(), r = q;
            NestingObject o;
            NestingObject n = g;
            int layerNest = 0;
            int ni = p.Count;
            Side s = q;
            for (k = 0; k < ni; k++)
            {
                s.Next = new Side();
                s = s.Next;
                s.End[0] = p[k].X;
                s.End[1] = p[k].Y;
                s.Start[0] = r.End[0];
                s.Start[1] = r.End[1];
                r = s;
            }
            q.Next.Start[0] = s.End[0];
            q.Next.Start[1] = s.End[1];
            s.Next = null;
            s = q.Next;
            for (; s != null; s = s.Next)
            {
                double dx = s.End[0] - s.Start[0];
                double dy = s.End[1] - s.Start[1];
                s.Length = Math.Sqrt(dx * dx + dy * dy);
            }
            n.Next = new NestingObject();
            n = n.Next;
            n.Criterion = 0;
            n.YCoords[0] = 0.0;
            n.YCoords[1] = 0.0;
            n.XCoords[0] = 0.0;
            n.XCoords[1] = 0.0;
            n.OrientationMode = 0;
            n.Rotation = Math.PI / 2;
            n.PartId = FileNest;
            n.Shift = 0.0;
            n.Multiplicity = 1;
            n.Group = layerNest;
            n.Contour.Next = null;
            n.Next = null;
            n.Offsets = null;
            n.Rank = 0;
            n.Mirrored = proportional;
            o = n;
            SortSides(o, q.Next);
            // Detaches the temporary chain, whose segments now belong to n's contour.
            q.Next = null;
            id = id + 1;
            o = g.Next;
            o.CopiesLeft = parameters.RemainingCopies;
            // A negative copy count from the parameters is clamped to 0.
            if (o.CopiesLeft < 0)
            {
                o.CopiesLeft = 0;
            }
            o.SubType = 0;
            o.Slack = 0.0;
            o.Priority = parameters.Priority;
            return g;
        }

        /// <summary>
        /// Same construction as FromPolyline, but a closing vertex is first removed from the
        /// caller's polyline itself. prewelcome zeroes priority, copies, orientation and criterion
        /// instead of taking them from parameters.
        /// </summary>
        internal static NestingObject FromClosedPolyline(Polyline p, int FileNest, RhinoNestObjectParameters parameters, bool proportional, ref int id, bool prewelcome = false)
        {
            if (p.IsClosed)
            {
                p.RemoveAt(p.Count-1);
            }
             NestingObject g = new NestingObject();
            int k;
            Side q = new Side(), r = q;
            NestingObject o;
            NestingObject n = g;
            int layerNest = 0;
            int ni = p.Count;
            Side s = q;
            for (k = 0; k < ni; k++)
            {
                s.Next = new Side();
                s = s.Next;
                s.End[0] = p[k].X;
                s.End[1] = p[k].Y;
                s.Start[0] = r.End[0];
                s.Start[1] = r.End[1];
                r = s;
            }
            q.Next.Start[0] = s.End[0];
            q.Next.Start[1] = s.End[1];
            s.Next = null;
            s = q.Next;
            for (; s != null; s = s.Next)
            {
                double dx = s.End[0] - s.Start[0];
                double dy = s.End[1] - s.Start[1];
                s.Length = Math.Sqrt(dx * dx + dy * dy);
            }
            n.Next = new NestingObject();
            n = n.Next;
            n.CopiesLeft = 0;
            n.Criterion = 0;
            n.YCoords[0] = 0.0;
            n.YCoords[1] = 0.0;
            n.XCoords[0] = 0.0;
            n.XCoords[1] = 0.0;
            n.OrientationMode = 1;
            n.Rotation = Math.PI / 2;
            n.PartId = FileNest;
            n.Shift = 0.0;
            n.Multiplicity = 1;
            n.Group = layerNest;
            n.Contour.Next = null;
            n.Next = null;
            n.Offsets = null;
            n.Rank = 0;
            n.Mirrored = proportional;
            o = n;
            SortSides(o, q.Next);
            q.Next = null;
            id = id + 1;
            o = g.Next;
            o.SubType = 0;
            o.Slack = 0.0;
            o.Rank = 0;
            o.Rotation = Math.PI / 2;
            if (!prewelcome)
            {
                o.Priority = parameters.Priority;
                o.CopiesLeft = parameters.RemainingCopies;
                o.OrientationMode = (int)(parameters.Orientation);
                o.Criterion = (int)(parameters.Criterion);
            }
            else
            {
                o.Priority = 0;
                o.CopiesLeft = 0;
                o.OrientationMode = 0;
                o.Criterion = 0;
            }
            // Criteria with Criterion/15 >= 5 or Criterion%15 >= 11 also get a second object with
            // a negated PartId. Its criterion is reduced: above 14 it is divided by 15, then above
            // 10 it loses 6. Examples: 12 gives 6, 26 gives 1 and 80 gives 5. The twin is inserted
            // right after o, and id counts it.
            if (o.Criterion / 15 >= 5 || o.Criterion % 15 >= 11)
            {
                NestingObject t = Rotate(o, 0.0);
                t.PartId = -o.PartId;
                if (t.Criterion > 14)
                {
                    t.Criterion = t.Criterion / 15;
                }
                if (t.Criterion > 10)
                {
                    t.Criterion = t.Criterion - 6;
                }
                t.Next = o.Next;
                o.Next = t;
                id = id + 1;
            }
            return g;
        }


        /// <summary>
        /// Moves the contour so the bounds returned by Evaluate.GetBounds in left and center land
        /// at the origin. MinX records left minus Distanza and MinY records center. XCoords/YCoords
        /// are left unchanged.
        /// </summary>
        internal static int AlignToOrigin(NestingObject pToAdjustTo, double Distanza)
        {
            double left = 0, center = 0, xsh = 0.0, ysh = 0.0;

            Evaluate.GetBounds(pToAdjustTo, ref left, ref center, ref xsh, ref ysh);

            pToAdjustTo.MinX = left - Distanza;
            pToAdjustTo.MinY = center;
            for (Side l = pToAdjustTo.Contour.Next; l != null; l = l.Next)
            {
                l.Start[0] -= left;
                l.End[0] -= left;
                l.Start[1] -= center;
                l.End[1] -= center;
            }
            return 1;
        }
    }
}
