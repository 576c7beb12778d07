/*
 * Builds a cross-section from closed planar curve loops lying in planes parallel to XY, and stores
 * it as one planar surface with an outer boundary and optional holes. The curve-based constructor
 * checks the curves, splits them into loops and picks as the outer boundary the first loop whose
 * axis-aligned bounding rectangle contains every other loop's rectangle. The remaining loops
 * become holes. Rectangles are built per curve for lines, circles, arcs and ellipses, then merged
 * per loop. Equality, hashing and deep copies combine the base section with the surface.
 */
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORArbitrarySection : LANRITORSection, IEquatable<LANRITORArbitrarySection>
    {
        private LANRITORPlanarSurface m_sectionGeometry;
        /// <summary>
        /// Starts false in both public constructors and is only set by
        /// setCenterlineToOriginOfProfile; the copy constructor carries it over.
        /// </summary>
        private bool m_moveCenterLineToOrigin;

        /// <summary>
        /// The surface is stored as given, with none of the loop checks the curve-based constructor
        /// runs.
        /// </summary>
        public LANRITORArbitrarySection(string name, LANRITORPlanarSurface sectionGeometry) :
            base(name)
        {
            m_sectionGeometry = sectionGeometry;
        }

        public LANRITORArbitrarySection(string name, IEnumerable<LANRITORCurve> curves) :
            base(name)
        {
            // Count() enumerates the sequence once here, so both a null and an empty sequence are
            // rejected before loop detection.
            if (curves == null || (curves != null && curves.Count() == 0))
            {
                throw new ArgumentException("At least one curve must be specified.");
            }

            if (LANRITORCurve.curvesFormClosedLoops(curves, out var subloops, true) == false)
            {
                throw new ArgumentException("Curves used in the definition do not form distinct closed loops.");
            }

            var loops = new List<LANRITORPlanarCurveLoop>();
            foreach (var loop in subloops)
            {
                // Each loop is checked separately, so loops may lie in different planes as long as
                // every normal is parallel to Z.
                if (LANRITORCurve.curvesArePlanar(loop, out var normal) == false)
                {
                    throw new ArgumentException(
                        "Curves for the definition of an arbitrary section must be planar.");
                }
                else if (normal.isParallelWith(Vector3d.getZ()) == false)
                {
                    throw new ArgumentException(
                        "Curves for the definition of an arbitrary section must be on the XY plane.");
                }

                loops.Add(LANRITORPlanarCurveLoop.create(loop));
            }

            // The loops keep the order returned in subloops, which decides the outer loop when
            // bounding rectangles tie.
            m_sectionGeometry = getSurfaceFromClosedLoops(loops);
        }

        /// <summary>
        /// Used only by deepCopy; the surface is deep-copied so the copy and the source do not
        /// share geometry.
        /// </summary>
        LANRITORArbitrarySection(LANRITORArbitrarySection other) :
            base(other.name)
        {
            m_sectionGeometry =
                GlobalHelpers.getDeepCopy<LANRITORPlanarSurface>(other.sectionGeometry);
            m_moveCenterLineToOrigin = other.moveCenterlineToOrigin;
        }

        public override LANRITORPlanarSurface sectionGeometry
        {
            get { return m_sectionGeometry; }
        }

        public bool moveCenterlineToOrigin
        {
            get { return m_moveCenterLineToOrigin; }
        }

        public bool hasHole
        {
            get
            {
                // A null inner-loop list counts the same as an empty one, meaning no holes.
                return m_sectionGeometry.innerLoops != null &&
                    m_sectionGeometry.innerLoops.Count > 0;
            }
        }

        public void setCenterlineToOriginOfProfile()
        {
            m_moveCenterLineToOrigin = true;
        }

        /// <summary>
        /// The centerline flag takes no part in equality or hashing, so two sections differing only
        /// in that flag compare equal.
        /// </summary>
        public bool Equals(LANRITORArbitrarySection other)
        {
            return base.Equals(other as object) &&
                sectionGeometry.Equals(other.sectionGeometry);
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORArbitrarySection;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        public override int GetHashCode()
        {
            return 17 + base.GetHashCode() * 31 +
                (sectionGeometry?.GetHashCode() ?? 0) * 31;
        }

        public override object deepCopy()
        {
            return new LANRITORArbitrarySection(this);
        }

        private LANRITORPlanarSurface getSurfaceFromClosedLoops(
            List<LANRITORPlanarCurveLoop> closedLoops)
        {
            // A single loop becomes the outer boundary with no holes, and no bounding rectangles
            // are computed.
            if (closedLoops.Count == 1)
            {
                return new LANRITORPlanarSurface(closedLoops.First());
            }

            var rects = new List<RectangleF>();
            foreach (var loop in closedLoops)
            {
                rects.Add(getLoopBoundingRect(loop));
            }

            // Picks the first i whose rectangle contains all others; RectangleF.Contains includes
            // shared edges, so if two loops have identical boxes the earlier one wins. Example:
            // boxes (0,0,10,10) and (2,2,2,2) give index 0.
            int outerLoopIndex = -1;
            for (int i = 0; i < rects.Count; i++)
            {
                outerLoopIndex = i;
                for (int j = 0; j < rects.Count; j++)
                {
                    if (j != i)
                    {
                        if (rects[i].Contains(rects[j]) == false)
                        {
                            outerLoopIndex = -1;
                            break;
                        }
                    }
                }
                if (outerLoopIndex >= 0)
                {
                    break;
                }
            }

            // The test uses bounding boxes only, so it fails when the boxes merely overlap, or
            // when two loops lie side by side.
            if (outerLoopIndex < 0)
            {
                throw new InvalidOperationException(
                    "There is no outer loop that contains all other loops. Cannot create surface for section.");
            }

            var outerLoop = closedLoops[outerLoopIndex];
            var innerLoops = new List<LANRITORPlanarCurveLoop>();
            for (int i = 0; i < closedLoops.Count; i++)
            {
                if (i != outerLoopIndex)
                {
                    innerLoops.Add(closedLoops[i]);
                }
            }

            return new LANRITORPlanarSurface(outerLoop, innerLoops);
        }

        /// <summary>
        /// Uses the RectangleF convention where Top is the smallest Y and Bottom the largest, and
        /// merges each curve's box into a running minimum and maximum.
        /// </summary>
        private RectangleF getLoopBoundingRect(LANRITORPlanarCurveLoop loop)
        {
            float left = float.MaxValue;
            float top = float.MaxValue;
            float right = float.MinValue;
            float bottom = float.MinValue;

            foreach (var curve in loop.getCurves())
            {
                var rect = getCurveBoundingRect(curve);
                if (rect.Left < left)
                {
                    left = rect.Left;
                }

                if (rect.Top < top)
                {
                    top = rect.Top;
                }

                if (rect.Right > right)
                {
                    right = rect.Right;
                }

                if (rect.Bottom > bottom)
                {
                    bottom = rect.Bottom;
                }
            }

            return new RectangleF(left, top, right - left, bottom - top);
        }

        private RectangleF getCurveBoundingRect(LANRITORCurve curve)
        {
            // With start <= end the test angle must lie within [start, end]; otherwise the sweep
            // wraps, and the angle only has to be past start or before end. Both ends are
            // inclusive within the default tolerance. Example: start 3π/2, end π/2 contains 0.
            bool anglesContain(double startAngle, double endAngle, double testAngle)
            {
                if (startAngle <= endAngle)
                {
                    return MathHelpers.isGreaterEqual(testAngle, startAngle, MathHelpers.DefaultAbsoluteTolerance) &&
                        MathHelpers.isLessEqual(testAngle, endAngle, MathHelpers.DefaultAbsoluteTolerance);
                }
                return MathHelpers.isGreaterEqual(testAngle, startAngle, MathHelpers.DefaultAbsoluteTolerance) ||
                    MathHelpers.isLessEqual(testAngle, endAngle, MathHelpers.DefaultAbsoluteTolerance);
            }

            // Returns the four points at plus and minus radiusX along directionX and plus and
            // minus radiusY along directionY. The ellipse box is taken from these points only.
            List<LANRITORPoint> getEllipsePoints(LANRITOREllipse _ellipse)
            {
                var p0 = _ellipse.center + _ellipse.directionX * _ellipse.radiusX;
                var p1 = _ellipse.center + _ellipse.directionY * _ellipse.radiusY;
                var p2 = _ellipse.center - _ellipse.directionX * _ellipse.radiusX;
                var p3 = _ellipse.center - _ellipse.directionY * _ellipse.radiusY;

                return new List<LANRITORPoint> { p0, p1, p2, p3 };
            }

            // This exception propagates out of the curve-based constructor through
            // getSurfaceFromClosedLoops.
            if (curve is LANRITORSpline)
            {
                throw new NotImplementedException("Cannot get bounding box for splines at the moment.");
            }

            // A curve type that matches none of the branches below keeps these sentinels in the
            // returned rectangle.
            float left = float.MaxValue;
            float top = float.MaxValue;
            float right = float.MinValue;
            float bottom = float.MinValue;

            if (curve is LANRITORLine)
            {
                var line = curve as LANRITORLine;
                left = (float)Math.Min(line.startPoint.X, line.endPoint.X);
                right = (float)Math.Max(line.startPoint.X, line.endPoint.X);
                top = (float)Math.Min(line.startPoint.Y, line.endPoint.Y);
                bottom = (float)Math.Max(line.startPoint.Y, line.endPoint.Y);
            }
            else if (curve is LANRITORCircle)
            {
                var circle = curve as LANRITORCircle;
                left = (float)(circle.center.X - circle.radius);
                right = (float)(circle.center.X + circle.radius);
                top = (float)(circle.center.Y - circle.radius);
                bottom = (float)(circle.center.Y + circle.radius);
            }
            else if (curve is LANRITORArc)
            {
                var arc = curve as LANRITORArc;
                // Angles of the start and end points are measured from the X axis about the arc's
                // plane normal, so they follow the arc's own sense of rotation.
                var startAngle = Vector3d.getX().angleWith(
                    Vector3d.fromPoints(arc.center, arc.startPoint), arc.planeNormal);
                var endAngle = Vector3d.getX().angleWith(
                    Vector3d.fromPoints(arc.center, arc.endPoint), arc.planeNormal);

                // The box starts from the two endpoints and grows to the full radius on each axis
                // direction the sweep crosses. Example: a unit arc at the origin from π/4 to 3π/4
                // has endpoint Y of about 0.707, but it crosses π/2, so bottom becomes 1.
                left = (float)Math.Min(arc.startPoint.X, arc.endPoint.X);
                right = (float)Math.Max(arc.startPoint.X, arc.endPoint.X);
                top = (float)Math.Min(arc.startPoint.Y, arc.endPoint.Y);
                bottom = (float)Math.Max(arc.startPoint.Y, arc.endPoint.Y);

                // When startAngle > endAngle the sweep wraps past 2π and is seen to cross 0.
                if (anglesContain(startAngle, endAngle, 0))
                {
                    right = (float)(arc.center.X + arc.radius);
                }

                if (anglesContain(startAngle, endAngle, Math.PI * 0.5))
                {
                    bottom = (float)(arc.center.Y + arc.radius);
                }

                if (anglesContain(startAngle, endAngle, Math.PI))
                {
                    left = (float)(arc.center.X - arc.radius);
                }

                if (anglesContain(startAngle, endAngle, Math.PI * 1.5))
                {
                    top = (float)(arc.center.Y - arc.radius);
                }
            }
            else if (curve is LANRITOREllipse)
            {
                var ellipse = curve as LANRITOREllipse;
                var ellipsePoints = getEllipsePoints(ellipse);
                // The sentinels start at the float extremes, so the first point always sets all
                // four bounds.
                for (int i = 0; i < ellipsePoints.Count; i++)
                {
                    var pt = ellipsePoints[i];
                    if (pt.X < left)
                    {
                        left = (float)pt.X;
                    }
                    if (pt.X > right)
                    {
                        right = (float)pt.X;
                    }
                    if (pt.Y < top)
                    {
                        top = (float)pt.Y;
                    }
                    if (pt.Y > bottom)
                    {
                        bottom = (float)pt.Y;
                    }
                }
            }

            return new RectangleF(left, top, right - left, bottom - top);
        }

        public override string ToString()
        {
            // Only curves of the outer loop are counted; hole curves are reported only as a number
            // of holes.
            var curvesCount = sectionGeometry.outerLoop.getCurves().Count();

            if (!hasHole)
            {
                return $"Arbitrary section with {curvesCount} curves";
            }
            else
            {
                return $"Arbitrary section with {curvesCount} curves and {sectionGeometry.innerLoops.Count} holes";
            }
        }


        public class DefinitionCurvesDoNotFormClosedLoopException : Exception
        {
            public DefinitionCurvesDoNotFormClosedLoopException(string message) :
                base(message)
            { }
        }
    }
}
