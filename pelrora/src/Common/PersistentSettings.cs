namespace pelrora.Common
{
    /// <summary>
    /// The plug-in's settings for the current session.
    /// </summary>
    internal class PersistentSettings
    {
        internal static PersistentSettings Current { get; } = new PersistentSettings();

        /// <summary>
        /// Whether member sections are drawn while the view moves, too; off by default, since that
        /// is slow for large models.
        /// </summary>
        internal bool DynamicFleshing { get; set; }
    }
}
