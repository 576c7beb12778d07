/*
 * Holds up to six load component values and a parametric distance in the range 0 to 1 for one
 * point along a line member. The values are copied into an internal six-slot array. Shorter input
 * therefore leaves the remaining components at zero, and later changes to the caller's array have
 * no effect. setValue and getValue index that array directly, so any index outside 0 to 5 throws.
 * Equals compares all six slots and the distance with MathHelpers.isEqual tolerance.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// A structural load applied at a finite number of points along a line member
    /// </summary>
    public class LANRITORInternalBeamPointLoadParameters
    {
        private double[] m_componentValues = new double[6];
        private double m_parametricDistance = -1;
        public LANRITORInternalBeamPointLoadParameters(double[] values, double parametricDistance)
        {
            if (values.Length > 6)
            {
                throw new ArgumentException(string.Format("Load components should be {0} at maximum.", 6), nameof(values));
            }
            // Both bounds are inclusive, so 0.0 and 1.0 are accepted.
            if (parametricDistance > 1.0 || parametricDistance < 0.0)
            {
                throw new ArgumentException("Parametric distance should be positive and <= 1.0.", nameof(parametricDistance));
            }
            // Example: values {1, 2} are copied into slots 0 and 1, and slots 2 to 5 stay 0.
            var loadComponentsCount = Math.Min(6, values.Length);
            for (int i = 0; i < loadComponentsCount; i++)
            {
                m_componentValues[i] = values[i];
            }
            m_parametricDistance = parametricDistance;
        }

        /// <summary>
        /// Returns the internal array itself, so writing through it changes this object.
        /// </summary>
        public double[] values
        {
            get
            {
                return m_componentValues;
            }
        }

        public double parametricDistance
        {
            get
            {
                return m_parametricDistance;
            }
        }

        public void setValue(int component, double value)
        {
            m_componentValues[component] = value;
        }

        public double getValue(int component)
        {
            return m_componentValues[component];
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORInternalBeamPointLoadParameters;
            if (other == null)
            {
                return false;
            }
            if (this.m_componentValues.Length != other.m_componentValues.Length)
            {
                return false;
            }
            for (int i = 0; i < m_componentValues.Length; i++)
            {
                if (!MathHelpers.isEqual(m_componentValues[i], other.m_componentValues[i]))
                {
                    return false;
                }
            }
            return MathHelpers.isEqual(m_parametricDistance, other.m_parametricDistance);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
