/*
 * Checks whether the planar curves a user picks can be nested. After a licence check, the user
 * picks objects through a filter that lets only planar curves through. The picks go to
 * DocumentObjectSelection, and the IDs it accepts for nesting are compared with the IDs picked.
 * Picked objects it rejects turn red and the rest turn black, and a message gives the count of
 * rejected curves or says all are ready. Finally every selection in the document is cleared and
 * the views redraw.
 */
namespace RhinoNest.Commands.CheckCurves
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;
    using Rhino.Input.Custom;

    using RhinoKernel.NestingInput;

    /// <summary>
    /// Rhino identifies the command by this GUID, so changing it registers a different command.
    /// </summary>
    [System.Runtime.InteropServices.Guid("9c89f928-0b02-4310-aab6-6cb10c070c65")]
    public class RhinoNestCheckCurves : Command
    {
        public RhinoNestCheckCurves()
        {
            // The static Instance always refers to the most recently constructed command object.
            Instance = this;
        }

        public static RhinoNestCheckCurves Instance { get; private set; }

        public override string EnglishName => RNLocalization.Common.comRhinoNestCheckCurves;
        public override string LocalName => RNLocalization.Localize.comRhinoNestCheckCurves;

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            if (!RhinoNestPlugin.ThePlugin.licensing.IsLicensed()) 
            {
                RhinoApp.WriteLine(RNLocalization.Localize.sThereisaproblemoflicense);
                return Result.Failure;
            }

            ObjRef[] objRefs;

            // Only a Cancel result ends the command here. The filter passed in limits picks to
            // planar curves.
            if (RhinoGet.GetMultipleObjects(RNLocalization.Localize.sSelect_curves_to_check, false, GetGeometryFilter, out objRefs) == Result.Cancel)
            {
                return Result.Nothing;
            }

            List<RhinoObject> rhinoObjectsList = new List<RhinoObject>();
            foreach (var objRef in objRefs)
            {
                rhinoObjectsList.Add(objRef.Object());
            }

            // A HashSet is used, so an object referenced twice among the picks is checked and
            // recoloured once.
            var idsForSelectObjects = new HashSet<Guid>();
            rhinoObjectsList.ForEach(o => idsForSelectObjects.Add(o.Id));

            // The helper works on the active document rather than the doc parameter. Its
            // ObjectsToNest IDs are the set treated as valid.
            var ods = new DocumentObjectSelection(RhinoDoc.ActiveDoc);
            ods.AddObjects(rhinoObjectsList);
            var selectedObjectsIds = ods.ObjectsToNest.GetObjectIds(false).ToHashSet();

            // If the helper accepts nothing, no object is recoloured and no message is printed,
            // yet the command still clears the selection and reports success.
            if (selectedObjectsIds.Count > 0)
            {
                // For example, with picks A, B and C and accepted IDs {A, C}, this gives [B]. B
                // turns red, A and C turn black, and the message reports 1.
                var notCurvesIds = idsForSelectObjects.Where(c => !selectedObjectsIds.Contains(c)).ToList();
                var attrBlack = new ObjectAttributes { ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = Color.Black };
                var attrRed = new ObjectAttributes { ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = Color.Red };
                // The object's own attributes are copied so that only its colour settings change.
                Func<Guid, ObjectAttributes, bool> recolor = (element, colour) =>
                {
                    var attr = doc.Objects.Find(element).Attributes.Duplicate();
                    attr.ColorSource = colour.ColorSource;
                    attr.ObjectColor = colour.ObjectColor;
                    // The returned flag records whether the change was applied, and the callers
                    // below ignore it.
                    return doc.Objects.ModifyAttributes(element, attr, true);
                };
                if (notCurvesIds != null && notCurvesIds.Count > 0)
                {
                    foreach (Guid element in idsForSelectObjects)
                    {
                        if (notCurvesIds.Contains(element))
                        {
                            bool modAttr = recolor(element, attrRed);
                        }
                        else
                        {
                            bool modAttr = recolor(element, attrBlack);
                        }
                    }
                    RhinoApp.WriteLine(string.Format(RNLocalization.Localize.sThere_are__0__non_valid_curves_, notCurvesIds.Count));
                }
                else
                {
                    foreach (Guid element in idsForSelectObjects)
                    {
                        bool modAttr = recolor(element, attrBlack);
                    }
                    RhinoApp.WriteLine(RNLocalization.Localize.sThe_selected_curves_are_ready_to_nest);
                }
            }
            // Deselects every object in the document, not only the checked curves, before the
            // redraw shows the new colours.
            int unSelObj = doc.Objects.UnselectAll();
            doc.Views.Redraw();
            return Result.Success;
        }

        /// <summary>
        /// Accepts an object only if Rhino reports it as a curve and its geometry is a Curve that
        /// is planar within the active document's absolute tolerance.
        /// </summary>
        private bool GetGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex compIndex)
        {
            if (rhObject.ObjectType != ObjectType.Curve)
            {
                return false;
            }
            if (!(rhObject.Geometry is Curve curve))
            {
                return false;
            }
            return curve.IsPlanar(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance); 
        }
    }
}
