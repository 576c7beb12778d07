using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel.Types;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Tests.Plugin
{
    /// <summary>
    /// The host's part, as the example does it: the plug-in loaded once through the component
    /// server, and a new document on a canvas for each test.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Loads the plug-in before a test's code that names its types is compiled.
        /// </summary>
        public abstract class Test
        {
            protected Test() { _ = server; }
        }

        private static GH_ComponentServer s_server;

        internal static GH_ComponentServer server
        {
            get
            {
                if (s_server == null)
                {
                    string plugin = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "pelrora.gha");
                    // The tests name the plug-in's types too; they are found in the loaded plug-in.
                    System.AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => e.Name.StartsWith("pelrora,") ? System.Reflection.Assembly.LoadFrom(plugin) : null;
                    Instances.ComponentServer.LoadExternalAssembly(plugin);
                    s_server = Instances.ComponentServer;
                }
                return s_server;
            }
        }

        internal static GH_Document document => Instances.ActiveDocument;

        /// <summary>
        /// A new document on the canvas, in a Rhino file of the given units.
        /// </summary>
        internal static GH_Document newDocument(Rhino.UnitSystem units = Rhino.UnitSystem.Meters)
        {
            _ = server;
            Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem = units;
            var document = new GH_Document();
            Instances.ActiveCanvas = new GH_Canvas { Document = document };
            return document;
        }

        internal static IGH_Component place(string name)
        {
            var component = (IGH_Component)server.ObjectProxies.Single(p => p.Type.Name == name).CreateInstance();
            component.CreateAttributes();
            component.Attributes.Pivot = new System.Drawing.PointF(document.Objects.Count * 200, 0);
            document.AddObject(component, false);
            return component;
        }

        internal static void wire(IGH_Component from, int output, IGH_Component to, int input) => to.Params.Input[input].AddSource(from.Params.Output[output]);

        internal static void set(IGH_Component component, int input, params object[] values) => ((dynamic)component.Params.Input[input]).SetPersistentData(values);

        /// <summary>
        /// Gives a component the settings of its controls as a saved definition holds them.
        /// </summary>
        internal static void restore(IGH_Component component, string key, object value)
        {
            var archive = new GH_IO.Serialization.GH_LooseChunk(component.Name);
            if (value is byte[] bytes) archive.SetByteArray(key, bytes);
            else if (value is bool flag) archive.SetBoolean(key, flag);
            else archive.SetString(key, (string)value);
            component.Read(archive);
        }

        internal static List<IGH_Goo> output(IGH_Component component, int index = 0) => component.Params.Output[index].VolatileData.AllData(false).ToList();

        internal static IList<string> errors(IGH_Component component) => component.RuntimeMessages(GH_RuntimeMessageLevel.Error);

    }
}
