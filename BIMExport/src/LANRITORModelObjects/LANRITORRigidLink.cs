namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Rigid link linking master and slave degrees of freedom.
    /// </summary>
    public class LANRITORRigidLink : LANRITORJointBetweenPoints
    {
        public static LANRITORRigidLink create(LANRITORAnalysisCategory analysisCategory, LANRITORPointMember master, LANRITORPointMember slave)
        {
            // The first enum value, in declaration order, whose data matches the analysis category
            // is used; no match throws.
            foreach (JointBetweenPointsType type in System.Enum.GetValues(typeof(JointBetweenPointsType)))
            {
                if (type.getData().AnalysisCategory == analysisCategory)
                    return new LANRITORRigidLink("", type, master, slave);
            }
            throw new System.Exception("Could not find a joint type for the specified analysis category.");
        }

        /// <summary>
        /// A link belongs to a group through its two points.
        /// </summary>
        public void addToGroup(string groupName)
        {
            primary.addToGroup(groupName);
            secondary.addToGroup(groupName);
        }

        private LANRITORRigidLink(string name, JointBetweenPointsType type, LANRITORPointMember master, LANRITORPointMember slave) : base(name, type, master, slave)
        {
        }
    }
}
