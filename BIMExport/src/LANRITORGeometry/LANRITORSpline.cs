using BIMExport.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Geometry;
using static System.Math;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// NURBS curve evaluated on a parameter t in [0,1], remapped onto its knot range. Both the end
    /// points and the control-point list are stored.
    /// </summary>
    public class LANRITORSpline : LANRITORCurve
    {
        private int                             m_degree;
        private List<double>                    m_knotValues;
        private List<LANRITORNurbsControlPoint>      m_controlPoints;
        private List<LANRITORNurbsKnot>              m_uKnots;
        private LANRITORSpline                       m_reversedSpline        = null;
        private bool                            m_isLine;

        /// <summary>
        /// Builds the upper half of an ellipse, from east through north to west. startPt and endPt
        /// are stored as given; they are not checked against the arc.
        /// </summary>
        public static LANRITORSpline fromEllipse(double radiusX, double radiusY, LANRITORPoint startPt, LANRITORPoint centerPt, LANRITORPoint endPt, Vector3d directionX, Vector3d normal)
        {
            var directionY = normal.crossProduct( directionX ).normalise();

            var controlPoints = new List<LANRITORPoint>();

            var eastPt  = centerPt + directionX * radiusX;
            var NEPt    = eastPt + directionY * radiusY;
            var NPt     = centerPt + directionY * radiusY;
            var westPt  = centerPt - directionX * radiusX;
            var NWPt    = westPt + directionY * radiusY;

            controlPoints.AddRange( new List<LANRITORPoint>()
            {
                eastPt,
                NEPt,
                NPt,
                NWPt,
                westPt
            } );  

            // Eight knots = 5 points + degree 2 + 1. The doubled middle knot joins two exact
            // quarter arcs.
            var knotValues      = new List<double>() { 0, 0, 0, 1, 1, 2, 2, 2 };
            var weights         = new List<double>() { 1, Sqrt( 0.5 ), 1, Sqrt( 0.5 ), 1 };

            var nurbsControlPoints = new List<LANRITORNurbsControlPoint>();
            for (int i = 0; i < controlPoints.Count; i++)
                nurbsControlPoints.Add( new LANRITORNurbsControlPoint( controlPoints[ i ], weights[ i ] ) );

            return new LANRITORSpline(startPt, endPt, 2, knotValues, nurbsControlPoints);
        }

        public LANRITORSpline(LANRITORPoint startPoint, LANRITORPoint endPoint, int degree, List<double> knotValues, List<LANRITORNurbsControlPoint> controlPoints)
            : base(startPoint, endPoint)
        {
            m_degree = degree;
            m_knotValues = knotValues;
            m_controlPoints = controlPoints;
            m_uKnots = LANRITORNurbsKnot.createFromKnotValues( knotValues );

            // correct interpolated splines...
            if (m_uKnots.First().multiplicity == m_degree && m_uKnots.Last().multiplicity == m_degree)
            {
                // repeat the first and the last knot value once more.
                m_knotValues = knotValues.Prepend( knotValues.First() ).Append( knotValues.Last() ).ToList();
                m_uKnots = LANRITORNurbsKnot.createFromKnotValues( m_knotValues );
            }

            // Must run after padding, so that multiplicity equal to degree + 1 passes.
            verifySplineIntegrity();
            
            // Runs after the knots and control points are set, since deriving the normal may
            // evaluate this curve.
            m_normal = LANRITORCurve.tryGetPlaneNormal(new List<LANRITORCurve>() { this });

            // Treated as a line only when all control points are collinear.
            m_isLine = allPointsAreCollinear();
        }

        public IReadOnlyList<LANRITORNurbsKnot> uKnots => m_uKnots.AsReadOnly();
        public IReadOnlyList<double> uKnotValues => m_knotValues.AsReadOnly();
        public IReadOnlyList<LANRITORNurbsControlPoint> splineControlPoints => m_controlPoints.AsReadOnly();
        public int degree => m_degree;
        public bool isRational => m_controlPoints.Any(cp => 
        {
            return cp.weight != 1.0;
        } );
        public bool isLine => m_isLine;
        /// <summary>
        /// Control-polygon length, which is never less than the true arc length. For the
        /// half-ellipse with radii 1 it gives 4, against an arc of pi.
        /// </summary>
        public override double length => getApproximateSplineLength(); // this is an approximation and accuracy is not guaranteed.

        #region - LANRITORCurve Interface -
        public override IEnumerable<LANRITORPoint> controlPoints => m_controlPoints.Select( cp => cp.point );

        private double getApproximateSplineLength()
        {
            var dLength = 0.0;
            // Fewer than two control points gives a length of 0.
            for (int ptIdx = 0; ptIdx < m_controlPoints.Count - 1; ptIdx++)
                dLength += m_controlPoints[ ptIdx ].point.distanceTo( m_controlPoints[ ptIdx + 1 ].point );

            return dLength;
        }

        public void setReverseCurve(LANRITORSpline reverseSpline) { m_reversedSpline = reverseSpline; }

        private void verifySplineIntegrity()
        {
            var uStart = m_uKnots[ 0 ];
            var uEnd = m_uKnots[ m_uKnots.Count - 1 ];

            // No easy API to calculate if this is really a spline or not. So verify trivially.
            if (( uStart.multiplicity != m_degree && uStart.multiplicity != m_degree + 1 ) ||
                ( uEnd.multiplicity != m_degree && uEnd.multiplicity != m_degree + 1 ))
                throw new Exception( "This is not a spline. Check multiplicity of knots." );

            // Zero is accepted; only negative knots are rejected.
            if (m_knotValues.Any( k => k < 0 ))
                throw new ArgumentException( "Knot values must be positive numbers.", "m_knotValues" );
        }

        public override void translate(Vector3d v)
        {
            startPoint.translate( v );
            endPoint.translate( v );
            // Control points are the stored instances, so they are moved in place. The start and
            // end points may be the same instances, in which case they are moved twice.
            foreach (var pt in controlPoints)
            {
                pt.translate( v );
            }
        }

        /// <summary>
        /// Compares control points, knots and degree. The stored start and end points are ignored
        /// unless both curves are lines.
        /// </summary>
        public override bool Equals(object obj)
        {
            // NOTE: If isLine is true, only the start and end points are compared.
            if (this.isLine && ( obj is LANRITORLine || ( obj is LANRITORSpline spline && spline.isLine ) ))
            {
                var crv = obj as LANRITORCurve;
                return this.startPoint.Equals( crv.startPoint ) && this.endPoint.Equals( crv.endPoint );
            }

            var s = obj as LANRITORSpline;
            if (s == null)
                return false;

            if (this.splineControlPoints.Count != s.splineControlPoints.Count)
                return false;

            for (int i = 0; i < this.splineControlPoints.Count; i++)
                if (!this.splineControlPoints[i].Equals(s.splineControlPoints[i]))
                    return false;

            if (this.uKnots.Count != s.uKnots.Count)
                return false;

            for (int i = 0; i < this.uKnots.Count; i++)
                if (!this.uKnots[i].Equals(s.uKnots[i]))
                    return false;

            return this.degree == s.degree;
        }

        /// <summary>
        /// Plain sums, so the order of knots and control points does not affect the hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Lines compare by their end points only, so they hash by them too, as LANRITORLine
            // does.
            if (m_isLine)
                return 17 + startPoint.GetHashCode() * 31 + endPoint.GetHashCode() * 31;

            var hash = 17;
            hash += m_degree * 31;
            for (int k = 0; k < m_knotValues.Count; k++)
                hash += MathHelpers.round(m_knotValues[k], MathHelpers.DefaultRelativeTolerance).GetHashCode() * 31;

            for (int i = 0; i < m_controlPoints.Count; i++)
                hash += m_controlPoints[i].GetHashCode() * 31;

            return hash;
        }

        public override LANRITORCurve getReversed()
        {
            // Null unless setReverseCurve was called; nothing is computed here.
            return m_reversedSpline;
        }

        public override bool contains(LANRITORPoint point)
        {
            // Uses the approximate search in _distanceTo, so a point can be missed where the
            // search fails to converge.
            return MathHelpers.isEqual( this.distanceTo( point ), 0, MathHelpers.DefaultAbsoluteTolerance,
                                        MathHelpers.DefaultRelativeTolerance );
        }

        public override double getPointParametricPosition(LANRITORPoint point)
        {
            double t;
            var dist = this._distanceTo( point, MathHelpers.DefaultAbsoluteTolerance, out t );

            if (!MathHelpers.isEqual( dist, 0, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance ))
                throw new InvalidOperationException( "Point does not lie on the spline." );

            return t;
        }

        private bool allPointsAreCollinear()
        {
            var cpList = m_controlPoints.ToList();
            // Needs at least two control points. Coincident first points give a zero reference
            // vector, and the outcome then depends on isParallelWith.
            var ln = Vector3d.fromPoints( cpList[ 0 ].point, cpList[ 1 ].point );

            for (int i = 2; i < cpList.Count; i++) // i = 1 could have been skipped, but we could have had coincident points
                if (!Vector3d.fromPoints( cpList[ 0 ].point, cpList[ i ].point ).isParallelWith( ln ))
                    return false;

            return true;
        }

        #endregion

        /// <summary>
        /// A zoom and enhance function really - given a query point, this function approximates
        /// a specific point on the spline which is closest to the query.
        /// </summary>
        public double distanceTo(LANRITORPoint point, double tolerance = MathHelpers.DefaultAbsoluteTolerance)
        {
            double param;
            return this._distanceTo( point, tolerance, out param );
        }

        private double _distanceTo(LANRITORPoint point, double tolerance, out double tClosest)
        {
            // Two-step approach to finding the point on the spline closest to the given point. 
            // First, check several samples along the spline parameter to cover the whole of the 
            // curve - this is a 'global' search.

            var searchSteps = 100;
            double closestMeasure = double.MaxValue;
            double tMin = 0.5;

            // Samples t = 0, 0.01, ..., 0.99, so t = 1 is never sampled in this pass.
            for (int s = 0; s < searchSteps; s++)
            {
                var t = (double)(s) / (double)searchSteps;
                var evalPt = this.getPointAt( t );

                var measure = ( evalPt - point ).magnitude;

                if (System.Math.Abs( measure ) < closestMeasure)
                {
                    closestMeasure = System.Math.Abs(measure);
                    tMin = t;
                }
            }

            // Now step against the slope with a shrinking step to converge on t. This time we only
            // examine the region where the target point lies - a local search.

            var iterations = 100;
            var t0 = tMin;
            var step = 0.01;

            var tPrev = t0;
            var minDist = double.MaxValue;
            var tMinDist = t0;

            var dxPrev = double.NaN;

            for (int i = 0; i < iterations; i++)
            {
                var P = this.getPointAt( t0 );
                var barDist = Vector3d.fromPoints( point, P );
                // Minimises the squared distance, which has the same minimiser as the distance and
                // avoids square roots.
                var F = barDist.magnitudeSquared;

                var dt = t0 + 1e-05 > 1 ? -1e-05 : 1e-05;
                // Forward difference, or backward difference near t = 1 so that t0 + dt stays within [0,1].
                var divPt = this.getPointAt( t0 + dt );
                var divDistUnNormed = ( divPt - point ).magnitudeSquared;

                var Fdash = ( divDistUnNormed - F ) / dt;

                if (double.IsNaN( dxPrev ))
                    dxPrev = Fdash;

                if (System.Math.Abs( Fdash ) < minDist)
                {
                    minDist = System.Math.Abs(Fdash);
                    tMinDist = t0;
                }

                // A sign change means the minimum was stepped over, so the step is halved,
                // bisection-like.
                if (System.Math.Sign( dxPrev ) != System.Math.Sign( Fdash ))
                    step = step / 2;

                dxPrev = Fdash;
                // Moves downhill by a fixed step; clamping keeps t within [0,1].
                t0 = t0 - step * System.Math.Sign( Fdash );

                if (t0 < 0)
                    t0 = 0;

                if (t0 > 1)
                    t0 = 1;

                // The tolerance is compared with the derivative, not with a distance.
                if (System.Math.Abs( Fdash ) < tolerance)
                {
                    tMinDist = tPrev;
                    break;
                }

                // Stops when clamping pins t0 at an end.
                if (tPrev == t0)
                    break;

                tPrev = t0;
            }

            tClosest = tMinDist;

            return ( getPointAt( tMinDist ) - point ).magnitude;
        }

        public override LANRITORPoint getPointAt(double t)
        {
            if (t < 0 || t > 1)
                throw new ArgumentException("Parameter t must lie on the interval [0,1].");

            var n = m_controlPoints.Count() - 1;
            var p = m_degree;

            // A subset of the knot vector...u' = (ad - b)/(sa - b) and lies in a specific interval
            // such that all values of t fall within the interval of knot values.
            var a = m_knotValues[p];
            // Remaps t in [0,1] onto [knot[p], knot[n+1]]. For the half-ellipse, p = 2 and n = 4,
            // so t = 0.5 gives u = 1.
            var b = m_knotValues[n + 1];
            var c = a + t * (b - a);       // remap

            var u = c;

            // Find the knot span index 'k' - the knot interval we're on on our spline.
            var span = findSpan();

            int findSpan()
            {
                // special case...
                if (u >= m_knotValues[n + 1])
                    return n;

                var low = p;
                var high = n + 1;

                var mid = (low + high) / 2;

                // Binary search for the span with knot[mid] <= u < knot[mid+1].
                while (u < m_knotValues[mid] || u >= m_knotValues[mid + 1])
                {
                    if (u < m_knotValues[mid])
                    {
                        high = mid;
                    }
                    else
                    {
                        low = mid;
                    }

                    mid = (low + high) / 2;
                }

                return mid;
            }

            List<double> computeBasisFunctions()
            {
                // Now compute the basis functions at that knot position we defined above. This is the famous
                // Cox-de-Boor Recursion formula for defining the space of splines.

                var basisResult = new List<double>(new double[p + 1]);
                basisResult[0] = 1;
                var left = new double[p + 1];
                var right = new double[p + 1];
                for (var j = 1; j <= p; j++)
                {
                    left[j] = u - m_knotValues[span + 1 - j];
                    right[j] = m_knotValues[span + j] - u;

                    var saved = 0.0;
                    for (var r = 0; r < j; r++)
                    {
                        // Cox-de Boor triangle. The denominator is non-zero because the span found
                        // has knot[span] < knot[span+1].
                        var temp = basisResult[r] / (right[r + 1] + left[j - r]);
                        basisResult[r] = saved + right[r + 1] * temp;
                        saved = left[j - r] * temp;
                    }
                    basisResult[j] = saved;
                }
                return basisResult;
            }

            var basisFunctions = computeBasisFunctions();

            // Here now we calculate the point by summing the linear combinations of the basis function above
            // our evalations.

            var s0 = Vector3d.zero(); // Create a zero vector. This will actually be the location of our point.

            var wSum = 0.0;
            for (var j = 0; j <= p; j++)
            {
                // Multiply the weights by the basis functions.
                var w = m_controlPoints[span - p + j].weight;
                var v = basisFunctions[j];

                s0 += ( v * w * new Vector3d( m_controlPoints[span - p + j].point ) );
                wSum += v * w;
            }

            // Rational evaluation: the weighted sum divided by the sum of weights.
            if (wSum != 0)
                return new LANRITORPoint(s0 / wSum);

            throw new DivideByZeroException("The denominator is zero. Invalid weights or knot vector.");
        }

        public override object deepCopy()
        {
            var start = new LANRITORPoint( startPoint );
            var end = new LANRITORPoint( endPoint );

            var spline = new LANRITORSpline( start, end, this.degree, this.uKnotValues.ToList(), splineControlPoints.Select( p => GlobalHelpers.getDeepCopy( p ) ).ToList() );
            // The reverse is shared with the original, not copied.
            spline.setReverseCurve( this.m_reversedSpline );
            return spline;
        }
    }
}
