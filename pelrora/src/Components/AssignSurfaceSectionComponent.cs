/*
 * Wraps an existing surface section again so it targets a named analysis. The section is required
 * and the analysis name is optional. A supplied name is reduced to its first line and rejected if
 * it is blank or starts with a digit. An unconnected name stays null, which the input description
 * treats as the base analysis. The output is a new SurfaceSectionGoo built from the incoming value
 * and that analysis, with no eccentricities, unlike the line-member version.
 */
using System;
using System.Linq;
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;

namespace pelrora.Components
{
    public class AssignSurfaceSectionComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign surface section";

        public AssignSurfaceSectionComponent()
          : base(COMPONENT_LONG_NAME, "AssignSurfSec",
              "Allows for assigning a section to a surface member for a specific analysis.",
              "LORVILOR", "3.Assignments")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.assign_surface_thickness; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{8cf74f83-dbd6-4c8d-acd4-6d98fc1b6d41}"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The tooltip points to the surface-section component as the expected source.
            string inputTooltipDescription = ComponentTooltips.buildInputParameterTooltipDescription("Surface section to assign.",
                false, new string[] { SurfaceSectionComponent.COMPONENT_LONG_NAME });

            pManager.AddParameter(new SurfaceSectionParameter(), "Section", "SurfSec", inputTooltipDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Analysis", "An", "Analysis to assign the surface section to. " +
                "If left empty, it will be assigned to the base analysis in the model.", GH_ParamAccess.item);
            // Only the analysis can be left unwired; the section read below returns early without
            // output.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new SurfaceSectionParameter(), "Section", "SurfSec", "Surface section assigned to a specific analysis.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            SurfaceSectionGoo surfSection = null;
            string analysis = null;

            if (!DA.GetData(0, ref surfSection)) return;

            if (DA.GetData(1, ref analysis))
            {
                // "Base\r\nCopy" becomes "Base". A name whose first line is empty becomes "" and
                // fails the check that follows.
                analysis = analysis.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)[0];

                // The whitespace test runs first, so First() only sees a non-empty string. "3D" is
                // rejected and "D3" passes.
                if (string.IsNullOrWhiteSpace(analysis) || char.IsDigit(analysis.First()))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Analysis name cannot be an empty string or start with a number.");
                    return;
                }
            }

            // Guards against a null goo even after a successful read.
            if (surfSection == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid surface section specified.");
                return;
            }

            // A null analysis is passed through when the input was not connected.
            SurfaceSectionGoo ret = new SurfaceSectionGoo(surfSection.Value, analysis);
            DA.SetData(0, ret);
        }
    }
}
