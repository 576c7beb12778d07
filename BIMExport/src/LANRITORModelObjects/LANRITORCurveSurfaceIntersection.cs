using BIMExport.Geometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Intersection between a curve and a surface represented as a point and u/v parameters on that surface.
    /// </summary>
    public class LANRITORCurveSurfaceIntersection : LANRITORIntersection
    {
        private double m_uParameter;
        private double m_vParameter;

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORCurveSurfaceIntersection"/>.
        /// </summary>
        /// <param name="intersectionPoint">Point of intersection.</param>
        /// <param name="uParameter">U parameter on the intersected surface.</param>
        /// <param name="vParameter">V parameter on the intersected surface.</param>
        public LANRITORCurveSurfaceIntersection(LANRITORGeometry.LANRITORPoint intersectionPoint, double uParameter, double vParameter) :
            base(intersectionPoint)
        {
            // Both parameters are stored without a range check.
            this.m_uParameter = uParameter;
            this.m_vParameter = vParameter;
        }

        /// <summary>
        /// U parameter on the intersected surface.
        /// </summary>
        public double uParameter
        {
            get
            {
                return this.m_uParameter;
            }
        }

        /// <summary>
        /// V parameter on the intersected surface.
        /// </summary>
        public double vParameter
        {
            get
            {
                return this.m_vParameter;
            }
        }
    }
}
