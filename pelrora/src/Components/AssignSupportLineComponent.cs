/*
 * Produces a line-support assignment linking one support definition to a list of curves,
 * optionally for a named analysis. It follows the same change-tracking scheme as the area and
 * point variants. The last geometry CRCs, support and analysis are remembered between solves. A
 * new DateTime tick value is taken only when Utils.assignmentInputsWereModified sees a difference.
 * The output AssignSupportLineGoo carries the curves, the support value, the analysis, the
 * InstanceGuid and that timestamp. The comparison has to happen before the remembered state is
 * refreshed at the end.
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
    public class AssignSupportLineComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign line support";

        public AssignSupportLineComponent()
          : base(COMPONENT_LONG_NAME, "AssignLnSupp",
              "Assign a line support to a line member or surface member edge.",
              "LORVILOR", "3.Assignments")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.assign_line_support; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{9509bfa2-f3a2-4bd0-9469-df793015790f}"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Curve list, required; per the component description these are line members or
            // surface member edges.
            pManager.AddCurveParameter("Curve", "Crv", "Curves to assign the load to.", GH_ParamAccess.list);
            string inputTooltipDescription = ComponentTooltips.buildInputParameterTooltipDescription("Support to assign.",
                false, new[] { SupportComponent.COMPONENT_LONG_NAME });
            pManager.AddParameter(new SupportParameter(), "Support", "Sup", inputTooltipDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Analysis", "An", "Optional analysis for the assignment. " +
                "If left empty, the base analysis will be assumed.", GH_ParamAccess.item);
            // Analysis is the only optional input; when it is not wired it stays null.
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AssignSupportLineParameter());
        }

        /// <summary>
        /// Remembered inputs from the last solve that reached the output, used only for change
        /// detection.
        /// </summary>
        HashSet<uint> m_lastGeometryCRCs = new HashSet<uint>();
        SupportGoo m_lastSupport = null;
        string m_lastAnalysis = null;
        /// <summary>
        /// Stays -1 until a change is first seen; afterwards it holds the ticks of the most recent
        /// detected change.
        /// </summary>
        long m_lastModified = -1;

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> geo = new List<Curve>();
            SupportGoo support = null;
            string analysis = null;

            if (!DA.GetDataList(0, geo)) return;

            if (!DA.GetData(1, ref support)) return;

            if (DA.GetData(2, ref analysis))
            {
                // "Design\nNotes" is cut to "Design". An empty or digit-leading first line stops
                // the solve with an error.
                analysis = analysis.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)[0];

                if (string.IsNullOrWhiteSpace(analysis) || char.IsDigit(analysis.First()))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Analysis name cannot be an empty string or start with a number.");
                    return;
                }
            }

            // If the comparison were moved after the updates below, it would always compare the
            // inputs with themselves.
            if (Utils.assignmentInputsWereModified(m_lastGeometryCRCs, geo, m_lastSupport, support, m_lastAnalysis, analysis))
            {
                m_lastModified = DateTime.Now.Ticks;
            }

            // The same timestamp is re-emitted while the inputs stay equal to those remembered.
            DA.SetData(0, new AssignSupportLineGoo(geo, support.Value, analysis, InstanceGuid, m_lastModified));

            // Refreshed only after a successful output. Returns above keep the previous baseline.
            m_lastGeometryCRCs = Utils.getGeometryCRCs(geo);
            m_lastSupport = support;
            m_lastAnalysis = analysis;
        }
    }
}
