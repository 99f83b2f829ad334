namespace BelraDex.Desktop.POS.Model
{
    /// <summary>
    /// Settings decrypted from appsettings.enc at start-up.
    /// </summary>
    public class AppSettings
    {
        public string BelraDexApiUrl { get; set; } = string.Empty;
        public string TenantId { get; set; } = string.Empty;
        public string AuthClientId { get; set; } = string.Empty;
        public string AuthClientSecret { get; set; } = string.Empty;
        public string BlobServiceUri { get; set; } = string.Empty;
        public string ContainerName { get; set; } = string.Empty;
        public string VersionCheckUrl { get; set; } = string.Empty;
    }
}
