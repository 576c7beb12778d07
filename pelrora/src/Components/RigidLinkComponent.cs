using Grasshopper.Kernel;
using pelrora.DataModels;
using pelrora.Goos;
using pelrora.Parameters;
using Rhino.Geometry;
using System;

namespace pelrora.Components
{
    public class RigidLinkComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Rigid link";

        public RigidLinkComponent()
          : base(COMPONENT_LONG_NAME, "RigidLink", "Create a LORVILOR rigid link between two points of members.", "LORVILOR", "1.Members")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.rigid_link;

        public override Guid ComponentGuid => new Guid("b3e1a6c2-5f47-4d8e-9a0b-7c2d4e6f8a19");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point 1", "P1", "First end of the link, on a member.", GH_ParamAccess.item);
            pManager.AddPointParameter("Point 2", "P2", "Second end of the link, on a member.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new RigidLinkParameter(), "Rigid link", "RL", "Rigid link for a LORVILOR model.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Both points are required; if either is missing the solve ends with no output.
            Point3d point1 = Point3d.Unset;
            Point3d point2 = Point3d.Unset;
            if (!DA.GetData(0, ref point1) || !DA.GetData(1, ref point2))
            {
                return;
            }

            // Each output carries the producing component's id and the tick count of this solve,
            // so outputs from different components or solves differ.
            DA.SetData(0, new RigidLinkGoo(new GHRigidLink(point1, point2), this.InstanceGuid, DateTime.Now.Ticks));
        }
    }
}
