/*
 * Defines a C-shaped parametric section from width B, depth D, flange thickness tf, web thickness
 * tw and optional fillet radius r, and turns those stored values into one closed planar outline
 * centred on the origin. The web runs along the left edge, from x = -B/2 to -B/2 + tw. The two
 * flanges extend right to x = B/2 at the top and bottom edges y = ±D/2. The constructor stores the
 * values through the base class, and getSectionGeometry reads them back to build lines, plus two
 * arcs when r is positive. deepCopy clones the section through a private copy constructor.
 */
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using System.Collections.Generic;

namespace BIMExport.LANRITORModelObjects {
    public class LANRITORParametricSectionC : LANRITORParametricSection {
        /// <summary>
        /// Stores the five values under their parameter types. r defaults to 0, which later selects
        /// the outline with sharp inner corners.
        /// </summary>
        public LANRITORParametricSectionC(string name,
                                       double B,
                                       double D,
                                       double tf,
                                       double tw,
                                       double r = 0) : base(name) {
            m_typeString = "C";

            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.tf, tf);
            addSectionParameter(LANRITORParametricSectionParameterType.tw, tw);
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        /// <summary>
        /// Used only by deepCopy. It takes the name and parameters from the base helper and the
        /// type string from the source section.
        /// </summary>
        private LANRITORParametricSectionC(LANRITORParametricSectionC other) : base(other.name) {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        /// <summary>
        /// The result is typed as object, so callers must cast it back to the section type.
        /// </summary>
        public override object deepCopy() {
            return new LANRITORParametricSectionC(this);
        }

        /// <summary>
        /// Reads the five stored values each time it is called. It returns a surface with a single
        /// outer loop and no holes.
        /// </summary>
        public override LANRITORPlanarSurface getSectionGeometry() {
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double tf = getSectionParameterValue(LANRITORParametricSectionParameterType.tf);
            double tw = getSectionParameterValue(LANRITORParametricSectionParameterType.tw);
            double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);

            List<LANRITORCurve> sectionCurves;

            // A positive r rounds the two inner corners where the web meets the flanges; zero or a
            // negative r gives square corners. For example, B=100, D=200, tf=10, tw=8 and r=12 put
            // the underside of the top flange at y=90, running from x=50 to x=-30. An arc centred
            // at (-30,78) then leads to (-42,78), and the web face drops to (-42,-78).
            if (r > 0) {
                // Ten curves, eight lines and two arcs, run clockwise from the top-left corner,
                // and each one starts where the previous one ends. Each arc is given as start,
                // end, centre, radius and a +Z normal, so the loop closes back at (-B/2, D/2).
                sectionCurves = new List<LANRITORCurve> {
                    new LANRITORLine(new LANRITORPoint(-B / 2, D / 2, 0), new LANRITORPoint(B / 2, D / 2, 0)),
                    new LANRITORLine(new LANRITORPoint(B / 2, D / 2, 0), new LANRITORPoint(B / 2, (D / 2) - tf, 0)),
                    new LANRITORLine(new LANRITORPoint(B / 2, (D / 2) - tf, 0), new LANRITORPoint((-B / 2) + tw + r, (D / 2) - tf, 0)),
                    new LANRITORArc(
                            new LANRITORPoint((-B / 2) + tw + r, (D / 2) - tf, 0),
                            new LANRITORPoint((-B / 2) + tw, (D / 2) - tf - r, 0),
                            new LANRITORPoint((-B / 2) + tw + r, (D / 2) - tf - r, 0),
                            r,
                            Vector3d.getZ(),
                            LANRITORArc.ArcType.Undefined
                    ),
                    new LANRITORLine(new LANRITORPoint((-B / 2) + tw, (D / 2) - tf - r, 0), new LANRITORPoint((-B / 2) + tw, (-D / 2) + tf + r, 0)),
                    new LANRITORArc(
                            new LANRITORPoint((-B / 2) + tw, (-D / 2) + tf + r, 0),
                            new LANRITORPoint((-B / 2) + tw + r, (-D / 2) + tf, 0),
                            new LANRITORPoint((-B / 2) + tw + r, (-D / 2) + tf + r, 0),
                            r,
                            Vector3d.getZ(),
                            LANRITORArc.ArcType.Undefined
                    ),
                    new LANRITORLine(new LANRITORPoint((-B / 2) + tw + r, (-D / 2) + tf, 0), new LANRITORPoint(B / 2, (-D / 2) + tf, 0)),
                    new LANRITORLine(new LANRITORPoint(B / 2, (-D / 2) + tf, 0), new LANRITORPoint(B / 2, -D / 2, 0)),
                    new LANRITORLine(new LANRITORPoint(B / 2, -D / 2, 0), new LANRITORPoint(-B / 2, -D / 2, 0)),
                    new LANRITORLine(new LANRITORPoint(-B / 2, -D / 2, 0), new LANRITORPoint(-B / 2, D / 2, 0))
                };
            } else {
                // Eight lines follow the same clockwise path, with the inner corners sitting
                // exactly at (-B/2 + tw, ±(D/2 - tf)).
                sectionCurves = new List<LANRITORCurve> {
                    new LANRITORLine(new LANRITORPoint(-B / 2, D / 2, 0), new LANRITORPoint(B / 2, D / 2, 0)),
                    new LANRITORLine(new LANRITORPoint(B / 2, D / 2, 0), new LANRITORPoint(B / 2, (D / 2) - tf, 0)),
                    new LANRITORLine(new LANRITORPoint(B / 2, (D / 2) - tf, 0), new LANRITORPoint((-B / 2) + tw, (D / 2) - tf, 0)),
                    new LANRITORLine(new LANRITORPoint((-B / 2) + tw, (D / 2) - tf, 0), new LANRITORPoint((-B / 2) + tw, (-D / 2) + tf, 0)),
                    new LANRITORLine(new LANRITORPoint((-B / 2) + tw, (-D / 2) + tf, 0), new LANRITORPoint(B / 2, (-D / 2) + tf, 0)),
                    new LANRITORLine(new LANRITORPoint(B / 2, (-D / 2) + tf, 0), new LANRITORPoint(B / 2, -D / 2, 0)),
                    new LANRITORLine(new LANRITORPoint(B / 2, -D / 2, 0), new LANRITORPoint(-B / 2, -D / 2, 0)),
                    new LANRITORLine(new LANRITORPoint(-B / 2, -D / 2, 0), new LANRITORPoint(-B / 2, D / 2, 0))
                };
            }

            // The ordered curve list becomes the surface's only boundary loop.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(sectionCurves));
        }
    }
}
