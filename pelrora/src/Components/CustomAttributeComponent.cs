/*
 * Turns LANRITOR definition text and optional assignment text into a custom attribute for the
 * model. The definition is required and must be non-empty. The assignment may be left unwired and
 * then stays null. Validation beyond emptiness is left to the attribute's constructor, and only
 * its ArgumentException is turned into a runtime message. No analysis or geometry is involved; the
 * attribute is wrapped in a CustomAttributeGoo as-is.
 */
using System;
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;

namespace pelrora.Components
{
    /// <summary>
    /// Wraps user-supplied LANRITOR definition text and optional assignment text into a custom
    /// attribute.
    /// </summary>
    public class CustomAttributeComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Custom attribute";

        public CustomAttributeComponent()
          : base(COMPONENT_LONG_NAME, "CtmAttr",
              "Create a custom attribute by specifying the LANRITOR commands for its definition and assignment.",
              "LORVILOR", "5.Advanced")
        {
        }

        /// <summary>
        /// Extends the base help with a caution note and references to a manual and an examples
        /// page.
        /// </summary>
        protected override string HelpDescription
        {
            get
            {
                return base.HelpDescription + "\r\nThis is an advanced component and should be used with caution. "+
                    "Guidelines and examples can be found in the <a href=\"https://vendor.example/user_area/documentation/grasshopper/plugin_manual.pdf\" target=\"_blank\">manual</a>" +
                    " and in the <a href=\"https://vendor.example/products/external_plugins/scripts/index.html\" target=\"_blank\">examples page</a>.";
            }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.custom_attribute; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{f1e468d5-4450-4e55-a142-eb632c98c9cd}"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Required definition script; it is passed to the constructor unchanged.
            pManager.AddTextParameter("DefineLANRITOR", "DefLANRITOR", "LANRITOR script corresponding to the definition of this attribute."+
                "This script can be found in LORVILOR in the Text Output(LANRITOR Commands) window upon defining the attribute. "+
                "For further clarification please see the LORVILOR Grasshopper manual.",
                    GH_ParamAccess.item);
            // Optional assignment script; it is also passed unchanged, and may be null.
            pManager.AddTextParameter("AssignLANRITOR", "AsgLANRITOR", "Optional LANRITOR script for the assignment of this attribute."+
                "This script can be found in LORVILOR in the Text Output(LANRITOR Commands) window upon assigning the attribute. "+
                "For further clarification please see the LORVILOR Grasshopper manual.",
                    GH_ParamAccess.item);

            // Only the assignment script is optional.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new CustomAttributeParameter(), "Custom attribute", "CtmAttr",
                "A custom attribute.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string definitionLANRITOR = null;
            string assignmentLANRITOR = null;

            // A missing definition ends the solve silently, before the emptiness check below.
            if (!DA.GetData(0, ref definitionLANRITOR)) return;
            // The return value is ignored; an unwired assignment leaves the local null.
            DA.GetData(1, ref assignmentLANRITOR);

            // IsNullOrEmpty, not IsNullOrWhiteSpace, so text of only spaces passes here and is
            // left to the constructor.
            if (string.IsNullOrEmpty(definitionLANRITOR))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Definition LANRITOR cannot be empty.");
                return;
            }
            try
            {
                // Construction and output share one try block, so nothing is output when the
                // constructor throws.
                LANRITORCustomAttribute attr = new LANRITORCustomAttribute(definitionLANRITOR, assignmentLANRITOR);
                DA.SetData(0, new CustomAttributeGoo(attr));
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException is reported here; other exception types from the
                // constructor are not caught in this method.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
            }
        }
    }
}
