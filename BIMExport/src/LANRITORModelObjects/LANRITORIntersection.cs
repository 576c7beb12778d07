/*
 * Abstract base that holds the point where an intersection occurs; subclasses add the parameters
 * that locate it on a curve or surface.
 */
using BIMExport.Geometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Represents an intersection.
    /// </summary>
    public abstract class LANRITORIntersection
    {
        /// <summary>
        /// Set once in the constructor and only read afterwards, through point.
        /// </summary>
        private LANRITORGeometry.LANRITORPoint m_point;

        protected LANRITORIntersection(LANRITORGeometry.LANRITORPoint intersectionPoint)
        {
            this.m_point = intersectionPoint;
        }

        /// <summary>
        /// Point of intersection.
        /// </summary>
        public LANRITORGeometry.LANRITORPoint point
        {
            get
            {
                return this.m_point;
            }
        }
    }
}
