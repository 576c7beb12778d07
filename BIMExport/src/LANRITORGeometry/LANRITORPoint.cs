using System;
using System.Linq;
using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    ///     Represents a point in LANRITOR
    /// </summary>
    public class LANRITORPoint : ITranslatable<LANRITORPoint>, Copyable, ILPIGeometry
    {
        /// <summary>
        /// Mutable storage: translate() changes it in place, which changes GetHashCode. Do not
        /// translate a point while it is a dictionary key.
        /// </summary>
        private double[] m_xyz = new double[ 3 ];

        public static LANRITORPoint operator +(LANRITORPoint pt, Vector3d vec)
        {
            return new LANRITORPoint( pt.X + vec.X, pt.Y + vec.Y, pt.Z + vec.Z );
        }

        public static LANRITORPoint operator -(LANRITORPoint pt, Vector3d vec)
        {
            return new LANRITORPoint( pt.X - vec.X, pt.Y - vec.Y, pt.Z - vec.Z );
        }

        /// <summary>
        /// Returns the vector from B to A.
        /// </summary>
        public static Vector3d operator -(LANRITORPoint A, LANRITORPoint B) { return new Vector3d( A.X - B.X, A.Y - B.Y, A.Z - B.Z ); }

        public LANRITORPoint(Vector3d v)
        {
            m_xyz[ 0 ] = v.X;
            m_xyz[ 1 ] = v.Y;
            m_xyz[ 2 ] = v.Z;
        }

        public LANRITORPoint(double x, double y, double z)
        {
            m_xyz[ 0 ] = x;
            m_xyz[ 1 ] = y;
            m_xyz[ 2 ] = z;
        }

        public LANRITORPoint(double x, double y) : this( x, y, 0 )
        {
        }

        public LANRITORPoint(LANRITORPoint other)
        {
            m_xyz[ 0 ] = other.X;
            m_xyz[ 1 ] = other.Y;
            m_xyz[ 2 ] = other.Z;
        }

        /// <summary>
        ///     Gets the x coordinate of this LANRITORPoint
        /// </summary>
        public double X => m_xyz[ 0 ];

        /// <summary>
        ///     Gets the y coordinate of this LANRITORPoint
        /// </summary>
        public double Y => m_xyz[ 1 ];

        /// <summary>
        ///     Gets the z coordinate of this LANRITORPoint
        /// </summary>
        public double Z => m_xyz[ 2 ];

        /// <summary>
        /// Each coordinate is compared within both absolute and relative tolerance. Because of
        /// this, equality is not transitive across chains of near points.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ptO = obj as LANRITORPoint;
            if (ptO == null)
            {
                return false;
            }

            return MathHelpers.isEqual( X, ptO.X, MathHelpers.DefaultAbsoluteTolerance,
                                        MathHelpers.DefaultRelativeTolerance ) &&
                   MathHelpers.isEqual( Y, ptO.Y, MathHelpers.DefaultAbsoluteTolerance,
                                        MathHelpers.DefaultRelativeTolerance ) &&
                   MathHelpers.isEqual( Z, ptO.Z, MathHelpers.DefaultAbsoluteTolerance,
                                        MathHelpers.DefaultRelativeTolerance );
        }

        /// <summary>
        /// Rounds to the relative tolerance so that points equal within tolerance usually hash
        /// alike. Two values on either side of a rounding boundary can still hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            // When this LANRITORPoint is used as a dictionary key, we have to overwrite hash code for equal
            // points which might have different tolerances, so we round to the same significant digits.
            return 17 + MathHelpers.round( X, MathHelpers.DefaultRelativeTolerance ).GetHashCode() * 31 +
                   MathHelpers.round( Y, MathHelpers.DefaultRelativeTolerance ).GetHashCode() * 31 +
                   MathHelpers.round( Z, MathHelpers.DefaultRelativeTolerance ).GetHashCode() * 31;
        }

        /// <summary>
        /// Same tolerant comparison as Equals, so any non-point geometry never coincides.
        /// </summary>
        public bool coincidesWith(ILPIGeometry other) { return this.Equals( other ); }

        /// <summary>
        ///     Gets a translated version of this LANRITORPoint based on the Model's GlobalTranslationVector
        /// </summary>
        public LANRITORPoint getTranslated()
        {
            // If no global translation vector is set, this returns this same instance rather than
            // a copy.
            if (LANRITORGlobalCoordinateSystem.GlobalTranslationVector is null)
                return this;

            // Returns a new point; this point is left unchanged.
            return this + LANRITORGlobalCoordinateSystem.GlobalTranslationVector;
        }

        /// <summary>
        ///     Calculates the Distance to other
        /// </summary>
        /// <param name="other">Other object to measure against</param>
        /// <returns>Distance to other</returns>
        public double distanceTo(LANRITORPoint other) { return (this - other).magnitude; }

        /// <summary>
        ///     Creates a deep copy of this LANRITORPoint
        /// </summary>
        /// <returns>Copy of this LANRITORPoint</returns>
        public object deepCopy() { return new LANRITORPoint( this ); }

        /// <summary>
        ///     Returns a string that identifies the LANRITORPoint in a nice, readable way
        /// </summary>
        public override string ToString() { return String.Format( "({0},{1},{2})", X, Y, Z ); }

        /// <summary>
        /// Mutates in place; any curve holding this instance moves with it.
        /// </summary>
        public void translate(Vector3d v)
        {
            m_xyz[ 0 ] += v.X;
            m_xyz[ 1 ] += v.Y;
            m_xyz[ 2 ] += v.Z;
        }

        /// <summary>
        ///     Projects this Point onto a plane defined by the given normal and location.
        /// </summary>
        /// <param name="planeNormal">Normal to the plane</param>
        /// <param name="pointOnPlane">A point on the plane for d</param>
        /// <returns>A Point projected at the distance this Point is from the given plane.</returns>
        public LANRITORPoint projectOnPlane(Vector3d planeNormal, LANRITORPoint pointOnPlane)
        {
            // The normal must be non-zero for normalise to give a unit direction.
            var n = planeNormal.normalise(); // Make sure this is normalized...

            var d = ( this - pointOnPlane ).dotProduct( n );

            // d is the signed distance to the plane. Subtracting d*n moves the point onto it, e.g.
            // (0,0,5) on the plane z=0 becomes (0,0,0).
            return this - d * n;
        }
    }
}
