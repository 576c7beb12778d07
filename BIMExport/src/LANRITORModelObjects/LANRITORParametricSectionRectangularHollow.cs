/*
 * Describes a rectangular hollow section by outer width B, outer depth D, wall thickness t and
 * optional inner and outer corner radii ri and ro, stored as named parameters on the
 * LANRITORParametricSection base. getSectionGeometry reads those parameters back and builds a
 * planar surface centred on the origin, with width along x and depth along y. The surface has an
 * outer closed loop and one inner loop set in by t on every side. Each loop gets rounded corners
 * when its radius is positive and four straight edges otherwise. deepCopy goes through the private
 * copy constructor, which copies the parameters and type string from the source.
 */
namespace BIMExport.LANRITORModelObjects
{
    using BIMExport.Common.Enums;
    using BIMExport.Geometry;
    using BIMExport.LANRITORGeometry;
    using System.Collections.Generic;

    public class LANRITORParametricSectionRectangularHollow : LANRITORParametricSection
    {
        /// <summary>
        /// ri and ro default to 0, which makes getSectionGeometry draw sharp inner and outer
        /// corners.
        /// </summary>
        public LANRITORParametricSectionRectangularHollow(string name, double B, double D, double t, double ri = 0, double ro = 0) :
            base(name)
        {
            m_typeString = "Rectangular Hollow";
            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);

            addSectionParameter(LANRITORParametricSectionParameterType.ri, ri);
            addSectionParameter(LANRITORParametricSectionParameterType.ro, ro);
        }

        /// <summary>
        /// Called only by deepCopy; copyParameters brings over the parameter values, and the type
        /// string is taken from the source rather than set literally.
        /// </summary>
        private LANRITORParametricSectionRectangularHollow(LANRITORParametricSectionRectangularHollow other)
            : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        #region Interface functions
        public override object deepCopy()
        {
            return new LANRITORParametricSectionRectangularHollow(this);
        }
        #endregion

        #region Override functions
        /// <summary>
        /// Both loops run clockwise seen from +Z, starting at the left end of the top edge and
        /// going right, down, left and up. Every curve starts where the previous one ends, and the
        /// last ends where the first starts, so each list forms a closed chain.
        /// </summary>
        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
            double ri = getSectionParameterValue(LANRITORParametricSectionParameterType.ri);
            double ro = getSectionParameterValue(LANRITORParametricSectionParameterType.ro);

            List<LANRITORCurve> outerCurves;
            // A positive ro trims each straight edge by ro at both ends and fills each corner with
            // a quarter arc of radius ro, centred ro in from both sides; zero or negative ro uses
            // the sharp rectangle. Example with B=100, D=50, ro=5: the top edge runs from (-45,25)
            // to (45,25), and the first arc goes from (45,25) to (50,20) about the centre (45,20).
            if (ro > 0)
            {
                // Each corner arc turns clockwise seen from +Z (the first goes from directly above
                // its centre to directly right of it), which matches the -Z normal passed to every
                // arc here and in the inner loop.
                outerCurves = new List<LANRITORCurve>
                {
                    new LANRITORLine(
                        new LANRITORPoint(-B / 2 + ro, D / 2),
                        new LANRITORPoint(B / 2 - ro, D / 2)
                    ),

                    new LANRITORArc(
                        new LANRITORPoint(B / 2 - ro, D / 2), new LANRITORPoint(B / 2, D / 2 - ro),
                        new LANRITORPoint(B / 2 - ro, D / 2 - ro), ro,
                        -Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    ),

                    new LANRITORLine(
                        new LANRITORPoint(B / 2, D / 2 - ro),
                        new LANRITORPoint(B / 2, -D / 2 + ro)
                    ),

                    new LANRITORArc(
                        new LANRITORPoint(B / 2, -D / 2 + ro), new LANRITORPoint(B / 2 - ro, -D / 2),
                        new LANRITORPoint(B / 2 - ro, -D / 2 + ro), ro,
                        -Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    ),

                    new LANRITORLine(
                        new LANRITORPoint(B / 2 - ro, -D / 2),
                        new LANRITORPoint(-B / 2 + ro, -D / 2)
                    ),

                    new LANRITORArc(
                        new LANRITORPoint(-B / 2 + ro, -D / 2), new LANRITORPoint(-B / 2, -D / 2 + ro),
                        new LANRITORPoint(-B / 2 + ro, -D / 2 + ro), ro,
                        -Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-B / 2, -D / 2 + ro),
                        new LANRITORPoint(-B / 2, D / 2 - ro)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(-B / 2, D / 2 - ro), new LANRITORPoint(-B / 2 + ro, D / 2),
                        new LANRITORPoint(-B / 2 + ro, D / 2 - ro), ro,
                        -Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    )

                };
            }
            else
            {
                // Without rounding, the loop joins the four corners (±B/2, ±D/2) in the same
                // clockwise order.
                outerCurves = new List<LANRITORCurve>
                {
                    new LANRITORLine(
                        new LANRITORPoint(-B / 2, D / 2),
                        new LANRITORPoint(B / 2, D / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(B / 2, D / 2),
                        new LANRITORPoint(B / 2, -D / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(B / 2, -D / 2),
                        new LANRITORPoint(-B / 2, -D / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-B / 2, -D / 2),
                        new LANRITORPoint(-B / 2, D / 2)
                    )
                };
            }

            List<LANRITORCurve> innerCurves;
            // innerWeb is the inner width and innerFlange the inner depth, each reduced by one
            // wall thickness per side; with B=100, D=50 and t=4 they are 92 and 42, so the inner
            // rectangle spans x from -46 to 46 and y from -21 to 21.
            double innerWeb = B - t * 2;
            double innerFlange = D - t * 2;
            // The inner corners follow the outer pattern but use radius ri measured on the inner
            // rectangle, so ri and ro are independent; ro=5 with ri=0 gives rounded outside
            // corners around a sharp-cornered opening.
            if (ri > 0)
            {
                innerCurves = new List<LANRITORCurve>
                {
                    new LANRITORLine(
                        new LANRITORPoint(-innerWeb / 2 + ri, innerFlange / 2),
                        new LANRITORPoint(innerWeb / 2 - ri, innerFlange / 2)
                    ),

                    new LANRITORArc(
                        new LANRITORPoint(innerWeb / 2 - ri, innerFlange / 2), new LANRITORPoint(innerWeb / 2, innerFlange / 2 - ri),
                        new LANRITORPoint(innerWeb / 2 - ri, innerFlange / 2 - ri), ri,
                        -Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    ),

                    new LANRITORLine(
                        new LANRITORPoint(innerWeb / 2, innerFlange / 2 - ri),
                        new LANRITORPoint(innerWeb / 2, -innerFlange / 2 + ri)
                    ),

                    new LANRITORArc(
                        new LANRITORPoint(innerWeb / 2, -innerFlange / 2 + ri), new LANRITORPoint(innerWeb / 2 - ri, -innerFlange / 2),
                        new LANRITORPoint(innerWeb / 2 - ri, -innerFlange / 2 + ri), ri,
                        -Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    ),

                    new LANRITORLine(
                        new LANRITORPoint(innerWeb / 2 - ri, -innerFlange / 2),
                        new LANRITORPoint(-innerWeb / 2 + ri, -innerFlange / 2)
                    ),

                    new LANRITORArc(
                        new LANRITORPoint(-innerWeb / 2 + ri, -innerFlange / 2), new LANRITORPoint(-innerWeb / 2, -innerFlange / 2 + ri),
                        new LANRITORPoint(-innerWeb / 2 + ri, -innerFlange / 2 + ri), ri,
                        -Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-innerWeb / 2, -innerFlange / 2 + ri),
                        new LANRITORPoint(-innerWeb / 2, innerFlange / 2 - ri)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(-innerWeb / 2, innerFlange / 2 - ri), new LANRITORPoint(-innerWeb / 2 + ri, innerFlange / 2),
                        new LANRITORPoint(-innerWeb / 2 + ri, innerFlange / 2 - ri), ri,
                        -Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    )
                };
            }
            else
            {
                innerCurves = new List<LANRITORCurve>
                {
                    new LANRITORLine(
                        new LANRITORPoint(-innerWeb / 2, innerFlange / 2),
                        new LANRITORPoint(innerWeb / 2, innerFlange / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(innerWeb / 2, innerFlange / 2),
                        new LANRITORPoint(innerWeb / 2, -innerFlange / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(innerWeb / 2, -innerFlange / 2),
                        new LANRITORPoint(-innerWeb / 2, -innerFlange / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-innerWeb / 2, -innerFlange / 2),
                        new LANRITORPoint(-innerWeb / 2, innerFlange / 2)
                    )
                };
            }

            // The inner rectangle is the only entry in the inner-loop list, while the outer loop
            // is passed separately as the boundary, leaving the wall between the two loops.
            List<LANRITORPlanarCurveLoop> innerLoops = new List<LANRITORPlanarCurveLoop>
            {
                LANRITORPlanarCurveLoop.create(innerCurves)
            };
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(outerCurves), innerLoops);
        }
        #endregion
    }
}
