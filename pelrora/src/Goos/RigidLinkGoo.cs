using System;

using Grasshopper.Kernel.Types;

using pelrora.Common;
using pelrora.DataModels;

namespace pelrora.Goos
{
    /// <summary>
    /// Wraps a rigid link between two points.
    /// </summary>
    public class RigidLinkGoo : GH_Goo<GHRigidLink>, IModificationAwareGoo
    {
        private Guid m_componentId;
        private long m_lastModified;

        public RigidLinkGoo()
        {
            this.Value = null;
        }

        /// <summary>
        /// When they are left out, the component id and timestamp are an empty Guid and 0.
        /// </summary>
        public RigidLinkGoo(GHRigidLink rigidLink, Guid instanceGuid = default, long lastModified = 0)
        {
            this.Value = rigidLink;
            m_componentId = instanceGuid;
            m_lastModified = lastModified;
        }

        public Guid componentId => m_componentId;
        public long lastModified => m_lastModified;

        public override bool IsValid => this.Value != null;

        public override string TypeName => "Rigid link";

        public override string TypeDescription => "Defines a rigid link between two points.";

        public override IGH_Goo Duplicate()
        {
            // The link is deep copied, while the component id and timestamp carry over unchanged,
            // so the copy reports the same modification.
            return new RigidLinkGoo(this.Value.getDeepCopy(), m_componentId, m_lastModified);
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }
    }
}
