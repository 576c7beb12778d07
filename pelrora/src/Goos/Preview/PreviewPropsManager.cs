/*
 * Draws small viewport symbols such as springs, arrows, flat spirals, curved arrows and text
 * labels through the Grasshopper preview pipeline. Sizes are given in screen pixels and converted
 * to world lengths at the drawn point using the viewport scale, so a symbol keeps its on-screen
 * size at any zoom. The global scale enlarges text, symbols and line thickness together. A manager
 * is built from the preview wire arguments, and its line thickness is fixed at construction. A
 * value key for surface member previews, based on face, thickness and eccentricity, is also
 * defined below.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.Goos.Preview;
using Rhino.Geometry;
using System;
using System.Linq;

namespace pelrora.Goos.Preview
{
    internal class PreviewPropsManager
    {
        /// <summary>
        /// These are base sizes, each multiplied by the global scale before use.
        /// </summary>
        static double PROP_SPRING_RADIUS = 7.2;
        static double PROP_PLANAR_SPIRAL_RADIUS = 13.5;
        static double PROP_ARC_RADIUS_SCREEN_SIZE = 13.5;
        static double PROP_ARROWHEAD_SCREEN_SIZE = 13.5;
        static double PROP_ARC_ARROWHEAD_WORLD_SIZE = 8;
        /// <summary>
        /// The drawn line thickness is 3 times the global scale, clamped to the range 1 to 5.
        /// </summary>
        static int PROP_LINE_THICKNESS = 3;
        static int PROP_LINE_THICKNESS_MAX = 5;
        static int PROP_LINE_THICKNESS_MIN = 1;
        static int PROP_TEXT_HEIGHT = 13;

        double m_globalScale;
        int m_renderThickness;
        /// <summary>
        /// Supplies both the display pipeline used for drawing and the viewport used for size
        /// conversion.
        /// </summary>
        GH_PreviewWireArgs m_previewArgs;


        public PreviewPropsManager(GH_PreviewWireArgs args, double globalScale)
        {
            m_globalScale = globalScale;
            m_previewArgs = args;
            m_renderThickness = getRenderThickness(globalScale);
        }

        internal void draw2dText(string text, Point3d point, System.Drawing.Color color)
        {
            // Example: scale 1.5 gives 19.5, which Math.Round turns into 20.
            int scaledHeight = (int)Math.Round(PROP_TEXT_HEIGHT * m_globalScale);
            m_previewArgs.Pipeline.Draw2dText(text, color, point, true, scaledHeight);
        }

        internal void drawSpringProp(Point3d point, Vector3d direction, System.Drawing.Color color)
        {
            var worldSize = screenToWorldSize(point, PROP_SPRING_RADIUS);
            var pt2 = point;
            // The spiral needs a second point off its axis. Exact unit X or Y axes use +Z and Z
            // uses +X. Any other direction uses a vector perpendicular to it.
            if (direction.X == 1)
            {
                pt2 = point + new Vector3d(0, 0, 1) * worldSize;
            }
            else if (direction.Y == 1)
            {
                pt2 = point + new Vector3d(0, 0, 1) * worldSize;
            }
            else if (direction.Z == 1)
            {
                pt2 = point + new Vector3d(1, 0, 0) * worldSize;
            }
            else
            {
                pt2 = point + unitPerpendicularTo(direction) * worldSize;
            }
            // The spiral's axis runs backwards from the point along -direction. Pitch and both
            // radii equal worldSize, with 3 turns, so a coil of constant radius extends behind the
            // point.
            var spring = NurbsCurve.CreateSpiral(point, -direction, pt2, worldSize, 3.0, worldSize, worldSize);
            m_previewArgs.Pipeline.DrawCurve(spring, color, m_renderThickness);
        }

        internal void drawArrowProp(Point3d point, Vector3d direction, System.Drawing.Color color)
        {
            // The shaft is 27.675 px long before the global scale is applied.
            double arrowLength = 13.5 * 2.05;
            var worldSize = screenToWorldSize(point, arrowLength);

            // The shaft runs from the point back along direction, so the arrow ends at the point.
            // Its world length also scales with the length of direction.
            var pt2 = point - direction * worldSize;
            var line = new Line(pt2, point);
            m_previewArgs.Pipeline.DrawLine(line, color, m_renderThickness);
            // The arrowhead is sized on screen at 13.5 px times the global scale, with a world
            // size of 0.
            m_previewArgs.Pipeline.DrawArrowHead(point, direction, color, PROP_ARROWHEAD_SCREEN_SIZE * m_globalScale, 0);
        }

        internal void drawPlanarSpiral(Point3d point, Vector3d normal, System.Drawing.Color color)
        {
            var worldSize = screenToWorldSize(point, PROP_PLANAR_SPIRAL_RADIUS);
            var pt2 = point;
            if (normal.X == 1)
            {
                pt2 = point + new Vector3d(0, 0, 1) * worldSize;
            }
            else if (normal.Y == 1)
            {
                pt2 = point + new Vector3d(0, 0, 1) * worldSize;
            }
            else if (normal.Z == 1)
            {
                pt2 = point + new Vector3d(1, 0, 0) * worldSize;
            }
            else
            {
                pt2 = point + unitPerpendicularTo(normal) * worldSize;
            }
            // A pitch of 0 keeps the spiral flat in the plane of normal. It makes 1.7 turns while
            // the radius grows from 0 to worldSize.
            var spiral = NurbsCurve.CreateSpiral(point, normal, pt2, 0, 1.7, 0.0, worldSize);
            m_previewArgs.Pipeline.DrawCurve(spiral, color, m_renderThickness);
        }

        internal void drawArcWithArrow(Point3d point, Vector3d normal, System.Drawing.Color color)
        {
            double arcRadius = PROP_ARC_RADIUS_SCREEN_SIZE;
            var worldSize = screenToWorldSize(point, arcRadius);

            var plane = new Plane(point, normal);
            // The arc spans 4 radians (about 229 degrees) at radius worldSize, starting on the
            // plane's X axis.
            var arc = new Arc(plane, worldSize, 4.0);
            m_previewArgs.Pipeline.DrawArc(arc, color, m_renderThickness);

            // Arc.PointAt takes an angle in radians. The arrowhead sits at 3.0 and points along
            // the chord from 2.5, so it lies before the arc's end at 4.0.
            var arrowDirection = arc.PointAt(3.0) - arc.PointAt(2.5);
            // The arrowhead is sized on screen at 8 times the global scale, with a world size of
            // 0.
            m_previewArgs.Pipeline.DrawArrowHead(arc.PointAt(3.0), arrowDirection, color, PROP_ARC_ARROWHEAD_WORLD_SIZE * m_globalScale, 0);
        }




        double screenToWorldSize(Point3d point, double screenSize)
        {
            double pixelsPerUnit;
            m_previewArgs.Viewport.GetWorldToScreenScale(point, out pixelsPerUnit);
            // Example: 13.5 px at scale 1, where the viewport shows 10 pixels per unit, gives 1.35
            // world units.
            return screenSize * m_globalScale / pixelsPerUnit;
        }

        /// <summary>
        /// Any unit vector at right angles to the axis, for an axis that is not an exact unit axis.
        /// </summary>
        static Vector3d unitPerpendicularTo(Vector3d axis)
        {
            var perp = Vector3d.Zero;
            // PerpendicularTo sets perp in place to a vector at right angles to the axis, and
            // Unitize then scales it to length 1.
            perp.PerpendicularTo(axis);
            perp.Unitize();
            return perp;
        }

        int getRenderThickness(double scale)
        {
            // Examples: scale 1 gives 3, scale 2 gives 6 clamped to 5, scale 0.2 gives 0.6 raised
            // to 1, and scale 1.2 gives 3.6 rounded to 4.
            return (int)Math.Round(Math.Max(PROP_LINE_THICKNESS_MIN, Math.Min(PROP_LINE_THICKNESS_MAX, (PROP_LINE_THICKNESS * scale))));
        }
    }
}

namespace pelrora.Goos.Preview
{
    /// <summary>
    /// Key for a surface member's preview. Two keys are equal when the Brep face, thickness and
    /// eccentricity all match, with the doubles compared exactly and no tolerance.
    /// </summary>
    internal class SurfaceMemberPreviewKey : IEquatable<SurfaceMemberPreviewKey>
    {
        Rhino.Geometry.BrepFace m_rhinoFace;
        double m_thickness;
        double m_eccentricity;

        public SurfaceMemberPreviewKey(BrepFace rhinoFace, double thickness, double eccentricity)
        {
            m_rhinoFace = rhinoFace;
            m_thickness = thickness;
            m_eccentricity = eccentricity;
        }

        public bool Equals(SurfaceMemberPreviewKey other)
        {
            return m_rhinoFace.Equals(other.m_rhinoFace) &&
                m_thickness.Equals(other.m_thickness) &&
                  m_eccentricity.Equals(other.m_eccentricity);
        }

        public override bool Equals(object obj)
        {
            var key = obj as SurfaceMemberPreviewKey;
            if (key == null)
                return false;
            return Equals(key);
        }

        public override int GetHashCode()
        {
            // Each field's hash is multiplied by 31 and the results are added to 17.
            return 17 + (m_rhinoFace.GetHashCode()) * 31
                  + ((m_thickness.GetHashCode())) * 31
                  + ((m_eccentricity.GetHashCode())) * 31;
        }
    }
}
