/*
 * Builds a closed ellipse as a degree-2 rational NURBS, which LANRITORSpline then stores and
 * evaluates. create places nine control points around the center, pairs them with alternating
 * weights and a fixed knot vector, and passes them to a private constructor. That constructor
 * keeps the radii, center, X direction and normal alongside the spline data. Equality, hashing and
 * reversal come from LANRITORSpline, while deepCopy rebuilds the ellipse through create.
 */
using System.Collections.Generic;
using System.Linq;
using BIMExport.Geometry;
using static System.Math;

namespace BIMExport.LANRITORGeometry
{
    public class LANRITOREllipse : LANRITORSpline
    {
        private double m_radiusX;
        private double m_radiusY;
        private LANRITORPoint m_center;
        private Vector3d m_directionX;

        /// <summary>
        /// The points run east, NE, N, NW, west, SW, S, SE and back to east, counterclockwise about
        /// normal. For example, radii 2 and 1 at the origin with directionX (1,0,0) and normal
        /// (0,0,1) give directionY (0,1,0), so east is (2,0,0) and NE is (2,1,0). radiusX scales
        /// directionX exactly as given.
        /// </summary>
        public static LANRITOREllipse create(double radiusX, double radiusY, LANRITORPoint centerPt, Vector3d directionX,
            Vector3d normal)
        {
            var directionY = normal.crossProduct( directionX ).normalise();

            var controlPoints = new List<LANRITORPoint>();

            var eastPt  = centerPt + directionX * radiusX;
            var NEPt    = eastPt   + directionY * radiusY;
            var NPt     = centerPt + directionY * radiusY;
            var westPt  = centerPt - directionX * radiusX;
            var NWPt    = westPt   + directionY * radiusY;
            var SWPt    = westPt   - directionY * radiusY;
            var SPt     = centerPt - directionY * radiusY;
            var SEPt    = eastPt   - directionY * radiusY;

            controlPoints.AddRange( new List<LANRITORPoint>
            {
                eastPt,
                NEPt,
                NPt,
                NWPt,
                westPt,
                SWPt,
                SPt,
                SEPt,
                eastPt
            } );

            // There are twelve knots for nine points at degree 2. The end multiplicity of 3 is
            // degree+1, so the spline constructor adds no extra end knots. Each doubled inner knot
            // makes the curve pass through the N, west and S points.
            var knotValues = new List<double> { 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 4 };
            // Weight Sqrt(0.5) on each corner point makes every quarter between two axis points an
            // exact elliptic arc rather than a parabola.
            var weights = new List<double> { 1, Sqrt(0.5), 1, Sqrt(0.5), 1, Sqrt(0.5), 1, Sqrt(0.5), 1 };

            var nurbsControlPoints = new List<LANRITORNurbsControlPoint>();
            for (var i = 0; i < controlPoints.Count; i++)
                nurbsControlPoints.Add( new LANRITORNurbsControlPoint( controlPoints[ i ], weights[ i ] ) );

            return new LANRITOREllipse( radiusX, radiusY, centerPt, directionX, normal, knotValues, nurbsControlPoints );
        }

        private LANRITOREllipse( double radiusX, double radiusY, LANRITORPoint centerPt, Vector3d directionX, Vector3d normal,
            List<double> knotValues, List<LANRITORNurbsControlPoint> controlPoints )
            : base( controlPoints.First().point, controlPoints.Last().point, 2, knotValues, controlPoints )
        {
            m_radiusX = radiusX;
            m_radiusY = radiusY;
            m_center = centerPt;
            m_directionX = directionX;
            // Replaces the normal that the base constructor derived from the points with the one
            // given.
            m_normal = normal;
        }

        public double radiusX => m_radiusX;
        public double radiusY => m_radiusY;
        public LANRITORPoint center => m_center;
        public Vector3d directionX => m_directionX;

        public Vector3d directionY => planeNormal.crossProduct( directionX ).normalise();

        public override bool Equals(object obj)
        {
            return base.Equals( obj );
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override LANRITORCurve getReversed()
        {
            // The base returns its stored reverse, which need not be an LANRITOREllipse.
            return base.getReversed();
        }

        public override object deepCopy()
        {
            // The base copy builds a plain LANRITORSpline, so the ellipse is rebuilt from its own fields.
            return create( m_radiusX, m_radiusY, m_center, m_directionX, planeNormal );
        }
    }


}
