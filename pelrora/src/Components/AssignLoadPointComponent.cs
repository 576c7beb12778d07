/*
 * Assigns one load to a list of points, meant to be member nodes, under a named loadcase, and
 * outputs the assignment with this component's instance id and a change timestamp. The points are
 * wrapped as Rhino Point objects so that the same checksum helpers used for curves and Breps can
 * compare them with the last successful solve. The timestamp moves only when
 * Utils.assignmentInputsWereModified reports a change. The checksums, load and loadcase are stored
 * after output for the next run.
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
using Point = Rhino.Geometry.Point;

namespace pelrora.Components
{
    public class AssignLoadPointComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign point load";

        /// <summary>
        /// Baseline for change detection, replaced only after a successful output.
        /// </summary>
        private LoadGoo m_lastLoad;
        private string m_lastLoadcase;
        private HashSet<UInt32> m_lastGeometryCRCs = new HashSet<UInt32>();
        /// <summary>
        /// Timestamp in ticks sent with each output; -1 until first set.
        /// </summary>
        private long m_lastModified = -1;

        public AssignLoadPointComponent() : base(COMPONENT_LONG_NAME, "AssignPtLoad",
          "Assign a point load to a line member end node."
          , "LORVILOR", "3.Assignments")
        { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon
        {
            get
            {
                return Resources.assign_point_load;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("685d63dd-921a-4150-8ee6-6f2c2ed898f2"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point", "Pt",
              "Points to assign the load to. Only actual member nodes are allowed, eg line member endpoints.", GH_ParamAccess.list);
            string loadDescription = ComponentTooltips.buildInputParameterTooltipDescription("Load to assign.",
                false, LoadComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new LoadParameter(), "Load",
                "L", loadDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Loadcase", "LC",
              "Loadcase for the assignment.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AssignLoadPointParameter());
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> point = new List<Point3d>();
            LoadGoo load = null;
            string loadcase = "";

            // Each required input that cannot be read ends the solve without output or message.
            if (!DA.GetDataList(0, point))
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
            // Empty, whitespace-only and digit-first names such as "3WIND" are rejected; the
            // whitespace test guards First().
            if (string.IsNullOrWhiteSpace(loadcase) || System.Char.IsDigit(loadcase.First()))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase name cannot be an empty string or start with a number.");
                return;
            }
            // A name containing Environment.NewLine is rejected.
            if (loadcase.Contains(Environment.NewLine))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase name cannot have multiple lines of text.");
                return;
            }

            // Each Point3d is wrapped in a Rhino Point so the generic checksum helpers receive
            // geometry objects; the output goo still gets the original Point3d list.
            IEnumerable<Point> geometry = point.Select(p => new Point(p)).ToList();
            if (Utils.assignmentInputsWereModified<Point>(m_lastGeometryCRCs, geometry, m_lastLoad, load, m_lastLoadcase, loadcase))
            {
                m_lastModified = DateTime.Now.Ticks;
            }
            // The goo holds the original points, the load value, the loadcase, the instance id and
            // the current tick value.
            AssignLoadPointGoo loadAssignment = new AssignLoadPointGoo(point, load.Value, loadcase, InstanceGuid,
                m_lastModified);
            DA.SetData(0, loadAssignment);
            
            // The same wrapped points are checksummed here, so the next comparison uses the same
            // form.
            m_lastGeometryCRCs = Utils.getGeometryCRCs(geometry);
            m_lastLoad = load;
            m_lastLoadcase = loadcase;
        }
    }
}
