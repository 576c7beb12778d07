/*
 * Pairs a LANRITORGeometric with an analysis name and compares pairs by both parts.
 */
using System;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    ///     Represents a Geometric Assignment in LANRITOR
    /// </summary>
    public sealed class LANRITORGeometricAssignment : IEquatable<LANRITORGeometricAssignment>
    {
        private LANRITORGeometric m_geometric;
        private String m_analysis;

        public LANRITORGeometricAssignment(LANRITORGeometric geometric, String analysis)
        {
            m_geometric = geometric;
            m_analysis = analysis;
        }

        public LANRITORGeometric geometric => m_geometric;
        public String analysis => m_analysis;

        public bool Equals(LANRITORGeometricAssignment other)
        {
            // Analysis names compare case-sensitively, and two nulls match. other and its
            // geometric must not be null.
            return this.m_geometric.Equals( other.m_geometric ) && String.Equals( m_analysis, other.m_analysis );
        }

        public override bool Equals(object obj)
        {
            LANRITORGeometricAssignment asgn = obj as LANRITORGeometricAssignment;
            if (asgn == null)
            {
                return false;
            }

            return Equals( asgn );
        }

        /// <summary>
        /// A null analysis hashes as 0, in step with the null handling in Equals; geometric must be
        /// non-null.
        /// </summary>
        public override int GetHashCode() { return 17 + m_geometric.GetHashCode() * 31 + ( m_analysis?.GetHashCode() ?? 0 ) * 31; }
    }
}
