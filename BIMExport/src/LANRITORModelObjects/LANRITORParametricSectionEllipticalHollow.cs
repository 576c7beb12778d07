/*
 * Defines a hollow elliptical section from D, B and wall thickness t, and builds its cross-section
 * as a planar surface bounded by an outer ellipse with one smaller ellipse as a hole. Both
 * ellipses are centred on the origin and are created with the X axis and a +Z normal. Parameters
 * are stored at construction and read back each time geometry is requested. deepCopy clones
 * through a private copy constructor.
 */
using System.Collections.Generic;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORParametricSectionEllipticalHollow : LANRITORParametricSection
    {
        /// <summary>
        /// The arguments arrive in the order D, B, t, while getSectionGeometry reads B before D.
        /// Only the parameter types link the two, not positions.
        /// </summary>
        public LANRITORParametricSectionEllipticalHollow(string name,
                                                     double D,
                                                     double B,
                                                     double t) : base(name)
        {
            m_typeString = "Elliptical Hollow";

            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
        }

        private LANRITORParametricSectionEllipticalHollow(LANRITORParametricSectionEllipticalHollow other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy()
        {
            return new LANRITORParametricSectionEllipticalHollow(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry()
        {
            // Reads the stored values by parameter type, so the order of reading does not matter.
            double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);

            // The outer ellipse is created with half-extents B/2 and D/2, B/2 being the one passed
            // first alongside the X axis.
            List<LANRITORCurve> sectionOuterCurves = new List<LANRITORCurve>();
            sectionOuterCurves.Add(LANRITOREllipse.create(B / 2, D / 2,
                                                 new LANRITORPoint(0, 0, 0),
                                                 Vector3d.getX(),
                                                 Vector3d.getZ()));

            // inner curves
            List<LANRITORCurve> sectionInnerCurves = new List<LANRITORCurve>
            {
                LANRITOREllipse.create(B / 2 - t, D / 2 - t,
                                   new LANRITORPoint(0, 0, 0),
                                   Vector3d.getX(),
                                   Vector3d.getZ())
            };
            // The inner ellipse shrinks both half-extents by t. For example, B=200, D=100 and t=10
            // give an outer ellipse of 100 by 50 and an inner one of 90 by 40, which becomes the
            // single hole loop.
            List<LANRITORPlanarCurveLoop> innerCurveLoops = new List<LANRITORPlanarCurveLoop> { LANRITORPlanarCurveLoop.create(sectionInnerCurves) };

            // The outer ellipse is the boundary and the inner one is removed from it, leaving a
            // wall of thickness t.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(sectionOuterCurves), innerCurveLoops);
        }
    }
}
