/*
 * Tags a material with the analysis it applies to and outputs it as a new material goo. The
 * analysis name is optional: when absent it stays null, which by the input's description means the
 * base analysis; when present, only its first line is kept and then validated.
 */
using System;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;
using pelrora.Properties;

namespace pelrora.Components
{
    public class AssignMaterialComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign material";

        public AssignMaterialComponent() : base(COMPONENT_LONG_NAME, "AssignMat",
          "Allows for assigning a material to a line or surface member for a specific analysis."
          , "LORVILOR", "3.Assignments")
        { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override Bitmap Icon
        {
            get
            {
                return Resources.assign_material;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("d9d96f3b-c733-481a-8770-6695b7b25ff5"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            string materialDescription = ComponentTooltips.buildInputParameterTooltipDescription("Material to assign.",
                false, new[] { IsotropicMaterialComponent.COMPONENT_LONG_NAME, LibraryMaterialComponent.COMPONENT_LONG_NAME });
            pManager.AddParameter(new MaterialParameter(), "Material",
                "Mat", materialDescription, GH_ParamAccess.item);
            pManager.AddTextParameter("Analysis", "An",
              "Analysis to assign the material to. If left empty, the material will be assigned to the base analysis in the model.", GH_ParamAccess.item);
            // The analysis input may be left unconnected; analysis then stays null.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new MaterialParameter(), "Material",
                            "M", "Material assigned to a specific analysis.",
                            GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            MaterialGoo material = null;
            string analysis = null;

            // Without a readable material, the solve ends without output or message.
            if (!DA.GetData(0, ref material))
            {
                return;
            }
            // GetData returns false for the unconnected optional input, so the name checks run
            // only when a name was given.
            if (DA.GetData(1, ref analysis))
            {
                // Splits on CRLF, CR or LF and keeps only the first line, e.g. "An1\nAn2" becomes
                // "An1"; text that begins with a line break leaves an empty first line and fails
                // the check below.
                analysis = analysis.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)[0];
                //If the input analysis name is not valid (empty string or starts with a number), error.
                if (string.IsNullOrWhiteSpace(analysis) || System.Char.IsDigit(analysis.First()))
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Analysis name cannot be an empty string or start with a number.");
                    return;
                }
            }

            // The analysis name is checked first, so a bad name is reported even when the material
            // is also invalid.
            if (material == null)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid material specified.");
                return;
            }

            // analysis may be null here and goes into the goo unchanged.
            MaterialGoo matSet = new MaterialGoo(material.Value, analysis);
            DA.SetData(0, matSet);
        }
    }
}
