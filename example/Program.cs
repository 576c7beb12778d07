/*
 * Builds and solves a Grasshopper definition in code, the way a user would on the canvas, then
 * reports the results on the console. The static document field must be set before any component
 * is placed, since place adds each new component to it. place must also run before restore,
 * because the components' Read works on controls made in CreateAttributes. The definition runs
 * from material, section and mesh components through beam and slab members, supports, loads and an
 * analysis into a model that feeds the Export component. Runtime messages and output values are
 * printed whether or not the solution threw, and the canvas is saved as canvas.png in the output
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;

namespace Example
{
    /// <summary>
    /// Does the host's part and no more: loads the plug-in, places and wires its components on a
    /// document as a user would on the canvas, solves it, and prints what the user would see.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Assigned in Main before the first call to place.
        /// </summary>
        private static GH_Document s_document;

        private static IGH_Component place(string name, float x, float y)
        {
            // Single throws when no loaded type has this name or more than one does, so a misspelt
            // name stops the run here.
            var proxy = Instances.ComponentServer.ObjectProxies.Single(p => p.Type.Name == name);
            var component = (IGH_Component)proxy.CreateInstance();
            // Attributes must exist before the pivot can be set; the pivot only places the
            // component on the canvas.
            component.CreateAttributes();
            component.Attributes.Pivot = new System.Drawing.PointF(x, y);
            s_document.AddObject(component, false);
            return component;
        }

        /// <summary>
        /// Indexes are positions in the components' input and output lists; an input can take
        /// several sources, as the model's inputs 0 and 2 do below.
        /// </summary>
        private static void wire(IGH_Component from, int output, IGH_Component to, int input) => to.Params.Input[input].AddSource(from.Params.Output[output]);

        /// <summary>
        /// Sets an input's own value, as typed into it on the canvas.
        /// </summary>
        private static void set(IGH_Component component, int input, params object[] values) => ((dynamic)component.Params.Input[input]).SetPersistentData(values);

        /// <summary>
        /// Gives a component the settings of its controls as a saved definition holds them.
        /// </summary>
        private static void restore(IGH_Component component, params (string key, object value)[] items)
        {
            // The chunk is read back as if it came from a saved file; byte arrays are stored as
            // such, and every other value is cast to string, which throws InvalidCastException for
            // any other type.
            var archive = new GH_IO.Serialization.GH_LooseChunk(component.Name);
            foreach (var (key, value) in items)
            {
                if (value is byte[] bytes) archive.SetByteArray(key, bytes);
                else archive.SetString(key, (string)value);
            }
            // The component takes from the chunk only the keys its Read looks for; for example,
            // the Parametric section component reads "SectionType".
            component.Read(archive);
        }

        private static int Main(string[] args)
        {
            // The first argument names the output folder; without one the current directory is
            // used.
            string outputFolder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
            // The plug-in assembly is loaded from the folder the program runs from.
            Instances.ComponentServer.LoadExternalAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pelrora.gha"));
            Console.WriteLine("Loaded: " + string.Join(", ", Instances.ComponentServer.Libraries.Select(l => l.Name + " - " + l.Description)));

            // The units of the user's Rhino file; the Model component's unit set must match them.
            RhinoDoc.ActiveDoc.ModelUnitSystem = UnitSystem.Meters;
            s_document = new GH_Document { FilePath = Path.Combine(outputFolder, "bridge.gh") };
            // RenderToBitmap at the end draws this canvas, so it must show this document.
            Instances.ActiveCanvas = new GH_Canvas { Document = s_document };

            var material = place("IsotropicMaterialComponent", 0, 0);
            set(material, 0, "Steel");
            set(material, 1, 210e9);
            set(material, 2, 0.3);
            set(material, 3, 7850.0);

            var section = place("ParametricSectionComponent", 0, 160);
            // Selects the dropdown entry "I", a section type name with its common prefix removed,
            // before its four dimensions are set.
            restore(section, ("SectionType", "I"));
            set(section, 0, "I 300");
            set(section, 1, 0.15, 0.3, 0.012, 0.008);

            var lineMesh = place("LineMeshComponent", 0, 320);
            set(lineMesh, 0, "Beam mesh");
            set(lineMesh, 1, 4);

            // One line and one arc that meet at (10, 0, 0); the member component makes members
            // from each curve's segments.
            var beams = place("LineMemberComponent", 260, 0);
            set(beams, 0, new LineCurve(new Point3d(0, 0, 0), new Point3d(10, 0, 0)),
                new ArcCurve(new Arc(new Point3d(10, 0, 0), new Point3d(15, 5, 0), new Point3d(20, 0, 0))));
            // Inputs 1 to 3 of the member component are material, section and mesh, in that order.
            wire(material, 0, beams, 1);
            wire(section, 0, beams, 2);
            wire(lineMesh, 0, beams, 3);

            var slabSection = place("SurfaceSectionComponent", 0, 500);
            set(slabSection, 1, 0.25);
            var slabMesh = place("SurfaceMeshComponent", 0, 640);
            set(slabMesh, 1, 4);
            var slab = place("SurfaceMemberComponent", 260, 300);
            set(slab, 0, Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 8, 0), new Point3d(0, 8, 0), 0.001));
            wire(material, 0, slab, 1);
            wire(slabSection, 0, slab, 2);
            wire(slabMesh, 0, slab, 3);

            var support = place("SupportComponent", 520, 0);
            set(support, 0, "Pinned");
            // The byte values are passed on unchanged under the component's own key.
            restore(support, ("Stored_FixedConditions", new byte[] { 1, 1, 1, 0, 0, 0 }));
            var supports = place("AssignSupportPointComponent", 760, 0);
            set(supports, 0, new Point3d(0, 0, 0), new Point3d(20, 0, 0));
            wire(support, 0, supports, 1);

            var load = place("LoadComponent", 520, 260);
            set(load, 0, "Point load");
            set(load, 1, new Vector3d(0, 0, -10000));
            var loads = place("AssignLoadPointComponent", 760, 260);
            set(loads, 0, new Point3d(10, 0, 0));
            set(loads, 2, "Dead");
            wire(load, 0, loads, 1);

            var gravity = place("GravityComponent", 520, 420);
            set(gravity, 0, 1.0);
            set(gravity, 1, "Dead");
            var analysis = place("AnalysisComponent", 760, 420);
            set(analysis, 0, "Static");
            set(analysis, 1, "Dead");
            wire(gravity, 0, analysis, 2);

            var model = place("ModelComponent", 1000, 0);
            // Both members go into the model's input 0, and both supports and loads into its input
            // 2.
            wire(beams, 0, model, 0);
            wire(slab, 0, model, 0);
            wire(analysis, 0, model, 1);
            wire(supports, 0, model, 2);
            wire(loads, 0, model, 2);

            var export = place("ExportComponent", 1240, 0);
            wire(model, 0, export, 0);

            try
            {
                // true expires every object first, so the whole definition is solved from scratch.
                s_document.NewSolution(true);
            }
            catch (Exception e)
            {
                // Printed as it comes: on Mono the Export component's solve cannot load WPF.
                Console.WriteLine("The solution stopped: " + e.GetType().Name + ": " + e.Message);
            }

            // Components are reported in the order the document holds them.
            foreach (var component in s_document.Objects.OfType<IGH_Component>())
            {
                Console.WriteLine();
                Console.WriteLine($"[{component.Name}]");
                // Errors are printed first, then warnings, then remarks.
                foreach (GH_RuntimeMessageLevel level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
                    foreach (var message in component.RuntimeMessages(level))
                        Console.WriteLine($"  {level}: {message}");
                // AllData(false) keeps null items, which print as "null", so empty slots in an
                // output still show.
                foreach (var output in component.Params.Output)
                    Console.WriteLine($"  {output.NickName} = {string.Join("; ", output.VolatileData.AllData(false).Select(d => d?.ToString() ?? "null"))}");
            }

            string picture = Path.Combine(outputFolder, "canvas.png");
            // The bitmap is disposed once it is saved.
            using (var bitmap = Instances.ActiveCanvas.RenderToBitmap())
            {
                bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
            }
            Console.WriteLine();
            Console.WriteLine("Canvas drawn to " + picture);
            // Returns 0 even when the solution threw; the outcome is in the printed messages.
            return 0;
        }
    }
}
