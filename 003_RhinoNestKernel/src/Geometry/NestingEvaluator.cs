/*
 * Runs one packing pass with the stored count, nesting and packing values, and keeps the packing
 * results for later reading.
 */
namespace Geometry
{
    internal class NestingEvaluator
    {
        private int count;

        private RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues;

        private RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues packingValues;

        /// <summary>
        /// Stays null until a call to Evaluate succeeds.
        /// </summary>
        private RankedResults results;

        internal NestingEvaluator(int count, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues, RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues packingValues)
        {
            this.count = count;
            this.nestingValues = nestingValues;
            this.packingValues = packingValues;
        }

        /// <summary>
        /// Read this after Evaluate has run, because before that, or after a failed run, it is
        /// null.
        /// </summary>
        internal RankedResults Outcome
        {
            get
            {
                return this.results;
            }
        }

        internal void Evaluate(object state)
        {
            // The state argument must be a boxed int, or the cast throws.
            int index = (int)state;
            // Results are taken from the packing values only when RunPacking reports success.
            if (NestingSolver.RunPacking(this.count, this.nestingValues, this.packingValues))
            {
                this.results = this.packingValues.Results;
            }
        }
    }
}
