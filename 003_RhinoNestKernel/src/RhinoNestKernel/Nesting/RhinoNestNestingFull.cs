/*
 * Runs repeated nesting passes over one or more sheets on a background task and publishes each
 * placed batch through OnNestingPartialResult. NestAsync assigns sheet and object ids, then picks
 * NestSingleSheet or NestMultipleSheets, which both loop over TryNestOnce with one
 * RhinoNestNesting per sheet. The shared ObjectManager carries the remaining-copy count between
 * passes, and that count is what NestAsync returns.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Rhino;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Kernel.Sheet;

namespace RhinoNestKernel.Nesting
{
    public class PartialResult : EventArgs
    {
        public PartialResult(List<ResultKernel> result, RhinoNestSheet sheet)
        {
            this.Panel = result;
            this.Sheet = sheet;
        }

        public List<ResultKernel> Panel { get; private set; }
        public RhinoNestSheet Sheet { get; private set; }
    }

    public class RhinoNestNestingFull
    {
        #region Delegates
        public event EventHandler<PartialResult> OnNestingPartialResult;
        #endregion

        /// <summary>
        /// Returns true only when DoNest succeeds and keeps at least one entry; stop turns true
        /// only after such a pass leaves zero copies, and cancellation before or after DoNest
        /// returns false with stop still false.
        /// </summary>
        internal bool TryNestOnce(ObjectManager objects, RhinoNestSheet sheet, RhinoNestNesting nesting, CancellationToken ct, int totalCopies, IProgress<double> progress, out bool stop)
        {
            bool result = false;

            stop = false;

            if (ct.IsCancellationRequested)
            {
                return false;
            }

            ResultKernel[] nestingresult;

            bool resultNest = nesting.DoNest(out nestingresult);

            if (resultNest)
            {
                if (ct.IsCancellationRequested)
                {
                    return false;
                }

                List<ResultKernel> listResult = new List<ResultKernel>();
                // Entries with ItemIdent 0 are dropped, so a pass holding only those counts as a
                // failure to the calling loops.
                for (int rrr = 0; rrr < nestingresult.Length; rrr++)
                {
                    if (nestingresult[rrr].ItemIdent != 0)
                    {
                        listResult.Add(nestingresult[rrr]);
                    }
                }

                int remaining = objects.TotalRemainingCopies();
                if (progress != null)
                {
                    // Reports what remains, not what is done: 30 of 120 copies left reports 0.25.
                    progress.Report((double)remaining / (double)totalCopies);
                }

                // Raised on the thread running the pass, a thread-pool thread under NestAsync.
                OnNestingPartialResult?.Invoke(this, new PartialResult(listResult, sheet));

                stop = (remaining == 0);

                result = listResult.Count > 0;
            }

            return result;
        }

        internal async Task<int> NestAsync(ObjectManager objects, List<RhinoNestSheet> listNestSheet, RhinoNestNestingParameters nestParameters,
            CancellationToken ct, IProgress<double> progress = null)
        {
            // With no sheets nothing runs and the current remaining count comes back unchanged.
            if (listNestSheet.Count == 0)
            {
                return objects.TotalRemainingCopies();
            }

            await Task.Run(() =>
            {
                RhinoNestSheet.AssignSheetIds(listNestSheet);

                objects.ApplyIds();
                if (listNestSheet.Count > 1)
                {
                    NestMultipleSheets(objects, listNestSheet, nestParameters, ct, progress);
                }
                else
                {
                    NestSingleSheet(objects, listNestSheet[0], nestParameters, ct, progress);
                }

            }).ConfigureAwait(false);

            return objects.TotalRemainingCopies();
        }

        internal void NestSingleSheet(ObjectManager objects, RhinoNestSheet nestSheet, RhinoNestNestingParameters nestParameters,
            CancellationToken ct, IProgress<double> progress)
        {
            bool repeat = true;

            int totalTotalCopies = objects.TotalCopies();

            RhinoNestNestingValues rawResult = new RhinoNestNestingValues(ct);

            RhinoNestNesting nesting = new RhinoNestNesting(objects, nestSheet, nestParameters,
                rawResult);

            bool stop = false;

            // Passes repeat on this one sheet until one places nothing or no copies remain; the
            // sheet's Quantity is not consulted here.
            while (!stop && repeat)
            {
                repeat = TryNestOnce(objects, nestSheet, nesting, ct, totalTotalCopies, progress, out stop);
            }
        }

        internal List<PartialResult> NestCollectingResults(ObjectManager objects, List<RhinoNestSheet> listNestSheet, RhinoNestNestingParameters nestParameters)
        {
            List<PartialResult> results = new List<PartialResult>();
            EventHandler<PartialResult> collect = (sender, partial) => results.Add(partial);

            OnNestingPartialResult += collect;
            // Blocks until NestAsync finishes, so every handler call has run before the list is
            // returned.
            NestAsync(objects, listNestSheet, nestParameters, CancellationToken.None, null).Wait();
            OnNestingPartialResult -= collect;

            return results;
        }

        internal void NestMultipleSheets(ObjectManager objects, List<RhinoNestSheet> multipleSheets, RhinoNestNestingParameters nestParameters,
            CancellationToken ct, IProgress<double> progress)
        {
            int totalTotalCopies = objects.TotalCopies();

            int copiesUsed = 0;

            bool stop = false;
            // copiesUsed counts exhausted sheets, not copies: with 3 sheets, each failed pass
            // zeroes one sheet's Quantity and adds 1, and sweeps end after the third.
            while (!stop && copiesUsed < multipleSheets.Count)
            {
                foreach (RhinoNestSheet sheet in multipleSheets)
                {
                    if (sheet.Quantity != 0)
                    {
                        RhinoNestNestingValues rawResult = new RhinoNestNestingValues(ct);

                        RhinoNestNesting nesting = new RhinoNestNesting(objects, sheet, nestParameters,
                            rawResult);

                        int tries = 0;

                        // Each sweep allows up to Quantity passes with the same nesting object;
                        // zeroing Quantity after a failure also ends this loop.
                        while (tries < sheet.Quantity && !stop)
                        {
                            if (!TryNestOnce(objects, sheet, nesting, ct, totalTotalCopies, progress, out stop))
                            {
                                sheet.Quantity = 0;
                                copiesUsed++;
                            }

                            tries++;
                        }

                        // Leaves the foreach; the outer while then ends because stop is true.
                        if (stop)
                        {
                            break;
                        }
                    }
                }

            }
        }
    }
}
