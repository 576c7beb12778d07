using System.Collections.Generic;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// LANRITOR parametric section class for a C section with external radius.
    /// </summary>
    public class LANRITORParametricSectionCExternalRadius : LANRITORParametricSection
    {
        /// <summary>
        /// Initialises a new instance of the LANRITORParametricSectionCExternalRadius.
        /// </summary>
        /// <param name="name">Unique name identifier.</param>
        /// <param name="B">          
        /// Overall breadth of section profile excluding fillet.
        /// </param>
        /// <param name="D">
        /// Overall depth of section profile.
        /// </param>
        /// <param name="t">
        /// The thickness of the walls of the profile.
        /// </param>
        /// <param name="r">
        /// The outer radius of the corner fillets.
        /// </param>
        public LANRITORParametricSectionCExternalRadius(string name, double B, double D, double t, double r = 0) : base(name)
        {
            // The type string is set directly here, and the copy constructor carries it over
            // unchanged.
            m_typeString = "C (External radius)";
            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
            // r defaults to 0, which selects the sharp-cornered outline in getSectionGeometry.
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">Object to copy.</param>
        LANRITORParametricSectionCExternalRadius(LANRITORParametricSectionCExternalRadius other) : base(other.name)
        {
            // Parameters are copied from the other section rather than passed in again, so B, D, t
            // and r carry over unchanged.
            copyParameters(other);
            m_typeString = other.typeString;
        }

        #region LANRITORParametricSection overrides
        /// <summary>
        /// Deep copy method for this parametric section.
        /// </summary>
        /// <returns>A new object that is a copy of this parametric section.</returns>
        public override object deepCopy()
        {
            return new LANRITORParametricSectionCExternalRadius(this);
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Gets the geometry for this parametric section.
        /// </summary>
        /// <returns>The planar surface representing the section profile.</returns>
        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
            double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);
            // The outline starts at the top left, with y running downward (negative) and z always
            // 0.
            List<LANRITORCurve> curves;
                
            // set out points that define the section in 3D
            if (r > 0)
            {
                // Each curve starts where the last one ends, so the list forms one closed loop for
                // the curve-loop factory.
                curves = new List<LANRITORCurve>()
                {
                    new LANRITORLine(new LANRITORPoint(t + r, 0, 0), new LANRITORPoint(B, 0, 0)),
                    new LANRITORLine(new LANRITORPoint(B, 0, 0), new LANRITORPoint(B, -t, 0)),
                    new LANRITORLine(new LANRITORPoint(B, -t, 0), new LANRITORPoint((t + r), -t, 0)),
                    new LANRITORArc(new LANRITORPoint((t + r), -t, 0), new LANRITORPoint(t, -(t + r), 0), new LANRITORPoint((t + r), -(t + r), 0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(t, -(t + r), 0), new LANRITORPoint(t, -(D - (t + r)), 0)),
                    new LANRITORArc(new LANRITORPoint(t, -(D - (t + r)), 0), new LANRITORPoint((t + r), -(D - t), 0), new LANRITORPoint((t + r), -(D - (t + r)), 0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint((t + r), -(D - t), 0), new LANRITORPoint(B, -(D - t), 0)),
                    new LANRITORLine(new LANRITORPoint(B, -(D - t), 0), new LANRITORPoint(B, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(B, -D, 0), new LANRITORPoint((t + r), -D, 0)),
                    new LANRITORArc(new LANRITORPoint((t + r), -D, 0), new LANRITORPoint(0, -(D - (t + r)), 0), new LANRITORPoint((t + r), -(D - (t + r)), 0), (r + t), -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                    new LANRITORLine(new LANRITORPoint(0, -(D - (t + r)), 0), new LANRITORPoint(0, -(r + t), 0)),
                    new LANRITORArc(new LANRITORPoint(0, -(r + t), 0), new LANRITORPoint((t + r), 0, 0), new LANRITORPoint((t + r), -(r + t), 0), (r + t), -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
                };
            }
            else
            {
                curves = new List<LANRITORCurve>()
                {
                    new LANRITORLine(new LANRITORPoint(0, 0, 0), new LANRITORPoint(B, 0, 0)),
                    new LANRITORLine(new LANRITORPoint(B, 0, 0), new LANRITORPoint(B, -t, 0)),
                    new LANRITORLine(new LANRITORPoint(B, -t, 0), new LANRITORPoint(t, -t, 0)),
                    new LANRITORLine(new LANRITORPoint(t, -t, 0), new LANRITORPoint(t, -(D - t), 0)),
                    new LANRITORLine(new LANRITORPoint(t, -(D - t), 0), new LANRITORPoint(B, -(D - t), 0)),
                    new LANRITORLine(new LANRITORPoint(B, -(D - t), 0), new LANRITORPoint(B, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(B, -D, 0), new LANRITORPoint(0, -D, 0)),
                    new LANRITORLine(new LANRITORPoint(0, -D, 0), new LANRITORPoint(0, 0, 0)),
                };
            }

            // Curve order matters because the loop is built from the list in sequence.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(curves));
        }
        #endregion
    }
}
