/*
 * Static helpers that fill a RhinoNestNestingValues before a nesting run, covering criterion
 * mapping, parameters, sheet strips and control state. InitilizeSheet builds the strips, shrinks
 * the sheet and packs fixed polylines, then finishes with InitilizeBoxSheet. TryAllocate orders
 * the objects, clears their converted lists, then runs sheet setup and object setup in turn,
 * returning false at the first failure.
 */
using System.Collections.Generic;
using System.Linq;
using Geometry;
using Rhino.Geometry;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;

namespace RhinoNestKernel.Kernel.Nesting
{
    public static class Allocate
    {
        /// <summary>
        /// Criteria 0 to 6 pass through a fixed permutation, for example 1 to 3 and 3 to 4. Other
        /// values only take the remainder mod 7 without the permutation, so 8 gives 1 rather than
        /// 3, and a negative input stays negative under C#'s %.
        /// </summary>
        public static int GetCriterionAutomaticNesting(int criterion)
        {
            switch (criterion)
            {
                case 0:
                    return 0;
                case 1:
                    return 3;
                case 2:
                    return 1;
                case 3:
                    return 4;
                case 4:
                    return 2;
                case 5:
                    return 6;
                case 6:
                    return 5;       
                default:
                    return criterion%7;
            }
        }

        /// <summary>
        /// Moves the packing data into a new NestingState2, marks paired and rotated items in it,
        /// then exports the base values back into Packing.
        /// </summary>
        public static void InitilizeBoxSheet(RhinoNestNestingValues nestingValues)
        {
            nestingValues.ControlState = new NestingState2();
            nestingValues.ControlState.Initialize(nestingValues.SheetIndex,
                nestingValues.Packing.LastIndex, nestingValues.Packing.Strips,
                nestingValues.Packing.Offset);
            // Once the strips are handed to the control state, the packing copies are cleared, so
            // later code has to read them through ControlState.
            nestingValues.Packing.Strips = null;
            nestingValues.Packing.Evaluations = null;
            // StepX and StepY use FirstIndex and LastIndex as they stand before ExportBase
            // overwrites them, so these lines must stay ahead of that call.
            nestingValues.StepX = nestingValues.Packing.LastIndex*nestingValues.GridX*nestingValues.ScoreWeight;
            nestingValues.StepY = nestingValues.Packing.FirstIndex*nestingValues.GridY*nestingValues.SpacingWeight;
            for (int i = 0; i < nestingValues.PairedItems.Count; i++)
            {
                nestingValues.ControlState.MarkInterval(nestingValues.PairedItems[i].Item1, nestingValues.PairedItems[i].Item1, nestingValues.PairedItems[i].Item2.ToArray(), int.MaxValue);
            }
            // The list is replaced by an empty one after marking, so a second call does not mark
            // the same items again; ItemRotations below is handled the same way.
            nestingValues.PairedItems = new List<System.Tuple<MObject, List<int>>>();
            for (int i = 0; i < nestingValues.ItemRotations.Count; i++)
            {
                nestingValues.ControlState.MarkInterval(nestingValues.ItemRotations[i].Item1, nestingValues.ItemRotations[i].Item1, nestingValues.ItemRotations[i].Item2.ToArray(), int.MaxValue);
            }
            nestingValues.ItemRotations = new List<System.Tuple<MObject, List<int>>>();
            nestingValues.ControlState.ExportBase(ref nestingValues.Packing.FirstIndex, ref nestingValues.Packing.LastIndex, ref nestingValues.Packing.Score, ref nestingValues.Packing.Offset);
        }

        /// <summary>
        /// Returns false as soon as any step fails, and then InitilizeBoxSheet is not run.
        /// </summary>
        public static bool InitilizeSheet(double distancePrecision, Point3d min, Point3d max, RhinoNestObject sheet, List<Polyline> fixedObjs, RhinoNestNestingValues nestingValues)
        {
            nestingValues.GridX = distancePrecision;
            nestingValues.GridY = distancePrecision;

            if (!StripBox.TryInitializeStrips(min.X, min.Y, max.X, max.Y, nestingValues))
            {
                return false;
            }
            // BestFitness is halved in place, so calling this twice on the same values halves it
            // twice. The halved value shrinks the box on every side; for example, BestFitness 2
            // over 0..100 leaves 1..99.
            if (!sheet.IsDegenerate)
            {
                nestingValues.BestFitness *= 0.5;
                min.X = min.X + nestingValues.BestFitness;
                min.Y = min.Y + nestingValues.BestFitness;
                max.X = max.X - nestingValues.BestFitness;
                max.Y -= nestingValues.BestFitness;
                current.SetStatus(StringTable.ReadString(4350));
                List<Polyline> polyBounding = sheet.GetLeftBounding(min, max, nestingValues.MarginY, nestingValues.OffsetX);
                current.SetStatus(StringTable.ReadString(4463));
                if (!NestingSolver.OptimizePolylines(polyBounding, nestingValues))
                {
                    return false;
                }
            }
            // Fixed objects are packed only when the list is given and non-empty.
            if (fixedObjs != null)
            {
                if (fixedObjs.Count > 0)
                {
                    if (!NestingSolver.PackPolylines(fixedObjs, nestingValues))
                    {
                        return false;
                    }
                }
            }
            InitilizeBoxSheet(nestingValues);
            return true;
        }

        public static void ParametersInitialisation(int useTime, double itemToItemDistance, double itemToSheetDistance, 
            int maxIteration, bool optimizePolylines, double angleTolerance, double distanceTolerance, double polylineTolerance,
          RhinoNestNestingValues nestingValues)
        {
            nestingValues.Rotations = useTime;
            nestingValues.Iteration = maxIteration;
            nestingValues.Clearance = 0.9;
            nestingValues.StepCounter = 2;
            // Tolerances change only when optimizePolylines is set; otherwise the earlier values
            // in nestingValues are kept.
            if (optimizePolylines)
            {
                nestingValues.PrecisionTolerance = angleTolerance;
                nestingValues.Resolution = distanceTolerance;
                nestingValues.ConvergenceThreshold = polylineTolerance;
            }
            Optimization.SetMargins(itemToItemDistance, itemToSheetDistance, nestingValues);
        }

        /// <summary>
        /// Criterion 6 switches to count 9 with flipping allowed and weights 1 and 0. Any other
        /// value becomes SheetCount directly, and PlacedCount always records the raw criterion.
        /// </summary>
        public static void SetCriterion(RhinoNestNestingValues nestingValues, int criterion)
        {
            nestingValues.PlacedCount = criterion;
            if (criterion == 6)
            {
                nestingValues.ScoreWeight = 1.0;
                nestingValues.SpacingWeight = 0.0;
                nestingValues.SheetCount = 9;
                nestingValues.AllowFlip = true;
            }
            else
            {
                nestingValues.SheetCount = criterion;
                nestingValues.AllowFlip = false;
            }
        }

        /// <summary>
        /// The same mapping for packing values, without the weights or PlacedCount.
        /// </summary>
        public static void SetCriterion(RhinoNestPackingValues packingValues, int criterion)
        {
            if (criterion == 6)
            {
                packingValues.RunNumber = 9;
                packingValues.AllowFlip = true;
            }
            else
            {
                packingValues.RunNumber = criterion;
                packingValues.AllowFlip = false;
            }
        }

        internal static bool TryAllocate(RhinoNestSheet sheet, 
            RhinoNestNestingParameters parameters, ref List<RhinoNestObject> objects, 
            double precision,RhinoNestNestingValues nestingValues, bool checkOnly = false)
        {
            // With both limits at zero the run stops before any object is touched.
            if ((parameters.TimeOut == 0) && (parameters.LimitVariants == 0))
            {
                return false;
            }

            // Reorders the caller's list through ref, so the caller sees the priority order
            // afterwards.
            RhinoNestObject.OrderRhinoNestObjectsPriorityByArea(ref objects);

            foreach (RhinoNestObject item in objects)
            {
                // Fresh lists drop conversions left from an earlier run before object
                // initialization below.
                item.ConvertedNestingObject = new List<MObject>();
            }

            // Sheet setup runs before objects are converted, and checkOnly is passed on to it
            // unchanged.
            if (!RhinoNestSheet.InitializeSheetParametersAndCheckIfAllObjectsFitOnIt(sheet, 
                parameters, objects, precision,
                checkOnly, nestingValues))
                return false;
            if (!RhinoNestObject.InitializeObjectsToKernel(objects, parameters, nestingValues))
                return false;
            return true;
        }
    }
}
