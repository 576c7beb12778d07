/*
 * Builds a named arbitrary cross-section for line members from closed planar curves and reports
 * its area. SolveInstance reads the optional name and the curve list. It converts the Rhino curves
 * to LANRITOR curves and passes them to the section constructor, which does the geometric
 * checking. Errors from the name check and from construction share one flag, so both messages can
 * show before the solve stops. The result is wrapped in a SectionGoo with no analysis, which
 * AssignSectionComponent can wrap again for a specific analysis.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using pelrora.Parameters;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORGeometry;
using pelrora.Goos;
using Rhino.Geometry;
using pelrora.Common;
using pelrora.Converter;

namespace pelrora.Components
{
    public class ArbitrarySectionComponent : GH_Component
    {
        /// <summary>
        /// AssignSectionComponent uses this name in its section-input tooltip.
        /// </summary>
        public static readonly string COMPONENT_LONG_NAME = "Arbitrary section";

        public ArbitrarySectionComponent()
          : base(COMPONENT_LONG_NAME, "ArbSec",
              "Define an arbitrary section.",
              "LORVILOR", "2.Attributes")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.arbitrary_section; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{467e43ad-a051-4c31-80a7-51f914641699}"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Section name.", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "Crv", "Curves defining the outer loop of the section and any inner loops (holes). "+
                                                        "The curve loops must be closed and all curves must lie on the XY plane.", GH_ParamAccess.list);

            // When the name is not wired, name stays null and is passed to the constructor as
            // null.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new SectionParameter(), "Section", "Sec", "Section for a line member.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "Section area.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = null;
            List<Curve> curves = new List<Curve>();

            bool error = false;

            // Only a supplied name is checked. A whitespace-only name sets the flag but does not
            // return, so curve problems are still reported in the same run.
            if (DA.GetData(0, ref name))
            {
                if (String.IsNullOrWhiteSpace(name))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Name cannot be empty.");
                    error = true;
                }
            }

            // Without a readable curve list the solve ends with no output.
            if (!DA.GetDataList(1, curves)) return;


            // Rhino curves are converted before construction since the section type takes LANRITOR
            // curves.
            List<LANRITORCurve> lanritorCurves = GeometryConversions.rhinoCurvesToLANRITORCurves(curves);

            LANRITORArbitrarySection section = null;
            // Any exception from the constructor becomes an error message on the component instead
            // of escaping the solve.
            try
            {
                section = new LANRITORArbitrarySection(name, lanritorCurves);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                error = true;
            }
            // This check comes only after construction, so a blank name and a rejected curve set
            // are both reported at once.
            if (error) return;

            // The null analysis leaves the section unassigned to any analysis.
            SectionGoo ret = new SectionGoo(section, null);
            DA.SetData(0, ret);

            // Area
            double area = Helpers.getSectionArea(section);
            // The area is output only when it is positive. A zero or negative value leaves output
            // 1 empty.
            if (area > 0) {
                DA.SetData(1, area);
            }
        }
    }
}
