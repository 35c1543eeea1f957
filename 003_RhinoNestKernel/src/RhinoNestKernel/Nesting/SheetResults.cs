/*
 * Holds per-sheet nesting results and turns them into transforms and a usage report. SheetResults
 * places its sheet in a grid by its id through ComputeOffsets, then combines that offset with each
 * nested item's rotation and position, optionally scaled by 1/scale. ComputeOffsets must run
 * first, or the offsets stay zero. SheetResult is a plain record of a sheet, its item results, its
 * transform and its report, and SheetResultReport.GetReport fills that report from the item areas.
 */
namespace RhinoNestKernel.Nesting {
    using System.Collections.Generic;
    using Kernel.Nesting;
    using Kernel.Sheet;
    using Rhino.Geometry;

    /// <summary>
    /// Holds the nest results of one sheet
    /// </summary>
    public class SheetResults {
        private readonly int _id;
        private ResultKernel[] _objectsResults;
        private readonly RhinoNestSheet _sheet;
        private double _translationX;
        private double _translationY;

        public SheetResults(int id, RhinoNestSheet sheet) {
            _id = id;
            _sheet = sheet;
        }

        public ResultKernel[] ObjectsResults { get { return _objectsResults; } }
        public RhinoNestSheet Sheet { get { return _sheet; } }

        /// <summary>
        /// Gets Object Transforms
        /// </summary>
        public Dictionary<int, List<Transform>> GetObjectsTransforms(double scale) {
            // Without a prior SetObjectResults call there is nothing to place, so an empty map is
            // returned.
            if(_objectsResults == null)
                return new Dictionary<int, List<Transform>>();

            var scale1 = Transform.Identity;
            // A scale at or near zero leaves the result unscaled instead of dividing by it.
            if(scale > 0.000000000001)
                scale1 = Transform.Scale(Point3d.Origin, 1.0 / scale);

            var transforms = new Dictionary<int, List<Transform>>(_objectsResults.Length);
            for(var i = 0; i < _objectsResults.Length; i++) {
                var temp = _objectsResults[i];
                // Read right to left: rotate the item about the Z axis at the origin, move it to
                // its nested X,Y plus the sheet offset, then scale about the origin.
                var t = scale1 * Transform.Translation(new Vector3d(temp.X + _translationX, temp.Y + _translationY, 0)) *
                        Transform.Rotation(temp.Angle, Vector3d.ZAxis, Point3d.Origin);
                // Results are grouped by item id, and several copies of one item keep their array
                // order within that item's list.
                if(!transforms.ContainsKey(temp.ItemIdent))
                    transforms.Add(temp.ItemIdent, new List<Transform>());
                transforms[temp.ItemIdent].Add(t);
            }
            return transforms;
        }

        /// <summary>
        /// Gets Sheet Transforms
        /// </summary>
        public Transform GetSheetTransform(double scale) {
            return scale < 0.000000000001 ? Transform.Translation(_translationX, _translationY, 0) :
                Transform.Scale(Point3d.Origin, 1.0 / scale) * Transform.Translation(_translationX, _translationY, 0);
        }

        /// <summary>
        /// Copies the first length kernels through the ResultKernel copy constructor; length must
        /// not exceed kernels.Length.
        /// </summary>
        internal void SetObjectResults(int length, ResultKernel[] kernels) {
            _objectsResults = new ResultKernel[length];

            for(var i = 0; i < length; i++) {
                _objectsResults[i] = new ResultKernel(kernels[i]);
            }
        }

        internal void ComputeOffsets(double constantDistanceX, double constantDistanceY, int splitColumn) {
            var col = _id;
            var row = 0;

            // For example, splitColumn 3 and id 7 give row 2 and column 1; a splitColumn of 0 or
            // less keeps every sheet in row 0.
            if(splitColumn > 0) {
                row = col / splitColumn;
                col %= splitColumn;
            }

            _translationX = col * (_sheet.LenX() + constantDistanceX);
            // Rows grow downward, which is why the Y offset is negative.
            _translationY = -row * (_sheet.LenY() + constantDistanceY);
        }
    }

    public class SheetResult {
        public List<ResultKernel> ObjectResults;
        public SheetResultReport ReportData;

        public Kernel.Sheet.RhinoNestSheet Sheet;

        public Transform SheetTransform;
    }

    /// <summary>
    /// Sheet Report
    /// </summary>
    public class SheetResultReport {
        public int ObjectCount;
        public double Optimization;
        /// <summary>
        /// Area of all nested added objects on current sheet
        /// </summary>
        public double TotalAreaObjects;
        /// <summary>
        /// Available sheet area
        /// </summary>
        public double PanelArea;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SheetResultReport() { }

        public SheetUserInfo SheetInfo;

        public static SheetResultReport GetReport(ObjectManager objects, List<ResultKernel> results, Kernel.Sheet.RhinoNestSheet sheet) {
            var rep = new SheetResultReport {
                SheetInfo = new SheetUserInfo(sheet),
                PanelArea = sheet.AreaFromCurve(),
                ObjectCount = results.Count,
                TotalAreaObjects = 0,
                Optimization = 0
            };

            // Each placement adds its item's area, so a repeated item is counted once per copy.
            results.ForEach(delegate(ResultKernel result) { rep.TotalAreaObjects += objects.Objects[result.ItemIdent].Area; });

            // Optimization is the percentage of panel area covered, so 300 of 1200 gives 25; a
            // non-positive panel area leaves it at 0.
            if(rep.PanelArea > 0)
                rep.Optimization = rep.TotalAreaObjects / rep.PanelArea * 100;

            return rep;
        }
    }
}
