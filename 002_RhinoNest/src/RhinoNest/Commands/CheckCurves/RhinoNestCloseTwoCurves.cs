/*
 * Replaces two open curves with one closed curve. After a licence check, the user must pick
 * exactly two curves. Copies of their geometry are checked to be open and passed to
 * GeometryHelpers.TryCloseCurvePair. On success the joined curve is added with the first pick's
 * attributes and both originals are deleted. Otherwise a message is printed and the command fails,
 * leaving the document unchanged.
 */
namespace RhinoNest.Commands.CheckCurves
{
    using System;

    using Rhino;
    using Rhino.Commands;
    using Rhino.Geometry;
    using Rhino.Input.Custom;
    using Rhino.DocObjects;

    using ButtonEffects;
   
    [System.Runtime.InteropServices.Guid("d06c26c4-9db5-4f35-8761-8ae1b8f33002")]
    [CommandStyle(Style.ScriptRunner)]
    public class RhinoNestCloseTwoCurves : Command
    {
        public RhinoNestCloseTwoCurves()
        {
            Instance = this;
        }

        public static RhinoNestCloseTwoCurves Instance { get; private set; }

        public override string EnglishName => RNLocalization.Common.comRhinoNestCloseTwoCurves;
        public override string LocalName => RNLocalization.Localize.comRhinoNestCloseTwoCurves;
        
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            if (!RhinoNestPlugin.ThePlugin.licensing.IsLicensed()) // Проверка лиценз
            {
                RhinoApp.WriteLine(RNLocalization.Localize.sThereisaproblemoflicense);
                return Result.Failure;
            }

            // Group selection is allowed, and sub-object selection is off, so whole curves are
            // picked rather than their segments.
            GetObject go = new GetObject
            {
                GroupSelect = true,
                GeometryFilter = ObjectType.Curve,
                SubObjectSelect = false
            };
            go.SetCommandPrompt(RNLocalization.Localize.sSelect_two_curves_to_close);
            go.AcceptNothing(false);

            // Minimum and maximum are both 2, so exactly two curves are required. Only a Nothing
            // result returns here, and the count check below handles any other incomplete pick.
            if (go.GetMultiple(2, 2) == Rhino.Input.GetResult.Nothing)
            {
                return Result.Failure;
            }

            ObjRef[] objRefs = go.Objects(); // получаем массив объектов, переданных плагину для работы

            if (objRefs == null || objRefs.Length != 2)
            {
                RhinoApp.WriteLine(RNLocalization.Localize.sMust_be_two_open_curves);
                return Result.Failure;
            }

            var objRf1 = objRefs[0];
            var objRf2 = objRefs[1];

            // The geometry is duplicated so the closing helper works on copies, and the originals
            // stay untouched unless the join succeeds.
            Curve cSource1 = objRefs[0].Object().DuplicateGeometry() as Curve;
            Curve cSource2 = objRefs[1].Object().DuplicateGeometry() as Curve;
            
            if (cSource1 == null || cSource2 == null)
            {
                return Result.Failure;
            }

            // One closed curve is enough to reject the whole pair.
            if (cSource1.IsClosed || cSource2.IsClosed)
            {
                RhinoApp.WriteLine(RNLocalization.Localize.sMust_be_two_open_curves);
                return Result.Failure;
            }

            if (Geometry.GeometryHelpers.TryCloseCurvePair(cSource1, cSource2, out Curve joinedCurve))
            {
                // The new curve takes a copy of the first pick's attributes, so the order of
                // picking decides its layer and colour.
                Guid idJoinedCurves = RhinoDoc.ActiveDoc.Objects.Add(joinedCurve, objRf1.Object().Attributes.Duplicate());
                // The originals are deleted only after the joined curve has been added.
                RhinoDoc.ActiveDoc.Objects.Delete(new[] { objRf1.ObjectId, objRf2.ObjectId }, true);
                
                RhinoDoc.ActiveDoc.Views.Redraw();
                return Result.Success;
            }
            else 
            {
                RhinoApp.WriteLine(RNLocalization.Localize.sThere_is_a_problem_closing_this_two_curves);

                return Result.Failure;
            }

        }
    }
}
