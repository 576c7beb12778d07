/*
 * Builds a load from an optional name, a force vector and a moment vector. The two vectors are
 * flattened into a six-value array in FX, FY, FZ, MX, MY, MZ order, and the load is output wrapped
 * in a load goo.
 */
using System;
using System.Drawing;

using Grasshopper.Kernel;

using GH_IO;
using GH_IO.Serialization;

using pelrora.CustomControls;
using pelrora.Goos;
using pelrora.Parameters;
using pelrora.DataModels;

using BIMExport.LANRITORModelObjects;

using Rhino.Geometry;

namespace pelrora.Components
{
    public class LoadComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Load";

        public LoadComponent()
          : base(COMPONENT_LONG_NAME,
                "Load",
                "Define a load.",
                "LORVILOR", "2.Attributes")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.load;
        public override Guid ComponentGuid => new Guid("d79e88e1-cb3c-4b04-aefa-5c2970c045c8");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Each input has a default, so an unconnected input yields an empty name or a zero
            // vector.
            pManager.AddTextParameter("Name", "N", "Load name.", GH_ParamAccess.item, "");
            pManager.AddVectorParameter("Force", "F", "Force components in the global directions (FX,FY,FZ).", GH_ParamAccess.item, new Vector3d(0, 0, 0));
            pManager.AddVectorParameter("Moment", "M", "Moment components in the global directions (MX,MY,MZ). Will be ignored if the load is assigned to a surface member", GH_ParamAccess.item, new Vector3d(0, 0, 0));
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new LoadParameter(), "Load", "L", "Defines a LORVILOR load.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name= null;
            Vector3d forceComponents = new Vector3d();
            Vector3d momentComponents = new Vector3d();

            DA.GetData(0, ref name);
            DA.GetData(1, ref forceComponents);
            DA.GetData(2, ref momentComponents);

            // Example: a force of (0, 0, -10) with no moment gives 0, 0, -10, 0, 0, 0; GHLoad
            // receives the forces first, then the moments.
            double[] components = new double[6]
            {
                forceComponents.X,
                forceComponents.Y,
                forceComponents.Z,
                momentComponents.X,
                momentComponents.Y,
                momentComponents.Z
            };

            GHLoad load = new GHLoad(name, components);
            DA.SetData(0, new LoadGoo(load));
        }
    }
}
