/*
 * Pairs a line mesh with an optional orientation, given either as a beta angle or as a local
 * coordinate system. The constructor used records which form applies through BetaAngleDefinition,
 * and a zero angle is stored as None. A non-zero angle on a mesh type that does not allow beta
 * angles throws RestrictedByLANRITORException. Equality compares the mesh, the form, the angle and
 * the coordinate system.
 */
using System;
using System.Collections.Generic;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORLineMeshAssignment : IEquatable<LANRITORLineMeshAssignment>
    {
        /// <summary>
        /// Tells which of the orientation fields is in use: neither, betaAngle, or
        /// localCoordinateSystem.
        /// </summary>
        internal enum BetaAngleDefinition
        {
            None,
            Angle,
            Matrix
        }

        private LANRITORLineMesh m_lineMesh;
        private double      m_betaAngle;
        private BetaAngleDefinition m_betaAngleDefinition;
        private LANRITORLocalCoordinateSystem m_localCoordinateSystem;

        public LANRITORLineMeshAssignment(LANRITORLineMesh lineMesh)
        {
            m_lineMesh               = lineMesh;
            m_betaAngleDefinition    = BetaAngleDefinition.None;
        }

        public LANRITORLineMeshAssignment(LANRITORLineMesh lineMesh, double betaAngle)
        {
            m_lineMesh = lineMesh;
            m_betaAngle = betaAngle;

            // The test is exact, so even a tiny non-zero value such as 1e-12 counts as an angle
            // and triggers the type check.
            if (betaAngle != 0.0)
            {
                m_betaAngleDefinition = BetaAngleDefinition.Angle;
                if (!LANRITORLineMesh.allowsBetaAngle(lineMesh.type))
                    throw new Common.RestrictedByLANRITORException(
                        String.Format("Line mesh of type {0} is not allowed a beta angle.", lineMesh.type));
            }
            else
                m_betaAngleDefinition = BetaAngleDefinition.None;
        }

        /// <summary>
        /// This form skips the allowsBetaAngle check that the angle form applies.
        /// </summary>
        public LANRITORLineMeshAssignment(LANRITORLineMesh lineMesh, LANRITORLocalCoordinateSystem localCoordinateSystem)
        {
            m_lineMesh = lineMesh;
            m_localCoordinateSystem = localCoordinateSystem;
            m_betaAngleDefinition = BetaAngleDefinition.Matrix;
        }
        
        public LANRITORLineMesh lineMesh
        {
            get { return m_lineMesh; }
        }
        
        public double betaAngle
        {
            get { return m_betaAngle; }
        }

        public LANRITORLocalCoordinateSystem localCoordinateSystem
        {
            get { return m_localCoordinateSystem; }
        }

        internal BetaAngleDefinition betaAngleDefinition
        {
            get { return m_betaAngleDefinition; }
        }

        /// <summary>
        /// The object overload filters out null before delegating here.
        /// </summary>
        public bool Equals(LANRITORLineMeshAssignment other)
        {
            return this.lineMesh.Equals(other.lineMesh) &&
                this.betaAngleDefinition.Equals(other.betaAngleDefinition) &&
                this.betaAngle.Equals(other.betaAngle) &&
                EqualityComparer<LANRITORLocalCoordinateSystem>.Default.Equals(this.localCoordinateSystem, other.localCoordinateSystem);
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORLineMeshAssignment;

            if (other == null)
                return false;

            return Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The angle is rounded through MathHelpers.round before hashing; equal angles
                // round alike, so equal assignments keep equal hashes.
                return 17
                    + this.lineMesh.GetHashCode() * 31
                    + this.betaAngleDefinition.GetHashCode() * 31
                    + MathHelpers.round(this.betaAngle, MathHelpers.DefaultRelativeTolerance).GetHashCode() * 31
                    + (this.localCoordinateSystem?.GetHashCode() ?? 0) * 31;
            }
        }
    }
}
