/*
 * Holds the options for one export run: the mode, target path, unit set and encryption choice
 * fixed at construction, plus a free-form string dictionary for plugin-specific settings. Only the
 * path can change afterwards, and the model title is derived from it on each read.
 */
using System.Collections.Generic;

namespace BIMExport.Common
{
    public class ExportSettings
    {
        public enum ExportMode
        {
            NewModel, OnlyLvb, LiveLink
        }
        private ExportSettings.ExportMode m_exportMode;
        private string m_unitSet;
        private bool m_encryptOutput;
        /// <summary>
        /// Keys use the default string comparer, so setting names that differ only in case are
        /// separate entries.
        /// </summary>
        private Dictionary<string, string> m_customPluginSettings = new Dictionary<string, string>();

        public ExportSettings(ExportMode mode, string fullFilePath, string unitSet, bool encryptOutput = true)
        {
            m_exportMode = mode;
            this.fullFilePath = fullFilePath;
            m_unitSet = unitSet;
            m_encryptOutput = encryptOutput;
        }

        public ExportSettings.ExportMode mode { get { return m_exportMode; } }
        public string fullFilePath { get; set; }

        public string unitSet { get { return m_unitSet; } }
        /// <summary>
        /// Example: a path of C:\out\Bridge.mdl gives "Bridge".
        /// </summary>
        public string modelTitle { get { return System.IO.Path.GetFileNameWithoutExtension(fullFilePath); } }
        public bool encryptOutput { get { return m_encryptOutput; } }

        public bool customSettingExists(string settingName)
        {
            return m_customPluginSettings.ContainsKey(settingName);
        }
        /// <summary>
        /// Returns an empty string instead of throwing when the name is unknown, so an absent
        /// setting reads the same as one stored as empty.
        /// </summary>
        public string getCustomSettingValue(string settingName)
        {
            if (customSettingExists(settingName))
            {
                return m_customPluginSettings[settingName];
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the setting or overwrites it, so a repeated name replaces the earlier value.
        /// </summary>
        public void setCustomSetting(string name, string value)
        {
            if (customSettingExists(name))
            {
                m_customPluginSettings[name] = value;
            }
            else
            {
                m_customPluginSettings.Add(name, value);
            }
        }
    }
}
