/*
 * Holds structural members of several kinds in one Grasshopper parameter whose items are typed
 * only as IGH_Goo. Once data is collected, OnVolatileDataCollected walks every branch. It keeps
 * line members, rigid links, surface members and tendon profiles as they are, and tries to cast
 * any other item to each of those four in turn. Items that fit none become null and raise a
 * warning, and the tree is then flattened into one list.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.Goos;
using pelrora.Properties;
using System.Drawing;

namespace pelrora.Parameters
{
    /// <summary>
    /// Represents a Grasshopper parameter that holds a member object.
    /// </summary>
    public class MemberParameter : GH_Param<IGH_Goo>
    {
        /// <summary>
        /// Used both as the parameter name and in the conversion warning, so the two always match.
        /// </summary>
        public static readonly string PARAMETER_LONG_NAME = "Member";

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MemberParameter"/> class.
        /// </summary>
        public MemberParameter()
            : base(PARAMETER_LONG_NAME, "M",
                  "Create a structural member.", "LORVILOR",
                  "Members", GH_ParamAccess.item)
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("b90f24f5-b1ad-40bd-aea0-87398cc89735"); }
        }

        protected override Bitmap Icon => Resources.line_member;

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        /// <summary>
        /// Blank items are generic object wrappers rather than one member kind, because the
        /// parameter takes four kinds.
        /// </summary>
        protected override IGH_Goo InstantiateT()
        {
            return new GH_ObjectWrapper();
        }

        protected override void OnVolatileDataCollected()
        {
            for (int p = 0; p < m_data.PathCount; p++)
            {
                var branch = m_data.Branches[p];

                for (int i = 0; i < branch.Count; i++)
                {
                    var data = branch[i];
                    if (data == null)
                        continue;

                    if (data is LineMemberGoo ||
                        data is RigidLinkGoo ||
                        data is SurfaceMemberGoo ||
                        data is TendonProfileGoo)
                        continue;

                    LineMemberGoo lmg = null;
                    RigidLinkGoo rlg = null;
                    SurfaceMemberGoo smg = null;
                    TendonProfileGoo tpg = null;
                    // The cast order decides the result when an item could convert to more than
                    // one kind: a line member wins over a rigid link, then a surface member, then
                    // a tendon profile.
                    if (data.CastTo(ref lmg))
                        branch[i] = lmg;
                    else if (data.CastTo(ref rlg))
                        branch[i] = rlg;
                    else if (data.CastTo(ref smg))
                        branch[i] = smg;
                    else if (data.CastTo(ref tpg))
                        branch[i] = tpg;
                    else
                    {
                        AddRuntimeMessage(
                            GH_RuntimeMessageLevel.Warning,
                            $"Data conversion failed from type {data.TypeName} to {PARAMETER_LONG_NAME}.");
                        // Nulling the failed item keeps later indices in the branch in place.
                        branch[i] = null;
                    }
                }
            }

            // Flattening merges every branch into one, so any branch structure from upstream is
            // lost.
            m_data.Flatten();
        }
    }
}
