/*
 * Stores a member group's id, its owning model's id, last-modified time, member type and member
 * count as named values on a live group object, then adds the ids of the groups it depends on.
 * Each value is created only when absent and then set, so repeated calls overwrite the existing
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BH.oM.Structure.Elements;
using BH.oM.Adapters.Lusas.AutomatedModeling;
using Rhino.Render.ChangeQueue;
using Grasshopper;
using System.Windows;
using BH.oM.Structure.Constraints;
using GH_IO.Serialization;
using pelrora.Common;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {   
        void storeGroupValues(dynamic liveGroup, AutomatedMemberGroup groupData, Dictionary<Guid, HashSet<Guid>> groupDependencyGraph)
        {
            if (!liveGroup.existsValue(GROUP_INTERNAL_ID)) liveGroup.createValue(GROUP_INTERNAL_ID);
            liveGroup.setValue(GROUP_INTERNAL_ID, groupData.groupId.ToString());

            if (!liveGroup.existsValue(GROUP_MODEL_ID)) liveGroup.createValue(GROUP_MODEL_ID);
            // The model id comes from the updater's raw model data, not from the group.
            liveGroup.setValue(GROUP_MODEL_ID, this.m_rawModelData.uniqueModelId.ToString());

            if (!liveGroup.existsValue(GROUP_MODIFIED_AT)) liveGroup.createValue(GROUP_MODIFIED_AT);
            liveGroup.setValue(GROUP_MODIFIED_AT, groupData.lastModified.ToString());


            if (!liveGroup.existsValue(GROUP_MEMBER_TYPE)) liveGroup.createValue(GROUP_MEMBER_TYPE);
            // The member type is stored as its integer enum value.
            liveGroup.setValue(GROUP_MEMBER_TYPE, (int) groupData.memberType);

            if (!liveGroup.existsValue(GROUP_MEMBER_COUNT)) liveGroup.createValue(GROUP_MEMBER_COUNT);
            liveGroup.setValue(GROUP_MEMBER_COUNT, groupData.memberCount);

            //Dependencies between groups
            if (groupDependencyGraph.ContainsKey(groupData.groupId) && groupDependencyGraph[groupData.groupId].Any())
            {
                // With no graph entry or an empty set, this value is neither created nor changed,
                // so an earlier list stays.
                if (!liveGroup.existsValue(GROUP_DEPENDENT_ON)) liveGroup.createValue(GROUP_DEPENDENT_ON);
                // The id order follows HashSet enumeration, so it is not fixed.
                string[] dependencyIds = groupDependencyGraph[groupData.groupId].Select(g => g.toFlattenedString()).ToArray();
                liveGroup.setValue(GROUP_DEPENDENT_ON, dependencyIds);
            }
        }
    }

}
