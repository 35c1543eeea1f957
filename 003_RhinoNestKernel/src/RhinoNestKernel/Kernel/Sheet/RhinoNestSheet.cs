using System;
using System.Collections.Generic;
using System.Drawing;
using Geometry;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Nesting;

namespace RhinoNestKernel.Kernel.Sheet
{
    /// <summary>
    /// One nesting sheet. The outline is stored moved so its box minimum is at the origin. Fixed
    /// obstacles are kept as curves and as cached polylines, and the sizes come from the outline's
    /// bounding box.
    /// </summary>
    public class RhinoNestSheet
    {
        private List<Curve> _objectsToFix;
        private List<Polyline> _objectsAsPolyline;
        private Polyline _originalCurvePolyline;
        private BoundingBox _sheetBox;

        /// <summary>
        /// id устанавливается извне
        /// </summary>
        private int _id;

        private double _area = -1;
        private Vector3d _translation = Vector3d.Zero;

        public RhinoNestSheet(UnitSystem unitSystem = UnitSystem.None)
        {
            SetUnitsSystem(unitSystem);
        }

        public RhinoNestSheet(double width, double height, UnitSystem unitSystem = UnitSystem.None)
            : this(new Rectangle3d(Plane.WorldXY, width, height).ToNurbsCurve(), unitSystem)
        {
        }

        /// <summary>
        /// The curve is copied before it is moved, so the caller's geometry is never changed.
        /// </summary>
        public RhinoNestSheet(Curve curve, UnitSystem unitSystem = UnitSystem.None, bool translate = true)
        {
            SetValuesByCurve(curve.DuplicateCurve(), translate);
            SetUnitsSystem(unitSystem);
        }

        /// <summary>
        /// This is a deep copy of the outline, polyline and obstacles. Id, Quantity and the
        /// translation are not copied; the translation is zero.
        /// </summary>
        public RhinoNestSheet(RhinoNestSheet sheet)
        {
            _area = -1;
            _translation = Vector3d.Zero; //сдвиг
            PanelThickness = sheet.PanelThickness;
            Color = sheet.Color;
            Comments = sheet.Comments;
            OriginalCurve = sheet.OriginalCurve == null ? null : sheet.OriginalCurve.DuplicateCurve();
            SheetBox = new BoundingBox(sheet.SheetBox.Min, sheet.SheetBox.Max);
            SetUnitsSystem(sheet.SheetUnits);
            _originalCurvePolyline = sheet.OriginalCurvePolyline == null
                ? null : new Polyline(sheet.OriginalCurvePolyline);

            // фиксированные объекты
            if (sheet.FixedSheetObj != null)
            {
                FixedSheetObj = new List<Curve>(sheet.FixedSheetObj.Count);
                foreach (var o in sheet.FixedSheetObj)
                {
                    FixedSheetObj.Add(o.DuplicateCurve());
                }
            }
        }

        /// <summary>
        /// Цвет листа ( в конвертере не используется )
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Комментарии ( в конвертере не используется )
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Коэффициент перевода из единиц измерения листа в единицы измерения модели
        /// </summary>
        public double GetScaleUnit => RhinoMath.UnitScale(SheetUnits, RhinoDoc.ActiveDoc.ModelUnitSystem);

        /// <summary>
        /// Индитификатор листа
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public bool IsValid
        {
            get
            {
                if (OriginalCurve == null) return false;
                return true;
            }
        }

        /// <summary>
        /// Контур границы листа
        /// </summary>
        public Curve OriginalCurve { get; private set; }

        /// <summary>
        /// Толщена листа - используется в расчете коннекторов
        /// </summary>
        public double PanelThickness { get; set; }

        /// <summary>
        /// Количество листов
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Единицы измерения листа
        /// </summary>
        public UnitSystem SheetUnits { get; set; }

        /// <summary>
        /// Сокрещенное название единиц измерения листа
        /// </summary>
        public string SheetUnitsAbbreviation { get; set; }

        /// <summary>
        /// Коллекция полилиний фиксированных объектов
        /// </summary>
        public List<Polyline> FixedObjPolyLine
        {
            get
            {
                // An empty cache is rebuilt on each read. If obstacles are added after the first
                // read, the cache stays stale once it holds anything.
                if (_objectsAsPolyline == null || _objectsAsPolyline.Count == 0)
                {
                    _objectsAsPolyline = new List<Polyline>();
                    if (_objectsToFix != null)
                    {
                        if (_objectsToFix.Count > 0)
                        {
                            foreach (var fixObj in _objectsToFix)
                            {
                                _objectsAsPolyline.Add(CurveGrouper.ToPolyline(fixObj));
                            }
                        }
                    }
                }
                return _objectsAsPolyline;
            }
            set { _objectsAsPolyline = value; }
        }

        /// <summary>
        /// Коллекция фиксированных объектов лечет на листе
        /// </summary>
        public List<Curve> FixedSheetObj
        {
            get
            {
                // This getter never returns null, so the null checks on it elsewhere always pass.
                if (_objectsToFix == null)
                {
                    _objectsToFix = new List<Curve>();
                }
                return _objectsToFix;
            }
            set { _objectsToFix = value; }
        }

        /// <summary>
        /// Максимум прямоугольника, ограничивающего лист
        /// </summary>
        public PointF Max => new PointF((float)SheetBox.Max.X, (float)SheetBox.Max.Y);

        /// <summary>
        /// Минимум прямоугольника, ограничивающего лист
        /// </summary>
        public PointF Min => new PointF((float)SheetBox.Min.X, (float)SheetBox.Min.Y);

        /// <summary>
        /// Полилиния по контуру листа
        /// </summary>
        public Polyline OriginalCurvePolyline
        {
            get
            {
                if (_originalCurvePolyline == null)
                {
                    if (OriginalCurve == null)
                    {
                        return null;
                    }
                    // Exact polyline outlines are used as they are. Other curves are sampled with
                    // a 1 degree angle step and 0.1 tolerances.
                    bool isitPolyline = OriginalCurve.TryGetPolyline(out _originalCurvePolyline);
                    if (_originalCurvePolyline == null)
                    {
                        PolylineCurve utilNurb =
                            OriginalCurve.ToPolyline(10, 10, RhinoMath.ToRadians(1.0), 0.1,
                                0.1, 0.0, 0.1, 0.0, true);
                        isitPolyline = utilNurb.TryGetPolyline(out _originalCurvePolyline);
                    }
                }
                return _originalCurvePolyline;
            }
        }

        /// <summary>
        /// Прямоугольник ограничивающий кривую
        /// </summary>
        public BoundingBox SheetBox
        {
            get
            {
                // A default BoundingBox is invalid, so the first read fills it from the outline.
                // Reading it with no outline throws.
                if (!_sheetBox.IsValid)
                {
                    _sheetBox = OriginalCurve.GetBoundingBox(true);
                }
                return _sheetBox;
            }
            set { _sheetBox = value; }
        }

        public Vector3d Translation => _translation;

        /// <summary>
        /// Изменение размеров листа
        /// создается копия оригинального листа с одинаковым смещением по всем точкам
        /// </summary>
        /// <param name="oldSheet">изменяемый лист</param>
        /// <param name="lengthX">новый размер по оси Х</param>
        /// <param name="lengthY">новый размер по оси Y</param>
        /// <returns>лист с новыми размерами</returns>
        public static RhinoNestSheet GetEditedSheetCurveFromLengths(RhinoNestSheet oldSheet,
            double lengthX, double lengthY)
        {
            if (oldSheet.OriginalCurve == null)
            {
                return new RhinoNestSheet(lengthX, lengthY);
            }
            Curve newSheet = oldSheet.OriginalCurve.DuplicateCurve();
            List<Curve> newFixedObjects = new List<Curve>();

            double oldLenX = oldSheet.LenX();
            double oldLenY = oldSheet.LenY();
            double scalex = lengthX / oldLenX; // коэффициент масштабирования по оси Х
            double scaley = lengthY / oldLenY; //коэффициент масштабирования по оси У
            // Sizes within 1e-13 of the current ones skip scaling; the fixed objects are then
            // copied as they are.
            if (Math.Abs(scalex - 1) > 1e-13 || Math.Abs(scaley - 1) > 1e-13)
            {
                Point3d center = oldSheet.OriginalCurve.GetBoundingBox(true).Center;
                // The curve is moved so its box centre is at the origin, scaled along X and Y
                // only, and then moved back. This way it is scaled about its own centre, not about
                // the world origin.
                Transform xform = Transform.Scale(Plane.WorldXY, scalex, scaley, 1) * Transform.Translation(-new Vector3d(center));
                bool bb = newSheet.Transform(xform);
                bool kk = newSheet.Transform(Transform.Translation(new Vector3d(center)));

                // смещаем новый лист в начало координат
                Point3d min = newSheet.GetBoundingBox(true).Min;
                // The sheet is moved so its box minimum sits at the origin, as the constructor
                // with translate = true expects.
                bool gg = newSheet.Transform(Transform.Translation(-new Vector3d(min)));

                if (oldSheet.FixedSheetObj != null)
                {
                    if (oldSheet.FixedSheetObj.Count > 0)
                    {
                        // масштабируем фиксированные объекты
                        for (int i = 0; i < oldSheet.FixedSheetObj.Count; i++)
                        {
                            Point3d centrFixObj = oldSheet.FixedSheetObj[i].GetBoundingBox(true).Center;
                            // смещаем в координаты листа
                            Curve oldFix = oldSheet.FixedSheetObj[i].DuplicateCurve();
                            xform = Transform.Scale(Plane.WorldXY, scalex, scaley, 1) * Transform.Translation(-new Vector3d(centrFixObj));
                            bool ll = oldFix.Transform(xform);

                            bool ss = oldFix.Transform(Transform.Translation(new Vector3d(centrFixObj)));

                            // смещаем в начало координат нового листа
                            bool dd = oldFix.Transform(Transform.Translation(-new Vector3d(min)));


                            //смещаем в соответствии со смещением центра старого листа
                            Vector3d regim = centrFixObj - center;
                            regim.X *= scalex;
                            regim.Y *= scaley;
                            regim = center + regim - centrFixObj;
                            bool zz = oldFix.Transform(Transform.Translation(regim));

                            newFixedObjects.Add(oldFix);
                        }
                    }
                }
            }
            else
            {
                newFixedObjects = oldSheet.FixedSheetObj.ConvertAll(curve => curve.DuplicateCurve());
            }
            var resultSheet = new RhinoNestSheet(newSheet, oldSheet.SheetUnits, true)
            {
                _objectsToFix = newFixedObjects,
                Color = oldSheet.Color,
                Comments = oldSheet.Comments,
                Quantity = oldSheet.Quantity,
                PanelThickness = oldSheet.PanelThickness,
                _id = oldSheet.Id,
            };
            return resultSheet;
        }

        /// <summary>
        /// Инициализация параметров раскроя и проверка можно ли разместить все объекты
        /// на листе с учетом фиксированных объектов и отступов на листе и между объектами
        /// </summary>
        /// <param name="sheet">лист кроя</param>
        /// <param name="parameters">общие параметры кроя</param>
        /// <param name="objects">список объектов на раскрой</param>
        /// <param name="minLength">минимальная длина контура одного из объектов без учета отступов</param>
        /// <param name="isHole">true - если раскрой в отверстия</param>
        /// <param name="nestingValues"></param>
        /// <returns>true - если можно разместить все объекты с учетом фиксированных объектов и отступов</returns>
        public static bool InitializeSheetParametersAndCheckIfAllObjectsFitOnIt(RhinoNestSheet sheet,
            RhinoNestNestingParameters parameters, List<RhinoNestObject> objects, double minLength, bool isHole,
            RhinoNestNestingValues nestingValues)
        {
            if (objects == null || objects.Count == 0)
            {
                return false;
            }

            // Packing is set up before the null-curve check, so the nesting values are reset even
            // when the check then returns false.
            nestingValues.InitializePacking(objects.Count);

            if (sheet.OriginalCurve == null)
            {
                return false;
            }
            var automaticNesting = parameters.AutomaticNesting;
            // In automatic mode the run is marked finished from the start and criterion 0 is
            // forced.
            nestingValues.IsFinished = automaticNesting;
            var distanceItemToItem = parameters.DistanceItemToItem; // минимальное расстояние между объектами
            // When nesting into holes, the hole edge acts as another part, so the part gap
            // replaces the sheet margin.
            double distanceItemToSheet = isHole ? parameters.DistanceItemToItem : parameters.DistanceItemToSheet;
            // There are 181 slots, one for each whole degree from 0 to 180 inclusive.
            const int anglesCount = 180; // пределы поиска углов 0 - 180 с шагом 1 градус
            nestingValues.MValues = new List<MObject.Mvalue>(anglesCount + 1);
            for (int i = 0; i < anglesCount + 1; i++)
            {
                nestingValues.MValues.Add(new MObject.Mvalue());
            }
            RhinoNestObject sheetObj = new RhinoNestObject(sheet.OriginalCurve);

            // The starting fitness is the smallest part length plus both margins.
            // TryInitializeSheet later uses it to widen the sheet box, so it has to be set first.
            nestingValues.BestFitness = minLength + distanceItemToSheet + distanceItemToItem;
            if (automaticNesting)
            {
                Allocate.SetCriterion(nestingValues, 0);
            }
            else
            {
                Allocate.SetCriterion(nestingValues, (int)parameters.Criterion);
            }
            //время на раскрой
            Allocate.ParametersInitialisation(parameters.TimeOut, distanceItemToItem, distanceItemToSheet,
       parameters.LimitVariants, parameters.OptimizePolylines, parameters.PolylineAngleTolerance,
       parameters.PolylineDistanceTolerance, parameters.PolylineTolerance, nestingValues);
            return TryInitializeSheet(nestingValues, sheet, sheetObj, distanceItemToSheet, distanceItemToItem, parameters.DistancePrecision);

        }

        
        /// <summary>
        /// Площадь прямоугольника, ограничивающего лист в единицах измерения модели
        /// </summary>
        public double Area()
        {
            return Math.Abs(LenY() * LenX());
        }

        /// <summary>
        /// площадь листа с вычетом площадей фиксированных объектов
        /// </summary>
        public double AreaFromCurve()
        {
            // The result is cached in _area, which starts at -1. It is never reset, so later
            // changes to the outline or obstacles are not seen.
            if (_area < 0.0)
            {
                var amp = AreaMassProperties.Compute(OriginalCurve);
                if (amp == null)
                {
                    return -1;
                }
                double area = amp.Area;
                if (FixedObjPolyLine != null)
                {
                    if (FixedObjPolyLine.Count > 0)
                    {
                        foreach (var fixObj in FixedObjPolyLine)
                        {
                            var fixObjamp = AreaMassProperties.Compute(fixObj.ToNurbsCurve());
                            if (fixObjamp != null)
                            {
                                double fixObjArea = fixObjamp.Area;
                                area = area - fixObjArea;
                            }
                        }
                    }
                }
                _area = area;
            }
            return _area;
        }

        /// <summary>
        /// Диагональ прямоугольника, ограничивающего лист в единицах измерения модели
        /// </summary>
        public double Diagonal()
        {
            return SheetBox.Diagonal.Length;
        }

        /// <summary>
        /// Прямоугольник, ограничивающий лист.
        /// </summary>
        public Polyline GetBounds()
        {
            return new Polyline(new Point3d[] {
                                SheetBox.Min,
                                new Point3d (SheetBox.Max.X, SheetBox.Min.Y, 0),
                                SheetBox.Max,
                                new Point3d (SheetBox.Min.X, SheetBox.Max.Y, 0),
                                SheetBox.Min});
        }

        /// <summary>
        /// Координаты замкнутого контура границ фиксированных объектов с учетом расстояния фиксированных объектов до границы и расстояния между фиксированными объектами
        /// </summary>
        /// <param name="min">минимум прямоугольника, в котором есть пространство для размещения фиксированного объекта с учетом расстояния фиксированных объектов до границы листа и расстояния между фиксированными объектами</param>
        /// <param name="max">максимум прямоугольника, в котором есть пространство для размещения фиксированного объекта с учетом расстояния фиксированных объектов до границы листа и расстояния между фиксированными объектами</param>
        /// <param name="distanceItemToSheet">расстояние фиксированных объектов до границы листа</param>
        /// <param name="distanceItemToItem">расстояние между фиксированными объектами</param>
        /// <param name="objectsToFix"></param>
        /// <returns>список точек</returns>
        public bool GetFixedObjects(Point3d min, Point3d max, double distanceItemToSheet, double distanceItemToItem,
            out List<Polyline> objectsToFix)
        {
            objectsToFix = new List<Polyline>();
            if (FixedSheetObj != null)
            {
                if (FixedSheetObj.Count > 0)
                {
                    // учитываем смещение границ фиксированного объекта
                    var distOffset = distanceItemToSheet - distanceItemToItem;
                    // When both distances are equal the obstacles need no extra growth and their
                    // polylines are passed on as they are.
                    if (Math.Abs(distOffset) > 1e-8)
                    {
                        //смещаем
                        foreach (var fixOb in FixedObjPolyLine)
                        {
                            PolylineCurve polyCurv = new PolylineCurve(fixOb);
                            Plane planeOld = new Plane(polyCurv.GetBoundingBox(true).Center, Vector3d.ZAxis);
                            // The obstacle outline is grown by the difference between the sheet
                            // margin and the part gap, so that the part gap later applied around
                            // it adds up to the sheet margin. Example: 10 to the sheet and 4
                            // between parts grows it by 6, and 6 + 4 = 10.
                            var newContour = CurveGrouper.Offset(polyCurv, -distOffset, planeOld, 0.01, true, true);
                            // Tolerances of 1e-12 count even a touching contact as a crossing, so
                            // an obstacle whose grown outline only grazes the sheet edge makes the
                            // whole check fail.
                            if (newContour != null && Intersection.CurveCurve(OriginalCurve, newContour, 1e-12, 1e-12).Count > 0)
                            {
                                //если смещенный объект пересекается с границей листа
                                return false;
                            }
                            // A null offset result skips both tests and takes the scale fallback
                            // below.
                            if (newContour != null && OriginalCurve.Contains(newContour.PointAtStart, planeOld) != PointContainment.Inside)
                            {
                                //если смещенный объект не помещается в границу листа
                                return false;
                            }

                            if (newContour == null)
                            {
                                Vector3d diag2 = max - min;
                                newContour = polyCurv.DuplicateCurve();
                                Point3d p1 = new Point3d(min.X + distOffset, min.Y + distOffset, 0);
                                Point3d p2 = new Point3d(max.X - distOffset, max.Y - distOffset, 0);
                                double scl1 = (p1 - p2).Length / (min - max).Length;
                                newContour.Transform(Transform.Scale(min + diag2 / 2, scl1));
                            }
                            var curveInteresections = Intersection.CurveCurve(OriginalCurve, newContour, 1e-12, 1e-12);
                            if (curveInteresections.Count > 0) //если смещенный объект пересекается с границей листа
                            {
                                if (curveInteresections.Count > 1 || curveInteresections[0].IsOverlap)
                                {
                                    List<Curve> fixCurv = new List<Curve>();
                                    // Both domains are reset to start at 0 so the "parameter > 0"
                                    // tests below can tell a crossing at the start of the curve
                                    // from one further along.
                                    newContour.Domain = new Interval(0.0, newContour.Domain.Max);
                                    OriginalCurve.Domain = new Interval(0.0, OriginalCurve.Domain.Max);
                                    curveInteresections = Intersection.CurveCurve(OriginalCurve, newContour, 1e-12, 1e-12);
                                    for (int j = 0; j < curveInteresections.Count; j++)
                                    {
                                        Boolean isInside = false;
                                        var paramA1 = curveInteresections[j].ParameterB;
                                        // Each crossing is paired with the next one, and the last
                                        // wraps to the first, so every arc between two
                                        // neighbouring crossings on the closed curve is visited.
                                        var paramA2 = curveInteresections[(j + 1) % curveInteresections.Count].ParameterB;
                                        Curve[] parts = newContour.Split(new[] { paramA1, paramA2 });
                                        // When the parameters are in order, the arc between the
                                        // two cuts is a middle piece. Otherwise it wraps past the
                                        // seam and is made of the last and first pieces.
                                        if (paramA1 < paramA2)
                                        {

                                            if (paramA1 > 0)
                                            {
                                                var partMidP = parts[1].PointAtNormalizedLength(0.5);
                                                if (OriginalCurve.Contains(partMidP) == PointContainment.Inside)
                                                {
                                                    fixCurv.Add(parts[1]);
                                                    isInside = true;
                                                }
                                            }
                                            else
                                            {
                                                var partMidP = parts[0].PointAtNormalizedLength(0.5);
                                                if (OriginalCurve.Contains(partMidP) == PointContainment.Inside)
                                                {
                                                    fixCurv.Add(parts[0]);
                                                    isInside = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (paramA2 > 0)
                                            {
                                                if (OriginalCurve.Contains(parts[0].PointAtEnd) == PointContainment.Inside)
                                                {
                                                    fixCurv.AddRange(new[] { parts[0], parts[1] });
                                                    isInside = true;
                                                }
                                            }
                                            else
                                            {
                                                var partMidP = parts[1].PointAtNormalizedLength(0.5);
                                                if (OriginalCurve.Contains(partMidP) == PointContainment.Inside)
                                                {
                                                    fixCurv.Add(parts[1]);
                                                    isInside = true;
                                                }
                                            }
                                        }

                                        // If no arc of the obstacle lies inside the sheet, the
                                        // matching arc of the sheet edge that lies inside the
                                        // obstacle is taken instead, so the joined outline follows
                                        // the sheet boundary there.
                                        if (!isInside)
                                        {
                                            paramA1 = curveInteresections[j].ParameterA;
                                            paramA2 = curveInteresections[(j + 1) % curveInteresections.Count].ParameterA;
                                            parts = OriginalCurve.Split(new[] { paramA1, paramA2 });
                                            if (paramA1 < paramA2)
                                            {

                                                if (paramA1 > 0)
                                                {
                                                    var partMidP = parts[1].PointAtNormalizedLength(0.5);

                                                    if (newContour.Contains(partMidP) == PointContainment.Inside)
                                                    {
                                                        fixCurv.Add(parts[1]);
                                                    }
                                                }
                                                else
                                                {
                                                    var partMidP = parts[0].PointAtNormalizedLength(0.5);
                                                    if (newContour.Contains(partMidP) == PointContainment.Inside)
                                                    {
                                                        fixCurv.Add(parts[0]);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (paramA2 > 0)
                                                {
                                                    if (newContour.Contains(parts[0].PointAtEnd) == PointContainment.Inside)
                                                    {
                                                        fixCurv.AddRange(new[] { parts[0], parts[1] });
                                                    }
                                                }
                                                else
                                                {
                                                    var partMidP = parts[1].PointAtNormalizedLength(0.5);
                                                    if (newContour.Contains(partMidP) == PointContainment.Inside)
                                                    {
                                                        fixCurv.Add(parts[1]);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // The pieces are used only if they join into one closed curve;
                                    // otherwise the unclipped offset outline is kept.
                                    var joins = Curve.JoinCurves(fixCurv);
                                    if (joins != null)
                                    {
                                        if (joins.Length == 1)
                                        {
                                            newContour = joins[0];
                                        }
                                    }
                                }
                            }
                            Polyline newPol = CurveGrouper.ToPolyline(newContour);
                            objectsToFix.Add(newPol);
                        }
                    }
                    else
                    {
                        objectsToFix.AddRange(FixedObjPolyLine);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Длина прямоугольника, ограничивающего лист в единицах измерения модели
        /// </summary>
        /// <returns>длина прямоугольника, ограничивающего лист в единицах измерения модели</returns>
        public double LenX()
        {
            return SheetBox.Max.X - SheetBox.Min.X;
        }

        /// <summary>
        /// Высота прямоугольника, ограничивающего лист в единицах измерения модели
        /// </summary>
        public double LenY()
        {
            return SheetBox.Max.Y - SheetBox.Min.Y;
        }

        /// <summary>
        /// Устанавливают коллекцию фиксированных объектов
        /// </summary>
        /// <param name="fixedObjects">коллекция фиксированных объектов</param>
        /// <param name="translate">true, если объекты нужно смести в начало координат листа</param>
        public void SetFixedObjects(List<Curve> fixedObjects, bool translate = true)
        {
            if (fixedObjects == null)
            {
                return;
            }
            if (translate)
            {
                if (FixedSheetObj == null)
                {
                    FixedSheetObj = new List<Curve>();
                }
                foreach (var curve in fixedObjects)
                {
                    var c = curve.DuplicateCurve();
                    // Obstacles get the same shift that was applied to the outline, which lines
                    // them up with the moved sheet.
                    c.Transform(Transform.Translation(_translation));
                    FixedSheetObj.Add(c);
                }
            }
            else
            {
                // Without translate, the caller's list itself is stored, not a copy.
                FixedSheetObj = fixedObjects;
            }
        }

        /// <summary>
        /// Устанавлиает полилинию по контуру листа
        /// </summary>
        /// <remarks>Метод вызывается для тестирования раскроя из файла только что открытом после изменения раскроя</remarks>
        public void SetOriginalCurvePolyline()
        {
            // Unlike the cached getter, this always replaces the polyline with the sampled
            // version, even when the outline is already an exact polyline.
            bool isitPolyline = OriginalCurve.TryGetPolyline(out _originalCurvePolyline);
            PolylineCurve utilNurb =
                           OriginalCurve.ToPolyline(10, 10, RhinoMath.ToRadians(1.0), 0.1,
                               0.1, 0.0, 0.1, 0.0, true);
            isitPolyline = utilNurb.TryGetPolyline(out _originalCurvePolyline);
        }

        /// <summary>
        /// Установка параметров листа
        /// </summary>
        /// <param name="width">длина листа</param>
        /// <param name="height">высота листа</param>
        /// <param name="thickness">толщина листа</param>
        public void SetValues(double width, double height, double thickness)
        {
            PanelThickness = thickness;
            SheetBox = new BoundingBox(new Point3d(), new Point3d(width, height, 0));
        }

        /// <summary>
        /// Установка размеров листа по контуру листа
        /// </summary>
        /// <param name="curve">кривая контура листа</param>
        /// <param name="translate">true - если контур листа нужно переместить в начало координат</param>
        public void SetValuesByCurve(Curve curve, bool translate = true)
        {
            if (curve == null)
                return;
            BoundingBox bb = curve.GetBoundingBox(true);
            if (translate)
            {
                // The shift is stored so obstacles added later can be moved by the same amount.
                _translation = -new Vector3d(bb.Min);
                curve.Transform(Transform.Translation(_translation));
            }
            OriginalCurve = curve.DuplicateCurve();
            SheetBox = OriginalCurve.GetBoundingBox(true);
        }

        /// <summary>
        /// Нумерация листов по порядку, количество каждого листа устанавливается в 1
        /// </summary>
        /// <param name="sheets">список листов</param>
        internal static void AssignSheetIds(List<RhinoNestSheet> sheets)
        {
            if (sheets == null)
            {
                return;
            }
            // Ids start at 1 in list order. Null entries still use up their number.
            for (int i = 0; i < sheets.Count; i++)
            {
                var sheet = sheets[i];
                if (sheet != null)
                {
                    sheet.Id = i + 1;
                    sheet.Quantity = 1;
                }
            }
        }

        /// <summary>
        /// Масштабирование листа
        /// </summary>
        /// <param name="sheet">исходный лист</param>
        /// <param name="scale">коэффициент масштабирования; 0 - перевод в единицы измерения модели</param>
        /// <returns>масштабированный лист</returns>
        internal static RhinoNestSheet ScaleSheet(RhinoNestSheet sheet, double scale = 0)
        {
            // A zero scale means converting from sheet units to model units.
            if (Math.Abs(scale) <= 1e-12)
            {
                scale = sheet.GetScaleUnit;
            }
            if (Math.Abs(scale - 1) <= 1e-12)
            {
                return sheet;
            }
            // A copy of the outline is scaled, so the caller's sheet is left as it was.
            var scaledCurve = sheet.OriginalCurve.DuplicateCurve();
            scaledCurve.Scale(scale);
            var resultSheet = new RhinoNestSheet(scaledCurve, RhinoDoc.ActiveDoc.ModelUnitSystem, true)
            {
                PanelThickness = sheet.PanelThickness,
                Color = sheet.Color,
                Comments = sheet.Comments,
            };
            if (sheet.FixedSheetObj != null)
            {
                resultSheet.FixedSheetObj = new List<Curve>(sheet.FixedSheetObj.Count);
                foreach (var curve in sheet.FixedSheetObj)
                {
                    var c = curve.DuplicateCurve();
                    c.Scale(scale);
                    resultSheet.FixedSheetObj.Add(c);
                }
            }
            return resultSheet;
        }

        /// <summary>
        /// Разрезание листа по смещенной выпуклой оболочке вокруг набора кривых
        /// </summary>
        /// <param name="sourceSheet">исходный лист</param>
        /// <param name="curves">кривые, вокруг которых режется лист</param>
        /// <param name="recursionCounter">счетчик рекурсии</param>
        /// <param name="offset">отступ от кривых</param>
        /// <param name="transitionPlaneWorldXY">плоскость смещения</param>
        /// <returns>части листа</returns>
        internal static List<RhinoNestSheet> SplitSheetAroundCurves(RhinoNestSheet sourceSheet, List<Curve> curves,
            int recursionCounter, double offset, Transform transitionPlaneWorldXY)
        {
            // A fixed extra 0.2 is added to the requested offset.
            offset += 0.2;
            List<Point3d> corners = new List<Point3d>();
            foreach (var curve in curves)
            {
                BoundingBox box = curve.GetBoundingBox(true);
                corners.AddRange(box.GetCorners());
            }
            // The hull is built from the box corners of each curve, so it encloses the curves'
            // bounding boxes, not the curves themselves.
            Curve splitter = CurveGrouper.ConvexHull(corners, 0);
            splitter = CurveGrouper.Offset(splitter, -offset, Plane.WorldXY, 0.01, true, true);
            return BreakSheetWithCurve(sourceSheet, splitter, recursionCounter, transitionPlaneWorldXY);
        }

        /// <summary>
        /// Проверяет можно ли разместить все объекты на листе с учетом фиксированных объектов
        /// </summary>
        /// <param name="nestingValues"></param>
        /// <param name="sheet">лист</param>
        /// <param name="sheetObj">объект для раскроя</param>
        /// <param name="distanceItemToSheet">расстояние от объекта до границы листа</param>
        /// <param name="distanceItemToItem">расстояние между объектами</param>
        /// <param name="distancePrecision">точность расчета отступов от кривой до листа</param>
        /// <returns>true - если можно разместить все объекты с учетом фиксированных объектов и отступов</returns>
        internal static bool TryInitializeSheet(RhinoNestNestingValues nestingValues, RhinoNestSheet sheet,
            RhinoNestObject sheetObj, double distanceItemToSheet, double distanceItemToItem, double distancePrecision)
        {
            Point3d min1 = sheet.SheetBox.Min;
            Point3d max1 = sheet.SheetBox.Max;
            if (!sheetObj.IsDegenerate)
            {
                // The box is widened by BestFitness on each side. Example: a 1000 x 500 sheet with
                // minLength 20, sheet margin 10 and part gap 5 gives BestFitness 35, so the box
                // runs from -35 to 1035 by -35 to 535.
                min1.X = min1.X - nestingValues.BestFitness;
                min1.Y = min1.Y - nestingValues.BestFitness;
                max1.X = max1.X + nestingValues.BestFitness;
                max1.Y = max1.Y + nestingValues.BestFitness;
            }
            if (!sheet.GetFixedObjects(new Point3d(min1.X, min1.Y, 0), new Point3d(max1.X, max1.Y, 0),
                    distanceItemToSheet, distanceItemToItem, out var objectsToFix))
            {
                return false;
            }
            return Allocate.InitilizeSheet(distancePrecision, min1, max1, sheetObj, objectsToFix, nestingValues);
        }

        /// <summary>
        /// Клон листа
        /// </summary>
        /// <returns>клон листа</returns>
        internal RhinoNestSheet Duplicate()
        {
            return new RhinoNestSheet(this);
        }

        /// <summary>
        /// Разрезание листа на части
        /// </summary>
        /// <param name="sourceSheet">исходный лист</param>
        /// <param name="splitter">режущий контур</param>
        /// <param name="recursionCounter">Счетчик рекурсии. Если резание не возможно, возращает результат с нулем в количестве кусков</param>
        /// <param name="transitionPlaneWorldXY">плоскость смещения</param>
        /// <returns>клоны листа разрезанного исходного параметрической кривой</returns>
        private static List<RhinoNestSheet> BreakSheetWithCurve(RhinoNestSheet sourceSheet, Curve splitter,
            int recursionCounter, Transform transitionPlaneWorldXY)
        {
            var sheetCurve = sourceSheet.OriginalCurve.DuplicateCurve();
            sheetCurve.Transform(transitionPlaneWorldXY); // переносим в общую плоскость для всех кривых
            List<RhinoNestSheet> resultSheetList = new List<RhinoNestSheet>();
            CurveIntersections interesection = Intersection.CurveCurve(sheetCurve, splitter, 1e-12,
                1e-12);
            // If the cut does not touch the sheet edge, the sheet stays whole and the cut outline
            // is added as one more fixed obstacle.
            if (interesection.Count == 0)
            {
                List<Curve> sf = new List<Curve>(sourceSheet.FixedSheetObj.ConvertAll(curve => curve.DuplicateCurve())) { splitter.DuplicateCurve() };
                var resultSheet = new RhinoNestSheet(sheetCurve, sourceSheet.SheetUnits, true)
                {
                    _objectsToFix = sf,
                    Color = sourceSheet.Color,
                    Comments = sourceSheet.Comments,
                    Quantity = sourceSheet.Quantity,
                    PanelThickness = sourceSheet.PanelThickness,
                    _id = sourceSheet.Id,
                };

                if (resultSheet._objectsToFix != null)
                {
                    if (resultSheet._objectsToFix.Count > 0)
                    {
                        foreach (var curve in resultSheet._objectsToFix)
                        {
                            // The obstacles are moved by the new sheet's own shift so they stay
                            // lined up with its outline after it is moved to the origin.
                            bool bb = curve.Transform(Transform.Translation(resultSheet.Translation));
                        }
                    }
                }
                resultSheetList.Add(resultSheet);
                return resultSheetList;
            }


            CurveCombiner sr = new CurveCombiner(
                new[] { splitter, sheetCurve });
            sr.CombineByDifference();

            //полученный набор замкнутых контуров режущих кривых
            var cls = sr.ResultCurves.ToArray();
            // Pieces are returned only for a single outline or after more than 7 attempts.
            // Otherwise null tells the caller to retry.
            if (cls.Length == 1 || recursionCounter > 7) //если резание в плоскости XY невозможно
            {
                foreach (var curve in cls)
                {
                    if (curve != null)
                    {
                        var resultSheet = new RhinoNestSheet(curve, sourceSheet.SheetUnits, true)
                        {
                            Color = sourceSheet.Color,
                            Comments = sourceSheet.Comments,
                            Quantity = sourceSheet.Quantity,
                            PanelThickness = sourceSheet.PanelThickness,
                            _id = sourceSheet.Id,
                        };
                        resultSheetList.Add(resultSheet);
                    }
                }
            }
            else
            {
                return null; //если резание в плоскости XY невозможно
            }
            return resultSheetList;
        }

        /// <summary>
        /// Установка единиц измерения листа
        /// </summary>
        /// <param name="optionalSystem">система единиц измерения листа</param>
        private void SetUnitsSystem(UnitSystem optionalSystem = UnitSystem.None)
        {
            if (optionalSystem == UnitSystem.None)
            {
                SheetUnits = RhinoDoc.ActiveDoc.ModelUnitSystem;
            }
            else
            {
                SheetUnits = optionalSystem;
            }
            // The document units are switched for a moment just to read the unit abbreviation,
            // then put back.
            var temp = RhinoDoc.ActiveDoc.ModelUnitSystem;
            RhinoDoc.ActiveDoc.ModelUnitSystem = SheetUnits;
            SheetUnitsAbbreviation = RhinoDoc.ActiveDoc.GetUnitSystemName(true, false, true, true);
            RhinoDoc.ActiveDoc.ModelUnitSystem = temp;
        }
    }
}
