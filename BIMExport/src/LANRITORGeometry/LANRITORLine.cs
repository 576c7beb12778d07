/*
 * Models a straight segment between two points, with value equality on its ordered end points.
 * contains and getPointParametricPosition work on the vector from start to end, and getPointAt
 * maps t in [0,1] linearly along that vector. A LANRITORSpline whose isLine is set compares equal
 * to a line with the same ends.
 */
using BIMExport.Geometry;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    ///     Represents a Line in LANRITOR
    /// </summary>
    public sealed class LANRITORLine : LANRITORCurve, System.IEquatable<LANRITORLine>
    {
        /// <summary>
        ///     Translate a Line by a vector
        /// </summary>
        public static LANRITORLine operator +(LANRITORLine ln, Vector3d vec) { return new LANRITORLine( ln.startPoint + vec, ln.endPoint + vec ); }

        /// <summary>
        ///     For the purposes of matching, equality means each Line has the same StartPoint and EndPoint, even if the Lines do
        ///     not occupy the same absolute space in the Model
        /// </summary>
        public static bool operator ==(LANRITORLine ln1, LANRITORLine ln2) { if (ln1 is null) return ln2 is null; return !( ln2 is null ) && ln1.Equals( ln2 ); }
        /// <summary>
        /// Both operators treat two null operands as equal and a single null operand as unequal.
        /// </summary>
        public static bool operator !=(LANRITORLine ln1, LANRITORLine ln2) { return !( ln1 == ln2 ); }

        /// <summary>
        /// A line carries no plane normal.
        /// </summary>
        public LANRITORLine(LANRITORPoint startPoint, LANRITORPoint endPoint) : base( startPoint, endPoint ) { m_normal = null; }
        
        public override double length => Vector3d.fromPoints( startPoint, endPoint ).magnitude;

        public override bool Equals(object obj)
        {
            var spline = obj as LANRITORSpline;
            // A spline flagged isLine matches on its end points only. Direction counts, so a
            // reversed line is unequal.
            if (spline != null && spline.isLine)
            {
                return this.startPoint.Equals( spline.startPoint ) && this.endPoint.Equals( spline.endPoint );
            }

            var ln = obj as LANRITORLine;
            return !( ln is null ) && Equals( ln );
        }

        /// <summary>
        /// Uses the same formula as LANRITORSpline does for lines, so an equal line and spline hash
        /// alike.
        /// </summary>
        public override int GetHashCode() { return 17 + startPoint.GetHashCode() * 31 + endPoint.GetHashCode() * 31; }

        /// <summary>
        /// Moves the end point objects in place. deepCopy makes new points so that a copy can be
        /// moved on its own.
        /// </summary>
        public override void translate(Vector3d v)
        {
            startPoint.translate( v );
            endPoint.translate( v );
        }

        public override LANRITORCurve getReversed() { return new LANRITORLine( endPoint, startPoint ); }

        public override bool contains(LANRITORPoint point)
        {
            var ourVector = Vector3d.fromPoints( startPoint, endPoint );
            var queryVector = Vector3d.fromPoints( startPoint, point );

            // project query on to line:
            if (point.coincidesWith( startPoint ) || point.coincidesWith( endPoint ))
                return true;

            // A non-positive projection puts the point behind the start; coincidence with the
            // start was already handled above.
            if (queryVector.dotProduct( ourVector ) <= 0)
                return false;

            // The point lies past the end when its vector from the end still points along the
            // line.
            if (Vector3d.fromPoints( endPoint, point ).dotProduct( ourVector ) >= 0)
                return false;

            // Perpendicular distance is |a×b|/|a|. For example, start (0,0,0), end (4,0,0) and
            // point (2,0.001,0) give 0.004/4 = 0.001, which is then checked against the default
            // tolerances.
            var distanceFromLine = ourVector.crossProduct( queryVector ).magnitude / ourVector.magnitude;

            return MathHelpers.isEqual( distanceFromLine, 0, MathHelpers.DefaultAbsoluteTolerance,
                                        MathHelpers.DefaultRelativeTolerance );
        }

        public override double getPointParametricPosition(LANRITORPoint point)
        {
            if(!contains(point))
                throw new System.InvalidOperationException("Point does not lie on the line.");

            // Returns the fraction of the length from the start: the point (1,0,0) on a line from
            // (0,0,0) to (4,0,0) gives 0.25.
            return System.Math.Abs( startPoint.distanceTo( point ) ) / System.Math.Abs( startPoint.distanceTo( endPoint ) );
        }

        /// <summary>
        /// other must not be null; the object overload and == both check for null before calling
        /// this.
        /// </summary>
        public bool Equals(LANRITORLine other)
        {
            return startPoint.Equals(other.startPoint) && endPoint.Equals(other.endPoint);
        }

        public override LANRITORPoint getPointAt(double t)
        {
            if (t < 0 || t > 1)
                throw new System.ArgumentException("Parameter t must lie on the interval [0,1].");

            var ourVector = Vector3d.fromPoints(startPoint, endPoint);
            // For example, t = 0.5 from (0,0,0) to (4,0,0) gives (2,0,0).
            var pointVector = ourVector * t;

            return new LANRITORPoint(startPoint + pointVector);
        }

        public override object deepCopy()
        {
            var start = new LANRITORPoint( startPoint );
            var end = new LANRITORPoint( endPoint );
            return new LANRITORLine( start, end );
        }
    }
}
