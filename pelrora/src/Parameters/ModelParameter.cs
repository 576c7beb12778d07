using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using pelrora.Goos;
using Grasshopper.GUI.Canvas;
using System.Drawing;
using pelrora.Properties;

namespace pelrora.Parameters
{
    /// <summary>
    /// Carries one model; it does not implement IGH_PreviewObject, so Hidden has no viewport
    /// effect.
    /// </summary>
    public class ModelParameter : GH_Param<ModelGoo>
    {
        private bool m_hidden = false;

        public ModelParameter()
            : base("Model", "M",
                  "LORVILOR model.", "LORVILOR",
                  "Model", GH_ParamAccess.item)
        {
        }

        /// <summary>
        /// Fixed identity for saved definitions; changing it breaks loading of existing files.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("05459e75-f032-4954-8cc5-72b16925f4d7"); }
        }

        protected override Bitmap Icon => Resources.model;

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        /// <summary>
        /// (IGH_PreviewObject implementation) Whether the preview of the
        /// object is hidden.
        /// </summary>
        public bool Hidden { get => m_hidden; set => m_hidden = value; }

        /// <summary>
        /// Gives Grasshopper an empty model goo to fill when reading stored data.
        /// </summary>
        protected override ModelGoo InstantiateT()
        {
            return new ModelGoo();
        }
    }

    /// <summary>
    /// Previewable counterpart of the model parameter, drawing sections, loads and supports from
    /// its goo.
    /// </summary>
    public class ModelPreviewParameter : GH_Param<ModelPreviewGoo>, IGH_PreviewObject
    {
        private bool m_hidden = false;

        public ModelPreviewParameter()
            : base("Model preview", "MdlPrvw",
                  "Preview the sections, loads and supports for a LORVILOR model in Rhino's viewport.", 
                  "LORVILOR",
                  "Model", GH_ParamAccess.item)
        {
        }

        /// <summary>
        /// Fixed identity for saved definitions; must differ from every other parameter's
        /// identifier.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("92c93f1e-d159-4bf6-976f-b0d6e257ca71"); }
        }

        protected override Bitmap Icon => Resources.model;

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        /// <summary>
        /// (IGH_PreviewObject implementation) Whether the preview of the
        /// object is hidden.
        /// </summary>
        public bool Hidden { get => m_hidden; set => m_hidden = value; }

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

        protected override ModelPreviewGoo InstantiateT()
        {
            return new ModelPreviewGoo();
        }

        /// <summary>
        /// (IGH_PreviewObject implementation) Draw the preview of the
        /// object.
        /// </summary>
        public void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // Meshes and wires are both delegated to the base so each goo draws itself.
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
