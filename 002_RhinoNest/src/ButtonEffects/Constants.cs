/*
 * Defines the string keys under which nesting options are named, plus an enumeration of six option
 * kinds numbered 0 to 5.
 */
namespace ButtonEffects
{
    /// <summary>
    /// Each value repeats its constant's name with a lowercase first letter, except
    /// DistanceTolerance, whose value keeps the capital D; code that looks these keys up must match
    /// that spelling exactly.
    /// </summary>
    internal static class NestingOptionNames
    {
        internal const string Di2i = "di2i";
        internal const string Di2s = "di2s";
        internal const string Ds2sX = "ds2sX";
        internal const string Ds2sY = "ds2sY";
        internal const string SheetsInRow = "sheetsInRow";
        internal const string TimeOut = "timeOut";
        internal const string Variants = "variants";
        internal const string Criterion = "criterion";
        internal const string AutomaticNesting = "automaticNesting";
        internal const string RectShape = "rectShape";
        internal const string DelOriginal = "delOriginal";
        internal const string LeftOver = "leftOver";
        internal const string FillHoles = "fillHoles";
        internal const string PolylineTolerance = "polylineTolerance";
        internal const string Optimize = "optimize";
        internal const string AngleTolerance = "angleTolerance";
        internal const string ExportTo = "exportTo";
        internal const string DistanceTolerance = "DistanceTolerance";
    }

    /// <summary>
    /// The numbers are fixed explicitly so casts between int and this enum stay stable; an unset
    /// field of this type reads as Value0.
    /// </summary>
    internal enum NestingOptionKind
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5
    }
}
