using System.Collections.Generic;

namespace BIMExport.UI
{
    /// <summary>
    /// Specifies the functionality available for export summary dialogs.
    /// </summary>
    public interface IExportMessagesDialogController
    {
        /// <summary>
        /// IDs are long, which allows identifiers wider than the int ids of LANRITORUniqueIdObject.
        /// </summary>
        void selectObjectWithId(long id);
        void selectObjectsWithIds(List<long> ids);
    }
}
