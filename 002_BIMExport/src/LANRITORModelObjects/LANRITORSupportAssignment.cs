using BIMExport.Common;
using System;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Support assignment for one loadcase; it holds its own copy of the support so the spring
    /// distribution can be set per assignment.
    /// </summary>
    public class LANRITORSupportAssignment
    {
        private LANRITORSupport      m_support;
        private string          m_loadcase;

        public LANRITORSupportAssignment(LANRITORSupport support, string loadcase, LANRITORSupportSpringDistribution springDistributionType)
        {
            // Copied before setSpringDistributionType so the caller's support object is not
            // modified.
            m_support = GlobalHelpers.getDeepCopy(support);
            m_support.setSpringDistributionType(springDistributionType);
            m_loadcase = loadcase;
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

            // A null loadcase equals only another null loadcase.
            return this.support.Equals(other.support) && String.Equals(this.loadcase, other.loadcase);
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
