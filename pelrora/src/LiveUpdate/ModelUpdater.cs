/*
 * Holds the context for pushing Grasshopper model data into a modeller session: the modeller
 * instance, its database handle, the raw and converted model data, writer and update settings, and
 * a running list of messages. The constructor pulls the modeller and its database from the
 * instance, and callers read back the messages and whether any of them is an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using BIMExport.LANRITORModelObjects;
using BIMExport.ModellerLink;
using BIMExport.LANRITORWrite;
using static pelrora.CustomisedFunctions;
using static pelrora.Parsing;
using static pelrora.LiveUpdate.LiveUpdateFunctions;
using BIMExport;
using pelrora.DataModels;
using pelrora.StructureTypes;
using pelrora.Utility;
using System.Windows.Documents;
using static BIMExport.ModellerLink.WarehouseHandler;
using Rhino.Render.ChangeQueue;
using static pelrora.LiveUpdate.Cleanup;
using static pelrora.LiveUpdate.GroupUpdate;
using Rhino.Render;
using static Rhino.Render.ContentUiTypeIds;
using Rhino.Geometry;
using Grasshopper.Kernel.Undo.Actions;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {
        /// <summary>
        /// Fixed string names that share the "GH_" prefix, split into auto-group, non-auto group,
        /// analysis and assignment sets.
        /// </summary>
        private const string GROUP_INTERNAL_ID = "GH_Auto_Group_InternalId";
        private const string GROUP_MODEL_ID = "GH_Auto_Group_ModelId";
        private const string GROUP_MODIFIED_AT = "GH_Auto_Group_ModifiedAt";
        private const string GROUP_MEMBER_TYPE = "GH_Auto_Group_MemberType";
        private const string GROUP_MEMBER_COUNT = "GH_Auto_Group_MemberCount";
        private const string GROUP_DEPENDENT_ON = "GH_Auto_Group_DependentOn";
        private const string GROUP_NON_AUTO_MODEL_ID = "GH_Group_ModelId";

        private const string ANALYSIS_INTERNAL_ID = "GH_Analysis_InternalId";
        private const string ANALYSIS_MODEL_ID = "GH_Analysis_ModelId";

        private const string GROUP_PARENT_AUTO = "GH_Auto";

        private const string ASSIGNMENT_MODIFICATION_PREFIX = "GH_AssignmentModificationTimestamps";
        private const string ASSIGNMENT_MEMBER_GROUP_PREFIX = "GH_AssignmentMemberGroupMappings";

        private object m_modeller;
        /// <summary>
        /// Declared dynamic, so calls on the database are bound at runtime, and a missing member
        /// fails only when it is called.
        /// </summary>
        private dynamic m_db;

        private ModellerInstance m_modellerInstance;

        private GHModelData m_rawModelData;
        private LANRITORModelData m_lanritorModelData;

        private LANRITORWriterSettings m_writerSettings;
        private ModelUpdateSettings m_updateSettings;
        
        private Logging m_logFile;

        /// <summary>
        /// Each entry pairs a Grasshopper message level with its text, and entries keep the order
        /// they were added in.
        /// </summary>
        private List<(GH_RuntimeMessageLevel, string)> m_updateMessages;

        public event EventHandler<ModelUpdaterOperationEventArgs> OperationChanged;

        public ModelUpdater(
            ModellerInstance modellerInstance, 
            GHModelData rawModelData,
            LANRITORModelData convertedModelData, 
            LANRITORWriterSettings writerSettings,
            ModelUpdateSettings updateSettings,
            Logging logFile = null)
        {
            m_modellerInstance = modellerInstance;
            
            m_modeller = modellerInstance.modeller;
            // Needs the modeller from the line above; db() is resolved at runtime through the
            // dynamic cast.
            m_db = ((dynamic)m_modeller).db();

            m_rawModelData = rawModelData;
            m_lanritorModelData = convertedModelData;

            m_writerSettings = writerSettings;
            m_updateSettings = updateSettings;

            // Starting with an empty list means hasErrors and updateMessages never see null and
            // report no errors until something is added.
            m_updateMessages = new List<(GH_RuntimeMessageLevel, string)>();
        }

        public List<(GH_RuntimeMessageLevel, string)> updateMessages
        {
            // Returns the live list itself, so anything a caller adds to it also counts toward
            // hasErrors.
            get { return m_updateMessages; }
        }

        public bool hasErrors
        {
            // True only if at least one entry has level Error; warnings and remarks alone, or an
            // empty list, give false.
            get  { return m_updateMessages.Any(m => m.Item1 == GH_RuntimeMessageLevel.Error); }
        }
    }
}
