/*
 * Holds the changing state of one nesting run: fixed tolerances and thresholds, search counters,
 * best-so-far values, the objects still to place, and a RhinoNestPackingValues that owns the
 * ranked result buffer and offsets. RhinoNestNestingValues is created with a cancellation token
 * and needs InitializePacking before Packing is read, since that field is null until then.
 * ResultKernel reads GridX, GridY, SheetIndex and HoleItemIdent from here when turning grid cells
 * into positions, and it reads and updates Objects when collecting results.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace RhinoNestKernel.Kernel.Nesting
{
    // Класс для хранения параметров раскладки и переменных, которые в процессе работы программы меняются
    public class RhinoNestNestingValues
    {
        // Константа для перевода градусов в радианы
        internal const double DegreesToRadians = Math.PI / 180.0;

        // Константа, определяющая точность вычисления (округления)
        internal const double Epsilon = 0.00001;

        internal const double LargeLimit = 4000000d;

        // Идентификаторы больше этого значения относятся к дыркам
        internal const int HoleIdThreshold = 10000;
        internal const int IterationLimit = 32 * 10000;

        internal bool IsFinished = false;

        internal int ItemCount;
        internal int StepCounter;

        internal Geometry.NestingState2 ControlState;
        internal CancellationToken CancelToken;

        internal int PlacedCount;

        /// <summary>
        /// InitializePacking sets this to null, so it has to be rebuilt before use after each
        /// reset.
        /// </summary>
        internal List<MObject.Mvalue> MValues;

        /// <summary>
        /// These are separate from Packing.Results.Generation, the counter FillPlacement advances,
        /// and InitializePacking resets neither of them.
        /// </summary>
        internal int Generation;
        internal int Iteration;

        internal double OffsetX;
        internal double OffsetY;
        internal double MarginX;
        internal double MarginY;
        internal double Clearance;

        // Коллекция объектов раскладки
        internal List<MObject> Objects;

        internal int PlacedNestCount;
        internal int BestCount;
        internal int SheetCount;

        /// <summary>
        /// Replaced by a fresh instance on every InitializePacking call, which discards earlier
        /// results and offsets.
        /// </summary>
        internal RhinoNestPackingValues Packing;
        internal bool AllowFlip;
        internal Strip CurrentStrip;
        /// <summary>
        /// SheetIndex is stamped on every record FillPlacement writes, and HoleItemIdent replaces
        /// the identifier of any item whose Direction magnitude exceeds HoleIdThreshold.
        /// </summary>
        internal int SheetIndex;
        internal int HoleItemIdent;
        internal int BestIndex;
        internal int Rotations;

        internal double StepX;
        internal double StepY;
        internal double PrecisionTolerance = 0.00001;
        /// <summary>
        /// FillPlacement multiplies grid indices by these cell sizes and ComputeGridIndex divides
        /// by them; the defaults make cells 10 units along X and 0.5 along Y, so the two axes step
        /// at different resolutions.
        /// </summary>
        internal double GridX = 10d;
        internal double GridY = 0.5;
        internal double Resolution = 0.00001;

        internal List<Tuple<MObject, List<int>>> ItemRotations = new List<Tuple<MObject, List<int>>>();

        /// <summary>
        /// Starts at the largest double, so any finite fitness is smaller.
        /// </summary>
        internal double BestFitness = double.MaxValue;
        internal Point BestPoint = new Point(double.MaxValue, (Point)null);
        internal Point PreviousPoint = new Point();
        internal Point CandidatePoint = new Point();
        internal Point ReferencePoint = new Point();

        internal List<Tuple<MObject, List<int>>> PairedItems = new List<Tuple<MObject, List<int>>>();

        internal double ScoreWeight = 0.5;
        internal double SpacingWeight = 0.5;
        internal double ConvergenceThreshold = 0.0001;

        // Инициализация генератора случайных чисел
        internal Random Randomizer = new Random(Guid.NewGuid().GetHashCode());

        // Конструктор
        internal RhinoNestNestingValues(CancellationToken token)
        {
            CancelToken = token;
        }

        /// <summary>
        /// Resets the per-layout state only; Generation, Iteration, StepCounter and BestFitness
        /// keep their values.
        /// </summary>
        internal void InitializePacking(int quantity)
        {
            // Инициализация коллекции значений раскладки
            Packing = new RhinoNestPackingValues(quantity);

            // Each point is built from -1 and a reference to the BestPoint field as it stands,
            // since BestPoint itself is not replaced here.
            PreviousPoint = new Point(-1d, ref BestPoint);
            CandidatePoint = new Point(-1d, ref BestPoint);
            ReferencePoint = new Point(-1d, ref BestPoint);

            PlacedNestCount = 0;
            BestCount = 0;
            CurrentStrip = null;
            BestIndex = 0;
            MValues = null;
            ItemCount = 0;
        }
    }

    /// <summary>
    /// Per-layout packing state reached through RhinoNestNestingValues.Packing; Results is the
    /// buffer that FillPlacement fills and BuildResultList reads.
    /// </summary>
    public class RhinoNestPackingValues
    {
        /// <summary>
        /// Sets the length of the SlotBuckets array.
        /// </summary>
        public const int Maxznach = 6;

        // Переменные текущей раскладки
        internal int ActiveCount;
        internal List<Strip> Strips;
        internal double Score;
        internal List<Evaluate> Evaluations;

        internal int FirstIndex;
        internal int LastIndex;
        internal int Stage;
        internal List<int> FreeIndices;
        internal List<int> UsedIndices;

        internal bool IsComplete;

        internal int RetryCount;
        internal int PlacedNestCount;
        internal int PartCount;
        internal int BestCount;
        internal int RunNumber;

        internal Geometry.RankedResults Results;
        internal bool AllowFlip;
        internal int SelectedIndex;
        /// <summary>
        /// X and Y shift that FillPlacement adds to every placed position and ComputeGridIndex
        /// subtracts before dividing by the cell size.
        /// </summary>
        internal double[] Offset = new double[2];
        internal MObject CurrentObject = new MObject();

        internal List<RhinoNestPackingValues.Candidate>[] SlotBuckets = new List<RhinoNestPackingValues.Candidate>[Maxznach];

        internal RhinoNestPackingValues(int STRIP_MAX)
        {
            // The array is rebuilt here and each of its Maxznach slots left null, so code adding
            // candidates has to create a slot's list first.
            SlotBuckets = new List<RhinoNestPackingValues.Candidate>[Maxznach];
            for (int q = 0; q < Maxznach; q++)
            {
                SlotBuckets[q] = null;
            }
            // Built from STRIP_MAX, the quantity passed to InitializePacking; FillPlacement checks
            // Generation against Results.Count before each write.
            Results = new Geometry.RankedResults(STRIP_MAX);
        }

        /// <summary>
        /// Pairs a coordinate key with a nest index; both default to zero when omitted.
        /// </summary>
        internal class Candidate
        {
            public Candidate(double Coordinate = 0, int Кol = 0)
            {
                Key = Coordinate;
                NestIndex = Кol;
            }
            internal int NestIndex;
            internal double Key;
        }
    }
}
