/*
 * Reads every "Group" object from the database, keeps those that carry all five group keys and
 * whose model id matches the current model, and turns each one into an AutomatedMemberGroup,
 * returned as a set.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Rhino.Geometry;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {
        /// <summary>
        /// Retrieves a HashSet of AutomatedMemberGroup representing the live stored groups from the database.
        /// </summary>
        /// <returns>A HashSet containing the live stored groups.</returns>
        private HashSet<AutomatedMemberGroup> getLiveStoredGroups()
        {
            object[] groups = m_db.getObjects("Group");
            var validGroups = new List<object>();
            foreach (dynamic group in groups)
            {
                // Objects missing any of the five keys are skipped, so partial records never reach
                // the conversion loop below.
                if (!(group.existsValue(GROUP_INTERNAL_ID) && group.existsValue(GROUP_MEMBER_COUNT) && group.existsValue(GROUP_MEMBER_TYPE) && group.existsValue(GROUP_MODEL_ID)
                    && group.existsValue(GROUP_MODIFIED_AT)))
                    continue;

                // Compares against the string form of the current model's id, so groups stored for
                // other models are ignored.
                if (((string)group.getValue(GROUP_MODEL_ID)).Equals(m_rawModelData.uniqueModelId.ToString()))
                    validGroups.Add(group);
            }

            var automatedGroups = new List<AutomatedMemberGroup>();
            foreach (dynamic group in validGroups)
            {
                string internalIDString = group.getValue(GROUP_INTERNAL_ID);
                long lastModifiedAtLong = long.Parse(group.getValue(GROUP_MODIFIED_AT));
                int memberType = group.getValue(GROUP_MEMBER_TYPE);
                int memberCount = group.getValue(GROUP_MEMBER_COUNT);
                // The stored id string must be in a valid Guid format, or the Guid constructor
                // throws.
                AutomatedMemberGroup automatedGroup = new AutomatedMemberGroup(new Guid(internalIDString), lastModifiedAtLong, (MemberType)memberType, memberCount);
                automatedGroups.Add(automatedGroup);
            }

            // Duplicates collapse according to AutomatedMemberGroup's own equality.
            return automatedGroups.ToHashSet();
        }
    }
}
