namespace BIMExport.Logging
{
    /// <summary>
    /// LANRITOR export message categoty types
    /// </summary>
    public enum MessageCategory
    {
        /// <summary>
        /// Undefined is the default value 0. It is used for messages that belong to no category.
        /// </summary>
        Undefined,
        ExportSummary,
        LineMembers,
        SurfaceMembers,
        BoundaryConditions,
        Loads,
        Materials,
        Sections,
        RigidLinks
    }

    /// <summary>
    /// LANRITOR export message severity types
    /// </summary>
    public enum MessageSeverity
    {
        /// <summary>
        /// The members are ordered by increasing severity, so a numeric comparison can rank them.
        /// </summary>
        Info,
        Warning,
        Error
    }
}
