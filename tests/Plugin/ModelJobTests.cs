/*
 * Builds Grasshopper definitions on the test host's canvas, solves them and checks what the
 * components output. In most tests the Model component's single ModelGoo is written to script with
 * the only-LVB settings, and the script's lines are searched for the attributes created and the
 * members and points they are assigned to. buildModel places one example definition, and several
 * tests wire further components into it before solving. placed then looks up a component of the
 * example by its type name. The remaining tests cover splitting curves into line members, rigid
 * link output, choosing the base analysis, and the errors raised for bad inputs and for mismatched
 * units.
 */
using System;
using System.Linq;
using BIMExport.LANRITORWrite;
using Grasshopper.Kernel;
using pelrora.Goos;
using Rhino.Geometry;
using Xunit;
using static Tests.Plugin.Host;

namespace Tests.Plugin
{
    public class ModelJobTests : Host.Test
    {
        /// <summary>
        /// A straight beam 10 long along the x axis.
        /// </summary>
        private static readonly Curve BEAM = new LineCurve(new Point3d(0, 0, 0), new Point3d(10, 0, 0));
        /// <summary>
        /// The arc runs through (10,0,0), (15,5,0) and (20,0,0): a half circle of radius 5 centred
        /// at (15,0,0), starting where the beam ends.
        /// </summary>
        private static readonly Curve ARCH = new ArcCurve(new Arc(new Point3d(10, 0, 0), new Point3d(15, 5, 0), new Point3d(20, 0, 0)));

        /// <summary>
        /// The example's definition: members with their attributes, supports and a load assigned,
        /// an analysis with gravity, and the Model component.
        /// </summary>
        internal static IGH_Component buildModel()
        {
            newDocument();
            // Material inputs are set by index; the name, 210e9, 0.3 and 7850 reappear in that
            // order in createIsotropicMaterial.
            var material = place("IsotropicMaterialComponent");
            set(material, 0, "Steel");
            set(material, 1, 210e9);
            set(material, 2, 0.3);
            set(material, 3, 7850.0);
            // SectionType is restored as stored component state rather than set through an input,
            // and it shows up as setType("I").
            var section = place("ParametricSectionComponent");
            restore(section, "SectionType", "I");
            set(section, 0, "I 300");
            set(section, 1, 0.15, 0.3, 0.012, 0.008);
            var lineMesh = place("LineMeshComponent");
            set(lineMesh, 0, "Beam mesh");
            set(lineMesh, 1, 4);
            // The beam and the arc go into one component, so both get the material, section and
            // mesh wired to inputs 1 to 3.
            var beams = place("LineMemberComponent");
            set(beams, 0, BEAM, ARCH);
            wire(material, 0, beams, 1);
            wire(section, 0, beams, 2);
            wire(lineMesh, 0, beams, 3);

            // Only input 1 of the slab section is set; the slab is a 10 by 8 rectangle at z = 0
            // whose mesh component keeps its default inputs.
            var slabSection = place("SurfaceSectionComponent");
            set(slabSection, 1, 0.25);
            var slab = place("SurfaceMemberComponent");
            set(slab, 0, Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 8, 0), new Point3d(0, 8, 0), 0.001));
            wire(material, 0, slab, 1);
            wire(slabSection, 0, slab, 2);
            wire(place("SurfaceMeshComponent"), 0, slab, 3);

            // The support's fixed conditions are restored as stored state, like the section type.
            var support = place("SupportComponent");
            set(support, 0, "Pinned");
            restore(support, "Stored_FixedConditions", new byte[] { 1, 1, 1, 0, 0, 0 });
            // The support points are the free ends of the beam and the arch.
            var supports = place("AssignSupportPointComponent");
            set(supports, 0, new Point3d(0, 0, 0), new Point3d(20, 0, 0));
            wire(support, 0, supports, 1);
            // The load is placed at (10,0,0), where the beam meets the arch, and input 2 puts it
            // in the Dead loadcase.
            var load = place("LoadComponent");
            set(load, 0, "Point load");
            set(load, 1, new Vector3d(0, 0, -10000));
            var loads = place("AssignLoadPointComponent");
            set(loads, 0, new Point3d(10, 0, 0));
            set(loads, 2, "Dead");
            wire(load, 0, loads, 1);
            // Gravity and the Static analysis both name the Dead loadcase.
            var gravity = place("GravityComponent");
            set(gravity, 0, 1.0);
            set(gravity, 1, "Dead");
            var analysis = place("AnalysisComponent");
            set(analysis, 0, "Static");
            set(analysis, 1, "Dead");
            wire(gravity, 0, analysis, 2);

            // The Model inputs are 0 for members, 1 for analyses and 2 for assignments; two
            // components may be wired into the same input.
            var model = place("ModelComponent");
            wire(beams, 0, model, 0);
            wire(slab, 0, model, 0);
            wire(analysis, 0, model, 1);
            wire(supports, 0, model, 2);
            wire(loads, 0, model, 2);
            return model;
        }

        /// <summary>
        /// The example's component of that kind, already on the canvas.
        /// </summary>
        private static IGH_Component placed(string typeName) => document.Objects.OfType<IGH_Component>().First(c => c.GetType().Name == typeName);

        /// <summary>
        /// Expects one support assignment line for each of the two end points and exactly one point
        /// load assignment.
        /// </summary>
        [Fact]
        public void ModelOfMembersAnalysisAndAssignmentsIsWrittenAsScript()
        {
            var model = buildModel();
            document.NewSolution(true);

            Assert.Empty(errors(model));
            var modelGoo = (ModelGoo)output(model).Single();
            var script = new LANRITORWriter(LANRITORWriterSettings.getDefaultOnlyLvbSettings(null)).getLANRITORForModel(modelGoo.Value.lanritorModelData);

            Assert.Contains("call geometryData.setCreateMethod(\"arc\")", script);
            Assert.Contains("surfaceLines.createSurface(geometryData)", script);
            Assert.Contains("database.createIsotropicMaterial(\"Steel\",210000000000, 0.3, 7850)", script);
            Assert.Contains(".setType(\"I\")", script);
            Assert.Contains("database.createMeshLine(\"Beam mesh\")", script);
            Assert.Contains("database.createSupportStructural(\"Pinned\")", script);
            Assert.Contains("call attrSup0.setStructural(\"R\", \"R\", \"R\", \"F\", \"F\", \"F\"", script);
            Assert.Contains("database.createLoadingConcentrated(\"Point load\")", script);
            Assert.Contains("set analysis = database.createAnalysisStructural(\"Static\"", script);
            Assert.Contains("call loadcase.addGravity(true)", script);
            // The supports go to the two end points, the load to the point where the beam meets the arch.
            var pointAssignments = script.Split('\n').Where(l => l.Contains(".assignTo(point")).ToList();
            Assert.Equal(2, pointAssignments.Count(l => l.Contains("attrSup0")));
            Assert.Single(pointAssignments, l => l.Contains("attrConcPointLoad0"));
        }

        /// <summary>
        /// A second analysis, Wind, is wired into the example so that assignments can name it
        /// instead of the default.
        /// </summary>
        [Fact]
        public void AssignedMaterialSectionAndMeshKeepTheirAnalysisOffsetAndBetaAngle()
        {
            var model = buildModel();
            var wind = place("AnalysisComponent");
            set(wind, 0, "Wind");
            set(wind, 1, "Wind load");
            wire(wind, 0, model, 1);

            // Each assign component takes its attribute from the example's component of that kind.
            IGH_Component assign(string component, string source, params object[][] values)
            {
                // The assign helper feeds input 0 from the example's component of the named type;
                // each further array goes to the next input, starting at input 1.
                var assigner = place(component);
                wire(placed(source), 0, assigner, 0);
                for (int i = 0; i < values.Length; i++) set(assigner, i + 1, values[i]);
                return assigner;
            }
            // A column 4 high standing at the origin.
            var column = place("LineMemberComponent");
            set(column, 0, new LineCurve(new Point3d(0, 0, 0), new Point3d(0, 0, 4)));
            // Each assign component names the Wind analysis; the section also gets an offset of
            // 0.1 and the mesh a beta angle of 90.
            wire(assign("AssignMaterialComponent", "IsotropicMaterialComponent", new object[] { "Wind" }), 0, column, 1);
            wire(assign("AssignSectionComponent", "ParametricSectionComponent", new object[] { "Wind" }, new object[] { 0.1 }), 0, column, 2);
            wire(assign("AssignLineMeshComponent", "LineMeshComponent", new object[] { 90.0 }), 0, column, 3);
            wire(column, 0, model, 0);
            var wall = place("SurfaceMemberComponent");
            set(wall, 0, Brep.CreateFromCornerPoints(new Point3d(0, 8, 0), new Point3d(10, 8, 0), new Point3d(10, 8, 3), new Point3d(0, 8, 3), 0.001));
            wire(assign("AssignSurfaceSectionComponent", "SurfaceSectionComponent", new object[] { "Wind" }), 0, wall, 2);
            wire(wall, 0, model, 0);
            document.NewSolution(true);

            Assert.Empty(errors(model));
            var modelGoo = (ModelGoo)output(model).Single();
            var script = new LANRITORWriter(LANRITORWriterSettings.getDefaultOnlyLvbSettings(null)).getLANRITORForModel(modelGoo.Value.lanritorModelData);
            // The carriage returns are stripped so that whole lines can be compared with
            // Assert.Equal.
            var lines = script.Replace("\r", "").Split('\n');
            // The line "above" lines before an attribute is assigned to a member.
            string before(string assignment, int above) => lines[Array.FindIndex(lines, l => l.StartsWith("call " + assignment)) - above];

            // If no line starts with the assignment, FindIndex gives -1 and the lookup throws an
            // index error instead of returning a wrong line.
            Assert.Equal("call assignment.setAnalysis(\"Wind\")", before("attrMat0.assignTo(line3,", 2));
            Assert.Equal("call assignment.setAnalysis(\"Wind\")", before("attrLGeo1.assignTo(line3,", 2));
            Assert.Equal("call assignment.setAnalysis(\"Wind\")", before("attrSGeo0.assignTo(surface2,", 2));
            Assert.Contains("call attrLGeo1.setValue(\"ez0\", \"0.1\", 0)", lines);
            // The beta angle sits three lines above the mesh assignment, while setAnalysis sits
            // two above the others.
            Assert.Equal("call assignment.setBetaAngle(90)", before("attrLMesh0.assignTo(line3,", 3));
        }

        [Fact]
        public void AreaLoadAndSupportOnABlockReachEachOfItsFaces()
        {
            var model = buildModel();
            // A 4 by 4 floor at y 20 to 24 is offset by 3 to one side with createSolid set, giving
            // a closed block of 6 faces.
            var floor = Brep.CreateFromCornerPoints(new Point3d(0, 20, 0), new Point3d(4, 20, 0), new Point3d(4, 24, 0), new Point3d(0, 24, 0), 0.001);
            var block = Brep.CreateFromOffsetFace(floor.Faces[0], 3, 0.001, false, true);
            // The block goes to input 0 and the example's attribute to input 1, and the assignment
            // is wired into the Model's assignments input.
            IGH_Component onBlock(string component, string attribute)
            {
                var assigner = place(component);
                set(assigner, 0, block);
                wire(placed(attribute), 0, assigner, 1);
                wire(assigner, 0, model, 2);
                return assigner;
            }
            set(onBlock("AssignLoadAreaComponent", "LoadComponent"), 2, "Dead");
            onBlock("AssignSupportAreaComponent", "SupportComponent");
            // The block is also made into surface members, so there are faces for the load and the
            // support to be assigned to.
            var walls = place("SurfaceMemberComponent");
            set(walls, 0, block);
            wire(walls, 0, model, 0);
            document.NewSolution(true);

            Assert.Empty(errors(model));
            var script = new LANRITORWriter(LANRITORWriterSettings.getDefaultOnlyLvbSettings(null)).getLANRITORForModel(((ModelGoo)output(model).Single()).Value.lanritorModelData);
            var onFaces = script.Split('\n').Where(l => l.Contains(".assignTo(surface")).ToList();
            // Every one of the block's 6 faces gets one support line and one area load line.
            Assert.Equal(6, onFaces.Count(l => l.StartsWith("call attrSup0.")));
            Assert.Equal(6, onFaces.Count(l => l.StartsWith("call attrGlobalDistrLoad1.")));
        }

        [Fact]
        public void LineMemberComponentMakesOneMemberPerCurveSegment()
        {
            newDocument();
            var beams = place("LineMemberComponent");
            // One curve joins the beam and the arch, and a second is an arc of radius 5 sweeping
            // 1.5π (270 degrees). The three segments make 3 members.
            var polyline = new PolyCurve();
            polyline.Append(BEAM);
            polyline.Append(ARCH);
            set(beams, 0, polyline, new ArcCurve(new Arc(Plane.WorldXY, 5, 1.5 * Math.PI)));
            document.NewSolution(true);

            var members = output(beams).Cast<LineMemberGoo>().ToList();
            // The segments come out in order: a line, the radius 5 arc, then the 270 degree arc.
            Assert.Equal(3, members.Count);
            Assert.IsType<BIMExport.LANRITORGeometry.LANRITORLine>(members[0].Value.curve);
            Assert.IsType<BIMExport.LANRITORGeometry.LANRITORArc>(members[1].Value.curve);
            Assert.Equal(5, ((BIMExport.LANRITORGeometry.LANRITORArc)members[1].Value.curve).radius, 6);
            // An arc of three quarters of a circle is the long arc between its ends.
            Assert.Equal(BIMExport.LANRITORGeometry.LANRITORArc.ArcType.Major, ((BIMExport.LANRITORGeometry.LANRITORArc)members[2].Value.curve).type);
            // The second output holds 2 items for the same input.
            Assert.Equal(2, output(beams, 1).Count);
        }

        [Fact]
        public void RigidLinkComponentLinksTwoPoints()
        {
            newDocument();
            var link = place("RigidLinkComponent");
            set(link, 0, new Point3d(0, 0, 0));
            set(link, 1, new Point3d(0, 0, 3));
            document.NewSolution(true);

            var goo = (RigidLinkGoo)output(link).Single();
            Assert.Equal(new Point3d(0, 0, 3), goo.Value.point2);
            // The goo's componentId is the placing component's InstanceGuid.
            Assert.Equal(link.InstanceGuid, goo.componentId);
        }

        [Fact]
        public void TheFirstOfSeveralBaseAnalysesIsTheBase()
        {
            var model = buildModel();
            foreach (var name in new[] { "Wind", "Snow" })
            {
                var analysis = place("AnalysisComponent");
                set(analysis, 0, name);
                set(analysis, 1, name + " load");
                // Both new analyses are marked as base, and Wind is wired in before Snow.
                restore(analysis, "Stored_IsBaseAnalysis", true);
                wire(analysis, 0, model, 1);
            }
            document.NewSolution(true);

            // Wind, the first marked analysis in wiring order, becomes the base, and the model
            // warns about the rest.
            Assert.Contains("Multiple analyses marked as base. Wind will be treated as the base analysis.", model.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.Equal("Wind", ((ModelGoo)output(model).Single()).Value.lanritorModelData.baseAnalysis);
        }

        [Fact]
        public void ModelComponentRejectsInvalidMembersAndOtherUnits()
        {
            var model = buildModel();
            // A load is wired into the members input, so one member is invalid.
            wire(place("LoadComponent"), 0, model, 0);
            document.NewSolution(true);
            Assert.Contains("At least 1 invalid member has been specified.", errors(model));

            // A brep input whose items all fail to be read leaves the surface member nothing to make.
            model = buildModel();
            // Each case starts from a fresh example, so placed finds that example's components.
            wire(placed("LoadComponent"), 0, placed("SurfaceMemberComponent"), 0);
            document.NewSolution(true);
            Assert.Contains("At least one brep or surface must be specified.", errors(placed("SurfaceMemberComponent")));

            model = buildModel();
            // Changing Rhino's model units to millimetres must make the Model component give an
            // error and no output.
            Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem = Rhino.UnitSystem.Millimeters;
            document.NewSolution(true);
            Assert.Contains("Make sure the selected length units match with Rhino's model units to proceed.", errors(model));
            Assert.Empty(output(model));
        }
    }
}
