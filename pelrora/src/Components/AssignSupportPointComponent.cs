/*
 * Produces a point-support assignment linking one support definition to a list of points,
 * optionally for a named analysis. The points arrive as Point3d values and are copied into Point
 * objects used only for change detection. The Point3d list is what goes into the output. As in the
 * line and area variants, the last geometry CRCs, support and analysis are kept between solves. A
 * new tick timestamp is taken when Utils.assignmentInputsWereModified reports a difference. The
 * timestamp and InstanceGuid travel with the AssignSupportPointGoo, and the comparison must run
 * before the stored state is updated.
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
    public class AssignSupportPointComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign point support";

        public AssignSupportPointComponent()
          : base(COMPONENT_LONG_NAME, "AssignPtSupp",
              "Assign a point support to a line member end node.",
              "LORVILOR", "3.Assignments")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.assign_point_support; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{CCFA1704-4475-43D6-8D21-9C3819DAB2CA}"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The description requires real member nodes such as line member endpoints; this
            // component itself does not check that.
            pManager.AddPointParameter("Point", "Pt", "Points to assign the support to.  "+
                                                     "Only actual member nodes are allowed, eg line member endpoints.", GH_ParamAccess.list);
            string inputTooltipDescription = ComponentTooltips.buildInputParameterTooltipDescription("Support to assign.",
                false, new[] { SupportComponent.COMPONENT_LONG_NAME });
            pManager.AddParameter(new SupportParameter(), "Support", "Sup", inputTooltipDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Analysis", "An", "Optional analysis for the assignment. " +
                "If left empty, the base analysis will be assumed.", GH_ParamAccess.item);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AssignSupportPointParameter());
        }

        /// <summary>
        /// Baseline for the next solve's comparison; written only at the end of a solve that
        /// produced output.
        /// </summary>
        HashSet<uint> m_lastGeometryCRCs = new HashSet<uint>();
        SupportGoo m_lastSupport = null;
        string m_lastAnalysis = null;
        /// <summary>
        /// -1 until the first detected change, then the tick count of the latest one.
        /// </summary>
        long m_lastModified = -1;

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // geo3d is the list read from the input and sent to the output.
            List<Point3d> geo3d = new List<Point3d>();
            // geo holds Point wrappers of the same coordinates for the CRC helpers.
            List<Point> geo = new List<Point>();
            SupportGoo support = null;
            string analysis = null;

            if (!DA.GetDataList(0, geo3d)) return;

            if (!DA.GetData(1, ref support)) return;

            if (DA.GetData(2, ref analysis))
            {
                // The first line only is used; an empty first line or a leading digit ends the
                // solve with an error.
                analysis = analysis.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)[0];

                if (string.IsNullOrWhiteSpace(analysis) || char.IsDigit(analysis.First()))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Analysis name cannot be an empty string or start with a number.");
                    return;
                }
            }

            // The wrapping happens after validation, so rejected solves do no conversion.
            geo = geo3d.Select(p => new Point(p)).ToList();
            // Compares the wrapped points with the CRCs stored last time; this must precede the
            // updates below.
            if (Utils.assignmentInputsWereModified(m_lastGeometryCRCs, geo, m_lastSupport, support, m_lastAnalysis, analysis))
            {
                m_lastModified = DateTime.Now.Ticks;
            }

            // The output gets the original Point3d list, not the wrapped copies.
            DA.SetData(0, new AssignSupportPointGoo(geo3d, support.Value, analysis, InstanceGuid, m_lastModified));

            // CRCs come from the wrapped points, matching what the comparison above used.
            m_lastGeometryCRCs = Utils.getGeometryCRCs(geo);
            m_lastSupport = support;
            m_lastAnalysis = analysis;
        }
    }
}
