using System;
using System.Diagnostics;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using BIMExport;
using BIMExport.ModellerLink;

using Rhino.DocObjects;
using Rhino.Geometry;
using System.Windows.Forms;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {
        private bool initialiseModeller(ref ModellerState state)
        {
            // QA runs skip all modeller setup and report success, so the state fields stay as the
            // caller passed them.
            if (GlobalHelpers.isQArun()) { return true; }

            try
            {
                // Both settings are read before suppressMessages and setMeshLock change them, so
                // the caller's state keeps the values from before the update.
                state.suppressionState = m_modeller.getMessageSuppression();
                state.meshLockState = m_modeller.db.isMeshLocked();

                // latest releases of LORVILOR automatically change auxiliary models to be invisible when
                // geometry is deleted. this is not ideal when using this component, so prevent this.
                m_modeller.suppressMessages(1);

                // turn off trees to ensure our detached entities are in the model's
                // trees when we disable the model UI update
                m_modeller.enableTrees(false);

                // hide all other auxiliary models in pre-v22 models
                if (m_modellerInstance.versionMajor < 22)
                {
                    m_modeller.setVisible(false);

                    // The attribute view is only touched when that layer exists.
                    if (m_modeller.view().existsAttributesLayer())
                    {
                        m_modeller.view().attributes().setVisible(false);
                        m_modeller.view().attributes().visualiseNone("Geometric");
                        m_modeller.view().attributes().visualiseNone("Loading");
                        m_modeller.view().attributes().visualiseNone("Supports");
                    }
                }
                else
                {
                    // v22 introduces the wired up version of the UI toggle, so use that
                    // within the component
                    m_modeller.enableUI(false);
                }
                m_modeller.setManualRefresh(true);
                m_modeller.db.setMeshLock(true);

                m_modeller.db.lockAttributeEvaluation(); // ensure attributes are not showing in the display - these will be turned off anyway if this captures a model
            }
            catch (Exception e)
            {
                // Settings already changed before the exception are not undone here. Logging is
                // skipped when there is no log file, but false is still returned.
                if (m_logFile != null)
                    m_logFile.appendLineWithTimestamp(e.Message + "\r\n" + e.StackTrace);

                return false;
            }

            return true;
        }
    }
}
