/*
 * Defines support assignments on a point, a curve and a surface, each tying a support to an
 * analysis name through the base class. Each kind hands its shape out through the common geometry
 * property. Each also tells the base which spring distribution applies, Point, Line or Area, by
 * overriding getSpringDistributionType. Unlike the load assignments, point and line equality use
 * the geometry's own Equals rather than coincidesWith.
 */
using System;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORSupportAssignmentPoint : LANRITORSupportAssignment, IEquatable<LANRITORSupportAssignmentPoint>
    {
        private LANRITORPoint m_point;

        public LANRITORSupportAssignmentPoint(LANRITORSupport support, string analysis, LANRITORPoint point) :
            base(support, analysis)
        {
            m_point = point;
        }

        public LANRITORPoint point { get { return m_point; } }

        /// <summary>
        /// Returns the same point object as the point property, typed as the shared geometry
        /// interface.
        /// </summary>
        public override ILPIGeometry geometry { get { return m_point; } }

        public bool Equals(LANRITORSupportAssignmentPoint other)
        {
            // Uses the point's Equals, not coincidesWith, so two points match only if that Equals
            // says so; the base part must match as well.
            return this.point.Equals(other.point) && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            LANRITORSupportAssignmentPoint other = obj as LANRITORSupportAssignmentPoint;
            if (other == null)
                return false;
            else
                return Equals(other);
        }

        public override int GetHashCode()
        {
            // Hashes the base part only, so the point never changes the hash of an assignment.
            return base.GetHashCode();
        }

        protected override LANRITORSupportSpringDistribution getSpringDistributionType()
        {
            // Selects point distribution, the counterpart of Line and Area in the other two kinds.
            return LANRITORSupportSpringDistribution.Point;
        }
    }

    public sealed class LANRITORSupportAssignmentLine : LANRITORSupportAssignment, IEquatable<LANRITORSupportAssignmentLine>
    {
        private LANRITORCurve m_curve;

        public LANRITORSupportAssignmentLine(LANRITORSupport support, string analysis, LANRITORCurve curve) :
            base(support, analysis)
        {
            m_curve = curve;
        }

        public LANRITORCurve curve { get { return m_curve; } }

        /// <summary>
        /// Returns the same curve object as the curve property, typed as the shared geometry
        /// interface.
        /// </summary>
        public override ILPIGeometry geometry { get { return m_curve; } }

        public bool Equals(LANRITORSupportAssignmentLine other)
        {
            // Same pattern as the point kind: the curve's own Equals decides, then the base part.
            return this.curve.Equals(other.curve) && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            LANRITORSupportAssignmentLine other = obj as LANRITORSupportAssignmentLine;
            if (other == null)
                return false;
            else
                return Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected override LANRITORSupportSpringDistribution getSpringDistributionType()
        {
            // Selects line distribution for assignments along a curve.
            return LANRITORSupportSpringDistribution.Line;
        }
    }

    public sealed class LANRITORSupportAssignmentArea : LANRITORSupportAssignment, IEquatable<LANRITORSupportAssignmentArea>
    {
        private LANRITORSurface m_surface;

        public LANRITORSupportAssignmentArea(LANRITORSupport support, string analysis, LANRITORSurface surface) :
            base(support, analysis)
        {
            m_surface = surface;
        }

        /// <summary>
        /// The surface is reachable only through this property; unlike the point and line kinds,
        /// there is no typed accessor for it.
        /// </summary>
        public override ILPIGeometry geometry { get { return m_surface; } }

        public bool Equals(LANRITORSupportAssignmentArea other)
        {
            // The surface takes no part in this comparison, so two area assignments with equal
            // base parts count as equal whatever surfaces they hold.
            return base.Equals(other);
        }

        protected override LANRITORSupportSpringDistribution getSpringDistributionType()
        {
            // Selects area distribution for assignments over a surface.
            return LANRITORSupportSpringDistribution.Area;
        }
    }
}
