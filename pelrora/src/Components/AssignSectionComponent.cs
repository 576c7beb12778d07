/*
 * Wraps an existing section again so it targets a named analysis, with eccentricities along the
 * section's z and y axes. The section input is required. The analysis name and both eccentricities
 * are optional, and the eccentricities default to 0. A supplied analysis name is cut to its first
 * line and rejected if it is blank or starts with a digit. If the name is not supplied it stays
 * null, which the input description treats as the base analysis. The output is a new SectionGoo
 * built from the incoming goo's value plus these settings.
 */
using System;
using System.Linq;
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;

namespace pelrora.Components
{
    public class AssignSectionComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign section";

        public AssignSectionComponent()
          : base(COMPONENT_LONG_NAME, "AssignSec",
              "Allows for assigning a section to a line member for a specific analysis.",
              "LORVILOR", "3.Assignments")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.assign_section; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{47089bdd-cf87-4405-92ff-4a4292bf4ae4}"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The tooltip names the three section-producing components as valid sources for this
            // input.
            string inputTooltipDescription = ComponentTooltips.buildInputParameterTooltipDescription("Section to assign.",
                false, new string[] { ArbitrarySectionComponent.COMPONENT_LONG_NAME,
                                                                           ParametricSectionComponent.COMPONENT_LONG_NAME,
                                                                           LibrarySectionComponent.COMPONENT_LONG_NAME });

            pManager.AddParameter(new SectionParameter(), "Section", "Sec", inputTooltipDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Analysis", "An", "Analysis to assign the section to. " +
                "If left empty, the section will be assigned to the base analysis in the model.", GH_ParamAccess.item);
            // The registered default of 0 applies when nothing is wired, so ez and ey are 0 unless
            // given.
            pManager.AddNumberParameter("Ecc. z", "ez", "Eccentricity in the section's z axis measured from the section's centroid.", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Ecc. y", "ey", "Eccentricity in the section's y axis measured from the section's centroid.", GH_ParamAccess.item, 0);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new SectionParameter(), "Section", "S", "Section assigned to a specific analysis.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            SectionGoo section = null;
            string analysis = null;
            double eccZ = 0;
            double eccY = 0;

            if (!DA.GetData(0, ref section)) return;

            if (DA.GetData(1, ref analysis))
            {
                // Only the first line is kept: "Static\r\nDraft" becomes "Static". A first line
                // that is empty, as in "\nStatic", becomes "" and is rejected just below.
                analysis = analysis.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)[0];

                // IsNullOrWhiteSpace runs first, so First() is never called on an empty string.
                // "1st" is rejected and "A1" passes.
                if (  string.IsNullOrWhiteSpace(analysis) || char.IsDigit(analysis.First()))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Analysis name cannot be an empty string or start with a number.");
                    return;
                }
            }
            
            // The return values are ignored on purpose: when no value arrives, the local stays 0,
            // matching the registered default.
            DA.GetData(2, ref eccZ);
            DA.GetData(3, ref eccY);

            // A second guard, because a successful read can still leave the goo reference null.
            if (section == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid section specified.");
                return;
            }

            // analysis is still null here when the input was left unconnected.
            SectionGoo ret = new SectionGoo(section.Value, analysis, eccZ, eccY);
            DA.SetData(0, ret);
        }
    }
}
