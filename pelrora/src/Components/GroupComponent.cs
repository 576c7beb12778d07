/*
 * Defines a Grasshopper component that still registers a group-name text input, a list input of
 * structural members and a list output of members. Its solve step only raises an error message and
 * sets no output, so instances placed in a document load with their parameters but produce
 * nothing.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace pelrora.Components
{
    public class GroupComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Group";

        public GroupComponent()
            : base(COMPONENT_LONG_NAME,
                  "Grp",
                  "Create a group within LORVILOR for any number of structural members.",
                  "LORVILOR",
                  "4.Model")
        {
        }

        public override GH_Exposure Exposure
        {
            // Hidden exposure keeps the component off the Grasshopper toolbar, while documents
            // that already contain it can still load it by its GUID.
            get { return GH_Exposure.hidden; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.groups; }
        }

        public override Guid ComponentGuid
        {
            // Saved documents locate this component by this GUID, so changing it would leave
            // existing instances unresolved.
            get { return new Guid("9a21a253-2237-4634-9caf-f0fe13ada313"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Group name.", GH_ParamAccess.item);
            // The tooltip names the line member, surface member and rigid link components as
            // accepted sources, read from their public long-name constants.
            var memberInputDescription = ComponentTooltips.buildInputParameterTooltipDescription("Structural members for the model (Use shift to connect multiple members).",
                false,
                new string[] {
                    LineMemberComponent.COMPONENT_LONG_NAME,
                    SurfaceMemberComponent.COMPONENT_LONG_NAME,
                    RigidLinkComponent.COMPONENT_LONG_NAME
                });
            pManager.AddParameter(new pelrora.Parameters.MemberParameter(), "Member", "Mem", memberInputDescription, GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new pelrora.Parameters.MemberParameter(), "Member", "Mem", "Grouped structural members.", GH_ParamAccess.list);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Runs on every solve and assigns no data, so the Member output stays empty whatever
            // is connected.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "OBSOLETE: Delete from the document");
        }
    }
}
