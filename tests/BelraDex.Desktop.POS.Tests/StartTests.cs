/*
 * Checks the app's start-up and its update banner. It verifies that the encrypted settings load
 * and the start-up steps are logged, and that the main window signs on to the terminal and loads
 * the agency profile. VersionUpdateBanner must pick its message from the check result and hide on
 * close. VersionCheckService must compare a written version file with the running build. Apart
 * from the banner test, the tests only read the state the app's start left behind.
 */
using BelraDex.Desktop.POS.Controls;
using BelraDex.Desktop.POS.Model;
using BelraDex.Desktop.POS.Services;
using Newtonsoft.Json;

namespace BelraDex.Desktop.POS.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsWithTheEncryptedSettingsAndRefusesAWrongKey()
        {
            _ = Harness.Window;
            // These values can only have come from decrypting the settings file the harness wrote.
            Assert.Equal("http://127.0.0.1:5080/", Program.AppConfig.BelraDexApiUrl);
            Assert.Equal("pos-logs", Program.AppConfig.ContainerName);
            var log = Harness.ReadShared(Path.Combine("Logs", $"BelraDexLog{DateTime.Now:yyyyMMdd}.txt"));
            Assert.Contains("POS Starting!", log);
            Assert.Contains("Finished Loading App Settings", log);

            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wrong-key")).FullName;
            Harness.WriteAppSettings(folder, "not-the-key");
            // ThrowsAny accepts any exception type, so a failure either in decryption or in
            // parsing the result as AppSettings passes.
            Assert.ThrowsAny<Exception>(() =>
                JsonConvert.DeserializeObject<AppSettings>(SecretManager.DecryptSecrets(Path.Combine(folder, "appsettings.enc"))));
        }

        [Fact]
        public void MainWindowSignsOnLoadsTheProfileAndShowsTheUpdateBanner()
        {
            _ = Harness.Window;
            Assert.Equal("BelraDex - Connected to Terminal", Harness.StartTitle);
            Assert.Equal("T1000", Program.UserSettings.TerminalId);
            // The profile's numeric type id must match the string id stored in the user settings.
            Assert.Equal(Program.UserSettings.TransactionTypeId, Program.AgencyManagementProfile.TransactionTypeId.ToString());

            Harness.Until(() => Harness.Ui(() => Harness.Find<VersionUpdateBanner>("versionUpdateBanner").Visible));
            // The banner's message is its first child control.
            var message = Harness.Ui(() => Harness.Find<VersionUpdateBanner>("versionUpdateBanner").Controls[0].Text);
            Assert.StartsWith("⚠ Update Required: Version 2.1.0 is now available (you have 1.0.0)", message);
        }

        [Fact]
        public void BannerTellsTheUrgencyAndCloses()
        {
            var banner = Harness.Ui(() =>
            {
                var b = new VersionUpdateBanner();
                Harness.Window.Controls.Add(b);
                return b;
            });
            // Shows a result with current version 1.0.0 and latest 3.0.0 for the given flags, and
            // returns the banner's message.
            string Show(bool critical, bool minimumMet) => Harness.Ui(() =>
            {
                banner.ShowUpdateAvailable(new VersionCheckResult
                {
                    CurrentVersion = "1.0.0",
                    IsMinimumVersionMet = minimumMet,
                    LatestVersionInfo = new VersionInfo { LatestVersion = "3.0.0", IsCritical = critical }
                });
                return banner.Controls[0].Text;
            });

            // Critical wins even when the minimum version is met; otherwise an unmet minimum gives
            // Update Required, and only a met minimum gives the plain notice.
            Assert.StartsWith("⚠ Critical Update Available: Version 3.0.0", Show(true, true));
            Assert.StartsWith("⚠ Update Required", Show(false, false));
            Assert.StartsWith("ℹ New Version Available: Version 3.0.0", Show(false, true));

            // The third child is the close button; returning 0 gives Harness.Ui the result it
            // expects.
            Harness.Ui(() => { ((Button)banner.Controls[2]).PerformClick(); return 0; });
            Assert.False(Harness.Ui(() => banner.Visible));
            // Removed so the extra banner does not stay on the window shared by later tests.
            Harness.Ui(() => { Harness.Window.Controls.Remove(banner); return 0; });
        }

        [Fact]
        public async Task VersionCheckComparesTheFileWithThisBuild()
        {
            _ = Harness.Window;
            using var service = new VersionCheckService(Program.AppConfig.VersionCheckUrl);
            // Current, latest and minimum are all 1.0.0, so no update is offered and the minimum
            // is met.
            Harness.WriteVersionFile("1.0.0", "1.0.0", false);
            var result = await service.CheckForUpdatesAsync();
            Assert.Equal("1.0.0", result!.CurrentVersion);
            Assert.False(result.IsUpdateAvailable);
            Assert.True(result.IsMinimumVersionMet);

            using var unreachable = new VersionCheckService("http://127.0.0.1:1/version");
            // An unreachable check gives null instead of throwing.
            Assert.Null(await unreachable.CheckForUpdatesAsync());
        }
    }
}
