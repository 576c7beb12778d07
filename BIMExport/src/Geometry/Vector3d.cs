/*
 * Three-component vector for geometry work. It offers arithmetic operators, dot and cross
 * products, normalising, rotation about an axis, projection onto a plane, and tolerance-based
 * tests for zero, parallel, orthogonal and coplanar vectors. The operators build new vectors
 * instead of changing their operands. Equals, == and != all compare coordinates within tolerance.
 */
using System;
using BIMExport.Common;
using BIMExport.LANRITORGeometry;

namespace BIMExport.Geometry
{
    public class Vector3d
    {
        /// <summary>
        /// Holds X, Y and Z in that order. Its length is fixed at three, and after construction
        /// only the indexer writes to it.
        /// </summary>
        private readonly double[] m_xyz = new double[3];

        public Vector3d(double x, double y, double z)
        {
            m_xyz[0] = x;
            m_xyz[1] = y;
            m_xyz[2] = z;
        }

        /// <summary>
        /// Copies the point's three coordinates, so later changes to the point do not reach this
        /// vector.
        /// </summary>
        public Vector3d(LANRITORPoint point)
        {
            m_xyz[0] = point.X;
            m_xyz[1] = point.Y;
            m_xyz[2] = point.Z;
        }

        public Vector3d(Vector3d other)
        {
            m_xyz[0] = other.X;
            m_xyz[1] = other.Y;
            m_xyz[2] = other.Z;
        }

        public double X { get => m_xyz[0]; }
        public double Y { get => m_xyz[1]; }
        public double Z { get => m_xyz[2]; }

        public double magnitude => Math.Sqrt(magnitudeSquared);
        public double magnitudeSquared => (X * X + Y * Y + Z * Z);

        /// <summary>
        /// Indexes 0, 1 and 2 map to X, Y and Z. Any other index throws ArgumentException rather
        /// than IndexOutOfRangeException.
        /// </summary>
        public double this[int index]
        {
            get
            {
                if (index < 0 || index > 2)
                {
                    throw new ArgumentException("Index must be in the range [0,2].");
                }
                return m_xyz[index];
            }
            set
            {
                if (index < 0 || index > 2)
                {
                    throw new ArgumentException("Index must be in the range [0,2].");
                }
                m_xyz[index] = value;
            }
        }

        public static Vector3d operator +(Vector3d vec1, Vector3d vec2)
        {
            return new Vector3d(vec1.X + vec2.X, vec1.Y + vec2.Y, vec1.Z + vec2.Z);
        }

        public static Vector3d operator -(Vector3d vec)
        {
            return vec * -1.0;
        }

        public static Vector3d operator -(Vector3d vec1, Vector3d vec2)
        {
            return new Vector3d(vec1.X - vec2.X, vec1.Y - vec2.Y, vec1.Z - vec2.Z);
        }

        /// <summary>
        /// Two nulls are equal. A non-null vector against null is not equal, because Equals rejects
        /// a null argument. Otherwise the tolerance-based Equals decides.
        /// </summary>
        public static bool operator ==(Vector3d vec1, Vector3d vec2)
        {
            if (Object.ReferenceEquals(vec1, null)) return (Object.ReferenceEquals(vec2, null));
            return vec1.Equals(vec2);
        }

        /// <summary>
        /// Mirrors ==: exactly one null gives true, two nulls give false, otherwise the negated
        /// Equals is returned.
        /// </summary>
        public static bool operator !=(Vector3d vec1, Vector3d vec2)
        {
            if (Object.ReferenceEquals(vec1, null) ^ Object.ReferenceEquals(vec2, null)) return true;

            if (Object.ReferenceEquals(vec1, null) & Object.ReferenceEquals(vec2, null)) return false;
            return !vec1.Equals(vec2);
        }

        public static Vector3d operator *(Vector3d vec, double scalar)
        {
            return new Vector3d(vec.X * scalar, vec.Y * scalar, vec.Z * scalar);
        }

        public static Vector3d operator *(double scalar, Vector3d vec)
        {
            return new Vector3d(vec.X * scalar, vec.Y * scalar, vec.Z * scalar);
        }


        /// <summary>
        /// Only an exact zero is rejected. Any nonzero divisor, however small, is used by
        /// multiplying by its reciprocal.
        /// </summary>
        public static Vector3d operator /(Vector3d vec, double scalar)
        {
            if (scalar == 0) throw new DivideByZeroException();
            return vec * (1.0 / scalar);
        }

        /// <summary>
        /// The result points from ptA to ptB.
        /// </summary>
        public static Vector3d fromPoints(LANRITORPoint ptA, LANRITORPoint ptB)
        {
            return (ptB - ptA);
        }

        public static Vector3d zero()
        {
            return new Vector3d(0.0, 0.0, 0.0);
        }

        public static Vector3d getX()
        {
            return new Vector3d(1.0, 0.0, 0.0);
        }

        public static Vector3d getY()
        {
            return new Vector3d(0.0, 1.0, 0.0);
        }

        public static Vector3d getZ()
        {
            return new Vector3d(0.0, 0.0, 1.0);
        }

        public static double dotProduct(Vector3d a, Vector3d b)
        {
            return a.dotProduct(b);
        }

        public static Vector3d crossProduct(Vector3d a, Vector3d b)
        {
            return a.crossProduct(b);
        }

        public override string ToString()
        {
            return $"{X}, {Y}, {Z}";
        }

        /// <summary>
        /// Same scheme as Vector2d: each rounded coordinate's hash is multiplied by 31 and summed,
        /// so any reordering of X, Y and Z gives the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash + MathHelpers.round(X, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE).GetHashCode() * 31;
            hash = hash + MathHelpers.round(Y, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE).GetHashCode() * 31;
            hash = hash + MathHelpers.round(Z, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE).GetHashCode() * 31;
            return hash;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Vector3d otherVector3d))
            {
                return false;
            }
            return MathHelpers.isEqual(X, otherVector3d.X, 
                LANRITORConstants.COMPARISON_TOLERANCE_ABSOLUTE, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE) &&
                MathHelpers.isEqual(Y, otherVector3d.Y, 
                    LANRITORConstants.COMPARISON_TOLERANCE_ABSOLUTE, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE) && 
                MathHelpers.isEqual(Z, otherVector3d.Z, 
                    LANRITORConstants.COMPARISON_TOLERANCE_ABSOLUTE, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE);
        }

        public bool coincidesWith(Vector3d other)
        {
            return Equals(other);
        }

        /// <summary>
        /// A vector that isZero accepts, within its default 0.001, becomes the zero vector instead
        /// of being divided by a tiny magnitude. Example: (3, 4, 0) has magnitude 5 and becomes
        /// (0.6, 0.8, 0).
        /// </summary>
        public Vector3d normalise()
        {
            if (isZero()) return zero();
            return new Vector3d(X / magnitude, Y / magnitude, Z / magnitude);
        }

        /// <summary>
        /// y holds the negated middle term, and the sign flip on return restores it. Example: X
        /// cross Y gives x = 0*0 - 1*0 = 0, y = 1*0 - 0*0 = 0, z = 1*1 - 0*0 = 1, so the result is
        /// (0, 0, 1).
        /// </summary>
        public Vector3d crossProduct(Vector3d other)
        {
            double x = Y * other.Z - other.Y * Z;
            double y = X * other.Z - other.X * Z;
            double z = X * other.Y - other.X * Y;

            return new Vector3d(x, -y, z);
        }

        public double dotProduct(Vector3d other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }

        /// <summary>
        /// Turning angle from this vector to other, measured about normal and shifted by π so it
        /// falls between 0 and 2π. The check requires the cross product of the two vectors to be
        /// parallel to normal; parallel inputs give a zero cross product and always pass. Example
        /// with normal Z: X to Y gives Atan2(-1, -0) + π = π/2, and Y to X gives Atan2(1, -0) + π =
        /// 3π/2.
        /// </summary>
        public double angleWith(Vector3d other, Vector3d normal)
        {
            if (!(crossProduct(other).crossProduct(normal).isZero()))
            {
                throw new Exception("Supplied normal vector is not actually normal.");
            }

            return Math.Atan2(-normal.dotProduct(crossProduct(other)), -dotProduct(other)) + Math.PI;
        }

        /// <summary>
        /// Each component must be within the given absolute tolerance of zero. The default 0.001 is
        /// far looser than COMPARISON_TOLERANCE_ABSOLUTE, and isParallelWith, normalise and
        /// angleWith use that default.
        /// </summary>
        public bool isZero(double tolerance = 0.001)
        {
            return (MathHelpers.isEqual(X, 0.0, tolerance, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE) &&
                MathHelpers.isEqual(Y, 0.0, tolerance, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE) && 
                MathHelpers.isEqual(Z, 0.0, tolerance, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE));
        }

        public bool isParallelWith(Vector3d other)
        {
            return crossProduct(other).isZero();
        }

        public Vector3d reverse()
        {
            return -this;
        }

        /// <summary>
        /// Rodrigues' rotation formula: v cos θ + (k × v) sin θ + k (k · v)(1 − cos θ), where k is
        /// the unit axis. Example: X rotated by π/2 about Z gives (0, 1, 0). A zero axis normalises
        /// to zero, which leaves only the v cos θ term.
        /// </summary>
        public Vector3d rotateAround(Vector3d axisOfRotation, double angleRad)
        {
            Vector3d unitAor = axisOfRotation.normalise();

            Vector3d component1 = this * Math.Cos(angleRad);
            Vector3d component2 = unitAor.crossProduct(this) * Math.Sin(angleRad);
            Vector3d component3 = unitAor * unitAor.dotProduct(this) * (1.0 - Math.Cos(angleRad));

            return component1 + component2 + component3;
        }

        /// <summary>
        /// The normal is used as given, so the result lies in the plane only when the normal has
        /// unit length. Example: (1, 2, 3) with normal Z gives (1, 2, 0).
        /// </summary>
        public Vector3d projectVectorOnPlane(Vector3d vectorNormalToPlane)
        {
            return this - vectorNormalToPlane * dotProduct(vectorNormalToPlane);
        }

        /// <summary>
        /// True when this vector is parallel to vecInPlane, or when its cross product with
        /// vecInPlane is parallel to normal; both tests use the 0.001 tolerance of isZero.
        /// </summary>
        public bool liesOnPlane(Vector3d normal, Vector3d vecInPlane)
        {
            return isParallelWith(vecInPlane) || crossProduct(vecInPlane).isParallelWith(normal);
        }

        /// <summary>
        /// Compares the dot product with zero using the shared tolerances, which are much tighter
        /// than the 0.001 of isZero.
        /// </summary>
        public bool isOrthogonalWith(Vector3d other)
        {
            return MathHelpers.isEqual(dotProduct(other), 0.0,
                LANRITORConstants.COMPARISON_TOLERANCE_ABSOLUTE, LANRITORConstants.COMPARISON_TOLERANCE_RELATIVE);
        }
    }
}
