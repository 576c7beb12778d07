// Stand-in for the host program (Grasshopper): document objects, parameters, components and their
// solution; written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32, obscure = 65536 }
    public enum GH_ParamAccess { item = 0, list = 1, tree = 2 }
    public enum GH_RuntimeMessageLevel { Blank = 0, Remark = 1, Warning = 10, Error = 20 }
    public enum GH_SolutionPhase { Blank, Collecting, Collected, Computing, Computed, Failed }

    public interface IGH_Attributes
    {
        IGH_DocumentObject DocObject { get; }
        RectangleF Bounds { get; set; }
        PointF Pivot { get; set; }
        bool Selected { get; set; }
        void ExpireLayout();
        void PerformLayout();
    }

    public interface IGH_DocumentObject
    {
        Guid InstanceGuid { get; }
        Guid ComponentGuid { get; }
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
        GH_Exposure Exposure { get; }
        IGH_Attributes Attributes { get; set; }
        void CreateAttributes();
        GH_Document OnPingDocument();
        void ExpireSolution(bool recompute);
        void OnDisplayExpired(bool redraw);
        void AddedToDocument(GH_Document document);
        void RemovedFromDocument(GH_Document document);
        bool Write(GH_IWriter writer);
        bool Read(GH_IReader reader);
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        GH_SolutionPhase Phase { get; set; }
        void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text);
        IList<string> RuntimeMessages(GH_RuntimeMessageLevel level);
        GH_RuntimeMessageLevel RuntimeMessageLevel { get; }
        void ClearRuntimeMessages();
        void OnSolutionExpired(bool recompute);
        void ComputeData();
    }

    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected IGH_Attributes m_attributes;
        internal GH_Document m_document;

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subCategory;
        }

        public Guid InstanceGuid { get; internal set; } = Guid.NewGuid();
        public abstract Guid ComponentGuid { get; }
        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;
        public Bitmap Icon_24x24 => Icon;
        protected virtual string HelpDescription => Description;
        public IGH_Attributes Attributes
        {
            get { if (m_attributes == null) CreateAttributes(); return m_attributes; }
            set => m_attributes = value;
        }
        public abstract void CreateAttributes();
        public GH_Document OnPingDocument() => m_document;
        public virtual void AddedToDocument(GH_Document document) { m_document = document; }
        public virtual void RemovedFromDocument(GH_Document document) { m_document = null; }
        public virtual void OnDisplayExpired(bool redraw) => Instances.ActiveCanvas?.Refresh();
        public abstract void ExpireSolution(bool recompute);
        public void NewInstanceGuid() => InstanceGuid = Guid.NewGuid();

        public virtual bool Write(GH_IWriter writer)
        {
            writer.SetGuid("InstanceGuid", InstanceGuid);
            writer.SetString("Name", Name);
            writer.SetString("NickName", NickName);
            return true;
        }

        public virtual bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("InstanceGuid")) InstanceGuid = reader.GetGuid("InstanceGuid");
            if (reader.ItemExists("NickName")) NickName = reader.GetString("NickName");
            return true;
        }
    }

    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        private readonly List<(GH_RuntimeMessageLevel level, string text)> m_messages = new List<(GH_RuntimeMessageLevel, string)>();

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public GH_SolutionPhase Phase { get; set; } = GH_SolutionPhase.Blank;
        public bool Locked { get; set; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            if (!m_messages.Contains((level, text))) m_messages.Add((level, text));
        }
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) => m_messages.Where(m => m.level == level).Select(m => m.text).ToList();
        public GH_RuntimeMessageLevel RuntimeMessageLevel => m_messages.Count == 0 ? GH_RuntimeMessageLevel.Blank : m_messages.Max(m => m.level);
        public void ClearRuntimeMessages() => m_messages.Clear();

        public virtual void OnSolutionExpired(bool recompute) { }

        /// <summary>Expires this object and those downstream, then solves anew when asked to.</summary>
        public override void ExpireSolution(bool recompute)
        {
            m_document?.expire(this);
            OnSolutionExpired(recompute);
            if (recompute) m_document?.NewSolution(false);
        }

        public abstract void ComputeData();
    }

    public interface IGH_Param : IGH_ActiveObject
    {
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        Type Type { get; }
        string TypeName { get; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        IGH_Structure VolatileData { get; }
        int VolatileDataCount { get; }
        void AddSource(IGH_Param source);
        void RemoveSource(IGH_Param source);
        void RemoveAllSources();
        void ClearData();
        bool AddVolatileData(GH_Path path, int index, object data);
        IGH_DocumentObject Owner { get; set; }
    }

    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
        bool IsPreviewCapable { get; }
        BoundingBox ClippingBox { get; }
        void DrawViewportWires(IGH_PreviewArgs args);
        void DrawViewportMeshes(IGH_PreviewArgs args);
    }

    public interface IGH_PreviewData
    {
        BoundingBox ClippingBox { get; }
        void DrawViewportWires(GH_PreviewWireArgs args);
        void DrawViewportMeshes(GH_PreviewMeshArgs args);
    }

    public interface IGH_PreviewArgs
    {
        Rhino.Display.DisplayPipeline Display { get; }
        Rhino.Display.RhinoViewport Viewport { get; }
        Color WireColour { get; }
        Rhino.Display.DisplayMaterial ShadeMaterial { get; }
    }

    /// <summary>What the host hands a preview: the pipeline of a viewport and the colours to draw in.</summary>
    public class GH_PreviewArgs : IGH_PreviewArgs
    {
        public Rhino.Display.DisplayPipeline Display { get; } = new Rhino.Display.DisplayPipeline();
        public Rhino.Display.RhinoViewport Viewport => Display.Viewport;
        public Color WireColour { get; set; } = Color.FromArgb(150, 0, 0);
        public Rhino.Display.DisplayMaterial ShadeMaterial { get; set; } = new Rhino.Display.DisplayMaterial(Color.FromArgb(150, 0, 0), 0.5);
    }

    public class GH_PreviewWireArgs
    {
        public GH_PreviewWireArgs(Rhino.Display.RhinoViewport viewport, Rhino.Display.DisplayPipeline pipeline, Color color, int thickness)
        { Viewport = viewport; Pipeline = pipeline; Color = color; Thickness = thickness; }
        public Rhino.Display.RhinoViewport Viewport { get; }
        public Rhino.Display.DisplayPipeline Pipeline { get; }
        public Color Color { get; }
        public int Thickness { get; }
    }

    public class GH_PreviewMeshArgs
    {
        public GH_PreviewMeshArgs(Rhino.Display.RhinoViewport viewport, Rhino.Display.DisplayPipeline pipeline, Rhino.Display.DisplayMaterial material)
        { Viewport = viewport; Pipeline = pipeline; Material = material; }
        public Rhino.Display.RhinoViewport Viewport { get; }
        public Rhino.Display.DisplayPipeline Pipeline { get; }
        public Rhino.Display.DisplayMaterial Material { get; }
        public Color Color => Material.Diffuse;
    }

    /// <summary>
    /// A parameter: it collects data from its sources, or its own persistent data where it has no
    /// source, and hands it to its recipients.
    /// </summary>
    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param where T : class, IGH_Goo
    {
        protected GH_Structure<T> m_data = new GH_Structure<T>();
        private readonly List<IGH_Param> m_sources = new List<IGH_Param>();
        private readonly List<IGH_Param> m_recipients = new List<IGH_Param>();

        protected GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subcategory) { Access = access; }

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public Type Type => typeof(T);
        public virtual string TypeName => typeof(T).Name;
        public IList<IGH_Param> Sources => m_sources;
        public IList<IGH_Param> Recipients => m_recipients;
        public IGH_Structure VolatileData => m_data;
        public int VolatileDataCount => m_data.DataCount;
        public IGH_DocumentObject Owner { get; set; }
        public override Guid ComponentGuid => GetType().GUID;
        public override void CreateAttributes() => Attributes = new GH_FloatingParamAttributes(this);

        protected virtual T InstantiateT() => (T)Activator.CreateInstance(typeof(T));
        protected virtual void OnVolatileDataCollected() { }

        public void AddSource(IGH_Param source)
        {
            if (m_sources.Contains(source)) return;
            m_sources.Add(source);
            source.Recipients.Add(this);
        }
        public void RemoveSource(IGH_Param source) { m_sources.Remove(source); source.Recipients.Remove(this); }
        public void RemoveAllSources() { foreach (var source in m_sources.ToList()) RemoveSource(source); }
        public void ClearData() { m_data.Clear(); ClearRuntimeMessages(); Phase = GH_SolutionPhase.Blank; }

        /// <summary>Stores an item as this parameter's type: as it is, or cast into a new instance.</summary>
        public bool AddVolatileData(GH_Path path, int index, object data)
        {
            var branch = m_data.EnsurePath(path);
            if (data == null) { branch.Add(null); return true; }
            if (data is T t) { branch.Add(t); return true; }
            T goo = InstantiateT();
            if (goo != null && goo.CastFrom(data)) { branch.Add(goo); return true; }
            if (data is IGH_Goo other && typeof(T).IsAssignableFrom(typeof(IGH_Goo))) { branch.Add((T)other); return true; }
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {(data as IGH_Goo)?.TypeName ?? data.GetType().Name} to {TypeName}");
            branch.Add(null);
            return false;
        }

        protected virtual IEnumerable<IGH_Goo> persistentItems() => Enumerable.Empty<IGH_Goo>();

        /// <summary>Collects the data of the sources, or the persistent data, as it is (cast only where the
        /// type differs), then runs the collection hook.</summary>
        public override void ComputeData()
        {
            m_data.Clear();
            ClearRuntimeMessages();
            Phase = GH_SolutionPhase.Collecting;
            // Every source's items go, in order, into the one branch {0}, so source paths and
            // branches are lost; Grasshopper keeps each source's tree structure as the data passes
            // along a wire.
            var items = m_sources.Count > 0 ? m_sources.SelectMany(s => s.VolatileData.AllData(false)) : persistentItems();
            int index = 0;
            foreach (var item in items) AddVolatileData(new GH_Path(0), index++, item);
            OnVolatileDataCollected();
            Phase = GH_SolutionPhase.Collected;
        }

        protected void Preview_DrawWires(IGH_PreviewArgs args)
        {
            var wireArgs = new GH_PreviewWireArgs(args.Viewport, args.Display, args.WireColour, 1);
            foreach (var goo in m_data.AllItems.OfType<IGH_PreviewData>()) goo.DrawViewportWires(wireArgs);
        }

        protected void Preview_DrawMeshes(IGH_PreviewArgs args)
        {
            var meshArgs = new GH_PreviewMeshArgs(args.Viewport, args.Display, args.ShadeMaterial);
            foreach (var goo in m_data.AllItems.OfType<IGH_PreviewData>()) goo.DrawViewportMeshes(meshArgs);
        }
    }

    /// <summary>A parameter with a value of its own, used where nothing is wired in.</summary>
    public class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        private readonly Guid m_guid;
        /// <summary>
        /// The category and subcategory are fixed to Params and Primitive here, while Grasshopper's
        /// persistent parameter takes them from its constructor.
        /// </summary>
        public GH_PersistentParam(string name, string nickname, string description, GH_ParamAccess access, Guid guid)
            : base(name, nickname, description, "Params", "Primitive", access) { m_guid = guid; }
        public override Guid ComponentGuid => m_guid;
        /// <summary>
        /// Persistent data is a flat list in this stub; Grasshopper holds it as a data tree
        /// (GH_Structure) with paths.
        /// </summary>
        public List<T> PersistentData { get; } = new List<T>();
        public void SetPersistentData(params object[] values)
        {
            PersistentData.Clear();
            foreach (var value in values)
            {
                T goo = value as T ?? InstantiateT();
                if (goo == value || goo.CastFrom(value)) PersistentData.Add(goo);
            }
        }
        protected override IEnumerable<IGH_Goo> persistentItems() => PersistentData;

        public override bool Write(GH_IWriter writer)
        {
            writer.SetInt32("PersistentCount", PersistentData.Count);
            // Each value is stored as the invariant text of its script variable, and Read hands
            // those strings back through SetPersistentData, so a type whose goo cannot cast from
            // text, such as a point, is dropped on reading; Grasshopper writes each persistent goo
            // through its own Write into a chunk.
            for (int i = 0; i < PersistentData.Count; i++) writer.SetString("Persistent", i, Convert.ToString(PersistentData[i]?.ScriptVariable(), System.Globalization.CultureInfo.InvariantCulture));
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("PersistentCount"))
                SetPersistentData(Enumerable.Range(0, reader.GetInt32("PersistentCount")).Select(i => (object)reader.GetString("Persistent", i)).ToArray());
            return base.Read(reader);
        }
    }

    public interface IGH_Component : IGH_ActiveObject
    {
        GH_ComponentParamServer Params { get; }
        string Message { get; set; }
    }
}
