/*
 * Describes a temperature load by a top surface temperature, a bottom surface temperature and the
 * local axis, Y or Z, along which the temperature varies. It can be assigned to line and surface
 * members. All values are fixed at construction and exposed read-only. Equals compares the two
 * temperatures with MathHelpers.isEqual tolerance, the axis exactly, and then the base equality.
 * GetHashCode uses only the base hash, so equal loads share a hash as long as the base class keeps
 * its hash consistent with its equality.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Load that specifies a distribution of linearly varying temperatures along a LANRITORCurve
    /// </summary>
    public class LANRITORTemperatureProfileLoad : LANRITORLoad
    {
        public enum VariationAxis
        {
            LocalY,
            LocalZ
        }
        #region Fields

        private double m_tempTopSurface;

        private double m_tempBottomSurface;

        private VariationAxis m_variationAxis;
        #endregion

        #region Constructors

        public LANRITORTemperatureProfileLoad(double tempTopSurface, double tempBottomSurface, VariationAxis variationAxis, string name = "") : base(name)
        {
            m_supportedMemberTypes = new[] { typeof(LANRITORLineMember), typeof(LANRITORSurfaceMember) };
            m_tempBottomSurface = tempBottomSurface;
            m_tempTopSurface = tempTopSurface;
            m_variationAxis = variationAxis;
        }
        #endregion

        #region Members

        public double tempTopSurface
        {
            get
            {
                return m_tempTopSurface;
            }
        }

        public double tempBottomSurface
        {
            get
            {
                return m_tempBottomSurface;
            }
        }

        public VariationAxis variationAxis
        {
            get
            {
                return m_variationAxis;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORTemperatureProfileLoad;
            if (other == null)
            {
                return false;
            }
            return base.Equals(other) && MathHelpers.isEqual(tempTopSurface, other.tempTopSurface) && MathHelpers.isEqual(tempBottomSurface, other.tempBottomSurface) && variationAxis == other.variationAxis;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
