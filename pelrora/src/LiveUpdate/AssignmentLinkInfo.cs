/*
 * Holds a snapshot of one assignment link: the assignment id, a last-modified stamp and the set of
 * member group ids mapped to it, all set once by the constructor. Equals counts two snapshots as
 * equal only when all three match, so a change in any one of them shows up as a difference.
 */
using System;
using System.Collections.Generic;
using pelrora.Common;

namespace pelrora.LiveUpdate
{
    class AssignmentLinkInfo
    {
        private Guid m_assignment = Guid.Empty;
        private long m_lastModified = -1;
        private HashSet<Guid> m_mappedMemberGroupIds = null;

        public AssignmentLinkInfo(Guid assignmentId, long lastModified, HashSet<Guid> mappedMemberGroupIds)
        {
            m_assignment = assignmentId;
            m_lastModified = lastModified;
            m_mappedMemberGroupIds = mappedMemberGroupIds;
        }

        public Guid assignmentId => m_assignment;
        public long lastModified => m_lastModified;
        public HashSet<Guid> mappedMemberGroupIds => m_mappedMemberGroupIds;

        public override bool Equals(object obj)
        {
            var other = obj as AssignmentLinkInfo;

            if (other == null)
                return false;

            if (!assignmentId.Equals(other.assignmentId))
                return false;

            if (lastModified != other.lastModified)
                return false;

            // SetEquals ignores order, so group sets {A, B} and {B, A} count as equal.
            if (!mappedMemberGroupIds.SetEquals(other.mappedMemberGroupIds))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return 17 +
                assignmentId.GetHashCode() * 31 +
                lastModified.GetHashCode() * 31 +
                m_mappedMemberGroupIds.getHashCodeOfItems();
        }

        public override string ToString()
        {
            // The mapped group ids are left out of the text form.
            return $"id:{assignmentId} modified:{lastModified}";
        }
    }
}
