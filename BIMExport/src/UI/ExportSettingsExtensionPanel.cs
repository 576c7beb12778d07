using System.Windows.Forms;

namespace BIMExport.UI
{
    /// <summary>
    /// Settings of a plug-in's own, shown at the bottom of the export settings dialog.
    /// </summary>
    public class ExportSettingsExtensionPanel : Panel
    {
    }
}
