/*
 * Builds the closed outline of an I-section whose top and bottom flanges can differ in width and
 * thickness. The constructor stores seven named parameters. getSectionGeometry reads them back and
 * traces the profile as one chain of lines, plus arcs when r is positive. It then wraps the chain
 * in a planar loop and surface. The profile is centred on the origin: y runs from -D/2 to D/2, and
 * each flange spans half its own width either side of x = 0.
 */
using System.Collections.Generic;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORParametricSectionIUnequal : LANRITORParametricSection
    {
        #region Constructors

        /// <summary>
        /// Parameters are stored by type, so getSectionGeometry depends on these keys rather than
        /// on argument order. r defaults to 0.0, which gives sharp web-to-flange corners.
        /// </summary>
        public LANRITORParametricSectionIUnequal(string name, double Bt, double Bb, double D, double tft, double tfb, double tw, double r = 0.0) :
            base(name)
        {
            m_typeString = "I (Unequal Flange)";
            addSectionParameter(LANRITORParametricSectionParameterType.Bt, Bt);
            addSectionParameter(LANRITORParametricSectionParameterType.Bb, Bb);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.tft, tft);
            addSectionParameter(LANRITORParametricSectionParameterType.tfb, tfb);
            addSectionParameter(LANRITORParametricSectionParameterType.tw, tw);
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        /// <summary>
        /// Used only by deepCopy. It copies the stored parameter values and the type string from
        /// another instance instead of re-running the public constructor.
        /// </summary>
        private LANRITORParametricSectionIUnequal(LANRITORParametricSectionIUnequal other): base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }
        #endregion

        #region Public methods

        public override object deepCopy()
        {
            return new LANRITORParametricSectionIUnequal(this);
        }

        /// <summary>
        /// Each parameter is read back by its key every time this is called, so a changed parameter
        /// value is reflected in the outline on the next call.
        /// </summary>
        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double Bt = getSectionParameterValue(LANRITORParametricSectionParameterType.Bt);
            double Bb = getSectionParameterValue(LANRITORParametricSectionParameterType.Bb);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double tft = getSectionParameterValue(LANRITORParametricSectionParameterType.tft);
            double tfb = getSectionParameterValue(LANRITORParametricSectionParameterType.tfb);
            double tw = getSectionParameterValue(LANRITORParametricSectionParameterType.tw);
            double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);

            List<LANRITORCurve> l_Curves;

            // Only a strictly positive r adds fillets; zero or a negative value takes the
            // sharp-cornered branch.
            if (r > 0)
            {

                // Sixteen curves run clockwise from the top-left corner, and each one starts where
                // the previous one ended. Each fillet centre sits r in from both the web face and
                // the flange face, so the arc meets both faces. Example: Bt=200, D=400, tft=20,
                // tw=10, r=15 gives a top flange underside at y=180. The first fillet then runs
                // from (20,180) to (5,165), with centre (20,165).
                l_Curves = new List<LANRITORCurve>
                {
                    new LANRITORLine(new LANRITORPoint( -Bt/2, D/2, 0), new LANRITORPoint( Bt/2, D/2, 0)),

                    new LANRITORLine(new LANRITORPoint( Bt/2, D/2, 0), new LANRITORPoint( Bt/2, D/2-tft, 0)),

                    new LANRITORLine(new LANRITORPoint( Bt/2, D/2-tft, 0), new LANRITORPoint( tw/2+r, D/2-tft, 0)),
                    new LANRITORArc(new LANRITORPoint( tw/2+r, D/2-tft, 0), new LANRITORPoint( tw/2, D/2-tft-r, 0), new LANRITORPoint( tw/2+r, D/2-tft-r, 0), r, Vector3d.getZ()),

                    new LANRITORLine(new LANRITORPoint( tw/2, D/2-tft-r, 0), new LANRITORPoint(tw/2, -D/2+tfb+r, 0)),

                    new LANRITORArc(new LANRITORPoint( tw/2, -D/2+tfb+r, 0), new LANRITORPoint(tw/2+r, -D/2+tfb, 0), new LANRITORPoint( tw/2+r, -D/2+tfb+r, 0), r, Vector3d.getZ()),

                    new LANRITORLine(new LANRITORPoint( tw/2+r, -D/2+tfb, 0), new LANRITORPoint( Bb/2, -D/2+tfb, 0)),

                    new LANRITORLine(new LANRITORPoint( Bb/2, -D/2+tfb, 0), new LANRITORPoint( Bb/2, -D/2, 0)),

                    new LANRITORLine(new LANRITORPoint( Bb/2, -D/2, 0), new LANRITORPoint( -Bb/2, -D/2, 0)),

                    new LANRITORLine(new LANRITORPoint( -Bb/2, -D/2, 0), new LANRITORPoint( -Bb/2, -D/2+tfb, 0)),

                    new LANRITORLine(new LANRITORPoint( -Bb/2, -D/2+tfb, 0), new LANRITORPoint( -tw/2-r, -D/2+tfb, 0)),
                    new LANRITORArc(new LANRITORPoint( -tw/2-r, -D/2+tfb, 0), new LANRITORPoint( -tw/2, -D/2+tfb+r, 0), new LANRITORPoint( -tw/2-r, -D/2+tfb+r, 0), r, Vector3d.getZ()),

                    new LANRITORLine(new LANRITORPoint( -tw/2, -D/2+tfb+r, 0), new LANRITORPoint( -tw/2, D/2-tft-r, 0)),

                    new LANRITORArc(new LANRITORPoint( -tw/2, D/2-tft-r, 0), new LANRITORPoint( -tw/2-r, D/2-tft, 0), new LANRITORPoint( -tw/2-r, D/2-tft-r, 0), r, Vector3d.getZ()),

                    new LANRITORLine(new LANRITORPoint( -tw/2-r, D/2-tft, 0), new LANRITORPoint( -Bt/2, D/2-tft, 0)),

                    new LANRITORLine(new LANRITORPoint( -Bt/2, D/2-tft, 0), new LANRITORPoint( -Bt/2, D/2, 0)),
                };
            }
            else
            {

                // The same clockwise path without fillets has twelve lines. The web faces meet the
                // flange undersides directly at x = ±tw/2.
                l_Curves = new List<LANRITORCurve>
                {
                    new LANRITORLine(new LANRITORPoint( -Bt/2, D/2, 0), new LANRITORPoint( Bt/2, D/2, 0)),

                    new LANRITORLine(new LANRITORPoint( Bt/2, D/2, 0), new LANRITORPoint( Bt/2, D/2-tft, 0)),

                    new LANRITORLine(new LANRITORPoint( Bt/2, D/2-tft, 0), new LANRITORPoint( tw/2, D/2-tft, 0)),

                    new LANRITORLine(new LANRITORPoint( tw/2, D/2-tft, 0), new LANRITORPoint( tw/2, -D/2+tfb, 0)),

                    new LANRITORLine(new LANRITORPoint( tw/2, -D/2+tfb, 0), new LANRITORPoint( Bb/2, -D/2+tfb, 0)),

                    new LANRITORLine(new LANRITORPoint( Bb/2, -D/2+tfb, 0), new LANRITORPoint( Bb/2, -D/2, 0)),

                    new LANRITORLine(new LANRITORPoint( Bb/2, -D/2, 0), new LANRITORPoint( -Bb/2, -D/2, 0)),

                    new LANRITORLine(new LANRITORPoint( -Bb/2, -D/2, 0), new LANRITORPoint( -Bb/2, -D/2+tfb, 0)),

                    new LANRITORLine(new LANRITORPoint( -Bb/2, -D/2+tfb, 0), new LANRITORPoint( -tw/2, -D/2+tfb, 0)),

                    new LANRITORLine(new LANRITORPoint( -tw/2, -D/2+tfb, 0), new LANRITORPoint( -tw/2, D/2-tft, 0)),

                    new LANRITORLine(new LANRITORPoint( -tw/2, D/2-tft, 0), new LANRITORPoint( -Bt/2, D/2-tft, 0)),

                    new LANRITORLine(new LANRITORPoint( -Bt/2, D/2-tft, 0), new LANRITORPoint( -Bt/2, D/2, 0)),
                };
            }

            // The curve order above forms the loop's boundary, so reordering entries would break
            // the chain's end-to-start continuity.
            LANRITORPlanarCurveLoop loop = LANRITORPlanarCurveLoop.create(l_Curves);

            return new LANRITORPlanarSurface(loop);
        }

        #endregion
    }
}
