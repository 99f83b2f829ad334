using BelraDex.Desktop.POS.Model;
using Newtonsoft.Json;
using Serilog;

namespace BelraDex.Desktop.POS.Services
{
    /// <summary>
    /// Reads the version file at the configured URL and compares it with this build's version.
    /// </summary>
    public class VersionCheckService : IDisposable
    {
        private readonly ILogger _logger = Program.AppLogger.ForContext<VersionCheckService>();
        private readonly string _versionCheckUrl;
        private readonly HttpClient _httpClient = new() { Timeout = TimeSpan.FromSeconds(30) };

        public VersionCheckService(string versionCheckUrl)
        {
            _versionCheckUrl = versionCheckUrl;
        }

        /// <summary>
        /// Returns null when the version file cannot be read.
        /// </summary>
        public async Task<VersionCheckResult?> CheckForUpdatesAsync()
        {
            try
            {
                var json = await _httpClient.GetStringAsync(_versionCheckUrl);
                var info = JsonConvert.DeserializeObject<VersionInfo>(json)!;
                var current = typeof(Program).Assembly.GetName().Version;
                var result = new VersionCheckResult
                {
                    CurrentVersion = current.ToString(3),
                    LatestVersionInfo = info,
                    IsUpdateAvailable = Version.Parse(info.LatestVersion) > current,
                    IsMinimumVersionMet = string.IsNullOrEmpty(info.MinimumVersion) || current >= Version.Parse(info.MinimumVersion)
                };
                _logger.Information("Version check: current {Current}, latest {Latest}", result.CurrentVersion, info.LatestVersion);
                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Version check failed for {Url}", _versionCheckUrl);
                return null;
            }
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }
}
