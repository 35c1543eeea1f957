/*
 * Holds a list of ResultKernel entries with the scores that rank it: cost, bound, fill, penalty,
 * feasibility and generation. SelectBetter decides which of two such sets to keep by checking
 * feasibility first, then lower Cost, and breaks cost ties using Penalty and Fill.
 */
using System.Collections.Generic;

namespace Geometry
{
    using RhinoNestKernel.Kernel.Nesting;
    internal class RankedResults : List<ResultKernel>
    {
        internal double Cost;
        internal double BestBound;
        internal bool IsFeasible;
        internal double Fill;
        internal double Penalty;
        internal int Generation;
        /// <summary>
        /// A fresh set starts infeasible, with Cost and BestBound at double.MaxValue. In
        /// SelectBetter, any feasible set beats it, and so does any infeasible set with a finite
        /// cost.
        /// </summary>
        internal RankedResults(int capacity) : base(capacity)
        {
            IsFeasible = false;
            Cost = double.MaxValue;
            BestBound = double.MaxValue;
            Fill = 0;
            Penalty = 0;
            Generation = 0;
        }

        /// <summary>
        /// Copies every score and builds a new ResultKernel from each element of source, so the
        /// copy holds its own element objects rather than the source's.
        /// </summary>
        internal RankedResults(RankedResults source)
        {
            IsFeasible = source.IsFeasible;
            Cost = source.Cost;
            BestBound = source.BestBound;
            Fill = source.Fill;
            Penalty = source.Penalty;
            Generation = source.Generation;
            for (var index = 0;
                index < source.Count;
                index++)
            {
                Add(new ResultKernel(source[index]));
            }
        }

        internal static RankedResults SelectBetter(RankedResults first, RankedResults second)
        {
            // Feasibility decides first. When exactly one set is feasible it is returned, so a
            // feasible first with Cost 10 beats an infeasible second with Cost 5. When both or
            // neither are feasible, the costs decide.
            if (first.IsFeasible)
            {
                if (!second.IsFeasible)
                {
                    return first;
                }
            }

            if (second.IsFeasible)
            {
                if (!first.IsFeasible)
                {
                    return second;
                }
            }

            // Higher cost loses. On a cost tie, a strictly higher Penalty in second returns second
            // before Fill is looked at: both costs 7 with penalties 1 and 3 give second.
            if (first.Cost >
                second.Cost ||
                (first.Cost ==
                 second.Cost &&
                 first.Penalty <
                 second.Penalty))
            {
                return second;
            }

            // Reached when first costs no more than second; a strictly lower cost keeps first, on
            // equal cost higher fill wins, and on (near) equal fill the higher penalty wins, else
            // first is kept.
            return first.Cost ==
                   second.Cost &&
                   (first.Fill <
                    second.Fill ||
                    System.Math.Abs(first.Fill -
                                    second.Fill) <
                    double.Epsilon &&
                    first.Penalty <
                    second.Penalty)
                ? second
                : first;
        }
    }
}
