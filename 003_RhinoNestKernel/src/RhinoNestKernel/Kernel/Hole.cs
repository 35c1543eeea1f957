/*
 * Analyses holes in a packing kept as scanline strips. pdata.Strips holds, for each scanline, a
 * linked list of strips with inclusive left/right Bounds and a Group flag, where -1 marks a strip
 * as part of the hole under study. MarkOverlappingStrips and ResolveStripOverlaps seed and spread
 * marks, TryMarkStripsInRange grows the marked set toward lines a fixed offset away, and
 * TryFillStripRange demotes marked strips back to group 1. CollectMarkedStrips then moves the
 * marked strips to the head of each line's list and records the hole's measures in
 * pdata.CurrentObject. TryPlaceObjects uses those measures to reject unfit objects, so
 * CollectMarkedStrips must run before it, and its cleanup relies on marked strips sitting at the
 * front of each list.
 */
using System.Collections.Generic;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Kernel.Sheet;

namespace RhinoNestKernel.Kernel
{
    /// <summary>
    /// All methods are static and keep no state of their own; everything they read or change lives
    /// in the strip lists and value objects passed in.
    /// </summary>
    public static class Hole  //! Lower/Overhang Stripbox calculations
    {
        #region Methods (7) 

        // Package-Private Methods (7) 

        internal static void ComputeStripLevels(int iterationFirst, int iterationLast, RhinoNestPackingValues pdata)
        {
            Strip prevScanlineFirst = null;
            if (iterationFirst > 0)
            {
                prevScanlineFirst = pdata.Strips[iterationFirst - 1];
            }
            for (var scanline = iterationFirst; scanline < iterationLast; scanline++)
            {
                for (var currentStrip = pdata.Strips[scanline]; currentStrip != null;
                    currentStrip = currentStrip.Next)
                {
                    if (currentStrip.Group == -1)
                    {
                        currentStrip.Rank = 0;
                        // Every strip on the previous line is compared, marked or not, using
                        // whatever Rank it currently holds.
                        for (Strip prevStrip = prevScanlineFirst; prevStrip != null;
                            prevStrip = prevStrip.Next)
                        {
                            if (currentStrip.Bounds[1] >= prevStrip.Bounds[0] &&
                                    currentStrip.Bounds[0] <= prevStrip.Bounds[1] &&
                                          (currentStrip.Rank < prevStrip.Rank + 1))
                            {
                                currentStrip.Rank = prevStrip.Rank + 1;
                            }
                        }
                    }
                }
                // The finished line becomes the reference for the next one, so ranks chain upward
                // through the range in ascending line order.
                prevScanlineFirst = pdata.Strips[scanline];
            }
        }

        /// <summary>
        /// Splits each line's list into marked and unmarked strips, keeping the relative order
        /// within both, and relinks it as marked first, then unmarked. Along the way it fills
        /// CurrentObject: Offset is the first line with a marked strip, Width the span of lines,
        /// Weight the horizontal extent, Rotation the summed strip widths, Priority the highest
        /// Level and Slot the widest strip.
        /// </summary>
        internal static void CollectMarkedStrips(int iterationFirst, int iterationLast, RhinoNestPackingValues pdata)
        {
            int widthOfStripBlock;
            int LeftBorderAtYat_iterationFirst = int.MaxValue;
            Strip currentStrip, dummyStripToMove, lastStripToKeep, previousStrip;
            // Dummy heads let the first strip be unlinked or appended without special cases;
            // dummyStripToMove collects marked strips, and dummyStripToRemove fronts what remains.
            dummyStripToMove = new Strip();
            Strip dummyStripToRemove = new Strip();
            pdata.CurrentObject.Width = 0;
            pdata.CurrentObject.Offset = int.MaxValue;
            pdata.CurrentObject.Weight = 0;
            pdata.CurrentObject.Rotation = 0.0;
            pdata.CurrentObject.Priority = 0;
            pdata.CurrentObject.Slot = 0;

            // Since i only rises, Width ends holding the last line that had a marked strip.
            for (var i = iterationFirst; i < iterationLast; i++)
            {
                dummyStripToMove.Next = null;
                lastStripToKeep = dummyStripToMove;
                dummyStripToRemove.Next = pdata.Strips[i];
                currentStrip = pdata.Strips[i];
                previousStrip = dummyStripToRemove;
                while (currentStrip != null)
                {
                    if (currentStrip.Group == -1)
                    {
                        if (pdata.CurrentObject.Offset > i)
                        {
                            pdata.CurrentObject.Offset = i;
                        }
                        if (pdata.CurrentObject.Priority < currentStrip.Level)
                        {
                            pdata.CurrentObject.Priority = currentStrip.Level;
                        }
                        // Bounds are inclusive, so a strip [4,9] is 6 wide.
                        widthOfStripBlock = currentStrip.Bounds[1] - currentStrip.Bounds[0] + 1;
                        if (pdata.CurrentObject.Slot < widthOfStripBlock)
                        {
                            pdata.CurrentObject.Slot = widthOfStripBlock;
                        }
                        pdata.CurrentObject.Rotation += widthOfStripBlock;
                        if (pdata.CurrentObject.Weight < currentStrip.Bounds[1])
                        {
                            pdata.CurrentObject.Weight = currentStrip.Bounds[1];
                        }
                        if (LeftBorderAtYat_iterationFirst > currentStrip.Bounds[0])
                        {
                            LeftBorderAtYat_iterationFirst = currentStrip.Bounds[0];
                        }
                        pdata.CurrentObject.Width = i;
                        // previousStrip is not advanced after unlinking, so the read below picks
                        // up the removed strip's successor.
                        previousStrip.Next = currentStrip.Next;
                        lastStripToKeep.Next = currentStrip;
                        lastStripToKeep = currentStrip;
                    }
                    else
                    {
                        previousStrip = currentStrip;
                    }
                    currentStrip = previousStrip.Next;
                }
                // Marked strips are joined in front of the remaining unmarked ones.
                if (lastStripToKeep != dummyStripToMove)
                {
                    pdata.Strips[i] = dummyStripToMove.Next;
                    lastStripToKeep.Next = dummyStripToRemove.Next;
                }
                else
                {
                    // Nothing was removed, so this restores the unchanged list.
                    pdata.Strips[i] = dummyStripToRemove.Next;
                }
            }
            pdata.CurrentObject.Weight -= (LeftBorderAtYat_iterationFirst - 1);
            pdata.CurrentObject.Width -= pdata.CurrentObject.Offset - 1;
        }

        /// <summary>
        /// For each of the object's PartCount strips, shifts its bounds by minAdder and marks
        /// strips lying inside the shifted span in the border list chosen by that strip's Group
        /// value. Strips starting left of the span are passed over; the walk stops at the first
        /// strip starting inside or right of it that ends past it. E.g. span [10,20] over [2,8],
        /// [10,15], [16,20], [22,30] marks the middle two and stops at the last.
        /// </summary>
        internal static void MarkOverlappingStrips(List<Strip> borderStripsOfScrap, int minAdder, MObject objectToAdd)
        {
            int[] borderStripFromTo = new int[2];
            for (var j = 0; j < objectToAdd.PartCount; j++)
            {
                borderStripFromTo[0] = objectToAdd.Strips[j].Bounds[0] + minAdder;
                borderStripFromTo[1] = objectToAdd.Strips[j].Bounds[1] + minAdder;

                for (Strip currentStrip = borderStripsOfScrap[objectToAdd.Strips[j].Group]; currentStrip != null; currentStrip = currentStrip.Next)
                {
                    if (currentStrip.Bounds[0] >= borderStripFromTo[0])
                    {
                        if (currentStrip.Bounds[1] > borderStripFromTo[1])
                        {
                            break;
                        }

                        currentStrip.Group = -1;
                    }
                }
            }
        }

        /// <summary>
        /// For each marked strip on ScanLineOfScrap, sets Level to one more than the highest Level
        /// among overlapping strips on the line above, so neighbours at levels 0 and 2 give 3. An
        /// overlapping group-0 strip moves the current strip to group 0, ending its marking. A
        /// strip still marked then marks every strip sharing a column with it on the line below.
        /// Returns 1 if any strip there was marked, else 0, and also 0 when ScanLineOfScrap is 0.
        /// </summary>
        internal static int ResolveStripOverlaps(int ScanLineOfScrap, RhinoNestPackingValues pdata)
        {
            int relevant_border = 0;
            if (ScanLineOfScrap >= 1)
            {
                // rightStrip and leftStrip persist across all current strips and only ever move
                // forward.
                Strip rightStrip = pdata.Strips[ScanLineOfScrap + 1];
                Strip leftStrip = pdata.Strips[ScanLineOfScrap - 1];

                for (Strip currentAboveStrip = pdata.Strips[ScanLineOfScrap]; currentAboveStrip != null;
                    currentAboveStrip = currentAboveStrip.Next)
                {
                    if (currentAboveStrip.Group != -1)
                    {
                        continue;
                    }

                    currentAboveStrip.Level = 0;
                    while (rightStrip != null &&
                            rightStrip.Bounds[1] < currentAboveStrip.Bounds[0])
                    {
                        rightStrip = rightStrip.Next;
                    }
                    while (rightStrip != null &&
                                    rightStrip.Bounds[1] <= currentAboveStrip.Bounds[1])
                    {
                        if (currentAboveStrip.Level <= rightStrip.Level)
                        {
                            currentAboveStrip.Level = rightStrip.Level + 1;
                        }
                        if (rightStrip.Group == 0)
                        {
                            currentAboveStrip.Group = 0; //also allow to check blocks directly over the scrap
                        }
                        rightStrip = rightStrip.Next;
                    }
                    // The strip straddling the current strip's right edge is checked but not
                    // passed, so the next current strip sees it too.
                    if (rightStrip != null && rightStrip.Bounds[0] <= currentAboveStrip.Bounds[1])
                    {
                        if (currentAboveStrip.Level <= rightStrip.Level)
                        {
                            currentAboveStrip.Level = rightStrip.Level + 1;
                        }
                        if (rightStrip.Group == 0)
                        {
                            currentAboveStrip.Group = 0; //also allow to check blocks directly over the scrap
                        }
                    }

                    if (currentAboveStrip.Group == -1)
                    {
                        while (leftStrip != null && leftStrip.Bounds[1] < currentAboveStrip.Bounds[0])
                        {
                            leftStrip = leftStrip.Next;
                        }
                        // Here the straddling strip is passed once marked, since a later current
                        // strip would only mark it again.
                        while (leftStrip != null && leftStrip.Bounds[0] <= currentAboveStrip.Bounds[1])
                        {
                            leftStrip.Group = -1;
                            relevant_border = 1;
                            leftStrip = leftStrip.Next;
                        }
                    }
                }
            }

            return relevant_border;
        }

        /// <summary>
        /// Spreads marks: a group-1 strip becomes marked when it shares a column with a marked
        /// strip on line recent_scan_line - offset. Lines are visited in ascending order for offset
        /// &gt;= 0 and descending otherwise, so that reference line, when inside the range, is
        /// visited first and marks can travel across several lines in one call. Returns 1 if any
        /// strip was newly marked.
        /// </summary>
        internal static int TryMarkStripsInRange(ref int iterationFirst, ref int iterationLast, int offset, RhinoNestPackingValues pdata)
        {
            int returnValue = 0;
            int n_extensions_to_border_higher_y = 0;

            // The bound is re-read on each pass, so a range extension made below takes effect
            // within this same loop.
            for (int i = iterationFirst; i < iterationLast + n_extensions_to_border_higher_y; i++)
            {
                int recent_scan_line = (offset >= 0) ? i : iterationFirst + iterationLast - i - 1;     //convinience & to get sure all lines are there once
                int found_continuous_qty = 0;
                // Returns at once with the result so far once the reference line would fall below
                // index 0.
                if (recent_scan_line - offset < 0)
                {
                    return returnValue;
                }
                for (Strip currentStrip = pdata.Strips[recent_scan_line],
                             currentStrip2 = pdata.Strips[recent_scan_line - offset];
                    currentStrip != null && currentStrip2 != null;
                    currentStrip = currentStrip.Next)
                {
                    if (currentStrip.Group == -1)
                    {
                        found_continuous_qty = 1;   //block has to start on solid continous
                    }
                    if ((currentStrip.Group == 1))
                    {
                        // When the current strip ends before the reference strip starts, neither
                        // pointer is moved for it and it stays unmarked.
                        if ((currentStrip.Bounds[1] >= currentStrip2.Bounds[0])) // find where to start
                        {
                            while (currentStrip2 != null && currentStrip2.Bounds[1] < currentStrip.Bounds[0])
                            {
                                currentStrip2 = currentStrip2.Next;
                            }
                            while (currentStrip2 != null && currentStrip2.Bounds[1] <= currentStrip.Bounds[1])
                            {
                                if (currentStrip2.Group == -1)
                                {
                                    returnValue = 1;
                                    found_continuous_qty = 1;
                                    currentStrip.Group = -1; //first possible starting element will be tested as the object
                                }
                                currentStrip2 = currentStrip2.Next;
                            }
                            if (currentStrip2 != null && currentStrip2.Bounds[0] <= currentStrip.Bounds[1] && currentStrip2.Group == -1)
                            {
                                returnValue = 1;
                                found_continuous_qty = 1;
                                currentStrip.Group = -1;
                            }
                        }
                    }

                }
                // When the last line of the range ends with a marked strip and the next line in
                // that direction has strips, the range grows by one line: iterationLast for
                // positive offset, otherwise the extension count later subtracted from
                // iterationFirst.
                if (i == iterationLast + n_extensions_to_border_higher_y - 1 && found_continuous_qty > 0)
                {
                    if (recent_scan_line + offset >= 0 && pdata.Strips[recent_scan_line + offset] != null)
                    {
                        if (offset > 0)
                        {
                            iterationLast += 1;
                        }
                        else
                        {
                            n_extensions_to_border_higher_y++;
                        }

                    }
                }
            }
            iterationFirst -= n_extensions_to_border_higher_y;
            return returnValue;
        }

        /// <summary>
        /// Counterpart of TryMarkStripsInRange: a marked strip goes back to group 1 when it shares
        /// a column with an unmarked strip on line recent_scan_line - offset, with lines visited in
        /// the same order. The range never grows here. Returns 1 if any strip changed.
        /// </summary>
        internal static int TryFillStripRange(int ScanLineOfScrap, int iterationLast, int offset, RhinoNestPackingValues pdata)
        {
            int returnValue = 0;
            for (int i = ScanLineOfScrap; i < iterationLast; i++)
            {
                int recent_scan_line = (offset >= 0) ? i : ScanLineOfScrap + iterationLast - i - 1;
                if (recent_scan_line - offset < 0)
                {
                    return returnValue;
                }
                // The loop advances over the reference line, while currentStrip only moves
                // forward, so a strip passed for one reference strip is not revisited for the
                // next.
                for (Strip currentStrip = pdata.Strips[recent_scan_line], downStrip = pdata.Strips[recent_scan_line - offset];
                    currentStrip != null && downStrip != null;
                    downStrip = downStrip.Next)
                {
                    if (downStrip.Group != -1)
                    {
                        if (downStrip.Bounds[1] >= currentStrip.Bounds[0])
                        {
                            while (currentStrip != null && currentStrip.Bounds[1] < downStrip.Bounds[0])
                            {
                                currentStrip = currentStrip.Next;
                            }
                            while (currentStrip != null && currentStrip.Bounds[0] <= downStrip.Bounds[1])
                            {
                                if (currentStrip.Group == -1)
                                {
                                    returnValue = 1;
                                    currentStrip.Group = 1;
                                }
                                currentStrip = currentStrip.Next;
                            }
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Tries to place one object in the hole spanning lines Offset to Offset+Width-1 as
        /// recorded by CollectMarkedStrips. StripBox.ComputeStripStats is called over that range
        /// shifted down by 2, with 0 beforehand and with int.MaxValue only after no object fits.
        /// </summary>
        internal static int TryPlaceObjects(RhinoNestNestingValues ndata, RhinoNestPackingValues pdata)
        {
            StripBox.ComputeStripStats(pdata.CurrentObject.Offset - 2, pdata.CurrentObject.Offset + pdata.CurrentObject.Width - 2, 0, pdata);
            Strip bottomMost_Strip;
            // Candidates lie between ActiveCount+1 and PlacedNestCount-1; negative UsedIndices
            // entries are skipped, and cancellation returns 0 at once.
            for (var ob = pdata.ActiveCount + 1; ob < pdata.PlacedNestCount; ob++)
            {
                if (ndata.CancelToken.IsCancellationRequested)
                {
                    return 0;
                }
                if (pdata.UsedIndices[ob] < 0)
                {
                    continue;
                }
                // Searches earlier slots for the same object index, so only its first occurrence
                // is tried; e.g. entries 7, 3, 7 past ActiveCount skip the second 7.
                int iTmp2 = ob - 1;
                for (; iTmp2 > pdata.ActiveCount; iTmp2--)
                {
                    if (pdata.UsedIndices[iTmp2] >= 0 && pdata.UsedIndices[ob] == pdata.UsedIndices[iTmp2])
                    {
                        break;
                    }
                }
                if (iTmp2 != pdata.ActiveCount)
                {
                    continue;
                }
                MObject nestableObject = ndata.Objects[pdata.UsedIndices[ob]];
                // Quick rejection: an object is skipped if any of its five measures exceeds the
                // hole's, or if its Offset is negative or Path[0] is zero.
                if (nestableObject.Offset < 0 || nestableObject.Path[0] == 0
                    || pdata.CurrentObject.Width < nestableObject.Width
                    || pdata.CurrentObject.Weight < nestableObject.Weight
                    || pdata.CurrentObject.Rotation < nestableObject.Rotation
                    || pdata.CurrentObject.Priority < nestableObject.Priority
                    || pdata.CurrentObject.Slot < nestableObject.Slot)
                {
                    continue;
                }
                // A non-zero result returns 1 at once, leaving the marked strips in the lists and
                // skipping the closing stats call.
                if (Geometry.NestingSolver.PlaceInStrips(nestableObject, ref pdata.Strips, 0, pdata.CurrentObject.Offset, pdata.CurrentObject.Offset + pdata.CurrentObject.Width + 1, ndata, pdata, true) != 0)
                {
                    return 1;
                }
            }
            // No object fit, so the hole's marked strips are dropped; popping marked strips from
            // the head of each list removes all of them because CollectMarkedStrips put them
            // first.
            for (var i = pdata.CurrentObject.Offset; i < pdata.CurrentObject.Offset + pdata.CurrentObject.Width; i++)
            {
                for (bottomMost_Strip = pdata.Strips[i]; bottomMost_Strip != null && bottomMost_Strip.Group == -1;
                    bottomMost_Strip = pdata.Strips[i])
                {
                    pdata.Strips[i] = bottomMost_Strip.Next;
                }
            }
            StripBox.ComputeStripStats(pdata.CurrentObject.Offset - 2, pdata.CurrentObject.Offset + pdata.CurrentObject.Width - 2, int.MaxValue, pdata);
            return 0;
        }
        #endregion Methods 
    }
}
