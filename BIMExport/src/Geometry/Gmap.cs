namespace BIMExport.Geometry.Gmap
{
    /// <summary>
    /// Tolerant comparison of doubles as extension methods.
    /// </summary>
    public static class DoubleExtensions
    {
        public static bool isEqual(this double d1, double d2, double absTol, double relTol)
        {
            return MathHelpers.isEqual(d1, d2, absTol, relTol);
        }
    }
}
