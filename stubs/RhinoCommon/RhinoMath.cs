// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.RhinoMath and the Rhino.UnitSystem enum.
// Plain: only the helpers and units the project uses; the "unset" constants are internal.
using System;

namespace Rhino
{
    // RhinoCommon's numeric values (documents store the unit system as an integer).
    public enum UnitSystem
    {
        None = 0,
        Microns = 1,
        Millimeters = 2,
        Centimeters = 3,
        Meters = 4,
        Kilometers = 5,
        Microinches = 6,
        Mils = 7,
        Inches = 8,
        Feet = 9,
        Miles = 10,
        CustomUnits = 11,
        Angstroms = 12,
        Nanometers = 13,
        Decimeters = 14,
        Dekameters = 15,
        Hectometers = 16,
        Megameters = 17,
        Gigameters = 18,
        Yards = 19,
        PrinterPoints = 20,
        PrinterPicas = 21,
        NauticalMiles = 22,
        AstronomicalUnits = 23,
        LightYears = 24,
        Parsecs = 25,
        Unset = 255,
    }

    public static class RhinoMath
    {
        // The host's marker for "no value" and its usual small tolerances.
        internal const double UnsetValue = -1.23432101234321e+308;
        internal const double ZeroTolerance = 2.3283064365386963e-10;
        internal const double SqrtEpsilon = 1.490116119385e-8;

        internal static bool IsValidDouble(double x)
        {
            return x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x);
        }

        public static int Clamp(int value, int bound1, int bound2)
        {
            int min = Math.Min(bound1, bound2), max = Math.Max(bound1, bound2);
            return value < min ? min : value > max ? max : value;
        }

        public static double Clamp(double value, double bound1, double bound2)
        {
            double min = Math.Min(bound1, bound2), max = Math.Max(bound1, bound2);
            return value < min ? min : value > max ? max : value;
        }

        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        // Factor that converts a length in "from" units into "to" units. None, custom or unset
        // units convert with 1.
        public static double UnitScale(UnitSystem from, UnitSystem to)
        {
            double a = MetersPerUnit(from), b = MetersPerUnit(to);
            if (double.IsNaN(a) || double.IsNaN(b))
            {
                return 1.0;
            }
            return a / b;
        }

        static double MetersPerUnit(UnitSystem u)
        {
            switch (u)
            {
                case UnitSystem.Angstroms: return 1e-10;
                case UnitSystem.Nanometers: return 1e-9;
                case UnitSystem.Microns: return 1e-6;
                case UnitSystem.Millimeters: return 1e-3;
                case UnitSystem.Centimeters: return 1e-2;
                case UnitSystem.Decimeters: return 1e-1;
                case UnitSystem.Meters: return 1.0;
                case UnitSystem.Dekameters: return 1e1;
                case UnitSystem.Hectometers: return 1e2;
                case UnitSystem.Kilometers: return 1e3;
                case UnitSystem.Megameters: return 1e6;
                case UnitSystem.Gigameters: return 1e9;
                case UnitSystem.Microinches: return 0.0254e-6;
                case UnitSystem.Mils: return 0.0254e-3;
                case UnitSystem.Inches: return 0.0254;
                case UnitSystem.Feet: return 0.3048;
                case UnitSystem.Yards: return 0.9144;
                case UnitSystem.Miles: return 1609.344;
                case UnitSystem.PrinterPoints: return 0.0254 / 72.0;
                case UnitSystem.PrinterPicas: return 0.0254 / 6.0;
                case UnitSystem.NauticalMiles: return 1852.0;
                case UnitSystem.AstronomicalUnits: return 1.495978707e11;
                case UnitSystem.LightYears: return 9.4607304725808e15;
                case UnitSystem.Parsecs: return 3.08567758149137e16;
                default: return double.NaN;
            }
        }
    }
}
