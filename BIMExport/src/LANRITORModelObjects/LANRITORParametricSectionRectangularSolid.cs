/*
 * Describes a solid rectangular section by width B and depth D, stored as parameters on the
 * LANRITORParametricSection base, and turns them into a planar surface with one closed outer loop
 * and no inner loops. deepCopy builds a new instance through the private copy constructor, which
 * copies the parameters and type string.
 */
namespace BIMExport.LANRITORModelObjects
{
    using BIMExport.Common.Enums;
    using BIMExport.LANRITORGeometry;
    using System.Collections.Generic;

    public class LANRITORParametricSectionRectangularSolid : LANRITORParametricSection
    {
        public LANRITORParametricSectionRectangularSolid(string name, double B, double D) :
            base(name)
        {
            m_typeString = "Rectangular Solid";
            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
        }

        private LANRITORParametricSectionRectangularSolid(LANRITORParametricSectionRectangularSolid other)
            : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        #region Interface functions
        public override object deepCopy()
        {
            LANRITORParametricSectionRectangularSolid result = new LANRITORParametricSectionRectangularSolid(this);
            return result;
        }
        #endregion

        #region Override functions
        /// <summary>
        /// The rectangle is centred on the origin with B along x and D along y; its four edges run
        /// clockwise from the top-left corner, each starting where the previous one ends. With
        /// B=200, D=100 the corners are (±100, ±50).
        /// </summary>
        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);

            List<LANRITORCurve> outerCurves = new List<LANRITORCurve>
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

            // The one-argument LANRITORPlanarSurface constructor is used because a solid section
            // has no inner loop.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(outerCurves));
        }
        #endregion
    }
}
