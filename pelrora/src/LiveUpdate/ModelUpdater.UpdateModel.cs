/*
 * Pushes Grasshopper member groups into the live model by generating an LVB script and running it
 * in the modeller. updateModel checks units and analysis category unless this is a QA run, then
 * splits groups into ones to provide and ones to delete, frees model locks and calls
 * UpdateModelGroups, with lock restoration in a finally block. UpdateModelGroups works inside one
 * command batch: it updates analyses and loadcases, removes the features of the groups to delete,
 * writes and runs the script, then stores tracking data on the resulting groups. UpdateModelGroups
 * returns true on errors, while updateModel returns true on success.
 */
using BIMExport.Common;
using BIMExport.LANRITORWrite;
using BIMExport.ModellerLink;
using System;

using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using pelrora.Converter;
using pelrora.DataModels;
using pelrora.DataModels.ModelOutput;
using pelrora.DataModels.ModelTransfer;
using pelrora.Errors;
using pelrora.StatusBarDisplay;

using static pelrora.Util;
using Grasshopper.Kernel;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {
        #region public methods

        /// <summary>
        /// Compiles model update script and runs it in Lorvilor Modeller
        /// </summary>
        /// <param name="updateAllGroups">Update all Grasshopper defined groups instead of just the ones with updated members</param>
        public bool updateModel(string prependedScript, string appendedScript, bool updateAllGroups, string sessionId = null)
        {
            // Starts false, so an early return or exception reports failure; it is set only by
            // freeModelLocks and then ANDed with the result of restoring locks.
            var executionSuccess = false;
            // A false result from the unit and category check is treated as cancellation by the
            // user.
            if (!BIMExport.GlobalHelpers.isQArun())
            {
                if (!checkUnitsAndAnalysisCategoryWithLiveModel())
                {
                    m_updateMessages.Add((GH_RuntimeMessageLevel.Warning, "Live link cancelled by user."));
                    return false;
                }
            }
            var allGroupsInModel = m_rawModelData.getMemberGroups();
            var allStoredGroups = getLiveStoredGroups();

            // Compares groups from m_rawModelData with those stored in the live model and yields
            // Guid-keyed handle and assignment maps, which are written back after the script runs.
            getGroupsToOperateOn(updateAllGroups, allGroupsInModel, allStoredGroups,
                out var groupsToProvide, out var groupsToDelete, out var grasshopperHandles, out var storedAssignments);
            // Filled by freeModelLocks and read back by restoreModelLocks; they are declared
            // outside try so the finally block can reach them.
            var suppressionState = 0;
            var meshLockState = false;
            try
            {
                // If freeing the locks fails, the update still runs but the method ends up
                // returning false.
                executionSuccess = freeModelLocks(ref suppressionState, ref meshLockState);

                // Core logic is handled in this function for calculating and applying
                // modifications the way we want it to go in terms of minimising changes
                // in the model and limiting re-calculation
                var HAS_ERRORS = UpdateModelGroups(groupsToDelete, groupsToProvide, grasshopperHandles, storedAssignments, prependedScript, appendedScript, sessionId);
                // True here means errors occurred, the opposite of this method's own return value.
                if (HAS_ERRORS)
                {
                    restoreModelLocks(ref suppressionState, ref meshLockState);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged only when a log file is set and are not rethrown; the
                // finally block still restores locks.
                m_logFile?.appendLineWithTimestamp(ex.Message + "\r\n" + ex.StackTrace);
                return false;

            }
            finally
            {
                // Runs on every exit path, including the error and exception returns; a failed
                // restore turns a success into false.
                executionSuccess &= restoreModelLocks(ref suppressionState, ref meshLockState);
            }

            return executionSuccess;
        }

        #endregion
        #region private methods


        /// <summary>
        /// Returns true when any step failed and false otherwise. The steps run in a fixed order:
        /// analyses, removal of old features, creation through the script, then storing tracking
        /// data, which needs the groups the script has just created.
        /// </summary>
        private bool UpdateModelGroups(HashSet<AutomatedMemberGroup> groupsToDelete,
            HashSet<AutomatedMemberGroup> groupsToProvide, 
            Dictionary<Guid, HashSet<Guid>> grasshopperHandles, 
            Dictionary<Guid, HashSet<Guid>> storedAssignments, 
            string prependedScript,
            string appendedScript,
            string sessionId
        )
        {
            m_modeller.textWin.writeLine("Begin updating model from Grasshopper script", "information");
            m_db.beginCommandBatch("GH model update", "undoable");
            m_modeller.textWin.writeLine("Updating analyses and their loadcases...", "information");
            updateAnalysesLoadcasesInLiveModel();
            // Stops before any group is touched if the analysis or loadcase update flagged errors.
            if (hasErrors) return true;

            // Snapshot taken before deletion and before the script runs; it is used only by the
            // removal steps.
            dynamic[] dynamicGroups = m_db.getObjects("Group");

            // deassign rigid link mesh attributes from the rigid link groups that are going to be deleted
            var rigidLinkSet = m_modeller.newObjectSet();
            // Only rigid link groups carry the rigid link mesh attribute, so only they are
            // collected for deassignment.
            var rigidLinkGroupsToDelete = groupsToDelete.Where(g => g.memberType == MemberType.RigidLink).ToHashSet();
            foreach (var group in dynamicGroups)
            {
                // Groups without the internal id value are skipped.
                if (group.existsValue(GROUP_INTERNAL_ID))
                {
                    var groupId = ((string)group.getValue(GROUP_INTERNAL_ID));
                    // Matches by exact string comparison against the Guid's default ToString form.
                    if (rigidLinkGroupsToDelete.FirstOrDefault(x => x.groupId.ToString().Equals(groupId)) != null)
                    {
                        rigidLinkSet.add("Group", group.getName());
                    }
                }
            }
            var meshAttributeTypes = new string[] { "Point mesh", "Joint", "Joint material" };
            m_modeller.assignment.setAllDefaults();
            // Options are reset to defaults before the match mode is set, and the same options are
            // then passed to each deassign call.
            m_modeller.assignment.setDeassignMatch("Attribute only");
            foreach (var attributeType in meshAttributeTypes)
            {
                // The mesh attribute name is looked up under each of the three types, and types
                // where it doesn't exist are skipped.
                if (m_db.existsAttribute(attributeType, AttributeNames.rigidLinkMeshAttributeName()))
                {
                    var attribute = m_db.getAttribute(attributeType, AttributeNames.rigidLinkMeshAttributeName());
                    attribute.deassignFrom(rigidLinkSet, m_modeller.assignment);
                }
            }
            // Releases the COM set right away instead of waiting for garbage collection.
            Marshal.FinalReleaseComObject(rigidLinkSet);

            //delete features
            m_modeller.textWin.writeLine("Cleaning up old features...", "information");
            if (groupsToDelete.Any())
            {
                // Taken from the snapshot, so groups without the internal id are never deleted
                // here.
                var automatedGroups = dynamicGroups.Where(g => (bool)g.existsValue(GROUP_INTERNAL_ID)).ToArray();
                var features = m_modeller.newObjectSet();
                foreach (var feature in automatedGroups)
                {
                    var groupId = ((string)feature.getValue(GROUP_INTERNAL_ID));
                    if (groupsToDelete.Any(x => x.groupId.ToString().Equals(groupId)))
                    {
                        features.add("Group", feature.getName());
                        feature.ungroup();
                    }
                }
                features.addLOF();
                // Each feature type is deleted on its own, so a type the groups don't hold does
                // not skip the others.
                foreach (var featureType in new[] { "Surface", "Line", "Point" })
                {
                    try
                    {
                        // A failure for one type is swallowed so the remaining types are still
                        // deleted.
                        features.Delete(featureType, "All");
                    }
                    catch (Exception)
                    {
                        // no internal beam entities exist in the model, this exception is expected
                    }
                }

                Marshal.FinalReleaseComObject(features);
            }

            // Create features in the model based on what is in GH data
            var ghModelToLanritorModelDataConverter = new GHToLanritorModelDataConverter();
            // Only groupsToProvide are converted; groups outside that set are not rebuilt.
            var lanritorModelData = ghModelToLanritorModelDataConverter.convertLANRITORModelData(m_rawModelData, groupsToProvide);

            // Aborting here leaves the old features already removed within the batch.
            if (ghModelToLanritorModelDataConverter.hasErrors)
            {
                return true;
            }

            m_modeller.textWin.writeLine("Creating features and attributes...", "information");
            // A temp file keyed by sessionId with an lvb extension.
            var lvbScriptPath = TempFileManager.getTempFilename(sessionId, "lvb");
            var writer = new LANRITORWriter(m_writerSettings);

            // Write the script file
            var writeToFileSuccess = writer.writeLANRITORToFile(writer.getLANRITORForModel(lanritorModelData.lanritorModelData, prependedScript, appendedScript), lvbScriptPath);

            // A failed run reports errors and stores no tracking data; a failed write is only
            // logged and warned of, tracking data is still stored below and no errors are reported.
            if (writeToFileSuccess)
            {
                // run the script
                try
                {
                    // Opening the LVB file in the modeller executes the script.
                    m_modeller.fileOpen(lvbScriptPath);
                }
                catch
                {
                    m_logFile?.appendLineWithTimestamp("Error occured while executing script for model update from location: " + lvbScriptPath);
                    m_modeller.textWin.writeLine("Error updating model from Grasshopper", "error");
                    m_updateMessages.Add((GH_RuntimeMessageLevel.Error, "Error updating model from Grasshopper."));
                    // Returning here skips storing tracking data for this run.
                    return true;
                }
            }
            else
            {
                m_logFile?.appendLineWithTimestamp("Could not write LVB script for model update to location: " + lvbScriptPath);
                m_updateMessages.Add((GH_RuntimeMessageLevel.Warning, "Could not write LVB script for model update."));
            }

            //store GH related data
            foreach (var gM in (dynamic[])m_db.getObjects("Group"))
            {
                // gM comes from a fresh getObjects call made after the script ran, so groups the
                // script created can be matched; the earlier snapshot predates them.
                var groupName = ((string)gM.getName());
                // Matched by the auto group name the converter derives from each group's Guid.
                var storeGroup = groupsToProvide.FirstOrDefault(g => GHToLanritorModelDataConverter.getAutoGroupName(g.groupId).Equals(groupName));
                if (storeGroup != null)
                {
                    storeGroupValues(gM, storeGroup, grasshopperHandles);
                }
            }

            // now store handles and other data that's not in groups 
            updateStoredAssignmentInfo(storedAssignments);

            // Reached on both the script-run path and the failed-write path.
            updateNonAutomatedGroups();

            m_modeller.textWin.writeLine("Finished updating model from Grasshopper script", "information");
            // False tells updateModel that no errors occurred.
            return false;

        }

        #endregion
    }
}
