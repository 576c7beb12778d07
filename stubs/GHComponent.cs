// Stand-in for the host program (Grasshopper): components, their parameter managers and the data
// access a solve works through; written from the plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_DataAccess
    {
        int Iteration { get; }
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataList<T>(string name, List<T> list);
        bool SetData(int index, object data);
        bool SetData(string name, object data);
        bool SetDataList(int index, IEnumerable data);
    }

    public class GH_ComponentParamServer
    {
        internal GH_ComponentParamServer(GH_Component owner) { m_owner = owner; }
        private readonly GH_Component m_owner;
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
        public bool RegisterInputParam(IGH_Param param) { param.Owner = m_owner; Input.Add(param); return true; }
        public bool RegisterInputParam(IGH_Param param, int index) { param.Owner = m_owner; Input.Insert(index, param); return true; }
        public bool RegisterOutputParam(IGH_Param param) { param.Owner = m_owner; Output.Add(param); return true; }
        public bool UnregisterInputParameter(IGH_Param param) { param.RemoveAllSources(); return Input.Remove(param); }
        public int IndexOfInputParam(string name) => Input.FindIndex(p => p.Name == name);
        public int IndexOfOutputParam(string name) => Output.FindIndex(p => p.Name == name);
    }

    public abstract class GH_Component : GH_ActiveObject, IGH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            Params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; }
        public string Message { get; set; }
        public int RunCount { get; private set; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void BeforeSolveInstance() { }
        protected virtual void AfterSolveInstance() { }
        public override void CreateAttributes() => Attributes = new GH_ComponentAttributes(this);

        /// <summary>
        /// Collects every input, then runs the solve once per item of the longest item input
        /// (lists are handed whole). A required input without data stops the solve with a warning;
        /// an exception in a solve becomes an error on the component.
        /// </summary>
        public override void ComputeData()
        {
            ClearRuntimeMessages();
            RunCount = 0;
            foreach (var input in Params.Input) input.ComputeData();
            foreach (var output in Params.Output) output.ClearData();
            Phase = GH_SolutionPhase.Computing;
            var missing = Params.Input.FirstOrDefault(p => !p.Optional && p.VolatileDataCount == 0);
            if (missing != null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {missing.NickName} failed to collect data");
                Phase = GH_SolutionPhase.Computed;
                return;
            }
            // The iteration count here is the largest item count among item inputs, and every list
            // input receives all its items, across branches, at every iteration. Grasshopper
            // instead matches inputs branch by branch and hands a list input one branch per
            // iteration.
            int iterations = Math.Max(1, Params.Input.Where(p => p.Access == GH_ParamAccess.item).Select(p => p.VolatileDataCount).DefaultIfEmpty(1).Max());
            try
            {
                BeforeSolveInstance();
                for (int i = 0; i < iterations; i++)
                {
                    RunCount++;
                    SolveInstance(new GH_DataAccess(this, i));
                }
                AfterSolveInstance();
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + ex.Message);
            }
            Phase = GH_SolutionPhase.Computed;
        }

        public override bool Write(GH_IWriter writer)
        {
            for (int i = 0; i < Params.Input.Count; i++) Params.Input[i].Write(writer.CreateChunk("param_input", i));
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            for (int i = 0; i < Params.Input.Count; i++)
            {
                var chunk = reader.FindChunk("param_input", i);
                if (chunk != null) Params.Input[i].Read(chunk);
            }
            return base.Read(reader);
        }

        /// <summary>The parameters of one side of a component; inputs and outputs add them alike.</summary>
        public abstract class GH_ParamManager
        {
            protected readonly GH_Component m_owner;
            internal GH_ParamManager(GH_Component owner) { m_owner = owner; }
            protected abstract List<IGH_Param> parameters { get; }
            protected abstract void register(IGH_Param param);
            public IGH_Param this[int index] => parameters[index];
            public int ParamCount => parameters.Count;

            public int AddParameter(IGH_Param param) => AddParameter(param, param.Name, param.NickName, param.Description, param.Access);
            public int AddParameter(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
            {
                param.Name = name; param.NickName = nickname; param.Description = description; param.Access = access;
                register(param);
                return parameters.Count - 1;
            }

            protected int add<T>(string name, string nickname, string description, GH_ParamAccess access, Guid guid, params object[] defaults) where T : class, IGH_Goo, new()
            {
                // Every primitive input here is a GH_PersistentParam<T> with the ids below.
                // Grasshopper's own AddNumberParameter and its siblings create dedicated classes
                // such as Param_Number.
                var param = new GH_PersistentParam<T>(name, nickname, description, access, guid);
                if (defaults.Length > 0) param.SetPersistentData(defaults);
                return AddParameter(param, name, nickname, description, access);
            }

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_String>(name, nickname, description, access, ParamGuids.Text);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_Number>(name, nickname, description, access, ParamGuids.Number);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_Integer>(name, nickname, description, access, ParamGuids.Integer);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_Boolean>(name, nickname, description, access, ParamGuids.Boolean);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_Vector>(name, nickname, description, access, ParamGuids.Vector);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_Point>(name, nickname, description, access, ParamGuids.Point);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_Curve>(name, nickname, description, access, ParamGuids.Curve);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_Brep>(name, nickname, description, access, ParamGuids.Brep);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item) => add<GH_ObjectWrapper>(name, nickname, description, access, ParamGuids.Generic);
        }

        /// <summary>Inputs may also be given a value of their own, used where nothing is wired in.</summary>
        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(GH_Component owner) : base(owner) { }
            protected override List<IGH_Param> parameters => m_owner.Params.Input;
            protected override void register(IGH_Param param) => m_owner.Params.RegisterInputParam(param);

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string defaultValue) => add<GH_String>(name, nickname, description, access, ParamGuids.Text, defaultValue);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double defaultValue) => add<GH_Number>(name, nickname, description, access, ParamGuids.Number, defaultValue);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int defaultValue) => add<GH_Integer>(name, nickname, description, access, ParamGuids.Integer, defaultValue);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool defaultValue) => add<GH_Boolean>(name, nickname, description, access, ParamGuids.Boolean, defaultValue);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Vector3d defaultValue) => add<GH_Vector>(name, nickname, description, access, ParamGuids.Vector, defaultValue);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(GH_Component owner) : base(owner) { }
            protected override List<IGH_Param> parameters => m_owner.Params.Output;
            protected override void register(IGH_Param param) => m_owner.Params.RegisterOutputParam(param);
        }
    }

    /// <summary>The stand-in's own ids for its primitive parameters.</summary>
    internal static class ParamGuids
    {
        internal static readonly Guid Text = new Guid("5b0c3d6e-0000-4000-8000-000000000001");
        internal static readonly Guid Number = new Guid("5b0c3d6e-0000-4000-8000-000000000002");
        internal static readonly Guid Integer = new Guid("5b0c3d6e-0000-4000-8000-000000000003");
        internal static readonly Guid Boolean = new Guid("5b0c3d6e-0000-4000-8000-000000000004");
        internal static readonly Guid Vector = new Guid("5b0c3d6e-0000-4000-8000-000000000005");
        internal static readonly Guid Point = new Guid("5b0c3d6e-0000-4000-8000-000000000006");
        internal static readonly Guid Curve = new Guid("5b0c3d6e-0000-4000-8000-000000000007");
        internal static readonly Guid Brep = new Guid("5b0c3d6e-0000-4000-8000-000000000008");
        internal static readonly Guid Generic = new Guid("5b0c3d6e-0000-4000-8000-000000000009");
    }

    /// <summary>One iteration's view of a component's inputs and outputs.</summary>
    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component m_component;
        internal GH_DataAccess(GH_Component component, int iteration) { m_component = component; Iteration = iteration; }
        public int Iteration { get; }

        private bool convert<T>(IGH_Param param, IGH_Goo goo, ref T destination)
        {
            if (goo == null) return false;
            if (goo is T direct) { destination = direct; return true; }
            if (goo.CastTo(ref destination)) return true;
            if (typeof(IGH_Goo).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && !typeof(T).IsInterface)
            {
                var target = (IGH_Goo)Activator.CreateInstance(typeof(T));
                if (target.CastFrom(goo)) { destination = (T)target; return true; }
            }
            m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {goo.TypeName} to {typeof(T).Name}");
            return false;
        }

        public bool GetData<T>(int index, ref T destination)
        {
            var param = m_component.Params.Input[index];
            var items = param.VolatileData.AllData(false).ToList();
            if (items.Count == 0) return false;
            return convert(param, items[Math.Min(Iteration, items.Count - 1)], ref destination);
        }

        public bool GetData<T>(string name, ref T destination) => GetData(m_component.Params.IndexOfInputParam(name), ref destination);

        public bool GetDataList<T>(int index, List<T> list)
        {
            var param = m_component.Params.Input[index];
            var items = param.VolatileData.AllData(false).ToList();
            if (items.Count == 0) return false;
            // Empty items are handed on as nulls, for the component to report.
            foreach (var item in items)
            {
                T value = default;
                if (item == null || convert(param, item, ref value)) list.Add(value);
            }
            return true;
        }

        public bool GetDataList<T>(string name, List<T> list) => GetDataList(m_component.Params.IndexOfInputParam(name), list);

        /// <summary>
        /// Each iteration writes to its own branch {iteration}, as SetDataList does below. Three
        /// iterations over a flat input therefore give three branches of one item each, where
        /// Grasshopper keeps them together as one branch of three items.
        /// </summary>
        public bool SetData(int index, object data) => m_component.Params.Output[index].AddVolatileData(new GH_Path(Iteration), 0, data);

        public bool SetData(string name, object data) => SetData(m_component.Params.IndexOfOutputParam(name), data);

        public bool SetDataList(int index, IEnumerable data)
        {
            if (data == null) return false;
            int i = 0;
            foreach (var item in data) m_component.Params.Output[index].AddVolatileData(new GH_Path(Iteration), i++, item);
            return true;
        }
    }
}
