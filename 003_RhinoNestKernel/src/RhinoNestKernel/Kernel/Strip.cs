/*
 * Turns an item's contour into integer row ranges for each grid column and links them into a
 * singly linked list whose head node is values.CurrentStrip. ScanObjectStrips moves a vertical
 * window across the columns and samples the contour's y crossings into the sorted CandidatePoint
 * list through AddSideIntersections and Point.ProcessLevel. ExtendStripRanges then reads point
 * pairs from ReferencePoint up to the BestPoint node. It pushes one strip per pair onto the list
 * head, tagged with the column as its group, and ranks it against the previous group.
 * ComputeStripLevels later assigns levels group by group, and the copy constructor and CloneStrips
 * deep-copy whole chains.
 */
using RhinoNestKernel.Kernel;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Nesting;
using System;
using System.Collections.Generic;

namespace RhinoNestKernel.Kernel {
    public class Strip {
        /// <summary>
        /// Two grid row indices, low then high, both inclusive; ExtendStripRanges fills them from y
        /// values divided by values.GridY.
        /// </summary>
        internal int[] Bounds;

        /// <summary>
        /// Column index taken from the scan in ScanObjectStrips; strips of one column sit next to
        /// each other in the list.
        /// </summary>
        internal int Group;

        /// <summary>
        /// Starts at 0 and is only raised by ComputeStripLevels, to one more than the highest level
        /// of an overlapping strip in the group just before it.
        /// </summary>
        internal int Level;

        /// <summary>
        /// Starts at 0 and is only raised by ExtendStripRanges, to one more than the highest rank
        /// of an overlapping strip in the group that was at the head before the new ones were
        /// pushed.
        /// </summary>
        internal int Rank;

        /// <summary>
        /// Next strip in the chain; null ends it.
        /// </summary>
        internal Strip Next;

        internal Strip() {
            this.Next = null;
            this.Bounds = new int[2];
            this.Group = 0;
            this.Level = 0;
            this.Rank = 0;
        }

        /// <summary>
        /// Deep copy: the rest of the chain is copied recursively, so recursion depth grows with
        /// the number of strips after source.
        /// </summary>
        internal Strip(Strip source) {
            Strip copy = this;
            Strip next;
            if (source.Next == null) {
                next = null;
            }
            else {
                next = new Strip(source.Next);
            }
            copy.Next = next;
            this.Bounds = new int[] {
                source.Bounds[0],
                source.Bounds[1]
            };
            this.Group = source.Group;
            this.Level = source.Level;
            this.Rank = source.Rank;
        }

        internal static void ExtendStripRanges(int group, double offset, int direction, RhinoNestNestingValues values) {
            Point point;
            int lastDirection = 0;
            // With direction > 0 the range is widened outward: GridY 2, points 5 and 9, offset 0
            // give low (int)(2.5-0.99)=1 and high (int)(4.5+0.99)=5. Otherwise it shrinks inward
            // to low 3 and high 3.
            double margin = (direction <= 0 ? -0.99f : 0.99f);
            // Remembers the current first strip so that the strips pushed by this call can later
            // be told apart from the older ones.
            Strip previousFirst = values.CurrentStrip.Next;
            point = values.ReferencePoint.Next;
            Strip other;
            // Points are read in pairs (entry, exit) until the BestPoint node or a null link.
            while (point != values.BestPoint) {
                if (point == null) {
                    break;
                }
                Point pairEnd = point.Next;
                int low = (int)((point.Coordinate - offset) / values.GridY - margin);
                int high = (int)((pairEnd.Coordinate + offset) / values.GridY + margin);
                Geometry.current.Log(string.Format(Geometry.StringTable.ReadString(4048), low, high));
                if (high >= low) {
                    // Merging is possible only after this call has already pushed a strip and only
                    // for positive direction. A pair whose low reaches no further down than the
                    // head strip's high just raises that high.
                    if (lastDirection > 0 && values.CurrentStrip.Next.Bounds[1] >= low) {
                        values.CurrentStrip.Next.Bounds[1] = high;
                    }
                    else {
                        lastDirection = direction;
                        Strip created = new Strip();
                        created.Bounds[0] = low;
                        created.Bounds[1] = high;
                        created.Group = group;
                        created.Rank = 0;
                        created.Level = 0;
                        created.Next = values.CurrentStrip.Next;
                        values.CurrentStrip.Next = created;
                        // BestIndex counts the strips created since ScanObjectStrips reset it.
                        values.BestIndex++;
                    }
                }
                point = pairEnd.Next;
            }
            // Empties both point lists by pointing them straight at the BestPoint node, ready for
            // the next column.
            values.CandidatePoint.Next = values.BestPoint;
            values.ReferencePoint.Next = values.BestPoint;
            if (previousFirst == null) {
                return;
            }
            group = previousFirst.Group;
            // Walks only the leading run of old strips that share previousFirst's group, meaning
            // the previous column. For each one it raises the rank of every overlapping new strip.
            // Example: old [2,5] with rank 1 and new [4,8] give the new strip rank 2.
            for (Strip old = previousFirst; old != null; old = old.Next) {
                if (old.Group != group) {
                    break;
                }
                for (other = values.CurrentStrip.Next; other != previousFirst; other = other.Next) {
                    if (old.Bounds[1] >= other.Bounds[0] && old.Bounds[0] <= other.Bounds[1] && other.Rank < old.Rank + 1) {
                        other.Rank = old.Rank + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the caller's reference forward until it reaches values.BestPoint; no node is
        /// changed.
        /// </summary>
        internal static void UnlinkPoints(ref Point point, RhinoNestNestingValues values) {
            while (point != values.BestPoint) {
                Point next = point.Next;
                point = next;
            }
        }

        /// <summary>
        /// Each entry is deep-copied with its whole chain; null entries stay null in the result.
        /// </summary>
        internal static List<Strip> CloneStrips(List<Strip> strips) {
            List<Strip> result = new List<Strip>();
            using (List<Strip>.Enumerator enumerator = strips.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    Strip strip = enumerator.Current;
                    List<Strip> target = result;
                    Strip copy;
                    if (strip == null) {
                        copy = strip;
                    }
                    else {
                        copy = new Strip(strip);
                    }
                    target.Add(copy);
                }
            }
            return result;
        }

        /// <summary>
        /// Compares bounds, level, rank and group only; the Next links are ignored.
        /// </summary>
        internal static bool IsSameStrip(Strip first, Strip second) {
            if (first.Bounds[0] != second.Bounds[0] || first.Bounds[1] != second.Bounds[1]) {
                return false;
            }
            if (first.Level != second.Level) {
                return false;
            }
            if (first.Rank != second.Rank) {
                return false;
            }
            if (first.Group != second.Group) {
                return false;
            }
            return true;
        }

        internal static void AddSideIntersections(NestingObject item, double x, int direction, int mode, RhinoNestNestingValues values) {
            if (item.Contour.Next == null) {
                return;
            }
            // Sides are scanned only while their start x is at most x, so the scan relies on them
            // being ordered by start x. A side counts when start <= x < end and it is not
            // vertical.
            for (Side side = item.Contour.Next; side != null && side.Start[0] <= x; side = side.Next) {
                if (side.End[0] > x && Math.Abs(side.End[0] - side.Start[0]) > double.Epsilon) {
                    double y;
                    // The y is interpolated from the endpoint farther from x. Example: (0,0) to
                    // (10,5) at x 8 takes the start branch, 0 + 8*5/10 = 4.
                    if (side.End[0] - x > x - side.Start[0]) {
                        y = side.End[1] + (x - side.End[0]) * (side.End[1] - side.Start[1]) / (side.End[0] - side.Start[0]);
                    }
                    else {
                        y = side.Start[1] + (x - side.Start[0]) * (side.End[1] - side.Start[1]) / (side.End[0] - side.Start[0]);
                    }
                    Point.InsertSorted(values.CandidatePoint, y);
                }
            }
            Point.ProcessLevel(direction, mode, values);
        }

        internal static void ComputeStripLevels(RhinoNestNestingValues values) {
            Strip current = values.CurrentStrip.Next;
            Strip groupStart = values.CurrentStrip.Next;
            Strip previousStart = values.CurrentStrip;
            while (current != null) {
                int group = current.Group;
                // Handles one contiguous run of strips with the same group. For the first run the
                // compared range is the CurrentStrip head node itself.
                do {
                    for (Strip other = previousStart; other != groupStart; other = other.Next) {
                        if (other.Bounds[1] >= current.Bounds[0] && other.Bounds[0] <= current.Bounds[1] && current.Level < other.Level + 1) {
                            current.Level = other.Level + 1;
                        }
                    }
                    current = current.Next;
                }
                while (current != null && current.Group == group);
                // The run just finished becomes the reference range for the next run.
                previousStart = groupStart;
                groupStart = current;
            }
        }

        internal static void ScanObjectStrips(NestingObject item, double spacing, double offset, RhinoNestNestingValues values, int direction = 1, double start = 0d, double limit = 99999999d) {
            int column = (int)(start / values.GridX);
            double width = values.GridX + spacing;
            Side next;
            // Marks sides whose end x gets an extra sample just inside it. The mark is cleared
            // when a later side that started earlier ends at the same x, or when a non-vertical
            // side starts at the same x and y as this side's end.
            for (Side side = item.Contour.Next; side != null; side = side.Next) {
                side.IsMarked = true;
                next = side.Next;
                for (; next != null && next.Start[0] <= side.End[0] && (Math.Abs(next.End[0] - side.End[0]) >= double.Epsilon); next = next.Next) {
                }
                if (next != null && next.Start[0] <= side.End[0]) {
                    if (next.Start[0] < side.End[0]) {
                        side.IsMarked = false;
                        continue;
                    }
                    while (next != null && Math.Abs(next.Start[0] - side.End[0]) < double.Epsilon) {
                        if (Math.Abs(next.Start[0] - next.End[0]) > double.Epsilon && Math.Abs(next.Start[1] - side.End[1]) < double.Epsilon) {
                            side.IsMarked = false;
                            break;
                        }
                        next = next.Next;
                    }
                }
            }
            // Truncation toward zero rounds negative starts up, so step back one column: start
            // -2.5 with GridX 1 gives -2, then -3.
            if (start - column * values.GridX < -0.00001) {
                column--;
            }
            // The window runs from x to x + GridX + spacing. Example: GridX 10, spacing 2, column
            // 3 give x 28 and farX 40, the column's right edge.
            double x = -spacing + column * values.GridX;
            values.BestIndex = 0;
            while (item.Contour.Next != null) {
                NestingObject.RemoveCovered(item, x);
                double nearLimit = x + 0.00009999999747378752;
                double lastStart = x;
                // Samples the near edge with mode 1 and the far edge with mode 0.
                RhinoNestKernel.Kernel.Strip.AddSideIntersections(item, x, direction, 1, values);
                double farX = x + width;
                RhinoNestKernel.Kernel.Strip.AddSideIntersections(item, farX, direction, 0, values);
                next = item.Contour.Next;
                for (; next != null && next.Start[0] <= farX; next = next.Next) {
                    double length = next.End[0] - next.Start[0];
                    // Samples again at each later side start inside the window. lastStart keeps
                    // one x from being sampled twice.
                    if (next.Start[0] > lastStart && length > 0d) {
                        RhinoNestKernel.Kernel.Strip.AddSideIntersections(item, next.Start[0], direction, 0, values);
                        lastStart = next.Start[0];
                    }
                    if (next.End[0] <= farX) {
                        if (length > 0.0001) {
                            if (next.IsMarked && next.End[0] > nearLimit) {
                                RhinoNestKernel.Kernel.Strip.AddSideIntersections(item, next.End[0] - 0.00009999999747378752, direction, 0, values);
                            }
                        }
                        else if (direction > 0) {
                            Point.InsertSorted(values.CandidatePoint, next.Start[1]);
                            Point.InsertSorted(values.CandidatePoint, next.End[1]);
                            Point.ProcessLevel(direction, 0, values);
                        }
                    }
                }
                if (values.ReferencePoint.Next != values.BestPoint) {
                    Strip.ExtendStripRanges(column, offset, direction, values);
                }
                // The limit is checked after the column is processed, so the column that crosses
                // it still produces strips. The sides and all three point lists are then cleared.
                if (x > limit) {
                    NestingObject.ClearSides(item);
                    values.ReferencePoint.Next = values.BestPoint;
                    values.CandidatePoint.Next = values.BestPoint;
                    values.PreviousPoint.Next = values.BestPoint;
                    return;
                }
                column++;
                x += values.GridX;
            }
        }
    }
}
