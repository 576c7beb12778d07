/*
 * Gets the export settings for a model: a fixed set when GlobalHelpers.isQArun() is true,
 * otherwise from a modal dialog that starts from the last used settings. Subclasses decide how
 * last used settings are loaded and how accepted settings are saved. getExportSettings saves only
 * when the dialog returns settings, so a cancel gives null and leaves the stored settings
 * unchanged. If an extension panel was passed in, it is added to the dialog before the dialog is
 * shown.
 */
using BIMExport.Common.PluginBase;
using BIMExport.UI;
using System.Windows.Forms;

namespace BIMExport.Common
{
    public abstract class ExportSettingsHandler<T> where T : CustomModelData
    {
        /// <summary>
        /// Owner window for the modal dialog, also exposed to subclasses through
        /// externalApplicationWindow.
        /// </summary>
        private readonly ExternalApplicationWindow m_externalApplicationWindow;
        private readonly ExportSettingsExtensionPanel m_settingsExtensionPanel;

        protected ExportSettingsHandler(ExternalApplicationWindow externalApplicationWindow,
            ExportSettingsExtensionPanel settingsExtensionPanel = null)
        {
            m_externalApplicationWindow = externalApplicationWindow;
            m_settingsExtensionPanel = settingsExtensionPanel;
        }

        protected ExternalApplicationWindow externalApplicationWindow { get => m_externalApplicationWindow; }

        public ExportSettings getExportSettings(string modelPath, string modelName)
        {
            // In a QA run no dialog is shown and nothing is saved; the QA settings are returned
            // directly.
            if (GlobalHelpers.isQArun())
            {
                return getQAExportSettings(modelPath);
            }

            var exportSettings = showModelExportSettingsDialog(modelPath, modelName);

            if (exportSettings != null)
            {
                saveExportedProjectSettings(exportSettings);
            }
            return exportSettings;
        }

        protected abstract LastUsedProjectExportSettings loadLastUsedExportSettings();
        protected abstract void saveExportedProjectSettings(ExportSettings exportedModelSettings);

        private ExportSettings showModelExportSettingsDialog(string modelPath, string modelName)
        {
            var exportSettingsDialog = new ExportSettingsDialog(loadLastUsedExportSettings(), modelPath, modelName);
            if (m_settingsExtensionPanel != null)
            {
                exportSettingsDialog.addExtensionPanel(m_settingsExtensionPanel);
            }

            // Any result other than OK, such as Cancel or closing the window, gives null.
            if (exportSettingsDialog.ShowDialog(m_externalApplicationWindow) != DialogResult.OK)
            {
                return null;
            }

            return exportSettingsDialog.exportOptions;
        }

        /// <summary>
        /// Subclasses may override this. Example: "D:\models\Tower.mdl" gives "Tower.lvb", a bare
        /// file name with no directory, with the default metric unit set and false as the last
        /// argument.
        /// </summary>
        protected virtual ExportSettings getQAExportSettings(string modelFullPath)
        {
            var output_name = System.IO.Path.ChangeExtension(System.IO.Path.GetFileNameWithoutExtension(modelFullPath), ".lvb");
            return new ExportSettings(ExportSettings.ExportMode.OnlyLvb, output_name, 
                LANRITORModelObjects.LANRITORUnitSet.getDefaultMetric().ToString(), false);
        }
    }
}
