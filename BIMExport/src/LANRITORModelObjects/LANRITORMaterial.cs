using System;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Represents a material.
    /// </summary>
    public abstract class LANRITORMaterial : LANRITORAttribute, LANRITORUniqueIdObject, Copyable
    {
        /// <summary>
        /// Returns a deep copy of this object.
        /// </summary>
        /// <returns>Deep copy.</returns>
        public abstract object deepCopy();

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORMaterial"/>.
        /// </summary>
        /// <param name="name">Name of the material.</param>
        protected LANRITORMaterial(string name) : base(name)
        {
        }

        /// <summary>
        /// Determines whether the specified is equal to this instance.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        /// <returns>true if <see cref="obj"/> is equal to this instance, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORMaterial;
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
    }
}
