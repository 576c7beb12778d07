/*
 * Assigns one load to a list of curves, meant for line members or surface edges, under a named
 * loadcase. It outputs the assignment with this component's instance id and a change timestamp.
 * After validating the loadcase name, SolveInstance calls Utils.assignmentInputsWereModified with
 * the previous geometry checksums, load and loadcase, and moves the timestamp only when it reports
 * a change. The new checksums, load and loadcase are saved after the output is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;
using pelrora.Properties;
using Rhino.Geometry;

namespace pelrora.Components
{
    public class AssignLoadLineComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign line load";

        /// <summary>
        /// Inputs of the last successful solve; validation failures return before these are
        /// overwritten.
        /// </summary>
        private LoadGoo m_lastLoad;
        private string m_lastLoadcase;
        private HashSet<UInt32> m_lastGeometryCRCs = new HashSet<UInt32>();
        /// <summary>
        /// Ticks of the last detected input change, reused while inputs stay the same; -1 until the
        /// first one.
        /// </summary>
        private long m_lastModified = -1;

        public AssignLoadLineComponent() : base(COMPONENT_LONG_NAME, "AssignLnLoad",
          "Assign a line load to a line member or surface member edge."
          , "LORVILOR", "3.Assignments")
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon
        {
            get
            {
                return Resources.assign_line_load;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("95801c26-b96c-44a6-b786-f6eb4d524cf6"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Crv",
              "Curves to assign the load to.", GH_ParamAccess.list);
            string loadDescription = ComponentTooltips.buildInputParameterTooltipDescription("Load to assign.",
                false, LoadComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new LoadParameter(), "Load",
                "L", loadDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Loadcase", "LC",
              "Loadcase for the assignment.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AssignLoadLineParameter());
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> curve = new List<Curve>();
            LoadGoo load = null;
            string loadcase = "";

            // Curves, load and loadcase are all required; if one cannot be read, the solve ends
            // silently.
            if (!DA.GetDataList(0, curve))
            {
                return;
            }
            if (!DA.GetData(1, ref load))
            {
                return;
            }
            if (!DA.GetData(2, ref loadcase))
            {
                return;
            }
            // Whitespace is tested before First(), so an empty name never reaches the digit check;
            // "2LIVE" is rejected, "LIVE2" is accepted.
            if (string.IsNullOrWhiteSpace(loadcase) || System.Char.IsDigit(loadcase.First()))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase name cannot be an empty string or start with a number.");
                return;
            }
            // A name containing Environment.NewLine is rejected instead of being split.
            if (loadcase.Contains(Environment.NewLine))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase name cannot have multiple lines of text.");
                return;
            }

            if (Utils.assignmentInputsWereModified<Curve>(m_lastGeometryCRCs, curve, m_lastLoad, load, m_lastLoadcase, loadcase))
            {
                m_lastModified = DateTime.Now.Ticks;
            }
            // load.Value is passed unchanged; the timestamp is m_lastModified as just updated or
            // kept.
            AssignLoadLineGoo loadAssignment = new AssignLoadLineGoo(curve, load.Value, loadcase, InstanceGuid,
                m_lastModified);
            DA.SetData(0, loadAssignment);

            // Checksums of the current curves become the baseline for the next change check.
            m_lastGeometryCRCs = Utils.getGeometryCRCs(curve);
            m_lastLoad = load;
            m_lastLoadcase = loadcase;
        }
    }
}
