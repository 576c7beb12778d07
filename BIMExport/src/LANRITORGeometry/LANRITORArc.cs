/*
 * Represents a circular arc by its start and end points, center, radius and plane normal, and
 * derives all other values from angles measured about that normal from the start point. The swept
 * angle from start to end drives length, the major/minor classification, containment, parametric
 * position and point evaluation, so these methods agree with each other. Arcs can be built from
 * explicit center data, from start, end, radius and an in-plane vector, or from angles on the XY
 * plane.
 */
using System;
using System.Collections.Generic;
using BIMExport.Geometry;

namespace BIMExport.LANRITORGeometry
{
    public class LANRITORArc : LANRITORCurve
    {
        /// <summary>
        /// Undefined acts only as a constructor argument meaning "work it out": the first
        /// constructor replaces it with Major or Minor, and the second always computes the type, so
        /// the type property never returns Undefined.
        /// </summary>
        public enum ArcType
        {
            Undefined,
            Major,
            Minor
        }

        /// <summary>
        /// Builds an arc in the XY plane with normal +Z by rotating the X axis about Z to each
        /// angle and stepping radius along it from the center. Example: center at the origin,
        /// radius 2 and start angle 0 give a start point at (2,0,0), since the unrotated X axis is
        /// used.
        /// </summary>
        public static LANRITORArc createOnXY(LANRITORPoint center, double radius,
                                        double startAngleRad, double endAngleRad)
        {
            // The comparison uses tolerance, so an end angle equal to the start angle within the
            // tolerance is rejected as well.
            if (MathHelpers.isLessEqual(endAngleRad, startAngleRad))
            {
                throw new System.ArgumentException("Ending angle must be larger than the starting angle.");
            }
            else if (MathHelpers.isGreaterEqual(endAngleRad - startAngleRad, Math.PI * 2))
            {
                // A sweep of 2π or more, within tolerance, is refused here rather than producing
                // an arc whose ends coincide.
                throw new System.ArgumentException("The LANRITORArc class cannot be used for circles. Use the LANRITORCircle class.");
            }

            // Normalised after rotation, so multiplying by radius places each point exactly radius
            // away from the center.
            Vector3d startVec = Vector3d.getX().rotateAround(Vector3d.getZ(), startAngleRad).normalise();
            Vector3d endVec = Vector3d.getX().rotateAround(Vector3d.getZ(), endAngleRad).normalise();

            LANRITORPoint startPoint = center + startVec * radius;
            LANRITORPoint endPoint = center + endVec * radius;

            // The arc type is left Undefined, so it is computed from the resulting sweep.
            return new LANRITORArc(startPoint, endPoint, center, radius, Vector3d.getZ());
        }

        /// <summary>
        /// Stores the given geometry as is and derives a local frame: xDirection runs between the
        /// center and the start point (not normalised here) and yDirection is normal × xDirection,
        /// perpendicular to both in the arc's plane. getReversed and deepCopy pass the stored type
        /// so it is kept rather than recomputed.
        /// </summary>
        public LANRITORArc(LANRITORPoint startPoint, LANRITORPoint endPoint,
                LANRITORPoint center, double radius,
                Vector3d normal,
                ArcType arcType = ArcType.Undefined)
                : base(startPoint, endPoint)
        {
            m_center = center;
            m_radius = radius;
            m_normal = normal;
            m_xDirection = Vector3d.fromPoints(center, startPoint);
            m_yDirection = normal.crossProduct(m_xDirection);
            m_arcType = arcType == ArcType.Undefined ? getArcType() : arcType;
        }

        /// <summary>
        /// Derives the normal and center from the chord and radius. Order matters: the center
        /// computation needs the normal, and the frame lines read the center and planeNormal
        /// properties, which return the fields set just before them. The type is always computed
        /// from the sweep.
        /// </summary>
        public LANRITORArc(LANRITORPoint startPoint, LANRITORPoint endPoint,
               double radius, Vector3d planeVector)
               : base(startPoint, endPoint)
        {
            m_radius = radius;
            m_normal = getNormalFromStartEndAndRadiusDirection(startPoint, endPoint, planeVector);
            m_center = getCenterFromStartEndAndRadius(startPoint, endPoint, radius, m_normal);
            m_xDirection = Vector3d.fromPoints(center, startPoint);
            m_yDirection = planeNormal.crossProduct(m_xDirection);
            m_arcType = getArcType();
        }

        private double m_radius;
        private LANRITORPoint m_center;
        /// <summary>
        /// The center-to-start direction also orients the full circle that
        /// LANRITORPlanarSurface.getBoundingVolume builds around an arc.
        /// </summary>
        private Vector3d m_xDirection;
        private Vector3d m_yDirection;
        private ArcType m_arcType;

        public double radius
        {
            get
            {
                return m_radius;
            }
        }

        public LANRITORPoint center
        {
            get
            {
                return m_center;
            }
        }

        public Vector3d xDirection
        {
            get
            {
                return m_xDirection;
            }
        }

        public Vector3d yDirection
        {
            get
            {
                return m_yDirection;
            }
        }

        public ArcType type
        {
            get
            {
                return m_arcType;
            }
        }

        /// <summary>
        /// Arc length is radius times the swept angle in radians; for example, radius 2 over π/2
        /// gives π.
        /// </summary>
        public override double length
        {
            get
            {
                return radius * getMaxSweptAngle();
            }
        }

        public double sweptAngle
        {
            get
            {
                return getMaxSweptAngle();
            }
        }

        /// <summary>
        /// Includes the midpoint, so point sets built from control points, such as those in the
        /// coplanarity tests, get a third point off the chord. The midpoint is recomputed through
        /// getPointAt(0.5) on each access.
        /// </summary>
        public override IEnumerable<LANRITORPoint> controlPoints
        {
            get
            {
                return new List<LANRITORPoint>() { startPoint, midPoint, endPoint };
            }
        }

        /// <summary>
        /// Direction-sensitive: an arc with swapped ends and a reversed normal is not equal, and
        /// LANRITORCurve.coincidesWith covers that case by also comparing the reversed arc. The arc
        /// type is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            LANRITORArc arc = obj as LANRITORArc;
            if (arc == null)
                return false;

            return startPoint.coincidesWith(arc.startPoint) &&
                    endPoint.coincidesWith(arc.endPoint) &&
                    planeNormal.coincidesWith(arc.planeNormal) &&
                    center.coincidesWith(arc.center) &&
                    MathHelpers.isEqual(radius, arc.radius);
        }

        /// <summary>
        /// The radius is rounded before hashing, so radii that differ by tiny amounts tend to hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (17 +
                   (startPoint.GetHashCode() * 31 + 
                   endPoint.GetHashCode() * 31 + 
                   center.GetHashCode())) +
                   MathHelpers.round(radius).GetHashCode() * 31 +
                   planeNormal.GetHashCode() * 31 +
                   m_arcType.GetHashCode() * 31;
        }

        /// <summary>
        /// Moves the stored points in place; the normal and the x/y directions are vectors, so a
        /// translation leaves them unchanged.
        /// </summary>
        override public void translate(Vector3d v)
        {
            startPoint.translate(v);
            endPoint.translate(v);
            center.translate(v);
        }

        /// <summary>
        /// Both the ends and the normal are swapped, so the angle from the new start to the new end
        /// is measured the other way round over the same arc. The stored type is passed through.
        /// </summary>
        override public LANRITORCurve getReversed()
        {
            return new LANRITORArc(endPoint, startPoint, center, radius, planeNormal.reverse(), type);
        }

        public double getMaxSweptAngle()
        {
            return getSweptAngleFromStartTo(endPoint);
        }

        /// <summary>
        /// Measures the angle at the center from the start direction to the target direction about
        /// planeNormal, so the result depends on the normal's orientation. Both vectors are
        /// normalised first, so only direction counts.
        /// </summary>
        public double getSweptAngleFromStartTo(LANRITORPoint targetPoint)
        {
            Vector3d startVec = Vector3d.fromPoints(center, startPoint).normalise();
            Vector3d endVec = Vector3d.fromPoints(center, targetPoint).normalise();

            return startVec.angleWith(endVec, planeNormal);
        }

        /// <summary>
        /// The comparison has no tolerance: a sweep of exactly π counts as Major.
        /// </summary>
        private ArcType getArcType()
        {
            if (getMaxSweptAngle() >= Math.PI)
            {
                return ArcType.Major;
            }
            else
            {
                return ArcType.Minor;
            }
        }

        /// <summary>
        /// A point lies on the arc when its distance from the center matches the radius within
        /// tolerance and its angle from the start about the normal does not exceed the full sweep.
        /// Example: with a sweep of π, a point a quarter turn on measures π/2 and passes.
        /// </summary>
        public override bool contains(LANRITORPoint point)
        {
            if (!MathHelpers.isEqual(center.distanceTo(point), radius)) return false;

            if (getSweptAngleFromStartTo(point) > getMaxSweptAngle()) return false;

            return true;
        }

        /// <summary>
        /// Returns the fraction of the full sweep reached at the point: 0 at the start and 1 at the
        /// end. For example, a sweep of π with the point at π/2 gives 0.5.
        /// </summary>
        public override double getPointParametricPosition(LANRITORPoint point)
        {
            if (contains(point))
            {
                double sweptAngle = getMaxSweptAngle();
                double momentarySweptAngle = getSweptAngleFromStartTo(point);

                return momentarySweptAngle / sweptAngle;
            }
            else
            {
                throw new InvalidOperationException("Point does not lie on the arc.");
            }
        }

        /// <summary>
        /// Inverse of getPointParametricPosition: it rotates the center-to-start vector by t times
        /// the sweep about the normal, then steps radius along it from the center. Example: a sweep
        /// of π/2 with t = 0.5 rotates by π/4.
        /// </summary>
        public override LANRITORPoint getPointAt(double t)
        {
            if (t < 0 || t > 1)
            {
                throw new ArgumentException("Parameter t must lie on the interval [0,1].");
            }

            double angle = sweptAngle * t;

            Vector3d startToCenterVec = Vector3d.fromPoints(center, startPoint).rotateAround(planeNormal, angle).normalise();

            return center + startToCenterVec * radius;
        }

        /// <summary>
        /// The result is perpendicular to both the plane normal and the radial vector to p.
        /// </summary>
        public Vector3d getTangentAt(LANRITORPoint p)
        {
            if (!contains(p))
            {
                throw new InvalidOperationException("Point must lie on the arc.");
            }

            // normal × radial gives the tangent direction; its length equals the radius, since the
            // vector is not normalised.
            return m_normal.crossProduct(Vector3d.fromPoints(center, p));
        }

        /// <summary>
        /// Places the center on the chord's perpendicular bisector. With half-chord h, the center
        /// lies sqrt(r² − h²) from the chord midpoint, along the chord crossed with the normal.
        /// Example: a chord of 6 and a radius of 5 give h = 3 and an offset of 4. Which side of the
        /// chord the center falls on follows from the normal's orientation.
        /// </summary>
        private LANRITORPoint getCenterFromStartEndAndRadius(LANRITORPoint startPoint, LANRITORPoint endPoint, double radius, Vector3d normal)
        {
            LANRITORLine chord = new LANRITORLine(startPoint, endPoint);

            LANRITORPoint midpoint = chord.midPoint;

            // When the chord length equals the diameter the midpoint is returned; it is the
            // geometric center.
            if (MathHelpers.isEqual(chord.length, 2.0 * radius)) return midpoint;

            double h = chord.length / 2.0;

            double radiusToCenterVecLength = Math.Sqrt((radius * radius) - (h * h));

            Vector3d chordCrossNormal = Vector3d.fromPoints(endPoint, startPoint).crossProduct(normal);

            return midpoint + (chordCrossNormal.normalise() * radiusToCenterVecLength);
        }

        /// <summary>
        /// The normal is perpendicular to both the chord and planeVector, so the chord and
        /// planeVector together span the arc's plane.
        /// </summary>
        private Vector3d getNormalFromStartEndAndRadiusDirection(LANRITORPoint startPoint, LANRITORPoint endPoint, Vector3d planeVector)
        {
            return Vector3d.fromPoints(endPoint, startPoint).crossProduct(planeVector).normalise();
        }

        /// <summary>
        /// Copies the points and the normal into new instances and passes the stored type, so the
        /// copy shares no point objects with this arc and keeps its classification.
        /// </summary>
        public override object deepCopy()
        {
            LANRITORPoint startPoint = new LANRITORPoint(this.startPoint);
            LANRITORPoint endPoint = new LANRITORPoint(this.endPoint);
            LANRITORPoint center = new LANRITORPoint(this.center);
            Vector3d normal = new Vector3d(this.planeNormal);

            return new LANRITORArc(startPoint, endPoint, center, radius, normal, this.type);
        }
    }
}
