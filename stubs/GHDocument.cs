// Stand-in for the host program (Grasshopper): the document and its solution, the component server
// that finds a plug-in's objects, upgrades, and the plug-in's assembly description; written from
// the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace Grasshopper.Kernel
{
    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();
        private readonly HashSet<IGH_DocumentObject> m_expired = new HashSet<IGH_DocumentObject>();

        public IList<IGH_DocumentObject> Objects => m_objects.AsReadOnly();
        public string FilePath { get; set; }
        public bool? Enabled { get; set; } = true;
        public int SolutionCount { get; private set; }

        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            m_objects.Add(obj);
            m_expired.Add(obj);
            obj.AddedToDocument(this);
            if (update) NewSolution(false);
            return true;
        }

        public bool RemoveObject(IGH_DocumentObject obj, bool update)
        {
            if (!m_objects.Remove(obj)) return false;
            m_expired.Remove(obj);
            obj.RemovedFromDocument(this);
            if (update) NewSolution(false);
            return true;
        }

        /// <summary>Replaces an object by another in the same place of the document.</summary>
        internal void replace(IGH_DocumentObject old, IGH_DocumentObject replacement)
        {
            int index = m_objects.IndexOf(old);
            RemoveObject(old, false);
            m_objects.Insert(Math.Max(0, Math.Min(index, m_objects.Count)), replacement);
            m_expired.Add(replacement);
            replacement.AddedToDocument(this);
        }

        private static IEnumerable<IGH_Param> inputsOf(IGH_DocumentObject obj) =>
            obj is GH_Component c ? c.Params.Input : obj is IGH_Param p ? new[] { p } : Enumerable.Empty<IGH_Param>();

        private static IEnumerable<IGH_Param> outputsOf(IGH_DocumentObject obj) =>
            obj is GH_Component c ? c.Params.Output : obj is IGH_Param p ? new[] { p } : Enumerable.Empty<IGH_Param>();

        private IGH_DocumentObject topLevel(IGH_Param param) => param.Owner != null && m_objects.Contains(param.Owner) ? param.Owner : param;

        /// <summary>Marks an object and everything downstream of it as expired.</summary>
        internal void expire(IGH_DocumentObject obj)
        {
            m_expired.Add(obj);
            foreach (var recipient in outputsOf(obj).SelectMany(o => o.Recipients).Select(topLevel).Distinct().ToList())
                if (!m_expired.Contains(recipient)) expire(recipient);
        }

        public void ExpireSolution() { foreach (var obj in m_objects) m_expired.Add(obj); }

        /// <summary>Solves the expired objects, each after the objects its inputs come from.</summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (expireAllObjects) ExpireSolution();
            SolutionCount++;
            var done = new HashSet<IGH_DocumentObject>(m_objects.Where(o => !m_expired.Contains(o)));
            var pending = m_objects.Where(m_expired.Contains).ToList();
            m_expired.Clear();
            while (pending.Count > 0)
            {
                var ready = pending.FirstOrDefault(o => inputsOf(o).SelectMany(i => i.Sources).Select(topLevel).All(s => done.Contains(s) || !m_objects.Contains(s)))
                            ?? pending[0];
                pending.Remove(ready);
                (ready as IGH_ActiveObject)?.ComputeData();
                done.Add(ready);
            }
        }

        public void DeselectAll() { foreach (var obj in m_objects) obj.Attributes.Selected = false; }

        /// <summary>Moves the selected objects to the end of the list, which is drawn last.</summary>
        public void BringSelectionToTop()
        {
            var selected = m_objects.Where(o => o.Attributes.Selected).ToList();
            foreach (var obj in selected) { m_objects.Remove(obj); m_objects.Add(obj); }
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => string.Empty;
        public virtual Bitmap Icon => null;
        public virtual string Description => string.Empty;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => string.Empty;
        public virtual string AuthorContact => string.Empty;
        public virtual string Version => string.Empty;
    }

    public interface IGH_ObjectProxy
    {
        Guid Guid { get; }
        string Location { get; }
        Type Type { get; }
        IGH_DocumentObject CreateInstance();
    }

    public interface IGH_UpgradeObject
    {
        DateTime Version { get; }
        Guid UpgradeFrom { get; }
        Guid UpgradeTo { get; }
        IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document);
    }

    public static class GH_UpgradeUtil
    {
        /// <summary>
        /// Puts a new component of the given id in the old one's place. The old component's
        /// parameters, with their wires and data, move over to the new one.
        /// </summary>
        public static IGH_Component SwapComponents(IGH_Component component, Guid newId) => SwapComponents(component, newId, false);

        public static IGH_Component SwapComponents(IGH_Component component, Guid newId, bool swapInstanceGuid)
        {
            var swapped = Instances.ComponentServer.EmitObject(newId) as IGH_Component;
            if (swapped == null) return null;
            swapped.CreateAttributes();
            swapped.Attributes.Pivot = component.Attributes.Pivot;
            if (swapInstanceGuid && swapped is GH_DocumentObject newObject && component is GH_DocumentObject oldObject) newObject.InstanceGuid = oldObject.InstanceGuid;
            swapped.Params.Input.Clear();
            swapped.Params.Output.Clear();
            foreach (var input in component.Params.Input) swapped.Params.RegisterInputParam(input);
            foreach (var output in component.Params.Output) swapped.Params.RegisterOutputParam(output);
            swapped.NickName = component.NickName;
            component.OnPingDocument()?.replace(component, swapped);
            return swapped;
        }
    }

    /// <summary>Finds the components and parameters of the loaded plug-in assemblies, and their upgraders.</summary>
    public class GH_ComponentServer
    {
        private readonly Dictionary<Guid, IGH_ObjectProxy> m_proxies = new Dictionary<Guid, IGH_ObjectProxy>();
        private readonly List<IGH_UpgradeObject> m_upgraders = new List<IGH_UpgradeObject>();
        private readonly List<GH_AssemblyInfo> m_libraries = new List<GH_AssemblyInfo>();

        public IEnumerable<IGH_ObjectProxy> ObjectProxies => m_proxies.Values;
        public IList<GH_AssemblyInfo> Libraries => m_libraries;
        public IList<IGH_UpgradeObject> Upgraders => m_upgraders;

        private class ObjectProxy : IGH_ObjectProxy
        {
            public ObjectProxy(Guid guid, Type type) { Guid = guid; Type = type; }
            public Guid Guid { get; }
            public Type Type { get; }
            public string Location => Type.Assembly.Location;
            public IGH_DocumentObject CreateInstance() => (IGH_DocumentObject)Activator.CreateInstance(Type);
        }

        /// <summary>Loads an assembly the way the host loads a plug-in: its description first, then its objects.</summary>
        public bool LoadExternalAssembly(string path)
        {
            var assembly = Assembly.LoadFrom(path);
            var types = assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            var info = types.Where(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)).Select(t => (GH_AssemblyInfo)Activator.CreateInstance(t)).FirstOrDefault();
            if (info == null) return false;
            m_libraries.Add(info);
            foreach (var type in types.Where(t => typeof(IGH_DocumentObject).IsAssignableFrom(t) && t.IsPublic))
            {
                var obj = (IGH_DocumentObject)Activator.CreateInstance(type);
                m_proxies[obj.ComponentGuid] = new ObjectProxy(obj.ComponentGuid, type);
            }
            m_upgraders.AddRange(types.Where(t => typeof(IGH_UpgradeObject).IsAssignableFrom(t)).Select(t => (IGH_UpgradeObject)Activator.CreateInstance(t)));
            return true;
        }

        public IGH_ObjectProxy EmitObjectProxy(Guid id) => m_proxies.TryGetValue(id, out var proxy) ? proxy : null;
        public IGH_DocumentObject EmitObject(Guid id) => EmitObjectProxy(id)?.CreateInstance();
        public IGH_UpgradeObject FindUpgrader(Guid from) => m_upgraders.Where(u => u.UpgradeFrom == from).OrderByDescending(u => u.Version).FirstOrDefault();
    }

    public static class GH_FontServer
    {
        public static Font Standard { get; } = new Font(FontFamily.GenericSansSerif, 8f);
        public static Font StandardBold { get; } = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);
    }
}

namespace Grasshopper
{
    /// <summary>The host's shared instances: the canvas, its document, the editor window and the component server.</summary>
    public static class Instances
    {
        public static GUI.Canvas.GH_Canvas ActiveCanvas { get; set; }
        public static Kernel.GH_Document ActiveDocument => ActiveCanvas?.Document;
        public static System.Windows.Forms.Form DocumentEditor { get; set; }
        /// <summary>
        /// The server starts empty and learns objects only from assemblies passed to
        /// LoadExternalAssembly, so an id of a built-in Grasshopper component emits null here,
        /// whereas Grasshopper's own server knows every loaded component, its built-in ones
        /// included.
        /// </summary>
        public static Kernel.GH_ComponentServer ComponentServer { get; } = new Kernel.GH_ComponentServer();
    }
}
