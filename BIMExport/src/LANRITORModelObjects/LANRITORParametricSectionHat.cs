/*
 * Defines a hat-shaped parametric section from B, D, thickness t, lip length L and optional bend
 * radius r, and turns the stored values into one closed planar outline. The outline's origin is
 * the top-left outer corner. A top plate of thickness t spans x = 0 to B, and two legs of width t
 * drop to y = -D at x = 0..t and x = B-t..B. Lips of thickness t turn outward at the bottom,
 * reaching x = -L + t on the left and B + L - t on the right, for an overall width of B + 2L - 2t.
 * getSectionGeometry chooses between square and bent corners based on r, and deepCopy clones
 * through a private copy constructor.
 */
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using System.Collections.Generic;

namespace BIMExport.LANRITORModelObjects {
    public class LANRITORParametricSectionHat : LANRITORParametricSection {
        /// <summary>
        /// A single thickness t is used for the top plate, the legs and the lips. r defaults to 0,
        /// which selects the square-cornered outline.
        /// </summary>
        public LANRITORParametricSectionHat(string name,
                                        double B,
                                        double D,
                                        double t,
                                        double L,
                                        double r = 0) : base(name) {
            m_typeString = "Hat";

            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
            addSectionParameter(LANRITORParametricSectionParameterType.L, L);
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        private LANRITORParametricSectionHat(LANRITORParametricSectionHat other) : base(other.name) {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy() {
            return new LANRITORParametricSectionHat(this);
        }

        /// <summary>
        /// Reads all five values back by parameter type on each call.
        /// </summary>
        public override LANRITORPlanarSurface getSectionGeometry() {
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
            double L = getSectionParameterValue(LANRITORParametricSectionParameterType.L);
            double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);

            List<LANRITORCurve> sectionCurves;

            // A positive r rounds all eight bends; zero or a negative r keeps sharp corners. For
            // example, B=100, D=50, t=2, L=20 and r=3 make the top outer edge run from x=5 to
            // x=95. It then bends around centre (95,-5) with radius 5 to reach (100,-5), and the
            // right leg's outer face drops to (100,-45).
            if (r > 0) {
                // Twenty curves, twelve lines and eight arcs, run clockwise from the top edge, and
                // each one starts where the previous one ends. At each bend the outer arc has
                // radius r + t and the inner arc radius r, sharing a centre so the wall keeps
                // thickness t. Arcs of radius r + t are passed a -Z normal and those of radius r a
                // +Z normal. The lip ends keep square corners, and the last arc returns to the
                // starting point (r + t, 0).
                sectionCurves =
                new List<LANRITORCurve> {
                    new LANRITORLine(new LANRITORPoint(r + t, 0, 0), new LANRITORPoint(B - t - r, 0, 0)),
                    new LANRITORArc(new LANRITORPoint(B - t - r, 0, 0), new LANRITORPoint(B, -t - r, 0), new LANRITORPoint(B - t - r, -t - r, 0), r + t, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(B, -t - r, 0), new LANRITORPoint(B, -D + t + r, 0)),
                    new LANRITORArc(new LANRITORPoint(B, -D + t + r, 0), new LANRITORPoint(B + r, -D + t, 0), new LANRITORPoint(B + r, -D + t + r, 0), r, Vector3d.getZ(),LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(B + r, -D + t, 0), new LANRITORPoint(B + L - t, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(B + L - t, -D + t, 0), new LANRITORPoint(B + L - t, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(B + L - t, -D, 0), new LANRITORPoint(B + r, -D, 0)),
                    new LANRITORArc(new LANRITORPoint(B + r, -D, 0), new LANRITORPoint(B - t, -D + t + r, 0), new LANRITORPoint(B + r, -D + t + r, 0), r + t, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(B - t, -D + t + r, 0), new LANRITORPoint(B - t, -t - r, 0)),
                    new LANRITORArc(new LANRITORPoint(B - t, -t - r, 0), new LANRITORPoint(B - t - r, -t, 0), new LANRITORPoint(B - t - r, -t - r, 0), r, Vector3d.getZ(),LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(B - t - r, -t, 0), new LANRITORPoint(t + r, -t, 0)),
                    new LANRITORArc(new LANRITORPoint(t + r, -t, 0), new LANRITORPoint(t, -t - r, 0), new LANRITORPoint(t + r, -t - r, 0), r, Vector3d.getZ(),LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(t, -t - r, 0), new LANRITORPoint(t, -D + t + r, 0)),
                    new LANRITORArc(new LANRITORPoint(t, -D + t + r, 0), new LANRITORPoint(-r, -D, 0), new LANRITORPoint(-r, -D + t + r, 0), r + t, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(-r, -D, 0), new LANRITORPoint(-L + t, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(-L + t, -D, 0), new LANRITORPoint(-L + t, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(-L + t, -D + t, 0), new LANRITORPoint(-r, -D + t, 0)),
                    new LANRITORArc(new LANRITORPoint(-r, -D + t, 0), new LANRITORPoint(0, -D + t + r, 0), new LANRITORPoint(-r, -D + t + r, 0), r, Vector3d.getZ(),LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(0, -D + t + r, 0), new LANRITORPoint(0, -t - r, 0)),
                    new LANRITORArc(new LANRITORPoint(0, -t - r, 0), new LANRITORPoint(r + t, 0, 0), new LANRITORPoint(t + r, -t - r, 0), r + t, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined)
                };
            } else {
                // Twelve lines trace the same clockwise path with square corners: across the top,
                // down the right leg's outer face, out along and around the right lip, up the
                // right leg's inner face, and along the underside of the top plate. The path then
                // goes down the left leg's inner face, around the left lip, and back up the outer
                // face to (0,0).
                sectionCurves = new List<LANRITORCurve> {
                    new LANRITORLine(new LANRITORPoint(0, 0, 0), new LANRITORPoint(B, 0, 0)),
                    new LANRITORLine(new LANRITORPoint(B, 0, 0), new LANRITORPoint(B, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(B, -D + t, 0), new LANRITORPoint(B + L - t, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(B + L - t, -D + t, 0), new LANRITORPoint(B + L - t, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(B + L - t, -D, 0), new LANRITORPoint(B - t, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(B - t, -D, 0), new LANRITORPoint(B - t, -t, 0)),
                    new LANRITORLine(new LANRITORPoint(B - t, -t, 0), new LANRITORPoint(t, -t, 0)),
                    new LANRITORLine(new LANRITORPoint(t, -t, 0), new LANRITORPoint(t, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(t, -D, 0), new LANRITORPoint(-L + t, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(-L + t, -D, 0), new LANRITORPoint(-L + t, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(-L + t, -D + t, 0), new LANRITORPoint(0, -D + t, 0)),
                    new LANRITORLine(new LANRITORPoint(0, -D + t, 0), new LANRITORPoint(0, 0, 0))
                };
            }

            // The ordered curves form the surface's only boundary loop. The hat's open interior
            // lies outside that loop, so no hole loops are needed.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(sectionCurves));
        }
    }
}
