using System;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Represents a loading condition.
    /// </summary>
    public abstract class LANRITORLoad : LANRITORAttribute, LANRITORUniqueIdObject
    {
        protected Type[] m_supportedMemberTypes;

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORLoad"/>.
        /// </summary>
        /// <param name="name">Name of the load.</param>
        protected LANRITORLoad(string name) : base(name)
        {
        }

        /// <summary>
        /// Determines whether the specified is equal to this instance.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        /// <returns>true if <see cref="obj"/> is equal to this instance, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORLoad;
            if (other == null)
            {
                return false;
            }

            return base.Equals(other);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns an array of assignable member types.
        /// </summary>
        /// <returns>Array of assignable member types.</returns>
        public Type[] getAssignableMemberTypes()
        {
            // A copy is returned so that callers cannot change the supported types; this throws if
            // a subclass never set them.
            return this.m_supportedMemberTypes.ToArray();
        }
    }
}
