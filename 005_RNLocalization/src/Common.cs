namespace RNLocalization
{
    /// <summary>
    ///   Culture-invariant texts: the English command names (one word each, as the host requires)
    ///   and the host scripts that the commands run.
    /// </summary>
    public static class Common
    {
        public const string comRhinoNest = "RhinoNest";
        public const string comRhinoNestAbout = "RhinoNestAbout";
        public const string comRhinoNestCheckCurves = "RhinoNestCheckCurves";
        public const string comRhinoNestCloseTwoCurves = "RhinoNestCloseTwoCurves";
        public const string comRhinoNestConnect = "RhinoNestConnect";
        public const string comRhinoNestDynamicTabs = "RhinoNestDynamicTabs";
        public const string comRhinoNestExportHPGL = "RhinoNestExportHPGL";
        public const string comRhinoNestExportSVG = "RhinoNestExportSVG";
        public const string comRhinoNestHelp = "RhinoNestHelp";
        public const string comRhinoNestImport = "RhinoNestImport";
        public const string comRhinoNestList = "RhinoNestList";
        public const string comRhinoNestOffset = "RhinoNestOffset";
        public const string comRhinoNestRemap = "RhinoNestRemap";
        public const string comRhinoNestSlice3D = "RhinoNestSlice3D";
        public const string comRhinoNestTabsByCurves = "RhinoNestTabsByCurves";
        public const string comRhinoNestRaster2Vector = "RhinoNestRaster2Vector";

        /// <summary>Zooms every viewport to the selected objects.</summary>
        public const string comRhinoNestZoomSelAll = "_-Zoom _All _Selected";
    }
}
