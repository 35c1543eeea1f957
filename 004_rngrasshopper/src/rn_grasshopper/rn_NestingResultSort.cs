/*
 * Lays nested sheet results out in a grid and outputs moved copies. Each incoming geometry group
 * is placed so the top-left corner of its first object's bounding box lands on a running cursor.
 * The cursor starts at the origin input and advances right by the sheet width plus the X gap.
 * After the configured count it wraps to a new row, dropping by the tallest sheet of that row plus
 * the Y gap. The field defaults serve both as parameter defaults and as fallbacks when an input is
 * not read.
 */
using RhinoNestHelpers;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using RhinoNestKernel.Nesting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace rn_grasshopper
{
    public class rn_NestingResultSort : GH_Component
    {
        #region GrasshopperInfo
        const string _iName = "rn_NestingResultSort";
        const string _iNickname = "Sort";
        const string _iDescription = "Sort and bake nesting solution";
        #endregion

        #region Variables
        /// <summary>
        /// Defaults for the inputs; SolveInstance copies them to locals and never writes back, so
        /// they stay fixed between solves.
        /// </summary>
        int _itemXRow = 3;
        double _xDist = 1.5;
        double _yDist = 1.5;
        #endregion

        #region Constant Variables
        const string _cn_itemXRow = "itemXrow";
        const string _cn_inputSolution = "NestingSolution";
        const string _cn_origin = "StartPoint";
        const string _cn_outputSolution = "NestingSolution";
        const string _cn_xDist = "xDist";
        const string _cn_yDist = "yDist";
        #endregion

        public rn_NestingResultSort()
          : base(_iName, _iNickname, _iDescription,
              "RhinoNest",
                "Nesting")
        {

        }

        public override Guid ComponentGuid
        {
            // This fixed GUID identifies the component type in saved Grasshopper definitions, so
            // it must keep this value.
            get { return new Guid("D1C77015-1B40-4810-B4E4-5A02472D156B"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ImageResources.ICO_RN_Matrix;
            }
        }

        public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
        {
            base.BakeGeometry(doc, att, obj_ids);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter(_cn_origin, "Origin", "First sheet position (Top, left corner)",
                GH_ParamAccess.item, Point3d.Origin);
            pManager.AddIntegerParameter(_cn_itemXRow, "#itXRow", "Items per Row", GH_ParamAccess.item,
                _itemXRow);
            pManager.AddNumberParameter(_cn_xDist, "xD", "Distance between sheets in X", GH_ParamAccess.item,
                _xDist);
            pManager.AddNumberParameter(_cn_yDist, "yD", "Distance between sheets in Y", GH_ParamAccess.item,
                _yDist);
            pManager.AddGroupParameter(_cn_inputSolution, "Input", "Sheet results", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGroupParameter(_cn_outputSolution, "Input", "Sheet results", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ClearRuntimeMessages();

            var __data = new List<Grasshopper.Kernel.Types.GH_GeometryGroup>();
            // A failed read and an empty list get different warnings, but both end the solve below
            // without setting the output.
            if (!DA.GetDataList<Grasshopper.Kernel.Types.GH_GeometryGroup>(_cn_inputSolution, __data))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Missing mandatory input");
            }
            else if (__data.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Empty solution list");
            }


            if (__data.Count == 0)
            {
                return;
            }

            Point3d __startPoint = Point3d.Origin;
            DA.GetData<Point3d>(_cn_origin, ref __startPoint);
            int __itemXRow = _itemXRow;
            double __xDist = _xDist;
            double __yDist = _yDist;

            bool dbs = DA.GetData<int>(_cn_itemXRow, ref __itemXRow);
            bool dbx = DA.GetData<double>(_cn_xDist, ref __xDist);
            bool dby = DA.GetData<double>(_cn_yDist, ref __yDist);

            var __iterator = __data.GetEnumerator();
            List<Grasshopper.Kernel.Types.IGH_GeometricGoo> __result = new List<Grasshopper.Kernel.Types.IGH_GeometricGoo>();

            int __itemCounter = 0;
            double __yMax = 0;
            var __curPoint = __startPoint;
            while (__iterator.MoveNext())
            {
                // Only the first object of each group decides placement and size; other objects in
                // the group still move with it but do not affect spacing.
                var __bb = __iterator.Current.Objects[0].GetBoundingBox(Transform.Identity);
                // The anchor is the box's top-left corner with Z forced to zero, so besides
                // aligning X and Y the translation shifts each group by the start point's Z.
                var __minPoint = new Point3d(__bb.Min.X, __bb.Max.Y, 0);
                var __trans = Transform.Translation(__curPoint - __minPoint);
                // The group is duplicated before transforming, leaving the input data untouched.
                __result.Add(__iterator.Current.DuplicateGeometry().Transform(__trans));

                // Row height is the tallest sheet of the current row; it is reset when a row ends.
                __yMax = Math.Max(__yMax, __bb.Max.Y - __bb.Min.Y);
                __itemCounter++;

                // With itemXRow 3, xDist 1.5, yDist 1.5 and 10 by 5 sheets from origin (0,0),
                // sheets land at X 0, 11.5 and 23; the cursor then returns to X 0 and drops to Y
                // -6.5. A value of zero or less never matches the counter, which is at least one
                // here, so every sheet stays in one row.
                if (__itemCounter == __itemXRow)
                {
                    __itemCounter = 0;
                    __curPoint.X = __startPoint.X;
                    __curPoint.Y -= __yMax + __yDist;
                    __yMax = 0;
                }
                else
                {
                    // Width comes from the sheet just placed, so rows with mixed sheet widths
                    // still keep an exact xDist gap between neighbours.
                    __curPoint.X += __bb.Max.X - __bb.Min.X + __xDist;
                }
            }

            // Sets the moved copies as the output, in input order.
            var __setMethodRes = DA.SetDataList(_cn_outputSolution, __result);
        }

    }
}
