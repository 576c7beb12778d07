/*
 * A named joint links a primary and a secondary member, and reverse swaps their roles. Equality
 * needs the same name and the same members in the same roles, so reversing changes equality, while
 * the hash stays the same because both members carry equal weight. LANRITORJointBetweenPoints
 * narrows both members to point members, adds a joint type that takes part in equality, and reads
 * the type's descriptive data through the getData extension.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    public abstract class LANRITORJoint : LANRITORAttribute, LANRITORUniqueIdObject
    {
        private LANRITORMember m_primary;
        private LANRITORMember m_secondary;
        public LANRITORJoint(string name, LANRITORMember primary, LANRITORMember secondary) : base(name)
        {
            this.m_primary = primary;
            this.m_secondary = secondary;
        }

        public LANRITORMember primary => m_primary;
        public LANRITORMember secondary => m_secondary;
        /// <summary>
        /// Mutates the joint in place; Equals then compares members in their new roles.
        /// </summary>
        public void reverse()
        {
            var temp = primary;
            this.m_primary = secondary;
            this.m_secondary = temp;
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORJoint;

            if (other == null)
                return false;

            return String.Equals(this.name, other.name) && this.primary == other.primary && this.secondary == other.secondary;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return 17
                    + (this.name?.GetHashCode() ?? 0) * 31 
                    + this.primary.GetHashCode() * 31
                    + this.secondary.GetHashCode() * 31;
            }
        }
    }

    public static class JointBetweenPointsExtensions
    {
        /// <summary>
        /// Reads the LANRITORJointBetweenPointsDataAttribute attached to the enum value, which
        /// provides the names used in ToString.
        /// </summary>
        public static LANRITORJointBetweenPointsDataAttribute getData(this JointBetweenPointsType value) => GlobalHelpers.getAttribute<LANRITORJointBetweenPointsDataAttribute>(value);
    }

    public class LANRITORJointBetweenPoints : LANRITORJoint
    {
        private JointBetweenPointsType m_type;
        public LANRITORJointBetweenPoints(string name, JointBetweenPointsType type, LANRITORPointMember primary, LANRITORPointMember secondary) : base(name, primary, secondary)
        {
            this.m_type = type;
        }

        public JointBetweenPointsType type => this.m_type;

        /// <summary>
        /// Hides the base property with a narrowed type; the constructor only accepts point
        /// members, so the cast matches what was stored.
        /// </summary>
        public new LANRITORPointMember primary => base.primary as LANRITORPointMember;

        public new LANRITORPointMember secondary => base.secondary as LANRITORPointMember;

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORJointBetweenPoints;

            if (other == null)
                return false;

            return base.Equals(other) && this.type == other.type;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return base.GetHashCode() + this.type.GetHashCode() * 31;
            }
        }

        public override string ToString()
        {
            // For example, members with ids 3 and 7 give "<LongName> (<ShortElementName>) between
            // P3,P7".
            return String.Format("{0} ({1}) between P{2},P{3}", this.type.getData().LongName, this.type.getData().ShortElementName, primary.id, secondary.id);
        }
    }
}
