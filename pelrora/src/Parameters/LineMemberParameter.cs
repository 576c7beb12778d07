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
    /// Represents a Grasshopper parameter that holds a LineMemberGoo 
    /// object.
    /// </summary>
    public class LineMemberParameter : GH_Param<LineMemberGoo>, IGH_PreviewObject
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="LineMemberParameter"/> class.
        /// </summary>
        public LineMemberParameter()
            : base("Line members", "LM",
                  "Line members.",
                  "LORVILOR",
                  "Members", GH_ParamAccess.list)
        {
        }

        /// <summary>
        /// Fixed identity Grasshopper uses to match this parameter in saved definitions; changing
        /// it breaks loading of existing files.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("508ef6b7-2513-416e-b8f0-4598d4930250"); }
        }

        public override GH_Exposure Exposure
        {
            // Hidden from the toolbar, so the parameter appears only as an input or output of
            // components.
            get { return GH_Exposure.hidden; }
        }

        protected override Bitmap Icon => Resources.line_member;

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
            // Delegates to the base drawing of each stored goo; nothing is drawn unless the goo
            // supports preview.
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
