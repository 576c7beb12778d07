/*
 * Recreates older forms of the plug-in's line and surface member components and places an obsolete
 * analysis component. It runs the server's registered upgraders on them inside a test document. It
 * then solves a model fed from the replacements to check that their wires and values survived. The
 * old components reuse their former guids, which is what lets the upgraders match them. A second
 * test checks that the group component reports itself as obsolete when solved.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using pelrora.Components;
using pelrora.Goos;
using pelrora.Parameters;
using Rhino.Geometry;
using Xunit;
using static Tests.Plugin.Host;

namespace Tests.Plugin
{
    /// <summary>
    /// Components saved by older versions of the plug-in are upgraded to the current ones, keeping
    /// their wires and values.
    /// </summary>
    public class UpgradeTests : Host.Test
    {
        /// <summary>
        /// The line member component as older files hold it: curves, material, section and mesh in.
        /// </summary>
        private class OldLineMemberComponent : GH_Component
        {
            public OldLineMemberComponent() : base("Line member", "LineMember", "Line member.", "LORVILOR", "1.Members") { }
            public override Guid ComponentGuid => new Guid("9762b76c-7d8e-489b-9442-f4598a362b6d");
            protected override void RegisterInputParams(GH_InputParamManager pManager)
            {
                pManager.AddCurveParameter("Curve", "Crv", "Curves.", GH_ParamAccess.list);
                pManager.AddParameter(new MaterialParameter(), "Material", "Mat", "Material.", GH_ParamAccess.list);
                pManager.AddParameter(new SectionParameter(), "Section", "Sec", "Section.", GH_ParamAccess.list);
                pManager.AddParameter(new LineMeshParameter(), "Mesh", "Msh", "Mesh.", GH_ParamAccess.item);
                // Inputs 1 to 3 are optional, so only the Curve input must be supplied.
                for (int i = 1; i < 4; i++) pManager[i].Optional = true;
            }
            protected override void RegisterOutputParams(GH_OutputParamManager pManager) => pManager.AddParameter(new LineMemberParameter(), "Line member", "Mem", "Members.", GH_ParamAccess.list);
            /// <summary>
            /// SolveInstance is empty because the component only has to sit in the document until
            /// it is upgraded.
            /// </summary>
            protected override void SolveInstance(IGH_DataAccess DA) { }
        }

        /// <summary>
        /// The surface member component as files of the 2.0 versions hold it: its outputs lack the breps.
        /// </summary>
        private class OldSurfaceMemberComponent : GH_Component
        {
            public OldSurfaceMemberComponent() : base("Surface member", "SurfMember", "Surface member.", "LORVILOR", "1.Members") { }
            public override Guid ComponentGuid => new Guid("43a2c62b-0102-4eb9-b618-466899b911e6");
            protected override void RegisterInputParams(GH_InputParamManager pManager)
            {
                pManager.AddBrepParameter("Brep", "Brp", "Breps.", GH_ParamAccess.list);
                pManager.AddParameter(new MaterialParameter(), "Material", "Mat", "Material.", GH_ParamAccess.list);
                pManager.AddParameter(new SurfaceSectionParameter(), "Section", "Sec", "Section.", GH_ParamAccess.list);
                pManager.AddParameter(new SurfaceMeshParameter(), "Mesh", "Msh", "Mesh.", GH_ParamAccess.item);
                pManager.AddParameter(new CustomAttributeParameter(), "Custom attributes", "Attrs", "Attributes.", GH_ParamAccess.list);
                pManager.AddTextParameter("Groups", "Grps", "Groups.", GH_ParamAccess.list);
                // Inputs 1 to 5 are optional, which leaves Brep as the only required input.
                for (int i = 1; i < 6; i++) pManager[i].Optional = true;
            }
            protected override void RegisterOutputParams(GH_OutputParamManager pManager) => pManager.AddParameter(new SurfaceMemberParameter(), "Surface member", "Mem", "Members.", GH_ParamAccess.list);
            protected override void SolveInstance(IGH_DataAccess DA) { }
        }

        /// <summary>
        /// Finds the one upgrader whose source guid is the old component's and whose target guid
        /// emits an object of the expected type. Single fails the test on zero or several matches.
        /// A target the server cannot emit gives null and so no match. The upgrade must put the new
        /// component into the document in place of the old one.
        /// </summary>
        private static IGH_Component upgrade(IGH_Component old, Type expected)
        {
            var upgrader = server.Upgraders.Single(u => u.UpgradeFrom == old.ComponentGuid && server.EmitObject(u.UpgradeTo)?.GetType() == expected);
            var upgraded = (IGH_Component)upgrader.Upgrade(old, document);
            Assert.IsType(expected, upgraded);
            Assert.Contains(upgraded, document.Objects);
            Assert.DoesNotContain(old, document.Objects);
            return upgraded;
        }

        private static IGH_Component placeOld(IGH_Component old)
        {
            // These components are constructed directly rather than through the server, so their
            // attributes are created here before the document receives them.
            old.CreateAttributes();
            document.AddObject(old, false);
            return old;
        }

        [Fact]
        public void OlderLineAndSurfaceMembersAndAnalysesBecomeCurrentOnesWithTheirWiresAndValues()
        {
            newDocument();
            var model = place("ModelComponent");
            var oldLine = placeOld(new OldLineMemberComponent());
            set(oldLine, 0, new LineCurve(new Point3d(0, 0, 0), new Point3d(5, 0, 0)));
            wire(oldLine, 0, model, 0);
            var oldSlab = placeOld(new OldSurfaceMemberComponent());
            set(oldSlab, 0, Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(5, 0, 0), new Point3d(5, 5, 0), new Point3d(0, 5, 0), 0.001));
            wire(oldSlab, 0, model, 0);
            // The obsolete analysis is placed by name, unlike the two old members, which are
            // defined in this class.
            var oldAnalysis = place("AnalysisComponent_OBSOLETE1002");
            set(oldAnalysis, 0, "Static");
            set(oldAnalysis, 1, "Dead");
            wire(oldAnalysis, 0, model, 1);

            var line = upgrade(oldLine, typeof(LineMemberComponent));
            var slab = upgrade(oldSlab, typeof(SurfaceMemberComponent));
            var analysis = upgrade(oldAnalysis, typeof(AnalysisComponent));
            // The upgraded line member has 6 inputs and 2 outputs where the old one had 4 and 1.
            // The slab gains a second output, and the analysis has 3 inputs.
            Assert.Equal(new[] { 6, 2 }, new[] { line.Params.Input.Count, line.Params.Output.Count });
            Assert.Equal(2, slab.Params.Output.Count);
            Assert.Equal(3, analysis.Params.Input.Count);

            // Solving through the model shows that the upgraded components stayed wired, because
            // the analysis name Static, the single slab and the length-5 line can only reach the
            // model through the kept wires.
            document.NewSolution(true);
            Assert.Empty(errors(model));
            var lanritorModel = ((ModelGoo)output(model).Single()).Value.lanritorModelData;
            Assert.Equal("Static", lanritorModel.analyses.Single().name);
            Assert.Single(lanritorModel.surfaceMembers);
            Assert.Contains(lanritorModel.lineMembers, m => m.curve.length == 5);
        }

        [Fact]
        public void GroupComponentReportsThatItIsObsolete()
        {
            newDocument();
            var group = place("GroupComponent");
            set(group, 0, "Deck");
            var link = place("RigidLinkComponent");
            set(link, 0, new Point3d(0, 0, 0));
            set(link, 1, new Point3d(0, 0, 1));
            // The link's output goes into the group's input 1, next to the name Deck in input 0.
            wire(link, 0, group, 1);
            document.NewSolution(true);
            Assert.Contains("OBSOLETE: Delete from the document", errors(group));
        }
    }
}
