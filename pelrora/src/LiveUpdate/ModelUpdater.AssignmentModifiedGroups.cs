/*
 * Works out which automated member groups must be rebuilt after assignment inputs change. Each
 * modification-aware assignment is compared by id and lastModified against the stored
 * AssignmentLinkInfo records from getLiveStoredAssignmentInfo, and the new or newer ones are
 * converted to LANRITOR load and support assignments. Those are tested geometrically against every
 * line and surface member to fill a map from assignment id to the set of member component ids it
 * touches. Stored assignments whose ids no longer appear contribute their previously mapped member
 * group ids. Both id sets are then matched against each current group's groupId to pick the groups
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pelrora.Goos;
using pelrora.DataModels;
using pelrora.Converter;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORGeometry;
using Grasshopper.Kernel.Types;

namespace pelrora.LiveUpdate {
    public partial class ModelUpdater {
        /// <summary>
        /// determine which member groups are affected by changes in assignment goos
        /// </summary>
        /// <param name="currentGroups">set of all currently stored member groups in ghlink</param>
        /// <returns></returns>
        private HashSet<AutomatedMemberGroup> getAssignmentModifiedGroups(HashSet<AutomatedMemberGroup> currentGroups, out Dictionary<Guid, HashSet<Guid>> assignmentToMemberGroupDependencyGraph) {
            // get raw model data assignments
            var liveStoredAssignmentInfo = getLiveStoredAssignmentInfo();

            // create set of modified assignments
            List<IGH_Goo> modifiedAssignments = [];
            foreach (var assignment in m_rawModelData.assignments) {
                // Goos that are not IModificationAwareGoo have no id or timestamp here, so they
                // are skipped and never treated as modified.
                if (assignment is not IModificationAwareGoo modAware) continue;

                Guid modAwareId = modAware.componentId;
                long modAwareLastModified = modAware.lastModified;

                // A null result means the stored data has no record for this id, so the assignment
                // is treated as new and added below.
                AssignmentLinkInfo? ghLinkInfo = liveStoredAssignmentInfo.FirstOrDefault(a => { return a.assignmentId.Equals(modAwareId); });

                // compare component data against current ghlink data, store in set if data has been modified or is not accounted for in ghlink
                if (ghLinkInfo != null) {
                    // The comparison is strictly greater, so equal timestamps count as unchanged:
                    // with a stored value of 100, a current value of 100 is skipped and 101 is
                    // added.
                    if (modAwareLastModified > ghLinkInfo.lastModified) {
                        modifiedAssignments.Add(assignment);
                    }
                }
                else modifiedAssignments.Add(assignment);
            }

            // create updated lanritor assignments
            GHToLanritorModelDataConverter.convertLoadAssignments(modifiedAssignments, out var lanritorLoadAssignments, out var lanritorMemberLoads);
            // Support conversion also takes the base analysis from the converted model data,
            // unlike load conversion.
            GHToLanritorModelDataConverter.convertSupportAssignments(modifiedAssignments, m_lanritorModelData.baseAnalysis, out var lanritorSupportAssignments, out var lanritorAreaSupports);

            // find corresponding model member ids by basically rerunning automated grouping code on a reduced list

            // create an assignment to member group dependency graph
            assignmentToMemberGroupDependencyGraph = [];
            // Only modified assignments reach this point, so the map built here holds only changed
            // or new assignments. Unchanged ones add no dependencies.
            foreach(LineMemberGoo member in m_rawModelData.members.Where(m => m is LineMemberGoo)) {
                // A point assignment applies to a line member when its point lies on the member's
                // curve, as judged by intersects.
                static bool coincidentPoints(LANRITORCurve member, LANRITORGeometry.LANRITORPoint p) => member.intersects(p);

                // line loads
                var lineAssignmentIdsApplied = lanritorLoadAssignments
                    .Where(sa => sa.Item1 is LANRITORLoadAssignmentPoint pointLoad && coincidentPoints(member.Value.curve, pointLoad.point))
                    .Concat(lanritorLoadAssignments
                    .Where(sa => sa.Item1 is LANRITORLoadAssignmentLine lineLoad && member.Value.curve.coincidesWith(lineLoad.curve)))
                    .Select(tup => tup.Item2);
                // Item2 of each tuple is the assignment id, which becomes the map key, and the
                // member's componentId is added to its set.
                mapMemberIdToAssignmentIds(assignmentToMemberGroupDependencyGraph, member.componentId, lineAssignmentIdsApplied);
                
                // support assignments
                var lineSupportIdsApplied = lanritorSupportAssignments
                    .Where(sa => sa.Item1 is LANRITORSupportAssignmentPoint pointLoad && coincidentPoints(member.Value.curve, pointLoad.point))
                    .Concat(lanritorSupportAssignments
                    .Where(sa => sa.Item1 is LANRITORSupportAssignmentLine lineLoad && member.Value.curve.coincidesWith(lineLoad.curve)))
                    .Select(tup => tup.Item2);
                mapMemberIdToAssignmentIds(assignmentToMemberGroupDependencyGraph, member.componentId, lineSupportIdsApplied);
            }

            // For surface members, point assignments match against every curve from allCurves,
            // while line assignments match only against the outer loop's curves.
            foreach (SurfaceMemberGoo member in m_rawModelData.members.Where(m => m is SurfaceMemberGoo)) {
                static bool coincidentPoints(LANRITORCurve c, LANRITORGeometry.LANRITORPoint p) => c.intersects(p);

                // area loads
                var applicableLanritorAreaLoads1 = lanritorLoadAssignments
                    .Where(la => {
                        LANRITORLoadAssignment load = la.Item1;
                        // Any stops at the first curve that contains the point, so one matching
                        // edge is enough.
                        return load is LANRITORLoadAssignmentPoint pointLoad && member.Value.surface.allCurves().Any(c => coincidentPoints(c, pointLoad.point));
                        });
                var applicableLanritorAreaLoads2 = lanritorLoadAssignments
                    .Where(la => {
                        LANRITORLoadAssignment load = la.Item1;
                        return load is LANRITORLoadAssignmentLine lineLoad && member.Value.surface.outerLoop.getCurves().Any(c => lineLoad.curve.coincidesWith(c));
                        });
                var areaLoadAssignmentIds = applicableLanritorAreaLoads1
                    .Concat(applicableLanritorAreaLoads2)
                    .Select(tup => tup.Item2);
                mapMemberIdToAssignmentIds(assignmentToMemberGroupDependencyGraph, member.componentId, areaLoadAssignmentIds);

                // member loads
                var applicableLanritorAreaLoads3 = lanritorMemberLoads
                    .Where(la => la.Item1 != null && la.Item2.Any(sur => sur.coincidesWith(member.Value.surface)));
                var areaLoadAssignmentIds2 = applicableLanritorAreaLoads3.Select(tup => tup.Item3);
                mapMemberIdToAssignmentIds(assignmentToMemberGroupDependencyGraph, member.componentId, areaLoadAssignmentIds2);

                // support assignments
                var applicableLanritorAreaLoads4 = lanritorSupportAssignments
                    .Where(la => {
                        var load = la.Item1;
                        return load is LANRITORSupportAssignmentPoint pointLoad && member.Value.surface.allCurves().Any(c => coincidentPoints(c, pointLoad.point));
                        });
                var applicableLanritorAreaLoads5 = lanritorSupportAssignments
                    .Where(la => {
                        var load = la.Item1;
                        // The same outer-loop-only rule used for line loads applies to line
                        // supports.
                        return load is LANRITORSupportAssignmentLine lineLoad && member.Value.surface.outerLoop.getCurves().Any(c => lineLoad.curve.coincidesWith(c));
                        });
                var areaLoadAssignmentIds3 = applicableLanritorAreaLoads4
                    .Concat(applicableLanritorAreaLoads5)
                    .Select(tup => tup.Item2);
                mapMemberIdToAssignmentIds(assignmentToMemberGroupDependencyGraph, member.componentId, areaLoadAssignmentIds3);

                // support area
                var applicableLanritorAreaLoads6 = lanritorAreaSupports
                    .Where(la => la.Item1 != null && la.Item2.Any(sur => sur.coincidesWith(member.Value.surface)));
                var areaSupportAssignmentIds = applicableLanritorAreaLoads6.Select(tup => tup.Item3);
                mapMemberIdToAssignmentIds(assignmentToMemberGroupDependencyGraph, member.componentId, areaSupportAssignmentIds);
            }
            // The result is a lazy query, so it is evaluated when the loop below enumerates it. It
            // yields stored ids that no current modification-aware assignment carries.
            var deletedAssignmentIds = getDeletedAssignmentIds(liveStoredAssignmentInfo);

            // map member groups to deleted assignments
            HashSet<Guid> deletedAssignmentMemberGroups = [];
            foreach(Guid deletedAssignmentId in deletedAssignmentIds) {
                var storedAssignmentInfo = liveStoredAssignmentInfo.FirstOrDefault(info => info.assignmentId.Equals(deletedAssignmentId));
                // The ids came from this same list, so this guard only matters if the list holds
                // no matching record at enumeration time.
                if (storedAssignmentInfo == null) continue;

                // assume that all the assignments with deleted ids are indeed deleted
                deletedAssignmentMemberGroups.UnionWith(storedAssignmentInfo.mappedMemberGroupIds);
            }

            // compile dependency graph
            HashSet<Guid> affectedMemberGroupIds = [.. assignmentToMemberGroupDependencyGraph.Values.SelectMany(v => v).Union(deletedAssignmentMemberGroups)];

            // return valid live member groups that correspond to affected mmember group ids
            return currentGroups.Where(g => affectedMemberGroupIds.Contains(g.groupId)).ToHashSet();

            // Keys are created the first time an assignment id is seen. The HashSet value keeps a
            // member from being listed twice when it matches both a point and a line query.
            void mapMemberIdToAssignmentIds(Dictionary<Guid, HashSet<Guid>> masterDependencyGraph, Guid memberId, IEnumerable<Guid> assignmentIds) {
                foreach(Guid assignmentId in assignmentIds) {
                    if (!masterDependencyGraph.ContainsKey(assignmentId)) {
                        masterDependencyGraph.Add(assignmentId, []);
                    }

                    // Each id yielded by the query adds this member to that assignment's set,
                    // building the assignment-to-member direction of the graph.
                    masterDependencyGraph[assignmentId].Add(memberId);
                }
            }
        }

        /// <summary>
        /// grab enumerable of assignment guids that have been deleted from the model
        /// </summary>
        /// <param name="liveStoredAssignmentInfo"></param>
        /// <returns></returns>
        private IEnumerable<Guid> getDeletedAssignmentIds(List<AssignmentLinkInfo> liveStoredAssignmentInfo) {
            // get current assignment groups
            var currentAssignmentGroups = getCurrentAssignmentModificationTimestamps();

            // compare with liveStoredAssignmentInfo to see what has been deleted!
            return liveStoredAssignmentInfo
                .Select(i => i.assignmentId)
                .Where(k => !currentAssignmentGroups.Keys.Contains(k));
        }

        /// <summary>
        /// generate a id to last-modified-timestamp dictionary from all the assignments currently in the GH model
        /// </summary>
        /// <returns></returns>
        private Dictionary<Guid, long> getCurrentAssignmentModificationTimestamps() {
            // Keyed by componentId, this holds one entry per distinct modification-aware
            // assignment currently in the raw model data.
            Dictionary<Guid, long> timestampsByAssignmentId = [];

            foreach(IGH_Goo assignment in m_rawModelData.assignments) {
                // get initial timestamps
                if (assignment is IModificationAwareGoo aware) {
                    Guid id = aware.componentId;
                    long timestamp = aware.lastModified;
                    // Duplicate ids keep the largest timestamp regardless of order: an id seen
                    // with 5 and then 9 ends at 9, and one seen with 9 and then 5 stays at 9.
                    if (!timestampsByAssignmentId.ContainsKey(id)) {
                        timestampsByAssignmentId.Add(id, timestamp);
                    }
                    // if we see the same id twice, use the later timestamp
                    else if (timestamp > timestampsByAssignmentId[id]) {
                        timestampsByAssignmentId[id] = timestamp;
                    }
                }
            }

            // return
            return timestampsByAssignmentId;
        }
    }
}
