/*
 * Builds an isotropic material from a name, Young's modulus, Poisson ratio, density and an
 * optional thermal expansion coefficient. The three mechanical values are required and end the
 * solve silently if missing. All checks set a shared error flag instead of returning, so every
 * invalid value gets its own message in one run. The material is wrapped in a MaterialGoo with no
 * analysis.
 */
using System;
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;

namespace pelrora.Components
{
    public class IsotropicMaterialComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Isotropic material";

        public IsotropicMaterialComponent()
          : base(COMPONENT_LONG_NAME, "IsoMat",
              "Define an isometric material compatible with LORVILOR components.",
              "LORVILOR", "2.Attributes")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.isotropic_material; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{473e3c9d-c5b9-43d8-b4fa-a7637dc1f2da}"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Material name", GH_ParamAccess.item);
            pManager.AddNumberParameter("Young's modulus", "E", "Young's modulus", GH_ParamAccess.item);
            pManager.AddNumberParameter("Poisson", "ν", "Poisson ratio", GH_ParamAccess.item);
            pManager.AddNumberParameter("Density", "ρ", "Density", GH_ParamAccess.item);
            // Optional; 0 is used when unwired.
            pManager.AddNumberParameter("Thermal", "t", "Thermal expansion coefficient (optional)", GH_ParamAccess.item);

            // Name and thermal coefficient are optional; the other three inputs are required.
            pManager[0].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new MaterialParameter(), "Material", "Mat", "Defines a LORVILOR material.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // ht keeps 0 when the thermal input is unwired, and that 0 passes the check below.
            double e = 0, v = 0, p = 0, ht = 0;
            // Unlike the arbitrary section, an unwired name reaches the constructor as "" rather
            // than null.
            string name = "";

            bool error = false;

            // Only a supplied name is checked. A whitespace-only one sets the flag, but the
            // numeric checks still run.
            if (DA.GetData(0, ref name))
            {
                if (String.IsNullOrWhiteSpace(name))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Name cannot be empty.");
                    error = true;
                }
            }

            // A missing required value returns without output and without a message.
            if (!DA.GetData(1, ref e)) return;
            if (!DA.GetData(2, ref v)) return;
            if (!DA.GetData(3, ref p)) return;
            DA.GetData(4, ref ht);

            // Only negative values are rejected: E = 0 passes, E = -1 sets the flag. The same
            // holds for the three checks below.
            if (e < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Young's modulus must be a positive number.");
                error = true;
            }

            if (v < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Poisson's ratio must be a positive number.");
                error = true;
            }

            if (p < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Density must be a positive number.");
                error = true;
            }

            if (ht < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Thermal expansion coefficient must be a positive number.");
                error = true;
            }

            // Returning here after all checks lets a negative E and a negative density both be
            // reported together.
            if (error) return;

            // The null second argument leaves the material unassigned to any analysis.
            MaterialGoo ret = new MaterialGoo(new LANRITORIsotropicMaterial(name, e, v, p, ht), null);
            DA.SetData(0, ret);
        }
    }
}
