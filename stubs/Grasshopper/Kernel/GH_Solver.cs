// Stand-in for Grasshopper (the host's visual-programming add-on): data access and the solver
// that runs a component's SolveInstance with the inputs given and collects its outputs. Plain:
// no canvas, no document of wired components; a solution is one call, and an async
// SolveInstance is waited for (its continuations run on the solving thread).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Grasshopper.Kernel
{
    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataList<T>(string name, List<T> list);
        bool SetData(int paramIndex, object data);
        bool SetDataList(int paramIndex, IEnumerable data);
        bool SetDataList(string paramName, IEnumerable data);
    }

    // The host's entry: solve a component with the items given to each input parameter.
    public static class GH_Solver
    {
        // inputs: one sequence of items per input parameter, in order (missing or null: none, so
        // the parameter's default is used). Items may be goo, geometry or plain values (numbers,
        // text, booleans, Point3d, Vector3d; text is read as a number, "x,y,z", or the name of
        // a named value). Returns the items each output parameter received, in order. Messages
        // stay on the component (RuntimeMessages).
        public static IReadOnlyList<IReadOnlyList<object>> Solve(GH_Component component, params IEnumerable<object>[] inputs)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }
            var run = new GH_SolverRun(component, inputs ?? new IEnumerable<object>[0]);
            component.Run = run;
            run.Solve();
            return run.Outputs;
        }
    }

    internal sealed class GH_SolverRun
    {
        readonly GH_Component m_component;
        readonly List<List<object>> m_given;
        List<List<object>> m_inputs = new List<List<object>>();
        List<List<object>> m_outputs = new List<List<object>>();
        bool m_solving;
        bool m_again;

        internal GH_SolverRun(GH_Component component, IEnumerable<object>[] inputs)
        {
            m_component = component;
            m_given = inputs.Select(items => items?.ToList() ?? new List<object>()).ToList();
        }

        internal IReadOnlyList<IReadOnlyList<object>> Outputs => m_outputs.Select(o => (IReadOnlyList<object>)o.ToList()).ToList();

        internal List<IGH_Param> InputParams => m_component.Params.Input;
        internal List<IGH_Param> OutputParams => m_component.Params.Output;

        // A solution: messages cleared, each input's items converted (or its default data taken),
        // nothing run when a required input has no data, else BeforeSolveInstance and one
        // SolveInstance per item of the longest item input. A solution asked for while one runs
        // (an expiry from an async continuation) follows it, as the host's next solution.
        internal void Solve()
        {
            if (m_solving)
            {
                m_again = true;
                return;
            }
            m_solving = true;
            try
            {
                do
                {
                    m_again = false;
                    SolveOnce();
                }
                while (m_again);
            }
            finally
            {
                m_solving = false;
            }
        }

        void SolveOnce()
        {
            List<IGH_Param> inputs = InputParams;
            m_component.ClearRuntimeMessages();
            m_outputs = OutputParams.Select(p => new List<object>()).ToList();
            m_inputs = new List<List<object>>();
            for (int i = 0; i < inputs.Count; i++)
            {
                m_inputs.Add(Collect(inputs[i], i < m_given.Count ? m_given[i] : new List<object>()));
            }
            bool missing = false;
            for (int i = 0; i < inputs.Count; i++)
            {
                if (m_inputs[i].Count == 0 && !inputs[i].Optional)
                {
                    m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + inputs[i].NickName + " failed to collect data");
                    missing = true;
                }
            }
            if (missing)
            {
                return;
            }
            int iterations = 1;
            for (int i = 0; i < inputs.Count; i++)
            {
                if (inputs[i].Access == GH_ParamAccess.item)
                {
                    iterations = Math.Max(iterations, m_inputs[i].Count);
                }
            }
            new GH_SolverContext().Run(m_component.CallBeforeSolveInstance, Report);
            for (int k = 0; k < iterations; k++)
            {
                var access = new GH_DataAccess(this, k);
                new GH_SolverContext().Run(() => m_component.CallSolveInstance(access), Report);
            }
        }

        List<object> Collect(IGH_Param param, List<object> given)
        {
            var solverParam = param as IGH_SolverParam;
            IEnumerable<object> source = given.Count > 0 || solverParam == null ? given : solverParam.DefaultData();
            var items = new List<object>();
            foreach (object item in source)
            {
                object converted = item;
                if (solverParam == null || solverParam.TryConvert(item, out converted))
                {
                    items.Add(converted);
                }
                else
                {
                    Error("Input parameter " + param.NickName + " cannot use " + Conversion.Describe(item));
                }
            }
            return items;
        }

        void Report(Exception exception)
        {
            Error("Solution exception: " + exception.Message);
        }

        internal void Error(string text)
        {
            m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, text);
        }

        internal List<object> InputItems(int index)
        {
            return index >= 0 && index < m_inputs.Count ? m_inputs[index] : null;
        }

        internal int InputIndex(string name) => InputParams.FindIndex(p => p.Name == name);
        internal int OutputIndex(string name) => OutputParams.FindIndex(p => p.Name == name);

        // An output item in the output parameter's type when it converts, else as it was given.
        internal bool AddOutput(int index, object item)
        {
            if (index < 0 || index >= m_outputs.Count)
            {
                return false;
            }
            if (OutputParams[index] is IGH_SolverParam solverParam && solverParam.TryConvert(item, out object converted))
            {
                item = converted;
            }
            lock (m_outputs[index])
            {
                m_outputs[index].Add(item);
            }
            return true;
        }
    }

    internal sealed class GH_DataAccess : IGH_DataAccess
    {
        readonly GH_SolverRun m_run;
        readonly int m_iteration;

        internal GH_DataAccess(GH_SolverRun run, int iteration)
        {
            m_run = run;
            m_iteration = iteration;
        }

        // An item input gives the item of this iteration (its last item when it has fewer).
        public bool GetData<T>(int index, ref T destination)
        {
            List<object> items = m_run.InputItems(index);
            if (items == null || items.Count == 0)
            {
                return false;
            }
            bool itemAccess = m_run.InputParams[index].Access == GH_ParamAccess.item;
            object item = items[itemAccess ? Math.Min(m_iteration, items.Count - 1) : 0];
            if (!Conversion.TryTo(item, out T value))
            {
                m_run.Error("Invalid cast: " + Conversion.Describe(item) + " to " + typeof(T).Name);
                return false;
            }
            destination = value;
            return true;
        }

        public bool GetData<T>(string name, ref T destination)
        {
            return GetData(m_run.InputIndex(name), ref destination);
        }

        // A list input gives all its items (an item input the item of this iteration); items
        // that do not convert are left out with an error.
        public bool GetDataList<T>(int index, List<T> list)
        {
            List<object> items = m_run.InputItems(index);
            if (list == null || items == null || items.Count == 0)
            {
                return false;
            }
            if (m_run.InputParams[index].Access == GH_ParamAccess.item)
            {
                items = new List<object> { items[Math.Min(m_iteration, items.Count - 1)] };
            }
            foreach (object item in items)
            {
                if (Conversion.TryTo(item, out T value))
                {
                    list.Add(value);
                }
                else
                {
                    m_run.Error("Invalid cast: " + Conversion.Describe(item) + " to " + typeof(T).Name);
                }
            }
            return true;
        }

        public bool GetDataList<T>(string name, List<T> list)
        {
            return GetDataList(m_run.InputIndex(name), list);
        }

        public bool SetData(int paramIndex, object data)
        {
            return m_run.AddOutput(paramIndex, data);
        }

        public bool SetDataList(int paramIndex, IEnumerable data)
        {
            if (data == null || paramIndex < 0 || paramIndex >= m_run.OutputParams.Count)
            {
                return false;
            }
            foreach (object item in data)
            {
                m_run.AddOutput(paramIndex, item);
            }
            return true;
        }

        public bool SetDataList(string paramName, IEnumerable data)
        {
            return SetDataList(m_run.OutputIndex(paramName), data);
        }
    }

    // Runs an action and then, on the same thread, every continuation posted back to it until
    // all async void methods started under it have finished.
    internal sealed class GH_SolverContext : SynchronizationContext
    {
        readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> m_queue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
        readonly Thread m_thread = Thread.CurrentThread;
        int m_pending;

        public override void Post(SendOrPostCallback d, object state)
        {
            m_queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == m_thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref m_pending);
        }

        // The last one to finish wakes the loop with an empty entry.
        public override void OperationCompleted()
        {
            if (Interlocked.Decrement(ref m_pending) == 0)
            {
                m_queue.Add(default(KeyValuePair<SendOrPostCallback, object>));
            }
        }

        internal void Run(Action action, Action<Exception> report)
        {
            SynchronizationContext previous = Current;
            SetSynchronizationContext(this);
            try
            {
                OperationStarted();
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    report(exception);
                }
                finally
                {
                    OperationCompleted();
                }
                while (true)
                {
                    KeyValuePair<SendOrPostCallback, object> work = m_queue.Take();
                    if (work.Key == null)
                    {
                        if (Volatile.Read(ref m_pending) == 0)
                        {
                            break;
                        }
                        continue;
                    }
                    try
                    {
                        work.Key(work.Value);
                    }
                    catch (Exception exception)
                    {
                        report(exception);
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
