using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// Base class for LANRITOR Geometry objects.
    /// </summary>
    public interface ILPIGeometry
    {
        /// <summary>
        /// Returns true if the object resides in the same location in the space
        /// </summary>
        bool coincidesWith(ILPIGeometry other);

        /// <summary>
        /// Functionality common to all geometry level classes to translate the entities by a given move vector.
        /// </summary>
        /// <param name="v">the translation vector.</param>
        void translate(Vector3d v);
    }
}
