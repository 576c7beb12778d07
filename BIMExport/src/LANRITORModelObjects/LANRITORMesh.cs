using System;

namespace BIMExport.LANRITORModelObjects
{

    /// <summary>
    /// Abstract base for all mesh types
    /// </summary>
    public abstract class LANRITORMesh : LANRITORAttribute, LANRITORUniqueIdObject
    {
        #region Constructors

        /// <summary>
        /// Construct base mesh with the specified name
        /// </summary>
        /// <param name="name">Name identifier of mesh properties object</param>
        protected LANRITORMesh(string name) : base(name)
        {
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Cannot define multiple meshes with same name. So meshes are equal if they have the same name.
        /// </summary>
        /// <param name="obj">object to compare to.</param>
        /// <returns>True if this mesh has same name as parameter, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Any mesh subclass with the same name counts as equal here, whatever its other
            // settings.
            if (!(obj is LANRITORMesh obj2))
            {
                return false;
            }

            return string.Equals(name, obj2.name);
        }

        /// <summary>
        /// Get hash code of this mesh.
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            // Equality uses only the name, so the hash must not depend on anything more than the
            // base hash does.
            return base.GetHashCode();
        }
        #endregion
    }
}
