using System;

namespace RhinoNestKernel.Kernel.Sheet
{
    // Utility class for doing interval computations
    public class FeasibleStrip
    {
        // Shared head of the feasible strip list, one for each thread, so that nestings on other
        // threads do not rebuild the chain under each other.
        [ThreadStatic]
        internal static FeasibleStrip sentinel;

        // Utility fields.
        internal int[] Span;
        internal double Usage;
        internal double Slack;
        internal double Score;
        internal FeasibleStrip Next;

        // Constructor initialising the interval to the widest range.
        // Lower bound = Int32.MinValue; upper bound = Int32.MaxValue.
        internal FeasibleStrip()
        {
            Span = new int[2];
            Span[0] = Int32.MinValue;
            Span[1] = Int32.MaxValue;
            Slack = 0;
            Usage = 0;
            Next = null;
        }

        // Returns true if the piece is placeable at the given x position with strips below the given
        // group limit in the packing config row. Returns false otherwise.
        internal static Boolean CanPlaceStrip(MObject piece,
            int position, int limit,
            Kernel.Nesting.RhinoNestPackingValues values)
        {
            // Logs the position and limit being tested.
            Geometry.current.Log(String.Format(Geometry.StringTable.ReadString(4123), position, limit));
            // Test if every piece fits into the gap at the end of the row
            int i;
            if (values.Evaluations != null)
            {
                for (i = 0; i < piece.Width; i++)
                {
                    // A j outside the row's evaluations fails the test, so the piece cannot be
                    // placed when its evaluations start before the row's first entry or run past it.
                    int j = i + position - 2;
                    if (j >= 0 && (j < values.Evaluations.Count) && ((values.Evaluations[j]).Max >= (piece.Evaluations[i]).Max)
                        && ((values.Evaluations[j]).Sum >= (piece.Evaluations[i]).Sum))
                    {
                        continue;
                    }
                    return false;
                }
            }

            // Starts from the widest interval, so the first merge yields exactly the offset
            // intervals of the first piece strip.
            FeasibleStrip list = new FeasibleStrip();
            for (i = 0; i < piece.PartCount; i++)
            {
                // Calculate absolute rowstep
                int xPosStripStep = position + (piece.Strips[i]).Group;
                // Only row steps 1 to LastIndex + 1 are defined. A piece strip landing outside
                // them makes the whole position infeasible.
                if (xPosStripStep < 1 || xPosStripStep > (values.LastIndex + 1))
                {
                    // Discard strip because ts not defined for x coordinate
                    return false;
                }
                // Each merge narrows the list to the offsets that every piece strip so far
                // accepts. A null result means no offset is left, so the piece cannot be placed.
                if ((list = MergeStrips(ref list, (values.Strips[xPosStripStep]), (piece.Strips[i]), limit)) == null)
                {
                    return false; // (FendL, FendU) or (limit, FendU) is empty
                }
            }
            return true;
        }


        // Releases all feasible areas of the list.
        internal static void ReleaseList(ref FeasibleStrip list)
        {
            for (var current = list; current != null; current = null, current = list)
            {
                list = current.Next;
            }


        }

        // Attempts to find a sheet position at the end of a configured packing row where the piece
        // is placable. Returns the feasible strip list for the piece, or null if the piece
        // runs outside the defined row steps or does not fit into the gap at the end of the row.
        internal static FeasibleStrip TryPlaceStrip(MObject piece,
            int position, int limit,
            Kernel.Nesting.RhinoNestPackingValues values)
        {

            // Test if every piece fits into the gap at the end of the row
            int i;
            if (values.Evaluations != null)
            {
                if (piece.Evaluations != null)
                {
                    for (i = 0; i < piece.Width; i++)
                    {
                        int j = i + position - 2;
                        // Unlike CanPlaceStrip, this skips the check when the piece has none.
                        if (j >= 0 && (j < values.Evaluations.Count) && ((values.Evaluations[j]).Max >= (piece.Evaluations[i]).Max)
                            && ((values.Evaluations[j]).Sum >= (piece.Evaluations[i]).Sum))
                        {
                            continue;
                        }
                        return null;
                    }
                }
            }

            FeasibleStrip list = new FeasibleStrip();
            for (i = 0; i < piece.PartCount; i++)
            {
                // Calculate absolute rowstep
                int xPosStripStep = position + (piece.Strips[i]).Group;
                if (xPosStripStep < 1 || xPosStripStep > (values.LastIndex + 1))
                {
                    // Discard strip because ts not defined for x coordinate
                    ReleaseList(ref list);
                    return null;
                }
                // The list is reassigned here. When the merge is empty, the list becomes null and
                // the loop below returns null.
                if ((list = MergeStrips(ref list, (values.Strips[xPosStripStep]), (piece.Strips[i]), limit)) == null)
                {
                    // (FendL, FendU) or (limit, FendU) is empty - no position found for strip i, discard strip
                    break;
                }
            }
            // Return found solution
            return list;
        }


        internal static FeasibleStrip FirstStrip()
        { return sentinel.Next; }

        internal static FeasibleStrip GetSentinel()
        { return sentinel; }

        // Calculates a new feasible strip list for a piece strip. The feasible strips are intervals
        // in the rowstep where the piece can be placed. The sheet strips below the group limit that
        // outlast the piece strip and are at least as wide as it give offset intervals, which are
        // intersected with the intervals of the given list. The result is attached to the shared
        // sentinel and its first element is returned; the given list is released.
        internal static FeasibleStrip MergeStrips(ref FeasibleStrip list, Strip sheetStrip, Strip pieceStrip, int limit)
        {
            // Logs the sheet and piece bounds of each merge through the string table.
            Geometry.current.Log(String.Format(Geometry.StringTable.ReadString(4228), sheetStrip.Bounds[0], sheetStrip.Bounds[1]));
            Geometry.current.Log(String.Format(Geometry.StringTable.ReadString(4297), pieceStrip.Bounds[0], pieceStrip.Bounds[1]));
            // The sentinel is created lazily and then shared by every merge on the thread. Each
            // call rebuilds the chain after it, so a list returned earlier must be consumed before
            // the next merge.
            if (sentinel == null)
            {
                sentinel = new FeasibleStrip();
            }

            // FS1 is the tail of the result chain. If nothing is appended it stays the sentinel,
            // and the merge returns null.
            FeasibleStrip FS1 = GetSentinel();

            // determine the width of the piece (difference between left and right bound of C2)
            int l = pieceStrip.Bounds[1] - pieceStrip.Bounds[0];

            // the staring and ending positions  correction for the intervals
            int[] aw = new int[2];

            var g1 = list;
            Strip S1;
            // Sheet strips are walked in list order, stopping at the first one whose Group reaches
            // the limit.
            for (S1 = sheetStrip; S1 != null && S1.Group < limit; S1 = S1.Next)
            {
                if (S1.Level >= pieceStrip.Level && S1.Rank >= pieceStrip.Rank)
                { // C1 outlasts C2 vertically and horizontally
                    if ((S1.Bounds[1] - S1.Bounds[0]) >= l) // Interval of S1 has to be bigger or equal to width of piece
                    { // C1 is at least as wide as C2
                        // The offsets run from aligning the left edges to aligning the right
                        // edges. With sheet bounds [10,50] and piece bounds [2,12], aw is [8,38],
                        // so the shifted piece spans from 10..20 up to 40..50.
                        aw[0] = S1.Bounds[0] - pieceStrip.Bounds[0];
                        if (g1 != null)
                        {
                            // Skips list intervals that end before this offset range starts. This
                            // depends on both lists being in ascending order.
                            while (g1.Span[1] < aw[0])
                            {
                                var g2 = g1.Next;
                                if (g2 != null)
                                {
                                    g1 = g2;
                                }
                                else
                                {
                                    g1 = null;
                                    break;
                                }
                            }
                            if (g1 != null)
                            {
                                aw[1] = S1.Bounds[1] - pieceStrip.Bounds[1];

                                // The list interval lies wholly beyond this range. g1 is kept so
                                // the next sheet strip can still use it.
                                if (aw[1] < g1.Span[0])
                                {
                                    continue;
                                }
                                // List intervals ending inside the range are clipped and appended,
                                // then consumed.
                                while (g1 != null && g1.Span[1] <= aw[1])
                                {
                                    FS1 = AppendIntersection(FS1, g1, aw);
                                    g1 = g1.Next;
                                }

                            }
                            // The last interval may reach past aw[1]. It is clipped but not
                            // advanced, so the next sheet strip can intersect it as well.
                            if (g1 != null)
                            {
                                if (g1.Span[0] <= aw[1])
                                {
                                    FS1 = AppendIntersection(FS1, g1, aw);
                                }
                            }
                        }
                    }
                }
            }
            // Cuts off nodes left over from an earlier, longer result.
            FS1.Next = null;
            ReleaseList(ref list);
            return FirstStrip();
        }

        // Appends a new feasible strip after the given tail holding the intersection of the given
        // strip's interval and the offset interval, and returns it as the new tail.
        private static FeasibleStrip AppendIntersection(FeasibleStrip tail, FeasibleStrip strip, int[] offsets)
        {
            tail.Next = new FeasibleStrip();
            tail = tail.Next;
            if (tail == null)
            {
                return null;
            }
			// The intersection runs from the larger of the two lower bounds to the smaller of the
			// two upper bounds.
			tail.Span[0] = strip.Span[0] > offsets[0] ? strip.Span[0] : offsets[0];
            tail.Span[1] = strip.Span[1] < offsets[1] ? strip.Span[1] : offsets[1];
            return tail;
        }
    }
}
