/*
 * Grasshopper component that converts a Rhino curve into a LANRITOR curve and wraps it, together
 * with an optional name, as a tendon profile in a TendonProfileGoo.
 */
using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

using pelrora.Converter;
using pelrora.Goos;

namespace pelrora.Components
{
    public class TendonProfileComponent : GH_Component
    {
        public TendonProfileComponent() : base(COMPONENT_LONG_NAME, "PTPrf",
            "Define a prestress tendon profile.", "LUSAS", "5.Prestress")
        { }

        /// <summary>
        /// The hidden flag keeps the component off the toolbar, even though it is still grouped
        /// under primary.
        /// </summary>
        public override GH_Exposure Exposure { get { return (GH_Exposure.primary | GH_Exposure.hidden); } }
        protected override System.Drawing.Bitmap Icon { get { return null; } }
        public override Guid ComponentGuid { get { return new Guid("c455a4aa-dc5f-448b-a7d8-e24f8058ffdc"); } }

//- Public ...........................................................................

        public static readonly string COMPONENT_LONG_NAME = "Tendon profile";

//- Protected ...........................................................................

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registered with an empty default, so an unwired name reaches the profile as an empty
            // string.
            pManager.AddTextParameter("Name", "N", "Tendon profile name.", GH_ParamAccess.item, "");
            pManager.AddCurveParameter("Curve", "C", "Tendon profile curve.", GH_ParamAccess.item);
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Parameters.TendonProfileParameter(), "Tendon profile", "PTPrf", "Defines a LUSAS tendon profile.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Retrieve input
            string lsectionName = null;
            Curve rhinoCurve = null;

            DA.GetData(0, ref lsectionName);
            // An unwired curve ends the solve with no output and no message.
            if (!DA.GetData(1, ref rhinoCurve))
            {
                return;
            }

            if (rhinoCurve == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid curve.");
            }
            BIMExport.LANRITORGeometry.LANRITORCurve curve = GeometryConversions.rhinoCurveToLANRITORCurve(rhinoCurve, true, false);
            
            BIMExport.LANRITORModelObjects.LANRITORTendonProfile tProfile = new BIMExport.LANRITORModelObjects.LANRITORTendonProfile(
                                                                                                        lsectionName, curve);

            // Store output data in goo
            TendonProfileGoo profile = new TendonProfileGoo(tProfile );
            // One profile is set per solve, matching the item access of the output parameter.
            DA.SetData(0, profile);
        }
    }
}
