/*
 * Keeps one SheetResult per nested sheet, lays those sheets out side by side in the plane, and
 * writes them to a Rhino document. AddSheet computes each sheet's placement transform when the
 * sheet is added, using the sheet's index. ComputeSheetTransform carries layout state (the last
 * top-right corner and the lowest bottom edge) from one call to the next, so sheets must be
 * handled in list order starting at index 0. ArrangeSheets sets new gaps and a new row length and
 * replays that layout for every stored sheet. ExportToDocument adds the outlines and transformed
 * copies of the nested objects.
 */
using System.Collections.Generic;
using RhinoNestKernel;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Kernel.Sheet;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Geometry {
    /// <summary>
    /// SheetResult Container
    /// </summary>
    internal class SheetLayout : List<RhinoNestKernel.Nesting.SheetResult> {
        /// <summary>
        /// Lowest bottom Y reached by any sheet placed so far in the current layout; a new row
        /// starts below it.
        /// </summary>
        private double _maxJumpY;
        /// <summary>
        /// Top-right corner of the most recently placed sheet; the next sheet in the same row is
        /// attached to its right.
        /// </summary>
        private Point3d _currentPoint;
        /// <summary>
        /// Sheets per row; zero or less keeps every sheet in one row.
        /// </summary>
        private int _multiplePlacement;
        private double _yScaleJump;
        private double _xScaleJump;
        /// <summary>
        /// Holds separated nest results
        /// </summary>
        internal SheetLayout(int multiplePlacement = 0, double xScaleJump = 0.0, double yScaleJump = 0.0) {
            _multiplePlacement = multiplePlacement;
            _xScaleJump = xScaleJump;
            _yScaleJump = yScaleJump;
            // Stays unset until ComputeSheetTransform is called with count 0.
            _currentPoint = Point3d.Unset;
        }

        /// <summary>
        /// Places the sheet outlines and the nested objects on the document
        /// </summary>
        internal bool ExportToDocument(RhinoDoc doc, ObjectManager objects) {
            ForEach(
                delegate(RhinoNestKernel.Nesting.SheetResult result) {
                    // The outline is duplicated so that the sheet's own curve is left
                    // untransformed.
                    var sheetOutline = result.Sheet.OriginalCurve.DuplicateCurve();
                    sheetOutline.Transform(result.SheetTransform);

                    //Place Sheet
                    var attributes = new ObjectAttributes {
                        ObjectColor = result.Sheet.Color,
                        ColorSource = ObjectColorSource.ColorFromObject
                    };
                    var id = doc.Objects.AddCurve(sheetOutline, attributes);

                    if(result.Sheet.FixedSheetObj != null) {
                        foreach(var o in result.Sheet.FixedSheetObj) {
                            var tempCurve = o.DuplicateCurve();
                            tempCurve.Transform(result.SheetTransform);

                            var idTemp = doc.Objects.AddCurve(tempCurve, attributes);
                        }
                    }

                    // The sheet transform is the left factor, so each object's own placement is
                    // applied first and the sheet transform second.
                    result.ObjectResults.ForEach(
                        delegate(ResultKernel resultObj) {
                            // Multiply Transformation
                            var t = result.SheetTransform * resultObj.ToTransform();

                            var rhinoNestObject = objects.Objects[resultObj.ItemIdent];
                            objects.GetRhinoObjects(rhinoNestObject).ForEach(
                                delegate(RhinoObject rhinoObject) {
                                    // With deleteOriginal set to false, Rhino adds a transformed
                                    // copy and keeps the source object, so one source can be
                                    // placed many times.
                                    var newId = doc.Objects.Transform(rhinoObject, t, false);
                                });
                        });
                });
            return true;
        }

        /// <summary>
        /// Adds a sheet with its nested objects
        /// </summary>
        internal void AddSheet(List<ResultKernel> objectResults, RhinoNestSheet nestSheet, ObjectManager objects) {
            // Count is read before Add, so it is the index the new sheet will take; index 0 resets
            // the layout state.
            Add(new RhinoNestKernel.Nesting.SheetResult {
                ObjectResults = objectResults,
                Sheet = nestSheet,
                SheetTransform = ComputeSheetTransform(Count, nestSheet),
                ReportData = RhinoNestKernel.Nesting.SheetResultReport.GetReport(objects, objectResults, nestSheet)
            });
        }

        /// <summary>
        /// Get Transformation for specific tile
        /// </summary>
        internal Transform ComputeSheetTransform(int count, RhinoNestSheet nestSheet) {
            Vector3d translation;
            // The first sheet is moved so its box minimum lands at the origin, and its moved
            // top-right corner seeds the row.
            if(count == 0) {
                _maxJumpY = 0.0;
                translation = -new Vector3d(nestSheet.SheetBox.Min);
                _currentPoint = nestSheet.SheetBox.Max + translation;
                return Transform.Translation(translation);
            }
            if(_multiplePlacement > 0) {
                // This starts a new row: the sheet's Min.X, Max.Y corner is put at x 0, one Y gap
                // below the lowest bottom edge so far.
                if(count % _multiplePlacement == 0) {
                    translation = new Point3d(0, _maxJumpY - _yScaleJump, 0) - new Point3d(nestSheet.Min.X, nestSheet.Max.Y, 0);
                    _currentPoint = nestSheet.SheetBox.Max + translation;
                }
                else {
                    // In the same row, the sheet's top-left corner is put on the previous
                    // top-right corner and then shifted right by the X gap, so sheets in a row are
                    // top-aligned. For example, a first box (0,0)-(100,50), a second box
                    // (0,0)-(80,60) and an X gap of 10 give translation (110,-10) and a new corner
                    // (190,50).
                    translation = _currentPoint - new Point3d(nestSheet.SheetBox.Min.X, nestSheet.SheetBox.Max.Y, 0);
                    translation += new Vector3d(_xScaleJump, 0, 0);
                    _currentPoint = nestSheet.SheetBox.Max + translation;
                }
            }
            else {
                translation = (_currentPoint - new Point3d(nestSheet.SheetBox.Min.X, nestSheet.SheetBox.Max.Y, 0));
                translation += new Vector3d(_xScaleJump, 0, 0);
                _currentPoint = nestSheet.SheetBox.Max + translation;
            }

            // Despite its name, this is the moved sheet's bottom edge; in the example above it is
            // -10, which becomes the new lowest bottom.
            var currentMaxY = nestSheet.SheetBox.Min.Y + translation.Y;
            if(currentMaxY < _maxJumpY) {
                _maxJumpY = currentMaxY;
            }

            return Transform.Translation(translation);
        }

        /// <summary>
        /// Applys a constant shift in X and Y Direction to other than the first sheets placed.
        /// </summary>
        internal void ArrangeSheets(double constantXShift, double constantYShift, int maxSheetsInYDirection) {
            // Apply Constant Shifts
            _xScaleJump = constantXShift;
            _yScaleJump = constantYShift;
            _multiplePlacement = maxSheetsInYDirection;

            // Transform Sheet
            var i = 0;
            // i++ hands 0 to the first sheet, so the count-0 branch resets _maxJumpY and
            // _currentPoint before the other sheets are recomputed in order.
            ForEach(result => result.SheetTransform = ComputeSheetTransform(i++, result.Sheet));
        }
    }
}
