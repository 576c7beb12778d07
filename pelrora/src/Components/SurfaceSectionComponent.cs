/*
 * Grasshopper component that builds a surface section from a required thickness, an optional
 * eccentricity and an optional name, and outputs it wrapped in a SurfaceSectionGoo.
 */
using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

using pelrora.Converter;
using pelrora.Goos;
using pelrora.Properties;
using System.Drawing;

namespace pelrora.Components
{
    public class SurfaceSectionComponent : GH_Component
    {
        public SurfaceSectionComponent() : base(COMPONENT_LONG_NAME, "SrfSec",
            "Define a section attribute for surface members.", "LUSAS", "2.Attributes")
        { }
        
//- Public ...........................................................................

        public static readonly string COMPONENT_LONG_NAME = "Surface section";
        
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
        
        protected override System.Drawing.Bitmap Icon { get { return Resources.surface_thickness; } }
        
        public override Guid ComponentGuid { get { return new Guid("e13e125b-77ee-40c0-bbc2-9cd95af66755"); } }
        
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter  ("Name",          "N",   "Surface section name.",                      GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness",     "d",   "Surface thickness.",                         GH_ParamAccess.item);
            pManager.AddNumberParameter("Eccentricity",  "ez",  "Surface eccentricity in the local z direction.", GH_ParamAccess.item);
            
            // Thickness is the only required input; an unwired name stays null and an unwired
            // eccentricity stays 0.0.
            pManager[0].Optional = true;
            pManager[2].Optional = true;
        }
        
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Parameters.SurfaceSectionParameter(), "Section", "Sec", "Section for a surface member.", GH_ParamAccess.item);
        }
        
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string lsectionName = null;
            double thickness = 0.0F;
            double eccentricity = 0.0F; 
            
            DA.GetData(0, ref lsectionName);
            // Without a thickness the method returns before setting output, so the component
            // produces nothing and adds no message of its own.
            if (!DA.GetData(1, ref thickness))
            { 
                return;
            }
            DA.GetData(2, ref eccentricity);

            // Zero also counts as invalid: d = 0 gives this error, while d = 0.25 passes.
            if (thickness <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Thickness must be a positive number.");
                return;
            }

            // With d = 0.25 and no other inputs, the section holds thickness 0.25, eccentricity
            // 0.0 and a null name.
            SurfaceSectionGoo section = new SurfaceSectionGoo(
                new BIMExport.LANRITORModelObjects.LANRITORGeometricSurface(thickness, eccentricity, lsectionName), null);
            
            DA.SetData(0, section);
        }
    }
}
