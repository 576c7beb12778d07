using System;
using System.Linq;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {
        // Updates model non-automated groups membership requirement
        //
        // This process is required since CreateLORVILORModel wipes
        // all existing groups, so we need to preserve external inputs
        // by tagging them with a unique id.
        //
        private void updateNonAutomatedGroups()
        {
            // Cache group names from model
            var groups = m_lanritorModelData.groups.Where(g => !g.StartsWith("GH_Auto_")).ToList();

            // Fetch group objects from model once
            dynamic[] groupObjects = m_db.getObjects("Group");

            // For each existing UI-driven non-auto generated group
            foreach (var modGrp in groupObjects)
            {
                // Matching is by name, so every group object sharing a cached non-auto name gets
                // tagged.
                if (groups.Contains(modGrp.getName()))
                {
                    // Check if exists modelid parameter
                    if (!modGrp.existsValue(GROUP_NON_AUTO_MODEL_ID))
                    {
                        // The parameter must exist before setValue can write it.
                        modGrp.createValue(GROUP_NON_AUTO_MODEL_ID);
                    }

                    // Always set model id
                    modGrp.setValue(GROUP_NON_AUTO_MODEL_ID.ToString(), m_rawModelData.uniqueModelId.ToString());
                }
            }

            // Ungroup empty non-automated groups tagged with this model's id
            foreach (var ldataGrp in groupObjects.Where(g => (bool) g.existsValue(GROUP_NON_AUTO_MODEL_ID)))
            {
                // Groups tagged with another model's id are left alone; only groups tagged with
                // the current id can be ungrouped.
                if (string.Equals(ldataGrp.getValue(GROUP_NON_AUTO_MODEL_ID), m_rawModelData.uniqueModelId.ToString()))
                {
                    // Only groups with no members of any kind are ungrouped.
                    if (ldataGrp.count("All") <= 0)
                    {
                        ldataGrp.ungroup();
                    }
                }
            }
        }

        private void setOperation(string description)
        {
            // With no subscribers the report is dropped.
            OperationChanged?.Invoke(this, new ModelUpdaterOperationEventArgs() { description = description });
        }
    }
}
