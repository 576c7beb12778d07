/*
 * Brings the stored assignment records in m_db into line with the current model. Member-group
 * mapping arrays are dropped for the ids that getDeletedAssignmentIds derives from the live stored
 * assignment info. The shared modification-timestamp array is then deleted and rebuilt from
 * getCurrentAssignmentModificationTimestamps. Finally, for each assignment in the dependency graph
 * that has a non-empty member-group set, its member-group mapping array is written again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.GUI.Canvas;
using Rhino.Geometry;

namespace pelrora.LiveUpdate
{
    /// <summary>
    /// ModelUpdater class
    /// </summary>
    /// <remarks>
    /// Responsible for executing model link updates/ checks
    /// </remarks> 
    public partial class ModelUpdater
    {
        #region Private methods

        /// <summary>
        /// This function performs 4 checks 
        /// </summary>
        private void updateStoredAssignmentInfo(
          Dictionary<Guid, HashSet<Guid>> assignmentToMemberGroupDependencyGraph)
        {
            var liveAssignmentsInfo = getLiveStoredAssignmentInfo();
            // The ids come from comparing the live stored assignment info against what
            // getDeletedAssignmentIds checks. Only these ids lose their mapping arrays in step 1;
            // assignments found in the graph are rewritten in step 4.
            var nonExistingAssignmentIds = getDeletedAssignmentIds(liveAssignmentsInfo);
            
            // 1. Check if any assignments have been deleted and re-stored. Remove mappings if they have.
            foreach (var id in nonExistingAssignmentIds)
            {
                string storedAssignmentMemberGroupArrayName = getStoredAssignmentMemberGroupMappingsArrayName(id);
                if (m_db.existsValue(storedAssignmentMemberGroupArrayName))
                {
                    m_db.removeValue(storedAssignmentMemberGroupArrayName);
                }
            }
            
            // One array name, taken without an assignment id, holds the timestamps of every
            // assignment together.
            string currentAssignmentModificationTimestampsArrayName = getStoredAssignmentModificationTimestampsArrayName();
            
            // 2. Remove Stored Assignment modification DB array if it exists
            if (m_db.existsValue(currentAssignmentModificationTimestampsArrayName))
            {
                m_db.removeValue(currentAssignmentModificationTimestampsArrayName);
            }
            
            var currentAssignmentModificationTimestamps = getCurrentAssignmentModificationTimestamps();
              
            // Each dictionary entry becomes the text of its key, a colon, then the text of its
            // value. For example, key K with value V is stored as "K:V".
            string[] currentAssignmentModificationTimestampsString = 
              currentAssignmentModificationTimestamps
                .Select(amt => amt.Key.ToString() + ":" + amt.Value.ToString())
                .ToArray();
            
            // 3. Re-create and populate timestamps array with next value to write into the model.
            if (currentAssignmentModificationTimestampsString.Length > 0)
            {
                m_db.createValue(currentAssignmentModificationTimestampsArrayName);
                m_db.setValue(        
                    currentAssignmentModificationTimestampsArrayName,
                    currentAssignmentModificationTimestampsString);
            }
            
            // 4. Update the MemberGroup -> Assignment dependency mappings- to be consumed by Rhino change observers
            foreach (Guid assignmentId in assignmentToMemberGroupDependencyGraph.Keys)
            {
                HashSet<Guid> assignmentToMemberGroupMappings = assignmentToMemberGroupDependencyGraph[assignmentId];
                // An empty set is skipped entirely, so any array already stored for that
                // assignment is left unchanged.
                if (assignmentToMemberGroupMappings.Any())
                {
                    string[] assignmentToMemberGroupMappingsString =
                      assignmentToMemberGroupMappings
                        .Select(g => g.ToString())
                        .ToArray();
                    string storedAssignmentMemberGroupArrayName = getStoredAssignmentMemberGroupMappingsArrayName(assignmentId);
                    // Any existing array is removed before createValue and setValue, so the stored
                    // list is replaced instead of being added to.
                    if (m_db.existsValue(storedAssignmentMemberGroupArrayName))
                    {
                        m_db.removeValue(storedAssignmentMemberGroupArrayName);
                    }
                    m_db.createValue(storedAssignmentMemberGroupArrayName);
                    m_db.setValue(
                      storedAssignmentMemberGroupArrayName,
                      assignmentToMemberGroupMappingsString
                    );
                }
            }
        }
        #endregion 
    }
}
