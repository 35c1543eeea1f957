/*
 * Summarises one nested sheet: how many parts were placed, their combined area, the sheet's
 * rounded size and area, and the share of the sheet the parts cover as a percentage. All figures
 * are computed once, in the constructor, from the sheet result and the object manager that holds
 * each part's external curve.
 */
using System;
using Rhino.Geometry;
namespace RhinoNestKernel.Nesting
{
    public class RhinoNestProject
    {
        /// <summary>
        /// Public and writable, but the statistics are not recomputed if this field is replaced
        /// after construction.
        /// </summary>
        public SheetResults ResultSheet;
        private const int RoundingDigits = 2;
        private int countObjects;
        private double optimitzation;
        private double panelArea;
        private SheetUserInfo panelSize;
        private double totalAreaObjects;
        public RhinoNestProject(
           SheetResults
           resultSheet,
           ObjectManager
           objects)
        {
            ResultSheet = resultSheet;
            ComputeStatistics(objects);
        }
        public int CountObjects
        {
            get
            {
                return countObjects;
            }
            private set
            {
                countObjects = value;
            }
        }
        public double Optimitzation
        {
            get
            {
                return optimitzation;
            }
            private set
            {
                optimitzation =
                value;
            }
        }
        public double PanelArea
        {
            get
            {
                return
                panelArea;
            }
            private set
            {
                panelArea =
                value;
            }
        }
        public SheetUserInfo PanelSize
        {
            get
            {
                return
                panelSize;
            }
            private set
            {
                panelSize =
                value;
            }
        }
        public double TotalAreaObjects
        {
            get
            {
                return
                totalAreaObjects;
            }
            private set
            {
                totalAreaObjects =
                value;
            }
        }
        private void ComputeStatistics(ObjectManager objects)
        {
            // With no object results every statistic keeps its default: zero count and areas, and
            // PanelSize never assigned.
            if (ResultSheet.ObjectsResults == null)
            {
                return;
            }
            CountObjects = ResultSheet.ObjectsResults.Length;
            TotalAreaObjects = 0.0;
            foreach (RhinoNestKernel.Kernel.Nesting.ResultKernel result in ResultSheet.ObjectsResults)
            {
                // ItemIdent indexes the source object, whose external curve area is summed;
                // Compute returns null when the area cannot be computed, and such parts are
                // skipped.
                AreaMassProperties properties =
                AreaMassProperties.
                Compute(objects.Objects[result.ItemIdent].
                ExternalCurve);
                if (properties != null)
                {
                    // Taking the absolute value keeps each part's contribution non-negative.
                    TotalAreaObjects +=
                    System.Math.Abs(properties.Area);
                }
            }
            TotalAreaObjects =
            System.Math.Round(TotalAreaObjects, 2);
            PanelSize =
            new SheetUserInfo(System.Math.Round(ResultSheet.Sheet.LenX(), 2),
           System.Math.Round(ResultSheet.Sheet.LenY(), 2));
            PanelArea =
            System.Math.Round(ResultSheet.Sheet.AreaFromCurve(), 2);
            // Uses the rounded totals: 50 units of part area on a 200 unit panel gives 25. A zero
            // panel area gives infinity or NaN rather than an exception, since this is double
            // division.
            Optimitzation = 100.0 * TotalAreaObjects / PanelArea;
        }
    }
}
