using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using pelrora.Goos;
using Grasshopper.GUI.Canvas;
using pelrora.Properties;

namespace pelrora.Parameters
{
    /// <summary>
    /// Represents a Grasshopper parameter that holds a SurfaceMemberGoo 
    /// object.
    /// </summary>
    public class SurfaceMemberParameter : GH_Param<SurfaceMemberGoo>, IGH_PreviewObject
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="SurfaceMemberParameter"/> class.
        /// </summary>
        public SurfaceMemberParameter()
            : base("Surface member", "SM",
                  "Surface member.",
                  "LORVILOR",
                  "Members", GH_ParamAccess.list)
        {
        }

        /// <summary>
        /// Fixed identity for saved definitions; changing it breaks loading of existing files.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("cc57f6cf-c72b-4c82-9ff7-b3176f9c99f9"); }
        }

        protected override Bitmap Icon => Resources.surface_member;

        /// <summary>
        /// Hidden from the toolbar, so the parameter appears only on components.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        /// <summary>
        /// Preview is on by default; Grasshopper toggles this through the preview menu.
        /// </summary>
        private bool m_hidden = false;

        /// <summary>
        /// (IGH_PreviewObject implementation) Whether the preview of the
        /// object is hidden.
        /// </summary>
        public bool Hidden
        {
            get => m_hidden;
            set => m_hidden = value;
        }

        /// <summary>
        /// (IGH_PreviewObject implementation) Whether the object can be
        /// previewed.
        /// </summary>
        public bool IsPreviewCapable
        {
            get { return true; }
        }

        /// <summary>
        /// (IGH_PreviewObject implementation) Get/set custom bounding box
        /// for previewing of the object. Does nothing.
        /// </summary>
        public BoundingBox ClippingBox
        {
            // An empty box means no custom clipping extent is supplied for the viewport.
            get { return BoundingBox.Empty; }
        }

        /// <summary>
        /// (IGH_PreviewObject implementation) Draw the preview of the
        /// object.
        /// </summary>
        public void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // Delegates to the base drawing of each stored surface member goo.
            Preview_DrawMeshes(args);
        }

        /// <summary>
        /// (IGH_PreviewObject implementation) Draw the preview of the
        /// object.
        /// </summary>
        public void DrawViewportWires(IGH_PreviewArgs args)
        {
            Preview_DrawWires(args);
        }
    }
}
