using System;

namespace pelrora.LiveUpdate
{
    /// <summary>
    /// The members one component made, of one member type: when they last changed and how many
    /// there are. Two groups are equal when all four agree.
    /// </summary>
    internal sealed class AutomatedMemberGroup : IEquatable<AutomatedMemberGroup>
    {
        private readonly long m_lastModified;
        private readonly MemberType m_memberType;
        private readonly int m_memberCount;

        public AutomatedMemberGroup(Guid groupId, long lastModified, MemberType memberType, int memberCount)
        {
            this.groupId = groupId;
            m_lastModified = lastModified;
            m_memberType = memberType;
            m_memberCount = memberCount;
        }

        public Guid groupId { get; }

        public bool Equals(AutomatedMemberGroup other)
        {
            return other != null && groupId.Equals(other.groupId) && m_lastModified == other.m_lastModified
                && m_memberType == other.m_memberType && m_memberCount == other.m_memberCount;
        }

        public override bool Equals(object obj) => Equals(obj as AutomatedMemberGroup);

        public override int GetHashCode() => (groupId, m_lastModified, m_memberType, m_memberCount).GetHashCode();
    }
}
