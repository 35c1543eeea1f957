/*
 * Tracks a sheet as a list of rows, each holding a linked chain of column spans, and cuts placed
 * parts out of those chains. TryInitializeStrips sizes a grid from a bounding box and calls
 * BuildStripList, which pads the list so that row r sits at slot r+2. CommitPlacement goes through
 * ReserveSpans, which tags, trims, splits or unlinks the spans each piece overlaps. ReserveSpans
 * then refreshes the per-row Max and Sum through ComputeStripStats. FlattenStrips ends the session
 * by adding span lengths into Results.Fill and dropping the strip and evaluation lists.
 */
using System.Collections.Generic;
using RhinoNestKernel.Kernel.Nesting;

namespace RhinoNestKernel.Kernel.Sheet
{
    public class StripBox
    {
        public StripBox()
        {
        }

        /// <summary>
        /// Walks each row's chain from its head. It adds the length of every span that has a
        /// successor to Results.Fill and moves the head forward, so the last span of a row is never
        /// counted: spans [0,4], [10,12], [20,29] add 5 + 3 = 8.
        /// </summary>
        internal static void FlattenStrips(RhinoNestPackingValues packing)
        {
            if (packing.Strips == null)
            {
                return;
            }
            for (int i = 2; i < packing.LastIndex + 2; ++i)
            {
                if (packing.Strips[i] != null)
                {
                    Strip next = packing.Strips[i].Next;
                    while (next != null)
                    {
                        packing.Results.Fill += packing.Strips[i].Bounds[1] - packing.Strips[i].Bounds[0] + 1;
                        packing.Strips[i] = next;
                        next = packing.Strips[i].Next;
                    }
                }
            }
            // After this, ComputeStripStats returns early, and BuildStripList must run again
            // before spans can be reserved.
            packing.Strips = null;
            packing.Evaluations = null;
        }
        /// <summary>
        /// Reserves the source at row position[0] and column position[1], tagging the spans it
        /// touches with group -1, and ignores the result. It then lowers the target's first path
        /// entry by SheetIndex and adds Rotation minus PartCount minus Slot to Results.Penalty.
        /// </summary>
        internal static void CommitPlacement(MObject target, MObject source, int[] position, int limit, int margin, RhinoNestPackingValues packing)
        {
            StripBox.ReserveSpans(position[0], position[1], source, limit, -1, margin, packing);
            List<int> path = target.Path;
            path[0] = path[0] - target.SheetIndex;
            packing.Results.Penalty = packing.Results.Penalty + target.Rotation - target.PartCount - target.Slot;
        }
        internal static bool TryInitializeStrips(double minX, double minY, double maxX, double maxY, RhinoNestNestingValues values)
        {
            // Cell sizes scale with the extents: a width of 1000 with OffsetX 0 gives GridX = 1000
            // * 10 / 10000 = 1.0, and a height of 32000 gives GridY = 32000 * 10 / 320000 = 1.0.
            values.GridY = (maxY - minY + values.OffsetX) * 10.0 / 320000.0;
            values.GridX = ((maxX - minX + values.OffsetX) * 10.0 / 10000.0);
            values.Packing.Offset[0] = minX + values.MarginX - values.GridX * 2.0;
            values.Packing.Offset[1] = minY + values.MarginX + values.GridY;
            // Both counts remove MarginX from each side, and the casts truncate toward zero. With
            // the sizes above and MarginX 10, LastIndex = 980 and FirstIndex = (32000 - 20) / 1.0
            // - 2 = 31978.
            values.Packing.LastIndex = (int)((maxX - minX - 2.0 * values.MarginX) / values.GridX);
            values.Packing.FirstIndex = (int)((maxY - minY - 2.0 * values.MarginX) / values.GridY - 2.0);
            // A negative count leaves the strip list unchanged and reports failure.
            if (values.Packing.LastIndex < 0 || values.Packing.FirstIndex < 0)
            {
                return false;
            }
            StripBox.BuildStripList(values.Packing.LastIndex, values.Packing.FirstIndex, values.Packing);
            return true;
        }
        /// <summary>
        /// Builds rowCount+3 slots: two leading nulls, one strip per row and a trailing null, so
        /// ReserveSpans can read one slot before the first row and one after the last. Each row
        /// starts as one span covering columns 0 to columnCount-1. For rowCount 3, slots 2, 3, 4
        /// get Rank 0, 1, 2 and Level 2, 1, 0.
        /// </summary>
        internal static void BuildStripList(int rowCount, int columnCount, RhinoNestPackingValues packing)
        {
            if (rowCount < 0 || columnCount < 0)
            {
                return;
            }
            packing.Strips = new List<Strip>(rowCount + 3);
            for (int i = 0; i < 2; ++i)
            {
                packing.Strips.Add(null);
            }
            for (int i = 2; i < rowCount + 2; ++i)
            {
                Strip strip = new Strip
                {
                    Level = rowCount - i + 1,
                    Group = 0,
                    Rank = i - 2,
                    Bounds = new int[]
                        {0, columnCount - 1},
                    Next = null
                };
                packing.Strips.Add(strip);
            }
            packing.Strips.Add(null);
        }
        /// <summary>
        /// Each of the item's PartCount pieces uses its Group as a row offset from row and its
        /// Bounds, shifted by column, as the columns it occupies. range is a shallow copy from row
        /// onward, so range[k] is slot row+k; span nodes are shared, but new chain heads must be
        /// copied back. Always returns 0.
        /// </summary>
        internal static int ReserveSpans(int row, int column, MObject item, int limit, int group, int margin, RhinoNestPackingValues packing)
        {
            int[] pieceBounds = new int[2];
            int[] widenedBounds = new int[2];
            Strip node;
            Strip dummyHead = new Strip();
            if (row < 0)
            {
                row = 0;
            }
            List<Strip> range = packing.Strips.GetRange(row, packing.Strips.Count - row);
            for (int i = 0; i < item.PartCount; ++i)
            {
                pieceBounds[0] = item.Strips[i].Bounds[0] + column;
                pieceBounds[1] = item.Strips[i].Bounds[1] + column;
                // A piece with Rank 0 and a positive Group also tags with group every span in the
                // previous row that overlaps its columns, without changing their bounds.
                if (item.Strips[i].Group + row >= 2 && (item.Strips[i].Group + row <= packing.LastIndex + 2 && item.Strips[i].Rank == 0 && item.Strips[i].Group > 0))
                {
                    node = range[item.Strips[i].Group - 1];
                    for (; node != null; node = node.Next)
                    {
                        if (node.Bounds[1] >= pieceBounds[0])
                        {
                            if (node.Bounds[0] > pieceBounds[1])
                            {
                                break;
                            }
                            node.Group = group;
                        }
                    }
                }
                if (item.Strips[i].Group + row >= 2 && item.Strips[i].Group + row <= packing.LastIndex + 2)
                {
                    widenedBounds[0] = pieceBounds[0] - margin;
                    widenedBounds[1] = pieceBounds[1] + margin;
                    // A throwaway head node lets the first real span be unlinked the same way as
                    // any other, with previous as the trailing predecessor.
                    dummyHead.Next = range[item.Strips[i].Group];
                    Strip previous = dummyHead;
                    node = dummyHead.Next;
                    // The walk relies on column order: spans ending before the piece advance
                    // previous, and the first span starting after it ends the walk. It also stops
                    // at a span whose Group is not below limit.
                    while (node != null && node.Group < limit)
                    {
                        if (node.Bounds[1] < pieceBounds[0])
                        {
                            previous = node;
                        }
                        else
                        {
                            if (node.Bounds[0] > pieceBounds[1])
                            {
                                break;
                            }
                            node.Group = group;
                            // Margin only chooses between trimming, splitting and removing, while
                            // cuts are made at the piece edges. With piece [40,49] and margin 5
                            // the widened interval is [35,54]. Span [30,60] splits into [30,39]
                            // and [50,60], span [30,52] becomes [30,39], span [45,70] becomes
                            // [50,70], and span [37,52] is removed.
                            if (widenedBounds[0] <= node.Bounds[0])
                            {
                                if (node.Bounds[1] <= widenedBounds[1])
                                {
                                    // A span lying entirely within the widened interval is
                                    // unlinked, and previous stays in place.
                                    previous.Next = node.Next;
                                    node = null;
                                }
                                else
                                {
                                    node.Bounds[0] = pieceBounds[1] + 1;
                                }
                            }
                            else
                            {
                                if (node.Bounds[1] >= widenedBounds[1])
                                {
                                    Strip rightPiece = new Strip
                                    {
                                        Next = node.Next,
                                        Bounds = new int[]
                                                {
                                                    pieceBounds[1] + 1,
                                                    node.Bounds[1]
                                                },
                                        Level = node.Level,
                                        Rank = node.Rank,
                                        Group = node.Group
                                    };
                                    node.Next = rightPiece;
                                }
                                node.Bounds[1] = pieceBounds[0] - 1;
                            }
                        }
                        // previous does not move past a trimmed or split span, so the same node is
                        // read again and its new bounds send it to the advance or stop branch.
                        // After an unlink, previous.Next is already the successor.
                        node = previous.Next;
                    }
                    // The old head may have been unlinked, so the slot takes dummyHead.Next, which
                    // can be null.
                    range[item.Strips[i].Group] = dummyHead.Next;
                }
            }
            // GetRange copied only references, so without this, replaced or removed heads would be
            // lost from packing.Strips.
            for (int j = row; j < packing.Strips.Count; ++j)
            {
                packing.Strips[j] = range[j - row];
            }
            // An evaluation index is a slot minus 2, so this refreshes rows from row-2 up to but
            // not including row+item.Width-2.
            StripBox.ComputeStripStats(row - 2, row + item.Width - 2, limit, packing);
            return 0;
        }
        /// <summary>
        /// Takes each index from first up to but not including last, clamped to 0, LastIndex and
        /// Evaluations.Count. It sets Max to the longest span and Sum to the total span length in
        /// slot index+2, stopping at the first span whose Group is not below limit: spans [0,39]
        /// and [50,60] give Max 40 and Sum 51.
        /// </summary>
        internal static void ComputeStripStats(int first, int last, int limit, RhinoNestPackingValues packing)
        {
            if (packing.Evaluations == null)
            {
                return;
            }
            int count = packing.Evaluations.Count;
            if (first < 0)
            {
                first = 0;
            }
            if (last > packing.LastIndex)
            {
                last = packing.LastIndex;
            }
            Strip strip;
            while (first < last && first < count)
            {
                packing.Evaluations[first].Max = 0;
                packing.Evaluations[first].Sum = 0;
                for (strip = packing.Strips[first + 2]; strip != null && strip.Group < limit; strip = strip.Next)
                {
                    int spanLength = strip.Bounds[1] - strip.Bounds[0] + 1;
                    if (packing.Evaluations[first].Max < spanLength)
                    {
                        packing.Evaluations[first].Max = spanLength;
                    }
                    packing.Evaluations[first].Sum += spanLength;
                }
                ++first;
            }
        }
    }
}
