/*
 * Declares the Grasshopper parameter for rigid links. It holds one RigidLinkGoo per item, sits
 * under the Members subcategory but is hidden from the toolbar, and creates blank items as new
 * RigidLinkGoo.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using pelrora.Goos;
using Grasshopper.GUI.Canvas;
using pelrora.Properties;

namespace pelrora.Parameters
{
    public class RigidLinkParameter : GH_Param<RigidLinkGoo>
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RigidLinkParameter"/> class.
        /// </summary>
        public RigidLinkParameter()
            : base("Rigid link", "RL",
                  "Rigid link.", "LORVILOR",
                  "Members", GH_ParamAccess.item)
        {
        }

        public override Guid ComponentGuid
        {
            // This fixed GUID identifies the parameter type in saved documents, so changing it
            // would break files that already use it.
            get { return new Guid("2f634887-79d8-4733-8a80-aafdec5e488b"); }
        }

        protected override Bitmap Icon => Resources.rigid_link;

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        protected override RigidLinkGoo InstantiateT()
        {
            return new RigidLinkGoo();
        }
    }
}
