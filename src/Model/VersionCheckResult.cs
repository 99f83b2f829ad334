namespace BelraDex.Desktop.POS.Model
{
    /// <summary>
    /// The version file served at AppSettings.VersionCheckUrl.
    /// </summary>
    public class VersionInfo
    {
        public string? LatestVersion { get; set; }
        public string? MinimumVersion { get; set; }
        public bool IsCritical { get; set; }
        public string? DownloadUrl { get; set; }
    }

    public class VersionCheckResult
    {
        public string? CurrentVersion { get; set; }
        public VersionInfo? LatestVersionInfo { get; set; }
        public bool IsUpdateAvailable { get; set; }
        public bool IsMinimumVersionMet { get; set; }
    }
}
