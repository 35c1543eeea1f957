/*
 * Builds and manages linked chains of MObject nodes, each holding orientation, position, bounds
 * and a list of strips for a nesting object. CreateNestingNodes builds a chain from a
 * NestingObject's OrientationMode and offsets. For each offset it rotates the object, scans its
 * strips into the shared RhinoNestNestingValues, and fills a node through
 * InitializeFromNestingObject, which drains that shared strip list. NormalizeAngles aligns
 * Rotation values across the objects held in values and pushes each head's value down its chain.
 * AssignChainIndices tags every node with the index of its chain, the copy constructor clones a
 * whole chain, and AreEquivalent compares two nodes field by field.
 */
using Geometry;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Nesting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RhinoNestKernel.Kernel
{
    public class MObject
    {

        #region M object

        /// <summary>
        /// Set for chain heads by NormalizeAngles and then copied to every node reached through
        /// Next.
        /// </summary>
        internal double Rotation;

        internal int Kind;

        internal int SortOrder;

        internal List<Evaluate> Evaluations;

        /// <summary>
        /// NormalizeAngles only copies a Rotation between objects whose Direction is above 10000
        /// when their SheetIndex values match.
        /// </summary>
        internal int SheetIndex;

        /// <summary>
        /// NormalizeAngles takes a Rotation only from objects whose Quantity is above zero.
        /// </summary>
        internal int Quantity;

        /// <summary>
        /// Set to values.BestIndex by InitializeFromNestingObject, matching the number of entries
        /// placed in Strips.
        /// </summary>
        internal int PartCount;

        /// <summary>
        /// NormalizeAngles reads its sign, and whether its magnitude passes 10000, to decide which
        /// objects share or derive a Rotation; a negative value is paired with the object holding
        /// its positive counterpart.
        /// </summary>
        internal int Direction;

        internal int Grade;

        /// <summary>
        /// if the object is flipped (0/1)
        /// </summary>
        internal int Mirrored;

        internal int Layer;

        internal int Group;

        /// <summary>
        /// priority
        /// </summary>
        internal int Priority;

        internal int Slot;

        /// <summary>
        /// CreateNestingNodes stores the source OrientationMode here, on the chain head only.
        /// </summary>
        internal int Repeat;

        internal int Offset;

        internal int Width;

        internal int Height;

        internal int Weight;

        /// <summary>
        /// Link to the following node of the same chain; null ends the chain. The copy constructor
        /// clones the whole tail recursively, and AssignChainIndices and NormalizeAngles walk it.
        /// </summary>
        internal MObject Next;

        /// <summary>
        /// Starts as a one-element list holding 0, and the copy constructor reads element 0, so it
        /// must not be empty. CreateNestingNodes and PrepareMObjectForStrip assign one list
        /// instance to several nodes, so a change made through one node is seen by the others.
        /// </summary>
        internal List<int> Path;

        internal double X;

        internal double Y;

        internal double Angle;

        internal double Spacing;

        internal double Area;

        internal double Cost;

        internal double Scale;

        /// <summary>
        /// Two-element array; InitializeFromNestingObject fills it from XCoords[0] and XCoords[1].
        /// </summary>
        internal double[] Position;

        /// <summary>
        /// Two-element array; InitializeFromNestingObject fills it from YCoords[0] and YCoords[1].
        /// </summary>
        internal double[] Center;

        /// <summary>
        /// Filled by InitializeFromNestingObject with values.BestIndex entries, in reverse order of
        /// their removal from the shared strip list.
        /// </summary>
        internal List<Strip> Strips;

        /// <summary>
        /// Index, in the list passed to AssignChainIndices, of the head whose chain contains this
        /// node.
        /// </summary>
        internal int ChainIndex;

        /// <summary>
        /// Tolerance used by AreEquivalent; integer fields compared through it pass only when
        /// equal, since any nonzero difference is at least 1.
        /// </summary>
        private const double EPSILON = 1e-12;
        #endregion M object

        #region M object methods

        /// <summary>
        /// Allocates the arrays and lists up front so later code can write Position[0] or add
        /// strips without null checks; Path starts with a single 0 because the copy constructor
        /// reads Path[0].
        /// </summary>
        internal MObject()
        {
            Kind = 0;
            Position = new double[2];
            Center = new double[2];
            Evaluations = new List<Evaluate>();
            Strips = new List<Strip>();
            Next = null;
            Path = new List<int> { 0 };

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="m_object"></param>
        /// <param name="copyLists"></param>
        internal MObject(MObject m_object, bool copyLists = true)
        {

            Rotation = m_object.Rotation;
            Kind = m_object.Kind;
            SortOrder = m_object.SortOrder;
            SheetIndex = m_object.SheetIndex;
            Quantity = m_object.Quantity;
            PartCount = m_object.PartCount;
            Direction = m_object.Direction;
            Grade = m_object.Grade;
            Mirrored = m_object.Mirrored;
            Layer = m_object.Layer;
            Group = m_object.Group;
            Priority = m_object.Priority;
            Slot = m_object.Slot;
            Repeat = m_object.Repeat;
            Offset = m_object.Offset;
            Width = m_object.Width;
            Height = m_object.Height;
            Weight = m_object.Weight;
            X = m_object.X;
            Y = m_object.Y;
            Angle = m_object.Angle;
            Spacing = m_object.Spacing;
            Area = m_object.Area;
            Cost = m_object.Cost;
            Scale = m_object.Scale;
            // Recursion clones every following node, so copying a head gives a separate chain of
            // the same length, with copyLists applied to each node.
            Next = (m_object.Next == null) ? null : new MObject(m_object.Next, copyLists);
            // Only the first element of the source Path is kept, in a new list, so the copy does
            // not share Path with the source.
            Path = new List<int> { m_object.Path[0] };
            // With copyLists false, Strips and Evaluations stay null rather than empty, because
            // this constructor does not run the default constructor's initialisation.
            if (copyLists == true)
            {
                Strips = Strip.CloneStrips(m_object.Strips);
                Evaluations = Evaluate.CloneList(m_object.Evaluations);
            }
            // New arrays, so changing the copy's Position or Center leaves the source unchanged.
            Position = new double[]{m_object.Position[0],
                                    m_object.Position[1]};
            Center = new double[]{m_object.Center[0],
                                  m_object.Center[1]};
            ChainIndex = m_object.ChainIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="place"></param>
        internal static void AssignChainIndices(List<MObject> place)
        {
            // Every node reachable from place[i] through Next receives i; for place = [A->B, C], A
            // and B get 0 and C gets 1.
            int i = 0;
            while (i < place.Count)
            {
                for (MObject m_object = place[i]; m_object != null; m_object = m_object.Next)
                {
                    m_object.ChainIndex = i;
                }
                ++i;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="momo1"></param>
        /// <param name="momo2"></param>
        /// <returns></returns>
        internal static bool AreEquivalent(MObject momo1, MObject momo2)
        {
            // Returns false at the first difference. Kind, SortOrder, SheetIndex, Slot, Path,
            // ChainIndex and the Next chain are not compared, so nodes differing only there count
            // as equivalent.
            if (!momo1.PartCount.Equals(momo2.PartCount))
            {
                return false;
            }
            else if (!momo1.Strips.Count.Equals(momo2.Strips.Count))
            {
                return false;
            }
            else
            {
                // Strips are compared pairwise by position, so the same strips in another order
                // are not equivalent.
                for (int i = 0; i < momo1.Strips.Count; ++i)
                {
                    Strip s1 = momo1.Strips[i];
                    Strip s2 = momo2.Strips[i];
                    if (!Strip.IsSameStrip(s1, s2))
                    {
                        return false;
                    }
                }
            }
            // A null Evaluations list matches only another null one, and two null lists pass this
            // step.
            if ((momo1.Evaluations == null && momo2.Evaluations != null) ||
                 (momo2.Evaluations == null && momo1.Evaluations != null))
            {
                return false;
            }
            if (momo1.Evaluations != null && momo2.Evaluations != null)
            {
                if (!momo1.Evaluations.Count.Equals(momo2.Evaluations.Count))
                {
                    return false;
                }
                for (int i = 0; i < momo1.Evaluations.Count; ++i)
                {
                    var ev1 = momo1.Evaluations[i];
                    var ev2 = momo2.Evaluations[i];
                    if (!Evaluate.AreEqual(ev1, ev2))
                    {
                        return false;
                    }

                }
            }
            // Doubles are compared within EPSILON rather than exactly.
            if (Math.Abs(momo1.X - momo2.X) > EPSILON)
                return false;
            if (Math.Abs(momo1.Y - momo2.Y) > EPSILON)
                return false;
            if (Math.Abs(momo1.Position[0] - momo2.Position[0]) > EPSILON
                || Math.Abs(momo1.Position[1] - momo2.Position[1]) > EPSILON)
                return false;
            if (Math.Abs(momo1.Angle - momo2.Angle) > EPSILON)
                return false;
            if (Math.Abs(momo1.Spacing - momo2.Spacing) > EPSILON)
                return false;
            if (Math.Abs(momo1.Area - momo2.Area) > EPSILON)
                return false;
            if (Math.Abs(momo1.Scale - momo2.Scale) > EPSILON)
                return false;
            if (Math.Abs(momo1.Cost - momo2.Cost) > EPSILON)
                return false;
            if (Math.Abs(momo1.Center[0] - momo2.Center[0]) > EPSILON
                || Math.Abs(momo1.Center[1] - momo2.Center[1]) > EPSILON)
                return false;
            if (Math.Abs(momo1.Offset - momo2.Offset) > EPSILON)
                return false;
            if (Math.Abs(momo1.Width - momo2.Width) > EPSILON)
                return false;
            if (Math.Abs(momo1.Height - momo2.Height) > EPSILON)
                return false;
            if (Math.Abs(momo1.Weight - momo2.Weight) > EPSILON)
                return false;
            if (Math.Abs(momo1.Rotation - momo2.Rotation) > EPSILON)
                return false;

            if (!momo1.PartCount.Equals(momo2.PartCount))
                return false;
            if (!momo1.Quantity.Equals(momo2.Quantity))
                return false;
            if (!momo1.Direction.Equals(momo2.Direction))
                return false;
            if (!momo1.Grade.Equals(momo2.Grade))
                return false;
            if (!momo1.Mirrored.Equals(momo2.Mirrored))
                return false;
            if (!momo1.Layer.Equals(momo2.Layer))
                return false;
            if (!momo1.Priority.Equals(momo2.Priority))
                return false;
            if (!momo1.Group.Equals(momo2.Group))
                return false;
            if (!momo1.Repeat.Equals(momo2.Repeat))
                return false;

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="obiekt"></param>
        /// <param name="mojobj"></param>
        /// <param name="i"></param>
        /// <param name="values"></param>
        internal static void InitializeFromNestingObject(NestingObject obiekt, MObject mojobj, double i, RhinoNestNestingValues values)
        {

            // lastOne starts at the last slot of Strips, and the slots are filled backwards as
            // strips are taken from the shared list.
            int lastOne = values.BestIndex - 1;
            // Both callers in this file call Evaluate.BuildProfile on the node right after this
            // method returns.
            mojobj.Evaluations = null;

            mojobj.Scale = obiekt.Shift;
            mojobj.Layer = obiekt.Multiplicity;
            mojobj.Direction = obiekt.PartId;
            mojobj.Grade = obiekt.Group;
            // Angle takes the caller's value: the offset in CreateNestingNodes and gap in
            // PrepareMObjectForStrip, which are also the amounts the object was rotated by.
            mojobj.Angle = i;
            mojobj.Mirrored = obiekt.Rank;

            mojobj.Quantity = obiekt.CopiesLeft;
            mojobj.SheetIndex = obiekt.Layer;

            mojobj.PartCount = values.BestIndex;
            mojobj.X = obiekt.MinX;
            mojobj.Y = obiekt.MinY;


            mojobj.Position[0] = obiekt.XCoords[0];
            mojobj.Center[0] = obiekt.YCoords[0];

            mojobj.Position[1] = obiekt.XCoords[1];
            mojobj.Center[1] = obiekt.YCoords[1];

            mojobj.Area = obiekt.Priority;

            // One empty Strip per slot, so the loop below can write any index from BestIndex-1
            // down to 0; the shared list must hold exactly BestIndex strips after its head for
            // every slot to be filled without going below 0.
            mojobj.Strips = new List<Strip>(values.BestIndex);

            for (int k = 0; k < values.BestIndex; ++k)
            {
                mojobj.Strips.Add(new Strip());
            }

            // values.CurrentStrip acts as a head node. Each outer pass walks the list after it,
            // unlinking every other run of strips that share a Group and keeping the runs in
            // between, until nothing follows the head. For groups A,A,B,C,C and BestIndex 5, the
            // first pass takes A,A into slots 4 and 3, keeps B, and takes C,C into slots 2 and 1;
            // the second pass takes B into slot 0.
            while (values.CurrentStrip.Next != null)
            {
                Strip poprz = values.CurrentStrip;
                Strip akt = values.CurrentStrip.Next;
                while (akt != null)
                {
                    int tmpx = akt.Group;
                    do
                    {
                        // Unlinks akt before copying, so the list shrinks at each step and the
                        // outer loop ends once it is empty.
                        poprz.Next = akt.Next;
                        mojobj.Strips[lastOne].Group = akt.Group;
                        mojobj.Strips[lastOne].Level = akt.Level;
                        mojobj.Strips[lastOne].Bounds[0] = akt.Bounds[0];
                        mojobj.Strips[lastOne].Bounds[1] = akt.Bounds[1];
                        mojobj.Strips[lastOne].Rank = akt.Rank;
                        --lastOne;
                        akt = poprz.Next;
                    }
                    while (akt != null && akt.Group == tmpx);
                    if (akt == null)
                        break;
                    tmpx = akt.Group;
                    // Skips the next run with a different Group, leaving it linked for a later
                    // pass, and stops poprz on the run's last node so the next removal unlinks
                    // from there.
                    do
                    {
                        poprz = akt;
                        akt = akt.Next;
                    }
                    while (akt != null && akt.Group == tmpx);
                    akt = poprz.Next;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="values"></param>
        internal static void NormalizeAngles(RhinoNestNestingValues values)
        {
            int i = 0;
            // Every loop in this method touches only the first BestCount entries of
            // values.Objects.
            for (; i < values.BestCount; i++)
            {
                values.Objects[i].Rotation = (values.Objects[i].Rotation / 2.0) * 2.0;
            }
            i = 0;
            // Objects with Direction below -10000 take the Rotation of the first object whose
            // Direction lies between -10000 and 0 with positive Quantity. Objects above 10000 take
            // it from the first object between 0 and 10000 on the same SheetIndex. With no match,
            // the Rotation stays unchanged.
            for (; i < values.BestCount; i++)
            {
                if (values.Objects[i].Direction < (-10000))
                {
                    int j = 0;
                    for (; j < values.BestCount; j++)
                    {
                        if (values.Objects[j].Direction < 0 && values.Objects[j].Direction > (-10000) && values.Objects[j].Quantity > 0)
                        {
                            values.Objects[i].Rotation = values.Objects[j].Rotation;
                            break;
                        }
                    }
                }
                if (values.Objects[i].Direction > 10000)
                {
                    int j = 0;
                    for (; j < values.BestCount; j++)
                    {
                        if (values.Objects[j].Direction > 0 && values.Objects[j].Direction < 10000 && values.Objects[j].Quantity > 0)
                        {
                            if (values.Objects[j].SheetIndex == values.Objects[i].SheetIndex)
                            {
                                values.Objects[i].Rotation = values.Objects[j].Rotation;
                                break;
                            }
                        }
                    }
                }
            }
            i = 0;
            // Runs after the copying above, so the copied values are the ones paired here: each
            // object with negative Direction d sets the Rotation of the first object with
            // Direction -d to twice its own. For d = -3 with Rotation 45, the object with
            // Direction 3 gets 90.
            for (; i < values.BestCount; i++)
            {
                if (values.Objects[i].Direction < 0)
                {
                    int j = 0;
                    for (; j < values.BestCount; j++)
                    {
                        if (values.Objects[i].Direction == -values.Objects[j].Direction)
                        {
                            values.Objects[j].Rotation = values.Objects[i].Rotation * 2;
                            break;
                        }
                    }
                }
            }
            i = 0;
            // The loops above change only chain heads, so each head's Rotation is now pushed to
            // every node after it.
            for (; i < values.BestCount; i++)
            {
                MObject m_it = values.Objects[i];
                double newValue = m_it.Rotation;
                for (; m_it != null; m_it = m_it.Next)
                {
                    m_it.Rotation = newValue;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="f_nesting_obj"></param>
        /// <param name="gap"></param>
        /// <param name="values"></param>
        /// <param name="m_object"></param>
        /// <param name="ptr_prev_mobject"></param>
        private static void PrepareMObjectForStrip(NestingObject f_nesting_obj, double gap, RhinoNestNestingValues values, MObject m_object, MObject ptr_prev_mobject)
        {
            // Runs the same steps as one pass of CreateNestingNodes for a single node. The scan
            // must come before InitializeFromNestingObject, because that method drains the strips
            // the scan left in values.
            NestingObject itemObject = NestingObject.Rotate(f_nesting_obj, gap);
            NestingObject.AlignToOrigin(itemObject, values.OffsetY);

            Strip.ScanObjectStrips(itemObject, values.OffsetX, values.OffsetY, values, 1, 0d, 9.9999999e+07);
            Strip.ComputeStripLevels(values);

            InitializeFromNestingObject(itemObject, m_object, gap, values);
            // Area and Path come from ptr_prev_mobject; Path is the same list instance, not a
            // copy.
            m_object.Area = ptr_prev_mobject.Area;
            m_object.Path = ptr_prev_mobject.Path;
            Evaluate.BuildProfile(m_object, 1);
            // Replaces the SheetIndex taken from the rotated object with the original object's
            // Layer.
            m_object.SheetIndex = f_nesting_obj.Layer;
            itemObject.Offsets = null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="n_object"></param>
        /// <param name="howManySheetsCreated"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        internal static MObject CreateNestingNodes(NestingObject n_object, ref int howManySheetsCreated, RhinoNestNestingValues values)
        {
            int k;

            // k is the number of orientations to fill: 1 for modes -2, -1, 100 and any mode up to
            // 1; 2 for mode 80; otherwise mode minus 1.
            switch (n_object.OrientationMode)
            {
                case -2:
                case -1:
                case 100:
                    k = 1;
                    break;
                case 80:
                    k = 2;
                    break;
                default:
                    k = n_object.OrientationMode > 1 ? n_object.OrientationMode - 1 : 1;
                    break;
            }

            // factor doubles the node count when OrientationMode is nonzero and Rank is zero,
            // giving each orientation a second node right after it. With mode 5 and Rank 0, k is 4
            // and 8 nodes are created; with Rank 1, 4 are created.
            int factor = n_object.OrientationMode != 0 && n_object.Rank == 0 ? 2 : 1;
            howManySheetsCreated = k * factor;

            // All nodes are created and linked first, so the returned head reaches every node even
            // when there are fewer offsets than orientations; nodes left unfilled keep default
            // values.
            var memory = new List<MObject>(howManySheetsCreated);

            for (int i = 0; i < howManySheetsCreated; ++i)
            {
                memory.Add(new MObject());
            }

            // Only the head records the mode and the object's Rotation.
            memory[0].Repeat = n_object.OrientationMode;
            memory[0].Cost = n_object.Rotation;

            int lastOne = howManySheetsCreated - 1;
            for (int i = 0; i < howManySheetsCreated; ++i)
            {
                memory[i].Spacing = n_object.Slack;
                memory[i].SheetIndex = n_object.Layer;
                memory[i].Mirrored = n_object.Rank;

                if (i == lastOne)
                {
                    memory[i].Next = null;
                }
                else
                {
                    memory[i].Next = memory[i + 1];
                }
            }

            // Orientation j fills node factor*j, which is every node when factor is 1 and the even
            // ones when it is 2; the loop stops early if Offsets has fewer than k entries.
            for (int j = 0; j < k && j < n_object.Offsets.Count; ++j)
            {
                // Progress messages from the string table are written between the steps of each
                // pass.
                current.WriteToFormOrConsole(string.Format(StringTable.ReadString(3709), k));
                NestingObject patternObject = NestingObject.Rotate(n_object, n_object.Offsets[j]);
                current.WriteToFormOrConsole(StringTable.ReadString(3808));
                int instances = NestingObject.AlignToOrigin(patternObject, values.OffsetY);
                current.WriteToFormOrConsole(StringTable.ReadString(3905));
                // Scanning and level computation write into the shared values, which
                // InitializeFromNestingObject then consumes, so these calls must stay in this
                // order.
                Strip.ScanObjectStrips(patternObject, values.OffsetX, values.OffsetY, values, 1, 0d, 9.9999999e+07);
                Strip.ComputeStripLevels(values);

                current.WriteToFormOrConsole(StringTable.ReadString(3974));

                InitializeFromNestingObject(patternObject, memory[factor * j], n_object.Offsets[j], values);

                // Every filled node takes the head's Area, which the head received from its own
                // pattern on the first pass, and shares the head's Path list.
                memory[factor * j].Area = memory[0].Area;
                memory[factor * j].Path = memory[0].Path;
                current.WriteToFormOrConsole(StringTable.ReadString(4011));
                Evaluate.BuildProfile(memory[factor * j], 1);
                memory[factor * j].SheetIndex = n_object.Layer;

                // With factor 2, the odd node after each filled node receives its state through
                // NestingObject.CopyStateTo, using the grid sizes in values.
                if (factor > 1)
                {
                    NestingObject.CopyStateTo(memory[factor * j], memory[factor * j + 1], values.GridX, values.GridY);
                }
            }
            // With no offsets, no node was filled, so null is returned even though the nodes were
            // built and howManySheetsCreated was set.
            return n_object.Offsets.Count == 0 ? null : memory[0];
        }

        /// <summary>
        /// Holds four X/Y coordinate pairs as plain fields.
        /// </summary>
        public class Mvalue
        {
            internal double FirstX;
            internal double FirstY;
            internal double SecondX;
            internal double SecondY;
            internal double ThirdX;
            internal double ThirdY;
            internal double FourthX;
            internal double FourthY;
        }

        #endregion M object methods
    }
}
