/*
 * Remembers the last export choices for each plugin and model. storeSettings copies an
 * ExportSettings into the XML-serializable LastUsedProjectExportSettings and writes it to a
 * per-user application-data file, and retrieveSettings reads it back. Both methods swallow I/O and
 * serialization errors. As a result, storing can silently do nothing, and retrieving returns null
 * when no readable file exists.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace BIMExport.Common
{
    public class LastUsedProjectExportSettings
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances during
        /// deserialization.
        /// </summary>
        public LastUsedProjectExportSettings()
        { }
        public LastUsedProjectExportSettings(ExportSettings exportedModelSettings)
        {
            this.mode = exportedModelSettings.mode;
            // A null or empty path stores an empty folder instead of passing it to
            // GetDirectoryName.
            this.exportPath = String.IsNullOrEmpty(exportedModelSettings.fullFilePath) ? "" : Path.GetDirectoryName(exportedModelSettings.fullFilePath);
            // Only the file name without its extension is kept, so the extension is not restored
            // later.
            this.exportFileName = exportedModelSettings.modelTitle;
            this.unitSet = exportedModelSettings.unitSet;
        }
        public ExportSettings.ExportMode mode { get; set; }
        public string exportPath { get; set; }
        public string exportFileName { get; set; }
        public string unitSet { get; set; }
    }

    public class LastUsedExportSettingsStorage
    {
        private const string STORAGE_MAIN_FOLDER = "LUSAS";
        private const string STORAGE_FILENAME = "storage";
        private string m_pluginName;
        private string m_modelName;

        public LastUsedExportSettingsStorage(string pluginAssemblyName, string modelName)
        {
            m_pluginName = pluginAssemblyName;
            m_modelName = modelName;
        }

        public void storeSettings(ExportSettings settings)
        {
            LastUsedProjectExportSettings serializableSettings = new LastUsedProjectExportSettings(settings);
            string fullFilename = getStorageFullFileName();
            // If the folder can't be created, storing is abandoned without any error.
            if (!Directory.Exists(Path.GetDirectoryName(fullFilename)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fullFilename));
                }
                catch { return; }
            }
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(LastUsedProjectExportSettings));
            try
            {
                // The old file is deleted first because FileMode.OpenOrCreate does not truncate,
                // and shorter XML written over a longer file would leave its trailing bytes.
                if (File.Exists(fullFilename))
                {
                    File.Delete(fullFilename);
                }
                using (FileStream file = new FileStream(fullFilename, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    xmlSerializer.Serialize(file, serializableSettings);
                }
            }
            catch { }
        }
        public LastUsedProjectExportSettings retrieveSettings()
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(LastUsedProjectExportSettings));
            try
            {
                using (FileStream file = new FileStream(getStorageFullFileName(), FileMode.Open, FileAccess.Read))
                {
                    return xmlSerializer.Deserialize(file) as LastUsedProjectExportSettings;
                }
            }
            catch { }
            return null;
        }

        private string getStorageFullFileName()
        {
            // Example: plugin "Exp" and model "My Bridge" give
            // <ApplicationData>\LUSAS\Exp\My_Bridge.storage, with spaces in the model name
            // replaced by underscores.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), LastUsedExportSettingsStorage.STORAGE_MAIN_FOLDER, m_pluginName, m_modelName.Replace(' ', '_') + ".storage");
        }
    }

}
