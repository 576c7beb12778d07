/*
 * Defines load assignments for members, single points and curves, each tying a load to a load case
 * through the base assignment. The point and line kinds add a geometry that must coincide for two
 * assignments to be equal, and they first check the geometry, then the base part. Every kind takes
 * its hash code from the base part alone, leaving geometry out.
 */
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Adds no data of its own, so equality and hashing defer entirely to the base assignment.
    /// </summary>
    public sealed class LANRITORLoadAssignmentMember : LANRITORLoadAssignment, System.IEquatable<LANRITORLoadAssignmentMember>
    {
        public LANRITORLoadAssignmentMember(LANRITORLoad load, string loadcase) :
            base(load, loadcase)
        {
        }

        public bool Equals(LANRITORLoadAssignmentMember other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class LANRITORLoadAssignmentPoint : LANRITORLoadAssignment, System.IEquatable<LANRITORLoadAssignmentPoint>
    {
        private BIMExport.LANRITORGeometry.LANRITORPoint m_point;

        public LANRITORLoadAssignmentPoint(LANRITORConcentratedPointLoad load, string loadcase,
            BIMExport.LANRITORGeometry.LANRITORPoint point) :
            base(load, loadcase)
        {
            m_point = point;
        }

        public LANRITORPoint point { get { return m_point; } }
        /// <summary>
        /// Narrows base.load back to the concentrated point load type the constructor takes; `as`
        /// gives null if the stored load is of another type.
        /// </summary>
        public LANRITORConcentratedPointLoad load { get { return base.load as LANRITORConcentratedPointLoad; } }


        public bool Equals(LANRITORLoadAssignmentPoint other)
        {
            // Points only need to coincide, as coincidesWith decides, rather than be the same
            // object, and the base part must be equal as well.
            return this.point.coincidesWith(other.point) && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            LANRITORLoadAssignmentPoint other = obj as LANRITORLoadAssignmentPoint;

            if (other == null)
                return false;

            return Equals(other);
        }

        public override int GetHashCode()
        {
            // Leaves the point out, so two assignments that Equals treats as equal through
            // coinciding points still share a hash code whenever their base parts do.
            return base.GetHashCode();
        }
    }

    public sealed class LANRITORLoadAssignmentLine : LANRITORLoadAssignment, System.IEquatable<LANRITORLoadAssignmentLine>
    {
        private LANRITORCurve m_curve;

        /// <summary>
        /// The two constructors differ only in the load type they accept, a global distributed line
        /// load or an internal beam distributed load, and both store the curve the same way.
        /// </summary>
        public LANRITORLoadAssignmentLine(LANRITORGlobalDistributedLineLoad load, string loadcase, BIMExport.LANRITORGeometry.LANRITORCurve curve) :
            base(load, loadcase)
        {
            m_curve = curve;
        }

        public LANRITORLoadAssignmentLine(LANRITORInternalBeamDistributedLoad load, string loadcase, BIMExport.LANRITORGeometry.LANRITORCurve curve) :
            base(load, loadcase)
        {
            m_curve = curve;
        }

        public LANRITORCurve curve { get { return m_curve; } }

        public bool Equals(LANRITORLoadAssignmentLine other)
        {
            // Curves are matched with coincidesWith, as points are in the point kind, before the
            // base part is compared.
            return this.curve.coincidesWith(other.curve) && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            LANRITORLoadAssignmentLine other = obj as LANRITORLoadAssignmentLine;

            if (other == null)
                return false;

            return Equals(other);
        }

        public override int GetHashCode()
        {
            // Hashes without the curve, for the same reason as the point kind: equal assignments
            // must hash alike even when their curves merely coincide.
            return base.GetHashCode();
        }
    }
}
