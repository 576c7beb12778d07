/*
 * Reads stored assignment update records from the live database, and builds an undirected graph
 * linking automated member groups so that a set of groups to convert can be grown to include
 * everything connected to it. getLiveStoredAssignmentInfo parses "groupId:timestamp" entries and,
 * for each one, reads a second array of dependent group ids. getDependentGroups links groups
 * through surface edge mappings, rigid links and the dependency values stored on deleted groups.
 * It then repeats a neighbour union until the set stops growing, and returns only groups found in
 * currentGroups. m_db is used by both methods and m_lanritorModelData by the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using BIMExport.LANRITORModelObjects;
using BIMExport;
using Grasshopper.Kernel;
using Grasshopper.Documentation;
using Grasshopper.Kernel.Data;
using pelrora.Converter;
using pelrora.Invoker;
using TestNet.Commands;

namespace pelrora.LiveUpdate
{
    /// <summary>
    /// Finds all changes to the connected model and updates the model in Live Link
    /// </summary>
    public partial class ModelUpdater
    {
        /// <summary>
        /// Name of the value on a live group object that lists the ids of groups linked to it; it
        /// is read only for deleted groups.
        /// </summary>
        private const string GROUP_DEPENDENT_ON = "GH_Auto_Group_DependentOn";
        /// <summary>
        /// Declared dynamic, so existsValue, getValue and getObjects are bound at runtime and a
        /// wrong member name or argument fails only when the call runs.
        /// </summary>
        private dynamic m_db; // : LanritorLib.ILPIDatabase;
        private LANRITORModelData m_lanritorModelData;

        private List<AssignmentLinkInfo> getLiveStoredAssignmentInfo()
        {
            bool success = true;

            List<AssignmentLinkInfo> assignmentsInfo = new List<AssignmentLinkInfo>();

            string updatesArrayName = getStoredAssignmentModificationTimestampsArrayName();

            if(m_db.existsValue(updatesArrayName))
            {
                object[] groupUpdateInfo = m_db.getValue(updatesArrayName);
                foreach(var groupUpdateString in groupUpdateInfo)
                {
                    // Only entries that split into exactly two parts, with a valid Guid first and
                    // a valid long second, are used; any other entry is skipped without error.
                    var groupUpdate = Convert.ToString(groupUpdateString).Split(':');
                    Guid groupId;
                    long timestamp;
                    if(groupUpdate.Length == 2 && success && Guid.TryParse(groupUpdate[0], out groupId) &&
                                long.TryParse(groupUpdate[1], out timestamp))
                    {
                        // found updated assignment
                        HashSet<Guid> dependentGroups = new HashSet<Guid>();
                        // If this per-assignment array is absent the dependent set stays empty;
                        // unparsable entries are dropped, and the HashSet collapses duplicates.
                        string dependentGroupsArrayName = getStoredAssignmentMemberGroupMappingsArrayName(groupId);
                        if(m_db.existsValue(dependentGroupsArrayName))
                        {
                            object[] dependentGroupsData = m_db.getValue(dependentGroupsArrayName);
                            foreach(var dependentGroupData in dependentGroupsData)
                            {
                                Guid dependentGroupId;
                                if(Guid.TryParse(Convert.ToString(dependentGroupData), out dependentGroupId))
                                {
                                    dependentGroups.Add(dependentGroupId);
                                }
                            }
                        }
                        // The assignment is recorded even when it has no dependent groups.
                        assignmentsInfo.Add(new AssignmentLinkInfo(groupId, timestamp, dependentGroups));
                    }
                }
            }

            // Empty when the timestamps array does not exist in the database.
            return assignmentsInfo;
        }

        /// <param name="groupDependencyGraph">The keys of the dictionary are the current and deleted groups. The values are
        /// the other groups which are linked to them.</param>
        private HashSet<AutomatedMemberGroup> getDependentGroups(HashSet<AutomatedMemberGroup> currentGroups,
                                                                 HashSet<AutomatedMemberGroup> groupsToConvert,
                                                                 HashSet<AutomatedMemberGroup> deletedGroups,
                                                                out Dictionary<Guid, HashSet<Guid>> groupDependencyGraph)
        {
            // Only current groups are seeded as keys, so the mapping and link loops below throw if
            // an edge refers to any other group.
            groupDependencyGraph = new Dictionary<Guid, HashSet<Guid>>();

            foreach(var group in currentGroups)
            {
                groupDependencyGraph.Add(group.groupId, new HashSet<Guid>());
            }
            foreach(var surfEdgeMapping in m_lanritorModelData.surfaceEdgeMappings)
            {
                int surfId = surfEdgeMapping.Key.Item1;
                // Key.Item1 is the surface member id; the surface's group is found through that
                // member.
                Guid surfGroupId = getAutoGroupId(m_lanritorModelData.surfaceMembers[surfId]);

                int mappedMemberId = surfEdgeMapping.Value.mappedMemberId;
                LANRITORMember mappedMember;
                // Any mapping type other than WHOLE_MEMBER looks the id up among surface members;
                // WHOLE_MEMBER looks it up among line members.
                if(surfEdgeMapping.Value.mapType != LANRITORMappingToLineFeature.MappingType.WHOLE_MEMBER)
                {
                    mappedMember = m_lanritorModelData.surfaceMembers[mappedMemberId];
                }
                else
                {
                    mappedMember = m_lanritorModelData.lineMembers[mappedMemberId];
                }
                Guid mappedMemberGroupId = getAutoGroupId(mappedMember);
                // One missing endpoint aborts the whole computation, rather than skipping that
                // mapping.
                if(!groupDependencyGraph.ContainsKey(surfGroupId) ||
                   !groupDependencyGraph.ContainsKey(mappedMemberGroupId))
                {
                    throw new InvalidOperationException("Automated group found in the model data is missing from the pool.");
                }
                // Adding the edge in both directions keeps the graph symmetric, so the closure
                // reaches a group from either side.
                groupDependencyGraph[surfGroupId].Add(mappedMemberGroupId);
                groupDependencyGraph[mappedMemberGroupId].Add(surfGroupId);
            }
            foreach(var link in m_lanritorModelData.rigidLinks)
            {
                Guid linkAutoGroupId = getLinkAutoGroupId(link);

                // The point groups are derived from the mapping names rather than from the link's
                // group names.
                Guid startPointGroupId = LinkUpdateInvoker.getPointAutoGroupIdFromDictionaryName(link.startPointMapping);
                Guid endPointGroupId = LinkUpdateInvoker.getPointAutoGroupIdFromDictionaryName(link.endPointMapping);
                if(!groupDependencyGraph.ContainsKey(linkAutoGroupId) ||
                   !groupDependencyGraph.ContainsKey(startPointGroupId) ||
                   !groupDependencyGraph.ContainsKey(endPointGroupId))
                {
                    throw new InvalidOperationException("Automated group found in the model data is missing from the pool.");
                }
                // If both ends map to the same group, the HashSet stores a single edge.
                groupDependencyGraph[linkAutoGroupId].Add(startPointGroupId);
                groupDependencyGraph[linkAutoGroupId].Add(endPointGroupId);
                groupDependencyGraph[startPointGroupId].Add(linkAutoGroupId);
                groupDependencyGraph[endPointGroupId].Add(linkAutoGroupId);
            }
            // Fetched once so that each deleted group only needs a name search in memory.
            dynamic[] groupObjects = m_db.getObjects("Group");
            foreach(var deletedGroup in deletedGroups)
            {
                // Use name since the Guid will be new if the component is recompiled.
                string groupLiveName = GHToLanritorModelDataConverter.getAutoGroupName(deletedGroup.groupId);
                // The first group whose name matches is used; if none matches, this deleted group
                // adds nothing to the graph.
                dynamic groupObject = groupObjects.FirstOrDefault((g) => g.getName().Equals(groupLiveName));
                if(groupObject != null && groupObject.existsValue(GROUP_DEPENDENT_ON))
                {
                    object[] dependentsData = groupObject.getValue(GROUP_DEPENDENT_ON);
                    // Evaluated lazily; a malformed id makes new Guid throw a FormatException when
                    // UnionWith enumerates it below.
                    IEnumerable<Guid> dependents = dependentsData.Select(id => new Guid(Convert.ToString(id)));
                    // Deleted groups are usually not current, so they get their own key; their
                    // edges point only outward to the stored dependents.
                    if(!groupDependencyGraph.ContainsKey(deletedGroup.groupId))
                    {
                        groupDependencyGraph.Add(deletedGroup.groupId, new HashSet<Guid>());
                    }
                    groupDependencyGraph[deletedGroup.groupId].UnionWith(dependents);
                }
            }

            // Deleted groups are part of the seed so that their neighbours are pulled in, even
            // though the deleted groups themselves are filtered out of the result.
            var groupsToConvertIds = groupsToConvert.Union(deletedGroups).Select(g => g.groupId).ToHashSet();

            // groupsToConvertIds is extended with linked groups until no more are found.
            int countBefore = -1;
            int countAfter = -1;
            // Each pass adds all neighbours of the set until a fixed point is reached. With edges
            // A–B and B–C and seed {A}, pass one gives {A,B}, pass two {A,B,C}, and pass three
            // adds nothing, so the loop stops. It ends because the set only grows within a finite
            // graph.
            do
            {
                countBefore = groupsToConvertIds.Count;
                var linkedGroupIds = new HashSet<Guid>();
                foreach(Guid groupId in groupsToConvertIds)
                {
                    if(groupDependencyGraph.ContainsKey(groupId))
                    {
                        linkedGroupIds.UnionWith(groupDependencyGraph[groupId]);
                    }
                }
                groupsToConvertIds.UnionWith(linkedGroupIds);
                countAfter = groupsToConvertIds.Count;
            } while(countBefore != countAfter);

            // Return groups to be converted.
            return groupsToConvertIds.Select(id => currentGroups.FirstOrDefault(g => g.groupId.Equals(id))).Where(g => g != null).ToHashSet();

            // First throws if no group name has the prefix, and new Guid throws if the remaining
            // text is not a Guid.
            Guid getLinkAutoGroupId(LANRITORRigidLink link)
            {
                // Find the first group which starts with "GH_Auto_" and do "GH_Auto_".length -> end of string to convert it to a Guid.

                return new Guid(link.groupNames.First(g => g.StartsWith("GH_Auto_")).Substring("GH_Auto_".Length));
            }
        }
    }
}
