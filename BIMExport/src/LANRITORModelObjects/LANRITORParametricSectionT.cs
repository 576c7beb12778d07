/*
 * Describes a T section by overall width B, overall depth D, flange thickness tf, stem thickness
 * tw and an optional fillet radius r, kept as parameters on the LANRITORParametricSection base.
 * getSectionGeometry reads them back and traces one closed outline centred on the origin. The
 * flange spans the full width across the top, from y = D/2 down to D/2 - tf, and the stem of width
 * tw runs from there to y = -D/2. deepCopy creates the copy through the private constructor, which
 * copies the parameters and type string.
 */
namespace BIMExport.LANRITORModelObjects
{
    using BIMExport.Common.Enums;
    using BIMExport.Geometry;
    using BIMExport.LANRITORGeometry;
    using System.Collections.Generic;

    public class LANRITORParametricSectionT : LANRITORParametricSection
    {
        /// <summary>
        /// r defaults to 0, which gives square corners where the stem meets the flange.
        /// </summary>
        public LANRITORParametricSectionT(string name, double B, double D, double tf, double tw, double r = 0) :
            base(name)
        {
            m_typeString = "T";
            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.tf, tf);
            addSectionParameter(LANRITORParametricSectionParameterType.tw, tw);
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        private LANRITORParametricSectionT(LANRITORParametricSectionT other)
            : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        #region Interface functions
        public override object deepCopy()
        {
            LANRITORParametricSectionT result = new LANRITORParametricSectionT(this);
            return result;
        }
        #endregion

        #region Override functions
        /// <summary>
        /// The outline runs clockwise from the top-left flange corner: across the top, down the
        /// right flange tip, back along the flange underside to the stem, down the stem's right
        /// face, across its foot, up its left face, out along the left flange underside and up the
        /// left tip. Example with B=100, D=80, tf=10, tw=8: the flange underside sits at y=30 and
        /// the stem faces at x=±4.
        /// </summary>
        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double tf = getSectionParameterValue(LANRITORParametricSectionParameterType.tf);
            double tw = getSectionParameterValue(LANRITORParametricSectionParameterType.tw);
            double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);

            List<LANRITORCurve> outerCurves;

            // A positive r shortens the flange underside and the top of each stem face by r and
            // joins them with a quarter arc centred r away from both; with the example values and
            // r=6, the right fillet goes from (10,30) to (4,24) about the centre (10,24). Zero or
            // negative r uses the straight-cornered outline.
            if (r > 0)
            {
                // These fillets turn counterclockwise seen from +Z (the first goes from directly
                // above its centre to directly left of it), so they take Vector3d.getZ(), while
                // the hollow section's outward corners turn the other way and take
                // -Vector3d.getZ().
                outerCurves = new List<LANRITORCurve>
                {
                    new LANRITORLine(
                        new LANRITORPoint(-B / 2, D / 2),
                        new LANRITORPoint(B / 2, D / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(B / 2, D / 2),
                        new LANRITORPoint(B / 2, D / 2 - tf)
                    ),

                    new LANRITORLine(
                        new LANRITORPoint(B / 2, D / 2 - tf),
                        new LANRITORPoint(tw / 2 + r, D / 2 - tf)
                    ),

                    new LANRITORArc(
                        new LANRITORPoint(tw / 2 + r, D / 2 - tf), new LANRITORPoint(tw / 2, D / 2 - tf - r),
                        new LANRITORPoint(tw / 2 + r, D / 2 - tf - r), r,
                        Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    ),

                    new LANRITORLine(
                        new LANRITORPoint(tw / 2, D / 2 - tf - r),
                        new LANRITORPoint(tw / 2, -D / 2)
                    ),

                    new LANRITORLine(
                        new LANRITORPoint(tw / 2, -D / 2),
                        new LANRITORPoint(-tw / 2, -D / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-tw / 2, -D / 2),
                        new LANRITORPoint(-tw / 2, D / 2 - tf - r)
                    ),

                    new LANRITORArc(
                        new LANRITORPoint(-tw / 2, D / 2 - tf - r), new LANRITORPoint(-tw / 2 - r, D / 2 - tf),
                        new LANRITORPoint(-tw / 2 - r, D / 2 - tf - r), r,
                        Vector3d.getZ(), LANRITORArc.ArcType.Undefined
                    ),

                    new LANRITORLine(
                        new LANRITORPoint(-tw / 2 - r, D / 2 - tf),
                        new LANRITORPoint(-B / 2, D / 2 - tf)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-B / 2, D / 2 - tf),
                        new LANRITORPoint(-B / 2, D / 2)
                    )

                };
            }
            else
            {
                outerCurves = new List<LANRITORCurve>
                {
                    new LANRITORLine(
                        new LANRITORPoint(-B / 2, D / 2),
                        new LANRITORPoint(B / 2, D / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(B / 2, D / 2),
                        new LANRITORPoint(B / 2, D / 2 - tf)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(B / 2, D / 2 - tf),
                        new LANRITORPoint(tw / 2, D / 2 - tf)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(tw / 2, D / 2 - tf),
                        new LANRITORPoint(tw / 2, -D / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(tw / 2, -D / 2),
                        new LANRITORPoint(-tw / 2, -D / 2)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-tw / 2, -D / 2),
                        new LANRITORPoint(-tw / 2, D / 2 - tf)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-tw / 2, D / 2 - tf),
                        new LANRITORPoint(-B / 2, D / 2 - tf)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(-B / 2, D / 2 - tf),
                        new LANRITORPoint(-B / 2, D / 2)
                    )
                };
            }

            // Only an outer loop is passed, since the T outline encloses no opening.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(outerCurves));
        }
        #endregion
    }
}
