using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BIMExport.Common;
using BIMExport.Common.PluginBase;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORWrite;
using BIMExport.Logging;
using BIMExport.UI;
using Xunit;

namespace Tests.Export
{
    public class ExportProcessTests
    {
        private class PluginData : CustomModelData { }

        private class Parser : IModelDataParser<PluginData>
        {
            public PluginData parseModelDataToCustomDataStructure() => new PluginData();
        }

        private class Converter : ConverterToLANRITORModelData<PluginData>
        {
            public Converter() : base(new UnitsConverter(LANRITORUnitSet.kNmtsC, 1.0, 1.0, 1.0, 1.0)) { }
            /// <summary>
            /// The parsed data is ignored; every export converts to the same fixed model, so the
            /// script can be checked for its support line.
            /// </summary>
            public override LANRITORModelData convertToLANRITORModelData(PluginData data) => WriterTests.buildModel();
        }

        private class SettingsHandler : ExportSettingsHandler<PluginData>
        {
            public LastUsedProjectExportSettings lastUsed;
            public ExportSettings saved;
            public SettingsHandler(ExportSettingsExtensionPanel panel) : base(new ExternalApplicationWindow(IntPtr.Zero), panel) { }
            /// <summary>
            /// Both persistence hooks are replaced by public fields, so the test chooses what is
            /// loaded and can inspect what is saved.
            /// </summary>
            protected override LastUsedProjectExportSettings loadLastUsedExportSettings() => lastUsed;
            protected override void saveExportedProjectSettings(ExportSettings exportedModelSettings) => saved = exportedModelSettings;
        }

        private class Texts : PluginTextsController
        {
            public Texts() : base("Test host") { }
            /// <summary>
            /// Only the BoundaryConditions category is renamed; the messages test expects its tab
            /// under "Supports", and other categories keep their default names.
            /// </summary>
            protected override void setMessageCategoryNames() => setMessageCategoryName(MessageCategory.BoundaryConditions, "Supports");
        }

        private class Selection : IExportMessagesDialogController
        {
            public void selectObjectWithId(long id) { }
            public void selectObjectsWithIds(List<long> ids) { }
        }

        /// <summary>
        /// Walks the control tree depth-first, yielding each control before its descendants, so
        /// nested panels, radio buttons and tab pages are all reached.
        /// </summary>
        private static IEnumerable<Control> allControls(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(allControls(c)));

        [Fact]
        public void SettingsHandlerGivesTheLastUsedSettingsConfirmedInItsDialog()
        {
            var panel = new ExportSettingsExtensionPanel();
            var handler = new SettingsHandler(panel) { lastUsed = new LastUsedProjectExportSettings { mode = ExportSettings.ExportMode.OnlyLvb, exportPath = "/tmp/out", exportFileName = "Bridge", unitSet = "N,mm,t,s,C" } };
            bool panelShown = false;
            string[] chosenModes = null;
            // getExportSettings blocks in a modal dialog, so this WinForms timer, ticking on the
            // UI thread that the modal loop keeps pumping, checks every 20 ms for the open dialog.
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<ExportSettingsDialog>().FirstOrDefault();
                if (dialog == null) return;
                // Stopping first means the checks and the close happen only once, even if another
                // tick is already queued.
                timer.Stop();
                panelShown = allControls(dialog).Contains(panel);
                chosenModes = allControls(dialog).OfType<RadioButton>().Where(r => r.Checked).Select(r => r.Text).ToArray();
                // Setting DialogResult on a modal form closes it, and getExportSettings then
                // returns as if OK had been pressed.
                dialog.DialogResult = DialogResult.OK;
            };
            timer.Start();

            var settings = handler.getExportSettings("/models/bridge.3dm", "bridge");

            Assert.True(panelShown);
            // The stored mode OnlyLvb is expected to leave exactly one radio button checked,
            // labelled "Script only".
            Assert.Equal(new[] { "Script only" }, chosenModes);
            Assert.Equal(ExportSettings.ExportMode.OnlyLvb, settings.mode);
            // The last-used folder and file name win over the model path and name passed in; for
            // example "/tmp/out" and "Bridge" give "/tmp/out/Bridge.mdl".
            Assert.Equal(Path.Combine("/tmp/out", "Bridge.mdl"), settings.fullFilePath);
            Assert.Equal("N,mm,t,s,C", settings.unitSet);
            // Assert.Same checks that the confirmed settings object itself is handed to the save
            // hook, not an equal copy.
            Assert.Same(settings, handler.saved);
        }

        [Fact]
        public void MessagesDialogShowsTheLoggedMessagesByCategory()
        {
            // The logger is static, so messages left by earlier tests would otherwise show up in
            // this dialog.
            ExportMessageLogger.reset();
            // The preset's {0} is filled with "S1", giving "Support S1 is free".
            ExportMessageLogger.addExportMessage(new ExportMessagePreset("Support {0} is free", MessageSeverity.Warning, MessageCategory.BoundaryConditions), 7, "S1");
            ExportMessageLogger.addExportMessage(CommonExportMessagePresets.rigidLinksDoNotHaveUniquePrimaryPoints);

            var dialog = new ExportMessagesDialog(new Selection(), new Texts(), new ExportSettings(ExportSettings.ExportMode.OnlyLvb, "/tmp/Bridge.mdl", "N,m,kg,s,C"));
            // Tab texts become the keys, so two tabs with the same name would throw; Single
            // requires exactly one ListBox per tab page.
            var tabs = allControls(dialog).OfType<TabPage>().ToDictionary(t => t.Text, t =>
            {
                var list = t.Controls.OfType<ListBox>().Single();
                return list.Items.Cast<object>().Select(list.GetItemText).ToList();
            });

            // Each entry is shown as its severity, a colon and the message text.
            Assert.Equal(new[] { "Warning: Support S1 is free" }, tabs["Supports"]);
            Assert.Equal(new[] { "Warning: " + BIMExport.Resources.CommonExportMessages.RigidLinksDoNotHaveUniquePrimaryPoints }, tabs["Analytical links"]);
            // The dialog is built but never shown, so Continue cannot have been clicked.
            Assert.False(dialog.continueClicked);
        }

        [Fact]
        public void ExporterParsesConvertsAndWritesTheScriptFile()
        {
            // A fresh folder named with a GUID keeps the written script from meeting files left by
            // other runs.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var settings = new ExportSettings(ExportSettings.ExportMode.OnlyLvb, Path.Combine(folder, "Bridge.mdl"), "kN,m,t,s,C", false);
            var exporter = new ModelExporter<PluginData>(new Parser(), new Converter(), new LANRITORWriter(LANRITORWriterSettings.fromExportSettings(settings)), settings);
            var operations = new List<string>();
            exporter.CurrentOperationChanged += (s, e) => operations.Add(e.currentOperation);

            // Parsing and conversion have to run before writing, because the writer uses the model
            // that conversion produces.
            exporter.parseAndConvertModel();
            Assert.True(exporter.writeLVBScriptToFile());

            // Only parse and convert announce an operation; the write step adds none, so the list
            // holds exactly these two.
            Assert.Equal(new[] { "Analysing model...", "Converting model..." }, operations);
            // The script is written next to the .mdl path with the same base name and the .lvb
            // extension.
            var script = File.ReadAllText(Path.Combine(folder, "Bridge.lvb"));
            Assert.Contains("database.createSupportStructural(\"Fixed\")", script);
            // In OnlyLvb mode the script opens no new database; the new-model settings in
            // WriterTests do add newDatabase.
            Assert.DoesNotContain("newDatabase", script);
            // Runs only if every assertion above passes, so a failing run leaves its folder
            // behind.
            Directory.Delete(folder, true);
        }
    }
}
