/*
 * A Side is one straight 2D segment and a node in a singly linked chain through Next, and chains
 * describe outlines such as rectangles. The static builders start from a throwaway head node,
 * append after it and return head.Next, so callers get the first real side or null. Chains are
 * deep-copied recursively by the copy constructor or iteratively by CloneChain.
 */
using System;

namespace RhinoNestKernel.Kernel.Items
{
    public class Side
    {
        internal Side ()
        {
            IsMarked = false;
            Start = new double[2];
            End = new double[2];
            Next = null;
        }

        internal Side (Side side)
        {
            Start = new double[]{side.Start[0], side.Start[1] };
            End = new double[] { side.End[0], side.End[1] };
            IsMarked = side.IsMarked;
            Length = side.Length;
            // Recursing on Next copies the whole rest of the chain, so call depth grows with chain
            // length.
            Next = side.Next!=null?new Side(side.Next):null;
        }

        /// <summary>
        /// Unlike the copy constructor, this does not copy IsMarked, so every cloned side is
        /// unmarked. A null input returns null.
        /// </summary>
        internal static Side CloneChain (Side side)
        {
            var first = new Side();
            var tmpside = first;
            while (side != null)
            {
                tmpside.Next = new Side();
                tmpside = tmpside.Next;
                tmpside.Start[0] = side.Start[0];
                tmpside.Start[1] = side.Start[1];
                tmpside.End[0] = side.End[0];
                tmpside.End[1] = side.End[1];
                tmpside.Length = side.Length;
                side = side.Next;
            }
            tmpside.Next = null;
            return first.Next;            
        }

        internal static void GetRotatedBounds(Side side, ref double minX, ref double minY, ref double maxX, ref double maxY, double sin, double cos)
        {
            // For an empty chain these sentinels come back unchanged, leaving min above max.
            minX = double.MaxValue;
            minY = double.MaxValue;
            maxX = double.MinValue;
            maxY = double.MinValue;
            while (side != null)
            {
                double tmp;
                // Each endpoint is rotated by the angle whose sine and cosine are given: x' =
                // x·cos − y·sin and y' = y·cos + x·sin. With sin = 1 and cos = 0, the point (2,3)
                // becomes (−3,2).
                tmp = side.Start[0] * cos - side.Start[1] * sin;
                if (minX > tmp) minX = tmp;
                if (maxX < tmp) maxX = tmp;
                tmp = side.Start[1] * cos + side.Start[0] * sin;
                if (minY > tmp) minY = tmp;
                if (maxY < tmp) maxY = tmp;

                tmp = side.End[0] * cos - side.End[1] * sin;
                if (minX > tmp) minX = tmp;
                if (maxX < tmp) maxX = tmp;
                tmp = side.End[1] * cos + side.End[0] * sin;
                if (minY > tmp) minY = tmp;
                if (maxY < tmp) maxY = tmp;
                
                side = side.Next;
            }
        }

        internal static Side CreateRectangle(double x1, double y1, double x2, double y2)
        {
            var side = new Side();
            // The sides run (x1,y1)→(x2,y1)→(x2,y2)→(x1,y2)→(x1,y1), with each End matching the
            // next Start. For (0,0,4,3) the lengths are 4, 3, 4 and 3.
            var tmpside = AppendSide(
                                     AppendSide(
                                         AppendSide(
                                             AppendSide(side,x1,y1,x2,y1),
                                            x2,y1,x2,y2), 
                                     x2,y2,x1,y2), 
                             x1,y2,x1,y1);
            tmpside.Next = null;
            return side.Next;
        }

        internal static Side AppendSide(Side side, double p0, double p1, double p2, double p3)
        {
            // Any existing successor of side is replaced rather than kept. The new node is
            // returned so that calls can be nested.
            side.Next = new Side();
            side = side.Next;
            side.Start[0] = p0;
            side.Start[1] = p1;
            side.End[0] = p2;
            side.End[1] = p3;
            // The end coordinates are reused as deltas, so (0,0) to (3,4) gives a Length of 5.
            p2 -= p0;
            p3 -= p1;
            side.Length = Math.Sqrt(p2 * p2 + p3 * p3);
            return side;
        }

        internal bool IsMarked;
        internal double Length;
        internal Side Next;
        internal double[] Start;
        internal double[] End;

    }
}
