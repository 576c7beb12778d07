/*
 * Pairs a named attribute with an activate or deactivate flag and an integer id. The id stays at
 * -1 until setId assigns it, and neither equality nor hashing looks at it.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    public enum ActivateDeactivateType
    {
        Activate,
        Deactivate
    };

    public sealed class LANRITORActivateDeactivate : LANRITORAttribute, LANRITORUniqueIdObject
    {
        private ActivateDeactivateType m_type;
        /// <summary>
        /// Stays -1 until setId is called; no other code in this class changes it.
        /// </summary>
        private int m_id = -1;

        public LANRITORActivateDeactivate(string name, ActivateDeactivateType type)
            : base(name)
        {
            m_type = type;
        }

        public int id { get { return m_id; } }

        public ActivateDeactivateType type { get { return m_type; } }

        /// <summary>
        /// Two instances are equal when name and type match, whatever their ids, so equal objects
        /// can carry different ids.
        /// </summary>
        public override bool Equals(object obj)
        {
            LANRITORActivateDeactivate other = obj as LANRITORActivateDeactivate;

            if (other == null)
                return false;

            return string.Equals(this.name, other.name) && this.type == other.type;
        }

        public override int GetHashCode()
        {
            // Hashes name and type only, to agree with Equals; a null name counts as 0, so a
            // null-named Activate hashes to 17 + 0 * 31 + 0 = 17.
            return 17 + (name?.GetHashCode() ?? 0) * 31 + this.type.GetHashCode();
        }

        public void setId(int id)
        {
            m_id = id;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", name, type);
        }
    }
}
