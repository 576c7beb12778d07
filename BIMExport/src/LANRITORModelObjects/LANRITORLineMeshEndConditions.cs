using System;
using System.Linq;
using BIMExport.Common;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// End conditions for line member mesh.
    /// </summary>
    public sealed class LANRITORLineMeshEndConditions : Copyable, IEquatable<LANRITORLineMeshEndConditions>
    {
        private EndConditionType[] m_endConditionTypes;
        private double[] m_partialFixityOrSpringValues;

        /// <summary>
        /// Returns a new set of end conditions with all degrees of freedom fixed.
        /// </summary>
        /// <returns>End conditions with all degrees of freedom fixed.</returns>
        public static LANRITORLineMeshEndConditions getFullyFixed()
        {
            // A new enum array holds the default value, the first enum member, in all six slots,
            // and every spring or fixity value is zero.
            return new LANRITORLineMeshEndConditions(new EndConditionType[6], new double[6]);
        }

        /// <summary>
        /// Both arrays are kept by reference, so a caller that changes them afterwards changes this
        /// instance and skips validation.
        /// </summary>
        public LANRITORLineMeshEndConditions(EndConditionType[] endConditionTypes, double[] partialFixityOrSpringValues)
        {
            // Validation runs before the fields are assigned, so a rejected input never produces a
            // half-built instance.
            checkLANRITORRestrictions(endConditionTypes, partialFixityOrSpringValues);

            m_endConditionTypes = endConditionTypes;
            m_partialFixityOrSpringValues = partialFixityOrSpringValues;
        }

        /// <summary>
        /// Creates an instance of <see cref="LANRITORLineMeshEndConditions"/>.
        /// </summary>
        /// <param name="other">End condition to deep copy.</param>
        private LANRITORLineMeshEndConditions(LANRITORLineMeshEndConditions other)
        {
            // The deep copy makes fresh arrays so that changing the copy never alters the source;
            // enum and double elements are values, so a shallow Array.Copy is enough.
            this.m_endConditionTypes = new EndConditionType[other.endConditionTypes.Length];
            this.m_partialFixityOrSpringValues = new double[other.partialFixityOrSpringValues.Length];

            Array.Copy(other.endConditionTypes, this.m_endConditionTypes, other.endConditionTypes.Length);
            Array.Copy(other.partialFixityOrSpringValues, this.m_partialFixityOrSpringValues, other.partialFixityOrSpringValues.Length);
        }

        /// <summary>
        /// End condition types.
        /// </summary>
        public EndConditionType[] endConditionTypes
        {
            get
            {
                return this.m_endConditionTypes;
            }
        }

        /// <summary>
        /// Partial fixity/spring values.
        /// Empty if no partially fixed or spring conditions.
        /// </summary>
        public double[] partialFixityOrSpringValues
        {
            get
            {
                return this.m_partialFixityOrSpringValues;
            }
        }

        /// <summary>
        /// Validates end conditions by checking LANRITOR restrictions.
        /// </summary>
        /// <param name="endConditionTypes">Array of end condition types.</param>
        /// <param name="partialFixityOrSpringValues">Array of partial fixity/spring values if partially fixed or spring conditions defined, empty array otherwise.</param>
        private void checkLANRITORRestrictions(
            EndConditionType[] endConditionTypes, double[] partialFixityOrSpringValues)
        {
            // Both arrays must have exactly six entries, one per degree of freedom, even when no
            // partial fixity or spring is used.
            if (endConditionTypes.Length != 6 ||
                partialFixityOrSpringValues.Length != 6)
            {
                throw new ArgumentException(string.Format("End condition must be defined for {0} degrees of freedom.", 6));
            }

            for (int i = 0; i < endConditionTypes.Length; i++)
            {
                // Only partially fixed entries are range-checked; spring values and values beside
                // fixed or free entries are not checked at all.
                if (endConditionTypes[i] == EndConditionType.PartiallyFixed)
                {
                    // IM doesn't check that the range is (0.0,1.0] or [0.0,1.0)
                    // instead, accepts [0.0,1.0], do the same here
                    if (partialFixityOrSpringValues[i] < 0.0 || partialFixityOrSpringValues[i] > 1.0)
                    {
                        throw new RestrictedByLANRITORException("Partial fixity values must be between 0 and 1.");
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the specified end condition is equal to this instance.
        /// </summary>
        /// <param name="other">End condition to compare with this instance.</param>
        /// <returns>True if <see cref="other"/> is equal to this instance, false otherwise.</returns>
        public bool Equals(LANRITORLineMeshEndConditions other)
        {
            // Type entries are compared exactly and values with tolerance; a null argument is not
            // handled here.
            if (m_endConditionTypes.Length != other.m_endConditionTypes.Length)
                return false;

            for (int i = 0; i < m_endConditionTypes.Length; i++)
            {
                if (m_endConditionTypes[i] != other.m_endConditionTypes[i])
                    return false;
            }

            if (m_partialFixityOrSpringValues.Length != other.m_partialFixityOrSpringValues.Length)
                return false;

            for (int i = 0; i < m_partialFixityOrSpringValues.Length; i++)
            {
                if (!MathHelpers.isEqual(m_partialFixityOrSpringValues[i], other.m_partialFixityOrSpringValues[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified is equal to this instance.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        /// <returns>true if <see cref="obj"/> is equal to this instance, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORLineMeshEndConditions;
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
            var hashCode = 17;

            for (int i = 0; i < m_endConditionTypes.Length; i++)
            {
                // Each term is added, not chained, so the hash ignores order: swapping two degrees
                // of freedom gives the same hash.
                hashCode += (m_endConditionTypes[i]).GetHashCode() * 31;
            }

            for (int i = 0; i < m_partialFixityOrSpringValues.Length; i++)
            {
                // Values are rounded first so that values equal within the Equals tolerance are
                // more likely to hash alike.
                hashCode += (MathHelpers.round(m_partialFixityOrSpringValues[i])).GetHashCode() * 31;
            }

            return hashCode;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();

            for (var i = 0; i < m_endConditionTypes.Length; i++)
            {
                // One code per degree of freedom: F fixed, R free, S(k) spring, P(f) partial, with
                // values in two-decimal "F" format, e.g. a partial 0.5 gives "P(0.50)".
                switch (m_endConditionTypes[i])
                {
                    case EndConditionType.Fixed:
                        builder.Append("F");
                        break;
                    case EndConditionType.Free:
                        builder.Append("R");
                        break;
                    case EndConditionType.Spring:
                        builder.Append("S(" + m_partialFixityOrSpringValues[i].ToString("F") + ")");
                        break;
                    case EndConditionType.PartiallyFixed:
                        builder.Append("P(" + m_partialFixityOrSpringValues[i].ToString("F") + ")");
                        break;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns a deep copy of this object.
        /// </summary>
        /// <returns>Deep copy of this object.</returns>
        public object deepCopy()
        {
            return new LANRITORLineMeshEndConditions(this);
        }
    }
}
