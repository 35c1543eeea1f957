/*
 * Builds one label per input object: a text dot, a text entity or a set of text outline curves,
 * placed inside or on the outline taken from that object. An optional pass nests each label into
 * its outline and halves the label's size until it fits. Compute extracts curves with SetCurves
 * and picks label anchors: Z heights from SetTextPositions, 3D points from SetTextLocations, or
 * slice points from SetTextLocationsByLevel. It then composes each string and creates the geometry
 * through RhinoList. Fitting goes through KernelList, which wraps the label in a rectangle, runs a
 * single-sheet nesting via NestingRhinoOklusja and applies the returned transform to copies of the
 * label. InputCurves, TextPositions, TextLocations, OutPut and CancelPending are instance state
 * shared by these steps, and positions are read by index in step with InputCurves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Rhino.Geometry;
using Rhino.DocObjects;
using Geometry;

namespace RhinoNestKernel.List {

    /// <summary>
    /// RhinoNest List
    /// </summary>
    public class RhinoNestList {
        #region Constants
        /// <summary>
        /// Used as the tolerance that GetPointInside hands to Curve.GetDistancesBetweenCurves when
        /// measuring the gap between a slice outline and each inner curve.
        /// </summary>
        private const double S_FIT_ON_OBJECT_INTERSECT_TOLERANCE = 1e-12;
        #endregion
        #region Fields
        // OnProgressChanged
        event EventHandler<Slice3D.ProgressChangedEventArgs> onProgressChanged;
        // CancelPending
        bool cancelPending;
        // InputCurves
        List<Curve> inputCurves;
        // InputGeometry
        List<GeometryBase> inputGeometry;
        // ListType
        ListType listType;
        // OneByOneStrings
        List<string> oneByOneStrings;
        // OutPut
        List<List<GeometryBase>> output;
        // Prefix
        string prefix;
        // TextLocations
        Point3d[] textLocations;
        // TextPosition
        TextPosition textPosition;
        // TextPositions
        double[] textPositions;
        // TextSize
        double textSize;
        #endregion
        #region Events
        /// <summary>
        /// OnProgressChanged
        /// </summary>
        public event EventHandler<Slice3D.ProgressChangedEventArgs> OnProgressChanged {
            // The explicit accessors combine handlers into the private field. Compute raises that
            // field directly with a null-conditional invoke, so each subscriber gets one call per
            // curve processed.
            add { onProgressChanged = (EventHandler<Slice3D.ProgressChangedEventArgs>)Delegate.Combine(onProgressChanged, value); }
            // Delegate.Remove returns the existing list unchanged when the handler was never
            // added, so removing an unknown handler is harmless.
            remove { onProgressChanged = (EventHandler<Slice3D.ProgressChangedEventArgs>)Delegate.Remove(onProgressChanged, value); }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// RhinoNestList
        /// </summary>
        public RhinoNestList() {
        }
        #endregion
        #region Class properties
        /// <summary>
        /// CancelPending
        /// </summary>
        public bool CancelPending { get { return cancelPending; } private set { cancelPending = value; } }
        /// <summary>
        /// InputCurves
        /// </summary>
        public List<Curve> InputCurves { get { return inputCurves; } private set { inputCurves = value; } }
        /// <summary>
        /// InputGeometry
        /// </summary>
        public List<GeometryBase> InputGeometry { get { return inputGeometry; } set { inputGeometry = value; } }
        /// <summary>
        /// ListType
        /// </summary>
        public ListType ListType { get { return listType; } set { listType = value; } }
        /// <summary>
        /// OneByOneStrings
        /// </summary>
        public List<string> OneByOneStrings { get { return oneByOneStrings; } set { oneByOneStrings = value; } }
        /// <summary>
        /// OutPut
        /// </summary>
        public List<List<GeometryBase>> OutPut { get { return output; } private set { output = value; } }
        /// <summary>
        /// Prefix
        /// </summary>
        public string Prefix { get { return prefix; } set { prefix = value; } }
        /// <summary>
        /// TextLocations
        /// </summary>
        public Point3d[] TextLocations { get { return textLocations; } private set { textLocations = value; } }
        /// <summary>
        /// TextPosition
        /// </summary>
        public TextPosition TextPosition { get { return textPosition; } set { textPosition = value; } }
        /// <summary>
        /// TextPositions
        /// </summary>
        public double[] TextPositions { get { return textPositions; } private set { textPositions = value; } }
        /// <summary>
        /// TextSize
        /// </summary>
        public double TextSize { get { return textSize; } set { textSize = value; } }
        #endregion
        #region Class methods
        /// <summary>
        /// FitTextOnObjects
        /// </summary>
        /// <param name="strings"></param>
        /// <param name="textPlanes"></param>
        /// <param name="listType"></param>
        /// <param name="textSizeInput"></param>
        /// <param name="inputCurves"></param>
        /// <param name="tryNestingText"></param>
        /// <param name="outPut"></param>
        public static void FitTextOnObjects(List<string> strings, List<Plane> textPlanes, ListType listType, double textSizeInput, List<Curve> inputCurves, bool tryNestingText, ref List<List<GeometryBase>> outPut) {
            // Fitting runs only for outline-curve or text-entity labels, since RhinoList ignores
            // the size for a text dot. It runs only when requested and when there is output to
            // replace. A curve's position in inputCurves is also its index into strings,
            // textPlanes and outPut, so all four lists must line up one to one, as Compute builds
            // them.
            if ((listType == ListType.Curve || listType == ListType.Text) && tryNestingText && outPut.Count > 0) {
                int count = 0;
                // Thickness from which the margin is derived. For a size of 10 it is 13.3, which
                // gives an item-to-sheet distance of (13.3 − 10) × 0.5 = 1.65 below.
                double offset = textSizeInput * 1.33; // 33% more than text size
                foreach (var curve in inputCurves) {
                    if (outPut.Count == 0) {
                        break;
                    }
                    // Size and thickness restart from the input values for every curve, so a hard
                    // fit on one curve does not shrink the labels of later curves.
                    double textSize = textSizeInput;
                    double sheetThickness = offset;
                    // The counter advances before the null check, so a null curve still uses up
                    // its index and the next curve reads its own string and plane.
                    int index = count++;
                    if (curve == null) {
                        continue;
                    }
                    string str = strings[index];
                    Plane plane = textPlanes[index];
                    List<GeometryBase> outPutBases = null;
                    // The fit is always tried with outline curves, whatever the final label type,
                    // because KernelList only uses the bounding boxes of the geometry. If creation
                    // fails here, the existing output entry is left as Compute built it.
                    if (RhinoList(ListType.Curve, str, plane, textSize, out List<GeometryBase> text)) {
                        outPutBases = text;
                        if (outPutBases != null) {
                            // The margin is half the gap between sheet thickness and text size,
                            // rounded to four decimals and clamped at zero.
                            double itemToSheetDistance = Math.Round((sheetThickness - textSize) * 0.5, 4);
                            if (itemToSheetDistance < 0) {
                                itemToSheetDistance = 0;
                            }
                            Kernel.Nesting.ResultKernel ttt;
                            // Each failed nesting halves both size and thickness, so the margin
                            // halves too: 10 / 13.3 / 1.65 becomes 5 / 6.65 / 0.825. The loop ends
                            // on a successful nest, or when text can no longer be built at the
                            // smaller size, in which case ttt stays null.
                            while (true) {
                                if (KernelList(outPutBases, curve, default, itemToSheetDistance, out ttt)) {
                                    break;
                                }
                                textSize *= 0.5;
                                sheetThickness *= 0.5;
                                if (!RhinoList(ListType.Curve, str, plane, textSize, out text)) {
                                    break;
                                }
                                outPutBases = text;
                                itemToSheetDistance = Math.Round((sheetThickness - textSize) * 0.5, 4);
                                if (itemToSheetDistance < 0) {
                                    itemToSheetDistance = 0;
                                }
                            }
                            // ttt is non-null only after KernelList succeeded, so only labels that
                            // found a place get their entry replaced.
                            if (ttt != null) {
                                if (outPut.Count > 0) {
                                    // A text-entity label is rebuilt at the size that fitted, on
                                    // the same plane, so the nesting transform moves it the same
                                    // way it would move the trial outline curves. If the rebuild
                                    // fails, the outline curves are used instead.
                                    if (listType != ListType.Curve) {
                                        if (RhinoList(listType, str, plane, textSize, out List<GeometryBase> result)) {
                                            outPutBases = result;
                                        }
                                    }
                                    // Each piece is duplicated before it is transformed, so the
                                    // output receives its own moved copies rather than the objects
                                    // returned by RhinoList.
                                    List<GeometryBase> duplicates = new List<GeometryBase>();
                                    var t = ttt.ToTransform();
                                    foreach (var g in outPutBases) {
                                        var gg = g.Duplicate();
                                        gg.Transform(t);
                                        duplicates.Add(gg);
                                    }
                                    // The whole entry at the curve's index is replaced, swapping
                                    // the label created at its anchor for the nested one.
                                    outPut[index] = duplicates;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Cancel
        /// </summary>
        public void Cancel() {
            // Setup the cancel
            CancelPending = true;
        }
        /// <summary>
        /// Compute
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="textPositionByCurves"></param>
        /// <param name="tryNestingText"></param>
        public void Compute(Vector3d direction, bool textPositionByCurves = false, bool tryNestingText = false) {
            // Set the cancel to false
            CancelPending = false;
            // Set the curves and the points from the input geometry
            SetCurves();
            // Validation
            if (InputCurves == null || !InputCurves.Any()) {
                // OutPut is left as it was before this call when there are no curves. The
                // ListType.None case below clears it instead.
                return;
            }
            // None means no label type is wanted. OutPut is cleared so it holds no labels from an
            // earlier run.
            if (ListType == ListType.None) {
                OutPut = null;
                return;
            }
            // Get the text position
            if (!textPositionByCurves) {
                // Clearing TextLocations sends every curve down the plane branch below. There the
                // anchor comes from GetTextPlanePositionByCurves and the height from
                // TextPositions.
                TextLocations = null;
                SetTextPositions();
            } else {
                // With curve-based positioning, each label gets a 3D point from its object's
                // oriented box. When the curve and geometry counts differ, TextLocations becomes
                // null and the plane branch is used instead.
                SetTextLocations(direction);
            }
            // Prepare the text outputs
            OutPut = new List<List<GeometryBase>>();
            // Verify the curves and the positions
            if (TextLocations == null && TextPositions == null) {
                // OutPut is already an empty list at this point, so returning here reports no
                // labels rather than keeping old ones.
                return;
            }
            // Prepare the text outputs for the callback purpose
            List<string> strings = new List<string>();
            // strings and textPlanes are filled in step with OutPut, one entry per curve, so
            // FitTextOnObjects can rebuild each label by index.
            List<Plane> textPlanes = new List<Plane>();
            // Create all the texts by InputCurves
            for (int i = 0; i < InputCurves.Count; i++) {
                // Verify the cancel
                if (CancelPending) {
                    // The flag is reset so the next run starts clean. OutPut keeps the entries
                    // already built, one per curve processed before the cancel.
                    CancelPending = false;
                    return;
                }
                // Callback
                double percent = (double)(i / (double)InputCurves.Count * (double)100);
                // Raise the event
                onProgressChanged?.Invoke(this, new Slice3D.ProgressChangedEventArgs {
                    Progress = (int)percent
                });
                // Get the curve
                var crv = InputCurves[i];
                // Validate the curve
                if (crv == null) {
                    // A null curve still gets an empty output entry, a null string and
                    // Plane.Unset, so later indices stay aligned with InputCurves.
                    OutPut.Add(new List<GeometryBase>()); // Null
                    strings.Add(null);
                    textPlanes.Add(Plane.Unset);
                    continue;
                }
                // Prepare the main plane
                var crvdup = crv.DuplicateCurve();
                // On the first branch, the origin and the X and Y axes of this plane are all
                // replaced below.
                Plane plane;
                // Try to get the plane
                if (TextLocations == null) {
                    // Without a direction, the curve's own plane is used. For a non-planar curve,
                    // a plane is fitted through the points at the domain start, its quarter and
                    // its middle, for example parameters 0, 0.25 and 0.5 on a [0, 1] domain.
                    if (direction == Vector3d.Unset) {
                        if (!crvdup.TryGetPlane(out plane)) {
                            var start = crvdup.PointAt(crvdup.Domain.Min);
                            var middle = crvdup.PointAt((crvdup.Domain.Min + crvdup.Domain.Mid) / 2);
                            var end = crvdup.PointAt(crvdup.Domain.Mid);
                            plane = new Plane(start, middle, end);
                        }
                    } else {
                        // A given direction becomes the plane normal, with the origin at the curve
                        // start.
                        plane = new Plane(crvdup.PointAtStart, direction);
                    }
                    // Move the plane to the point
                    plane.Origin = GetTextPlanePositionByCurves(crvdup, TextPositions[i]);
                    // The text is laid out along world X and Y whatever the orientation of the
                    // curve.
                    plane.XAxis = Vector3d.XAxis;
                    plane.YAxis = Vector3d.YAxis;
                } else {
                    // A precomputed location gets a world-XY plane centred on that point.
                    plane = new Plane(TextLocations[i], Vector3d.XAxis, Vector3d.YAxis);
                }
                // Prepare the string
                string str = Prefix;
                // A non-empty prefix is followed by one space. With prefix "P", the third curve (i
                // = 2) gets "P 3"; a null or empty prefix gives just "3".
                if (!string.IsNullOrEmpty(Prefix)) {
                    str += " "; // Single Space
                }
                if (OneByOneStrings != null) {
                    // Custom strings are used only when there is exactly one per curve. Any other
                    // count falls back to the 1-based index.
                    if (OneByOneStrings.Count == InputCurves.Count) {
                        str += OneByOneStrings[i];
                    } else {
                        // Add the increased number
                        str += (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                } else {
                    // Add the increased number
                    str += (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                strings.Add(str); // Add
                textPlanes.Add(plane); // Add
                // Prepare the text
                RhinoList(ListType, str, plane, TextSize, out List<GeometryBase> result);
                // result may be null when creation fails, and a curve with no place for a label
                // gets an empty entry. The entry is still added so indices stay aligned.
                OutPut.Add(plane.Origin != Point3d.Unset ? result : new List<GeometryBase>());
            }
            // Set the text over the curves
            FitTextOnObjects(strings, textPlanes, ListType, TextSize, InputCurves, tryNestingText, ref output);
        }
        /// <summary>
        /// Compute
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="sliceLevels"></param>
        /// <param name="thickness"></param>
        /// <param name="tryNesting"></param>
        public void Compute(Vector3d direction, List<Slice3D.SliceLevel> sliceLevels, double thickness, bool tryNesting = false) {
            // Set the cancel to false
            CancelPending = false;
            // Set the curves and the points from the input geometry
            SetCurves();
            // Validation
            if (InputCurves == null || !InputCurves.Any() || ListType == ListType.None) {
                // Unlike the other overload, every validation failure here clears OutPut.
                OutPut = null;
                return;
            }
            // Prepare the text positions
            TextLocations = new Point3d[InputCurves.Count];
            // Anchors come from the slice levels, written in level and slice order into an array
            // sized by the curve count. The loop below reads TextLocations[i] for curve i, so the
            // slice order must match the curve order.
            SetTextLocationsByLevel(sliceLevels, direction);
            // Prepare the text outputs
            List<List<GeometryBase>> output = new List<List<GeometryBase>>();
            // Verify the curves and the positions
            if (TextLocations == null && TextPositions == null) {
                return;
            }
            // Prepare the text outputs for the callback purpose
            List<string> strings = new List<string>();
            // Strings and planes are kept for the nesting pass below, which reads them with a
            // counter that runs over the slices.
            List<Plane> textPlanes = new List<Plane>();
            // Create all the texts by InputCurves
            for (int i = 0; i < InputCurves.Count; i++) {
                // Verify the cancel
                if (CancelPending) {
                    // On cancel, the local list is dropped and OutPut keeps whatever it held
                    // before this call.
                    CancelPending = false;
                    return;
                }
                // Callback
                double percent = (double)(i / (double)InputCurves.Count * (double)100);
                // Raise the event
                onProgressChanged?.Invoke(this, new Slice3D.ProgressChangedEventArgs {
                    Progress = (int)percent
                });
                // Get the curve
                var crv = InputCurves[i];
                // Validate the curve
                if (crv == null) {
                    // A null curve gets an empty entry but adds no string or plane, so strings and
                    // textPlanes hold entries only for non-null curves.
                    output.Add(new List<GeometryBase>()); // Null
                    continue;
                }
                // Prepare the main plane
                var crvdup = crv.DuplicateCurve();
                Plane plane;
                // Try to get the plane
                if (TextLocations == null) {
                    if (direction == Vector3d.Unset) {
                        if (!crvdup.TryGetPlane(out plane)) {
                            var start = crvdup.PointAt(crvdup.Domain.Min);
                            var middle = crvdup.PointAt((crvdup.Domain.Min + crvdup.Domain.Mid) / 2);
                            var end = crvdup.PointAt(crvdup.Domain.Mid);
                            plane = new Plane(start, middle, end);
                        }
                    } else {
                        plane = new Plane(crvdup.PointAtStart, direction);
                    }
                    // Move the plane to the point
                    plane.Origin = GetTextPlanePositionByCurves(crvdup, TextPositions[i]);
                    plane.XAxis = Vector3d.XAxis;
                    plane.YAxis = Vector3d.YAxis;
                } else {
                    // Each label is anchored at its slice point on a world-XY plane.
                    plane = new Plane(TextLocations[i], Vector3d.XAxis, Vector3d.YAxis);
                }
                // Prepare the string
                string str = Prefix;
                if (!string.IsNullOrEmpty(Prefix)) {
                    str += " "; // Single Space
                }
                if (OneByOneStrings != null) {
                    if (OneByOneStrings.Count == InputCurves.Count) {
                        str += OneByOneStrings[i];
                    } else {
                        // Add the increased number
                        str += (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                } else {
                    // Add the increased number
                    str += (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                strings.Add(str); // Add
                textPlanes.Add(plane); // Add
                // Prepare the text
                RhinoList(ListType, str, plane, TextSize, out List<GeometryBase> result);
                // A failed RhinoList adds null, which keeps the entry in step with its curve.
                output.Add(result);
            }
            // Set the text over the curves
            if ((ListType == ListType.Curve || ListType == ListType.Text) && tryNesting) {
                if (output.Count > 0) {
                    int count = 0;
                    // The thickness must exceed the text size to give a positive margin. A smaller
                    // value is replaced by 1.33 times the size, so size 10 with thickness 4
                    // becomes 13.3.
                    if (thickness < TextSize) {
                        thickness = TextSize * 1.33; // 33% more
                    }
                    // Slices are walked in the same level and slice order that
                    // SetTextLocationsByLevel used to fill TextLocations. The running counter
                    // indexes strings, textPlanes and output in that order.
                    foreach (Slice3D.SliceLevel level in sliceLevels) {
                        if (output.Count == 0) {
                            break;
                        }
                        if (level.Slices != null) {
                            foreach (var slc in level.Slices) {
                                if (output.Count == 0) {
                                    break;
                                }
                                // Size and thickness restart for every slice, so halving on one
                                // slice does not carry over to the next.
                                double textSize = TextSize;
                                double sheetThickness = thickness;
                                int index = count++;
                                string str = strings[index];
                                Plane plane = textPlanes[index];
                                List<GeometryBase> outPutBases = null;
                                if (RhinoList(ListType.Curve, str, plane, textSize, out List<GeometryBase> text)) {
                                    outPutBases = text;
                                    if (outPutBases != null) {
                                        double itemToSheetDistance = Math.Round((sheetThickness - textSize) * 0.5, 4);
                                        if (itemToSheetDistance < 0) {
                                            itemToSheetDistance = 0;
                                        }
                                        Kernel.Nesting.ResultKernel ttt;
                                        while (true) {
                                            // The slice's outer curve becomes the sheet, and its
                                            // inner curves are passed to KernelList as the sheet's
                                            // fixed objects.
                                            if (KernelList(outPutBases, slc.Curve, slc.Curves, itemToSheetDistance, out ttt)) {
                                                break;
                                            }
                                            textSize *= 0.5;
                                            sheetThickness *= 0.5;
                                            if (!RhinoList(ListType.Curve, str, plane, textSize, out text)) {
                                                break;
                                            }
                                            outPutBases = text;
                                            itemToSheetDistance = Math.Round((sheetThickness - textSize) * 0.5, 4);
                                            if (itemToSheetDistance < 0) {
                                                itemToSheetDistance = 0;
                                            }
                                        }
                                        if (ttt != null) {
                                            if (output.Count > 0) {
                                                if (ListType != ListType.Curve) {
                                                    if (RhinoList(ListType, str, plane, textSize, out List<GeometryBase> result)) {
                                                        outPutBases = result;
                                                    }
                                                }
                                                List<GeometryBase> duplicates = new List<GeometryBase>();
                                                var t = ttt.ToTransform();
                                                foreach (var g in outPutBases) {
                                                    var gg = g.Duplicate();
                                                    gg.Transform(t);
                                                    duplicates.Add(gg);
                                                }
                                                // Only slices whose label nested get their entry
                                                // replaced. The others keep the label built at their
                                                // slice point.
                                                output[index] = duplicates;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Set the output
            OutPut = output;
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Runs the full nester on one sheet and blocks on the task result until the run ends. Each
        /// partial result raised during the run is collected through the event handler and
        /// returned, so an empty list means nothing was reported.
        /// </summary>
        private static List<Nesting.PartialResult> NestingRhinoOklusja(ObjectManager objectManager, Kernel.Sheet.RhinoNestSheet sheetObject, Nesting.RhinoNestNestingParameters parameters) {
            List<Nesting.PartialResult> solutions = new List<Nesting.PartialResult>();
            var nest = new Nesting.RhinoNestNestingFull();
            nest.OnNestingPartialResult += (sender, e) => solutions.Add(e);
            // Nesting run: Model we took from items manager, solutions validator, parameters
            var task = nest.NestAsync(objectManager, new List<Kernel.Sheet.RhinoNestSheet>() { sheetObject }, parameters, default(CancellationToken), null);
            // Results
            int res = task.Result;
            return solutions;
        }
        /// <summary>
        /// Builds the label geometry for one string and returns true on success. A text dot sits at
        /// the plane origin and ignores the size; a text entity and outline curves use both the
        /// plane and the size. Outline creation counts as failed when it yields no curves, and any
        /// other list type, None included, fails with outPut left null.
        /// </summary>
        private static bool RhinoList(ListType listType, string str, Plane plane, double textSize, out List<GeometryBase> outPut) {
            // Default
            outPut = null;
            switch (listType) {
                case ListType.TextDot:
                    outPut = new List<GeometryBase>() { new TextDot(str, plane.Origin) };
                    return true; // Success
                case ListType.Text:
                    if (GeometryHelpers.CreateTextEntity(str, plane, textSize, out TextEntity textEntity)) {
                        outPut = new List<GeometryBase>() { textEntity };
                        return true; // Success
                    }
                    break;
                case ListType.Curve:
                    if (GeometryHelpers.CreateTextCurves(str, plane, textSize, out List<Curve> curves, true)) {
                        if (curves != null) {
                            if (curves.Any()) {
                                outPut = curves.Cast<GeometryBase>().ToList();
                                return true; // Success
                            }
                        }
                    }
                    break;
            }
            // Default
            return false; // Failed
        }
        /// <summary>
        /// Returns Unset for open or non-planar curves. Callers then give such a curve no label.
        /// </summary>
        private static Point3d GetTextPlanePositionByCurves(Curve crv, double zAxisPosition) {
            // Allow only closed curves 
            if (!crv.IsClosed) {
                return Point3d.Unset;
            }
            // Allow only planes
            if (!crv.IsPlanar(0.001)) {
                return Point3d.Unset;
            }
            // Duplicate the curve
            Curve crvdup = crv.DuplicateCurve();
            // Move if needed
            Plane plane = Plane.WorldXY;
            // A curve off the world XY plane is mapped onto it so the grid search can work in X
            // and Y. plane then holds the curve's own plane, used to map the result back;
            // otherwise it stays WorldXY.
            if (!crvdup.IsInPlane(Plane.WorldXY)) {
                var ttt = crvdup.TryGetPlane(out plane);
                crvdup.Transform(Transform.PlaneToPlane(plane, Plane.WorldXY));
            }
            // Bounding box
            BoundingBox bbox = crvdup.GetBoundingBox(false);
            // The width and height of the flattened outline's box set the grid step and, through
            // max, the search radius passed to ClosestPoint.
            double w = bbox.Max.X - bbox.Min.X;
            double h = bbox.Max.Y - bbox.Min.Y;
            // Max size
            double max = Math.Max(w, h);
            // Grid
            double divW = w / 8;
            // The grid step is one eighth of each side, and samples start at the box minimum. A
            // box 80 by 40 gives x offsets 0 to 70 in steps of 10 and y offsets 0 to 35 in steps
            // of 5, so the far edges are never sampled.
            double divH = h / 8;
            // Prepare the highest distance from a border
            double highestDistanceFromBorder = 0.0;
            Point3d point = Point3d.Unset;
            // 8x8 grid
            for (int i = 0; i < 8; i++) {
                double x = bbox.Min.X + divW * i;
                for (int j = 0; j < 8; j++) {
                    double y = bbox.Min.Y + divH * j;
                    Point3d pt = new Point3d(x, y, 0);
                    // Is point inside
                    if (crvdup.Contains(pt) == PointContainment.Inside) {
                        // Get the closes point
                        if (crvdup.ClosestPoint(pt, out double t, max)) {
                            var pX = crvdup.PointAt(t);
                            var vct = pX - pt;
                            // Squared distances are compared directly because they sort the same
                            // way as true distances. The point kept is the interior sample
                            // farthest from the outline.
                            var dst = vct.SquareLength;
                            if (dst > highestDistanceFromBorder) {
                                highestDistanceFromBorder = dst;
                                point = pt; // Set the point
                            }
                        }
                    }
                }
            }
            // Verify
            if (point == Point3d.Unset) {
                // When no sample lies inside, for example in an outline narrower than the grid
                // step, the label goes to the area centroid of the original curve. If the mass
                // properties cannot be computed, it goes to the centre of the curve's box.
                var centroid = AreaMassProperties.Compute(crv)?.Centroid ?? crv.GetBoundingBox(false).Center;
                centroid.Z = zAxisPosition;
                return centroid;
            }
            // The winning point is mapped back onto the curve's own plane, then its Z is
            // overwritten with the requested height.
            point.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            point.Z = zAxisPosition;
            // Result
            return point;
        }
        /// <summary>
        /// Tests whether the label geometry fits inside curve. It wraps all label pieces in one
        /// padded rectangle, nests that rectangle as a freely oriented item on a sheet bounded by
        /// curve, and returns the placement on success.
        /// </summary>
        private static bool KernelList(List<GeometryBase> geometries, Curve curve, List<Curve> innerCurves, double itemToSheetDistance, out Kernel.Nesting.ResultKernel rs) {
            // Default
            rs = null;
            // Validation
            if (geometries == null || geometries.Count == 0 || curve == null) {
                return false; // Failed
            }
            // Union the curves
            double xMin = double.MaxValue;
            double yMin = double.MaxValue;
            double xMax = double.MinValue;
            double yMax = double.MinValue;
            foreach (var geom in geometries) {
                BoundingBox bbox = geom.GetBoundingBox(true);
                // Min X
                if (bbox.Min.X < xMin) {
                    xMin = bbox.Min.X;
                }
                // Min Y
                if (bbox.Min.Y < yMin) {
                    yMin = bbox.Min.Y;
                }
                // Max X
                if (bbox.Max.X > xMax) {
                    xMax = bbox.Max.X;
                }
                // Max Y
                if (bbox.Max.Y > yMax) {
                    yMax = bbox.Max.Y;
                }
            }
            // The smaller side is padded by half its own length at each end, which doubles it. A
            // label 40 wide and 10 tall gives a 40 by 20 rectangle; a square keeps its width and
            // doubles its height.
            double xSpan = (xMax - xMin) * 0.5;
            double ySpan = (yMax - yMin) * 0.5;
            // Validate
            if (xSpan < ySpan) {
                xMin -= xSpan;
                xMax += xSpan;
            } else {
                yMin -= ySpan;
                yMax += ySpan;
            }
            // Prepare the rectangle
            Curve union = new Rectangle3d(Plane.WorldXY, new Point3d(xMin, yMin, 0), new Point3d(xMax, yMax, 0)).ToNurbsCurve();
            #region Prepare the items
            // A fresh manager is made for each call and holds only this rectangle, so each nesting
            // run places a single item.
            ObjectManager objectManager = new ObjectManager();
            // Prepare the first model
            Kernel.Items.RhinoNestObject nestObject = new Kernel.Items.RhinoNestObject(union) {
                Parameters = new Nesting.RhinoNestObjectParameters() {
                    Orientation = Nesting.ObjectOrientation.Free
                }
            };
            int resId = objectManager.Add(nestObject);
            #endregion
            // Prepare the sheet
            Kernel.Sheet.RhinoNestSheet sheetObject = new Kernel.Sheet.RhinoNestSheet(curve, Rhino.UnitSystem.None, false);
            // If an inner exist
            if (innerCurves != null) {
                // Set the inner curves
                sheetObject.FixedSheetObj = innerCurves;
            }
            // Prepare the nesting parameters
            Nesting.RhinoNestNestingParameters parameters = new Nesting.RhinoNestNestingParameters {
                Criterion = Nesting.GlobalNestingCriterion.MinX,
                DistanceItemToItem = 0.0, // DistanceItemToItem
                DistanceItemToSheet = itemToSheetDistance, // DistanceItemToSheet
                TimeOut = 0, // TimeOut
                LimitVariants = 1
            };
            // Run the nesting
            var solutions = NestingRhinoOklusja(objectManager, sheetObject, parameters);
            // Validate the solution
            if (solutions.Count == 1) {
                // Success needs exactly one partial result carrying exactly one placement. Any
                // other result counts as no fit.
                if (solutions[0] != null && solutions[0].Panel.Count == 1 && solutions[0].Panel[0] != null) {
                    rs = solutions[0].Panel[0];
                    return rs != null; // Success
                }
            }
            // Default
            return false; // Failed
        }
        /// <summary>
        /// Extracts one curve per non-null geometry. A Brep contributes the edge of its largest
        /// planar face; anything else contributes a copy of its single curve when GeometryHelpers
        /// can produce one and is skipped otherwise, so InputCurves can be shorter than
        /// InputGeometry.
        /// </summary>
        private void SetCurves() {
            // Validation
            if (InputGeometry == null) {
                InputCurves = null;
                return;
            }
            // Prepare
            InputCurves = new List<Curve>();
            // Set the curves
            foreach (var geo in InputGeometry) {
                if (geo == null) {
                    continue;
                }
                if (geo.ObjectType == ObjectType.Brep) {
                    InputCurves.Add(GeometryHelpers.GetLargestPlanarFaceEdge(geo));
                    continue;
                }
                if (GeometryHelpers.TryGetSingleCurve(geo, out Curve curve, out List<Curve> curvesOut)) {
                    InputCurves.Add(curve.DuplicateCurve());
                }
            }
        }
        /// <summary>
        /// Computes one label height per kept geometry from the Z extent of its box. k advances
        /// only for geometries that SetCurves also keeps, so TextPositions[k] lines up with
        /// InputCurves[k], while the array length stays equal to InputGeometry.Count.
        /// </summary>
        private void SetTextPositions() {
            // Validate
            if (InputGeometry == null) {
                TextPositions = null;
                return;
            }
            // Prepare
            TextPositions = new double[InputGeometry.Count];
            int k = 0;
            // Set the points
            for (int i = 0; i < InputGeometry.Count; i++) {
                var geo = InputGeometry[i];
                if (geo == null) {
                    continue;
                }
                // This is the same filter SetCurves applies, so skipped geometries take no slot.
                if (geo.ObjectType != ObjectType.Brep && !GeometryHelpers.TryGetSingleCurve(geo, out Curve _, out List<Curve> _)) {
                    continue;
                }
                var box = geo.GetBoundingBox(true);
                // A TextPosition other than Top, Mid or Bottom leaves the slot at 0 but still
                // advances k.
                switch (TextPosition) {
                    case TextPosition.Top:
                        TextPositions[k] = box.Max.Z;
                        break;
                    case TextPosition.Mid:
                        TextPositions[k] = box.Center.Z;
                        break;
                    case TextPosition.Bottom:
                        TextPositions[k] = box.Min.Z;
                        break;
                }
                k++;
            }
        }
        /// <summary>
        /// Places one 3D anchor per curve at the centre of the object's box, oriented to the curve
        /// plane, then moves it along the plane normal for Top or Bottom. It needs curves and
        /// geometry to pair index for index and leaves TextLocations null when their counts differ.
        /// </summary>
        private void SetTextLocations(Vector3d direction) {
            // Validate
            if (InputCurves == null || InputGeometry == null || InputCurves.Count != InputGeometry.Count) {
                TextLocations = null;
                return;
            }
            // Prepare
            TextLocations = new Point3d[InputCurves.Count];
            // Set the points
            for (int i = 0; i < InputCurves.Count; i++) {
                var crv = InputCurves[i];
                if (crv == null) {
                    // A null curve leaves its slot at the default point (0, 0, 0).
                    continue;
                }
                var crvdup = crv.DuplicateCurve();
                Plane plane;
                if (direction == Vector3d.Unset) {
                    if (!crvdup.TryGetPlane(out plane)) {
                        // The plane is chosen the same way as in Compute: the curve's own plane, a
                        // plane through three points on a non-planar curve, or a plane normal to
                        // direction.
                        var start = crvdup.PointAt(crvdup.Domain.Min);
                        var middle = crvdup.PointAt((crvdup.Domain.Min + crvdup.Domain.Mid) / 2);
                        var end = crvdup.PointAt(crvdup.Domain.Mid);
                        plane = new Plane(start, middle, end);
                    }
                } else {
                    plane = new Plane(crvdup.PointAtStart, direction);
                }
                // Get the bounding box
                InputGeometry[i].GetBoundingBox(plane, out Box box);
                // Get the corners
                var pts = box.GetCorners();
                // Calculate the center
                var center = Point3d.Origin;
                // The centre is the mean of the box corners.
                foreach (var pt in pts) {
                    center += pt;
                }
                center /= pts.Length;
                // Move to the center
                double distance = GetExtremePointFlatPlanesDistance(pts, plane.Normal, center) / 2;
                // Set the point
                switch (TextPosition) {
                    // Half the box's extent along the normal moves the anchor onto a box face. An
                    // extent of 6 puts Top 3 units above the centre and Bottom 3 units below it.
                    case TextPosition.Top:
                        TextLocations[i] = center + (distance * plane.Normal);
                        break;
                    case TextPosition.Mid:
                        TextLocations[i] = center;
                        break;
                    case TextPosition.Bottom:
                        TextLocations[i] = center - (distance * plane.Normal);
                        break;
                }
            }
        }
        /// <summary>
        /// Walks the levels and their slices in order. Each slice gets the midpoint that
        /// GetPointInside finds between its outline and an inner curve, or the centre of the
        /// outline's box when there is none. The running index writes one slot per slice into the
        /// array that Compute allocated.
        /// </summary>
        private void SetTextLocationsByLevel(List<Slice3D.SliceLevel> sliceLevels, Vector3d direction) {
            // Only index
            int idx = 0;
            // Validate
            if (sliceLevels == null) {
                // A null list leaves every slot at its default point.
                return; // No level
            }
            // Loop
            foreach (Slice3D.SliceLevel level in sliceLevels) {
                var main = level;
                if (main.Slices != null) {
                    foreach (var slc in main.Slices) {
                        // Get the text point
                        if (GetPointInside(slc.Curve, slc.Curves, out Point3d point)) {
                            TextLocations[idx++] = point;
                        } else {
                            TextLocations[idx++] = slc.Curve.GetBoundingBox(true).Center;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// GetExtremePointFlatPlanesDistance
        /// </summary>
        /// <param name="pts"></param>
        /// <param name="direction"></param>
        /// <param name="pointOrigin"></param>
        /// <returns></returns>
        private double GetExtremePointFlatPlanesDistance(Point3d[] pts, Vector3d direction, Point3d pointOrigin) {
            // Rotation of the direction to the Z axis
            var xform = Transform.Rotation(direction, Vector3d.ZAxis, pointOrigin);
            // Prepare
            double minZTransformed = double.MaxValue;
            // Rotating direction onto world Z turns the extremes along direction into the lowest
            // and highest transformed Z. The original, untransformed points are kept for the
            // measurement below.
            double maxZTransformed = -minZTransformed;
            // Default points
            Point3d pointMinZTransformed = Point3d.Origin;
            Point3d pointMaxZTransformed = Point3d.Origin;
            foreach (var pt in pts) {
                // Clone
                Point3d pt_trans = new Point3d(pt);
                // Transform via a set of points
                pt_trans.Transform(xform);
                // Minimum Z value
                if (minZTransformed > pt_trans.Z) {
                    minZTransformed = pt_trans.Z;
                    pointMinZTransformed = pt;
                }
                // Maximum Z value
                if (maxZTransformed < pt_trans.Z) {
                    maxZTransformed = pt_trans.Z;
                    pointMaxZTransformed = pt;
                }
            }
            // The dot product of the extreme points' difference with direction gives their
            // separation along it. This equals the distance between the two parallel planes
            // through them when direction has unit length.
            return Math.Abs((pointMaxZTransformed - pointMinZTransformed) * direction);
        }
        /// <summary>
        /// GetPointInside
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="innerCurves"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool GetPointInside(Curve curve, List<Curve> innerCurves, out Point3d point) {
            // For each inner curve, the maximum distance to the outline is measured. The point is
            // the midpoint of the two points that give the largest of these distances, so it lies
            // between the outline and the inner curve where the gap is widest.
            point = Point3d.Unset;
            // Validate
            if (innerCurves == null) {
                return false;
            }
            // Get the highest distance
            double distance = 0;
            foreach (var ic in innerCurves) {
                var boolean = ic;
                // If the distance query fails, the distance from the outline's start point to its
                // closest point on the inner curve is used instead, with those two points as the
                // pair.
                if (!Rhino.Geometry.Curve.GetDistancesBetweenCurves(curve, boolean, S_FIT_ON_OBJECT_INTERSECT_TOLERANCE, out double maximumDistance, out double tA, out double tB, out _, out _, out _)) {
                    boolean.ClosestPoint(curve.PointAtStart, out double t2);
                    maximumDistance = (boolean.PointAt(t2) - curve.PointAtStart).Length;
                    tA = curve.Domain.Min;
                    tB = t2;
                }
                if (maximumDistance > distance) {
                    // Update
                    distance = maximumDistance;
                    var v1 = curve.PointAt(tA);
                    var v2 = boolean.PointAt(tB);
                    point = (v1 + v2) / 2;
                }
            }
            // With no inner curves, or only zero distances, the point stays Unset and failure is
            // reported, so the caller falls back to the centre of the outline's box.
            if (point == Point3d.Unset) {
                return false;
            }
            return true;
        }
        #endregion
    }
}
