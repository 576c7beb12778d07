/*
 * Assigns one load to a list of Breps under a named loadcase and outputs the assignment with this
 * component's instance id and a change timestamp. SolveInstance validates the loadcase name, then
 * asks Utils.assignmentInputsWereModified whether the geometry checksums, the load or the loadcase
 * differ from the last successful solve, and moves the timestamp only then. After output it stores
 * the checksums, load and loadcase for the next comparison.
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
    public class AssignLoadAreaComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign area load";

        /// <summary>
        /// State of the last successful solve; an early return on invalid input leaves it
        /// untouched, so the next run compares against the last output.
        /// </summary>
        private LoadGoo m_lastLoad;
        private string m_lastLoadcase;
        private HashSet<UInt32> m_lastGeometryCRCs = new HashSet<UInt32>();
        /// <summary>
        /// DateTime ticks attached to each output; -1 before any timestamp has been taken.
        /// </summary>
        private long m_lastModified = -1;

        public AssignLoadAreaComponent() : base(COMPONENT_LONG_NAME, "AssignAreaLoad",
          "Assign an area load to a surface member."
          , "LORVILOR", "3.Assignments")
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon
        {
            get
            {
                return Resources.assign_area_load;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("6d3ba541-b34f-44cd-9626-5989f15cfab3"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B",
              "Brep to assign the area load to.", GH_ParamAccess.list);
            string loadDescription = ComponentTooltips.buildInputParameterTooltipDescription("Area load to assign (any specified moments will be ignored).",
                false, LoadComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new LoadParameter(), "Load",
                "L", loadDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Loadcase", "LC",
              "Loadcase for the assignment.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AssignLoadAreaParameter());
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Brep> brep = new List<Brep>();
            LoadGoo load = null;
            string loadcase = "";

            // All three inputs are required; if any cannot be read, the solve ends without output
            // or message.
            if (!DA.GetDataList(0, brep))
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
            // Rejects empty or whitespace names and names whose first character is a digit, e.g.
            // "1DEAD"; the whitespace check runs first, so First() is never called on an empty
            // string.
            if (string.IsNullOrWhiteSpace(loadcase) || System.Char.IsDigit(loadcase.First()))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase name cannot be an empty string or start with a number.");
                return;
            }
            if (loadcase.Contains(Environment.NewLine))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase name cannot have multiple lines of text.");
                return;
            }

            // The old checksums, load and loadcase are compared with the current ones; if nothing
            // differs, the previous tick value is reused.
            if (Utils.assignmentInputsWereModified<Brep>(m_lastGeometryCRCs, brep, m_lastLoad, load, m_lastLoadcase, loadcase))
            {
                m_lastModified = DateTime.Now.Ticks;
            }
            AssignLoadAreaGoo loadAssignment = new AssignLoadAreaGoo(brep, load.Value, loadcase, InstanceGuid,
                m_lastModified);
            DA.SetData(0, loadAssignment);

            // Geometry is stored as checksums, not as the Breps themselves, and only after the
            // output is set.
            m_lastGeometryCRCs = Utils.getGeometryCRCs(brep);
            m_lastLoad = load;
            m_lastLoadcase = loadcase;
        }
    }
}
