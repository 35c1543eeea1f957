/*
 * Picks trial orientations and pair placements for parts before nesting. ComputeOffsets fills each
 * part's list of trial angles and, when the part asks for it, calls ComputeBaseAngle, which splits
 * part.Criterion into a pairing rule (Criterion / 15) and a remainder rule (Criterion % 15).
 * Rotation rules fill the shared values.MValues table in one-degree steps through
 * ComputeRotationTable, and FindBestRotation scores the table's entries with EvaluateCandidate.
 * Pair rules use FindPairPlacement, which fixes one copy in the strip grid and scans columns for
 * the best spot for a second copy; MergePair then splices that copy into the part. PrepareItems
 * runs this over a linked list of parts, builds nesting nodes and drops nodes that fit no strip.
 * MValues is overwritten by each ComputeRotationTable call and read by index afterwards, so the
 * table must be filled before any scoring.
 */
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
        /// <summary>
        /// A quarter turn in radians, added to the base angle for OrientationMode -2.
        /// </summary>
        private const double HalfPi = 1.5707963267948966;
        /// <summary>
        /// An eighth of a turn in radians, used for the two angles of OrientationMode 80.
        /// </summary>
        private const double QuarterPi = 0.7853981633974483;

        /// <summary>
        /// Returns the part's base angle in radians and can change the part itself: a found pair
        /// may be merged into it, and pairing rules 1-4 copy Shift, OrientationMode, SubType and
        /// Multiplicity back from the working copy. Each rule number decides whether the rotation
        /// table or the pair search is used.
        /// </summary>
        internal static double ComputeBaseAngle(NestingObject part, RhinoNestNestingValues values)
        {
            var pairY = 0.0;
            var baseAngle = 0.0;
            var pairX = 0.0;
            NestingObject workingCopy;
            var pairResult = 0;
            var fits = 0;
            // For example, Criterion 97 gives pairing rule 6 and remainder rule 7, and Criterion
            // 37 gives pairing rule 2 and remainder rule 7.
            var pairingRule = part.Criterion / 15;
            var remainderRule = part.Criterion % 15;
            // Only a part that is not mirrored and has pairing rule 1-4 gets a fresh copy rotated
            // by zero, with its orientation and subtype copied over. Every other part gets a plain
            // copy.
            if (!(part.Mirrored || pairingRule <= 0 || pairingRule >= 5))
            {
                workingCopy = NestingObject.Rotate(part, 0.0);
                workingCopy.OrientationMode = part.OrientationMode;
                workingCopy.SubType = part.SubType;
            }
            else
            {
                workingCopy = new NestingObject(part);
            }
            // A mirrored part skips the pairing step, so pairResult stays 0. Its remainder rule
            // then runs only in the later block, and only when the pairing rule is above zero.
            if (!part.Mirrored)
            {
                switch (pairingRule)
                {
                    // With no pairing rule or a turn-only rule the remainder rule still runs below,
                    // so pairResult is set to 1 to let it through.
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        pairResult = 1;
                        break;
                    // Rules 5-8 search for a partner placement of the part itself. When one is
                    // found, it is merged into the working copy and not into the part.
                    case 5:
                        pairResult = FindPairPlacement(part, ref pairX, ref pairY,
                            ref baseAngle, 5, values);
                        if (pairResult != 0)
                        {
                            MergePair(part, workingCopy, pairX,
                                pairY, 5);
                        }
                        break;
                    case 6:
                        pairResult = FindPairPlacement(part, ref pairX, ref pairY,
                            ref baseAngle, 6, values);
                        if (pairResult != 0)
                        {
                            MergePair(part, workingCopy, pairX,
                                pairY, 6);
                        }
                        break;
                    case 7:
                        pairResult = FindPairPlacement(part, ref pairX, ref pairY,
                            ref baseAngle, 7, values);
                        if (pairResult != 0)
                        {
                            MergePair(part, workingCopy, pairX,
                                pairY, 7);
                        }
                        break;
                    case 8:
                        pairResult = FindPairPlacement(part, ref pairX, ref pairY,
                            ref baseAngle, 8, values);
                        if (pairResult != 0)
                        {
                            MergePair(part, workingCopy, pairX,
                                pairY, 8);
                        }
                        break;
                    // Pairing rules above 8 (Criterion 135 and up on a part that is not mirrored)
                    // return 0 and leave the part untouched.
                    default:
                        return 0.0;
                }
            }
            // The pair search writes its own angle into baseAngle, but only the remainder rule decides
            // the returned base angle, so it starts again from zero.
            baseAngle = 0.0;
            var bestCost = double.MaxValue;
            // The remainder rule runs on the working copy only when a pairing was made or not
            // asked for (pairResult nonzero).
            if ((pairResult != 0) && (remainderRule > 0))
            {
                // Remainder rules 1-4 score only the bounding box at each one-degree table entry.
                // The best index is a whole number of degrees, so multiplying by pi/180 gives
                // radians; index 30 becomes about 0.5236.
                if (remainderRule < 5)
                {
                    baseAngle = FindBestRotation(ComputeRotationTable(workingCopy, 0.0,
                        3.141592025756836, values),
                        remainderRule, 0.0, 0.0, 0.0, ref bestCost, ref pairY, null, null, ref fits, values,
                        false)*0.017453292519943295;
                }
                else
                {
                    // Remainder rules 5 and up run a pair search on the working copy, which leaves
                    // the search's angle in baseAngle. Only rules 11-14 also merge the partner in.
                    pairResult = FindPairPlacement(workingCopy, ref pairX, ref pairY, ref baseAngle, remainderRule,
                        values);
                    if ((pairResult != 0) && (remainderRule > 10))
                    {
                        MergePair(workingCopy, workingCopy, pairX, pairY, remainderRule);
                    }
                }
            }
            // For pairing rules 1-4 the working copy carries the result, so its placement fields
            // are written back to the part. The copy's sides are then released.
            if ((pairingRule > 0) && (pairingRule < 5))
            {
                part.Shift = workingCopy.Shift;
                part.OrientationMode = workingCopy.OrientationMode;
                part.SubType = workingCopy.SubType;
                part.Multiplicity = workingCopy.Multiplicity;
                NestingObject.ClearSides(workingCopy);
                workingCopy = null;
            }
            // When a pair rule was asked for but found no placement (pairResult is 0), the remainder
            // rule is tried again on the part itself.
            if ((((pairResult == 0) && (pairingRule > 0)) && (remainderRule > 0)))
            {
                if (remainderRule < 5)
                {
                    baseAngle = FindBestRotation(ComputeRotationTable(part,
                        0.0, 3.141592025756836, values), remainderRule, 0.0, 0.0, 0.0, ref bestCost,
                        ref pairY,
                        null, null, ref fits, values, false)*0.017453292519943295;
                }
                else
                {
                    pairResult = FindPairPlacement(part, ref pairX, ref pairY, ref baseAngle,
                        remainderRule, values);
                    if ((pairResult > 0) && (remainderRule > 10))
                    {
                        MergePair(part, part, pairX, pairY, remainderRule);
                    }
                }
            }
            return baseAngle;
        }

        /// <summary>
        /// Scores rotation table entry `index` for a partner at offset (x, y) under the given rule.
        /// It returns 1 and updates bestValue, bestIndex and bestY only when the score is strictly
        /// lower than bestValue. It sets fits to 1 when that new best is also within the rule's
        /// threshold, and it never clears fits.
        /// </summary>
        internal static int EvaluateCandidate(int criterion, int index, ref double bestValue, ref int bestIndex, double x, double y, ref double bestY, int reserved1, int reserved2, ref int fits, RhinoNestNestingValues values)
        {
            double score = 0.0;
            double rotatedX = 0.0;
            double rotatedY = 0.0;
            double threshold = double.MaxValue;
            // For pair rules the offset is rotated by the entry's angle (FourthX holds the sine,
            // FourthY the cosine): x' = x·cos − y·sin, y' = x·sin + y·cos. Both are then taken as
            // absolute values. At angle 0, offset (3, −4) becomes (3, 4).
            if (criterion > 4)
            {
                rotatedX =
                    (((x * values.MValues[index].FourthY) -
                      (y * values.MValues[index].FourthX)));
                rotatedY =
                    ((x * values.MValues[index].FourthX) +
                     (y * values.MValues[index].FourthY));
                // Only rules 7, 8, 13 and 14 add the entry's stored rectangle corner differences
                // to the rotated offset.
                if (criterion > 6)
                {
                    if ((criterion < 9) || (criterion > 12))
                    {
                        rotatedX += (values.MValues[index].ThirdX) +
                                 values.MValues[index].SecondX;
                        rotatedY += (values.MValues[index].ThirdY) +
                                 values.MValues[index].SecondY;
                    }
                }
                if (rotatedX < 0.0)
                {
                    rotatedX = -rotatedX;
                }
                if (rotatedY < 0.0)
                {
                    rotatedY = -rotatedY;
                }
            }
            switch (criterion)
            {
                case 1:
                    score = values.MValues[index].FirstX;
                    break;
                case 2:
                    score = values.MValues[index].FirstY;
                    break;
                case 3:
                    score = values.MValues[index].FirstX +
                          values.MValues[index].FirstY;
                    break;
                case 4:
                    score = values.MValues[index].FirstX *
                          values.MValues[index].FirstY;
                    break;
                case 5:
                case 7:
                case 11:
                case 13:
                    // Sum rules: the score is width plus height of the rotated box plus both
                    // absolute offsets, and the threshold is (width + height)·2·Clearance. With
                    // width 10, height 4, offset (3, 4) and Clearance 0.5, the score is 21 and the
                    // threshold is 14, so fits is not set.
                    threshold = values.MValues[index].FirstX +
                           values.MValues[index].FirstY;
                    score = ((threshold + rotatedX) + rotatedY);
                    threshold *= ((2.0*
                              values.Clearance));
                    break;
                case 6:
                case 8:
                case 12:
                case 14:
                    // Area rules: the score is the area of the box grown by the offsets, and the
                    // threshold is 2·width·height·Clearance. With width 10, height 4, offset (3,
                    // 4) and Clearance 1, the score is 13·8 = 104 and the threshold is 80.
                    threshold = ((values.MValues[index].FirstX *
                            values.MValues[index].FirstY)*2.0)*
                           values.Clearance;
                    score = ((values.MValues[index].FirstX +
                            rotatedX)*
                           (values.MValues[index].FirstY +
                            rotatedY));
                    break;
                // Rules 9 and 10 score the squared distance only. Their threshold stays at MaxValue, so
                // every new best marks fits.
                case 9:
                case 10:
                    score = (rotatedX*rotatedX) + (rotatedY*rotatedY);
                    break;
            }
            // An equal score is rejected, so among ties the first candidate scored keeps its
            // place.
            if (bestValue <= score)
            {
                return 0;
            }
            if (threshold >= score)
            {
                fits = 1;
            }
            bestValue = score;
            bestIndex = index;
            bestY = y;
            return 1;
        }

        /// <summary>
        /// Computes a four-value grid index for each non-null item and appends the item with its
        /// index to ItemRotations when rotations is true, or to PairedItems when it is false. Null
        /// entries are skipped, and the method returns 1 either way.
        /// </summary>
        internal static int RegisterItems(bool rotations, List<MObject> items, RhinoNestNestingValues values)
        {
            int i;
            MObject entry;
            int[] gridIndex;
            if (!rotations)
            {
                for (i = 0; i < items.Count; i++)
                {
                    entry = items[i];
                    gridIndex = new int[4];
                    if (entry != null)
                    {
                        ResultKernel.ComputeGridIndex(gridIndex, entry, values);
                        values.PairedItems.Add(new Tuple<MObject, List<int>>(entry, gridIndex.ToList()));
                    }
                }
                return 1;
            }
            for (i = 0; i < items.Count; i++)
            {
                entry = items[i];
                gridIndex = new int[4];
                if (entry != null)
                {
                    ResultKernel.ComputeGridIndex(gridIndex, entry, values);
                    values.ItemRotations.Add(new Tuple<MObject, List<int>>(entry, gridIndex.ToList()));
                }
            }
            return 1;
        }

        /// <summary>
        /// Consumes the parts linked after head; head.Next moves past each part, so the list is
        /// empty when the loop finishes without stopping. Each part fills the next of `count`
        /// preallocated node slots. Unless skipFit is set, nodes that fit no strip are removed, and
        /// nodes with SheetIndex 1 or more are appended to result. The method returns false on
        /// cancellation or when no node is left.
        /// </summary>
        internal static bool PrepareItems(NestingObject head,
            int count, ref List<MObject> result,
            RhinoNestNestingValues values, bool skipFit = false)
        {
            NestingObject part;
            var nodeIndex = -1;
            // Both strip bounds start at int.MaxValue as an unset marker.
            values.CurrentStrip = new Strip();
            values.CurrentStrip.Bounds[0] = int.MaxValue;
            values.CurrentStrip.Bounds[1] = int.MaxValue;
            // The rotation table is created once with 181 entries, and ComputeRotationTable stops
            // writing when it reaches the end of this list.
            if (values.MValues == null)
            {
                values.MValues = new List<MObject.Mvalue>(0xb5);
                for (var i = 0; i < 0xb5; i++)
                {
                    values.MValues.Add(new MObject.Mvalue());
                }
            }
            var nodes = new List<MObject>();
            // The slots are placeholders; each kept part overwrites the next one through
            // ++nodeIndex.
            for (var j = 0; j < count; j++)
            {
                nodes.Add(new MObject());
            }
            while ((part = head.Next) != null)
            {
                if (values.CancelToken.IsCancellationRequested)
                {
                    return false;
                }
                part.Offsets = null;
                // A part with a negative PartId follows the node before it. It is kept only when
                // that node exists, is not on SheetIndex 1 and has Direction equal to −PartId; for
                // example, PartId −3 follows Direction 3. Otherwise the part is unlinked, its
                // sides are cleared and the slot it would have filled (nodeIndex + 1) is removed.
                if (part.PartId < 0)
                {
                    if ((nodeIndex < 0) || ((nodes[nodeIndex].SheetIndex == 1) ||
                                            (nodes[nodeIndex].Direction != -part.PartId)))
                    {
                        head.Next = part.Next;
                        NestingObject.ClearSides(part);
                        nodes.RemoveAt(nodeIndex + 1);
                        part = null;
                        continue;
                    }
                }
                // Placement state is reset so that ComputeOffsets and pair merging start from a
                // single copy at the origin.
                part.Shift = 0.0;
                part.Multiplicity = 1;
                part.Layer = 1;
                part.XCoords[0] = 0.0;
                part.XCoords[1] = 0.0;
                part.YCoords[0] = 0.0;
                part.YCoords[1] = 0.0;
                var sheetsCreated = 0;
                // This copy of the contour chain is put back on the part after its nodes are
                // built. The part therefore leaves the loop with the contour it had before
                // ComputeOffsets and node creation.
                var contour = Side.CloneChain(part.Contour.Next);
                ComputeOffsets(part, values);
                // A mirrored part that ComputeOffsets left at Rank 0 is given Rank 2.
                if ((part.Rank == 0) && part.Mirrored)
                {
                    part.Rank = 2;
                }
                // Stops early when no slots are left; nodeIndex < -1 cannot happen with the code here.
                if ((nodes.Count == 0) || (nodeIndex < -1))
                {
                    break;
                }
                current.Log(string.Format(
                    StringTable.ReadString(4574), nodes.Count));
                // If node creation returns null, the slot is removed and the index steps back, so
                // the next part reuses that position.
                nodes[++nodeIndex] = MObject.CreateNestingNodes(part, ref sheetsCreated, values);
                if (nodes[nodeIndex] != null)
                {
                    // A node with negative Direction shares the path of the node before it, so the
                    // whole chain takes nodes[nodeIndex - 1].Path.
                    if (nodes[nodeIndex].Direction < 0)
                    {
                        nodes[nodeIndex].Path = null;
                        for (var link = nodes[nodeIndex]; link != null; link = link.Next)
                        {
                            link.Path = nodes[nodeIndex - 1].Path;
                        }
                    }
                }
                else
                {
                    nodes.RemoveAt(nodeIndex);
                    nodeIndex--;
                }
                part.Contour.Next = contour;
                head.Next = part.Next;
            }
            // ExportStrips fills the packing fields. Columns up to LastIndex + 3 are then allowed
            // when each node chain is tested against the strips.
            if (!skipFit)
            {
                values.ControlState.ExportStrips(
                    ref values.Packing.FirstIndex,
                    ref values.Packing.LastIndex,
                    ref values.Packing.Score,
                    ref values.Packing.Offset,
                    ref values.Packing.Strips);
                var columnLimit = values.Packing.LastIndex + 3;
                for (var i = 0; i < nodes.Count; i++)
                {
                    var chainHead = nodes[i];
                    var anyFits = false;
                    var cursor = chainHead;
                    var previous = chainHead;
                    while (cursor != null)
                    {
                        // Nodes that fit no strip are cut out of the chain. previous trails one
                        // node behind, so the head node itself is never unlinked; a part stays
                        // only if some node fits.
                        if (NestingSolver.FindStripFit(cursor, int.MaxValue, 2, columnLimit, values) ==
                            0)
                        {
                            previous.Next = cursor.Next;
                            cursor = previous;
                        }
                        else
                        {
                            anyFits = true;
                        }
                        previous = cursor;
                        cursor = cursor.Next;
                    }
                    if (!anyFits)
                    {
                        // Stepping i back after RemoveAt keeps the loop from skipping the node
                        // that moved into this position.
                        nodes.RemoveAt(i);
                        i--;
                    }
                }
            }
            if (nodes.Count == 0)
            {
                return false;
            }
            // BestCount counts every node that is left, but only nodes with SheetIndex 1 or more
            // are added to result. An existing result list is appended to rather than replaced.
            values.BestCount += nodes.Count;
            if (result == null)
            {
                result = new List<MObject>();
            }
            foreach (var node in nodes)
            {
                if (node.SheetIndex >= 1)
                {
                    result.Add(node);
                }
            }
            return true;
        }

        /// <summary>
        /// Finds where a second copy of the part can sit next to a fixed first copy. It returns
        /// fits and writes the partner offset into x and y and the partner angle in radians into
        /// rotation. The fixed copy's profile is reserved in a fresh strip grid, then columns 2 to
        /// 2·Width + 2 are scanned. For each feasible strip, FindBestRotation compares candidate
        /// rows against one shared bestValue.
        /// </summary>
        internal static int FindPairPlacement(NestingObject part,
            ref double x, ref double y, ref double rotation, int criterion,
            RhinoNestNestingValues values)
        {
            var bestValue = double.MaxValue;
            var fits = 0;
            var profile = new MObject();
            var target = new MObject();
            var flipped = new MObject();
            // Rules 9 and 10 measure only distance, so only the first table entry is tried.
            var distanceOnly = (criterion == 9) || (criterion == 10);
            var rotationCount = ComputeRotationTable(part, 0.0, 3.141592025756836, values);
            var rotated = NestingObject.Rotate(part, 0.0);
            NestingObject.AlignToOrigin(rotated, values.OffsetY);
            Strip.ScanObjectStrips(rotated, values.OffsetX, values.OffsetY,
                values, 1, 0.0, 99999999.0);
            Strip.ComputeStripLevels(values);
            MObject.InitializeFromNestingObject(rotated, profile, 0.0, values);
            rotated.Offsets = null;
            Evaluate.BuildProfile(profile, 0);
            // The grid is sized from the profile: columns are three widths plus 3, so a Width of
            // 10 gives LastIndex 33. Rows come from three times Weight, the clearance in rows and
            // 24 more.
            values.Packing.LastIndex = (profile.Width*
                                                                                                                       3) + 3;
            values.Packing.FirstIndex =
                (int)
                (((profile.Weight*3) +
                  ((values.OffsetX*1.5)/values.GridY)) + 0x18);
            StripBox.BuildStripList(values.Packing.LastIndex,
                values.Packing.FirstIndex, values.Packing);
            // Rules 7, 8, 13 and 14 place a flipped copy of the profile's state. The other rules
            // place the profile itself.
            if (((criterion == 7) || (criterion == 8)) || ((criterion == 13) || (criterion == 14)))
            {
                NestingObject.CopyStateTo(profile, flipped, values.GridX, values.GridY);
                target = flipped;
            }
            else
            {
                target = profile;
            }
            // The fixed copy is reserved at column Width + 2 and row Weight + OffsetX/GridY + 12.
            // Candidate offsets below are measured from this origin.
            var originColumn = profile.Width + 2;
            var originRow = (int)((profile.Weight +
                              (values.OffsetX/values.GridY)) +
                             12.0);
            StripBox.ReserveSpans(originColumn, originRow, profile, int.MaxValue, 0, values.Generation,
                values.Packing);
            // When the placed copy is the flipped one, the origin row is lowered by OffsetY/GridY
            // rounded to the nearest whole row.
            if (MObject.AreEquivalent(target, flipped))
            {
                originRow -=
                    (int)
                    (((values.OffsetY/values.GridY) +
                      0.5));
            }
            var i = 2;
            while (i < ((2*profile.Width) + 3))
            {
                var feasibleStrip = FeasibleStrip.TryPlaceStrip(target, i, int.MaxValue, values.Packing);
                if (feasibleStrip != null)
                {
                    var stripNode = feasibleStrip;
                    var firstStrip = feasibleStrip;
                    while (stripNode != null)
                    {
                        int rotationIndex;
                        if (!distanceOnly)
                        {
                            // Column and row indices are turned into offsets relative to the fixed
                            // copy by subtracting its grid origin (originColumn, originRow) and scaling by the
                            // grid step.
                            rotationIndex = FindBestRotation(rotationCount, criterion, (i - originColumn)*values.GridX,
                                (stripNode.Span[0] - originRow)*values.GridY,
                                (stripNode.Span[1] - originRow)*values.GridY, ref bestValue, ref y,
                                stripNode.Next, firstStrip, ref fits, values, false);
                        }
                        else
                        {
                            rotationIndex = FindBestRotation(1, criterion, (i - originColumn)*values.GridX,
                                (stripNode.Span[0] - originRow)*values.GridY,
                                (stripNode.Span[1] - originRow)*values.GridY, ref bestValue, ref y,
                                stripNode.Next, firstStrip, ref fits, values, false);
                        }
                        // Clearing firstStrip after the first node means the low edge is scored
                        // for every strip except the first. Because next is null on the last
                        // strip, the high edge is scored for every strip except the last, so the
                        // two open ends of a feasible run are never tried.
                        firstStrip = null;
                        // A non-negative index means this strip gave a new overall best. bestY has
                        // already been written through the y reference, so only x and the angle
                        // index in degrees are stored here.
                        if (rotationIndex >= 0)
                        {
                            x = (i - originColumn)*values.GridX;
                            rotation = rotationIndex;
                        }
                        stripNode = stripNode.Next;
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
            // The stored index counts degrees, so this converts it to radians.
            rotation *= 0.017453292519943295;
            if (distanceOnly)
            {
                // For rules 9 and 10 bestValue holds a squared distance, so its root gives the pair gap.
                // The angle then follows from asin(y / gap), which is clamped to [-1, 1] against
                // rounding.
                bestValue = Math.Sqrt(bestValue);
                // Distance rules cap OrientationMode at 1. Rule 10 also stores the gap as Shift
                // and the step counter as Multiplicity.
                if (part.OrientationMode > 1)
                {
                    part.OrientationMode = 1;
                }
                if (criterion == 10)
                {
                    part.Shift = bestValue;
                    part.Multiplicity = values.StepCounter;
                }
                var ratio = y/bestValue;
                if (ratio > 1.0)
                {
                    ratio = 1.0;
                }
                if (ratio < -1.0)
                {
                    ratio = -1.0;
                }
                // With x ≥ 0 the angle is −pi/2 − asin(y/gap), and otherwise it is pi/2 +
                // asin(y/gap). For a partner straight to the right (y = 0, x > 0) this gives
                // −pi/2.
                if (x >= 0.0)
                {
                    rotation = -1.570796 - Math.Asin(ratio);
                }
                else
                {
                    rotation = 1.570796012878418 + Math.Asin(ratio);
                }
            }
            return fits;
        }

        /// <summary>
        /// For each of the first rotationCount table entries, tries candidate rows for a partner on
        /// column x inside (low, high) and scores each one with EvaluateCandidate. It returns the
        /// index of the entry that most recently lowered bestValue during this call, or −1 when
        /// nothing beat the incoming bestValue. Since bestValue and fits are references, successive
        /// calls keep one running best.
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
                    // A sum of absolute values changes slope only where a rotated coordinate
                    // crosses zero. The candidates are therefore the strip edges plus the rows
                    // where the rotated x or the rotated y (with corner offsets) is zero, which
                    // solve x·cos − y·sin + corner = 0 and x·sin + y·cos + corner = 0. The small
                    // tolerances avoid dividing by a near-zero sine or cosine.
                    case 5:
                    case 7:
                    case 11:
                    case 13:
                        {
                            if (first == null)
                            {
                                EvaluateCandidate(criterion, i, ref bestValue,
                                    ref bestIndex, x, low, ref bestY,
                                    0, 0, ref fits, values);
                            }
                            if (next != null)
                            {
                                EvaluateCandidate(criterion, i, ref bestValue,
                                    ref bestIndex, x, high, ref bestY,
                                    0, 0, ref fits, values);
                            }
                            if (Math.Abs(values.MValues[i].FourthX) > 1E-08)
                            {
                                var rowForZeroX = ((values.MValues[i].ThirdX +
                                              values.MValues[i].SecondX) +
                                             (x*values.MValues[i].FourthY))/
                                    values.MValues[i].FourthX;
                                if ((rowForZeroX > low) && (rowForZeroX < high))
                                {
                                    EvaluateCandidate(criterion, i, ref bestValue,
                                        ref bestIndex, x, rowForZeroX, ref bestY, 0,
                                        0, ref fits, values);
                                }
                            }
                            if (Math.Abs(values.MValues[i].FourthY) > 1E-06)
                            {
                                var rowForZeroY = ((-values.MValues[i].ThirdY -
                                             values.MValues[i].SecondY) -
                                            (x*values.MValues[i].FourthX))/
                                           values.MValues[i].FourthY;
                                if ((rowForZeroY > low) && (rowForZeroY < high))
                                {
                                    EvaluateCandidate(criterion, i, ref bestValue,
                                        ref bestIndex, x, rowForZeroY, ref bestY, 0, 0,
                                        ref fits, values);
                                }
                            }
                        }
                        continue;
                }
                // The other pair rules try four rows built from the ± width and ± height corners
                // of the rotated box, plus the strip edges. For rules 9 and 10 width and height
                // are zero and the factors stay at −sin and cos, so all four expressions reduce to
                // y = 0.
                if (criterion > 4)
                {
                    var width = values.MValues[i].FirstX;
                    var height = values.MValues[i].FirstY;
                    var rotatedXBase = x*values.MValues[i].FourthY;
                    var rotatedYBase = x*values.MValues[i].FourthX;
                    var sinFactor = -values.MValues[i].FourthX;
                    var cosFactor = values.MValues[i].FourthY;
                    if ((criterion == 9) || (criterion == 10))
                    {
                        width = height = 0.0;
                    }
                    if (((criterion == 6) || (criterion == 8)) ||
                        ((criterion == 12) || (criterion == 14)))
                    {
                        rotatedXBase += ((values.MValues[i].ThirdX) +
                                 values.MValues[i].SecondX);
                        rotatedYBase += ((values.MValues[i].ThirdY) +
                                 values.MValues[i].SecondY);
                    }
                    if ((criterion != 9) && (criterion != 10))
                    {
                        // A zero sine or cosine gets a factor of 1e9 instead of a division by
                        // zero, which sends that term far outside the strip's range.
                        if (Math.Abs(sinFactor) > 0.0)
                        {
                            sinFactor = 0.5/sinFactor;
                        }
                        else
                        {
                            sinFactor = 1000000000.0;
                        }
                        if (Math.Abs(cosFactor) > 0.0)
                        {
                            cosFactor = 0.5/cosFactor;
                        }
                        else
                        {
                            cosFactor = 1000000000.0;
                        }
                    }
                    var candidateY = (sinFactor*(width - rotatedXBase)) + (cosFactor*(height - rotatedYBase));
                    if ((candidateY > low) && (candidateY < high))
                    {
                        EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, candidateY, ref bestY, 0, 0, ref fits,
                            values);
                    }
                    candidateY = (sinFactor*(-width - rotatedXBase)) + (cosFactor*(-height - rotatedYBase));
                    if ((candidateY > low) && (candidateY < high))
                    {
                        EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, candidateY, ref bestY, 0, 0, ref fits,
                            values);
                    }
                    candidateY = (sinFactor*(-width - rotatedXBase)) + (cosFactor*(height - rotatedYBase));
                    if ((candidateY > low) && (candidateY < high))
                    {
                        EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, candidateY, ref bestY, 0, 0, ref fits,
                            values);
                    }
                    candidateY = (sinFactor*(width - rotatedXBase)) + (cosFactor*(-height - rotatedYBase));
                    if ((candidateY > low) && (candidateY < high))
                    {
                        EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex,
                            x, candidateY, ref bestY, 0, 0, ref fits,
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
                        EvaluateCandidate(criterion, i, ref bestValue,
                            ref bestIndex, x, high, ref bestY, 0,
                            0, ref fits, values);
                    }
                    continue;
                }
                // Rules 1-4 have no partner offset, so each entry is scored on its bounding box
                // alone.
                EvaluateCandidate(criterion, i, ref bestValue, ref bestIndex, 0.0, 0.0,
                    ref bestY, 0, 0, ref fits, values);
            }
            // When checkAspect is set for rules 1-4 and the best entry's height is at least 4e6
            // times its width, the index is moved by 90 entries, a quarter turn at one degree
            // each. The callers shown here pass false.
            var aspectLimit = 4000000.0;
            if (((bestIndex > -1) && checkAspect) && (criterion < 5))
            {
                if ((values.MValues[bestIndex].FirstY/
                     values.MValues[bestIndex].FirstX) >= aspectLimit)
                {
                    bestIndex += 90;
                }
            }
            return bestIndex;
        }

        /// <summary>
        /// Writes one table entry per degree from startAngle while theta stays at or below
        /// endAngle, and stops early when the table is full. Each entry holds the rotated bounding
        /// width and height plus the sine and cosine. For parts with Criterion above 4 it also
        /// holds the offsets between the rotated box of the part's bounding rectangle at the first
        /// angle and the part's own rotated box. It returns the number of entries written.
        /// </summary>
        internal static int ComputeRotationTable(NestingObject part,double startAngle,double endAngle,RhinoNestNestingValues values)
        {
            var count = 0;
            var currentSide = new Side();
            double sine;
            double cosine;
            double minX = 0.0;
            double minY = 0.0;
            double maxX = 0.0;
            double maxY = 0.0;
            double rectMinX = 0.0;
            double rectMaxX = 0.0;
            double rectMinY = 0.0;
            double rectMaxY = 0.0;
            for (var theta = startAngle; theta <= endAngle; theta += 0.017453292519943295)
            {
                if (count > (values.MValues.Count - 1))
                {
                    break;
                }
                sine = Math.Sin(theta);
                cosine = Math.Cos(theta);
                Side.GetRotatedBounds(part.Contour.Next, ref minX, ref minY, ref maxX, ref maxY, sine,
                    cosine);
                values.MValues[count].FirstX = maxX - minX;
                values.MValues[count].FirstY = maxY - minY;
                values.MValues[count].FourthX = sine;
                values.MValues[count].FourthY = cosine;
                if (part.Criterion > 4)
                {
                    if (count > 0)
                    {
                        Side.GetRotatedBounds(currentSide, ref rectMinX, ref rectMinY, ref rectMaxX, ref rectMaxY, sine, cosine);
                        values.MValues[count].SecondX = rectMinX - minX;
                        values.MValues[count].SecondY = rectMinY - minY;
                        values.MValues[count].ThirdX = rectMaxX - maxX;
                        values.MValues[count].ThirdY = rectMaxY - maxY;
                    }
                    else
                    {
                        // The first entry fixes the reference rectangle as the part's bounding box
                        // at startAngle. Later entries compare that rectangle, rotated, against
                        // the part's rotated bounds.
                        currentSide = Side.CreateRectangle(minX, minY, maxX, maxY);
                        values.MValues[count].SecondX = 0.0;
                        values.MValues[count].SecondY = 0.0;
                        values.MValues[count].ThirdX = 0.0;
                        values.MValues[count].ThirdY = 0.0;
                    }
                }
                count++;
            }
            // Walks the rectangle's side chain and drops each reference in turn.
            while (currentSide != null)
            {
                var next = currentSide.Next;
                currentSide = null;
                currentSide = next;
            }
            return count;
        }

        /// <summary>
        /// Fills part.Offsets with the angles to try and resets Rank. Modes −1 and 100 give one
        /// base angle, −2 gives the base angle plus a quarter turn, and 80 gives base ± an eighth
        /// turn with Rank 1; all four return the base angle. Other modes return the step. The mode
        /// is read after ComputeBaseAngle, which can change it.
        /// </summary>
        internal static double ComputeOffsets(NestingObject part, RhinoNestNestingValues values)
        {
            var baseAngle = 0.0;
            var step = 0.0;
            part.Rank = 0;
            if (part.Criterion > 0)
            {
                if (part.OrientationMode != 0)
                {
                    baseAngle = ComputeBaseAngle(part, values);
                }
            }
            part.Offsets = new List<double>();
            if ((part.OrientationMode == -1) || (part.OrientationMode == 100))
            {
                part.Offsets = new List<double> { baseAngle };
                return baseAngle;
            }
            if (part.OrientationMode == -2)
            {
                part.Offsets = new List<double> { baseAngle + HalfPi };
                return baseAngle;
            }
            if (part.OrientationMode == 80)
            {
                part.Offsets.Add(baseAngle - QuarterPi);
                part.Offsets.Add(baseAngle + QuarterPi);
                part.Rank = 1;
                return baseAngle;
            }
            // Mode n above 1 gives n − 1 angles, starting at the base angle and spaced by
            // 2·Rotation/(n − 1). For n = 5 and Rotation 0.5 the step is 0.25, so the angles are
            // base, base+0.25, base+0.5 and base+0.75. Modes 0 and 1 give only the base angle and
            // return 0.
            var offsetCount = part.OrientationMode > 1 ? part.OrientationMode - 1 : 1;
            for (var i = 0; i < offsetCount; i++)
            {
                part.Offsets.Add(0.0);
            }
            if (part.OrientationMode > 1)
            {
                step = (2.0*part.Rotation)/(part.OrientationMode - 1);
            }
            if (part.OrientationMode < 2)
            {
                part.Offsets[0] = baseAngle;
                return step;
            }
            for (var j = 0; j < (part.OrientationMode - 1); j++)
            {
                part.Offsets[j] = baseAngle + (step*j);
            }
            return step;
        }

        /// <summary>
        /// Builds the partner as a copy of source rotated by zero, or by a half turn for flip rules
        /// 7, 8, 13 and 14 (which also set target.Rank to 1). Both are aligned to the origin. The
        /// target's own minimum is recorded as its first coordinates and the partner's minimum less
        /// (x, y) as its second. The partner is then spliced in shifted by (x, y), and Layer 2
        /// marks the two copies.
        /// </summary>
        internal static void MergePair(NestingObject source,NestingObject target,double x,double y,int criterion)
        {
            NestingObject partner;
            if (((criterion == 7) || (criterion == 8)) || ((criterion == 13) || (criterion == 14)))
            {
                target.Rank = 1;
                partner = NestingObject.Rotate(source, 3.141592025756836);
            }
            else
            {
                partner = NestingObject.Rotate(source, 0.0);
            }
            NestingObject.AlignToOrigin(partner, 0.0);
            NestingObject.AlignToOrigin(target, 0.0);
            target.XCoords[0] = target.MinX;
            target.YCoords[0] = target.MinY;
            target.XCoords[1] = partner.MinX - x;
            target.YCoords[1] = partner.MinY - y;
            NestingObject.ShiftAndSplice(target, partner, x, y, 0.0, 1);
            target.Layer = 2;
            if ((target.Criterion == 9) || (target.Criterion == 10))
            {
                target.OrientationMode = 0;
            }
            target.MinX = 0.0;
            target.MinY = 0.0;
            partner.Offsets = null;
            partner = null;
        }

        /// <summary>
        /// OffsetY is half the offset and MarginX is the margin less that half. Generation is
        /// OffsetX/GridY plus 0.99, truncated. With offset 5, margin 10 and GridY 2, OffsetY is
        /// 2.5, MarginX is 7.5 and Generation is 3.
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
