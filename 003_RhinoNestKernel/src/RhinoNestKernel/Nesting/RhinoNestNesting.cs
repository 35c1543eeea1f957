/*
 * Runs one nesting pass that places parts on a sheet, and keeps per-part hole placements between
 * passes. RhinoNestNesting holds the object manager, the sheet, the parameters and a shared
 * nesting-values record. DoNest first checks that copies remain. When the values record points at
 * a different sheet, it optionally fills holes inside parts (NestInHoles) and then allocates the
 * remaining parts on the sheet. It then runs the solver, splices stored hole placements into the
 * results and hands them to SheetResults. RhinoNestObjectParameters carries each part's copy
 * counts, priority, orientation, criterion and a public HoleIndex cursor into that part's stored
 * hole results.
 */
#region Using directives

using System;
using System.Collections.Generic;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Kernel.Sheet;


using Rhino.Geometry;


#endregion

namespace RhinoNestKernel.Nesting
{
    public class RhinoNestNesting
    {
        /// <summary>
        /// Shared with the allocation and solver calls: its SheetIndex tells DoNest whether the
        /// sheet must be set up again, its Objects must be non-empty before solving, and its
        /// ItemCount is the count reported to sheetResults.
        /// </summary>
        private RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues;

        /// <summary>
        /// Created once in the constructor; DoNest stores each pass's results into it.
        /// </summary>
        private SheetResults sheetResults;

        private RhinoNestNestingParameters nestingParameters;

        private RhinoNestKernel.Kernel.Sheet.RhinoNestSheet nestingSheet;

        private ObjectManager objectManager; // get all objects

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="objects"></param>
        /// <param name="parameters"></param>
        /// <param name="sheet"></param>
        public RhinoNestNesting(ObjectManager objects, RhinoNestKernel.Kernel.Sheet.RhinoNestSheet sheet, RhinoNestNestingParameters parameters, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues valuesRhinoNest)
        {
            // SheetResults below is built from valuesRhinoNest.SheetIndex as it is on entry, which
            // need not equal Sheet.Id until the first DoNest updates it.
            ObjectManager = objects;
            Sheet = sheet;
            Parameters = parameters;
            nestingValues = valuesRhinoNest;
            sheetResults = new SheetResults(
            nestingValues.SheetIndex,
            sheet);
            // Offsets come from the sheet-to-sheet gaps in X and Y and the sheets-per-row count;
            // assigning Parameters later does not recompute them.
            sheetResults.ComputeOffsets(
            parameters.DistanceSheetToSheetX,
            parameters.DistanceSheetToSheetY,
            parameters.SheetPerRow);
        }

        public SheetResults NestingSheetResult
        {
            get
            {
                return sheetResults;
            }
        }


        /// <summary>
        /// Nesting Parameters.
        /// </summary>
        public RhinoNestNestingParameters Parameters
        {
            get
            {
                return nestingParameters;
            }
            set
            {
                nestingParameters = value;
            }
        }

        /// <summary>
        /// Nesting Sheet.
        /// </summary>
        public RhinoNestKernel.Kernel.Sheet.RhinoNestSheet Sheet
        {
            get
            {
                return nestingSheet;
            }
            set
            {
                nestingSheet = value;
            }
        }

        /// <summary>
        /// Objects to nest.
        /// </summary>
        internal ObjectManager ObjectManager
        {
            get
            {
                return objectManager;
            }
            set
            {
                objectManager = value;
            }
        }

        /// <summary>
        /// This method perform allocation.
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public bool DoNest(out RhinoNestKernel.Kernel.Nesting.ResultKernel[] results)
        {
            // Runs before any early return, so it happens on every call, including calls that nest
            // nothing.
            Geometry.current.Initialize();
            Geometry.current.Trace(Geometry.StringTable.ReadString(2816));
            // results stays null on every false return; only the success path assigns an array.
            results = null;
            // Total remaining coppies.
            int remainingCopies = this.ObjectManager.TotalRemainingCopies();

            // With nothing left to place, the pass reports failure rather than an empty success.
            if (remainingCopies == 0)
            {
                return false;
            }
            // holeNestedCount stays 0 unless holes are filled on a fresh sheet, so on a continued
            // sheet the solver runs whenever copies remain.
            int holeNestedCount = 0;
            List<RhinoNestKernel.Kernel.Nesting.ResultKernel> nestResults;

            // Nest to new sheet?
            if (nestingValues.SheetIndex != Sheet.Id)
            {
                // Set to new.
                nestingValues.SheetIndex = Sheet.Id;

                // Setup runs only when the values record points at another sheet; on the same
                // sheet DoNest goes straight to solving with the allocation already in
                // nestingValues. The smallest object length is shared by hole detection and sheet
                // allocation.
                double minLength = RhinoNestObject.GetMinLength(this.ObjectManager.Objects);
                if (Parameters.FillHoles)
                {
                    // Hole filling runs before sheet allocation and yields holeNestedCount, the
                    // number of placements found inside holes, which later decides whether the
                    // sheet solver is needed.
                    if (!this.NestInHoles(nestingValues, remainingCopies, minLength, out holeNestedCount))
                    {
                        return false;
                    }
                }
                // Only parts with copies left are passed on, each as a new RhinoNestObject built
                // from the part; parts with zero remaining are left out.
                List<RhinoNestObject> objectsToAllocate = new List<RhinoNestObject>();
                foreach (RhinoNestObject part in this.ObjectManager.Objects.Values)
                {
                    if (part.Parameters.RemainingCopies > 0)
                    {
                        objectsToAllocate.Add(new RhinoNestObject(part));
                    }
                }
                // The false flag marks a sheet allocation; NestInHoles passes true when allocating
                // inside a hole curve.
                if (!Allocate.TryAllocate(this.Sheet, this.Parameters, ref objectsToAllocate, minLength, nestingValues, false))
                {
                    return false;
                }
            }
            nestResults = new List<RhinoNestKernel.Kernel.Nesting.ResultKernel>();
            // Example: 10 copies remaining and 10 placed in holes skips the solver and leaves
            // nestResults empty; with 10 remaining and 7 in holes the solver runs.
            if (remainingCopies > holeNestedCount)
            {
                // The solver needs allocated objects in the values record; an empty set fails the
                // pass.
                if (nestingValues.Objects == null || nestingValues.Objects.Count == 0)
                {
                    return false;
                }
                if (!Geometry.NestingSolver.TryNest(remainingCopies, (int)this.Parameters.Criterion, this.ObjectManager, nestingValues, out nestResults))
                {
                    return false;
                }
            }
            // Counted once before the loop, so the break test below uses this snapshot even while
            // HoleIndex values advance.
            int remainingHoleResults = this.GetRemainingHoleResultCount(this.ObjectManager);
            if (Parameters.FillHoles && nestResults != null)
            {
                // The bound is re-read on every pass because ApplyResultsRecursively appends to
                // nestResults, so placements added for holes are themselves visited and can get
                // their own hole results applied.
                for (int i = 0; i < nestResults.Count; i++)
                {
                    // Stops early once the result count equals the remaining copies and no unused
                    // hole results existed at the snapshot.
                    if (nestResults.Count == remainingCopies && remainingHoleResults == 0)
                    {
                        break;
                    }
                    RhinoNestKernel.Kernel.Nesting.ResultKernel resultKernel = nestResults[i];
                    // Results with ItemIdent 0 or a negative HoleIndex are skipped; ItemIdent is
                    // the key into ObjectManager.Objects below.
                    if (resultKernel.ItemIdent != 0 && resultKernel.HoleIndex >= 0)
                    {
                        RhinoNestKernel.Kernel.Items.RhinoNestObject rhinoNestObject = this.ObjectManager.Objects[resultKernel.ItemIdent];
                        // The part's HoleIndex must point inside its ResultOfHoles list before it
                        // is used as an index.
                        if (rhinoNestObject.ResultOfHoles != null && rhinoNestObject.ResultOfHoles.Count > 0 &&
                            rhinoNestObject.ResultOfHoles.Count > rhinoNestObject.Parameters.HoleIndex)
                        {
                            List<RhinoNestKernel.Kernel.Nesting.ResultKernel> holeResults;
                            // HoleIndex is post-incremented, so successive results of the same
                            // part take successive stored lists, even when a list is null or
                            // empty. Example: with three stored lists and HoleIndex 1, list 1 is
                            // used and HoleIndex becomes 2.
                            if ((holeResults = rhinoNestObject.ResultOfHoles[rhinoNestObject.Parameters.HoleIndex++]) != null && holeResults.Count > 0)
                            {
                                // The hole placements are added to nestResults through ref, so
                                // nestResults.Count can grow during this loop.
                                ResultKernel.ApplyResultsRecursively(resultKernel, holeResults, this.ObjectManager.Objects, ref nestResults);
                            }
                        }
                    }
                }
                // ItemCount is recomputed only when hole filling is on; otherwise whatever
                // ItemCount already holds is reported.
                nestingValues.ItemCount = nestResults.Count;
            }
            results = nestResults.ToArray();
            // Set sheet Values.
            // Total nested items.
            sheetResults.SetObjectResults(nestingValues.ItemCount, results);
            return true;
        }

        /// <summary>
        /// Return total count of hole results not yet used from <see cref="ObjectManager"/> .
        /// </summary>
        /// <param name="objectManager"></param>
        /// <returns></returns>
        private int GetRemainingHoleResultCount(ObjectManager objectManager)
        {
            // Sums the sizes of each part's hole result lists from its HoleIndex onward, which are
            // the placements not yet spliced. Example: lists of sizes 3, 0 and 2 with HoleIndex 1
            // give 0 + 2 = 2; a HoleIndex at or past the end adds nothing.
            int remainingCount = 0;
            foreach (RhinoNestKernel.Kernel.Items.RhinoNestObject part in objectManager.Objects.Values)
            {
                if (part.ResultOfHoles != null)
                {
                    if (part.ResultOfHoles.Count != 0)
                    {
                        for (int i = part.Parameters.HoleIndex; i < part.ResultOfHoles.Count; i++)
                        {
                            remainingCount += part.ResultOfHoles[i].Count;
                        }
                    }
                }
            }
            return remainingCount;
        }

        /// <summary>
        /// This method search holes inside of nested objects.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="copies"></param>
        /// <param name="minLength"></param>
        /// <param name="nestedCount"></param>
        /// <returns></returns>
        private bool NestInHoles(RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues values, int copies, double minLength, out int nestedCount)
        {
            // nestedCount accumulates hole placements across all parts and copies and is what
            // DoNest compares with the remaining copies.
            nestedCount = 0;
            // Get min area.
            double minArea = RhinoNestObject.GetMinArea(this.ObjectManager.Objects);
            // For each object.
            foreach (RhinoNestObject part in this.ObjectManager.Objects.Values)
            {
                // Is valid?
                if (part.IsValid())
                {
                    // placedCopies is the total remaining copies minus this part's own remaining.
                    // Example: copies 10 and remaining 4 give 6. Once 6 or more hole placements
                    // are found, the outer loop breaks, and later parts are not searched either.
                    int placedCopies = copies - part.Parameters.RemainingCopies;

                    if (placedCopies <= nestedCount)
                    {
                        break;
                    }
                    // Replaces the part's earlier hole results; one inner list is appended per
                    // copy whose holes found candidates.
                    part.ResultOfHoles = new List<List<RhinoNestKernel.Kernel.Nesting.ResultKernel>>();
                    for (int i = 0; i < part.Parameters.RemainingCopies; i++)
                    {

                        // Recomputed for each copy because RemainingCopies is re-read here and
                        // nestedCount grows inside this loop.
                        placedCopies = copies - part.Parameters.RemainingCopies;
                        if (placedCopies <= nestedCount)
                        {
                            break;
                        }
                        List<Curve> holes;
                        // Holes are detected with the distance precision and the minimum length
                        // and area over all objects; a copy whose part reports no holes adds no
                        // list.
                        if (part.DetectHoles(this.Parameters.DistancePrecision, minLength, minArea, out holes))
                        {
                            List<RhinoNestObject> candidates = new List<RhinoNestObject>();

                            foreach (RhinoNestObject candidate in this.ObjectManager.Objects.Values)
                            {
                                // Candidates are all other parts with copies left, so a part is
                                // never nested into its own holes.
                                if (candidate.Id != part.Id)
                                {
                                    if (candidate.Parameters.RemainingCopies > 0)
                                    {
                                        candidates.Add(candidate);
                                    }
                                }
                            }
                            // With no candidates no list is added for this copy, so ResultOfHoles
                            // can hold fewer lists than copies.
                            if (candidates.Count != 0)
                            {
                                List<RhinoNestKernel.Kernel.Nesting.ResultKernel> holeResults = new List<RhinoNestKernel.Kernel.Nesting.ResultKernel>();

                                foreach (Curve hole in holes)
                                {
                                    // Each hole curve becomes a temporary sheet with no unit
                                    // system, and the true flag marks a hole allocation. A hole
                                    // where allocation or solving fails adds nothing, and the loop
                                    // moves on to the next hole.
                                    if (Allocate.TryAllocate(new RhinoNestSheet(hole, Rhino.UnitSystem.None, false), this.Parameters, ref candidates, minLength, values, true))
                                    {
                                        List<RhinoNestKernel.Kernel.Nesting.ResultKernel> results;
                                        // The solver reads the allocation that TryAllocate just
                                        // stored in values, so it must follow TryAllocate for the
                                        // same hole.
                                        if (Geometry.NestingSolver.TryNest(copies, (int)this.Parameters.Criterion, this.ObjectManager, values, out results))
                                        {
                                            holeResults.AddRange(results);
                                        }
                                    }
                                }
                                // All holes of one copy go into a single list, which DoNest
                                // splices in when it processes a result for this part.
                                nestedCount = nestedCount + holeResults.Count;
                                part.ResultOfHoles.Add(holeResults);
                            }
                        }
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Object Parameters.
    /// </summary>
    public class RhinoNestObjectParameters
    {
        /// <summary>
        /// Public cursor into the owning object's ResultOfHoles: DoNest reads the list at HoleIndex
        /// and advances it, and GetRemainingHoleResultCount counts from here on. It starts at 0,
        /// and the copy constructor does not copy it.
        /// </summary>
        public int HoleIndex;

        // Fields.
        private int copyCount;

        private int remainingCopyCount;

        private ObjectCriterion criterion;

        private int id;

        private ObjectOrientation orientation;

        private int priority;

        // Constructor.
        public RhinoNestObjectParameters(RhinoNestObjectParameters parameters)
        {
            // Copies the counts through the fields, not the Copies setter, so a partly used
            // remaining count is kept rather than reset to Copies.
            Id = parameters.Id;
            copyCount = parameters.Copies;
            remainingCopyCount = parameters.RemainingCopies;
            Priority = parameters.Priority;
            Orientation = parameters.Orientation;
            Criterion = parameters.Criterion;
        }

        // Default Constructor.
        public RhinoNestObjectParameters()
            : this(1)
        {
        }

        // Constructor.
        public RhinoNestObjectParameters(int copies)
            : this(copies, 0)
        {
        }

        // Constructor.
        public RhinoNestObjectParameters(int copies, int priority)
            : this(copies, priority, ObjectOrientation.Fixed)
        {
        }

        // Constructor.
        public RhinoNestObjectParameters(int copies, int priority, ObjectOrientation orientation)
            : this(copies, priority, orientation, ObjectCriterion.GivenOrientationAsBasicOne)
        {
        }

        // Constructor.
        public RhinoNestObjectParameters(int copies, int priority, ObjectOrientation orientation, ObjectCriterion criterion)
        {
            // Id starts at -1 here. The constructor chain supplies the defaults: one copy,
            // priority 0, Fixed orientation and GivenOrientationAsBasicOne.
            Id = -1;
            copyCount = copies;
            remainingCopyCount = copyCount;
            Priority = priority;
            Orientation = orientation;
            Criterion = criterion;
        }

        // Properties.
        public static RhinoNestObjectParameters Default
        {
            get
            {
                // Goes through the default constructor, so Id is -1 and the other defaults apply
                // before the initializer sets one copy with one remaining.
                return new RhinoNestObjectParameters
                {
                    copyCount = 1,
                    remainingCopyCount = 1
                };
            }
        }


        public static RhinoNestObjectParameters Finished
        {
            get
            {
                // Same as Default but with nothing remaining, so DoNest and hole filling skip it
                // as a candidate.
                return new RhinoNestObjectParameters
                {
                    copyCount = 1,
                    remainingCopyCount = 0
                };
            }
        }

        /// <summary>
        /// Copies.
        /// </summary> 
        public int Copies
        {
            get
            {
                return copyCount;
            }
            set
            {
                // Setting Copies also resets RemainingCopies. Example: after 2 of 5 copies are
                // placed, setting Copies to 5 makes 5 remain again. When both change, set
                // RemainingCopies after Copies.
                copyCount = value;
                remainingCopyCount = value;
            }
        }


        /// <summary>
        /// Nesting Criterion.
        /// </summary>
        public ObjectCriterion Criterion
        {
            get
            {
                return criterion;
            }
            set
            {
                criterion = value;
            }
        }

        /// <summary>
        /// Object Id.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Nesting Orientation.
        /// </summary>
        public ObjectOrientation Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        /// <summary>
        /// Priority.
        /// </summary> 
        public int Priority
        {
            get
            {
                return priority;
            }
            set
            {
                priority = value;
            }
        }

        /// <summary>
        /// Remaing copies.
        /// </summary>
        public int RemainingCopies
        {
            get
            {
                return remainingCopyCount;
            }
            set
            {
                remainingCopyCount = value;
            }
        }
    }
}
