/*
 * Carries the settings for one nesting run: a global criterion, item and sheet spacing, polyline
 * tolerances, search limits and several switches. The parameterless constructor sets the baseline
 * values. The copy constructor duplicates every settable property. Three static presets each build
 * a fresh instance from that baseline and then overwrite selected values. DistancePrecision is the
 * one value that is not stored per instance.
 */
namespace RhinoNestKernel.Nesting
{
    public class RhinoNestNestingParameters
    {
        /// <summary>
        /// Backing fields for the public properties; the setters store values without range checks,
        /// so negative distances or a zero timeout pass through unchanged.
        /// </summary>
        private bool automaticNesting;
        private GlobalNestingCriterion criterion;
        private bool deleteOriginal;
        private double distanceItemToItem;
        private double distanceItemToSheet;
        private double distanceSheetToSheetX;
        private double distanceSheetToSheetY;
        private bool fillHoles;
        private int limitVariants;
        private bool optimizePolylines;
        private double polylineAngleTolerance;
        private double polylineDistanceTolerance;
        private double polylineTolerance;
        private bool rectangularShape;
        private bool saveSheetLeftovers;
        private int sheetPerRow;
        private int timeOut;
        /// <summary>
        /// Baseline for every preset: MinX criterion, all spacing zero, SheetPerRow 0, polyline
        /// tolerance 0.001 with angle and distance tolerances 0.01, TimeOut 90, LimitVariants 20
        /// and every flag false.
        /// </summary>
        public RhinoNestNestingParameters(
           )
        {
            Criterion = GlobalNestingCriterion.MinX;
            DistanceItemToItem = 0.0;
            DistanceItemToSheet = 0.0;
            // Sheet gaps are held as separate X and Y values, so horizontal and vertical spacing
            // between sheets can differ.
            DistanceSheetToSheetX = 0.0;
            DistanceSheetToSheetY = 0.0;
            SheetPerRow = 0;
            PolylineTolerance = 0.001;
            PolylineAngleTolerance = 0.01;
            PolylineDistanceTolerance = 0.01;
            TimeOut = 90;
            LimitVariants = 20;
            OptimizePolylines = false;
            FillHoles = false;
            SaveSheetLeftovers = false;
            AutomaticNesting = false;
            RectangularShape = false;
            DeleteOriginal = false;
        }
        /// <summary>
        /// Copies each of the seventeen settable properties one by one, so the new object can be
        /// changed without touching copyParameters; a null argument throws NullReferenceException
        /// on the first read. DistancePrecision needs no copy because it is a constant getter.
        /// </summary>
        public RhinoNestNestingParameters(
           RhinoNestNestingParameters copyParameters)
        {
            Criterion = copyParameters.Criterion;
            DistanceItemToItem =
            copyParameters.DistanceItemToItem;
            DistanceItemToSheet =
            copyParameters.DistanceItemToSheet;
            DistanceSheetToSheetX =
            copyParameters.DistanceSheetToSheetX;
            DistanceSheetToSheetY =
            copyParameters.DistanceSheetToSheetY;
            SheetPerRow =
            copyParameters.SheetPerRow;
            TimeOut =
            copyParameters.TimeOut;
            LimitVariants =
            copyParameters.LimitVariants;
            PolylineTolerance =
            copyParameters.PolylineTolerance;
            PolylineAngleTolerance =
            copyParameters.PolylineAngleTolerance;
            PolylineDistanceTolerance =
            copyParameters.PolylineDistanceTolerance;
            OptimizePolylines =
            copyParameters.OptimizePolylines;
            AutomaticNesting =
            copyParameters.AutomaticNesting;
            RectangularShape =
            copyParameters.RectangularShape;
            DeleteOriginal =
            copyParameters.DeleteOriginal;
            SaveSheetLeftovers =
            copyParameters.SaveSheetLeftovers;
            FillHoles =
            copyParameters.FillHoles;
        }
        /// <summary>
        /// Builds a new instance on every read, so callers may modify the result freely; every
        /// assignment repeats the constructor's value, so the result equals a plain new
        /// RhinoNestNestingParameters().
        /// </summary>
        public static RhinoNestNestingParameters Default
        {
            get
            {
                // Starting from the constructor means any property not reassigned below still
                // holds its baseline value.
                RhinoNestNestingParameters parameters = new RhinoNestNestingParameters();
                parameters.Criterion = GlobalNestingCriterion.MinX;
                parameters.DistanceItemToItem = 0.0;
                parameters.DistanceItemToSheet = 0.0;
                parameters.DistanceSheetToSheetX = 0.0;
                parameters.DistanceSheetToSheetY = 0.0;
                parameters.SheetPerRow = 0;
                parameters.PolylineTolerance = 0.001;
                parameters.PolylineAngleTolerance = 0.01;
                parameters.PolylineDistanceTolerance = 0.01;
                parameters.TimeOut = 90;
                parameters.LimitVariants = 20;
                parameters.OptimizePolylines = false;
                parameters.SaveSheetLeftovers = false;
                parameters.AutomaticNesting = false;
                parameters.RectangularShape = false;
                parameters.DeleteOriginal = false;
                parameters.FillHoles = false;
                return parameters;
            }
        }
        /// <summary>
        /// Same as Default except for a much shorter search: TimeOut 5 instead of 90 and
        /// LimitVariants 2 instead of 20.
        /// </summary>
        public static RhinoNestNestingParameters GHDefault
        {
            get
            {
                RhinoNestNestingParameters parameters = new RhinoNestNestingParameters();
                parameters.Criterion = GlobalNestingCriterion.MinX;
                parameters.DistanceItemToItem = 0.0;
                parameters.DistanceItemToSheet = 0.0;
                parameters.DistanceSheetToSheetX = 0.0;
                parameters.DistanceSheetToSheetY = 0.0;
                parameters.SheetPerRow = 0;
                parameters.PolylineTolerance = 0.001;
                parameters.PolylineAngleTolerance = 0.01;
                parameters.PolylineDistanceTolerance = 0.01;
                // Each read returns its own object, so lowering these values here does not affect
                // instances made by the other presets.
                parameters.TimeOut = 5;
                parameters.LimitVariants = 2;
                parameters.OptimizePolylines = false;
                parameters.SaveSheetLeftovers = false;
                parameters.AutomaticNesting = false;
                parameters.RectangularShape = false;
                parameters.DeleteOriginal = false;
                parameters.FillHoles = false;
                return parameters;
            }
        }
        /// <summary>
        /// Differs from Default only in PolylineTolerance. The sheet-to-sheet distances,
        /// SheetPerRow and FillHoles are not assigned here and keep the constructor's zero and
        /// false values.
        /// </summary>
        public static RhinoNestNestingParameters RGDefault
        {
            get
            {
                RhinoNestNestingParameters parameters = new RhinoNestNestingParameters();
                parameters.Criterion = GlobalNestingCriterion.MinX;
                parameters.DistanceItemToItem = 0.0;
                parameters.DistanceItemToSheet = 0.0;
                // 0.1 is a hundred times coarser than the 0.001 used by the constructor and the
                // other two presets.
                parameters.PolylineTolerance = 0.1;
                parameters.PolylineAngleTolerance = 0.01;
                parameters.PolylineDistanceTolerance = 0.01;
                parameters.TimeOut = 90;
                parameters.LimitVariants = 20;
                parameters.OptimizePolylines = false;
                parameters.SaveSheetLeftovers = false;
                parameters.AutomaticNesting = false;
                parameters.RectangularShape = false;
                parameters.DeleteOriginal = false;
                return parameters;
            }
        }
        public bool AutomaticNesting
        {
            get
            {
                return automaticNesting;
            }
            set
            {
                automaticNesting = value;
            }
        }
        /// <summary>
        /// The constructor and all three presets select GlobalNestingCriterion.MinX; only callers
        /// change it.
        /// </summary>
        public GlobalNestingCriterion Criterion
        {
            get { return criterion; }
            set { criterion = value; }
        }
        public bool DeleteOriginal
        {
            get
            {
                return deleteOriginal;
            }
            set
            {
                deleteOriginal = value;
            }
        }
        public double DistanceItemToItem
        {
            get
            {
                return distanceItemToItem;
            }
            set
            {
                distanceItemToItem = value;
            }
        }
        public double DistanceItemToSheet
        {
            get
            {
                return
                distanceItemToSheet;
            }
            set
            {
                distanceItemToSheet =
                value;
            }
        }
        /// <summary>
        /// Fixed at 0.005 with no setter or backing field, so it cannot be set per instance and is
        /// the same in every preset and copy.
        /// </summary>
        public double DistancePrecision
        {
            get { return 0.005; }
        }
        public double DistanceSheetToSheetX
        {
            get
            {
                return distanceSheetToSheetX;
            }
            set
            {
                distanceSheetToSheetX = value;
            }
        }
        public double DistanceSheetToSheetY
        {
            get
            {
                return distanceSheetToSheetY;
            }
            set
            {
                distanceSheetToSheetY = value;
            }
        }
        public bool FillHoles
        {
            get
            {
                return fillHoles;
            }
            set
            {
                fillHoles = value;
            }
        }
        public int LimitVariants
        {
            get
            {
                return limitVariants;
            }
            set
            {
                limitVariants =
                value;
            }
        }
        /// <summary>
        /// False in the constructor and in all three presets, so it is only turned on by a caller.
        /// </summary>
        public bool OptimizePolylines
        {
            get
            {
                return optimizePolylines;
            }
            set
            {
                optimizePolylines = value;
            }
        }
        public double PolylineAngleTolerance
        {
            get
            {
                return polylineAngleTolerance;
            }
            set
            {
                polylineAngleTolerance = value;
            }
        }
        public double PolylineDistanceTolerance
        {
            get
            {
                return polylineDistanceTolerance;
            }
            set
            {
                polylineDistanceTolerance = value;
            }
        }
        public double PolylineTolerance
        {
            get
            {
                return polylineTolerance;
            }
            set
            {
                polylineTolerance = value;
            }
        }
        public bool RectangularShape
        {
            get
            {
                return rectangularShape;
            }
            set
            {
                rectangularShape = value;
            }
        }
        public bool SaveSheetLeftovers
        {
            get
            {
                return saveSheetLeftovers;
            }
            set
            {
                saveSheetLeftovers = value;
            }
        }
        public int SheetPerRow
        {
            get
            {
                return sheetPerRow;
            }
            set
            {
                sheetPerRow = value;
            }
        }
        /// <summary>
        /// Only GHDefault changes this from the baseline 90, lowering it to 5.
        /// </summary>
        public int TimeOut
        {
            get
            {
                return timeOut;
            }
            set
            {
                timeOut = value;
            }
        }
    }
}
