/*
 * Holds the start and end sections of a linear member's geometric attribute, plus two offsets ey
 * and ez, and defines value equality over them. The single-section constructor passes the same
 * section as both ends, so isTapered reads false for it. Two sections that compare unequal make
 * isTapered true. The offsets start at zero and change only through setEccentricity, which is
 * called after construction. Equals compares the sections with their default equality and the
 * offsets with MathHelpers.isEqual. GetHashCode hashes the offsets after MathHelpers.round rather
 * than their raw values.
 */
using System.Collections.Generic;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Geometric attribute for linear LANRITORMember objects
    /// </summary>
    public class LANRITORGeometricLine : LANRITORGeometric
    {
        #region Fields

        private LANRITORSection m_startSection;

        private LANRITORSection m_endSection;

        private double m_ey;

        private double m_ez;

        #endregion

        #region Constructors

        /// <summary>
        /// Uniform geometrical attribute
        /// </summary>
        /// <param name="name"></param>
        /// <param name="section"></param>
        public LANRITORGeometricLine(string name, LANRITORSection section) : this(name, section, section)
        {
        }

        /// <summary>
        /// Tapered geometric attribute, which varies linearly from one section to another
        /// </summary>
        public LANRITORGeometricLine(string name, LANRITORSection startSection, LANRITORSection endSection) : base(name)
        {
            m_startSection = startSection;
            m_endSection = endSection;
        }

        #endregion

        #region Members

        public bool isTapered
        {
            get
            {
                // Uses the section type's default equality, so two distinct section objects that
                // compare equal also count as not tapered.
                return !EqualityComparer<LANRITORSection>.Default.Equals(m_startSection, m_endSection);
            }
        }

        public LANRITORSection startSection
        {
            get
            {
                return m_startSection;
            }
        }

        public LANRITORSection endSection
        {
            get
            {
                return m_endSection;
            }
        }

        public double ez
        {
            get
            {
                return m_ez;
            }
        }

        public double ey
        {
            get
            {
                return m_ey;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORGeometricLine;
            if (other == null)
            {
                return false;
            }
            return base.Equals(other)
                && EqualityComparer<LANRITORSection>.Default.Equals(startSection, other.startSection)
                && EqualityComparer<LANRITORSection>.Default.Equals(endSection, other.endSection)
                && MathHelpers.isEqual(ez, other.ez)
                && MathHelpers.isEqual(ey, other.ey);
        }

        public override int GetHashCode()
        {
            // Each part is multiplied by 31 and summed. The offsets are rounded first so the hash
            // follows the tolerance comparison in Equals rather than exact bits.
            return base.GetHashCode() + EqualityComparer<LANRITORSection>.Default.GetHashCode(startSection) * 31 + EqualityComparer<LANRITORSection>.Default.GetHashCode(endSection) * 31 + MathHelpers.round(ez).GetHashCode() * 31 + MathHelpers.round(ey).GetHashCode() * 31;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Both arguments default to zero, so a call with no arguments resets both offsets. The
        /// offsets take part in Equals and GetHashCode, so they should be set before the object is
        /// placed in a hashed collection.
        /// </summary>
        public void setEccentricity(double ey = 0d, double ez = 0d)
        {
            m_ey = ey;
            m_ez = ez;
        }
        #endregion
    }
}
