/*
 * Builds the orders in which nest entries are handed to packing, keeping all working state in a
 * shared RhinoNestPackingValues. InitializePacking runs first and sizes the entry count, both
 * index lists and six key buckets from nesting.Objects. BuildSequence is then called repeatedly:
 * each call ranks the nests under the next sort mode via FillPackingKeys, skips a mode whose nest
 * order repeats an earlier one, and expands the result into UsedIndices, returning 0 once all six
 * modes are spent. MutateOrder instead derives a randomized order from FreeIndices. Both finish
 * with BubbleSortByKey, which orders UsedIndices by descending Area.
 */
using System;

namespace RhinoNestKernel.Kernel.Nesting
{
    public static class Permutation
    {
        /// <summary>
        /// Stores one Candidate per nest in SlotBuckets[mode], built from that nest's key and its
        /// index. mode / 2 selects the formula, and the parity of mode selects the aggregate over
        /// the nest's linked chain: odd keeps the largest key, even the smallest. For example, mode
        /// 3 uses case 1 (Rotation) and takes the maximum, so a chain with Rotation 2 and 5 gives
        /// 5, while mode 2 gives 2. BuildSequence passes modes 0 to 5, which reach only cases 0, 1
        /// and 2.
        /// </summary>
        internal static void FillPackingKeys(int mode,
            RhinoNestNestingValues nesting,
            RhinoNestPackingValues packing)
        {
            // key is declared outside both loops, so a mode whose half matches no case leaves it
            // at its previous value, which is 0 for the first object.
            var key = 0.0d;
            for (var nest = 0; nest < packing.BestCount; nest++)
            {
                // Start value for the aggregate. A nest whose chain is null keeps it, storing 0
                // for odd modes and double.MaxValue for even ones.
                var extreme =
                    mode % 2 > 0 ? 0.0d : double.MaxValue;
                for (var mObject =
                    nesting.Objects[nest];
                    mObject != null;
                    mObject = mObject.Next)
                {
                    switch (mode / 2)
                    {
                        case 0: //'Shortside + Longside
                            // Example: Rotation 4, Width 2, Weight 3 and both grid factors 1 give
                            // 2 * (2 + 3) = 10.
                            key = System.Math.Sqrt(mObject.Rotation) *
                                  (mObject.Width * nesting.GridX +
                                   mObject.Weight * nesting.GridY);
                            break;
                        case 1: //'Area2 A
                            key = mObject.Rotation;
                            break;
                        case 2: //'Longside
                            key =
                                mObject.Width * nesting.GridX >
                                mObject.Weight * nesting.GridY
                                    ? mObject.Width * nesting.GridX
                                    : mObject.Weight * nesting.GridY;
                            break;
                        case 3:
                            key =
                                mObject.Width * nesting.GridX +
                                mObject.Weight * nesting.GridY;
                            break;
                        case 4: //'Area A
                            key =
                                mObject.Width *
                                mObject.Weight;
                            break;
                        case 5: //'Area2 + Longside2 + Shortside 2
                            key =
                                mObject.Rotation *
                                nesting.GridX *
                                nesting.GridY +
                                nesting.GridX *
                                nesting.GridX *
                                mObject.Width *
                                mObject.Width +
                                nesting.GridY *
                                nesting.GridY *
                                mObject.Weight *
                                mObject.Weight;
                            break;
                        case 6:
                            key = mObject.Rotation *
                                  mObject.Width *
                                  mObject.Weight;
                            break;
                        case 7: //'Area2 + Longside*shortside
                            key =
                                mObject.Rotation *
                                nesting.GridX *
                                nesting.GridY +
                                nesting.GridX *
                                mObject.Width *
                                nesting.GridY *
                                mObject.Weight;
                            break;
                        case 8: //'Longside2+shortside2
                            key =
                                nesting.GridX *
                                nesting.GridX *
                                mObject.Width *
                                mObject.Width +
                                nesting.GridY *
                                nesting.GridY *
                                mObject.Weight *
                                mObject.Weight;
                            break;
                        case 9: //'max(u,v)
                            key =
                                mObject.Width * nesting.GridX >
                                mObject.Weight * nesting.GridY
                                    ? System.Math.Sqrt(mObject.Rotation) *
                                      mObject.Width *
                                      nesting.GridX
                                    : System.Math.Sqrt(mObject.Rotation) *
                                      mObject.Weight *
                                      nesting.GridY;
                            break;
                        case 10: //'sqrt(2*u*v)+(Longside+shortside)
                            key = System.Math.Sqrt(mObject.Rotation *
                                                   nesting.GridX *
                                                   nesting.GridY) +
                                  mObject.Width * nesting.GridX +
                                  mObject.Weight * nesting.GridY;
                            break;
                        case 11: //'sqrt(area2)+sqrt(area)
                            key = System.Math.Sqrt(mObject.Rotation) +
                                  System.Math.Sqrt((double)
                                      mObject.Width *
                                      (double) mObject.Weight);
                            break;
                        case 12: //'Min(u,v)
                            key =
                                mObject.Width * nesting.GridX <
                                mObject.Weight * nesting.GridY
                                    ? mObject.Width * nesting.GridX
                                    : mObject.Weight * nesting.GridY;
                            break;
                        case 13: //'Area2*u*v + Longside
                            key =
                                mObject.Width * nesting.GridX >
                                mObject.Weight * nesting.GridY
                                    ? System.Math.Sqrt(
                                          mObject.Rotation *
                                          nesting.GridX *
                                          nesting.GridY) +
                                      mObject.Width * nesting.GridX
                                    : System.Math.Sqrt(
                                          mObject.Rotation *
                                          nesting.GridX *
                                          nesting.GridY) +
                                      mObject.Weight * nesting.GridY;
                            break;
                    }

                    if (mode % 2 > 0)
                    {
                        if (extreme < key)
                        {
                            extreme = key;
                        }
                    }
                    else
                    {
                        if (extreme > key)
                        {
                            extreme = key;
                        }
                    }
                }

                // Slot position equals the nest index at this point. BuildSequence later reorders
                // the slots by Key and uses NestIndex to know which nest each slot holds.
                packing.SlotBuckets[mode][
                        nest] =
                    new RhinoNestPackingValues.Candidate(extreme,
                        nest);
            }
        }

        /// <summary>
        /// Must run before MutateOrder or BuildSequence, which index the lists created here.
        /// BestCount becomes the number of nests, and PlacedNestCount the sum of the integer
        /// quotients Quantity / SheetIndex over nests with SheetIndex of at least 1. For example,
        /// Quantity 7 with SheetIndex 2 adds 3, and SheetIndex 0 adds nothing.
        /// </summary>
        internal static void InitializePacking(RhinoNestNestingValues nesting,
            RhinoNestPackingValues packing)
        {
            packing.PlacedNestCount = 0;
            packing.BestCount =
                nesting.Objects.Count;
            for (var nest = 0;
                nest < packing.BestCount;
                nest++)
            {
                var mObject =
                    nesting.Objects[nest];
                if (mObject.SheetIndex >= 1)
                {
                    packing.PlacedNestCount +=
                        mObject.Quantity / mObject.SheetIndex;
                }
            }

            // Both index lists get exactly PlacedNestCount zeros. MutateOrder and BuildSequence
            // write them by position and rely on this length.
            packing.FreeIndices =
                new System.Collections.Generic.List<int>(
                    packing.PlacedNestCount);
            for (var freeIndex = 0;
                freeIndex < packing.PlacedNestCount;
                freeIndex++)
            {
                packing.FreeIndices.Add(0);
            }

            packing.UsedIndices =
                new System.Collections.Generic.List<int>(
                    packing.PlacedNestCount);
            for (var usedIndex = 0;
                usedIndex <
                packing.PlacedNestCount;
                usedIndex++)
            {
                packing.UsedIndices.Add(0);
            }

            // Resets six buckets, one per mode BuildSequence can try, each holding BestCount + 1
            // placeholder candidates. SlotBuckets must already have six addressable entries, since
            // only its elements are assigned here.
            for (var bucket = 0; bucket < 6; bucket++)
            {
                packing.SlotBuckets[bucket] =
                    new System.Collections.Generic.List<RhinoNestPackingValues.Candidate>(
                        packing.BestCount + 1);
                for (var slot = 0;
                    slot <
                    packing.BestCount + 1;
                    slot++)
                {
                    packing.SlotBuckets[bucket]
                        .Add(new RhinoNestPackingValues.Candidate(0.0d, 0));
                }
            }
        }

        /// <summary>
        /// Copies FreeIndices into UsedIndices, swaps some entries with nearby slots inside a
        /// window of PartCount, then sorts by Area. BestCount must be above 0, because it is an
        /// integer divisor and a zero divisor throws.
        /// </summary>
        internal static void MutateOrder(RhinoNestNestingValues nesting,
            RhinoNestPackingValues packing)
        {
            // Every operand before + 0.5 is an integer, so the cast yields the truncated quotient:
            // PlacedNestCount 7 and BestCount 3 give 35 / 3 = 11, then 11.5, then 11.
            packing.PartCount =
                (int) (5 * packing.PlacedNestCount /
                       packing.BestCount + 0.5);
            // A draw of 0 keeps the window above. Otherwise a draw from Next(0, BestCount) plus 1
            // scales it: BestCount 4, PlacedNestCount 8 and m1 2 give 4 * 2 * 8 / 4 = 16.
            var m1 = nesting.Randomizer.Next(0, 2);
            if (m1 != 0)
            {
                m1 = nesting.Randomizer.Next(0,
                    packing.BestCount) + 1;
                packing.PartCount =
                    (int) (4 * m1 * packing.PlacedNestCount /
                           packing.BestCount + 0.5);
            }

            for (var index = 0;
                index < packing.PlacedNestCount;
                index++)
            {
                packing.UsedIndices[index] =
                    packing.FreeIndices[
                        index];
            }

            // A single entry has nothing to swap with, so this returns early and also skips the
            // Area sort.
            if (packing.PlacedNestCount == 1)
            {
                return;
            }

            for (var slot = 0;
                slot < packing.PlacedNestCount;
                slot++)
            {
                // Only a draw of 0 from Next(0, 3) moves this slot; any other draw leaves it in
                // place.
                m1 = nesting.Randomizer.Next(0, 3);
                if (m1 > 0)
                {
                    continue;
                }

                m1 = nesting.Randomizer.Next(0,
                    packing.PartCount);
                // The offset is centred on the slot, and the cast truncates toward zero: slot 5,
                // PartCount 4 and m1 1 give 5 + 1 - 2 = 4, so slots 5 and 4 swap. A position
                // outside the list is clamped to its first or last entry, which can swap a slot
                // with itself.
                var position = (int) (slot + m1 - 0.5 *
                    packing
                        .PartCount);
                if (position < 0)
                {
                    position = 0;
                }

                if (position >= packing.PlacedNestCount)
                {
                    position = packing.PlacedNestCount - 1;
                }

                var swap =
                    packing.UsedIndices[position];
                packing.UsedIndices[position] =
                    packing.UsedIndices[
                        slot];
                packing.UsedIndices[slot] =
                    swap;
            }

            // The sort compares Area only and keeps equal-Area entries in their current order, so
            // the swaps stay visible only among entries of equal Area.
            BubbleSortByKey(nesting,
                packing);
        }

        /// <summary>
        /// Repeats passes over the first PlacedNestCount entries of UsedIndices until a pass makes
        /// no swap, ordering them by descending Area of the nest each points to. Only a
        /// smaller-before-larger pair is swapped, so equal Areas keep their relative order: Areas
        /// 2, 5, 5 become 5, 5, 2.
        /// </summary>
        internal static void BubbleSortByKey(RhinoNestNestingValues nesting,
            RhinoNestPackingValues packing)
        {
            var ret = true;
            var index = 0;
            while (ret)
            {
                ret = false;
                for (index = 0;
                    index < packing.PlacedNestCount - 1;
                    index++)
                {
                    if (nesting.Objects[
                            packing.UsedIndices[
                                index]].Area <
                        nesting.Objects[
                            packing.UsedIndices[
                                index + 1]].Area)
                    {
                        var temp =
                            packing.UsedIndices[
                                index];
                        packing.UsedIndices[
                            index] =
                            packing.UsedIndices[
                                index + 1];
                        packing.UsedIndices[
                            index + 1] = temp;
                        ret = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each call produces the next deterministic order in a series of at most six, one per sort
        /// mode. It advances packing.SelectedIndex so the following call resumes there. It returns
        /// 1 after writing a new order into UsedIndices, and 0 once SelectedIndex reaches 6,
        /// leaving UsedIndices untouched.
        /// </summary>
        internal static int BuildSequence(RhinoNestNestingValues nesting,
            RhinoNestPackingValues packing)
        {
            while (packing.SelectedIndex < 6)
            {
                FillPackingKeys(packing.SelectedIndex,
                    nesting, packing);
                // Bubble sort of the first BestCount candidates by descending Key, keeping equal
                // keys in order. For example, keys 3, 7, 5 for nests 0, 1, 2 give the nest order
                // 1, 2, 0.
                var swapped = 1;
                while (swapped != 0)
                {
                    var i = 0;
                    swapped = 0;
                    for (i = 0; i < packing.BestCount - 1; i++)
                    {
                        if (packing.SlotBuckets[
                                packing.SelectedIndex][i]
                            .Key <
                            packing.SlotBuckets[
                                packing.SelectedIndex][i + 1]
                                .Key)
                        {
                            var packingdata =
                                packing.SlotBuckets[
                                    packing
                                        .SelectedIndex][i];
                            packing.SlotBuckets[
                                packing.SelectedIndex][i] =
                                packing.SlotBuckets[
                                    packing.SelectedIndex][i + 1];
                            packing.SlotBuckets[
                                    packing.SelectedIndex][i + 1] =
                                packingdata;
                            swapped = 1;
                        }
                    }
                }

                // Compares the new nest order with the bucket of each earlier mode. On an
                // identical bucket, s stops below SelectedIndex and the mode is skipped, so if
                // mode 1 orders the nests exactly as mode 0 did, mode 2 is tried next.
                var s = 0;
                for (s = 0; s < packing.SelectedIndex; s++)
                {
                    var ci = 0;
                    for (ci = 0; ci < packing.BestCount; ci++)
                    {
                        if (packing.SlotBuckets[
                                    packing.SelectedIndex][ci]
                                .NestIndex !=
                            packing.SlotBuckets[s][ci]
                                .NestIndex)
                        {
                            break;
                        }
                    }

                    if (ci == packing.BestCount)
                    {
                        break;
                    }
                }

                if (s == packing.SelectedIndex)
                {
                    break;
                }

                packing.SelectedIndex++;
            }

            // Every remaining mode repeated an earlier order, or SelectedIndex was already 6 on
            // entry.
            if (packing.SelectedIndex == 6)
            {
                return 0;
            }

            // With nest order 1, 2, 0, Quantities 2, 1, 3 and every SheetIndex 1, UsedIndices
            // becomes 1, 1, 2, 0, 0, 0 before the Area sort. These writes fill exactly the
            // PlacedNestCount entries InitializePacking allocated, provided Quantity and
            // SheetIndex are unchanged since then.
            var ss = 0;
            var cd = 0;
            // Expands each nest into Quantity / SheetIndex consecutive entries, following the
            // sorted order. Nests with SheetIndex below 1 add no entries, as in InitializePacking.
            for (var nest = 0; nest < packing.BestCount; nest++)
            {
                ss = cd;
                if (nesting.Objects[
                            packing.SlotBuckets[
                                packing.SelectedIndex][nest]
                                .NestIndex]
                        .SheetIndex < 1)
                {
                    continue;
                }

                while (ss < cd
                       + nesting.Objects[
                               packing
                                   .SlotBuckets[
                                       packing.SelectedIndex][nest]
                                   .NestIndex]
                           .Quantity /
                       nesting.Objects[
                               packing
                                   .SlotBuckets[
                                       packing.SelectedIndex][nest]
                                   .NestIndex]
                           .SheetIndex)
                {
                    packing.UsedIndices[ss] =
                        packing.SlotBuckets[
                            packing.SelectedIndex][nest]
                            .NestIndex;
                    ss++;
                }

                cd = ss;
            }

            // The Area sort is stable, so the mode's order only decides the sequence within groups
            // of equal Area.
            BubbleSortByKey(nesting,
                packing);
            // Moving past the mode just used makes the next call start at the following mode.
            packing.SelectedIndex++;
            return 1;
        }
    }
}
