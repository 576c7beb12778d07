/*
 * Chooses which loadcases and automated member groups a live update touches. Loadcases are
 * filtered by analysis name. Groups are compared by Guid, current against live-stored, to find
 * those to rebuild and those to clear, and both sets are then widened with dependent groups.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using pelrora.LiveUpdate.GhDocumentHandling;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {
        private object[] getLoadcasesInAnalysis(string analysis)
        {
            // Keeps only "Loadcase" loadsets whose analysis name matches exactly; a name with no
            // match yields an empty array.
            return ((dynamic[])m_db.getLoadsets("Loadcase")).Where(x => string.Equals(x.getAnalysis().getName(), analysis)).ToArray();
        }

        private void getGroupsToOperateOn(bool allGroups, HashSet<AutomatedMemberGroup> currentGroups, HashSet<AutomatedMemberGroup> liveStoredGroups, out HashSet<AutomatedMemberGroup> groupsToConvert, out HashSet<AutomatedMemberGroup> groupsToClean, out Dictionary<Guid, HashSet<Guid>> groupDependencyGraph, out Dictionary<Guid, HashSet<Guid>> assignmentToMemberGroupDependencyGraph)
        {
            // A full update cleans every stored group and converts every current group without
            // diffing.
            if (allGroups)
            {
                groupsToClean = liveStoredGroups;
                groupsToConvert = currentGroups;
                getDependentGroups(currentGroups, groupsToConvert, new HashSet<AutomatedMemberGroup>(), out groupDependencyGraph);
                getAssignmentModifiedGroups(currentGroups, out assignmentToMemberGroupDependencyGraph);
                return;
            }

            var comparer = new AutomatedGroupGuidComparer();
            // Groups affected by assignment changes count as modified even if their own definition
            // is unchanged.
            var modifiedByAssignmentGroups = getAssignmentModifiedGroups(currentGroups, out assignmentToMemberGroupDependencyGraph);
            var modified_groups = getModifiedGroups(liveStoredGroups, currentGroups).Union(modifiedByAssignmentGroups, comparer).ToHashSet();
            // Deleted groups are stored but no longer current; new groups are the reverse.
            var deleted_groups = liveStoredGroups.Except(liveStoredGroups.Intersect(currentGroups, comparer), comparer).ToHashSet();
            var new_groups = currentGroups.Except(liveStoredGroups.Intersect(currentGroups, comparer), comparer).ToHashSet();

            groupsToConvert = new_groups.Union(modified_groups, comparer).ToHashSet();
            groupsToClean = groupsToConvert.Union(deleted_groups, comparer).ToHashSet();

            // Deleted groups are passed in too, and any dependents returned join both sets.
            var dependency_graph_groups_to_convert = getDependentGroups(currentGroups, groupsToConvert, deleted_groups, out groupDependencyGraph);

            groupsToConvert = groupsToConvert.Union(dependency_graph_groups_to_convert, comparer).ToHashSet();
            groupsToClean = groupsToClean.Union(dependency_graph_groups_to_convert, comparer).ToHashSet();

        }
    }
}
