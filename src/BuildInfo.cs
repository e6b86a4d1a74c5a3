namespace UptimeMonitor
{
    /// <summary>
    /// Single source of truth for the displayed version / build timestamp.
    /// Bump <see cref="Version"/> on every release build.
    /// </summary>
    internal static class BuildInfo
    {
        /// <summary>
        /// This value is shown both in the window title and in the footer.
        /// </summary>
        public const string Version = "2026-04-20-1158";
    }
}
