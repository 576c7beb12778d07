/*
 * Models a flat face bounded by one outer planar curve loop and optional inner loops, built from a
 * point polygon or a set of curves, with null returned when LANRITORPlanarCurveLoop.create rejects
 * the boundary. Equality and hashing treat the inner loops as an unordered set. The geometry
 * helpers chain together: getBoundingVolume builds an axis-aligned box around the outer boundary,
 * getBoundingRectangle projects that box onto the surface's plane and encloses it in a circle's
 * circumscribed rectangle, and toNurbSurface turns that rectangle into a flat patch trimmed by the
 * loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Geometry;

namespace BIMExport.LANRITORGeometry
{
    public sealed class LANRITORPlanarSurface : LANRITORSurface, IEquatable<LANRITORPlanarSurface>
    {
        /// <summary>
        /// Convenience overload that forwards to the list version.
        /// </summary>
        public static LANRITORPlanarSurface fromPoints(params LANRITORPoint[] points)
        {
            return fromPoints(points.ToList());
        }

        /// <summary>
        /// Joins consecutive points with lines and closes the polygon with an edge from the last
        /// point back to the first, skipped when those two are equal. Example: p0..p3 give four
        /// edges ending with p3→p0, while p0, p1, p2, p0 give three. Fewer than three points return
        /// null.
        /// </summary>
        public static LANRITORPlanarSurface fromPoints(IEnumerable<LANRITORPoint> points)
        {
            if (points == null || points.Count() < 3) return null;

            List<LANRITORPoint> pointList = points.ToList();
            List<LANRITORCurve> lineList = new List<LANRITORCurve>();

            for (int i = 0; i < pointList.Count - 1; i++)
            {
                lineList.Add(new LANRITORLine(pointList[i], pointList[i + 1]));
            }

            if (!pointList.Last().Equals(pointList.First()))
            {
                lineList.Add(new LANRITORLine(pointList.Last(), pointList.First()));
            }

            LANRITORPlanarCurveLoop loop = LANRITORPlanarCurveLoop.create(lineList);
            return loop == null ? null : new LANRITORPlanarSurface(loop);
        }

        public static LANRITORPlanarSurface fromCurves(IEnumerable<LANRITORCurve> closedCurves)
        {
            LANRITORPlanarCurveLoop loop = LANRITORPlanarCurveLoop.create(closedCurves);
            return loop == null ? null : new LANRITORPlanarSurface(loop);
        }

        /// <summary>
        /// Used when there are no inner loops; the base receives null for them.
        /// </summary>
        public LANRITORPlanarSurface(LANRITORPlanarCurveLoop outerLoop) : base(outerLoop, null)
        {
        }

        /// <summary>
        /// The inner loops are copied into a new list of the base interface type.
        /// </summary>
        public LANRITORPlanarSurface(LANRITORPlanarCurveLoop outerLoop, List<LANRITORPlanarCurveLoop> innerLoops)
            : base(outerLoop, innerLoops.ToList<ILPICurveLoop>())
        {
        }

        /// <summary>
        /// Taken from the outer loop, or null when there is no outer loop.
        /// </summary>
        public Vector3d normal
        {
            get
            {
                return ((LANRITORPlanarCurveLoop)outerLoop)?.normal;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LANRITORPlanarSurface s)) return false;

            return Equals(s);
        }

        /// <summary>
        /// The inner loop hashes are summed, so their order has no effect, in line with Equals,
        /// which matches inner loops without regard to order.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;

            hash += outerLoop.GetHashCode() * 31;

            for (int i = 0; i < innerLoops.Count; i++)
            {
                hash += innerLoops[i].GetHashCode() * 31;
            }

            return hash;
        }

        /// <summary>
        /// The inner loops must match in count, and each must have an equal somewhere in the other
        /// surface; the outer loops must then be equal as well.
        /// </summary>
        public bool Equals(LANRITORPlanarSurface other)
        {
            if (innerLoops.Count != other.innerLoops.Count)
                return false;

            foreach (var innerLoop in innerLoops)
            {
                if (!other.innerLoops.Any(loop => loop.Equals(innerLoop)))
                    return false;
            }

            return outerLoop.Equals(other.outerLoop);
        }

        /// <summary>
        /// Translates every loop in place; no copy is made.
        /// </summary>
        override public void translate(Vector3d v)
        {
            outerLoop.translate(v);

            foreach (var loop in innerLoops)
            {
                loop.translate(v);
            }
        }

        /// <summary>
        /// Deep-copies every loop so the copy shares no loop objects with this surface; the
        /// one-argument constructor is used when there are no inner loops.
        /// </summary>
        public override object deepCopy()
        {
            if (innerLoops == null || !innerLoops.Any())
            {
                return new LANRITORPlanarSurface(GlobalHelpers.getDeepCopy<ILPICurveLoop>(outerLoop) as LANRITORPlanarCurveLoop);
            }
            else
            {
                List<LANRITORPlanarCurveLoop> iLoops = innerLoops.Select(l => GlobalHelpers.getDeepCopy<ILPICurveLoop>(l)).Cast<LANRITORPlanarCurveLoop>().ToList();

                return new LANRITORPlanarSurface(GlobalHelpers.getDeepCopy<ILPICurveLoop>(outerLoop) as LANRITORPlanarCurveLoop, iLoops);
            }
        }

        /// <summary>
        /// Builds a degree-1 by degree-1 patch from the bounding rectangle's four points, each with
        /// weight 1. The grid puts p[0] and p[1] on the first row and p[3] and p[2] on the second,
        /// so going [0,0]→[0,1]→[1,1]→[1,0] follows the rectangle's point order. Each outer-loop
        /// curve becomes a trim, passed as both curve arguments along with its index in the loop.
        /// </summary>
        public LANRITORNurbsSurface toNurbSurface()
        {
            var p = getBoundingRectangle().outerLoop.getPoints().ToArray();
            LANRITORNurbsControlPoint[,] controlPoints = new LANRITORNurbsControlPoint[2, 2];
            controlPoints[0, 0] = new LANRITORNurbsControlPoint(p[0], 1.0);
            controlPoints[0, 1] = new LANRITORNurbsControlPoint(p[1], 1.0);
            controlPoints[1, 0] = new LANRITORNurbsControlPoint(p[3], 1.0);
            controlPoints[1, 1] = new LANRITORNurbsControlPoint(p[2], 1.0);

            List<LANRITORNurbsSurfaceTrim> tl = new List<LANRITORNurbsSurfaceTrim>();
            var curves = outerLoop.getCurves().ToList();
            for (int i = 0; i < curves.Count; i++)
            {
                tl.Add(new LANRITORNurbsSurfaceTrim(curves[i], curves[i], i));
            }
            LANRITORNurbsSurfaceLoop sl = new LANRITORNurbsSurfaceLoop(tl);
            List<LANRITORNurbsSurfaceLoop> ilsl = new List<LANRITORNurbsSurfaceLoop>();

            // Inner loops become inner trim loops in the same way.
            foreach (var loop in innerLoops)
            {
                List<LANRITORNurbsSurfaceTrim> itl = new List<LANRITORNurbsSurfaceTrim>();
                curves = loop.getCurves().ToList();
                for (int i = 0; i < curves.Count; i++)
                {
                    itl.Add(new LANRITORNurbsSurfaceTrim(curves[i], curves[i], i));
                }
                ilsl.Add(new LANRITORNurbsSurfaceLoop(itl));
            }

            return new LANRITORNurbsSurface(1, 1, new List<double>() { 0, 1 }, new List<double>() { 0, 1 }, controlPoints, sl, ilsl);
        }

        /// <summary>
        /// Collects points that enclose each outer-loop curve: line end points, the circumscribed
        /// rectangle of the full circle an arc lies on (which bounds the whole circle, not just the
        /// arc) and spline control points. Other curve types add nothing, and the inner loops are
        /// not read.
        /// </summary>
        public LANRITORVolume getBoundingVolume()
        {
            List<LANRITORPoint> allPoints = new List<LANRITORPoint>();

            foreach (var c in this.outerLoop.getCurves())
            {
                if (c is LANRITORLine l)
                {
                    allPoints.Add(l.startPoint);
                    allPoints.Add(l.endPoint);
                }
                else if (c is LANRITORArc a)
                {
                    LANRITORPlanarSurface circleBoundingRectangle = LANRITORCircle.create(a.center, a.radius, a.xDirection, a.planeNormal).getCircumscribedRectangle();
                    allPoints.AddRange(circleBoundingRectangle.outerLoop.getPoints());
                }
                else if (c is LANRITORSpline s)
                {
                    allPoints.AddRange(s.controlPoints);
                }
            }

            // Starting at the extreme values lets the first point set every bound.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;

            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;

            foreach (var point in allPoints)
            {
                if (MathHelpers.isLessThan(point.X, minX))
                {
                    minX = point.X;
                }
                if (MathHelpers.isGreaterThan(point.X, maxX))
                {
                    maxX = point.X;
                }
                if (MathHelpers.isLessThan(point.Y, minY))
                {
                    minY = point.Y;
                }
                if (MathHelpers.isGreaterThan(point.Y, maxY))
                {
                    maxY = point.Y;
                }
                if (MathHelpers.isLessThan(point.Z, minZ))
                {
                    minZ = point.Z;
                }
                if (MathHelpers.isGreaterThan(point.Z, maxZ))
                {
                    maxZ = point.Z;
                }
            }

            LANRITORPoint p1 = new LANRITORPoint(minX, minY, minZ);
            LANRITORPoint p2 = new LANRITORPoint(minX, minY, maxZ);
            LANRITORPoint p3 = new LANRITORPoint(minX, maxY, maxZ);
            LANRITORPoint p4 = new LANRITORPoint(minX, maxY, minZ);

            LANRITORPoint p5 = new LANRITORPoint(maxX, maxY, maxZ);
            LANRITORPoint p6 = new LANRITORPoint(maxX, minY, maxZ);
            LANRITORPoint p7 = new LANRITORPoint(maxX, minY, minZ);
            LANRITORPoint p8 = new LANRITORPoint(maxX, maxY, minZ);

            // Faces come in opposite pairs: min and max Z, then min and max X, then max and min Y.
            LANRITORPlanarSurface face1 = LANRITORPlanarSurface.fromPoints(p1, p4, p8, p7);
            LANRITORPlanarSurface face2 = LANRITORPlanarSurface.fromPoints(p2, p3, p5, p6);

            LANRITORPlanarSurface face3 = LANRITORPlanarSurface.fromPoints(p1, p4, p3, p2);
            LANRITORPlanarSurface face4 = LANRITORPlanarSurface.fromPoints(p5, p6, p7, p8);

            LANRITORPlanarSurface face5 = LANRITORPlanarSurface.fromPoints(p3, p4, p8, p5);
            LANRITORPlanarSurface face6 = LANRITORPlanarSurface.fromPoints(p1, p2, p6, p7);

            // Faces that fromPoints rejects come back null and are dropped, so the volume can have
            // fewer than six faces.
            return new LANRITORVolume(new List<LANRITORSurface>() { face1, face2, face3, face4, face5, face6 }.Where(f => f != null).ToList());
        }

        /// <summary>
        /// Projects the bounding box corners onto the surface plane through the average control
        /// point. The farthest projected corner's distance becomes the radius of a circle around
        /// that point, and the rectangle circumscribing that circle is returned, turned to follow
        /// the direction of that corner.
        /// </summary>
        public LANRITORPlanarSurface getBoundingRectangle()
        {
            List<LANRITORPoint> volumeVertices = this.getBoundingVolume().getVertices().ToList();

            // Averages all control points without deduplication, so an end point shared by
            // adjacent curves counts once per curve, and arc midpoints are included.
            LANRITORPoint getAveragePoint(IEnumerable<LANRITORCurve> curves)
            {
                List<LANRITORPoint> allContolPoints = curves.SelectMany(u => u.controlPoints).ToList();

                double sumX = 0;
                double sumY = 0;
                double sumZ = 0;

                foreach (var p in allContolPoints)
                {
                    sumX += p.X;
                    sumY += p.Y;
                    sumZ += p.Z;
                }

                return new LANRITORPoint(sumX / allContolPoints.Count, sumY / allContolPoints.Count, sumZ / allContolPoints.Count);
            }

            LANRITORPoint planeBasePoint = getAveragePoint(this.outerLoop.getCurves());

            List<LANRITORPoint> aPts = new List<LANRITORPoint>();
            foreach (var p in volumeVertices)
            {
                aPts.Add(p.projectOnPlane(this.normal, planeBasePoint));
            }

            // Starting at double.MinValue ensures the first projected corner is always taken.
            double largestDist = double.MinValue;
            Vector3d longestVec = new Vector3d(0, 0, 0);
            
            foreach (LANRITORPoint p in aPts)
            {
                double d = p.distanceTo(planeBasePoint);

                if (d > largestDist)
                {
                    largestDist = d;
                    longestVec = Vector3d.fromPoints(p, planeBasePoint);
                }
            }

            // The vector between the farthest corner and the base point serves as the circle's x
            // direction, which sets how the resulting rectangle is turned within the plane.
            LANRITORCircle planeBoundingCircle = LANRITORCircle.create(planeBasePoint, largestDist, longestVec, this.normal);
            
            return planeBoundingCircle.getCircumscribedRectangle();
        }
    }
}
