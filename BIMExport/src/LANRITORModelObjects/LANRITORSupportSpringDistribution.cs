namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Distribution of support springs
    /// </summary>
    public enum LANRITORSupportSpringDistribution
    {
        /// <summary>
        /// Unspecified is -1, so that 0 remains a real choice (Point).
        /// </summary>
        Unspecified = -1,
        Point = 0,
        Line = 1,
        Area = 2,
    }
}
