/*
 * Surface geometric attribute with a thickness, an eccentricity and an optional name. Equality
 * needs the base name match plus thickness and eccentricity compared through MathHelpers.isEqual.
 * Hashing rounds both values with MathHelpers.round before hashing them.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORGeometricSurface : LANRITORGeometric, IEquatable<LANRITORGeometricSurface>, Copyable
    {
        private double m_thickness;
        private double m_eccentricity;

        // =========================================================
        public LANRITORGeometricSurface(double thickness, double eccentricity=0, string name = null) : base(name)
        {
            // Both values are stored as given, with no range checks; eccentricity defaults to 0
            // and name to null.
            m_thickness = thickness;
            m_eccentricity = eccentricity;
        }

        #region Properties
        // =========================================================
        public double thickness
        {
            get { return m_thickness; }
        }

        // ---------------------------------------------------------
        public double eccentricity
        {
            get { return m_eccentricity; }
        }
        #endregion

        #region Methods
        // =========================================================
        public bool Equals(LANRITORGeometricSurface other)
        {
            // base.Equals returns false for a null other before its fields are read, and it
            // requires the same name, so surfaces with equal d and ez but different names are
            // unequal.
            return base.Equals(other) 
                && MathHelpers.isEqual(thickness, other.thickness)
                && MathHelpers.isEqual(eccentricity, other.eccentricity);
        }
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORGeometricSurface;
            if (other == null) { return false; }
            return Equals(other);
        }
        // ---------------------------------------------------------
        public override int GetHashCode()
        {
            return (base.GetHashCode() + MathHelpers.round(thickness).GetHashCode() * 31
                + MathHelpers.round(eccentricity).GetHashCode() * 31);
        }
        // ---------------------------------------------------------
        public override string ToString()
        {
            // The prefix is dropped for a null or empty name: name "Slab", d 0.2 and ez 0 give
            // "Slab d=0.2 ez=0", and with no name the result is "d=0.2 ez=0", numbers formatted in
            // the current culture.
            var prestr = "";
            if (!string.IsNullOrEmpty(name))
            {
                prestr = name + " ";
            }
            return string.Format("{0}d={1} ez={2}", prestr, thickness, eccentricity);
        }
        // ---------------------------------------------------------
        public object deepCopy()
        {
            // The copy keeps the name, so it equals its source under the name-based equality.
            return new LANRITORGeometricSurface(this.thickness, this.eccentricity, this.name);
        }
        #endregion
    }
}
