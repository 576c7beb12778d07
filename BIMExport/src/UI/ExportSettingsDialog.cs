/*
 * Builds a form for export mode, folder, file name and unit set. It starts from the last used
 * settings and falls back to the model's folder and name and the default metric unit set. A
 * plug-in can insert its own panel with addExtensionPanel. After the form closes, exportOptions
 * turns the current control values into an ExportSettings.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BIMExport.Common;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.UI
{
    /// <summary>
    /// Asks for the export mode, the folder and name of the model and its unit set, starting from
    /// the settings used last for this model.
    /// </summary>
    public class ExportSettingsDialog : Form
    {
        private readonly RadioButton m_newModel = new RadioButton { Text = "New model", AutoSize = true };
        private readonly RadioButton m_onlyLvb = new RadioButton { Text = "Script only", AutoSize = true };
        private readonly TextBox m_folder = new TextBox { Width = 300 };
        private readonly TextBox m_fileName = new TextBox { Width = 300 };
        private readonly ComboBox m_unitSet = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        private readonly FlowLayoutPanel m_layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };

        public ExportSettingsDialog(LastUsedProjectExportSettings lastUsedSettings, string modelPath, string modelName)
        {
            Text = "Export settings";
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;

            m_unitSet.Items.AddRange(LANRITORUnitSet.supportedUnitSets);
            // Script only starts checked only when the last mode was OnlyLvb, so with no last
            // settings the form opens on New model.
            m_onlyLvb.Checked = lastUsedSettings?.mode == ExportSettings.ExportMode.OnlyLvb;
            m_newModel.Checked = !m_onlyLvb.Checked;
            m_folder.Text = string.IsNullOrEmpty(lastUsedSettings?.exportPath) ? Path.GetDirectoryName(modelPath ?? "") : lastUsedSettings.exportPath;
            m_fileName.Text = string.IsNullOrEmpty(lastUsedSettings?.exportFileName) ? modelName : lastUsedSettings.exportFileName;
            // Without a stored unit set, the default metric set is selected through its string
            // form.
            m_unitSet.SelectedItem = lastUsedSettings?.unitSet ?? LANRITORUnitSet.getDefaultMetric().ToString();

            var browse = new Button { Text = "Browse...", AutoSize = true };
            browse.Click += (s, e) =>
            {
                using (var folderDialog = new FolderBrowserDialog { SelectedPath = m_folder.Text })
                {
                    // The folder text changes only when the folder dialog returns OK.
                    if (folderDialog.ShowDialog(this) == DialogResult.OK) m_folder.Text = folderDialog.SelectedPath;
                }
            };
            var ok = new Button { Text = "Export", DialogResult = DialogResult.OK, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            // Both buttons carry a DialogResult, so clicking either closes the form with that
            // result. AcceptButton and CancelButton bind them to Enter and Escape.
            AcceptButton = ok;
            CancelButton = cancel;

            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            m_layout.Controls.AddRange(new Control[] {
                m_newModel, m_onlyLvb,
                new Label { Text = "Folder", AutoSize = true }, m_folder, browse,
                new Label { Text = "Name", AutoSize = true }, m_fileName,
                new Label { Text = "Unit set", AutoSize = true }, m_unitSet,
                buttons });
            Controls.Add(m_layout);
        }

        /// <summary>
        /// Shows the plug-in's panel above the dialog's buttons.
        /// </summary>
        public void addExtensionPanel(ExportSettingsExtensionPanel panel)
        {
            m_layout.Controls.Add(panel);
            // Add appends the panel after the button row, which was added last; moving it to Count
            // - 2 puts it just above the buttons. Each later panel goes below the earlier ones,
            // still above the buttons.
            m_layout.Controls.SetChildIndex(panel, m_layout.Controls.Count - 2);
        }

        /// <summary>
        /// The chosen settings. A new model's script is encrypted, a script for its own is not.
        /// </summary>
        public ExportSettings exportOptions
        {
            get
            {
                var mode = m_onlyLvb.Checked ? ExportSettings.ExportMode.OnlyLvb : ExportSettings.ExportMode.NewModel;
                // ".mdl" is appended every time: folder "exports" with name "Bridge" gives
                // "exports\Bridge.mdl", and a name already ending in ".mdl" gets a second one. The
                // value is rebuilt on each read.
                return new ExportSettings(mode, Path.Combine(m_folder.Text, m_fileName.Text + ".mdl"), (string)m_unitSet.SelectedItem, mode == ExportSettings.ExportMode.NewModel);
            }
        }
    }
}
