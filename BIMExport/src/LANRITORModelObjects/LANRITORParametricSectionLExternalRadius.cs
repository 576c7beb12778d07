/*
 * Builds an angle outline whose legs share one thickness t. The bend is rounded with concentric
 * inner and outer arcs when r is positive. Unlike the centred sections, the origin is the top
 * outer corner of the vertical leg. The profile runs down to y = -D and right to x = B.
 * getSectionGeometry picks one of two fixed curve lists by r, then wraps the list in a planar loop
 * and surface.
 */
using System.Collections.Generic;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORParametricSectionLExternalRadius : LANRITORParametricSection
    {
        #region Constructors

        public LANRITORParametricSectionLExternalRadius(string name, double B, double D, double t, double r = 0.0) :
            base(name)
        {
            m_typeString = "L (External radius)";
            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        private LANRITORParametricSectionLExternalRadius(LANRITORParametricSectionLExternalRadius other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }
        #endregion

        #region Public methods

        public override object deepCopy()
        {
            return new LANRITORParametricSectionLExternalRadius(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
            double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);
            
            List<LANRITORCurve> l_Curves;

            // Only a strictly positive r rounds the heel; otherwise the corner at (0,-D) is sharp.
            if (r > 0)
            {

                // Both arcs share the centre (t+r, -D+t+r), with radius r inside and r+t outside,
                // so the bend keeps the leg thickness t. Example: B=80, D=100, t=6, r=10 gives
                // centre (16,-84). The inner arc runs from (6,-84) to (16,-94) and the outer arc
                // from (16,-100) to (0,-84). Their normals are opposite because the chain runs
                // through the bend in opposite directions.
                l_Curves = new List<LANRITORCurve>
                {
                    new LANRITORLine(new LANRITORPoint( 0, 0, 0), new LANRITORPoint( t, 0, 0)),

                    new LANRITORLine(new LANRITORPoint( t, 0, 0), new LANRITORPoint( t, -D+t+r, 0)),

                    new LANRITORArc(new LANRITORPoint( t, -D+t+r, 0), new LANRITORPoint( t+r, -D+t, 0), new LANRITORPoint( t+r, -D+t+r, 0), r, Vector3d.getZ()),

                    new LANRITORLine(new LANRITORPoint( t+r, -D+t, 0), new LANRITORPoint(B, -D+t, 0)),

                    new LANRITORLine(new LANRITORPoint( B, -D+t, 0), new LANRITORPoint( B, -D, 0)),

                    new LANRITORLine(new LANRITORPoint( B, -D, 0), new LANRITORPoint( t+r, -D, 0)),

                    new LANRITORArc(new LANRITORPoint( t+r, -D, 0), new LANRITORPoint( 0, -D+t+r, 0), new LANRITORPoint( t+r, -D+t+r, 0), r+t, -Vector3d.getZ()),

                    new LANRITORLine(new LANRITORPoint( 0, -D+t+r, 0), new LANRITORPoint( 0, 0, 0)),

                };
            }
            else
            {

                // Six lines outline the sharp-cornered angle, running from the origin around to
                // the outer heel at (0,-D) and back up.
                l_Curves = new List<LANRITORCurve>
                {
                    new LANRITORLine(new LANRITORPoint( 0, 0, 0), new LANRITORPoint( t, 0, 0)),

                    new LANRITORLine(new LANRITORPoint( t, 0, 0), new LANRITORPoint( t, -D+t, 0)),

                    new LANRITORLine(new LANRITORPoint( t, -D+t, 0), new LANRITORPoint(B, -D+t, 0)),

                    new LANRITORLine(new LANRITORPoint( B, -D+t, 0), new LANRITORPoint( B, -D, 0)),

                    new LANRITORLine(new LANRITORPoint( B, -D, 0), new LANRITORPoint( 0, -D, 0)),

                    new LANRITORLine(new LANRITORPoint( 0, -D, 0), new LANRITORPoint( 0, 0, 0)),
                };
            }

            // The chosen list already ends at (0,0) where it began, so the loop is closed by
            // construction.
            LANRITORPlanarCurveLoop loop = LANRITORPlanarCurveLoop.create(l_Curves);

            return new LANRITORPlanarSurface(loop);
        }

        #endregion
    }
}
