namespace BIMExport.Common.PluginBase
{
    /// <summary>
    /// Interface that is supposed to allow for central interface handling by the parser
    /// </summary>
    public interface IModelDataParser<T> where T : CustomModelData
    {
        /// <summary>
        /// The function used to parse the data from the api objects to the LANRITORCustomModelData structure
        /// </summary>
        T parseModelDataToCustomDataStructure();
    }
}
