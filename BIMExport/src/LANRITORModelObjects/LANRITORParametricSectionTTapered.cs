/*
 * Describes a T section with tapered flanges by B, D, tf, tw, radii r1 and r2 and an angle m in
 * degrees, stored as parameters on the LANRITORParametricSection base after m is range-checked.
 * deepCopy goes through the private copy constructor, which copies the parameters and type string,
 * while getSectionGeometry returns null instead of building an outline.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    using BIMExport.Common.Enums;
    using BIMExport.LANRITORGeometry;

    public class LANRITORParametricSectionTTapered : LANRITORParametricSection
    {
        public LANRITORParametricSectionTTapered(string name, double B, double D, double tf, double tw, double r1, double r2, double m = 90) :
            base(name)
        {
            m_typeString = "T (Tapered flanges)";
            // m may be 90, 120 or anything between, and defaults to 90; outside that range an
            // ArgumentException is thrown before any parameter is stored.
            if(m < 90 || m > 120)
            {
                throw new ArgumentException("Angle m must be between 90 and 120 degrees.", nameof(m));
            }
            addSectionParameter(LANRITORParametricSectionParameterType.B, B);
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.tf, tf);
            addSectionParameter(LANRITORParametricSectionParameterType.tw, tw);
            addSectionParameter(LANRITORParametricSectionParameterType.r1, r1);
            addSectionParameter(LANRITORParametricSectionParameterType.r2, r2);
            addSectionParameter(LANRITORParametricSectionParameterType.m, m);
        }

        private LANRITORParametricSectionTTapered(LANRITORParametricSectionTTapered other)
            : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        #region Interface functions
        public override object deepCopy()
        {
            var result = new LANRITORParametricSectionTTapered(this);
            return result;
        }
        #endregion

        #region Override functions
        public override LANRITORPlanarSurface getSectionGeometry()
        {
            return null;
        }
        #endregion
    }
}
