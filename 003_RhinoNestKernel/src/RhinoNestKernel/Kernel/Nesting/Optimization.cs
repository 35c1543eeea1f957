using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Sheet;

namespace RhinoNestKernel.Kernel.Nesting
{
    public static class Optimization
    {
        private const double HalfPi = 1.5707963267948966;
        private const double QuarterPi = 0.7853981633974483;

        internal static double ComputeBaseAngle(NestingObject item, RhinoNestNestingValues values)
        {
            var num = 0.0;
            var num2 = 0.0;
            var num3 = 0.0;
            NestingObject nestingObject;
            var num5 = 0;
            var num6 = 0;
            // Criterion packs two rules: the quotient by 15 picks the pairing rule (0 none, 1-4
            // turn only, 5-8 pair placement) and the remainder picks the rule for the base turn.
            // Example: Criterion 97 gives 6 and 7.
            var num4 = item.Criterion / 15;
            var num7 = item.Criterion % 15;
            // A working copy is rotated only for unmirrored parts with a quotient of 1 to 4; every
            // other case works on a plain copy.
            if (!(item.Mirrored || num4 <= 0 || num4 >= 5))
            {
                nestingObject = NestingObject.Rotate(item, 0.0);
                nestingObject.OrientationMode = item.OrientationMode;
                nestingObject.SubType = item.SubType;
            }
            else
            {
                nestingObject = new NestingObject(item);
            }
            if (!item.Mirrored)
            {
                switch (num4)
                {
                    // With no pairing rule or a turn-only rule the remainder rule still runs below,
                    // so num5 is set to 1 to let it through.
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        num5 = 1;
                        break;
                    case 5:
                        num5 = FindPairPlacement(item, ref num3, ref num,
                            ref num2, 5, values);
                        if (num5 != 0)
                        {
                            MergePair(item, nestingObject, num3,
                                num, 5);
                        }
                        break;
                    case 6:
                        num5 = FindPairPlacement(item, ref num3, ref num,
                            ref num2, 6, values);
                        if (num5 != 0)
                        {
                            MergePair(item, nestingObject, num3,
                                num, 6);
                        }
                        break;
                    case 7:
                        num5 = FindPairPlacement(item, ref num3, ref num,
                            ref num2, 7, values);
                        if (num5 != 0)
                        {
                            MergePair(item, nestingObject, num3,
                                num, 7);
                        }
                        break;
                    case 8:
                        num5 = FindPairPlacement(item, ref num3, ref num,
                            ref num2, 8, values);
                        if (num5 != 0)
                        {
                            MergePair(item, nestingObject, num3,
                                num, 8);
                        }
                        break;
                    // Any quotient above 8 is not handled and leaves the part unturned, returning
                    // an angle of zero.
                    default:
                        return 0.0;
                }
            }
            // The pair search writes its own angle into num2, but only the remainder rule decides
            // the returned base angle, so it starts again from zero.
            num2 = 0.0;
            var num8 = double.MaxValue;
            // The remainder rule runs on the working copy only when a pairing was made or not
            // asked for (num5 nonzero).
            if ((num5 != 0) && (num7 > 0))
            {
                if (num7 < 5)
                {
                    // FindBestRotation returns a table index, one entry per degree, so multiplying
                    // by the degree-to-radian factor turns it into radians. Example: index 30
                    // gives about 0.5236.
                    num2 = FindBestRotation(ComputeRotationTable(nestingObject, 0.0,
                        3.141592025756836, values),
                        num7, 0.0, 0.0, 0.0, ref num8, ref num, null, null, ref num6, values,
                        false)*0.017453292519943295;
                }
                else
                {
                    num5 = FindPairPlacement(nestingObject, ref num3, ref num, ref num2, num7,
                        values);
                    // Only remainders above 10 splice the found partner into the part; 5 to 10
                    // only yield the offset and angle.
                    if ((num5 != 0) && (num7 > 10))
                    {
                        MergePair(nestingObject, nestingObject, num3, num, num7);
                    }
                }
            }
            // For quotients 1 to 4 the results of the working copy are copied back to the part and
            // the copy's sides are freed, so the part alone carries the outcome.
            if ((num4 > 0) && (num4 < 5))
            {
                item.Shift = nestingObject.Shift;
                item.OrientationMode = nestingObject.OrientationMode;
                item.SubType = nestingObject.SubType;
                item.Multiplicity = nestingObject.Multiplicity;
                NestingObject.ClearSides(nestingObject);
                nestingObject = null;
            }
            // When a pair rule was asked for but found no placement (num5 is 0), the remainder
            // rule is tried again on the part itself.
            if ((((num5 == 0) && (num4 > 0)) && (num7 > 0)))
            {
                if (num7 < 5)
                {
                    num2 = FindBestRotation(ComputeRotationTable(item,
                        0.0, 3.141592025756836, values), num7, 0.0, 0.0, 0.0, ref num8,
                        ref num,
                        null, null, ref num6, values, false)*0.017453292519943295;
                }
                else
                {
                    num5 = FindPairPlacement(item, ref num3, ref num, ref num2,
                        num7, values);
                    if ((num5 > 0) && (num7 > 10))
                    {
                        MergePair(item, item, num3, num, num7);
                    }
                }
            }
            return num2;
        }

        /// <summary>
        /// Scores one rotation table entry for one candidate offset. It returns 1 and updates the
        /// best value, index and y only when the score is strictly lower than bestValue, so ties
        /// keep the earlier entry.
        /// </summary>
        internal static int EvaluateCandidate(int criterion, int index, ref double bestValue, ref int bestIndex, double x, double y, ref double bestY, int reserved1, int reserved2, ref int fits, RhinoNestNestingValues values)
        {
            double num = 0.0;
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = double.MaxValue;
            // For rules above 4 the offset (x, y) is turned by the table entry's sine and cosine,
            // and the absolute values are used so that the direction does not matter.
            if (criterion > 4)
            {
                num2 =
                    (((x * values.MValues[index].FourthY) -
                      (y * values.MValues[index].FourthX)));
                num3 =
                    ((x * values.MValues[index].FourthX) +
                     (y * values.MValues[index].FourthY));
                if (criterion > 6)
                {
                    // For rules 7, 8, 13 and 14 the spread of the rotated first bounds is added to
                    // the offset; rules 9 to 12 leave it out.
                    if ((criterion < 9) || (criterion > 12))
                    {
                        num2 += (values.MValues[index].ThirdX) +
                                 values.MValues[index].SecondX;
                        num3 += (values.MValues[index].ThirdY) +
                                 values.MValues[index].SecondY;
                    }
                }
                if (num2 < 0.0)
                {
                    num2 = -num2;
                }
                if (num3 < 0.0)
                {
                    num3 = -num3;
                }
            }
            switch (criterion)
            {
                case 1:
                    num = values.MValues[index].FirstX;
                    break;
                case 2:
                    num = values.MValues[index].FirstY;
                    break;
                case 3:
                    num = values.MValues[index].FirstX +
                          values.MValues[index].FirstY;
                    break;
                case 4:
                    num = values.MValues[index].FirstX *
                          values.MValues[index].FirstY;
                    break;
                case 5:
                case 7:
                case 11:
                case 13:
                    num4 = values.MValues[index].FirstX +
                           values.MValues[index].FirstY;
                    // The score is the sum of the rotated widths, which is half the pair's outer
                    // perimeter. The threshold of 2 × Clearance × (width + height) is used to flag
                    // a fit.
                    num = ((num4 + num2) + num3);
                    num4 *= ((2.0*
                              values.Clearance));
                    break;
                case 6:
                case 8:
                case 12:
                case 14:
                    num4 = ((values.MValues[index].FirstX *
                            values.MValues[index].FirstY)*2.0)*
                           values.Clearance;
                    num = ((values.MValues[index].FirstX +
                            num2)*
                           (values.MValues[index].FirstY +
                            num3));
                    break;
                // Rules 9 and 10 score the squared distance only. Their num4 stays at MaxValue, so
                // every new best marks fits.
                case 9:
                case 10:
                    num = (num2*num2) + (num3*num3);
                    break;
            }
            if (bestValue <= num)
            {
                return 0;
            }
            // fits is only ever set to 1 here, never cleared, so callers must reset it before a
            // search.
            if (num4 >= num)
            {
                fits = 1;
            }
            bestValue = num;
            bestIndex = index;
            bestY = y;
            return 1;
        }

        /// <summary>
        /// Stores each non-null item with its four grid indices: in ItemRotations when rotations is
        /// set, otherwise in PairedItems. Null entries are skipped, and the return value is always
        /// 1.
        /// </summary>
        internal static int RegisterItems(bool rotations, List<MObject> items, RhinoNestNestingValues values)
        {
            int num2;
            MObject obj2;
            int[] numArray;
            if (!rotations)
            {
                for (num2 = 0; num2 < items.Count; num2++)
                {
                    obj2 = items[num2];
                    numArray = new int[4];
                    if (obj2 != null)
                    {
                        ResultKernel.ComputeGridIndex(numArray, obj2, values);
                        values.PairedItems.Add(new Tuple<MObject, List<int>>(obj2, numArray.ToList()));
                    }
                }
                return 1;
            }
            for (num2 = 0; num2 < items.Count; num2++)
            {
                obj2 = items[num2];
                numArray = new int[4];
                if (obj2 != null)
                {
                    ResultKernel.ComputeGridIndex(numArray, obj2, values);
                    values.ItemRotations.Add(new Tuple<MObject, List<int>>(obj2, numArray.ToList()));
                }
            }
            return 1;
        }

        /// <summary>
        /// Takes the parts from the list after head, builds nesting nodes for each and drops parts
        /// that fit no strip. It returns false on cancel or when nothing is left; otherwise it
        /// appends the nodes with SheetIndex &gt;= 1 to result.
        /// </summary>
        internal static bool PrepareItems(NestingObject head,
            int count, ref List<MObject> result,
            RhinoNestNestingValues values, bool skipFit = false)
        {
            NestingObject item;
            var num = -1;
            // Both strip bounds start at int.MaxValue so that the first real value always replaces
            // them.
            values.CurrentStrip = new Strip();
            values.CurrentStrip.Bounds[0] = 0x7fffffff;
            values.CurrentStrip.Bounds[1] = 0x7fffffff;
            // The rotation table is created once with 181 entries, one per degree from 0 to 180,
            // because ComputeRotationTable steps in degrees over 0 to pi.
            if (values.MValues == null)
            {
                values.MValues = new List<MObject.Mvalue>(0xb5);
                for (var i = 0; i < 0xb5; i++)
                {
                    values.MValues.Add(new MObject.Mvalue());
                }
            }
            var list = new List<MObject>();
            for (var j = 0; j < count; j++)
            {
                list.Add(new MObject());
            }
            while ((item = head.Next) != null)
            {
                if (values.CancelToken.IsCancellationRequested)
                {
                    return false;
                }
                item.Offsets = null;
                // A negative PartId marks a part that follows the previous one. It is dropped
                // unless the previous node exists, is not on sheet 1 and has Direction equal to
                // -PartId.
                if (item.PartId < 0)
                {
                    if ((num < 0) || ((list[num].SheetIndex == 1) ||
                                      (list[num].Direction != -item.PartId)))
                    {
                        head.Next = item.Next;
                        NestingObject.ClearSides(item);
                        list.RemoveAt(num + 1);
                        item = null;
                        continue;
                    }
                }
                item.Shift = 0.0;
                item.Multiplicity = 1;
                item.Layer = 1;
                item.XCoords[0] = 0.0;
                item.XCoords[1] = 0.0;
                item.YCoords[0] = 0.0;
                item.YCoords[1] = 0.0;
                var num2 = 0;
                // The contour chain is cloned before ComputeOffsets can splice or turn it, and it
                // is put back after the nodes are built.
                var contour = Side.CloneChain(item.Contour.Next);
                var num3 = ComputeOffsets(item, values);
                if ((item.Rank == 0) && item.Mirrored)
                {
                    item.Rank = 2;
                }
                // Stops early when no slots are left; num < -1 cannot happen with the code here.
                if ((list.Count == 0) || (num < -1))
                {
                    break;
                }
                current.Log(string.Format(
                    StringTable.ReadString(4574), list.Count));
                list[++num] = MObject.CreateNestingNodes(item, ref num2, values);
                if (list[num] != null)
                {
                    // A node with negative Direction shares the path of the node before it, so the
                    // whole chain takes list[num - 1].Path.
                    if (list[num].Direction < 0)
                    {
                        list[num].Path = null;
                        for (var k = list[num]; k != null; k = k.Next)
                        {
                            k.Path = list[num - 1].Path;
                        }
                    }
                }
                else
                {
                    list.RemoveAt(num);
                    num--;
                }
                item.Contour.Next = contour;
                head.Next = item.Next;
            }
            if (!skipFit)
            {
                // The saved grid is restored before the fit test, because FindPairPlacement
                // overwrites the packing sizes and strip list.
                values.ControlState.ExportStrips(
                    ref values.Packing.FirstIndex,
                    ref values.Packing.LastIndex,
                    ref values.Packing.Score,
                    ref values.Packing.Offset,
                    ref values.Packing.Strips);
                var num4 = values.Packing.LastIndex + 3;
                for (var i = 0; i < list.Count; i++)
                {
                    var mobject2 = list[i];
                    var flag = false;
                    var mobject3 = mobject2;
                    var mobject4 = mobject2;
                    while (mobject3 != null)
                    {
                        // Nodes that fit no strip are cut out of the chain. mobject4 trails one
                        // node behind, so the head node itself is never unlinked; a part stays
                        // only if some node fits.
                        if (NestingSolver.FindStripFit(mobject3, 0x7fffffff, 2, num4, values) ==
                            0)
                        {
                            mobject4.Next = mobject3.Next;
                            mobject3 = mobject4;
                        }
                        else
                        {
                            flag = true;
                        }
                        mobject4 =mobject3;
                        mobject3 = mobject3.Next;
                    }
                    if (!flag)
                    {
                        list.RemoveAt(i);
                        i--;
                    }
                }
            }
            if (list.Count == 0)
            {
                return false;
            }
            // BestCount counts every prepared part, including those not added to result because
            // their SheetIndex is below 1.
            values.BestCount += list.Count;
            if (result == null)
            {
                result = new List<MObject>();
            }
            foreach (var item3 in list)
            {
                if (item3.SheetIndex >= 1)
                {
                    result.Add(item3);
                }
            }
            return true;
        }

        /// <summary>
        /// Searches the offsets at which a second copy of the part can sit next to it on the grid,
        /// scoring each by the criterion. It returns the fits flag; x, y and rotation get the best
        /// offset and angle in radians.
        /// </summary>
        internal static int FindPairPlacement(NestingObject item,
            ref double x, ref double y, ref double rotation, int criterion,
            RhinoNestNestingValues values)
        {
            var num = double.MaxValue;
            var num2 = 0;
            var profile = new MObject();
            var target = new MObject();
            var flipped = new MObject();
            // Rules 9 and 10 score only the distance between the copies, so the search uses just
            // the first table entry.
            var flag = (criterion == 9) || (criterion == 10);
            var angle = ComputeRotationTable(item, 0.0, 3.141592025756836, values);
            var rotated = NestingObject.Rotate(item, 0.0);
            var num4 = NestingObject.AlignToOrigin(rotated, values.OffsetY);
            Strip.ScanObjectStrips(rotated, values.OffsetX, values.OffsetY,
                values, 1, 0.0, 99999999.0);
            Strip.ComputeStripLevels(values);
            MObject.InitializeFromNestingObject(rotated, profile, 0.0, values);
            rotated.Offsets = null;
            Evaluate.BuildProfile(profile, 0);
            // The grid is three profiles wide plus a border, which leaves room for the partner on
            // every side of the fixed copy.
            values.Packing.LastIndex = (profile.Width*
                                                                                                                       3) + 3;
            values.Packing.FirstIndex =
                (int)
                (((profile.Weight*3) +
                  ((values.OffsetX*1.5)/values.GridY)) + 0x18);
            StripBox.BuildStripList(values.Packing.LastIndex,
                values.Packing.FirstIndex, values.Packing);
            // The mirrored pair rules place a half-turned copy against the fixed profile; the
            // others place an identical copy.
            if (((criterion == 7) || (criterion == 8)) || ((criterion == 13) || (criterion == 14)))
            {
                NestingObject.CopyStateTo(profile, flipped, values.GridX, values.GridY);
                target = flipped;
            }
            else
            {
                target = profile;
            }
            var miny = profile.Width + 2;
            var num7 = (int)((profile.Weight +
                              (values.OffsetX/values.GridY)) +
                             12.0);
            var num8 = StripBox.ReserveSpans(miny, num7, profile, 0x7fffffff, 0, values.Generation,
                values.Packing);
            // When the target is the flipped copy, the row origin moves by half an offset,
            // rounded, to match the shifted profile.
            if (MObject.AreEquivalent(target, flipped))
            {
                num7 -=
                    (int)
                    (((values.OffsetY/values.GridY) +
                      0.5));
            }
            var i = 2;
            while (i < ((2*profile.Width) + 3))
            {
                var feasibleStrip = FeasibleStrip.TryPlaceStrip(target, i, 0x7fffffff, values.Packing);
                if (feasibleStrip != null)
                {
                    var strip2 = feasibleStrip;
                    var strip = feasibleStrip;
                    while (strip2 != null)
                    {
                        int num6;
                        if (!flag)
                        {
                            // Column and row indices are turned into offsets relative to the fixed
                            // copy by subtracting its grid origin (miny, num7) and scaling by the
                            // grid step.
                            num6 = FindBestRotation(angle, criterion, (i - miny)*values.GridX,
                                (strip2.Span[0] - num7)*values.GridY,
                                (strip2.Span[1] - num7)*values.GridY, ref num, ref y,
                                strip2.Next, strip, ref num2, values, false);
                        }
                        else
                        {
                            num6 = FindBestRotation(1, criterion, (i - miny)*values.GridX,
                                (strip2.Span[0] - num7)*values.GridY,
                                (strip2.Span[1] - num7)*values.GridY, ref num, ref y,
                                strip2.Next, strip, ref num2, values, false);
                        }
                        // The strip head is passed only for the first strip, so the low bound of
                        // the span is tried just once for each column.
                        strip = null;
                        if (num6 >= 0)
                        {
                            x = (i - miny)*values.GridX;
                            rotation = num6;
                        }
                        strip2 = strip2.Next;
                    }
                    FeasibleStrip.ReleaseList(ref feasibleStrip);
                }
                i++;
            }
            values.Packing.Strips = null;
            if (MObject.AreEquivalent(target, flipped))
            {
                target.Strips = null;
            }
            profile.Strips = null;
            rotation *= 0.017453292519943295;
            if (flag)
            {
                // For rules 9 and 10 num holds a squared distance, so its root gives the pair gap.
                // The angle then follows from asin(y / gap), which is clamped to [-1, 1] against
                // rounding.
                num = Math.Sqrt(num);
                if (item.OrientationMode > 1)
                {
                    item.OrientationMode = 1;
                }
                if (criterion == 10)
                {
                    item.Shift = num;
                    item.Multiplicity = values.StepCounter;
                }
                var num10 = y/num;
                if (num10 > 1.0)
                {
                    num10 = 1.0;
                }
                if (num10 < -1.0)
                {
                    num10 = -1.0;
                }
                if (x >= 0.0)
                {
                    rotation = -1.570796 - Math.Asin(num10);
                }
                else
                {
                    rotation = 1.570796012878418 + Math.Asin(num10);
                }
            }
            return num2;
        }

        /// <summary>
        /// Tries every rotation table entry against the span [low, high] in column x and returns
        /// the best entry's index, or -1 if none beat bestValue.
        /// </summary>
        internal static int FindBestRotation(int rotationCount, int criterion, double x, double low,
            double high, ref double bestValue, ref double bestY, FeasibleStrip next, FeasibleStrip first, ref int fits, RhinoNestNestingValues values,
            bool checkAspect = false)
        {
            var bestIndex = -1;
            for (var i = 0; i < rotationCount; i++)
            {
                switch (criterion)
                {
                    case 5:
                    case 7:
                    case 11:
                    case 13:
                        {
                            if (first == null)
                            {
                                var num5 = EvaluateCandidate(criterion, i, ref bestValue,
                                    ref bestIndex, x, low, ref bestY,
                                    0, 0, ref fits, values);
                            }
                            if (next != null)
                            {
                                var num6 = EvaluateCandidate(criterion, i, ref bestValue,
                                    ref bestIndex, x, high, ref bestY,
                                    0, 0, ref fits, values);
                            }
                            // Candidate rows lie where a rotated coordinate of the offset changes
                            // sign. The small-divisor guard skips entries where that row would go
                            // to infinity.
                            if (Math.Abs(values.MValues[i].FourthX) > 1E-08)
                            {
                                var value = ((values.MValues[i].ThirdX +
                                              values.MValues[i].SecondX) +
                                             (x*values.MValues[i].FourthY))/
                                    values.MValues[i].FourthX;
                                if ((value > low) && (value < high))
                                {
                                    EvaluateCandidate(criterion, i, ref bestValue,
                                        ref bestIndex, x, value, ref bestY, 0,
                                        0, ref fits, values);
                                }
                            }
                            if (Math.Abs(values.MValues[i].FourthY) > 1E-06)
                            {
                                var num9 = ((-values.MValues[i].ThirdY -
                                             values.MValues[i].SecondY) -
                                            (x*values.MValues[i].FourthX))/
                                           values.MValues[i].FourthY;
                                if ((num9 > low) && (num9 < high))
                                {
                                    int num11 = EvaluateCandidate(criterion, i, ref bestValue,
                                        ref bestIndex, x, num9, ref bestY, 0, 0,
                                        ref fits, values);
                                }
                            }
                        }
                        continue;
                }
                if (criterion > 4)
                {
                    var num2 = values.MValues[i].FirstX;
                    var num3 = values.MValues[i].FirstY;
                    var num4 = x*values.MValues[i].FourthY;
                    var num7 = x*values.MValues[i].FourthX;
                    var num8 = -values.MValues[i].FourthX;
                    var num10 = values.MValues[i].FourthY;
                    if ((criterion == 9) || (criterion == 10))
                    {
                        num2 = num3 = 0.0;
                    }
                    if (((criterion == 6) || (criterion == 8)) ||
                        ((criterion == 12) || (criterion == 14)))
                    {
                        num4 += ((values.MValues[i].ThirdX) +
                                 values.MValues[i].SecondX);
                        num7 += ((values.MValues[i].ThirdY) +
                                 values.MValues[i].SecondY);
                    }
                    if ((criterion != 9) && (criterion != 10))
                    {
                        if (Math.Abs(num8) > 0.0)
                        {
                            num8 = 0.5/num8;
                        }
                        else
                        {
                            num8 = 1000000000.0;
                        }
                        if (Math.Abs(num10) > 0.0)
                        {
                            num10 = 0.5/num10;
                        }
                        else
                        {
                            num10 = 1000000000.0;
                        }
                    }
                    var num12 = (num8*(num2 - num4)) + (num10*(num3 - num7));
                    if ((num12 > low) && (num12 < high))
                    {
                        int num13 = EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, num12, ref bestY, 0, 0, ref fits,
                            values);
                    }
                    num12 = (num8*(-num2 - num4)) + (num10*(-num3 - num7));
                    if ((num12 > low) && (num12 < high))
                    {
                        int num14 = EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, num12, ref bestY, 0, 0, ref fits,
                            values);
                    }
                    num12 = (num8*(-num2 - num4)) + (num10*(num3 - num7));
                    if ((num12 > low) && (num12 < high))
                    {
                        int num15 = EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, num12, ref bestY, 0, 0, ref fits,
                            values);
                    }
                    num12 = (num8*(num2 - num4)) + (num10*(-num3 - num7));
                    if ((num12 > low) && (num12 < high))
                    {
                        int num16 = EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, num12, ref bestY, 0, 0, ref fits,
                            values);
                    }
                    if (first == null)
                    {
                        EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, low, ref bestY, 0, 0,
                            ref fits, values);
                    }
                    if (next != null)
                    {
                        int num20 = EvaluateCandidate(criterion, i, ref bestValue,
                            ref bestIndex, x, high, ref bestY, 0,
                            0, ref fits, values);
                    }
                    continue;
                }
                int num21 = EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex, 0.0, 0.0,
                    ref bestY, 0, 0, ref fits, values);
            }
            var num17 = 4000000.0;
            // With checkAspect, a very tall best entry (height/width >= 4e6) is turned by another
            // 90 degrees by moving its index ahead 90 entries.
            if (((bestIndex > -1) && checkAspect) && (criterion < 5))
            {
                if ((values.MValues[bestIndex].FirstY/
                     values.MValues[bestIndex].FirstX) >= num17)
                {
                    bestIndex += 90;
                }
            }
            return bestIndex;
        }

        /// <summary>
        /// Fills one table entry per degree from startAngle to endAngle with the rotated bounding
        /// size and sine/cosine. It stops when the table is full and returns the number of entries
        /// written.
        /// </summary>
        internal static int ComputeRotationTable(NestingObject item,double startAngle,double endAngle,RhinoNestNestingValues values)
        {
            var count = 0;
            var currentSide = new Side();
            double num;
            double num2;
            double val = 0.0;
            double num4 = 0.0;
            double num5 = 0.0;
            double num6 = 0.0;
            double num7 = 0.0;
            double num8 = 0.0;
            double num9 = 0.0;
            double num10 = 0.0;
            for (var theta = startAngle; theta <= endAngle; theta += 0.017453292519943295)
            {
                if (count > (values.MValues.Count - 1))
                {
                    break;
                }
                num = Math.Sin(theta);
                num2 = Math.Cos(theta);
                Side.GetRotatedBounds(item.Contour.Next, ref val, ref num4, ref num5, ref num6, num,
                    num2);
                values.MValues[count].FirstX = num5 - val;
                values.MValues[count].FirstY = num6 - num4;
                values.MValues[count].FourthX = num;
                values.MValues[count].FourthY = num2;
                // For pair rules the first entry's box is kept as a rectangle. Later entries store
                // how far that rotated rectangle reaches past the part's own rotated bounds.
                if (item.Criterion > 4)
                {
                    if (count > 0)
                    {
                        Side.GetRotatedBounds(currentSide, ref num7, ref num9, ref num8, ref num10, num, num2);
                        values.MValues[count].SecondX = num7 - val;
                        values.MValues[count].SecondY = num9 - num4;
                        values.MValues[count].ThirdX = num8 - num5;
                        values.MValues[count].ThirdY = num10 - num6;
                    }
                    else
                    {
                        currentSide = Side.CreateRectangle(val, num4, num5, num6);
                        values.MValues[count].SecondX = 0.0;
                        values.MValues[count].SecondY = 0.0;
                        values.MValues[count].ThirdX = 0.0;
                        values.MValues[count].ThirdY = 0.0;
                    }
                }
                count++;
            }
            while (currentSide != null)
            {
                var next = currentSide.Next;
                currentSide = null;
                currentSide = next;
            }
            return count;
        }

        /// <summary>
        /// Builds the list of allowed turn angles for the part. It returns the base angle, or the
        /// step between angles when OrientationMode is above 1.
        /// </summary>
        internal static double ComputeOffsets(NestingObject item, RhinoNestNestingValues values)
        {
            var num = 0.0;
            var num2 = 0.0;
            item.Rank = 0;
            if (item.Criterion > 0)
            {
                if (item.OrientationMode != 0)
                {
                    num = ComputeBaseAngle(item, values);
                }
            }
            item.Offsets = new List<double>();
            if ((item.OrientationMode == -1) || (item.OrientationMode == 100))
            {
                item.Offsets = new List<double> { num };
                return num;
            }
            if (item.OrientationMode == -2)
            {
                item.Offsets = new List<double> { num + HalfPi };
                return num;
            }
            // Mode 80 allows the base angle ±45 degrees and sets Rank 1.
            if (item.OrientationMode == 80)
            {
                item.Offsets.Add(num - QuarterPi);
                item.Offsets.Add(num + QuarterPi);
                item.Rank = 1;
                return num;
            }
            var num3 = item.OrientationMode > 1 ? item.OrientationMode - 1 : 1;
            for (var i = 0; i < num3; i++)
            {
                item.Offsets.Add(0.0);
            }
            if (item.OrientationMode > 1)
            {
                // Example: Rotation pi with mode 5 gives a step of pi/2 and offsets base,
                // base+pi/2, base+pi, base+3pi/2.
                num2 = (2.0*item.Rotation)/(item.OrientationMode - 1);
            }
            if (item.OrientationMode < 2)
            {
                item.Offsets[0] = num;
                return num2;
            }
            for (var j = 0; j < (item.OrientationMode - 1); j++)
            {
                item.Offsets[j] = num + (num2*j);
            }
            return num2;
        }

        /// <summary>
        /// Splices a copy of source into target at offset (x, y). It records both copies' lowest
        /// corners in XCoords and YCoords and then resets target's minimum to the origin.
        /// </summary>
        internal static void MergePair(NestingObject source,NestingObject target,double x,double y,int criterion)
        {
            NestingObject item;
            if (((criterion == 7) || (criterion == 8)) || ((criterion == 13) || (criterion == 14)))
            {
                target.Rank = 1;
                item = NestingObject.Rotate(source, 3.141592025756836);
            }
            else
            {
                item = NestingObject.Rotate(source, 0.0);
            }
            var num2 = NestingObject.AlignToOrigin(item, 0.0);
            var num3 = NestingObject.AlignToOrigin(target, 0.0);
            target.XCoords[0] = target.MinX;
            target.YCoords[0] = target.MinY;
            target.XCoords[1] = item.MinX - x;
            target.YCoords[1] = item.MinY - y;
            NestingObject.ShiftAndSplice(target, item, x, y, 0.0, 1);
            target.Layer = 2;
            if ((target.Criterion == 9) || (target.Criterion == 10))
            {
                target.OrientationMode = 0;
            }
            target.MinX = 0.0;
            target.MinY = 0.0;
            item.Offsets = null;
            item = null;
        }

        /// <summary>
        /// The clearance is split evenly between neighbours, so each part gets half the offset.
        /// Generation is offset divided by the grid step, rounded up. Example: 3 / 2 gives 2.
        /// </summary>
        internal static void SetMargins(double offset, double margin, RhinoNestNestingValues values)
        {
            values.OffsetX = offset;
            values.MarginY = margin;
            values.OffsetY = 0.5*offset;
            values.MarginX = margin -
                                                                                   values.OffsetY;
            values.Generation = (int)((values.OffsetX/values.GridY) + 0.99);
        }
    }
}
