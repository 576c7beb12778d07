namespace BIMExport.LANRITORModelObjects
{
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// Copyable interface. Provides a generic copy functionality.
    /// </summary>
    public interface Copyable
    {
        /// <summary>
        /// Deeps the copy.
        /// </summary>
        /// <returns>An object containing the deep copy.</returns>
        object deepCopy();
    }

    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// Base class for objects that have a unique ID in LANRITOR. An instance of this class and of all subclasses
    /// can be deep copied, containing all dependency objects.
    /// </summary>
    public interface LANRITORUniqueIdObject
    {
        /// <summary>
        /// Gets the unique object identifier within the model it is assigned to.
        /// </summary>
        /// <returns>The numeric identifier.</returns>
        int id { get; }

        /// <summary>
        /// Sets the unique object identifier.
        /// Should only be set from within model.
        /// </summary>
        void setId(int id);
    }
}
