using BIMExport.Common;

namespace BIMExport.LANRITORWrite
{
    /// <summary>
    /// What the writer puts into the script besides the model itself, and how the script file is
    /// written.
    /// </summary>
    public class LANRITORWriterSettings
    {
        /// <summary>
        /// The header of an encrypted script file, the one the analysis program reads.
        /// </summary>
        public const uint DefaultEncryptionMagicNumber = 0xE6E4CB9A;

        public bool encryptOutput;
        public uint encryptionMagicNumber = DefaultEncryptionMagicNumber;
        public string modelFullpath;
        public bool createNewDatabase;
        public bool checkIfDatabaseExistsAlready;
        public bool setAnalysisCategory;
        public bool setUnits;
        public bool updateMesh;
        public bool makeGeometryMergeable;
        public bool clearExistingAnalyses;
        public bool skipAnalysisOutputs;
        public bool overwriteExistingAnalyses;
        public bool overwriteExistingLoadcases;

        /// <summary>
        /// A new model gets its own database, category, units and mesh; the other modes add to the
        /// model that is open.
        /// </summary>
        public static LANRITORWriterSettings fromExportSettings(ExportSettings exportSettings)
        {
            var settings = exportSettings.mode == ExportSettings.ExportMode.NewModel
                ? getDefaultNewModelSettings(exportSettings.fullFilePath)
                : getDefaultOnlyLvbSettings(exportSettings.fullFilePath);
            settings.encryptOutput = exportSettings.encryptOutput;
            return settings;
        }

        public static LANRITORWriterSettings getDefaultNewModelSettings(string modelFullpath)
        {
            return new LANRITORWriterSettings
            {
                modelFullpath = modelFullpath,
                createNewDatabase = true,
                checkIfDatabaseExistsAlready = true,
                setAnalysisCategory = true,
                setUnits = true,
                updateMesh = true,
                overwriteExistingAnalyses = true,
                overwriteExistingLoadcases = true,
            };
        }

        public static LANRITORWriterSettings getDefaultOnlyLvbSettings(string modelName = null)
        {
            return new LANRITORWriterSettings
            {
                modelFullpath = modelName,
                updateMesh = true,
            };
        }
    }
}
