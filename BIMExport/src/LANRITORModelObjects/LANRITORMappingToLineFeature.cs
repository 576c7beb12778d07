/*
 * Identifies the line feature that something is mapped onto: either a line member by its id, or
 * one edge of a surface member by member id and edge id. The constructor chosen fixes the mapping
 * type for good. An id that the chosen kind does not use stays at -1, and the edge id getter
 * refuses to return it.
 */
namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORMappingToLineFeature
    {
        public enum MappingType { ToLineMember = 0, ToSurfaceEdge = 1 }

        private MappingType m_mapType;
        private int m_mappedMemberId = -1;
        private int m_mappedSurfaceEdgeId = -1;

        public LANRITORMappingToLineFeature(int lineMemberId)
        {
            m_mapType = MappingType.ToLineMember;
            m_mappedMemberId = lineMemberId;
        }

        public LANRITORMappingToLineFeature(int surfaceMemberId, int surfaceEdgeId)
        {
            m_mapType = MappingType.ToSurfaceEdge;
            m_mappedMemberId = surfaceMemberId;
            m_mappedSurfaceEdgeId = surfaceEdgeId;
        }

        public MappingType mapType { get { return m_mapType; } }

        public int mappedMemberId { get { return m_mappedMemberId; } }

        public int mappedSurfaceEdgeId
        {
            get
            {
                // The edge id has meaning only for surface-edge mappings; reading it on a
                // line-member mapping throws rather than returning -1.
                if (m_mapType == MappingType.ToSurfaceEdge)
                    return m_mappedSurfaceEdgeId;
                else
                    throw new System.Exception("Mapping to a line member has no surface edge id.");
            }
        }

        public override bool Equals(object obj)
        {
            LANRITORMappingToLineFeature other = obj as LANRITORMappingToLineFeature;

            if (other == null)
                return false;

            if (this.mapType != other.mapType)
                return false;

            // The edge id is read only once both types are known to match and to be surface-edge,
            // so the throwing getter is never reached for line-member mappings.
            if (this.mapType == MappingType.ToSurfaceEdge && this.mappedSurfaceEdgeId != other.mappedSurfaceEdgeId)
                return false;

            if (this.mappedMemberId != other.mappedMemberId)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Built from the same values that Equals compares; the edge id stays -1 for
            // line-member mappings.
            unchecked
            {
                int hash = 17;
                // For a line-member mapping to member 5: 17 * 31 + 0 = 527, then 527 * 31 + 5 =
                // 16342, then 16342 * 31 + (-1) = 506601.
                hash = hash * 31 + (int)m_mapType;
                hash = hash * 31 + m_mappedMemberId;
                hash = hash * 31 + m_mappedSurfaceEdgeId;
                return hash;
            }
        }
    }
}
