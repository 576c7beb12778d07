/*
 * Base type for curves. It owns deep copies of the start and end points and an optional plane
 * normal, where null marks a non-planar curve, while subclasses supply length, parameterisation,
 * containment, equality and translation. The static helpers work on groups of curves:
 * tryGetPlaneNormal finds a normal from three non-collinear control points, curvesArePlanar uses
 * that or an existing curve normal to test every control point against one plane, and
 * curvesFormClosedLoops chains curves end to end into closed loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// Abstract base class for LANRITOR curve geometry, which can be planar or skew.
    /// </summary>
    public abstract class LANRITORCurve : ITranslatable<LANRITORCurve>, ILPICurve, ILPIGeometry, Copyable
    {
        /// <summary>
        /// Determines whether the specified <see cref="IEnumerable{T}"/> of <see cref="LANRITORCurve"/> objects are applanar and return the plane normal <paramref name="normal"/> if true.
        /// </summary>
        /// <param name="curves">The <see cref="IEnumerable{T}"/> of <see cref="LANRITORCurve"/> objects to evaluate.</param>
        /// <param name="normal">Out param. Will contain a <see cref="Vector3d"/> which contains the plane normal if the curves are planar, otherwise null.</param>
        /// <returns>True if the specified <see cref="IEnumerable{T}"/> are planar, otherwise false.</returns>
        public static bool curvesArePlanar(IEnumerable<LANRITORCurve> curves, out Vector3d normal)
        {
            // Set first, so every return of false and the thrown exception leave the out value
            // null.
            normal = null;

            if (curves == null || (curves != null && curves.Count() == 0)) throw new ArgumentException("At least 1 curve must be specified.");

            // A single curve needs no point test: it is planar exactly when it carries its own
            // normal, which is returned as stored, without normalising.
            if (curves.Count() == 1)
            {
                if (curves.First().isPlanar)
                {
                    normal = curves.First().planeNormal;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            Vector3d normalCandidate;

            // Control points are deduplicated through the point type's Equals and GetHashCode, so
            // end points shared by adjacent curves are tested once.
            var points = curves.SelectMany(c => c.controlPoints).ToHashSet().ToList();
            // An existing curve normal is preferred; the control-point fallback is used only when
            // no curve carries a normal.
            var planarCurve = curves.FirstOrDefault(c => c.isPlanar);
            if (planarCurve != null)
            {
                normalCandidate = planarCurve.planeNormal.normalise();
            }
            else
            {
                normalCandidate = tryGetPlaneNormal(curves);
                if (normalCandidate is null) return false;
            }


            // Plane equation n·p + d = 0 through the first point. Example: n = (0,0,1) and a first
            // point (0,0,5) give d = −5; a point (3,2,5) yields 0 and passes, while (3,2,5.001)
            // yields 0.001 and fails the 0.0001 tolerance.
            double d = -normalCandidate.dotProduct(new Vector3d(points[0]));

            foreach (var point in points)
            {
                if (!MathHelpers.isEqual(Math.Abs(normalCandidate.dotProduct(new Vector3d(point)) + d), 0.0, 0.0001)) return false;
            }

            // The point test does not check the curves' own planes, so each planar curve's normal
            // must also be parallel to the candidate.
            foreach (var planarSurface in curves.Where(c => c.isPlanar))
            {
                if (!planarSurface.planeNormal.isParallelWith(normalCandidate)) return false;
            }

            normal = normalCandidate;
            return true;
        }

        /// <summary>
        /// Greedy chaining: take the first remaining curve, then repeatedly find a curve that
        /// starts or ends at the current free end and move to its other end, until the walk returns
        /// to the first point. Curves can be followed backwards but are stored unchanged. A dead
        /// end, an unclosed chain, or a point where one curve starts and another ends makes the
        /// whole call return false with closedLoops null. Example: with A→B, B→C and A→C, the walk
        /// takes B→C, then finds A→C ending at C, moves to A and closes.
        /// </summary>
        public static bool curvesFormClosedLoops(IEnumerable<LANRITORCurve> curves, out List<List<LANRITORCurve>> closedLoops, bool ignoreDuplicates = true)
        {
            List<LANRITORCurve> workingCurveList = new List<LANRITORCurve>(curves);
            closedLoops = null;

            // Deduplication uses the curves' Equals, which for arcs depends on direction, so a
            // reversed copy of an arc is kept as a separate curve.
            var uniqueCurveList = curves.ToHashSet().ToList();

            if (ignoreDuplicates)
            {
                workingCurveList = uniqueCurveList;
            }
            else if (uniqueCurveList.Count != workingCurveList.Count)
            {
                // When duplicates are not ignored, any duplicate rejects the whole set.
                return false;
            }

            List<List<LANRITORCurve>> closedCurveLoops = new List<List<LANRITORCurve>>();

            while (workingCurveList.Count > 0)
            {
                LANRITORCurve firstCurve = workingCurveList.First();
                LANRITORPoint startPoint = firstCurve.startPoint;
                LANRITORPoint nextPoint = firstCurve.endPoint;
                List<LANRITORCurve> currentLoop = new List<LANRITORCurve>();
                currentLoop.Add(firstCurve);
                workingCurveList.Remove(firstCurve);

                // A curve whose ends meet forms a loop on its own.
                if (firstCurve.startPoint.coincidesWith(firstCurve.endPoint))
                {
                    closedCurveLoops.Add(currentLoop);
                }
                else
                {
                    bool foundLoop = false;

                    while (workingCurveList.Count > 0 && !foundLoop)
                    {
                        LANRITORCurve curveStartingHere = workingCurveList.FirstOrDefault(c => c.startPoint.coincidesWith(nextPoint));
                        LANRITORCurve curveEndingHere = workingCurveList.FirstOrDefault(c => c.endPoint.coincidesWith(nextPoint));

                        // Finding both a curve starting and one ending at the same point means the
                        // path can branch, and this is rejected rather than choosing one.
                        if (curveStartingHere != null && curveEndingHere != null)
                        {
                            return false;
                        }

                        if (curveStartingHere != null)
                        {
                            nextPoint = curveStartingHere.endPoint;
                            workingCurveList.Remove(curveStartingHere);
                            currentLoop.Add(curveStartingHere);
                        }
                        else if (curveEndingHere != null)
                        {
                            nextPoint = curveEndingHere.startPoint;
                            workingCurveList.Remove(curveEndingHere);
                            currentLoop.Add(curveEndingHere);
                        }
                        else
                        {
                            return false;
                        }

                        // Closure is checked against the first curve's start, so a loop closes
                        // only when the walk comes back to where it began.
                        if (nextPoint.coincidesWith(startPoint))
                        {
                            closedCurveLoops.Add(currentLoop);
                            foundLoop = true;
                        }
                    }

                    // The remaining curves ran out before the chain returned to its start.
                    if (!foundLoop)
                    {
                        return false;
                    }
                }
            }

            closedLoops = closedCurveLoops;

            return true;
        }

        /// <summary>
        /// True only when all curves join into exactly one loop; the loop list itself is discarded.
        /// </summary>
        public static bool curvesFormClosedLoop(IEnumerable<LANRITORCurve> curves, bool ignoreDuplicates = true)
        {
            return (curvesFormClosedLoops(curves, out var d, ignoreDuplicates) && d.Count == 1);
        }

        /// <summary>
        /// Takes the first two distinct control points a and b and scans for a third point c where
        /// a→c is not parallel to a→b; the normal is their normalised cross product. Returns null
        /// with fewer than three distinct points or when all points lie on one line.
        /// </summary>
        public static Vector3d tryGetPlaneNormal(IEnumerable<LANRITORCurve> curves)
        {
            List<LANRITORPoint> points = curves.SelectMany(c => c.controlPoints).ToHashSet().ToList();

            if (points.Count <= 2) return null;

            LANRITORPoint a = points[0];
            LANRITORPoint b = points[1];
            LANRITORPoint c = null;

            bool found = false;
            for (int i = 2; i < points.Count; i++)
            {
                c = points[i];

                Vector3d v1 = Vector3d.fromPoints(a, b);
                Vector3d v2 = Vector3d.fromPoints(a, c);

                if (!v1.isParallelWith(v2))
                {
                    found = true;
                    break;
                }
            }

            if (!found) return null;

            return Vector3d.fromPoints(a, b).crossProduct(Vector3d.fromPoints(a, c)).normalise();
        }
        
        private LANRITORPoint m_startPoint;
        private LANRITORPoint m_endPoint;
        /// <summary>
        /// Protected so that subclasses can set it; null means the curve is not planar, which
        /// isPlanar reports.
        /// </summary>
        protected Vector3d m_normal;

        /// <summary>
        /// The end points are deep-copied, so in-place operations such as translate change only
        /// this curve's points and not the caller's objects.
        /// </summary>
        protected LANRITORCurve(LANRITORPoint startPoint, LANRITORPoint endPoint)
        {
            m_startPoint = GlobalHelpers.getDeepCopy<LANRITORPoint>(startPoint);
            m_endPoint = GlobalHelpers.getDeepCopy<LANRITORPoint>(endPoint);
        }

        /// <summary>
        /// Gets the Start <see cref="LANRITORPoint"/> of this <see cref="LANRITORGeometry.LANRITORCurve"/>.
        /// </summary>
        public LANRITORPoint startPoint
        {
            get
            {
                return m_startPoint;
            }
        }

        /// <summary>
        /// Gets the Middle <see cref="LANRITORPoint"/> of this <see cref="LANRITORGeometry.LANRITORCurve"/>.
        /// </summary>
        public LANRITORPoint midPoint
        {
            // Evaluated through the subclass's getPointAt at 0.5 on each access rather than
            // stored.
            get
            {
                return getPointAt(0.5);
            }
        }

        /// <summary>
        /// Gets the End <see cref="LANRITORPoint"/> of this <see cref="LANRITORGeometry.LANRITORCurve"/>.
        /// </summary>
        public LANRITORPoint endPoint
        {
            get
            {
                return m_endPoint;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is planar.
        /// </summary>
        public bool isPlanar
        {
            get
            {
                return m_normal != null;
            }
        }

        /// <summary>
        /// Gets the normal <see cref="Vector3d"/> of this <see cref="LANRITORCurve"/>, if it is planar.
        /// </summary>
        public Vector3d planeNormal
        {
            get
            {
                return m_normal;
            }
        }

        /// <summary>
        /// The base set is the two end points, and LANRITORArc adds its midpoint; curvesArePlanar
        /// and tryGetPlaneNormal read these points.
        /// </summary>
        virtual public IEnumerable<LANRITORPoint> controlPoints
        {
            get
            {
                return new List<LANRITORPoint>() { startPoint, endPoint };
            }
        }

        /// <summary>
        /// Gets the length of this <see cref="LANRITORCurve"/>.
        /// </summary>
        abstract public double length { get; }

        /// <summary>
        /// Gets the reversed <see cref="LANRITORCurve"/>.
        /// </summary>
        /// <returns>The reversed <see cref="LANRITORCurve"/></returns>
        abstract public LANRITORCurve getReversed();

        abstract public bool contains(LANRITORPoint point);

        abstract public double getPointParametricPosition(LANRITORPoint point);

        abstract public LANRITORPoint getPointAt(double t);

        abstract public override bool Equals(object obj);

        abstract public override int GetHashCode();

        /// <summary>
        /// Returns this same instance when no global translation is set; otherwise it translates a
        /// deep copy, so the original stays where it is.
        /// </summary>
        public LANRITORCurve getTranslated()
        {
            if (LANRITORGlobalCoordinateSystem.GlobalTranslationVector is null) return this;

            LANRITORCurve translated = GlobalHelpers.getDeepCopy<LANRITORCurve>(this);

            translated.translate(LANRITORGlobalCoordinateSystem.GlobalTranslationVector);

            return translated;
        }

        /// <summary>
        /// Matches curves regardless of direction by also comparing a reversed curve, which is
        /// built anew on each call.
        /// </summary>
        public bool coincidesWith(ILPIGeometry other)
        {
            return this.Equals(other) || this.getReversed().Equals(other);
        }

        abstract public object deepCopy();

        abstract public void translate(Vector3d v);

        /// <summary>
        /// Drops the first three characters of the runtime type name and appends the end points.
        /// </summary>
        public override string ToString()
        {
            return $"{this.GetType().Name.Substring(3)} Start:{this.startPoint} End:{this.endPoint}";
        }
    }
}
