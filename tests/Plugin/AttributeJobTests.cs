/*
 * Runs the plug-in's attribute and assignment components on a fresh Grasshopper document, one at a
 * time. Inputs are set as persistent data or fed by wiring another component's output. Each run
 * solves the document, requires no error messages and flattens the first output into a string, so
 * most checks compare text. One test builds a line member with an arbitrary section from circles.
 * It checks the section areas and the circle in the written script.
 */
using System;
using System.Linq;
using BIMExport.LANRITORWrite;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.Goos;
using Rhino.Geometry;
using Xunit;
using static Tests.Plugin.Host;

namespace Tests.Plugin
{
    /// <summary>
    /// Each attribute and assignment component run from its inputs to its output, as on the canvas.
    /// </summary>
    public class AttributeJobTests : Host.Test
    {
        /// <summary>
        /// Shared geometry: a 4-long line on the x axis and a 4×4 plate, both in the z = 0 plane.
        /// </summary>
        private static readonly Curve LINE = new LineCurve(new Point3d(0, 0, 0), new Point3d(4, 0, 0));
        private static readonly Brep PLATE = Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 4, 0), new Point3d(0, 4, 0), 0.001);

        private static string run(IGH_Component component)
        {
            // Passing true expires every object, so the whole document is solved again, including
            // components whose inputs were set by hand.
            document.NewSolution(true);
            Assert.Empty(errors(component));
            // Null outputs become empty strings, so a missing item still leaves its "|" separator
            // in the joined text.
            return string.Join("|", output(component).Select(o => o?.ToString()));
        }

        /// <summary>
        /// Starts a new document, so each call tests a single component; a null entry leaves that
        /// input unset.
        /// </summary>
        private static IGH_Component with(string name, params object[][] inputs)
        {
            newDocument();
            var component = place(name);
            for (int i = 0; i < inputs.Length; i++)
                if (inputs[i] != null) set(component, i, inputs[i]);
            return component;
        }

        private static IGH_Component fed(string name, string source, object[][] sourceInputs, params object[][] inputs)
        {
            // The feeder gets its own new document, and the component under test is placed into
            // it.
            var feeder = with(source, sourceInputs);
            var component = place(name);
            for (int i = 0; i < inputs.Length; i++)
                if (inputs[i] != null) set(component, i, inputs[i]);
            // The feeder's first output goes to input 0 when the first given input is null, and to
            // input 1 otherwise; for example (LINE, null, "Dead") sets inputs 0 and 2 and wires
            // input 1.
            wire(feeder, 0, component, inputs.Length > 0 && inputs[0] == null ? 0 : 1);
            return component;
        }

        private static object[] v(params object[] values) => values;

        private static System.Collections.Generic.IEnumerable<object> rectangle(double width, double height)
        {
            var corners = new[] { new Point3d(0, 0, 0), new Point3d(width, 0, 0), new Point3d(width, height, 0), new Point3d(0, height, 0) };
            // (i + 1) % 4 wraps the last corner to the first, so the four lines close the
            // rectangle.
            return corners.Select((c, i) => (object)new LineCurve(c, corners[(i + 1) % 4]));
        }

        [Fact]
        public void AttributeComponents()
        {
            // Inputs are name, E, ν, ρ and θ; 1e-5 prints as "1E-05" in .NET's default double
            // format.
            Assert.Equal("E:30000 ν:0.2 ρ:2.4 θ:1E-05", run(with("IsotropicMaterialComponent", v("C30"), v(30000.0), v(0.2), v(2.4), v(1e-5))));
            Assert.Contains("Arbitrary", run(with("ArbitrarySectionComponent", v("Box"), rectangle(1, 2).ToArray())));
            Assert.Equal("Slab d=0.3 ez=0.05", run(with("SurfaceSectionComponent", v("Slab"), v(0.3), v(0.05))));
            Assert.Contains("Divisions 6", run(with("LineMeshComponent", v("Mesh"), v(6))));
            // Placed with no inputs; its release settings come only from the chunk read below.
            var releases = with("LineMeshReleasesComponent");
            var ticked = new GH_IO.Serialization.GH_LooseChunk("Releases");
            ticked.SetByteArray("ReleasesStart", new byte[] { 0, 0, 0, 0, 0, 1 });
            ticked.SetByteArray("ReleasesEnd", new byte[6]);
            releases.Read(ticked);
            // A 1 in a release array shows as R and a 0 as F; the start array, ending in 1, gives
            // FFFFFR, and the all-zero end array gives FFFFFF.
            Assert.Equal("Start:FFFFFR\r\nEnd:FFFFFF", run(releases));
            Assert.Contains("Divisions", run(with("SurfaceMeshComponent", v("Mesh"), v(3))));
            // The two vectors fill the force then the moment components, printed in that order
            // with a trailing space.
            Assert.Equal("FX:1 FY:2 FZ:3 MX:0 MY:0 MZ:4 ", run(with("LoadComponent", v("L1"), v(new Vector3d(1, 2, 3)), v(new Vector3d(0, 0, 4)))));
            Assert.Contains("ux:Spring", run(with("SupportComponent", v("Springs"), v(new Vector3d(500, 0, 0)))));
            Assert.NotEmpty(run(with("CustomAttributeComponent", v("set attr = database.createLoadingBody(\"Body\")"), v("call attr.assignTo(%MEMBER%, assignment)"))));
            Assert.Contains("Fixed", run(with("ReferAttributeComponent", v("Fixed"), v("support"))));
            Assert.NotEmpty(run(with("TendonProfileComponent", v("Tendon"), v(LINE))));
        }

        [Fact]
        public void ArbitrarySectionOfCirclesGivesItsCircleAndArea()
        {
            var model = ModelJobTests.buildModel();
            var bar = place("ArbitrarySectionComponent");
            set(bar, 0, "Round bar");
            set(bar, 1, new ArcCurve(new Circle(Plane.WorldXY, 0.05)));
            var tube = place("ArbitrarySectionComponent");
            set(tube, 0, "Tube");
            set(tube, 1, new ArcCurve(new Circle(Plane.WorldXY, 0.05)), new ArcCurve(new Circle(Plane.WorldXY, 0.04)));
            var rod = place("LineMemberComponent");
            set(rod, 0, new LineCurve(new Point3d(0, 0, 0), new Point3d(0, 0, 3)));
            // Output 0 of the section component feeds input 2 of the member, and the member feeds
            // the model component's input 0.
            wire(bar, 0, rod, 2);
            wire(rod, 0, model, 0);
            document.NewSolution(true);

            Assert.Empty(errors(bar));
            // Output 1 is the area: π·0.05² ≈ 0.007854 for the bar, and for the tube π·(0.05² −
            // 0.04²) ≈ 0.002827, both compared to 5 decimals.
            Assert.Equal(Math.PI * 0.05 * 0.05, ((GH_Number)output(bar, 1).Single()).Value, 5);
            Assert.Equal(Math.PI * (0.05 * 0.05 - 0.04 * 0.04), ((GH_Number)output(tube, 1).Single()).Value, 5);
            var script = new LANRITORWriter(LANRITORWriterSettings.getDefaultOnlyLvbSettings(null)).getLANRITORForModel(((ModelGoo)output(model).Single()).Value.lanritorModelData);
            // Removing CR first lets the two-line expected text match whichever line ending the
            // writer uses.
            Assert.Contains("call geometryData.setCreateMethod(\"circle\")\ncall geometryData.addCoords(0.05, 0, 0)", script.Replace("\r", ""));
        }

        /// <summary>
        /// The material, section, surface section and line mesh assignments are checked in the
        /// script they give (ModelJobTests).
        /// </summary>
        [Fact]
        public void AssignmentComponents()
        {
            // The cast passes a single null input, so the material feed goes to input 0.
            Assert.NotEmpty(run(fed("AssignMaterialComponent", "IsotropicMaterialComponent", new[] { v("C30"), v(30000.0), v(0.2), v(2.4), v(1e-5) }, (object[])null)));
            Assert.NotEmpty(run(fed("AssignLoadLineComponent", "LoadComponent", new[] { v("L1"), v(new Vector3d(0, 0, -1)) }, v(LINE), null, v("Dead"))));
            Assert.NotEmpty(run(fed("AssignLoadAreaComponent", "LoadComponent", new[] { v("L1"), v(new Vector3d(0, 0, -1)) }, v(PLATE), null, v("Dead"))));
            Assert.NotEmpty(run(fed("AssignSupportLineComponent", "SupportComponent", new[] { v("S") }, v(LINE), null, v("Static"))));
            Assert.NotEmpty(run(fed("AssignSupportAreaComponent", "SupportComponent", new[] { v("S") }, v(PLATE), null, v("Static"))));
        }
    }
}
