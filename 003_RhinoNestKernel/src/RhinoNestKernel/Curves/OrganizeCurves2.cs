/*
 * Groups 2D curves into nestable parts: closed curves that enclose others become outer boundaries,
 * and curves lying inside them become their contained geometry. Sort runs a fixed sequence. Curves
 * are split into closed and open index stacks, and closed curves are nested by region containment.
 * Open curves are then placed by sampled point tests, and the outer parts are handed to the shared
 * ObjectManager. New parts get consecutive internal ids after the starting _lastId, and when Guid
 * mapping is on, each input Guid is mapped to the id of the part that took it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using Rhino;
using Rhino.Geometry;
using RhinoKernel.NestingInput;
using RhinoNestKernel.Kernel.Items;

namespace RhinoNestKernel.Curves {
    public enum CheckCurvesResult {
        OK = 0,
        InvalidCurves = 1,
        NoClosedCures = 2
    }

    public class OrganizeCurves2 {
        /// <summary>
        /// An open curve is split into this many segments, giving 21 sample points with its ends
        /// included; each sample point must lie inside or on a part boundary.
        /// </summary>
        protected const int CONTAINED_TEST_STEPS = 20;

        /// <summary>
        /// Holds indices into _inputCurves, pushed in ascending order, so curves are processed last
        /// input first.
        /// </summary>
        protected Stack<int> _closedCurves;
        protected Guid[] _input2DIds;
        protected AnnotationBase[] _inputAnnotations;
        protected Curve[] _inputCurves;

        protected Guid[] _inputIds;
        protected int _lastId;
        protected Stack<int> _openCurves;

        protected RhinoNestObject[] _result;

        private ObjectManager _objectManager;
        /// <summary>
        /// Maps an input index to the new internal id given to that curve.
        /// </summary>
        private Dictionary<int, int> _tmpDict;
        /// <summary>
        /// Set only by the List&lt;Curve&gt; constructor; while it is true, no entries are added to
        /// the manager's Guid map.
        /// </summary>
        private bool _tryToIgnoreGuidMap;
        /// <summary>
        /// Holds indices of open curves that fit inside no part; NonNestedCurvesGuid exposes them
        /// as Guids.
        /// </summary>
        protected List<int> _unusedContainers;
        /// <summary>
        /// Holds the outer parts found so far, including objects the manager already held.
        /// </summary>
        private List<RhinoNestObject> _validCurves = new List<RhinoNestObject>();

        /// <summary>
        ///     Create a new sorting curves with internal id and ignoring guid mapping
        /// </summary>
        public OrganizeCurves2(List<Curve> curves, ObjectManager manager) {
            // _lastId starts at zero here, so three curves get ids 1, 2 and 3 whatever ids the
            // manager already uses.
            _objectManager = manager;

            _tmpDict = new Dictionary<int, int>();

            _inputIds = new Guid[curves.Count];
            _inputCurves = new Curve[curves.Count];
            _validCurves = new List<RhinoNestObject>();

            for (var c = 0; c < curves.Count; c++) {
                _inputCurves[c] = curves[c];
                _tmpDict.Add(c, ++_lastId);
            }

            _tryToIgnoreGuidMap = true;
        }

        /// <summary>
        ///     Create a new sorting curves with internal id and not ignoring guid mapping
        /// </summary>
        public OrganizeCurves2(List<Tuple<Curve, Guid>> curves, ObjectManager manager = null) {
            if (curves == null || curves.Count == 0) {
                throw new ArgumentException();
            }

            if (manager != null) {
                _objectManager = manager;

                // New ids continue after the manager's: with last used id 7, three new curves get
                // 8, 9 and 10.
                _lastId = manager.GetLastUsedId;
            }
            else {
                _objectManager = new ObjectManager();
            }

            _tmpDict = new Dictionary<int, int>();

            _inputIds = new Guid[curves.Count];
            _inputCurves = new Curve[curves.Count];
            _validCurves = new List<RhinoNestObject>();

            for (var c = 0; c < curves.Count; c++) {
                // A Guid already linked to a stored object reuses that object and gets no new id.
                if (!CheckCurveItemInManager(curves[c])) {
                    _inputIds[c] = curves[c].Item2;
                    _inputCurves[c] = curves[c].Item1;

                    _tmpDict.Add(c, ++_lastId);
                }
            }
        }

        /// <summary>
        ///     Create a new sorting curves with internal id and not ignoring guid mapping
        /// </summary>
        public OrganizeCurves2(List<Tuple<Curve, Guid>> curves, List<Tuple<AnnotationBase, Guid>> obj2d,
            ObjectManager manager = null)
            : this(curves, manager) {
            // The chained constructor has already filled the curve data; annotations are only
            // stored beside it.
            _input2DIds = new Guid[obj2d.Count];
            _inputAnnotations = new AnnotationBase[obj2d.Count];

            for (var i = 0; i < obj2d.Count; i++) {
                _input2DIds[i] = obj2d[i].Item2;
                _inputAnnotations[i] = obj2d[i].Item1;
            }
        }

        /// <summary>
        /// Valid only after Sort has reached its open-curve pass, because that pass creates the
        /// list.
        /// </summary>
        public List<Guid> NonNestedCurvesGuid => _unusedContainers.Select(c => _inputIds[c]).ToList();

        public RhinoNestObject[] Result => _result;

        public CheckCurvesResult Sort() {
            ClassifyInputCurves();

            // Returns before _unusedContainers and Result are built when no curve could be closed.
            if (_closedCurves.Count == 0) {
                return CheckCurvesResult.NoClosedCures;
            }

            // Closed curves are grouped first because open curves are tested only against the
            // parts this step leaves.
            SortClosedCurves();
            SortOpenCurves();
            AssignCurvesToResult();

            // Result is already filled at this point, so callers still get the parts when
            // InvalidCurves is returned.
            if (_unusedContainers.Count > 0) {
                return CheckCurvesResult.InvalidCurves;
            }

            return CheckCurvesResult.OK;
        }

        protected bool CheckCurveItemInManager(Tuple<Curve, Guid> item) {
            // Returns true only when the Guid is mapped and the mapped id has a stored object;
            // that object then joins _validCurves.
            if (!_objectManager.GuidInternalRootIdMap.Keys.Contains(item.Item2)) {
                return false;
            }

            var index = _objectManager.GuidInternalRootIdMap[item.Item2];

            if (!_objectManager.Objects.ContainsKey(index)) {
                return false;
            }

            _validCurves.Add(_objectManager.Objects[index]);
            return true;
        }

        protected virtual void ClassifyInputCurves() {
            var len = _inputCurves.Length;
            _closedCurves = new Stack<int>(len);
            _openCurves = new Stack<int>(len);
            for (var i = 0; i < len; i++) {
                // TryCloseCurve takes the array slot by ref, so a closed replacement curve is
                // stored back for the later steps.
                if (CurveClosure.TryCloseCurve(ref _inputCurves[i], RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)) {
                    _closedCurves.Push(i);
                }
                else {
                    _openCurves.Push(i);
                }
            }
        }

        private static bool DivBy20CurveTestContainment(Point3d[] points, Curve outer) {
            // A null point array gives false, and a point on the boundary counts as inside;
            // containment is judged in the world XY plane.
            return points?.All(p => outer.Contains(p, Plane.WorldXY) != PointContainment.Outside) == true;
        }

        private void AssignCurvesToResult() {
            // Passes the highest id issued, so numbering in the manager continues after it.
            _objectManager.UpdateUsedIds(_lastId);
            // Parts the manager does not hold yet are copied into it; objects it already holds are
            // kept as they are.
            foreach (var i in _validCurves) {
                if (!_objectManager.Objects.ContainsKey(i.Id)) {
                    _objectManager.Objects.Add(i.Id, i);
                }
            }

            _result = _validCurves.ToArray();
        }

        private void SortClosedCurves() {
            if (_closedCurves == null || _closedCurves.Count == 0)
                return;

            // first one is always valid
            var id = _closedCurves.Pop();
            // The first popped curve, which is the last input one, starts as an outer part with
            // its own id.
            var obj = new RhinoNestObject(_tmpDict[id], _inputCurves[id]);

            if (!_tryToIgnoreGuidMap) {
                _objectManager.GuidInternalRootIdMap.Add(_inputIds[id], _tmpDict[id]);
            }

            _validCurves.Add(obj);

            // other curves must be contained in other curves
            while (_closedCurves.Count > 0) {
                id = _closedCurves.Pop();

                var containerOk = false;
                var containedInOtherContainer = new List<int>();
                var curveToTest = _inputCurves[id];

                for (var c = 0; c < _validCurves.Count; c++) {
                    if (_tmpDict[id] == _validCurves[c].Id) {
                        continue;
                    }

                    var curveBase = _validCurves[c].ExternalCurve;

                    // The tested curve is A, so AInsideB means it lies in this part; the test uses
                    // a quarter of the model tolerance.
                    var relation = Curve.PlanarClosedCurveRelationship(curveToTest, curveBase,
                        Plane.WorldXY, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance / 4);
                    if (relation == RegionContainment.AInsideB) {
                        // The first part found to enclose the curve takes it, and the search stops
                        // there.
                        _validCurves[c].ContainedGeometry.Add(_inputCurves[id]);
                        if (!_tryToIgnoreGuidMap) {
                            _objectManager.GuidInternalRootIdMap.Add(_inputIds[id], _validCurves[c].Id);
                        }

                        containerOk = true;
                    }
                    else if (relation == RegionContainment.BInsideA) {
                        // This part lies inside the tested curve; the index is used only if no
                        // part encloses the tested curve.
                        containedInOtherContainer.Add(c);
                    }
                    else {
                        // overlaping or disjoint
                    }

                    if (containerOk) {
                        break;
                    }
                }

                if (!containerOk) {
                    var newContainer = new RhinoNestObject(_tmpDict[id], _inputCurves[id]);
                    if (!_tryToIgnoreGuidMap) {
                        _objectManager.GuidInternalRootIdMap.Add(_inputIds[id], _tmpDict[id]);
                    }

                    if (containedInOtherContainer.Count > 0) {
                        // Indices are collected ascending; reversing makes RemoveAt take the
                        // highest first so lower indices still point to the same part, e.g. [0, 2]
                        // removes 2 then 0.
                        containedInOtherContainer.Reverse();
                        foreach (var c in containedInOtherContainer) {
                            // we move it to the new container
                            newContainer.ContainedGeometry.Add(_validCurves[c].ExternalCurve);
                            newContainer.ContainedGeometry.AddRange(_validCurves[c].ContainedCurves);

                            _validCurves.RemoveAt(c);
                        }
                    }

                    // The new part is appended, so curves popped later are also tested against it.
                    _validCurves.Add(newContainer);
                }
            }
        }

        private void SortOpenCurves() {
            _unusedContainers = new List<int>();

            // open curves must be entirely contained in other curve
            while (_openCurves.Count > 0) {
                var id = _openCurves.Pop();

                var containerOk = false;

                Point3d[] points = null;
                // If division fails, points stays null and the curve is neither placed nor listed
                // as unused.
                _inputCurves[id]?.DivideByCount(CONTAINED_TEST_STEPS, true, out points);

                if (points != null) {
                    for (var c = 0; c < _validCurves.Count; c++) {
                        // The first part whose boundary holds every sample point takes the curve;
                        // both branches stop the search there.
                        if (DivBy20CurveTestContainment(points, _validCurves[c].ExternalCurve)) {
                            _validCurves[c].ContainedGeometry.Add(_inputCurves[id]);
                            containerOk = true;
                            if (_tryToIgnoreGuidMap) {
                                break;
                            }

                            containerOk = true;
                            break;
                        }
                    }

                    if (!containerOk) {
                        _unusedContainers.Add(id);
                    }
                }
            }

            if (_input2DIds?.Length > 0) {
                for (var i = 0; i < _input2DIds.Length; i++) {
                    var el = _inputAnnotations[i].Plane.Origin;

                    foreach (var v in _validCurves) {
                        var t = v.ExternalCurve.Contains(el);
                    }
                }
            }
        }
    }
}
