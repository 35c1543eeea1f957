/*
 * Turns Grasshopper component inputs into nesting data. One extension method checks the product
 * license and reports failures on the calling component. The other folds a mixed list of inputs
 * into a single ObjectManager, handling each input kind separately. Managers and wrapped nest
 * objects are merged directly and geometry groups are converted in place, while loose breps,
 * meshes and curves are buffered and converted together at the end.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using rn_grasshopper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RhinoNestHelpers
{
    //static core class
    static class NestingHelpers
    {
        /* Validates the license.
         * In addition, this function informs the user in case an invalid setup is found.
         */
        internal static bool ValidateLicense(this GH_Component comp)
        {          
            // Stays false unless validation returns normally, so a thrown
            // InvalidOperationException also reaches the invalid-license message below; the
            // component then shows two errors, the exception text and the localized one.
            bool __temp__ = false;

            try
            {
                __temp__ = ProductLicense.Instance.Validator.IsValid();
            }
            catch (System.InvalidOperationException ex)
            {
                comp.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
            }

            if (!__temp__)
            {
                comp.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, RNLocalization.Localize.sRhinoNest_Invalid_License);
            }


            return __temp__;
        }
        /* Create an ObjectManager from a list of valid nesting objects or
         * an ObjectManager.
         */
        internal static bool CollectNestingObjects(List<object> __objs, out RhinoNestKernel.ObjectManager tempOM)
        {
            var __result = new RhinoNestKernel.ObjectManager();
            // The out value is cleared first, so a null or empty input list leaves the caller with
            // no manager and a false result.
            tempOM = null;

            if (__objs == null || __objs.Count == 0)
            {
                return false;
            }

            var __inputNestingObjList = new List<RhinoKernel.NestingInput.InputItem>();

            // Items of any type not matched below are skipped without a message.
            __objs.ForEach(o =>
            {
                if (o is RhinoNestKernel.ObjectManager)
                {
                    __result.Join(o as RhinoNestKernel.ObjectManager);
                }
                else if (o is gh_goo_RhinoNestObject)
                {
                    __result.Add((o as gh_goo_RhinoNestObject).Value);
                }
                else if (o is Grasshopper.Kernel.Types.GH_GeometryGroup)
                {
                    var __goo = o as Grasshopper.Kernel.Types.GH_GeometryGroup;
                    var __geometry = new List<GeometryBase>();
                    foreach (var g in __goo.Objects)
                    {
                        GeometryBase geom;
                        // Each member geometry is duplicated before casting, so the nest objects
                        // built from it do not share instances with the upstream Grasshopper data;
                        // members that do not cast to GeometryBase are dropped.
                        if (g.DuplicateGeometry().CastTo<GeometryBase>(out geom))
                        {
                            __geometry.Add(geom);
                        }
                    }

                    var __tempObjs = RhinoNestKernel.Kernel.Items.RhinoNestObject.CreateFromGeometry(__geometry);

                    // A null result from CreateFromGeometry means the group produced nothing, and
                    // it is skipped.
                    if (__tempObjs != null)
                    {
                        var __j = __result.Add(__tempObjs);
                    }

                }
                else if (o is Grasshopper.Kernel.Types.GH_Brep || o is Grasshopper.Kernel.Types.GH_Mesh || o is Grasshopper.Kernel.Types.GH_Curve)
                {
                    if (o is Grasshopper.Kernel.Types.GH_Brep)
                    {
                        // Each buffered item keeps the goo's document reference id next to its
                        // geometry value, so the selection receives both.
                        __inputNestingObjList.Add(new RhinoKernel.NestingInput.InputItem()
                        {
                            Id = ((o as Grasshopper.Kernel.Types.GH_Brep) as Grasshopper.Kernel.Types.GH_GeometricGoo<Brep>).ReferenceID,
                            Geometry = ((o as Grasshopper.Kernel.Types.GH_Brep) as Grasshopper.Kernel.Types.GH_Goo<Brep>).Value
                        });
                    }
                    else if (o is Grasshopper.Kernel.Types.GH_Mesh)
                    {
                        __inputNestingObjList.Add(new RhinoKernel.NestingInput.InputItem()
                        {
                            Id = ((o as Grasshopper.Kernel.Types.GH_Mesh) as Grasshopper.Kernel.Types.GH_GeometricGoo<Mesh>).ReferenceID,
                            Geometry = ((o as Grasshopper.Kernel.Types.GH_Mesh) as Grasshopper.Kernel.Types.GH_Goo<Mesh>).Value
                        });
                    }
                    else if (o is Grasshopper.Kernel.Types.GH_Curve)
                    {
                        __inputNestingObjList.Add(new RhinoKernel.NestingInput.InputItem()
                        {
                            Id = ((o as Grasshopper.Kernel.Types.GH_Curve) as
                            Grasshopper.Kernel.Types.GH_GeometricGoo<Curve>).ReferenceID,
                            Geometry = ((o as Grasshopper.Kernel.Types.GH_Curve) as Grasshopper.Kernel.Types.GH_Goo<Curve>).Value
                        });
                    }
                }
            });

            // Loose breps, meshes and curves are converted in one batch after the loop, so their
            // objects are joined after all managers, nest objects and groups, whatever their
            // position in the input list.
            var __objMan = new RhinoKernel.NestingInput.DocumentObjectSelection();
            __objMan.AddObjects(__inputNestingObjList);

            // The null-conditional test skips the join when the selection produced no
            // ObjectsToNest or an empty one.
            if (__objMan.ObjectsToNest?.Objects.Count > 0)
            {
                __result.Join(__objMan.ObjectsToNest);
            }

            // The manager is handed out even when empty, so a false return can come with a
            // non-null tempOM; true requires at least one collected object.
            tempOM = __result;

            return tempOM?.Objects.Count > 0;
        }
    }
}
