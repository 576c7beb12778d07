/*
 * Turns input curves into line members, one for each segment, all carrying the same materials,
 * sections, mesh, custom attributes and groups. Only the curves are required. Inputs are checked
 * in turn, and the first failed check reports an error and ends the solve with no output. Between
 * solves the component keeps a timestamp that it stamps onto every member. It renews the timestamp
 * only when the curve geometry, the group set or the attribute sequence differs from the last
 * successful solve.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.Common;
using pelrora.Converter;
using pelrora.Goos;
using pelrora.Parameters;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pelrora.Components
{
    public class LineMemberComponent : GH_Component
    {
        /// <summary>
        /// Geometry checksums of the last solve's curves, compared as a set.
        /// </summary>
        private HashSet<uint> m_lastCurveCRCs = new HashSet<uint>();
        /// <summary>
        /// The last solve's materials, sections, custom attributes and mesh, in that order.
        /// </summary>
        private List<IGH_Goo> m_lastAttributes = new List<IGH_Goo>();
        private HashSet<string> m_lastGroups = new HashSet<string>();
        /// <summary>
        /// Stamped onto every output member; -1 until a solve finds a difference to record.
        /// </summary>
        private long m_lastModified = -1;
        public static readonly string COMPONENT_LONG_NAME = "Line member";

        public LineMemberComponent()
          : base(COMPONENT_LONG_NAME, "LineMember", "Create a LORVILOR line member with all of its attributes.", "LORVILOR", "1.Members")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.line_member;

        /// <summary>
        /// The id that the line member upgraders lead to.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e5409822-abb5-46ae-8920-8c5519632529");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Crv", "Curves for the line geometry.", GH_ParamAccess.list);

            var desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Member material, which can be assigned multiple times for separate analyses.",
              false,
              IsotropicMaterialComponent.COMPONENT_LONG_NAME, LibraryMaterialComponent.COMPONENT_LONG_NAME,
              AssignMaterialComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new MaterialParameter(), "Material", "Mat", desc, GH_ParamAccess.list);

            desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Member section, which can be assigned multiple times for separate analyses.",
              false,
              ArbitrarySectionComponent.COMPONENT_LONG_NAME, ParametricSectionComponent.COMPONENT_LONG_NAME,
              LibrarySectionComponent.COMPONENT_LONG_NAME, AssignSectionComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new SectionParameter(), "Section", "Sec", desc, GH_ParamAccess.list);

            desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Line mesh for the member.",
              false,
              LineMeshComponent.COMPONENT_LONG_NAME, AssignLineMeshComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new LineMeshParameter(), "Mesh", "Msh", desc, GH_ParamAccess.item);

            desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Custom attributes assigned to the member.",
              false,
              ReferAttributeComponent.COMPONENT_LONG_NAME, CustomAttributeComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new CustomAttributeParameter(), "Custom attributes", "Attrs", desc, GH_ParamAccess.list);

            pManager.AddTextParameter("Groups", "Grps", "Define group names to add this member to.", GH_ParamAccess.list);

            // Inputs 1 to 5 are optional; only the curves are required.
            for (int i = 1; i < 6; i++)
            {
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new LineMemberParameter(), "Line member", "Mem", "Line member for a LORVILOR model.", GH_ParamAccess.list);
            pManager.AddCurveParameter("Curve", "Crv", "Outputs the input member curves for convenience.", GH_ParamAccess.list);
        }

        /// <summary>
        /// One line member for each segment of each curve, all with the same attributes.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> curves = new List<Curve>();
            List<MaterialGoo> materials = new List<MaterialGoo>();
            List<SectionGoo> sections = new List<SectionGoo>();
            LineMeshGoo mesh = null;
            List<IGH_Goo> customAttributes = new List<IGH_Goo>();
            List<string> groups = new List<string>();

            // With no curve data the solve ends without output or message.
            if (!DA.GetDataList(0, curves))
            {
                return;
            }
            DA.GetDataList(1, materials);
            DA.GetDataList(2, sections);
            // A mesh input that yields an item with a null value is an error; an unconnected mesh
            // leaves mesh null and the solve goes on.
            if (DA.GetData(3, ref mesh) && mesh == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid line mesh specified.");
                return;
            }
            DA.GetDataList(4, customAttributes);
            DA.GetDataList(5, groups);

            // Null curves are dropped, and the error below is raised only when none remain.
            curves = curves.Where(c => c != null).ToList();
            if (curves.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one curve must be specified.");
                return;
            }
            if (groups.Any(s => String.IsNullOrEmpty(s)))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Group names cannot be empty.");
                return;
            }
            // Each material must target its own analysis; for example, two materials for the same
            // analysis give one distinct value against a count of 2, which is an error.
            if (materials.Select(m => m.analysis).Distinct().Count() != materials.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Different materials must be assigned to different analyses.");
                return;
            }
            if (sections.Select(s => s.analysis).Distinct().Count() != sections.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Different sections must be assigned to different analyses.");
                return;
            }

            // Duplicate group names collapse into one.
            var uniqueGroups = groups.ToHashSet();
            // Compared as a set: reordering the curves or repeating one leaves the set equal, so
            // the timestamp is kept.
            var curveCRCs = Utils.getGeometryCRCs(curves);
            // The mesh is appended last and may be null; the list is compared in order with each
            // goo's Equals.
            var attributes = materials.Cast<IGH_Goo>().Concat(sections).Concat(customAttributes).Append(mesh).ToList();
            // Any one change in geometry, groups or attributes gives every member a new timestamp.
            if (!curveCRCs.SetEquals(m_lastCurveCRCs) || !m_lastGroups.SetEquals(uniqueGroups) || !attributes.SequenceEqual(m_lastAttributes))
            {
                m_lastModified = DateTime.Now.Ticks;
            }

            var goos = new List<LineMemberGoo>();
            // Every curve is split into its segments; in the example program, a line and an arc
            // each give their own members.
            foreach (var segment in curves.SelectMany(c => c.getSubCurves()))
            {
                var member = new DataModels.GHLineMember(GeometryConversions.rhinoCurveToLANRITORCurve(segment), materials, sections, mesh, customAttributes, uniqueGroups);
                // Each goo carries its segment, this component's instance id and the shared
                // timestamp.
                goos.Add(new LineMemberGoo(member, segment, this.InstanceGuid, m_lastModified));
            }

            DA.SetDataList(0, goos);
            // The second output gives the non-null input curves, not the segments.
            DA.SetDataList(1, curves);

            // Stored only after a successful solve; early returns keep the previous values, so the
            // next comparison is against the last output given.
            m_lastCurveCRCs = curveCRCs;
            m_lastAttributes = attributes;
            m_lastGroups = uniqueGroups;
        }
    }
}
