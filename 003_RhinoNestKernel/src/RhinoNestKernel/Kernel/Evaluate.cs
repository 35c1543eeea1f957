/*
 * Evaluate is a pair of integers, Sum and Max. BuildProfile scans an MObject's strips to reset and
 * fill its extent fields (Priority, Width, Weight, Height, Rotation, Slot). When migrados is
 * positive, it also builds one Evaluate per strip group, holding the total and longest strip
 * length in that group. MeasureOverlap shifts each of the object's strips and compares it with the
 * first overlapping strip of the same group in a linked strip list. GetBounds finds the
 * axis-aligned box enclosing every side of a contour.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using RhinoNestKernel.Kernel.Items;

namespace RhinoNestKernel.Kernel
{
    public class Evaluate
    {
        /// <summary>
        /// Sum is the total of strip lengths and Max is the longest single strip length.
        /// BuildProfile fills both for each group.
        /// </summary>
        internal int Sum;
        internal int Max;

        internal Evaluate()
        {
            this.Sum = 0;
            this.Max = 0;
        }

        internal Evaluate(Evaluate eval)
        {
            this.Sum = eval.Sum;
            this.Max = eval.Max;

        }

        /// <summary>
        /// Copies each entry into a new Evaluate and keeps null entries at the same index, so the
        /// clone can be changed without touching the source list.
        /// </summary>
        internal static List<Evaluate> CloneList(List<Evaluate> evalList)
        {
            List<Evaluate> newList = new List<Evaluate>(evalList.Count);
            foreach (Evaluate e in evalList)
            {
                if (e == null)
                {
                    newList.Add(null);
                }
                else
                {
                    newList.Add(new Evaluate(e));
                }
            }
            return newList;
        }

        /// <summary>
        /// Both arguments must be non-null. Two instances are equal when both Sum and Max match.
        /// </summary>
        internal static bool AreEqual(Evaluate eval1, Evaluate eval2)
        {
            if (eval1.Sum != eval2.Sum)
            {
                return false;
            }
            if (eval1.Max != eval2.Max)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every output field is reset first, so a repeated call gives the same result. Priority
        /// and Width start at 0, so they never drop below 0, and Height never rises above 0.
        /// </summary>
        internal static void BuildProfile(MObject m, int migrados = 0)
        {
            m.Width = 0;
            m.Weight = 0;
            m.Height = 0;
            m.Rotation = 0.0;
            m.Priority = 0;
            m.Slot = 0;

            int i;
            for (i = m.PartCount - 1; i >= 0; i--)
            {
                if (m.Priority < m.Strips[i].Level)
                {
                    m.Priority = m.Strips[i].Level;
                }
                if (m.Width < m.Strips[i].Group)
                {
                    m.Width = m.Strips[i].Group;
                }
                if (m.Weight < m.Strips[i].Bounds[1])
                {
                    m.Weight = m.Strips[i].Bounds[1];
                }
                if (m.Height > m.Strips[i].Bounds[0])
                {
                    m.Height = m.Strips[i].Bounds[0];
                }
            }
            // Width goes from the highest group index to a count of groups, so Evaluations can be
            // indexed by Group. For example, groups 0 to 3 give a Width of 4. Weight is one past
            // the highest Bounds[1].
            m.Width++;
            m.Weight++;
            m.Evaluations = null;
            if (migrados > 0)
            {
                m.Evaluations = new List<Evaluate>(m.Width);
                for (int j = 0; j < m.Width; j++)
                {
                    m.Evaluations.Add(new Evaluate());
                    m.Evaluations[j].Max = 0;
                    m.Evaluations[j].Sum = 0;
                }
            }

            // Bounds are inclusive, so a strip spanning [2,5] has length 4. Rotation ends as the
            // sum of all strip lengths and Slot as the largest one.
            for (i = m.PartCount - 1; i >= 0; i--)
            {
                int s = m.Strips[i].Group;
                int l = m.Strips[i].Bounds[1] - m.Strips[i].Bounds[0] + 1;

                if (migrados > 0 && m.Evaluations != null)
                {
                    if (m.Evaluations[s].Max < l)
                    {
                        m.Evaluations[s].Max = l;
                    }
                    m.Evaluations[s].Sum += l;
                }

                m.Rotation += l;
                if (m.Slot < l)
                {
                    m.Slot = l;
                }
            }
        }

        /// <summary>
        /// The three sums are reset and then added up over all strips of m. Each strip n is
        /// compared only against list entries with Group below start.
        /// </summary>
        internal static void MeasureOverlap(
            List<Strip> striplist,
            int offsets,
            int offsetn,
            MObject m,
            ref double MWaste,
            ref double MUnfac,
            ref double MTUnfac,
            int start)
        {

            int[] i = new int[2];

            MWaste = 0.0;
            MUnfac = 0.0;
            MTUnfac = 0.0;

            for (int n = 0; n < m.PartCount; n++)
            {

                // The start of the strip moves by offsets and its end by offsetn, so the two ends
                // can shift by different amounts.
                i[0] = m.Strips[n].Bounds[0] + offsets;
                i[1] = m.Strips[n].Bounds[1] + offsetn;

                for (Strip str = striplist[m.Strips[n].Group]; str != null && str.Group < start; str = str.Next)
                {
                    // List strips that end before the shifted start are skipped. The walk stops at
                    // the first strip that starts after the shifted end.
                    if (str.Bounds[1] < i[0])
                    {
                        continue;
                    }
                    if (str.Bounds[0] > i[1])
                    {
                        break;
                    }
                    // Only the first overlapping strip counts. For a shifted range of [3,8]
                    // against a list strip of [1,10], MWaste gains 2, MUnfac gains 2 and MTUnfac
                    // gains 10.
                    MWaste += (i[0] - str.Bounds[0]);
                    MUnfac += (str.Bounds[1] - i[1]);
                    MTUnfac += (str.Bounds[1] - str.Bounds[0] + 1.0);
                    break;
                }
            }
        }

        /// <summary>
        /// The loop starts at Contour.Next, so the head node's own coordinates are never read. If
        /// there are no sides, the bounds stay at MaxValue and MinValue.
        /// </summary>
        internal static void GetBounds(
            NestingObject now,
            ref double xmin,
            ref double zmin,
            ref double xmax,
            ref double zmax)
        {
            xmin = double.MaxValue;
            zmin = double.MaxValue;
            xmax = double.MinValue;
            zmax = double.MinValue;

            Side current;

            for (current = now.Contour.Next; current != null; current = current.Next)
            {
                //Enpezada de atras
                if (xmin > current.Start[0])
                {
                    xmin = current.Start[0];
                }
                
                if (zmin > current.Start[1])
                {
                    zmin = current.Start[1];
                }
                
                if (xmax < current.Start[0])
                {
                    xmax = current.Start[0];
                }
                
                if (zmax < current.Start[1])
                {
                    zmax = current.Start[1];
                }
                
                //Acabada adelante
                if (xmin > current.End[0])
                {
                    xmin = current.End[0];
                }
                
                if (zmin > current.End[1])
                {
                    zmin = current.End[1];
                }
                
                if (xmax < current.End[0])
                {
                    xmax = current.End[0];
                }
                
                if (zmax < current.End[1])
                {
                    zmax = current.End[1];
                }
            }
        }
    }
}
