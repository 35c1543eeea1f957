// Stand-in for Grasshopper (the host's visual-programming add-on): the component base with its
// parameter server and the input/output parameter managers. Plain: no canvas, no preview; the
// parameters are registered once, when Params is first read (at the latest when first solved),
// and a component solves through GH_Solver.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public abstract class GH_Component : GH_ActiveObject
    {
        GH_ComponentParamServer m_params;
        GH_SolverRun m_run;

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(new GH_InstanceDescription(name, nickname, description, category, subCategory))
        {
        }

        public GH_ComponentParamServer Params
        {
            get
            {
                if (m_params == null)
                {
                    m_params = new GH_ComponentParamServer();
                    RegisterInputParams(new GH_InputParamManager(this));
                    RegisterOutputParams(new GH_OutputParamManager(this));
                }
                return m_params;
            }
        }

        public virtual bool IsPreviewCapable => false;

        public virtual void DrawViewportWires(IGH_PreviewArgs args)
        {
        }

        public virtual void DrawViewportMeshes(IGH_PreviewArgs args)
        {
        }

        // Adds the geometry of the last solution's outputs (groups give their members) to the
        // document and lists the new ids.
        public virtual void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
        {
            if (doc == null || m_run == null)
            {
                return;
            }
            foreach (IReadOnlyList<object> items in m_run.Outputs)
            {
                foreach (object item in items)
                {
                    foreach (GeometryBase geometry in Conversion.Geometries(item))
                    {
                        Guid id = doc.Objects.Add(geometry, att);
                        if (id != Guid.Empty)
                        {
                            obj_ids?.Add(id);
                        }
                    }
                }
            }
        }

        // With a solver attached (the component was solved by GH_Solver) an expiry with
        // recompute solves again with the same inputs; otherwise it only tells downstream.
        public override void ExpireSolution(bool recompute)
        {
            base.ExpireSolution(recompute);
            if (recompute)
            {
                m_run?.Solve();
            }
        }

        protected override void ExpireDownStreamObjects()
        {
            foreach (IGH_Param output in Params.Output)
            {
                foreach (IGH_Param recipient in output.Recipients)
                {
                    recipient.ExpireSolution(false);
                }
            }
        }

        protected virtual void BeforeSolveInstance()
        {
        }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        internal GH_SolverRun Run
        {
            set => m_run = value;
        }

        internal void CallBeforeSolveInstance() => BeforeSolveInstance();
        internal void CallSolveInstance(IGH_DataAccess access) => SolveInstance(access);
    }

    public class GH_ComponentParamServer
    {
        internal GH_ComponentParamServer()
        {
        }

        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public class GH_InputParamManager
    {
        readonly GH_Component m_owner;

        internal GH_InputParamManager(GH_Component owner)
        {
            m_owner = owner;
        }

        public IGH_Param this[int index] => m_owner.Params.Input[index];

        public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
        {
            ParamSetup.Describe(parameter, name, nickname, access);
            if (parameter is IGH_SolverParam solverParam)
            {
                solverParam.Owner = m_owner;
            }
            m_owner.Params.Input.Add(parameter);
            return m_owner.Params.Input.Count - 1;
        }

        public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default)
            => AddWithDefault(new Param_Boolean(), name, nickname, description, access, @default);

        public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access)
            => AddParameter(new Param_Curve(), name, nickname, description, access);

        public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access)
            => AddParameter(new Param_GenericObject(), name, nickname, description, access);

        public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access)
            => AddParameter(new Param_Geometry(), name, nickname, description, access);

        public int AddGroupParameter(string name, string nickname, string description, GH_ParamAccess access)
            => AddParameter(new Param_Group(), name, nickname, description, access);

        public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default)
        {
            var parameter = new Param_Integer();
            parameter.SetPersistentData(new GH_Integer(@default));
            return AddParameter(parameter, name, nickname, description, access);
        }

        public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default)
            => AddWithDefault(new Param_Number(), name, nickname, description, access, @default);

        public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access, Point3d @default)
            => AddWithDefault(new Param_Point(), name, nickname, description, access, @default);

        public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default)
            => AddWithDefault(new Param_String(), name, nickname, description, access, @default);

        public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Vector3d @default)
            => AddWithDefault(new Param_Vector(), name, nickname, description, access, @default);

        int AddWithDefault(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access, object @default)
        {
            ((IGH_SolverParam)parameter).Defaults.Add(@default);
            return AddParameter(parameter, name, nickname, description, access);
        }
    }

    public class GH_OutputParamManager
    {
        readonly GH_Component m_owner;

        internal GH_OutputParamManager(GH_Component owner)
        {
            m_owner = owner;
        }

        public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
        {
            ParamSetup.Describe(parameter, name, nickname, access);
            m_owner.Params.Output.Add(parameter);
            return m_owner.Params.Output.Count - 1;
        }

        public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access)
            => AddParameter(new Param_Geometry(), name, nickname, description, access);

        public int AddGroupParameter(string name, string nickname, string description, GH_ParamAccess access)
            => AddParameter(new Param_Group(), name, nickname, description, access);
    }

    static class ParamSetup
    {
        internal static void Describe(IGH_Param parameter, string name, string nickname, GH_ParamAccess access)
        {
            parameter.Name = name;
            parameter.NickName = nickname;
            parameter.Access = access;
        }
    }
}
