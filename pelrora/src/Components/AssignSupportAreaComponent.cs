/*
 * Produces an area-support assignment that ties one support definition to a list of Breps,
 * optionally for a named analysis. Each solve keeps the geometry CRCs, the support goo and the
 * analysis name it last saw. When Utils.assignmentInputsWereModified reports a difference from
 * these, a fresh tick timestamp is taken. That timestamp and the component's InstanceGuid go out
 * with the AssignSupportAreaGoo, so later code can tell which component produced it and when its
 * inputs last changed. The comparison must run before the stored state is overwritten at the end
 * of the solve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;
using Rhino.Geometry;

namespace pelrora.Components
{
    public class AssignSupportAreaComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign area support";

        public AssignSupportAreaComponent()
          : base(COMPONENT_LONG_NAME, "AssignAreaSupp",
              "Assign an area support to a surface member.",
              "LORVILOR", "3.Assignments")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.assign_area_support; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{0A6E6A06-7D64-454A-B463-7DB7332EAD23}"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Brep to assign the load to. ", GH_ParamAccess.list);
            string inputTooltipDescription = ComponentTooltips.buildInputParameterTooltipDescription("Support to assign.",
                false, new[] { SupportComponent.COMPONENT_LONG_NAME });
            pManager.AddParameter(new SupportParameter(), "Support", "Sup", inputTooltipDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Analysis", "An", "Optional analysis for the assignment. " +
                "If left empty, the base analysis will be assumed.", GH_ParamAccess.item);
            // Only the analysis is optional. A solve without Breps or a support returns before
            // producing anything.
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AssignSupportAreaParameter());
        }

        /// <summary>
        /// State from the previous solve. It is compared against, then replaced, on every solve
        /// that reaches the output.
        /// </summary>
        HashSet<uint> m_lastGeometryCRCs = new HashSet<uint>();
        SupportGoo m_lastSupport = null;
        string m_lastAnalysis = null;
        /// <summary>
        /// Holds -1 until a change is first detected, then the DateTime ticks of that moment. It
        /// stays the same across solves whose inputs match the stored ones.
        /// </summary>
        long m_lastModified = -1;

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Brep> geo = new List<Brep>();
            SupportGoo support = null;
            string analysis = null;

            if (!DA.GetDataList(0, geo)) return;

            if (!DA.GetData(1, ref support)) return;

            if (DA.GetData(2, ref analysis)) {
                // Keeps only the first line, then rejects a blank name or one starting with a
                // digit, e.g. "2ndOrder".
                analysis = analysis.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)[0];

                if (string.IsNullOrWhiteSpace(analysis) || char.IsDigit(analysis.First()))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Analysis name cannot be an empty string or start with a number.");
                    return;
                }
            }

            // Runs against the state of the previous successful solve, so it must come before the
            // assignments at the end.
            if (Utils.assignmentInputsWereModified(m_lastGeometryCRCs, geo, m_lastSupport, support, m_lastAnalysis, analysis))
            {
                m_lastModified = DateTime.Now.Ticks;
            }

            // m_lastModified is passed rather than the current time, so rerunning with unchanged
            // inputs keeps the earlier timestamp.
            DA.SetData(0, new AssignSupportAreaGoo(geo, support.Value, analysis, InstanceGuid, m_lastModified));

            // Stored only after output. Early returns above leave the old state in place, so a
            // failed solve does not count as a change baseline.
            m_lastGeometryCRCs = Utils.getGeometryCRCs(geo);
            m_lastSupport = support;
            m_lastAnalysis = analysis;
        }
    }
}
