/*
 * Defines the generic export pipeline. An IModelDataParser turns the host model into
 * plugin-specific CustomModelData, a ConverterToLANRITORModelData turns that into
 * LANRITORModelData, and a LANRITORWriter renders it into a script file. ModelExporter keeps the
 * converted data between parseAndConvertModel and writeLVBScriptToFile, so a write must follow a
 * parse, and it reports progress through two events. The path chosen by the write is kept for
 * startLUSASWithScript, which must therefore come after it.
 */
using System;
using System.IO;
using BIMExport.Common;
using BIMExport.Logging;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORWrite;

namespace BIMExport.Common.PluginBase
{
    /// <summary>
    /// Empty base type that constrains the generic parameter shared by parsers, converters and
    /// exporters.
    /// </summary>
    public abstract class CustomModelData
    {
    }
    public abstract class ConverterToLANRITORModelData<T> where T : CustomModelData
    {
        protected UnitsConverter m_unitsConverter;

        protected ConverterToLANRITORModelData(UnitsConverter unitsConverter)
        {
            m_unitsConverter = unitsConverter;
        }

        public abstract LANRITORModelData convertToLANRITORModelData(T customModelData);
    }
    public class ModelExporter<T> where T : CustomModelData
    {
        private IModelDataParser<T> m_modelParser;
        private ConverterToLANRITORModelData<T> m_converterToLANRITOR;
        private LANRITORWriter m_lanritorWriter;
        private ExportSettings m_exportSettings;
        private LANRITORModelData m_lanritorModelData;
        protected string m_lvbScriptFilePath;
        /// <summary>
        /// Encrypted output uses the elvb extension and plain output uses lvb. In NewModel mode a
        /// new temp file name replaces the export path. For example, OnlyLvb without encryption
        /// turns C:\out\Bridge.mdl into C:\out\Bridge.lvb.
        /// </summary>
        public static string getLVBScriptFilePath(ExportSettings exportSettings)
        {
            string extension = exportSettings.encryptOutput ? "elvb" : "lvb";
            string path = exportSettings.fullFilePath;
            if (exportSettings.mode == ExportSettings.ExportMode.NewModel)
            {
                path = TempFileManager.getTempFilename(extension: extension);
            }
            return Path.ChangeExtension(path, extension);
        }

        public event EventHandler<CurrentOperationChangedEventArgs> CurrentOperationChanged;
        public event EventHandler OperationsComplete;
        public ModelExporter(IModelDataParser<T> parser, ConverterToLANRITORModelData<T> converter, LANRITORWriter lanritorWriter, ExportSettings exportSettings)
        {
            m_modelParser = parser;
            m_converterToLANRITOR = converter;
            m_lanritorWriter = lanritorWriter;
            m_exportSettings = exportSettings;
        }

        public IModelDataParser<T> modelParser { get { return m_modelParser; } }
        public ConverterToLANRITORModelData<T> converterToLANRITOR { get { return m_converterToLANRITOR; } }
        public LANRITORWriter lanritorWriter { get { return m_lanritorWriter; } }
        public ExportSettings exportSettings { get { return m_exportSettings; } }

        public void parseAndConvertModel()
        {
            // The logger is reset first, so its messages and hasErrors reflect only this parse.
            ExportMessageLogger.reset();
            reportCurrentOperation(Properties.Resources.Export_AnalysingModel);
            T modelData = this.modelParser.parseModelDataToCustomDataStructure();
            reportCurrentOperation(Properties.Resources.Export_ConvertingModel);
            m_lanritorModelData = this.converterToLANRITOR.convertToLANRITORModelData(modelData);
            // Completion is raised synchronously, so subscribers run before this returns; if
            // parsing or conversion throws, no completion event is raised.
            reportOperationCompletion();
        }

        public virtual bool writeLVBScriptToFile()
        {
            string path = getLVBScriptFilePath(m_exportSettings);
            // The path is stored so that startLUSASWithScript opens the same file, and in NewModel
            // mode each write picks a new temp name.
            m_lvbScriptFilePath = path;
            return this.lanritorWriter.writeLANRITORToFile(lanritorWriter.getLANRITORForModel(m_lanritorModelData, null, null), path);
        }

        public void startLUSASWithScript()
        {
            LusasInstallation.startLusasWithFile(m_lvbScriptFilePath);
        }

        protected void reportCurrentOperation(string operationDescription)
        {
            CurrentOperationChangedEventArgs args = new CurrentOperationChangedEventArgs { currentOperation = operationDescription };
            if (this.CurrentOperationChanged != null)
            {
                this.CurrentOperationChanged(this, args);
            }
        }

        protected void reportOperationCompletion()
        {
            if (this.OperationsComplete != null)
            {
                this.OperationsComplete(this, EventArgs.Empty);
            }
        }
    }

}
