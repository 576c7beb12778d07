/*
 * Builds the outline of an angle section centred on its bounding box, x from -B/2 to B/2 and y
 * from -D/2 to D/2. The vertical leg of thickness tw lies along the left edge and the horizontal
 * leg of thickness tf along the bottom. An optional root fillet r1 and toe roundings r2 are
 * inserted only when their radius is positive. getSectionGeometry walks the outline as one chain
 * and returns it as a planar surface.
 */
using System;
using System.Collections.Generic;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORParametricSectionL : LANRITORParametricSection
    {
        #region Constructors

        public LANRITORParametricSectionL(string name, double B, double D, double tf, double tw, double r1 = 0.0, double r2 = 0.0) :
            base(name)
        {
            m_typeString = "L";
            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.tf, tf);
            addSectionParameter(LANRITORParametricSectionParameterType.tw, tw);
            addSectionParameter(LANRITORParametricSectionParameterType.r1, r1);
            // r2 is clamped just below the thinner leg. For example, tw=8, tf=10, r2=12 stores
            // min(12, 7.96) = 7.96, so a toe arc can never span a whole leg thickness. r1 is
            // stored unclamped.
            addSectionParameter(LANRITORParametricSectionParameterType.r2, Math.Min(r2,Math.Min(tw, tf)*0.995));
        }

        private LANRITORParametricSectionL(LANRITORParametricSectionL other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }
        #endregion

        #region Public methods

        public override object deepCopy()
        {
            return new LANRITORParametricSectionL(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double tf = getSectionParameterValue(LANRITORParametricSectionParameterType.tf);
            double tw = getSectionParameterValue(LANRITORParametricSectionParameterType.tw);
            double r1 = getSectionParameterValue(LANRITORParametricSectionParameterType.r1);
            double r2 = getSectionParameterValue(LANRITORParametricSectionParameterType.r2);

            List<LANRITORCurve> l_Curves = new List<LANRITORCurve>();
            
            // The bottom edge from the bottom-right corner, then the full left outer edge up to
            // the top-left corner.
            l_Curves.AddRange(new List<LANRITORCurve>
            {
                new LANRITORLine(new LANRITORPoint( B/2, -D/2, 0), new LANRITORPoint( -B/2, -D/2, 0)),
                new LANRITORLine(new LANRITORPoint( -B/2, -D/2, 0), new LANRITORPoint( -B/2, D/2, 0)),
            });

            // With r2 = 0, both toe points collapse onto the sharp corner (-B/2+tw, D/2), so the
            // following line starts there and no arc is added. Example: B=100, D=150, tw=10, r2=5
            // gives (-45,75) and (-40,70).
            var r2p1 = r2 > 0 ? new LANRITORPoint(-B/2+tw-r2, D/2, 0) : new LANRITORPoint(-B/2+tw, D/2, 0);
            var r2p2 = r2 > 0 ? new LANRITORPoint(-B/2+tw, D/2-r2, 0) : new LANRITORPoint(-B/2+tw, D/2, 0);

            l_Curves.Add(new LANRITORLine(new LANRITORPoint(-B / 2, D / 2, 0), r2p1));
            if (r2 > 0)
            {
                // The toe arcs use -Z while the root fillet uses +Z, matching their opposite
                // bends: the toes are convex and the root is concave.
                l_Curves.Add(new LANRITORArc(r2p1, r2p2, new LANRITORPoint(-B / 2 + tw - r2, D / 2 - r2, 0), r2, -Vector3d.getZ()));
            }

            // The root fillet centre is r1 from both inner faces. With B=100, D=150, tw=10, tf=12,
            // r1=8 it runs from (-40,-55) to (-32,-63).
            var r1p1 = r1 > 0 ? new LANRITORPoint(-B / 2 + tw, -D / 2 + tf + r1, 0) : new LANRITORPoint(-B / 2 + tw, -D / 2 + tf, 0);
            var r1p2 = r1 > 0 ? new LANRITORPoint(-B / 2 + tw + r1, -D / 2 + tf, 0) : new LANRITORPoint(-B / 2 + tw, -D / 2 + tf, 0);

            l_Curves.Add(new LANRITORLine(r2p2, r1p1));
            if (r1 > 0)
            {
                l_Curves.Add(new LANRITORArc(r1p1, r1p2, new LANRITORPoint(-B / 2 + tw + r1, -D / 2 + tf + r1, 0), r1, Vector3d.getZ()));
            }

            // The second toe rounds the right end of the horizontal leg's top face. With the
            // values above and r2=5, it goes from (45,-63) to (50,-68).
            var r2p3 = r2 > 0 ? new LANRITORPoint(B/2-r2, -D / 2 + tf, 0) : new LANRITORPoint(B/2, -D / 2 + tf, 0);
            var r2p4 = r2 > 0 ? new LANRITORPoint(B/2, -D / 2 + tf - r2, 0) : new LANRITORPoint(B/2, -D / 2 + tf, 0);

            l_Curves.Add(new LANRITORLine(r1p2, r2p3));
            if (r2 > 0)
            {
                l_Curves.Add(new LANRITORArc(r2p3, r2p4, new LANRITORPoint(B/2 -r2, -D/2+tf-r2, 0), r2, -Vector3d.getZ()));
            }
            // This closes the chain at the bottom-right corner where the first line began.
            l_Curves.Add(new LANRITORLine(r2p4, new LANRITORPoint( B / 2, -D / 2 , 0)));

            LANRITORPlanarCurveLoop loop = LANRITORPlanarCurveLoop.create(l_Curves);

            return new LANRITORPlanarSurface(loop);
        }
        #endregion
    }
}
