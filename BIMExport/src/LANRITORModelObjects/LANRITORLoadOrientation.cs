namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Orientation of applied loads
    /// </summary>
    public enum LANRITORLoadOrientation
    {
        /// <summary>
        /// The explicit values fix the stored numbers independently of member order.
        /// </summary>
        Global = 0,
        Local = 1,
        Projected = 2,
    }
}
