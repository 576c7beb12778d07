namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Intersection between two curves represented as a point and a normalised parameter on the curve.
    /// </summary>
    public class LANRITORCurveCurveIntersection : LANRITORIntersection
    {
        private double m_normalizedCurveParameter;

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORCurveCurveIntersection"/>.
        /// </summary>
        /// <param name="intersectionPoint">Point of intersection.</param>
        /// <param name="normalizedCurveParameter">Normalised parameter on the intersected curve.</param>
        public LANRITORCurveCurveIntersection(LANRITORGeometry.LANRITORPoint intersectionPoint, double normalizedCurveParameter) :
            base(intersectionPoint)
        {
            // The value is stored as given; no check keeps it inside any range.
            this.m_normalizedCurveParameter = normalizedCurveParameter;
        }

        /// <summary>
        /// Normalised parameter on the intersected curve.
        /// </summary>
        public double normalizedCurveParameter
        {
            get
            {
                return this.m_normalizedCurveParameter;
            }
        }
    }
}
