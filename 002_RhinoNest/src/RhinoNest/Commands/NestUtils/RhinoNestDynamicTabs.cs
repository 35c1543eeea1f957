using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Display;
using IXVANOR;

using ButtonEffects;
using RNLocalization;

namespace RhinoNest.Commands.NestUtils
{
    /// <summary>
    /// Rhino identifies this command by this GUID, so changing it makes Rhino treat it as a
    /// different command.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("D55A52C3-1094-48be-AADA-BF03D120AFCB")]
    public class RhinoNestDynamicTabs : Command
    {
        #region private constants

        #region User translation constants

        #endregion //#region User translation constants

        private const string
        _DYNAMICTABS = "DYNAMICTABS",
        // The plug-in's registry subkey, where the last values are kept.
        registrySubkey_NumberSpace = "RhinoNest4"
        ;
        #endregion //#region private constants

        public RhinoNestDynamicTabs()
        {
            // Rhino only creates one instance of each command class defined in a
            // plug-in, so it is safe to store a refence in a static property.
            Instance = this;
        }

        ///<summary>The only instance of this command.</summary>
        public static RhinoNestDynamicTabs Instance { get; private set; }

        ///<returns>The command name as it appears on the Rhino command line.</returns>
        public override string EnglishName
        {
            get { return Common.comRhinoNestDynamicTabs; }
        }

        ///<returns>The command name as it appears on the Rhino command line.</returns>
        public override string LocalName
        {
            get { return Localize.comRhinoNestDynamicTabs; }
        }

        /// <summary>
        /// Checks the licence, picks one curve, loops on a point pick so the tab length can be
        /// changed, then adds the previewed curves to the document.
        /// </summary>
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The licence is checked before any prompt, so an invalid licence never touches the
            // document.
            if (!RhinoNestPlugin.ThePlugin.licensing.IsValid())
            {
                RhinoApp.WriteLine(Localize.sThereisaproblemoflicense);
                return Result.Failure;
            }

            // Get 1st curve
            ObjRef curveObj;
            // Cancelling leaves curveObj null, so the null check below is what ends the command;
            // rc is not consulted.
            Result rc = RhinoGet.GetOneObject(Localize.sSelect_Curve, false, ObjectType.Curve, out curveObj);
            if (curveObj == null)
            {
                return Result.Failure;
            }
            //Rhino Geometry Curve
            Curve curve = curveObj.Object().Geometry as Curve;
            // The colour is read before the curve may be deleted, so the pieces that are not tabs
            // keep the original colour.
            Color origColor = curveObj.Object().Attributes.ObjectColor;
            if (curve == null)
            {
                return Result.Failure;
            }
            Geometry.GeometryHelpers.ValidationResult curveInfo;
            // The connect command calls the same check but passes false.
            if (!Geometry.GeometryHelpers.ValidateClosedCurve(curve, out curveInfo, true))
            {
                return Result.Failure;
            }
            // Stored so the mouse-move handler can rebuild the preview against this curve.
            _curve = curve;

            //Select Thickness of tabs by registry
            string thicknessValue = IXVANOR.Register.LoadOnCu(registrySubkey_NumberSpace, _DYNAMICTABS);
            // A missing or empty stored value falls back to 3. The value is saved in invariant
            // culture, so "2.5" reads back as 2.5 on any locale.
            double thickness = !string.IsNullOrEmpty(thicknessValue) ? Convert.ToDouble(thicknessValue, CultureInfo.InvariantCulture) : 3d;
            // Create a new OptionDouble with an initial value, limits, 
            // and allow text entry
            OptionDouble thickOption = new OptionDouble(thickness, true,
                                                        doc.ModelAbsoluteTolerance);
            // Kept in a field because the mouse-move handler reads CurrentValue on every move.
            _thickOption = thickOption;


            // Deside to remove or not 1st curve
            OptionToggle removeOption = new OptionToggle(true, Localize.sNo, Localize.sYes);



            // Create the getter class
            _picArray = new Curve[3];
            GetPoint gp = new GetPoint();

            // Add options
            int thickOptionIndex = gp.AddOptionDouble(Localize.sLength, ref thickOption);
            int removeIndex = gp.AddOptionToggle(Localize.sDeleteOriginalWithoutSpaces, ref removeOption);

            // Constrain Move tabs points to 1st curve
            gp.Constrain(curve, false);

            // Make sure any currently selected objects are unselected so that they
            // do not appear in our nice dynamic feedback
            doc.Objects.UnselectAll();

            // Set up the mouse events
            gp.MouseMove += GetPointOnMouseMove_Event;
            // MouseMove rebuilds _picArray and DynamicDraw draws it, so they must be subscribed
            // before the first Get.
            gp.DynamicDraw += GetPointOnDynamicDraw_Event; ;

            // Variable to keep track of the get result
            GetResult getRc = GetResult.Option;

            // Current thickness of the tabs
            while (getRc == GetResult.Option)
            {
                // Perform the get operation. This will prompt the user to input a point,
                // but also allow for command line option definition
                gp.ClearCommandOptions();
                int thickIdx = gp.AddOptionDouble(Localize.sLength, ref thickOption);
                removeIndex = gp.AddOptionToggle(Localize.sDeleteOriginalWithoutSpaces, ref removeOption);
                // Picking an option returns Option and keeps the loop going; a point, cancel or
                // nothing ends it.
                getRc = gp.Get();

                // The length is capped at the curve length. For example, 150 on a curve 100 long
                // becomes 100, and 100 is what gets saved.
                if (thickOption.CurrentValue >= curve.GetLength())
                {
                    thickOption.CurrentValue = curve.GetLength();
                }
                //Save to Registry
                IXVANOR.Register.SaveOnCu(registrySubkey_NumberSpace, _DYNAMICTABS, thickOption.CurrentValue.ToString(CultureInfo.InvariantCulture));//registry
            }


            // Cancel
            if (getRc == GetResult.Cancel) { return Result.Failure; }

            // A picked or typed point rebuilds the pieces at that point.
            if (getRc == GetResult.Point)
            {
                Geometry.GeometryHelpers.TrySplitAroundPoint(_curve, gp.Point(), thickOption.CurrentValue, out _picArray);
            }

            // Fails when there are no pieces or the tab slot was never filled.
            if (_picArray.Any() == false || _picArray[0] == null)
            {
                return Result.Failure;
            }

            //Attributes
            ObjectAttributes attribTabs = new ObjectAttributes()
            {
                ObjectColor = Color.Chartreuse,
                ColorSource = ObjectColorSource.ColorFromObject
            };
            // Slot 0 is the tab and stays chartreuse as in the preview; the other slots keep the
            // selected curve's colour.
            ObjectAttributes attribPic = new ObjectAttributes()
            {
                ObjectColor = origColor,
                ColorSource = ObjectColorSource.ColorFromObject
            };

            //Draw and Add first tab
            var id0 = doc.Objects.AddCurve(_picArray[0], attribTabs);

            //Pic
            for (int i = 1; i < _picArray.Length; i++)
            {
                // These curves come from the point returned by Get, or from the last mouse move.
                Curve cr = _picArray[i];
                if (cr == null) { continue; }
                var id1 = doc.Objects.AddCurve(cr, attribPic);
            }

            // Remove 1st curve
            if (removeOption.CurrentValue)
            {
                // Deletion happens only after the new curves are added.
                bool removeCurve = doc.Objects.Delete(curveObj, true);
            }

            doc.Views.Redraw();
            return Result.Success;
        }
        #region Private Methods

        /// <summary>
        /// Slot 0 holds the tab curve and slots 1 and up hold the remaining pieces.
        /// </summary>
        private Curve[] _picArray;//نقاط کانتور
        private Curve _curve;
        private OptionDouble _thickOption;

        #region GetPoint Events for Dynamic Previewing


        void GetPointOnMouseMove_Event(object sender, GetPointMouseEventArgs e)
        {
            // Replaces _picArray on every move; the result flag is ignored.
            bool b = Geometry.GeometryHelpers.TrySplitAroundPoint(_curve, e.Point, _thickOption.CurrentValue, out _picArray);
        }

        void GetPointOnDynamicDraw_Event(Object sender, GetPointDrawEventArgs e)
        {
            // Only the tab slot is previewed.
            GeometryPreview.DrawCurves(_picArray[0], e, System.Drawing.Color.Chartreuse, 1);
        }
        #endregion GetPoint Events for Dynamic Previewing

        #endregion Private Methods
    }

    


}
