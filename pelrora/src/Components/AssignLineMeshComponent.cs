/*
 * Takes an existing line mesh and a beta angle and outputs a new line mesh that carries that
 * angle, after checking that the mesh type accepts one. If an input cannot be read, the solve
 * stops without a message; a null mesh or a type that rejects a beta angle gives an error and no
 * output.
 */
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;
using pelrora.Properties;
using System;
using System.Drawing;

namespace pelrora.Components
{
    public class AssignLineMeshComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Assign line mesh";

        public AssignLineMeshComponent() : base(COMPONENT_LONG_NAME, "AssignLnMesh",
          "Allows for specifying a rotation angle for a line member."
          , "LORVILOR", "3.Assignments")
        { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override Bitmap Icon
        {
            get
            {
                return Resources.assign_line_mesh;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("3f713820-6ecb-4697-a2af-334ce441a4e7"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            string lnMeshDescription = ComponentTooltips.buildInputParameterTooltipDescription("Line mesh to assign.",
                false, LineMeshComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new LineMeshParameter(), "Line mesh", "LnMsh",
                            lnMeshDescription, GH_ParamAccess.item);
            // The angle is read as a number in degrees and passed on unchanged; no range is
            // enforced, so values such as 400 or -90 go through as given.
            pManager.AddNumberParameter("Beta angle", "Beta",
                "Beta angle for the line mesh assignment in degrees (rotates the element axes with respect to the line axes in LORVILOR).",
                GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new LineMeshParameter(), "Line mesh",
                            "LnMsh", "Line mesh for line members.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Wraps an existing line mesh with a beta angle in degrees; types for which
        /// LANRITORLineMesh.allowsBetaAngle is false are rejected with an error.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            LineMeshGoo lnMesh = null;
            double beta = 0;
            

            // Both inputs are required; if either cannot be read, the solve ends without output or
            // message.
            if (!DA.GetData(0, ref lnMesh))
            {
                return;
            }
            if (!DA.GetData(1, ref beta))
            {
                return;
            }
            
            // A successful read can still leave the goo null, so this is checked before Value is
            // used.
            if (lnMesh == null)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid line mesh specified.");
                return;
            }

            // The type check is done by LANRITORLineMesh.allowsBetaAngle; the error message names
            // the rejected type.
            if (!LANRITORLineMesh.allowsBetaAngle(lnMesh.Value.type)) {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    $"Line mesh of type {lnMesh.Value.type} is not allowed a beta angle.");
                return;
            }

            // The output is a new goo built from the incoming mesh value and the beta angle, not
            // the input goo itself.
            var lineMesh = new LineMeshGoo(lnMesh.Value, beta);

            DA.SetData(0, lineMesh);
        }
    }
}
