/*
 * Pairs a private deep copy of a support with either a loadcase or an analysis. The public
 * constructor takes the spring distribution explicitly, while the protected one asks the virtual
 * getSpringDistributionType, which subclasses override together with geometry. Because the support
 * is copied, setting its spring distribution never alters the caller's instance. Equality compares
 * the support, loadcase and analysis; the hash leaves out the analysis, which still gives equal
 * objects equal hashes.
 */
using BIMExport.Common;
using BIMExport.LANRITORGeometry;
using System;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORSupportAssignment
    {
        private LANRITORSupport      m_support;
        private string          m_loadcase;
        private string          m_analysis;

        public LANRITORSupportAssignment(LANRITORSupport support, string loadcase, LANRITORSupportSpringDistribution springDistributionType)
        {
            // Copied before mutation, so the same support can be assigned several times with
            // different spring distributions.
            m_support = GlobalHelpers.getDeepCopy(support);
            m_support.setSpringDistributionType(springDistributionType);
            m_loadcase = loadcase;
        }

        /// <summary>
        /// Support for one analysis; the subclass gives the spring distribution from its geometry.
        /// </summary>
        protected LANRITORSupportAssignment(LANRITORSupport support, string analysis)
        {
            m_support = GlobalHelpers.getDeepCopy(support);
            // This virtual call runs the subclass override before the subclass constructor body,
            // so the override must not rely on fields that body sets.
            m_support.setSpringDistributionType(getSpringDistributionType());
            m_analysis = analysis;
        }

        /// <summary>
        /// Null in the base class; subclasses supply the geometry the support is assigned to.
        /// </summary>
        public virtual ILPIGeometry geometry { get { return null; } }

        protected virtual LANRITORSupportSpringDistribution getSpringDistributionType()
        {
            return LANRITORSupportSpringDistribution.Unspecified;
        }

        public string analysis
        {
            get { return m_analysis; }
        }

        public LANRITORSupport support
        {
            get { return m_support; }
        }

        public string loadcase
        {
            get { return m_loadcase; }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORSupportAssignment;

            if (other == null)
                return false;

            // With the public constructor analysis stays null, and with the protected one loadcase
            // stays null, so the two kinds never compare equal.
            return this.support.Equals(other.support) && String.Equals(this.loadcase, other.loadcase) && String.Equals(this.analysis, other.analysis);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return 17
                    + this.support.GetHashCode() * 31
                    + (this.loadcase?.GetHashCode()??0) * 31;
            }
        }
    }
}
