/*
 * Keeps a per-column set of free intervals, each column a linked chain of Strip nodes, together
 * with per-column length statistics and sheet bounds. Initialize adopts the caller's strip list,
 * then MarkInterval carves a placed part's intervals out of those chains and refreshes the
 * statistics for the touched columns. The copy constructor and the Export methods hand out copies
 * through the Strip and Evaluate copy constructors. The list stores two null slots before the
 * columns and one after, so column i lives at index i + 2.
 */
using System.Collections.Generic;
using System.Linq;
using RhinoNestKernel.Kernel;

namespace Geometry
{
    /// <summary>
    /// Holds one nesting snapshot; call Initialize before MarkInterval or the Export methods, since
    /// the default constructor leaves every list null.
    /// </summary>
    internal class NestingState2
    {
        /// <summary>
        /// Index 0, 1 and stripCount + 2 are null padding, and columns occupy 2 to stripCount + 1.
        /// </summary>
        private List<Strip> strips;
        private double totalLength;
        /// <summary>
        /// Entry i summarises strips[i + 2]: Max is the longest inclusive interval length and Sum
        /// is the total length.
        /// </summary>
        private List<Evaluate> evaluations;
        private int sheetSize;
        private int stripCount;
        /// <summary>
        /// Largest Bounds[1] seen across all strips at Initialize time; it is not updated by
        /// MarkStrips.
        /// </summary>
        private int maxExtent;
        private readonly double[] origin = new double[2];
        private double maxX;
        private double maxY;
        private double minX;
        private double minY;
        internal NestingState2()
        {
        }

        /// <summary>
        /// The loop stops before the last slot on the assumption that it is the trailing null,
        /// which is re-added afterwards.
        /// </summary>
        internal NestingState2(NestingState2 other)
        {
            if (other.strips != null)
            {
                strips = new List<Strip>();
                strips.Add(null);
                strips.Add(null);
                for (var l = 2; l < other.strips.Count - 1; l++)
                {
                    strips.Add((other.strips[l] != null)
                        ? new Strip(other.strips[l])
                        : null);
                }
                strips.Add(null);
            }

            if (other.evaluations != null)
            {
                evaluations = new List<Evaluate>();
                foreach (var item in other.evaluations)
                {
                    evaluations.Add(new Evaluate(item));
                }
            }

            maxExtent = other.maxExtent;
            stripCount = other.stripCount;
            sheetSize = other.sheetSize;
            totalLength = other.totalLength;
            origin = new double[2]
            {
                other.origin[0],
                other.origin[1]
            };
            minX = other.minX;
            minY = other.minY;
            maxX = other.maxX;
            maxY = other.maxY;
        }

        /// <summary>
        /// Only position and part are used: position[0] is the leftmost column index in the padded
        /// list and position[1] the vertical shift, and intervals are marked with group -1 and no
        /// gap.
        /// </summary>
        internal void MarkInterval(MObject placed,
            MObject part, int[] position, int limit)
        {
            MarkStrips(position[0], position[1], part, limit, -1, 0);
        }

        /// <summary>
        /// Returns copies of the column heads in a fresh list that has the same two-leading and
        /// one-trailing null layout, so the caller's list does not alias this state.
        /// </summary>
        internal void ExportStrips(ref int maxValue,
            ref int count, ref double total, ref double[] offsets,
            ref List<Strip> stripList)
        {
            ExportBase(ref maxValue, ref count, ref total, ref offsets);
            var copy = new Strip[count + 3];
            copy[0] = null;
            copy[1] = null;
            for (var l = 0; l < count; l++)
            {
                copy[l + 2] = (strips[l + 2] != null)
                    ? new Strip(strips[l + 2])
                    : null;
            }
            copy[count + 2] = null;
            stripList = copy.ToList();
        }

        /// <summary>
        /// Requires evaluations to hold at least count entries, because each is copied in step with
        /// its column.
        /// </summary>
        internal void ExportAll(ref int maxValue,
            ref int count, ref double total, ref double[] offsets, ref List<Strip> stripList,
            ref List<Evaluate> evaluationList)
        {
            ExportBase(ref maxValue, ref count, ref total, ref offsets);
            var evaluationCopy = new Evaluate[count];
            var copy = new Strip[count + 3];
            copy[0] = null;
            copy[1] = null;
            for (var l = 0; l < count; l++)
            {
                evaluationCopy[l] = new Evaluate(evaluations[l]);
                copy[l + 2] = (strips[l + 2] != null)
                    ? new Strip(strips[l + 2])
                    : null;
            }
            copy[count + 2] = null;
            evaluationList = evaluationCopy.ToList();
            stripList = copy.ToList();
        }

        internal void GetBounds(out double lowX,
            out double lowY, out double highX, out double highY)
        {
            lowX = minX;
            lowY = minY;
            highX = maxX;
            highY = maxY;
        }

        /// <summary>
        /// Writes into the caller's offsets array, which must be non-null and hold at least two
        /// elements.
        /// </summary>
        internal void ExportBase(ref int maxValue, ref int count,
            ref double total, ref double[] offsets)
        {
            maxValue = maxExtent;
            count = stripCount;
            total = totalLength;
            offsets[0] = origin[0];
            offsets[1] = origin[1];
        }

        /// <summary>
        /// stripList is kept by reference, not copied, so later MarkStrips edits change the
        /// caller's list too.
        /// </summary>
        internal void Initialize(int size, int count,
            List<Strip> stripList, double[] offsets)
        {
            var maxValue = 0;
            var total = 0;
            // Every column gets a fresh Evaluate that the loop below fills in.
            evaluations = new List<Evaluate>(count);
            for (var l = 0; l < count; l++)
            {
                evaluations.Add(new Evaluate());
            }
            for (var l = 0; l < count; l++)
            {
                // Unlike UpdateEvaluations, this walk counts every strip regardless of Group.
                for (var strip = stripList[l + 2];
                    strip != null;
                    strip = strip.Next)
                {
                    // Max and Sum here take the inclusive length of each strip, as UpdateEvaluations
                    // does later.
                    if (evaluations[l].Max <
                        strip.Bounds[1] - strip.Bounds[0] + 1)
                    {
                        evaluations[l].Max = strip.Bounds[1] - strip.Bounds[0] + 1;
                    }
                    evaluations[l].Sum += strip.Bounds[1] - strip.Bounds[0] + 1;
                    if (maxValue < strip.Bounds[1])
                    {
                        maxValue = strip.Bounds[1];
                    }
                    total += strip.Bounds[1] -
                        strip.Bounds[0] + 1;
                }
            }
            // total is summed as an int and widened to double here.
            sheetSize = size;
            stripCount = count;
            maxExtent = maxValue;
            totalLength = total;
            origin[0] = offsets[0];
            origin[1] = offsets[1];
            strips = stripList;
        }

        internal void SetBounds(double lowX, double lowY, double highX, double highY)
        {
            minX = lowX;
            minY = lowY;
            maxX = highX;
            maxY = highY;
        }

        private void MarkStrips(int column, int offset, MObject part,
            int limit, int group, int gap)
        {
            var span = new int[2];
            var extended = new int[2];

            // A negative column is clamped to 0 so GetRange below cannot fail.
            if (column < 0)
            {
                column = 0;
            }
            if (strips == null || strips.Count - column < 0)
            {
                return;
            }
            // Shallow slice of the column heads starting at column, so a part strip's Group
            // indexes directly into it.
            var columns =
                strips.GetRange(column, strips.Count - column);
            for (var l = 0; l < part.PartCount; l++)
            {
                span[0] = part.Strips[l].Bounds[0] +
                    offset;
                span[1] = part.Strips[l].Bounds[1] +
                    offset;
                // Skips part strips whose target column falls in the leading padding or beyond the
                // trailing null slot.
                if (part.Strips[l].Group + column >= 2 &&
                    part.Strips[l].Group + column <=
                    stripCount + 2)
                {
                    // For a rank-0 strip, intervals in the column to its left that overlap the
                    // span are relabelled with group, but they are not trimmed.
                    if (part.Strips[l].Rank == 0 &&
                        part.Strips[l].Group > 0)
                    {
                        var neighbor = columns[part.Strips[l].Group - 1];
                        while (neighbor != null)
                        {
                            if (neighbor.Bounds[1] < span[0])
                            {
                                neighbor = neighbor.Next;
                                continue;
                            }
                            if (neighbor.Bounds[0] > span[1])
                            {
                                break;
                            }
                            neighbor.Group = group;
                            neighbor = neighbor.Next;
                        }
                    }
                    extended[0] = span[0] - gap;
                    extended[1] = span[1] + gap;
                    // A dummy head lets the first real node be unlinked through previous.Next like
                    // any other node.
                    var head = new Strip();
                    head.Next =
                        columns[part.Strips[l].Group];
                    var previous = head;
                    var current = head.Next;
                    // The walk also stops at the first node whose Group is at least limit.
                    while (current != null && current.Group < limit)
                    {
                        if (current.Bounds[1] < span[0])
                        {
                            previous = current;
                        }
                        else if (current.Bounds[0] > span[1])
                        {
                            break;
                        }
                        else
                        {
                            current.Group = group;
                            // An interval starting inside the extended span is removed when it
                            // also ends inside it; otherwise it is trimmed to begin just above the
                            // span.
                            if (extended[0] <= current.Bounds[0])
                            {
                                if (current.Bounds[1] <= extended[1])
                                {
                                    previous.Next = current.Next;
                                    current = null;
                                }
                                else
                                {
                                    current.Bounds[0] = span[1] + 1;
                                }
                            }
                            else
                            {
                                // When an interval starts before the extended span and reaches
                                // past it, its tail is split off as a new node, keeping Level,
                                // Rank and the new Group. The original is then cut to end below
                                // the span. For example, [0,10] against span [3,5] becomes [0,2]
                                // and [6,10].
                                if (current.Bounds[1] >= extended[1] &&
                                    current.Bounds[1] > span[1])
                                {
                                    var split = new Strip();
                                    split.Next = current.Next;
                                    current.Next = split;
                                    split.Bounds[0] = span[1] + 1;
                                    split.Bounds[1] = current.Bounds[1];
                                    split.Level = current.Level;
                                    split.Rank = current.Rank;
                                    split.Group = current.Group;
                                }
                                current.Bounds[1] = span[0] - 1;
                            }
                        }
                        // Re-reading previous.Next revisits a trimmed node, which then falls into
                        // the below-span or above-span branch, so each trimmed node is seen at
                        // most twice.
                        current = previous.Next;
                    }
                    // The head may have been unlinked, so the new head is written back to the
                    // slice and to the shared list.
                    columns[part.Strips[l].Group] =
                        head.Next;
                    strips[column + part.Strips[l].Group] = columns[part.Strips[l].Group];
                }
            }
            // Converts padded column indices to evaluation indices by subtracting 2, covering the
            // part's full width.
            UpdateEvaluations(
                column - 2,
                column + part.Width - 2,
                limit);
        }

        /// <summary>
        /// Rebuilds Max and Sum for evaluation indices from up to, but not including, to, after
        /// clamping both to the valid range.
        /// </summary>
        private void UpdateEvaluations(int from, int to, int limit)
        {
            if (evaluations == null)
            {
                return;
            }
            if (from < 0)
            {
                from = 0;
            }
            if (to > stripCount)
            {
                to = stripCount;
            }
            while (from < to)
            {
                evaluations[from].Max = 0;
                evaluations[from].Sum = 0;
                var strip =
                    strips[from + 2];
                // Counts only the leading run of strips with Group below limit. For example, [0,2]
                // and [6,10] give Max 5 and Sum 8.
                while (strip != null && strip.Group < limit)
                {
                    var length = strip.Bounds[1] -
                        strip.Bounds[0] + 1;
                    if (evaluations[from].Max < length)
                    {
                        evaluations[from].Max = length;
                    }
                    evaluations[from].Sum += length;
                    strip = strip.Next;
                }
                from++;
            }
        }
    }
}
