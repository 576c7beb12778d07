using System;

using Grasshopper.Kernel.Types;

using Rhino.Geometry;

using pelrora.DataModels;

namespace pelrora.Goos
{
    /// <summary>
    /// Wraps a surface member with the Rhino face it was made from.
    /// </summary>
    public class SurfaceMemberGoo : GH_Goo<GHSurfaceMember>, IModificationAwareGoo
    {
        /// <summary>
        /// The face is kept beside the member so that it can be cast back to a Brep.
        /// </summary>
        private BrepFace m_rhinoFace;
        private Guid m_componentId;
        private long m_lastModified;

        public SurfaceMemberGoo()
        {
            this.Value = null;
        }

        public SurfaceMemberGoo(GHSurfaceMember surfaceMember, BrepFace rhinoFace, Guid instanceGuid, long lastModified)
        {
            this.Value = surfaceMember;
            m_rhinoFace = rhinoFace;
            m_componentId = instanceGuid;
            m_lastModified = lastModified;
        }

        public BrepFace rhinoFace => m_rhinoFace;
        public Guid componentId => m_componentId;
        public long lastModified => m_lastModified;

        public override bool IsValid => this.Value != null;

        public override string TypeName => "Surface member";

        public override string TypeDescription => "Defines a structural surface member with all of its attributes.";

        public override IGH_Goo Duplicate()
        {
            // Unlike the other goos, this shares the member and the face rather than copying them,
            // so edits through the copy reach the original.
            return new SurfaceMemberGoo(this.Value, m_rhinoFace, m_componentId, m_lastModified);
        }

        public override string ToString()
        {
            // Shows only the type name, so the text carries no member details.
            return this.TypeName;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(GHSurfaceMember)))
            {
                target = this.Value == null ? default : (Q)(object)this.Value;
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(GH_Brep)))
            {
                // Each Brep cast builds a new Brep from the stored face. The null check looks at
                // the member, not the face.
                target = this.Value == null ? default : (Q)(object)new GH_Brep(Brep.CreateFromSurface(m_rhinoFace));
                return true;
            }
            target = default;
            return false;
        }
    }
}
