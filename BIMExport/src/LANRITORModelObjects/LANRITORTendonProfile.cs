/*
 * Pairs a tendon profile's processed name with a single curve. Equals for either signature ends in
 * the typed overload, which checks the name through the base class before comparing curves, and
 * GetHashCode adds the hashes of the same two parts so equal profiles hash alike.
 */
using BIMExport.LANRITORGeometry;
using System;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Named tendon profile defined by one curve. Equality covers the name (via LANRITORAttribute) and
    /// the curve.
    /// </summary>
    public sealed class LANRITORTendonProfile : LANRITORAttribute, LANRITORUniqueIdObject, IEquatable<LANRITORTendonProfile>, Copyable
    {
        private LANRITORCurve m_curve;

        public LANRITORTendonProfile(string name, LANRITORCurve curve) : base(name)
        {
            m_curve = curve;
        }

        /// <summary>
        /// Used by deepCopy; the copy refers to the same curve object as the original rather than a
        /// duplicate.
        /// </summary>
        private LANRITORTendonProfile(LANRITORTendonProfile other) : base(other.name)
        {
            m_curve = other.curve;
        }

        public LANRITORCurve curve
        {
            get { return m_curve; }
        }

        public bool Equals(LANRITORTendonProfile other)
        {
            // A null argument yields false from base.Equals before the curve is touched.
            return base.Equals(other)
                && (this.m_curve.Equals(other.m_curve));
        }

        public override bool Equals(Object obj)
        {
            LANRITORTendonProfile that = obj as LANRITORTendonProfile;
            if (that == null) return false;
            return Equals(that);
        }

        public override int GetHashCode()
        {
            int hash = 17; // Choose a prime number
            hash = hash + base.GetHashCode() * 31 + m_curve.GetHashCode() * 31;
            return hash;
        }

        public override string ToString()
        {
            return String.Format("{0} Curve:{1}", name, curve);
        }

        public object deepCopy()
        {
            return new LANRITORTendonProfile(this);
        }
    }
}
