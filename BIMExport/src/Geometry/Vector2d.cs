/*
 * Immutable two-component vector. Its equality uses the shared absolute and relative tolerances,
 * so nearly equal coordinates compare equal.
 */
using BIMExport.Common;

namespace BIMExport.Geometry
{
    public class Vector2d
    {
        private readonly double m_x;
        private readonly double m_y;
        public Vector2d(double x, double y)
        {
            m_x = x;
            m_y = y;
        }

        public double X { get=> m_x; }
        public double Y { get => m_y; }

        public override bool Equals(object obj)
        {
            if (!(obj is Vector2d otherVector2d))
            {
                return false;
            }
            return MathHelpers.isEqual(X, otherVector2d.X, 
                LANRITORConstants.COMPARISON_TOLERANCE_ABSOLUTE, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE) &&
                MathHelpers.isEqual(Y, otherVector2d.Y, 
                    LANRITORConstants.COMPARISON_TOLERANCE_ABSOLUTE, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE);
        }

        /// <summary>
        /// Hashes each coordinate after rounding it with MathHelpers.round and the relative
        /// tolerance. Both terms are multiplied by 31 and added, so swapping X and Y gives the same
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash + MathHelpers.round(X, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE).GetHashCode() * 31;
                hash = hash + MathHelpers.round(Y, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE).GetHashCode() * 31;

                return hash;
            }
        }
    }
}
