// Stand-in for Grasshopper (the host's visual-programming add-on): parameters, the inputs and
// outputs of a component. Each keeps its name, access, whether it may stay empty, its default
// (persistent) data, and converts the items given to it into its own type. Plain: no canvas, no
// wires (Recipients stays empty), no prompts.
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public interface IGH_Param : IGH_ActiveObject
    {
        string Name { get; set; }
        string NickName { get; set; }
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        IList<IGH_Param> Recipients { get; }
    }

    // What the solver needs of a parameter, kept off the public surface.
    internal interface IGH_SolverParam
    {
        GH_Component Owner { set; }
        List<object> Defaults { get; }
        IEnumerable<object> DefaultData();
        bool TryConvert(object source, out object result);
    }

    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_SolverParam where T : class, IGH_Goo
    {
        readonly List<IGH_Param> m_recipients = new List<IGH_Param>();
        readonly List<object> m_defaults = new List<object>();
        GH_Component m_owner;

        protected GH_Param(GH_InstanceDescription tag) : base(tag)
        {
        }

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public IList<IGH_Param> Recipients => m_recipients;

        protected virtual T InstantiateT()
        {
            return Activator.CreateInstance<T>();
        }

        // An input parameter that expires takes its component along.
        public override void ExpireSolution(bool recompute)
        {
            base.ExpireSolution(recompute);
            m_owner?.ExpireSolution(recompute);
        }

        protected override void ExpireDownStreamObjects()
        {
            foreach (IGH_Param recipient in m_recipients)
            {
                recipient.ExpireSolution(false);
            }
        }

        // The data used when the input is given nothing.
        internal virtual IEnumerable<object> DefaultData()
        {
            return m_defaults;
        }

        // An item of this parameter's type as it is, else a new T cast from the item.
        internal virtual bool TryConvert(object source, out object result)
        {
            result = source;
            if (source == null)
            {
                return false;
            }
            if (source is T)
            {
                return true;
            }
            if (typeof(T).IsAbstract || typeof(T).IsInterface)
            {
                return false;
            }
            T goo = InstantiateT();
            object value = Conversion.Unwrap(source);
            if (goo != null && (Conversion.TryCastFrom(goo, source) || (value != source && Conversion.TryCastFrom(goo, value))))
            {
                result = goo;
                return true;
            }
            return false;
        }

        GH_Component IGH_SolverParam.Owner
        {
            set => m_owner = value;
        }

        List<object> IGH_SolverParam.Defaults => m_defaults;
        IEnumerable<object> IGH_SolverParam.DefaultData() => DefaultData();
        bool IGH_SolverParam.TryConvert(object source, out object result) => TryConvert(source, out result);
    }

    // A parameter whose default data is kept in the parameter itself.
    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        readonly GH_Structure<T> m_persistent = new GH_Structure<T>();

        protected GH_PersistentParam(GH_InstanceDescription tag) : base(tag)
        {
        }

        public GH_Structure<T> PersistentData => m_persistent;

        public void SetPersistentData(T value)
        {
            m_persistent.Clear();
            m_persistent.Append(value, new GH_Path(0));
        }

        protected abstract GH_GetterResult Prompt_Singular(ref T value);
        protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);

        internal override IEnumerable<object> DefaultData()
        {
            return m_persistent.AllData().Cast<object>();
        }
    }
}
