namespace BIMExport.Common
{
    using BIMExport.Logging;
    using BIMExport.Common.PluginBase;
    using BIMExport.LANRITORModelObjects;

    public enum ModelExportResult
    {
        /// <summary>
        /// Negative means no success. This value is also the outcome when the plugin never reports
        /// any message.
        /// </summary>
        Failed = -1, // covers the case that plugin didn't send any message - possible when called from UI
        Success = 0,
        /// <summary>
        /// Cancelled is distinct from Failed, so a cancelled export is not reported as an error.
        /// </summary>
        Cancelled = 1, // covers the case that plugin doesn't handle cancellation correctly - LANRITOR UI issue
    }
}
