/*
 * Converts Rhino curves, points, vectors and brep faces into LANRITOR geometry, and converts
 * LANRITOR curves and points back into Rhino geometry. Rhino-to-LANRITOR conversions scale lengths
 * through one shared static units converter, which init replaces. The reverse direction uses
 * GHUnitsConverter's static metre-to-model-units method instead. Curves are dispatched by shape
 * (line, NURBS spline with a reversed twin, circle, arc), and anything else is retried as a forced
 * NURBS spline. Brep faces become either planar surfaces built from edge-curve loops or NURBS
 * surfaces with knots, control points and paired edge and trim curves. An invalid brep, or a face
 * with poles, seams or loops that fail, is reported as a Grasshopper runtime message rather than
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using BIMExport.LANRITORGeometry;
using pelrora.Common;
using Grasshopper.Kernel;
using Rhino;
using BIMExport.LANRITORModelObjects;

namespace pelrora.Converter
{
    /// <summary>
    /// Every method that converts from Rhino reads m_unitsConverter, so init must run before
    /// converting whenever the model does not use the default metric unit set.
    /// </summary>
    internal static class GeometryConversions
    {
        /// <summary>
        /// Replaces the converter used by every Rhino-to-LANRITOR conversion in this class. Until it is
        /// called, the default metric unit set applies.
        /// </summary>
        internal static void init(LANRITORUnitSet unitSet)
        {
            // The converter is static and shared, so replacing it changes every later conversion
            // in the process, not only the ones for the current caller.
            m_unitsConverter = new GHUnitsConverter(unitSet);
        }

        internal static List<LANRITORCurve> rhinoCurvesToLANRITORCurves(this IEnumerable<Curve> curves)
        {
            List<LANRITORCurve> converted = new List<LANRITORCurve>();

            // A null entry is skipped, so the result can hold fewer curves than the input.
            foreach (var crv in curves)
            {
                if (crv != null)
                {
                    // Each curve is expanded into the pieces returned by getSubCurves, and each
                    // piece is converted with units scaled. One input curve can therefore add
                    // several entries.
                    converted.AddRange(crv.getSubCurves().Select(c => rhinoCurveToLANRITORCurve(c)));
                }
            }

            return converted;
        }

        /// <summary>
        /// Checks run in a fixed order: degree-1 linear curves become lines, then NurbsCurve
        /// instances become splines, then arcs become circles or arcs, then remaining linear curves
        /// become lines. Anything else recurses with forceSpline set. Only the spline path honours
        /// convertUnits; the line, arc and circle paths always scale lengths.
        /// </summary>
        internal static LANRITORCurve rhinoCurveToLANRITORCurve(Curve curve, bool convertUnits = true, bool forceSpline = false)
        {
            bool forceAltMethod = forceSpline;
            if(forceAltMethod)
            {
                // The result is a NurbsCurve, so a forced pass always reaches the spline branch
                // below, and the recursion stops after one step.
                curve = curve.ToNurbsCurve();
            }

            //Check for curve type through degree
            if (curve.Degree == 1 && curve.IsLinear() && !forceSpline)
                return rhinoLineToLANRITORLine(curve);

            //Splines
            if (curve is NurbsCurve nurb)
            {
                // The forward spline is the value handed back; the reversed spline built next is
                // only attached to it.
                var converted1 = rhinoSplineToLANRITORSpline(nurb, convertUnits);
                // Reverse changes a copy in place, so converted2 describes the opposite
                // direction. The caller's curve keeps its direction.
                NurbsCurve reversed = (NurbsCurve)nurb.Duplicate();
                reversed.Reverse();
                var converted2 = rhinoSplineToLANRITORSpline(reversed, convertUnits);

                //Ensures exclusivity
                converted1.setReverseCurve(converted2);

                return converted1;
            }

            if (curve.IsArc())
            {
                // When IsArc holds but no Arc can be extracted, the curve is retried as a forced
                // spline.
                if (!curve.TryGetArc(out Arc arc))
                    return rhinoCurveToLANRITORCurve(curve, convertUnits, true);

                ArcCurve rhinoCurve = new ArcCurve(arc);

                // The comparison is exact, so only a sweep of exactly 360 degrees is treated as a
                // full circle.
                if (rhinoCurve.AngleDegrees == 360)
                    return rhinoArcToLANRITORCircle(rhinoCurve);

                return rhinoArcToLANRITORArc(rhinoCurve);
            }

            // This branch is reached only by curves that are neither NurbsCurve nor arcs and whose
            // degree is not 1. A curve that is also not linear falls through to the forced-spline
            // retry.
            if (curve.IsLinear())
                return rhinoLineToLANRITORLine(curve);

            //Convert
            return rhinoCurveToLANRITORCurve(curve, convertUnits, true);
        }

        /// <summary>
        /// Start and end points must be exactly equal, with no tolerance. Otherwise
        /// ArgumentException is thrown even when the sweep is 360.
        /// </summary>
        private static LANRITORCircle rhinoArcToLANRITORCircle(ArcCurve arcCurve)
        {
            //Check if really circles
            if (arcCurve.AngleDegrees != 360 || arcCurve.PointAtStart != arcCurve.PointAtEnd)
                throw new ArgumentException("Specified arc is not a circle.");

            //Properties
            LANRITORPoint startPt = rhinoPointToLANRITORPoint(arcCurve.PointAtStart);
            // The centre and start point together give the circle's reference direction, passed to
            // create as the vector from centre to start.
            LANRITORPoint centerPt = rhinoPointToLANRITORPoint(arcCurve.Arc.Center);

            // The radius is a length, so it goes through the shared units converter like the
            // points.
            double radius = m_unitsConverter.convertLength(arcCurve.Radius);

            //Get plane normal
            if (!arcCurve.TryGetPlane(out Plane crvPlane))
                throw new InvalidOperationException("Arc is not planar!");

            // The plane normal goes through rhinoVectorToLANRITORVector, which scales each
            // component like a length.
            return LANRITORCircle.create(centerPt, radius, BIMExport.Geometry.Vector3d.fromPoints(centerPt, startPt), rhinoVectorToLANRITORVector(crvPlane.Normal));
        }

        /// <summary>
        /// Each converted surface is paired with the BrepFace it came from, so callers can map
        /// results back. A face that fails is left out of the list and gets a message instead.
        /// </summary>
        internal static List<(LANRITORSurface, BrepFace)> rhinoBrepToLANRITORSurfaces(this Brep brep, out List<(GH_RuntimeMessageLevel, string)> conversionMessages)
        {
            conversionMessages = new List<(GH_RuntimeMessageLevel, string)>();

            List<(LANRITORSurface, BrepFace)> convertedSurfaces = new List<(LANRITORSurface, BrepFace)>();

            //Invalid geometry
            if (!brep.isValid(out List<string> invalidReasons))
            {
                // An invalid brep yields an empty list with a single error, and no face is
                // attempted.
                conversionMessages.Add((GH_RuntimeMessageLevel.Error, $"Could not convert surfaces: invalid brep."));
                return convertedSurfaces;
            }

            foreach (BrepFace surface in brep.Faces)
            {
                // This flag is never set true in the loop, so edge curves always use the normal
                // shape dispatch.
                bool forceSpline = false;

                //Convert curves for outer loop
                var outerLoopTrimList = surface.Loops.Where(l => l.LoopType == BrepLoopType.Outer).Select(l => l.Trims).First();

                // This list keeps one slot per outer trim, with null for a trim that has no edge
                // (a pole). Index i therefore always matches outerLoopTrimList[i] in the trim pass
                // below.
                List<LANRITORCurve> outerLoopcurves = new List<LANRITORCurve>();
                bool outerLoopHasPoles = false;

                //Pole found
                foreach (var crv in outerLoopTrimList)
                {
                    if (crv.Edge != null)
                        outerLoopcurves.Add(rhinoCurveToLANRITORCurve(crv.Edge, true, forceSpline));
                    else
                    {
                        outerLoopcurves.Add(null);
                        outerLoopHasPoles = true;
                    }
                }

                // With poles present, the face is kept only if the non-null edge curves still
                // close into a loop. Otherwise the face is skipped with an error.
                if (outerLoopHasPoles)
                {
                    //Check if poles are at the end or the start
                    if (!LANRITORCurve.curvesFormClosedLoop(outerLoopcurves.Where(c => c != null), true))
                    {
                        conversionMessages.Add((GH_RuntimeMessageLevel.Error, $"Surface could not be converted: surfaces with poles are not compatible."));
                        continue;
                    }
                    else
                        conversionMessages.Add((GH_RuntimeMessageLevel.Remark, $"Surface with pole found. Verify correct conversion in LORVILOR."));
                }



                //Convert curves for inner loops
                List<BrepTrimList> innerLoopsTrims = surface.Loops.Where(l => l.LoopType == BrepLoopType.Inner).Select(l => l.Trims).ToList();
                // One list per inner loop, in trim order, so innerLoopscurves[j][k] lines up with
                // innerLoopsTrims[j][k] later.
                List<List<LANRITORCurve>> innerLoopscurves = new List<List<LANRITORCurve>>();

                foreach (var loop in innerLoopsTrims)
                {
                    List<LANRITORCurve> curves = new List<LANRITORCurve>();

                    foreach (BrepTrim crv in loop)
                    {
                        curves.Add(rhinoCurveToLANRITORCurve(crv.Edge, true, forceSpline));
                    }
                    innerLoopscurves.Add(curves);
                }


                //Check if contains seams

                if (outerLoopTrimList.Select(t => t.Edge?.EdgeCurveIndex).ToHashSet().Count != outerLoopTrimList.Count || 
                    innerLoopsTrims.SelectMany(tl => tl)
                    .Select(tl => tl.Edge?.EdgeCurveIndex).ToHashSet().Count != innerLoopsTrims.SelectMany(tl => tl).Count())
                {
                    // A seam shows up as two trims in the loops sharing one EdgeCurveIndex, which
                    // shrinks the set below the trim count. For example, four trims whose edges
                    // have indices 3, 5, 7, 5 give a set of size 3, which is not 4. Pole trims map
                    // to null, so two of them in the outer loop also count as a duplicate.
                    conversionMessages.Add((GH_RuntimeMessageLevel.Error, $"Surface could not be converted: surfaces with seams are not compatible."));
                    continue;
                }

                //Planar Surfaces - tend to loop forever without throwing an exception
                if (surface.IsPlanar())
                {
                    // Any exception while building the planar loops is caught, and that face is
                    // skipped with an error.
                    try
                    {
                        // Null pole placeholders are filtered out, so only real edge curves form
                        // the planar outer loop.
                        LANRITORPlanarCurveLoop outerLoop = LANRITORPlanarCurveLoop.create(outerLoopcurves.Where(c => c != null));

                        List<LANRITORPlanarCurveLoop> planarInnerLoops = innerLoopscurves.Select(curves => LANRITORPlanarCurveLoop.create(curves)).ToList();

                        convertedSurfaces.Add((new LANRITORPlanarSurface(outerLoop, planarInnerLoops), surface));
                        continue;
                    }
                    catch
                    {
                        conversionMessages.Add((GH_RuntimeMessageLevel.Error, $"Surface could not be converted: unexpected surface geometry."));
                        continue;
                    }
                }

                //Rest
                NurbsSurface convertedNurb = surface.ToNurbsSurface();

                //Surface degree is always equal to the order-1
                int degreeU = convertedNurb.OrderU - 1;
                // Order is degree + 1, so an order-4 (cubic) direction gives degree 3.
                int degreeV = convertedNurb.OrderV - 1;
                
                //Knots
                List<double> knotsU = getConvertedKnots(convertedNurb.KnotsU.ToList());
                // Both knot vectors are shifted so that each starts at zero.
                List<double> knotsV = getConvertedKnots(convertedNurb.KnotsV.ToList());

                //Control points
                LANRITORNurbsControlPoint[,] controlPts = getConvertedControlPoints(convertedNurb);


                //Trims
                List<LANRITORNurbsSurfaceTrim> outerLoopConvertedTrims = new List<LANRITORNurbsSurfaceTrim>();

                // Pole slots (null) are skipped, so the NURBS outer loop has one trim per real
                // edge.
                for (int i = 0; i < outerLoopcurves.Count; i++)
                {
                    if (outerLoopcurves[i] != null)
                    {
                        BrepTrim trim = outerLoopTrimList[i];
                        // The trim curve lies in the face's 2D parameter space, so it is left
                        // unscaled. It is always forced to a spline.
                        LANRITORCurve trimCurve = rhinoCurveToLANRITORCurve(trim.TrimCurve, false, true);
                        // Each trim pairs the 3D edge curve with its parameter-space trim curve
                        // and the shared edge-curve index.
                        outerLoopConvertedTrims.Add(new LANRITORNurbsSurfaceTrim(outerLoopcurves[i], trimCurve, trim.Edge.EdgeCurveIndex));
                    }
                }

                LANRITORNurbsSurfaceLoop outerLoopConverted = new LANRITORNurbsSurfaceLoop(outerLoopConvertedTrims);
                
                
                //Inner loops

                List<LANRITORNurbsSurfaceLoop> innerLoops = new List<LANRITORNurbsSurfaceLoop>();

                for (int j = 0; j < innerLoopsTrims.Count; j++)
                {
                    BrepTrimList loop = innerLoopsTrims[j];
                    List<LANRITORNurbsSurfaceTrim> innerCurvesTrim = new List<LANRITORNurbsSurfaceTrim>();                    

                    for (int k = 0; k < loop.Count; k++)
                    {
                        var brepTrim = loop[k];
                        LANRITORCurve trimCurve = rhinoCurveToLANRITORCurve(brepTrim.TrimCurve, false, true);
                        // Inner loops get no pole check, so every trim here is expected to have an
                        // edge.
                        innerCurvesTrim.Add(new LANRITORNurbsSurfaceTrim(innerLoopscurves[j][k], trimCurve, brepTrim.Edge.EdgeCurveIndex));
                    }

                    innerLoops.Add(new LANRITORNurbsSurfaceLoop(innerCurvesTrim));
                }

                LANRITORNurbsSurface convertedLANRITORSurface = new LANRITORNurbsSurface(degreeU,
                    degreeV,
                    knotsU,
                    knotsV,
                    controlPts,
                    outerLoopConverted,
                    innerLoops);


                convertedSurfaces.Add((convertedLANRITORSurface, surface));
                
            }

            return convertedSurfaces;
        }

        /// <summary>
        /// Shifts the knots so the first is 0, keeping the spacing. For example, [2,2,2,3,5,5,5]
        /// becomes [0,0,0,1,3,3,3]. Knots equal to the first are set to exactly 0. A vector already
        /// starting at 0 is returned as a copy. The list must not be empty.
        /// </summary>
        private static List<double> getConvertedKnots(List<double> knots)
        {
            if (knots[0] != 0)
            {
                //Factor
                double factor = 0 - knots[0];

                List<double> normalizedKnots = new List<double>();

                for (int i = 0; i < knots.Count; i++)
                {
                    if (knots[i] == knots[0])
                    {
                        normalizedKnots.Add(0);
                        continue;
                    }

                    normalizedKnots.Add(knots[i] + factor);
                }

                return normalizedKnots;
            }

            return knots.ToList();
        }

        private static LANRITORNurbsControlPoint[,] getConvertedControlPoints(NurbsSurface nurb)
        {
            var pts = nurb.Points;

            // The array is indexed [u, v], matching the surface's control-point grid.
            LANRITORNurbsControlPoint[,] controlPoints = new LANRITORNurbsControlPoint[pts.CountU, pts.CountV];

            for (int i = 0; i < pts.CountU; i++)
            {
                for (int j = 0; j < pts.CountV; j++)
                {
                    ControlPoint pt = pts.GetControlPoint(i, j);

                    // Locations are unit-scaled, and each weight is kept alongside its point
                    // unchanged.
                    controlPoints[i, j] = new LANRITORNurbsControlPoint(rhinoPointToLANRITORPoint(pt.Location), pt.Weight);

                }
            }

            return controlPoints;
        }

        /// <summary>
        /// Cast Rhino line from Curve to LANRITORLine
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        private static LANRITORCurve rhinoLineToLANRITORLine(Curve curve)
        {
            // Only the endpoints are used, and both are always unit-scaled.
            LANRITORPoint startPt = rhinoPointToLANRITORPoint(curve.PointAtStart);
            LANRITORPoint endPt = rhinoPointToLANRITORPoint(curve.PointAtEnd);

            return new LANRITORLine(startPt, endPt);
        }

        private static LANRITORSpline rhinoSplineToLANRITORSpline(NurbsCurve nurb, bool convertUnits = true)
        {
            // The endpoints are read before a periodic curve is clamped below.
            LANRITORPoint startPt = rhinoPointToLANRITORPoint(nurb.PointAtStart, convertUnits);
            LANRITORPoint endPt = rhinoPointToLANRITORPoint(nurb.PointAtEnd, convertUnits);

            // ClampEnd edits the knot vector of the curve passed in. That curve is either the
            // caller's own curve or the copy made for the reversed spline.
            if (nurb.IsPeriodic) nurb.Knots.ClampEnd(Rhino.Geometry.CurveEnd.Both);

            List<double> weights = nurb.Points.Select(p => p.Weight).ToList();

            //Convert points
            List<LANRITORNurbsControlPoint> convertedPoints = nurb.Points.Select(p => new LANRITORNurbsControlPoint(rhinoPointToLANRITORPoint(p.Location, convertUnits), p.Weight)).ToList();

            //Convert knots
            List<double> allKnots = getConvertedKnots(nurb.Knots.ToList());

            //Create nurbs curve
            return new LANRITORSpline(startPt, endPt, nurb.Degree, allKnots, convertedPoints);
        }

        private static LANRITORArc rhinoArcToLANRITORArc(ArcCurve arc)
        {
            LANRITORPoint startPt = rhinoPointToLANRITORPoint(arc.PointAtStart);
            LANRITORPoint endPt = rhinoPointToLANRITORPoint(arc.PointAtEnd);

            // The arc is rebuilt from its start, end and centre, together with the radius and the
            // normal of its plane.
            LANRITORPoint centerPt = rhinoPointToLANRITORPoint(arc.Arc.Center);

            // The radius is scaled with the shared converter, like the points.
            double radius = m_unitsConverter.convertLength(arc.Radius);
            //Get plane normal
            if (!arc.TryGetPlane(out Plane plane))
                throw new InvalidOperationException("Arc is not planar!");

            // The arc is marked short or long from its sweep.
            return new LANRITORArc(startPt, endPt, centerPt, radius, rhinoVectorToLANRITORVector(plane.Normal));
        }

        #region Elements of Cast

        public static LANRITORPoint rhinoPointToLANRITORPoint(this Point3d point, bool convertUnits = true)
        {

            // Each coordinate is scaled separately through the shared converter. With convertUnits
            // false the raw model values are copied.
            if (convertUnits)
            {
                double x = m_unitsConverter.convertLength(point.X);
                double y = m_unitsConverter.convertLength(point.Y);
                double z = m_unitsConverter.convertLength(point.Z);

                return new LANRITORPoint(x, y, z);
            }
            else
                return new LANRITORPoint(point.X, point.Y, point.Z);
        }

        public static BIMExport.Geometry.Vector3d rhinoVectorToLANRITORVector(Vector3d point)
        {
            // Vector components are scaled like lengths, so a unit normal changes in magnitude but
            // not in direction.
            double x = m_unitsConverter.convertLength(point.X);
            double y = m_unitsConverter.convertLength(point.Y);
            double z = m_unitsConverter.convertLength(point.Z);

            return new BIMExport.Geometry.Vector3d(x, y, z);
        }

        /// <summary>
        /// Casts LANRITOR curves to Rhino curves; Does convert units.
        /// </summary>
        /// <param name="curves"></param>
        /// <returns></returns>
        public static IEnumerable<Curve> lanritorCurvesToRhinoCurves(IEnumerable<LANRITORCurve> curves, bool convertUnits = true)
        {
            // Results are produced lazily, so a NotSupportedException for an unknown curve type
            // only appears while the sequence is enumerated. A spline that fails validation comes
            // through as a null entry.
            foreach(LANRITORCurve crv in curves)
            {
                yield return lanritorCurveToRhinoCurve(crv, convertUnits);
            }
        }

        public static Curve lanritorCurveToRhinoCurve(this LANRITORCurve curve, bool convertUnits = true)
        {
            //Case line
            if (curve is LANRITORLine line)
                return new LineCurve(lanritorPtToRhinoPt(line.startPoint, convertUnits), lanritorPtToRhinoPt(line.endPoint, convertUnits));
            
            //Case arc (a circle is an arc too, and is rebuilt as a circle below)
            if (curve is LANRITORArc arc && !(curve is LANRITORCircle))
            {
                // The arc is rebuilt through three points: start, mid and end. This fixes both its
                // sweep and its direction.
                return new ArcCurve(new Arc(
                    lanritorPtToRhinoPt(arc.startPoint, convertUnits),
                    lanritorPtToRhinoPt(arc.midPoint, convertUnits),
                    lanritorPtToRhinoPt(arc.endPoint, convertUnits)
                    ));
            }

            //Case circle
            if (curve is LANRITORCircle circle)
            {
                // LANRITOR lengths are in metres, so the radius is converted to model units just like
                // the centre point.
                double radius = convertUnits ? GHUnitsConverter.convertLengthMToModelUnits(circle.radius) : circle.radius;

                // The plane is built at the centre with the stored normal, which is copied without
                // scaling. Only its direction matters for the plane.
                return new ArcCurve(new Circle(
                    new Plane(lanritorPtToRhinoPt(circle.center, convertUnits), lanritorVecToRhinoVec(circle.planeNormal)),
                    lanritorPtToRhinoPt(circle.center, convertUnits),
                    radius
                    ));
            }
            
            //Case spline
            if (curve is LANRITORSpline nurb)
            {
                // Dimension 3, rational only if the spline says so, order degree + 1, and one slot
                // per control point.
                NurbsCurve crv = new NurbsCurve(3, nurb.isRational, nurb.degree + 1, nurb.splineControlPoints.Count);

                //Set points
                for(int i = 0; i < nurb.splineControlPoints.Count; i++)
                {
                    var cp = nurb.splineControlPoints[i].point;
                    double weight = nurb.splineControlPoints[i].weight;

                    Point3d converted = lanritorPtToRhinoPt(cp, convertUnits);

                    // Coordinates are multiplied by the weight before being set, so the point is
                    // passed in weighted (homogeneous) form together with its weight.
                    crv.Points.SetPoint(i, converted.X * weight, converted.Y * weight, converted.Z * weight, weight);
                }

                //Set knots - ignore first and last knot
                for (int i = 1; i < nurb.uKnotValues.Count - 1; i++)
                {
                    // Rhino stores point count + degree − 1 knots, two fewer than the full vector.
                    // The first and last entries are therefore dropped. For example, degree 3 with
                    // 4 points: uKnotValues has 8 entries, and indices 1 to 6 go to Rhino knots 0
                    // to 5.
                    crv.Knots[i - 1] = nurb.uKnotValues[i];
                }

                // An invalid result gives null, so callers must expect a null curve.
                if (!crv.IsValid)
                    return null;

                return crv;
            }

            // Any curve that is not a line, arc, circle or spline ends here.
            throw new NotSupportedException("Other types of curves are not yet implemented.");
        }

        /// <summary>
        /// Uses the static metre-to-model-units conversion, not the shared converter that init
        /// sets. With convertUnits false the coordinates are copied as they are.
        /// </summary>
        public static Point3d lanritorPtToRhinoPt(LANRITORPoint point, bool convertUnits = true)
        {
            if (convertUnits)
            {
                double x = GHUnitsConverter.convertLengthMToModelUnits(point.X);
                double y = GHUnitsConverter.convertLengthMToModelUnits(point.Y);
                double z = GHUnitsConverter.convertLengthMToModelUnits(point.Z);

                return new Point3d(x, y, z);
            }
            else
                return new Point3d(point.X, point.Y, point.Z);
        }

        public static Vector3d lanritorVecToRhinoVec(BIMExport.Geometry.Vector3d vector)
        {
            // Components are copied without unit conversion.
            return new Vector3d(vector.X, vector.Y, vector.Z);
        }

        #endregion

        //Used by the converter
        private static GHUnitsConverter m_unitsConverter = new GHUnitsConverter(LANRITORUnitSet.getDefaultMetric());
    }
}
