/*
 * Shows the smallest set of classes a plugin supplies to run an export, all nested in one scenario
 * class. Main asks a settings handler for export settings for a model path and name, then passes
 * those settings, a message dialog controller, a texts controller and an application window into
 * an export handler and starts the export. The export handler's getModelExporter builds a
 * ModelExporter from a parser, a converter and a LANRITOR writer. SomeCustomModelData is the type
 * parameter that ties the handlers, parser and converter together. The parser returns an empty
 * data object, and the converter returns model data with only a unit set and an analysis category.
 */
using System;
using System.Collections.Generic;
using BIMExport.Common;
using BIMExport.Common.PluginBase;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORWrite;
using BIMExport.Logging;
using BIMExport.UI;

namespace BIMExport.Examples
{
    class MinimumPluginScenario
    {
        /// <summary>
        /// Empty custom data type that serves only as the generic argument shared by the settings
        /// handler, export handler, parser and converter.
        /// </summary>
        private class SomeCustomModelData : CustomModelData
        {
        }

        public void Main()
        {
            string someModelPath = "SomeModelPath";
            string someModelName = "SomeModelName";

            // IntPtr.Zero is passed as the window handle. The same window object goes to both the
            // settings handler and the export handler.
            ExternalApplicationWindow someExtAppWin = new ExternalApplicationWindow(IntPtr.Zero);

            var expHandler = new SomeExportSettingsHandler(someExtAppWin);
            // The settings obtained here are the only ones used. They are passed to the export
            // handler, which hands them on to getModelExporter.
            var exportSettings = expHandler.getExportSettings(someModelPath, someModelName);

            // The constructor takes the two controllers defined below. The texts controller
            // supplies the category names used when messages are written out as text.
            ModelExportHandler<SomeCustomModelData> modelExportHanlder = new SomeModelExportHandler(exportSettings, new SomeExportMessagesDialogController(), new SomePluginTextsController(), someExtAppWin);

            if (modelExportHanlder != null)
            {
                modelExportHanlder.startExportProcess(); 
            }
        }

        private class SomeModelExportHandler : ModelExportHandler<SomeCustomModelData>
        {
            public SomeModelExportHandler(ExportSettings exportSettings, IExportMessagesDialogController exportMessagesDialogController, PluginTextsController pluginTextsController, ExternalApplicationWindow someAppWindow) : base(exportSettings, exportMessagesDialogController, pluginTextsController, someAppWindow)
            {
                
            }

            /// <summary>
            /// Builds the export chain from one settings object. The parser produces custom data,
            /// the converter turns it into LANRITOR model data using the units converter, and the
            /// writer is configured from the same settings.
            /// </summary>
            protected override ModelExporter<SomeCustomModelData> getModelExporter(ExportSettings exportSettings)
            {
                // The N,m,kg,s,C unit set chosen here is carried into the model data, because the
                // converter reads its unit set from this units converter.
                var unitConverter = new UnitsConverter(LANRITORUnitSet.NmkgsC, 1.0, 1.0, 1.0,57.29577951308232);
                IModelDataParser<SomeCustomModelData> dataParser = new SomeModelDataParser();
                var modelConverter = new SomeModelDataConverter(unitConverter);
                LANRITORWriter lanritorWriter = new LANRITORWriter(LANRITORWriterSettings.fromExportSettings(exportSettings));

                return new ModelExporter<SomeCustomModelData>(dataParser, modelConverter, lanritorWriter, exportSettings);
            }

            /// <summary>
            /// Empty override: no plugin-specific re-parse or re-conversion happens here.
            /// </summary>
            protected override void rerunModelParseConvertPluginSpecific()
            {
                
            }

            /// <summary>
            /// Both listening overrides are empty, so this scenario never subscribes to or
            /// unsubscribes from model changes.
            /// </summary>
            protected override void startListeningToModelChanges()
            {
                
            }

            protected override void stopListeningToModelChanges()
            {
                
            }
        }

        private class SomeExportMessagesDialogController : IExportMessagesDialogController
        {
            /// <summary>
            /// Selection requests coming from the message dialog are accepted and ignored.
            /// </summary>
            public void selectObjectsWithIds(List<long> ids)
            {
                
            }

            public void selectObjectWithId(long id)
            {
                
            }
        }

        private class SomePluginTextsController : PluginTextsController
        {
            public SomePluginTextsController() : base("SomeApp")
            {
                
            }
            protected override void setMessageCategoryNames()
            {
                // These names appear in square brackets as section headers when
                // ExportMessageLogger writes messages as text. Categories without a name set here
                // are not named by this class.
                this.setMessageCategoryName(MessageCategory.BoundaryConditions, "Supports");
                this.setMessageCategoryName(MessageCategory.ExportSummary, "Export summary");
                this.setMessageCategoryName(MessageCategory.LineMembers, "Line members");
            }
        }

        private class SomeExportSettingsHandler : ExportSettingsHandler<SomeCustomModelData>
        {
            /// <summary>
            /// Passes the window together with null as the second base argument.
            /// </summary>
            public SomeExportSettingsHandler(ExternalApplicationWindow someAppWindow) : base(someAppWindow, null)
            {
                
            }

            /// <summary>
            /// Returns new, empty last-used settings, so no values from earlier exports are
            /// supplied.
            /// </summary>
            protected override LastUsedProjectExportSettings loadLastUsedExportSettings()
            {
                return new LastUsedProjectExportSettings();
            }

            /// <summary>
            /// Does nothing, so the exported settings are not stored by this handler.
            /// </summary>
            protected override void saveExportedProjectSettings(ExportSettings exportedModelSettings)
            {
                
            }
        }

        private class SomeModelDataParser : IModelDataParser<SomeCustomModelData>
        {
            /// <summary>
            /// Always returns a new, empty data object, whatever the model holds.
            /// </summary>
            public SomeCustomModelData parseModelDataToCustomDataStructure()
            {
                return new SomeCustomModelData();
            }
        }

        private class SomeModelDataConverter : ConverterToLANRITORModelData<SomeCustomModelData>
        {
            public SomeModelDataConverter(UnitsConverter unitsConverter) : base(unitsConverter)
            {
                
            }
            public override LANRITORModelData convertToLANRITORModelData(SomeCustomModelData customModelData)
            {
                // The model data takes its unit set from the inherited m_unitsConverter, so it
                // matches the converter passed into the constructor.
                var coreData = new LANRITORModelData(m_unitsConverter.unitSet, LANRITORAnalysisCategory.Structural3D);
                
                return coreData;
            }
        }
    }
}
