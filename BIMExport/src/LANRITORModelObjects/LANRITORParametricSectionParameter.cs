/*
 * Holds one immutable section dimension: a kind and a double value. Equality compares kinds
 * exactly and values with MathHelpers.isEqual under the default absolute and relative tolerances.
 * The hash combines the kind with the value passed through MathHelpers.round.
 */
using System;
using BIMExport.Common.Enums;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORParametricSectionParameter : Copyable, IEquatable<LANRITORParametricSectionParameter>
    {
        #region Private Fields
        private LANRITORParametricSectionParameterType m_type;
        private double m_value;
        #endregion

        #region Constructors
        public LANRITORParametricSectionParameter(LANRITORParametricSectionParameterType type, double value)
        {
            m_type = type;
            m_value = value;
        }
        #endregion

        #region Properties
        public LANRITORParametricSectionParameterType type => m_type;

        public double value => m_value;
        #endregion

        #region Functions

        /// <summary>
        /// Returns only the kind, without the value.
        /// </summary>
        public override string ToString()
        {
            return m_type.ToString();
        }

        #region Equality operators

        /// <summary>
        /// other must be non-null; the object overload filters out null before calling this.
        /// </summary>
        public bool Equals(LANRITORParametricSectionParameter other)
        {
            return this.type == other.type &&
                   MathHelpers.isEqual(this.value, other.value, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance);

        }

        public override bool Equals(object obj)
        {
            LANRITORParametricSectionParameter other = obj as LANRITORParametricSectionParameter;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public override int GetHashCode()
        {
            return 17 + m_type.GetHashCode() + 31 * MathHelpers.round(m_value, MathHelpers.DefaultRelativeTolerance).GetHashCode() * 31;
        }
        #endregion

        /// <summary>
        /// Both fields are plain values, so a new instance built from the same kind and value is a
        /// complete copy.
        /// </summary>
        public object deepCopy()
        {
            return new LANRITORParametricSectionParameter(this.type, this.value);
        }
        #endregion

    }
}
