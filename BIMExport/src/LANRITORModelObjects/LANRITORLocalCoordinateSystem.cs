using System;
using BIMExport.Geometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Local coordinate system.
    /// </summary>
    public sealed class LANRITORLocalCoordinateSystem : LANRITORUniqueIdObject, IEquatable<LANRITORLocalCoordinateSystem>
    {
        private Vector3d m_xTransformation;
        private Vector3d m_yTransformation;
        private Vector3d m_zTransformation;
        /// <summary>
        /// -1 marks an id that has not been assigned yet through setId.
        /// </summary>
        private int m_id = -1;

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORLocalCoordinateSystem"/>.
        /// </summary>
        /// <param name="xTransformation">X transformation.</param>
        /// <param name="yTransformation">Y transformation.</param>
        /// <param name="zTransformation">Z transformation.</param>
        public LANRITORLocalCoordinateSystem(Vector3d xTransformation, Vector3d yTransformation, Vector3d zTransformation)
        {
            // Axes are normalised on construction, so equality compares directions only, not
            // lengths.
            this.m_xTransformation = xTransformation.normalise();
            this.m_yTransformation = yTransformation.normalise();
            this.m_zTransformation = zTransformation.normalise();
        }

        /// <summary>
        /// ID.
        /// </summary>
        public int id { get { return m_id; } }

        /// <summary>
        /// X transformation.
        /// </summary>
        public Vector3d xTransformation
        {
            get { return m_xTransformation; }
        }

        /// <summary>
        /// Y transformation.
        /// </summary>
        public Vector3d yTransformation
        {
            get { return m_yTransformation; }
        }

        /// <summary>
        /// Z transformation.
        /// </summary>
        public Vector3d zTransformation
        {
            get { return m_zTransformation; }
        }

        public void setId(int localCoordSystemId)
        {
            this.m_id = localCoordSystemId;
        }

        /// <summary>
        /// Determines whether the specified local coordinate system is equal to this instance.
        /// </summary>
        /// <param name="other">Local coordinate system to compare with this instance.</param>
        /// <returns>True if <see cref="other"/> is equal to this instance, false otherwise.</returns>
        public bool Equals(LANRITORLocalCoordinateSystem other)
        {
            // A null argument is not handled here.
            return this.xTransformation.coincidesWith(other.xTransformation) &&
                   this.yTransformation.coincidesWith(other.yTransformation) &&
                   this.zTransformation.coincidesWith(other.zTransformation);
        }

        /// <summary>
        /// Determines whether the specified is equal to this instance.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        /// <returns>true if <see cref="obj"/> is equal to this instance, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORLocalCoordinateSystem;
            if (other == null)
                return false;

            return this.Equals(other);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            // Hashing uses the exact vector hashes while Equals uses coincidesWith, so coinciding
            // systems may still hash differently.
            return 17 +
                xTransformation.GetHashCode() * 31 +
                yTransformation.GetHashCode() * 31 +
                zTransformation.GetHashCode() * 31;
        }

        /// <summary>
        /// Returns a rotated local coordinate system.
        /// </summary>
        /// <param name="rotationVector">Rotation axis vector.</param>
        /// <param name="angle">Angle of rotation.</param>
        /// <returns>Local coordinate system rotated.</returns>
        public LANRITORLocalCoordinateSystem rotateAround(Vector3d rotationVector, double angle)
        {
            var newXVector = this.xTransformation.rotateAround(rotationVector, angle);
            var newYVector = this.yTransformation.rotateAround(rotationVector, angle);
            // Z is rebuilt from the rotated X and Y by cross product instead of being rotated, so
            // it stays right-handed relative to them.
            var newZVector = newXVector.crossProduct(newYVector);

            LANRITORLocalCoordinateSystem rotatedLCS =
                new LANRITORLocalCoordinateSystem(newXVector, newYVector, newZVector);

            return rotatedLCS;
        }
    }
}
