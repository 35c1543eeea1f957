using System;
using System.Drawing;
using System.Globalization;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using IXVANOR;
using RNLocalization;
using ButtonEffects;
using System.Linq;

namespace RhinoNest.Commands.Connect
{
    /// <summary>
    /// Rhino identifies this command by this GUID, so changing it makes Rhino treat it as a
    /// different command.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("DC806566-B346-439e-9A05-11E2CC9E122A")]
    public class RhinoNestConnect : Command
    {

        #region private constants

        #region User translation constants


        #endregion //#region User translation constants
        private const string
            // Default values and constants
            ConnectThickness = "ConnectThickness",
            // The plug-in's registry subkey, where the last values are kept.
            registrySubkey_NumberSpace = "RhinoNest4";

        #endregion //#region private constants

        public RhinoNestConnect()
        {
            // Rhino only creates one instance of each command class defined in a
            // plug-in, so it is safe to store a refence in a static property.
            Instance = this;
        }

        ///<summary>The only instance of this command.</summary>
        public static RhinoNestConnect Instance { get; private set; }

        ///<returns>The command name as it appears on the Rhino command line.</returns>
        public override string EnglishName
        {
            get { return Common.comRhinoNestConnect; }
        }

        ///<returns>The command name as it appears on the Rhino command line.</returns>
        public override string LocalName
        {
            get { return Localize.comRhinoNestConnect; }
        }

        /// <summary>
        /// Picks two distinct curves, then a point on the second one, and replaces both curves with
        /// one blended path.
        /// </summary>
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            if (!RhinoNestPlugin.ThePlugin.licensing.IsValid())
            {
                RhinoApp.WriteLine(Localize.sThereisaproblemoflicense);
                return Result.Failure;
            }
            Guid id0;
            // Get 1st curve
            curve0 = GetLine(Localize.sSelect_Curve, out id0);
            // A null curve or an empty id means nothing usable was picked.
            if (curve0 == null || id0 == Guid.Empty)
            {
                return Result.Failure;
            }

            // Unselects the first curve so the second prompt does not take it as a preselected
            // object.
            doc.Objects.Select(id0, false);

            // Get 2nd curve
            Guid id1;
            curve1 = GetLine(Localize.sSelect_second_curve, out id1);
            if (curve1 == null || id1 == Guid.Empty)
            {
                return Result.Failure;
            }


            //if id1 and id2 are same
            if (id0 == id1)
            {
                return Result.Failure;
            }


            //Get value from registry
            double valueReg;
            // If the stored value is missing or unparsable, valueReg is left at 0.
            bool b = double.TryParse(IXVANOR.Register.LoadOnCu(registrySubkey_NumberSpace, ConnectThickness), NumberStyles.Float, CultureInfo.InvariantCulture, out valueReg);
            // Create a new OptionDouble with an initial value, limits, 
            // and allow text entry
            OptionDouble optionThickness = new OptionDouble(valueReg, true,
                                                            doc.ModelAbsoluteTolerance);



            // Create the getter class
            _picArray = new Curve[3];
            GetPoint gp = new GetPoint();
            // Add options
            int thicknessOptionIndex = gp.AddOptionDouble(Localize.sThickness, ref optionThickness);

            // Constrain Connection point to 2nd curve
            gp.Constrain(curve1, false);
            // Set up the mouse events
            _thicknessOption = optionThickness;

            gp.MouseMove += GetPointOnMouseMove_Event;
            gp.DynamicDraw += GetPointOnDynamicDraw_Event; ;

            // Variable to keep track of the get result
            GetResult getRc;

            // Current thickness of curve
            while (true)
            {
                // Perform the get operation. This will prompt the user to input a point,
                // but also allow for command line option definition
                getRc = gp.Get();

                // Only an option change repeats the prompt; a point, cancel or nothing ends the
                // loop.
                if (getRc != GetResult.Option)
                    break;
            }


            // Cancel
            if (getRc == GetResult.Cancel) { return Result.Cancel; }
            if (getRc != GetResult.Point) { return Result.Nothing; }

            // The lines are rebuilt at the picked or typed point rather than taken from the last
            // preview; a failed build leaves them null, so the join below fails.
            Geometry.GeometryHelpers.TryBuildSplitCurves(curve0, curve1, gp.Point(), Rhino.RhinoMath.Clamp(optionThickness.CurrentValue, doc.ModelAbsoluteTolerance, double.MaxValue), out _picArray);

            // Only slots 0 and 2 of the lines are passed to the blend.
            Curve path = Geometry.GeometryHelpers.JoinEndpointCurves(curve0, curve1, _picArray[0], _picArray[2]);

            //Draw
            if (path == null)
            {
                return Result.Failure;
            }

            // The path is added before the originals are deleted, so a null path leaves both
            // curves in place.
            Guid pathid = doc.Objects.AddCurve(path);

            doc.Objects.Delete(new Guid[] { id0, id1 }, true);
            doc.Views.Redraw();

            // The thickness is saved only after a successful connection, unlike the tab length,
            // which is saved on every prompt.
            IXVANOR.Register.SaveOnCu(registrySubkey_NumberSpace, ConnectThickness, optionThickness.CurrentValue.ToString(CultureInfo.InvariantCulture));//registry

            return Result.Success;

        }

        #region Private Methods

        //نقاط کانتور تاب های جدید
        private Curve[] _picArray;
        /// <summary>
        /// Kept in fields so the mouse-move handler can read both curves.
        /// </summary>
        private Curve curve0;
        private Curve curve1;
        private OptionDouble _thicknessOption;

        /// <summary>
        /// Gets a curve and its id.
        /// </summary>
        private static Curve GetLine(string prompt, out Guid Id)
        {

            ObjRef objectRef;
            // Accepts an empty pick; a null objectRef is how "nothing picked" is detected.
            Result rc = RhinoGet.GetOneObject(prompt, true,
                        new GetObjectGeometryFilter(GetLineFilter), out objectRef);

            // Set before any return, because the out parameter must be assigned on every path.
            Id = Guid.Empty;
            if (objectRef == null)
            {
                return null;
            }

            Id = objectRef.ObjectId;
            return objectRef.Object().Geometry as Curve;

        }
        #endregion Private Methods

        /// <summary>
        /// Used to filter selection for the RhinoGet.GetObjectGeometryFilter
        /// </summary>
        static bool GetLineFilter(RhinoObject obj, GeometryBase geo, ComponentIndex compIndex)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.Geometry == null)
            {
                return false;
            }

            if (!(obj.Geometry is Curve))
            {
                return false;
            }

            Geometry.GeometryHelpers.ValidationResult curveInfo;
            // The tabs command passes true to this check.
            return Geometry.GeometryHelpers.ValidateClosedCurve(obj.Geometry as Curve, out curveInfo, false);
        }

        #region GetPoint Events for Dynamic Previewing
        void GetPointOnMouseMove_Event(object sender, GetPointMouseEventArgs e)
        {
            // Thickness is clamped to at least the model absolute tolerance. It reads the active
            // document, not the doc passed to RunCommand.
            bool b = Geometry.GeometryHelpers.TryBuildSplitCurves(curve0, curve1, e.Point, Rhino.RhinoMath.Clamp(_thicknessOption.CurrentValue, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, double.MaxValue), out _picArray);
        }

        void GetPointOnDynamicDraw_Event(Object sender, GetPointDrawEventArgs e)
        {
            // The whole array is previewed, unlike the tabs command, which draws only slot 0.
            GeometryPreview.DrawCurves(_picArray, e, System.Drawing.Color.OldLace, 1);
        }
        #endregion GetPoint Events for Dynamic Previewing
    }
}
