/*
 * Keeps coordinates in sorted singly linked lists, read in pairs as intervals, and merges two such
 * lists held in a RhinoNestNestingValues. ProcessLevel either splices the candidate list onto the
 * reference list or, when count is zero, builds a new list after PreviousPoint. That new list gets
 * points from RemoveExtra and from SetMedium run in both directions, then replaces both old lists,
 * which are unlinked. The list walks stop at BestPoint, and InsertSorted keeps the output
 * ascending.
 */
using RhinoNestKernel.Kernel;
using RhinoNestKernel.Kernel.Nesting;
using System;
namespace RhinoNestKernel.Kernel
{
    public class Point
    {
        internal Point Next;
        internal double Coordinate;
        internal Point()
        {
            Coordinate = 0;
            Next = null;
        }
        internal Point(double n, Point next)
        {
            Coordinate = n;
            Next = next;
        }
        internal Point(double n, ref Point next)
        {
            Coordinate = n;
            Next = next;
        }
        /// <summary>
        /// Walks from the node after the head p and links a new node before the first coordinate
        /// not below n. A coordinate equal to n pushes n down by 0.0001 so the two stay distinct.
        /// If every coordinate is below n, nothing is linked.
        /// </summary>
        internal static void InsertSorted(Point p, double n)
        {
            Point t = p;
            for (var n_ = p.Next; n_ != null; n_ = n_.Next)
            {
                double s = n_.Coordinate - n;
                if (Math.Abs(s) < double.Epsilon)
                {
                    n -= 0.0001;
                }
                if (s < 0)
                {
                    t = n_;
                }
                else
                {
                    var n2 = new Point { Coordinate = n };
                    t.Next = n2;
                    n2.Next = n_;
                    break;
                }
            }
        }
        internal static void ProcessLevel(int current, int count, RhinoNestNestingValues f)
        {
            // With count above zero no merge happens: the candidate points move onto the reference
            // list and the candidate list is emptied.
            if (count > 0)
            {
                f.ReferencePoint.Next = f.CandidatePoint.Next;
                f.CandidatePoint.Next = f.BestPoint;
                return;
            }
            // Starts an empty output list, so the inserts below collect only the merged points.
            f.PreviousPoint.Next = f.BestPoint;
            RemoveExtra(f);
            SetMedium(f.CandidatePoint, f.ReferencePoint, current, f);
            SetMedium(f.ReferencePoint, f.CandidatePoint, current, f);
            if (f.ReferencePoint.Next != null)
            {
                Strip.UnlinkPoints(ref f.ReferencePoint.Next, f);
            }
            // The merged list becomes the new reference list after the old reference points are
            // unlinked.
            f.ReferencePoint.Next = f.PreviousPoint.Next;
            if (f.CandidatePoint.Next != null)
            {
                Strip.UnlinkPoints(ref f.CandidatePoint.Next, f);
            }
            f.CandidatePoint.Next = f.BestPoint;
        }
        /// <summary>
        /// Keeps coordinates that appear in both lists with the same parity. c1 and c2 toggle
        /// between 0 and 1 for interval start and end, so a shared start or a shared end is kept,
        /// while a start that meets an end is not.
        /// </summary>
        private static void RemoveExtra(RhinoNestNestingValues f)
        {
            int c1 = 0, c2 = 0;
            var p = f.ReferencePoint.Next;
            var q = f.CandidatePoint.Next;
            while (q != f.BestPoint)
            {
                while ((p != f.BestPoint) && p.Coordinate < q.Coordinate)
                {
                    c2 = (c2 + 1) % 2;
                    p = p.Next;
                }
                if (p == f.BestPoint)
                {
                    return;
                }
                if ((Math.Abs(p.Coordinate - q.Coordinate) < double.Epsilon) && c1 == c2)
                {
                    InsertSorted(f.PreviousPoint, p.Coordinate);
                }
                c1 = (c1 + 1) % 2;
                q = q.Next;
            }
        }
        /// <summary>
        /// Inserts points of c that relative to the intervals (p1, p2) of p lie outside them when
        /// current is above zero, or strictly inside them otherwise. Example with current 1,
        /// reference 0,4 and candidate 2,6: one call keeps 0, which lies before 2, and skips 4; the
        /// other call skips 2 and keeps 6 through the tail loop, giving 0,6.
        /// </summary>
        private static void SetMedium(Point p, Point c, int current, RhinoNestNestingValues f)
        {
            var p_ = c.Next;
            var p1 = p.Next;
            while (p1 != f.BestPoint)
            {
                var p2 = p1.Next;
                if (p2 == f.BestPoint)
                {
                    return;
                }
                if (current > 0)
                {
                    while (p_ != f.BestPoint && p_.Coordinate < p1.Coordinate)
                    {
                        InsertSorted(f.PreviousPoint, p_.Coordinate);
                        p_ = p_.Next;
                    }
                    while (p_ != f.BestPoint && p_.Coordinate <= p2.Coordinate)
                    {
                        p_ = p_.Next;
                    }
                }
                else
                {
                    while (p_ != f.BestPoint && p_.Coordinate <= p1.Coordinate)
                    {
                        p_ = p_.Next;
                    }
                    while (p_ != f.BestPoint && p_.Coordinate < p2.Coordinate)
                    {
                        InsertSorted(f.PreviousPoint, p_.Coordinate);
                        p_ = p_.Next;
                    }
                }
                p1 = p2.Next;
            }
            // Points of c past the last interval of p lie outside it, so they are kept.
            if (current > 0)
            {
                while (p_ != f.BestPoint)
                {
                    InsertSorted(f.PreviousPoint, p_.Coordinate);
                    p_ = p_.Next;
                }
            }
        }
    }
}
