/*
 * Defines a hollow circular section from outer diameter D and wall thickness t, and builds its
 * cross-section as a ring-shaped planar surface. The outer boundary is a circle of radius D/2
 * centred on the origin, and a second, smaller circle is passed as a hole loop. Parameters are
 * stored at construction and read back when geometry is requested, and deepCopy clones through a
 * private copy constructor.
 */
using System.Collections.Generic;

using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORParametricSectionCircularHollow : LANRITORParametricSection
    {
        public LANRITORParametricSectionCircularHollow(string name,
                                                   double D,
                                                   double t) : base(name)
        {
            m_typeString = "Circular Hollow";

            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
        }

        private LANRITORParametricSectionCircularHollow(LANRITORParametricSectionCircularHollow other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy()
        {
            return new LANRITORParametricSectionCircularHollow(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry()
        {
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);

            List<LANRITORCurve> sectionOuterCurves = new List<LANRITORCurve>();
            // The start vector is the X axis scaled to the radius, and the normal is +Z, matching
            // the other sections' XY-plane outlines.
            sectionOuterCurves.Add(LANRITORCircle.create(new LANRITORPoint(0, 0, 0), D / 2, Vector3d.getX() * (D / 2), Vector3d.getZ()));

            // inner curves
            double innerD = (D / 2) - t;
            // The value held in innerD is used as a radius: D/2 - t. For example, D=100 and t=5
            // give an outer radius of 50 and an inner radius of 45.
            List<LANRITORCurve> sectionInnerCurves = new List<LANRITORCurve> {
                LANRITORCircle.create(new LANRITORPoint(0, 0, 0),
                                  innerD,
                                  Vector3d.getX() * innerD,
                                  Vector3d.getZ())
            };
            // The inner circle is wrapped as the only entry in the list of hole loops.
            List<LANRITORPlanarCurveLoop> innerCurveLoops = new List<LANRITORPlanarCurveLoop> { LANRITORPlanarCurveLoop.create(sectionInnerCurves) };

            // The outer loop is the boundary and the inner loop is cut out of it, leaving an
            // annulus of width t.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(sectionOuterCurves), innerCurveLoops);
        }
    }
}
