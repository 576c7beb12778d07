/*
 * Defines a solid circular section from a single diameter D, and builds its cross-section as one
 * circle of radius D/2 on the XY plane, centred on the origin, with no holes. deepCopy clones
 * through a private copy constructor.
 */
using System.Collections.Generic;

using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects {
    public class LANRITORParametricSectionCircularSolid : LANRITORParametricSection {
        public LANRITORParametricSectionCircularSolid(string name, double D) : base(name) {
            m_typeString = "Circular Solid";

            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
        }

        private LANRITORParametricSectionCircularSolid(LANRITORParametricSectionCircularSolid other) : base(other.name) {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy() {
            return new LANRITORParametricSectionCircularSolid(this);
        }

        public override LANRITORPlanarSurface getSectionGeometry() {
            double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            List<LANRITORCurve> sectionCurves = new List<LANRITORCurve>();
            // For example, D=60 gives a circle of radius 30 that starts at (30,0,0), with a +Z
            // normal.
            sectionCurves.Add(LANRITORCircle.create(new LANRITORPoint(0, 0, 0), D / 2, Vector3d.getX() * (D / 2), Vector3d.getZ()));
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(sectionCurves));
        }
    }
}
