using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORWrite
{
    /// <summary>
    /// Script text that the attribute, member and assignment writers share: coordinates, release
    /// names, and the commands that create a line of any curve type.
    /// </summary>
    static class CommonWriterMethods
    {
        private static readonly string[] s_releaseNames = { "u", "v", "w", "thx", "thy", "thz" };

        public static string getCoordString(LANRITORPoint point)
        {
            return String.Format("{0}, {1}, {2}", point.X, point.Y, point.Z);
        }

        public static string getCoordString(Vector3d vector)
        {
            return String.Format("{0}, {1}, {2}", vector.X, vector.Y, vector.Z);
        }

        /// <summary>
        /// The release name of a degree of freedom, in the order of DegreeOfFreedom (ux to thz).
        /// </summary>
        public static string getReleaseStringFor(int dof)
        {
            return s_releaseNames[dof];
        }

        /// <summary>
        /// Stores the spline as curve map mapId, for a surface created from a map to use as a trim.
        /// </summary>
        public static string getLANRITORForSplineCurveMap(LANRITORSpline spline, int mapId)
        {
            var sb = new StringBuilder();
            appendNurbsData(sb, spline);
            sb.AppendLine(String.Format("call geometryData.setCurveMapId({0})", mapId));
            sb.Append("call database.createGeometryMap(geometryData)");
            return sb.ToString();
        }

        /// <summary>
        /// Creates the feature's line and binds it to the feature's variable.
        /// </summary>
        public static string getLANRITORToCreateCurve(LANRITORLineFeature lineFeature, bool translateInGlobalSystem)
        {
            LANRITORCurve curve = translateInGlobalSystem ? lineFeature.curve.getTranslated() : lineFeature.curve;
            return getLANRITORToCreateCurve(curve, LANRITORVariableNames.lineName(lineFeature));
        }

        /// <summary>
        /// Creates a line of the curve and binds it to the variable: a straight line from its end
        /// points, an arc through its start, middle and end points, a circle through three of its
        /// points, and any other curve from its NURBS data.
        /// </summary>
        public static string getLANRITORToCreateCurve(LANRITORCurve curve, string variableName)
        {
            var sb = new StringBuilder();
            if (curve is LANRITORLine)
            {
                appendCoordsCreation(sb, "straight", curve.startPoint, curve.endPoint);
            }
            else if (curve is LANRITORCircle circle)
            {
                appendCoordsCreation(sb, "circle", circle.startPoint, circle.getPointAtAngle(2.0 * Math.PI / 3.0), circle.getPointAtAngle(4.0 * Math.PI / 3.0));
            }
            else if (curve is LANRITORArc arc)
            {
                appendCoordsCreation(sb, "arc", arc.startPoint, arc.midPoint, arc.endPoint);
            }
            else if (curve is LANRITORSpline spline)
            {
                appendNurbsData(sb, spline);
            }
            else
            {
                throw new InvalidOperationException("Curve type not supported by the LANRITOR writer.");
            }
            sb.Append(String.Format("set {0} = database.createLine(geometryData).getObjects(\"line\")(0)", variableName));
            return sb.ToString();
        }

        private static void appendCoordsCreation(StringBuilder sb, string createMethod, params LANRITORPoint[] points)
        {
            sb.AppendLine("call geometryData.setAllDefaults()");
            sb.AppendLine(String.Format("call geometryData.setCreateMethod(\"{0}\")", createMethod));
            foreach (LANRITORPoint point in points)
            {
                sb.AppendLine(String.Format("call geometryData.addCoords({0})", getCoordString(point)));
            }
        }

        private static void appendNurbsData(StringBuilder sb, LANRITORSpline spline)
        {
            sb.AppendLine("call geometryData.setAllDefaults()");
            sb.AppendLine("call geometryData.setCreateMethod(\"nurb\")");
            sb.AppendLine(String.Format("call geometryData.setUDegree({0})", spline.degree));
            foreach (LANRITORNurbsKnot knot in spline.uKnots)
            {
                sb.AppendLine(String.Format("call geometryData.addUKnot({0}, {1})", knot.value, knot.multiplicity));
            }
            List<LANRITORNurbsControlPoint> controlPoints = spline.splineControlPoints.ToList();
            sb.AppendLine(String.Format("call geometryData.setControlPointSizes({0}, 1)", controlPoints.Count));
            for (int i = 0; i < controlPoints.Count; i++)
            {
                sb.AppendLine(String.Format("call geometryData.setControlPointCoords({0}, 0, {1})", i, getCoordString(controlPoints[i].point)));
                // Weights are written only for rational splines, as for surfaces.
                if (spline.isRational)
                {
                    sb.AppendLine(String.Format("call geometryData.setWeight({0}, 0, {1})", i, controlPoints[i].weight));
                }
            }
        }
    }
}
