/*
 * Defines parametric cross-sections: a channel with unequal flanges, and regular hexagons and
 * octagons, solid or hollow. Each constructor stores its dimensions with addSectionParameter.
 * getSectionGeometry reads them back with getSectionParameterValue, builds lines and arcs in the
 * XY plane at z = 0 and wraps them in a planar curve loop and surface. deepCopy goes through a
 * private constructor that takes the parameters and type string of the source. The hollow hexagon
 * uses the solid hexagon's vertex helper for both of its loops.
 */
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using System;
using System.Collections.Generic;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// The origin is the outer top-left corner. The top flange, Bt wide, lies between y = 0 and y =
    /// -t. The web lies between x = 0 and x = t. The bottom flange, Bb wide, ends at y = -D.
    /// </summary>
    public class LANRITORParametricSectionCUnequal : LANRITORParametricSection
    {
        /// <summary>
        /// r is the inner fillet radius; the default of zero selects the sharp-cornered outline in
        /// getSectionGeometry.
        /// </summary>
        public LANRITORParametricSectionCUnequal(string name, double Bt, double Bb, double D, double t, double r = 0.0) : base(name)
        {
            m_typeString = "C (Unequal Flange)";
            addSectionParameter(LANRITORParametricSectionParameterType.Bt, Bt);
            addSectionParameter(LANRITORParametricSectionParameterType.Bb, Bb);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        private LANRITORParametricSectionCUnequal(LANRITORParametricSectionCUnequal other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy()
        {
            return new LANRITORParametricSectionCUnequal(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double Bt = getSectionParameterValue(LANRITORParametricSectionParameterType.Bt);
            double Bb = getSectionParameterValue(LANRITORParametricSectionParameterType.Bb);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
            double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);

            List<LANRITORCurve> curves;
            // The loop runs clockwise. The inner corners between web and flanges get arcs of
            // radius r, turning left about +Z. The outer back corners get arcs of radius r + t
            // about the same centres, turning right about -Z, so the wall stays t thick around
            // each bend.
            if (r > 0.0)
            {
                // For Bt = 100, Bb = 80, D = 200, t = 10 and r = 5, the top edge runs from (15, 0)
                // to (100, 0), and the last arc (radius 15, centre (15, -15)) closes the loop at
                // (15, 0). Straight pieces have positive length only while t + r is below Bt and
                // Bb and 2(t + r) is below D.
                curves = new List<LANRITORCurve>()
                {
                    new LANRITORLine(new LANRITORPoint(t + r, 0, 0), new LANRITORPoint(Bt, 0, 0)),
                    new LANRITORLine(new LANRITORPoint(Bt, 0, 0), new LANRITORPoint(Bt, -t, 0)),
                    new LANRITORLine(new LANRITORPoint(Bt, -t, 0), new LANRITORPoint(t + r, -t, 0)),
                    new LANRITORArc(new LANRITORPoint(t + r, -t, 0), new LANRITORPoint(t, -t - r, 0), new LANRITORPoint(t + r, -t - r, 0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(t, -t - r, 0), new LANRITORPoint(t, -D + t + r, 0)),
                    new LANRITORArc(new LANRITORPoint(t, -D + t + r, 0), new LANRITORPoint(t + r, -D + t, 0), new LANRITORPoint(t + r, -D + t + r, 0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(t + r, -D + t, 0), new LANRITORPoint(Bb, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(Bb, -D + t, 0), new LANRITORPoint(Bb, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(Bb, -D, 0), new LANRITORPoint(t + r, -D, 0)),
                    new LANRITORArc(new LANRITORPoint(t + r, -D, 0), new LANRITORPoint(0, -D + t + r, 0), new LANRITORPoint(t + r, -D + t + r, 0), r + t, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(0, -D + t + r, 0), new LANRITORPoint(0, -r - t, 0)),
                    new LANRITORArc(new LANRITORPoint(0, -r - t, 0), new LANRITORPoint(t + r, 0, 0), new LANRITORPoint(t + r, -r - t, 0), r + t, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined)
                };
            }
            else
            {
                // Without a fillet, eight straight lines trace the same clockwise path with square
                // corners, starting and ending at the origin.
                curves = new List<LANRITORCurve>()
                {
                    new LANRITORLine(new LANRITORPoint(0, 0, 0), new LANRITORPoint(Bt, 0, 0)),
                    new LANRITORLine(new LANRITORPoint(Bt, 0, 0), new LANRITORPoint(Bt, -t, 0)),
                    new LANRITORLine(new LANRITORPoint(Bt, -t, 0), new LANRITORPoint(t, -t, 0)),
                    new LANRITORLine(new LANRITORPoint(t, -t, 0), new LANRITORPoint(t, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(t, -D + t, 0), new LANRITORPoint(Bb, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(Bb, -D + t, 0), new LANRITORPoint(Bb, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(Bb, -D, 0), new LANRITORPoint(0, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(0, -D, 0), new LANRITORPoint(0, 0, 0))
                };
            }
            // The curves are listed end to end in loop order, the last ending where the first
            // starts.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(curves));
        }
    }

    /// <summary>
    /// D is the outer distance across flats; t is the wall thickness, measured at right angles to
    /// each side.
    /// </summary>
    public class LANRITORParametricSectionHexagonHollow : LANRITORParametricSection
    {
        public LANRITORParametricSectionHexagonHollow(string name, double D, double t) : base(name)
        {
            m_typeString = "Hexagonal Hollow";
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
        }

        private LANRITORParametricSectionHexagonHollow(LANRITORParametricSectionHexagonHollow other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy()
        {
            return new LANRITORParametricSectionHexagonHollow(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
            var Vertices = LANRITORParametricSectionHexagonSolid.getVerticesForHexagon(D);
            var curves1 = new List<LANRITORCurve>();
            // The vertex array repeats its first point at the end, so stopping one short of Length
            // still joins all six sides.
            for (var index = 0; index < Vertices.Length - 1; index++)
                curves1.Add(new LANRITORLine(Vertices[index], Vertices[index + 1]));
            // The hole is the hexagon for across-flats D - 2t. It is concentric and uses the same
            // vertex order, so each side lies t inside the outer one. For D = 100 and t = 5, the
            // inner flats sit at y = ±45 instead of ±50.
            var vertices2 = LANRITORParametricSectionHexagonSolid.getVerticesForHexagon(D - (2 * t));
            var curves2 = new List<LANRITORCurve>();
            for (var index = 0; index < vertices2.Length - 1; index++)
                curves2.Add(new LANRITORLine(vertices2[index], vertices2[index + 1]));

            var curveLoop1 = LANRITORPlanarCurveLoop.create(curves1);
            var curveLoop2 = LANRITORPlanarCurveLoop.create(curves2);
            return new LANRITORPlanarSurface(curveLoop1, new List<LANRITORPlanarCurveLoop>() { curveLoop2 });
        }
    }

    public class LANRITORParametricSectionOctagonSolid : LANRITORParametricSection
    {
        public LANRITORParametricSectionOctagonSolid(string name, double D) : base(name)
        {
            m_typeString = "Octagonal Solid";
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
        }

        private LANRITORParametricSectionOctagonSolid(LANRITORParametricSectionOctagonSolid other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy()
        {
            return new LANRITORParametricSectionOctagonSolid(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            // relationship is 2(1 + √2), so D / relationship is half the side of a regular octagon
            // whose across-flats distance is D. For D = 100 that is about 20.71, giving sides of
            // about 41.42 and vertices such as (20.71, 50) and (50, 20.71).
            double relationship = (1 + Math.Sqrt(2.0)) * 2.0;
            // Nine points run clockwise from the top left, the first repeated at the end so that
            // the eight lines close the outline.
            var Vertices = new LANRITORPoint[]{
                new LANRITORPoint(-D/relationship, D/2, 0), new LANRITORPoint(D/relationship, D/2, 0), new LANRITORPoint(D/2, D/relationship, 0),
                new LANRITORPoint(D/2, -D/relationship, 0), new LANRITORPoint(D/relationship, -D/2, 0), new LANRITORPoint(-D/relationship, -D/2, 0),
                new LANRITORPoint(-D/2, -D/relationship, 0), new LANRITORPoint(-D/2, D/relationship, 0), new LANRITORPoint(-D/relationship, D/2, 0) };
            var curves = new List<LANRITORCurve>();
            for (var index = 0; index < Vertices.Length - 1; index++)
                curves.Add(new LANRITORLine(Vertices[index], Vertices[index + 1]));

            var curveLoop = LANRITORPlanarCurveLoop.create(curves);
            return new LANRITORPlanarSurface(curveLoop);
        }
    }

    public class LANRITORParametricSectionHexagonSolid : LANRITORParametricSection
    {
        /// <summary>
        /// Corners of a regular hexagon centred at the origin, with flats at y = ±D/2, so D is the
        /// distance across flats and each side is D/√3. The points run counterclockwise from the
        /// top right, the first repeated last. For D = 100 they lie at about (±28.87, ±50) and
        /// (±57.74, 0).
        /// </summary>
        internal static LANRITORPoint[] getVerticesForHexagon(double D)
        {
            var sqrt3 = Math.Sqrt(3.0);
            return new LANRITORPoint[]{
                new LANRITORPoint(D/2/sqrt3, D/2, 0), new LANRITORPoint(-D/2/sqrt3, D/2, 0), new LANRITORPoint(-D/sqrt3, 0, 0),
                new LANRITORPoint(-D/2/sqrt3, -D/2, 0), new LANRITORPoint(D/2/sqrt3, -D/2, 0), new LANRITORPoint(D/sqrt3, 0, 0),
                new LANRITORPoint(D/2/sqrt3, D/2, 0) };
        }
        public LANRITORParametricSectionHexagonSolid(string name, double D) : base(name)
        {
            m_typeString = "Hexagonal Solid";
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
        }

        private LANRITORParametricSectionHexagonSolid(LANRITORParametricSectionHexagonSolid other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy()
        {
            return new LANRITORParametricSectionHexagonSolid(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry()
        {
            var Vertices = getVerticesForHexagon(getSectionParameterValue(LANRITORParametricSectionParameterType.D));
            var curves = new List<LANRITORCurve>();
            for (var index = 0; index < Vertices.Length - 1; index++)
                curves.Add(new LANRITORLine(Vertices[index], Vertices[index + 1]));
            var curveLoop = LANRITORPlanarCurveLoop.create(curves);
            return new LANRITORPlanarSurface(curveLoop);
        }

    }
}
