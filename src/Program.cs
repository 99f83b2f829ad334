/*
 * Starts the desktop point-of-sale app and holds its shared state. Main builds a Serilog file
 * logger, loads the decrypted app settings and the JSON user settings into static properties,
 * builds the log upload and version check services from them, and runs the Main form until
 * ApplicationExit disposes everything and ends the process. AppConfig, UserSettings and
 * AgencyManagementProfile are static state that other code reads and replaces, and
 * SaveUserSettings writes UserSettings back to disk. Terminal sign-on reuses or generates a PosId,
 * copies the identifiers the terminal returns into UserSettings, saves them and builds a
 * Connection from them.
 */
using System.Net.Sockets;
using MEConnection;
using MEConnection.Models;
using MerchantE = MEConnection.Models;
using Newtonsoft.Json;
using BelraDex.Desktop.POS.Model;
using BelraDex.Desktop.POS.Services;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace BelraDex.Desktop.POS
{
    internal static class Program
    {
        /// <summary>
        /// Encrypted settings file, read through SecretManager.DecryptSecrets by LoadAppSettings.
        /// </summary>
        private static readonly string _appSettingsFileName = "appsettings.enc";
        private static readonly string _appSettingsQaFileName = "appsettings-QA.enc";
        /// <summary>
        /// Relative path, so the file is read and written in the process's current working
        /// directory.
        /// </summary>
        private static readonly string _userSettingsFileName = "userSettings.json";
        /// <summary>
        /// Starts as a default instance so reads before LoadAppSettings find an object;
        /// LoadAppSettings replaces it with the deserialized one.
        /// </summary>
        public static AppSettings AppConfig { get; private set; } = new AppSettings();
        /// <summary>
        /// Replaced by LoadUserSettings, changed in place by sign-on and the settings code, and
        /// written to disk by SaveUserSettings.
        /// </summary>
        public static UserSettings UserSettings { get; set; } = new UserSettings();
        public static AgencyManagementProfile AgencyManagementProfile { get; set; } =
            new AgencyManagementProfile();
        /// <summary>
        /// Null until Main builds it, which is why every call goes through the null-conditional
        /// operator.
        /// </summary>
        public static Logger? AppLogger { get; private set; } = null;
        /// <summary>
        /// Stays null if construction throws; UploadLogsNowAsync checks for that and returns false.
        /// </summary>
        public static LogUploadService? LogUploadService { get; private set; }
        /// <summary>
        /// Stays null when no VersionCheckUrl is configured or construction throws.
        /// </summary>
        public static VersionCheckService? VersionCheckService { get; private set; }

        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // The logger is built before anything else so the settings loaders can log. The
            // minimum level is Debug, so Verbose events are dropped even though the file sink
            // would accept them. A new file starts each day and at most 30 files are kept.
            AppLogger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(
                    "Logs/BelraDexLog.txt",
                    LogEventLevel.Verbose,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss} [{Level:u3}] {MachineName} {Message:j}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1073741824, // 1GB limit per file
                    rollingInterval: RollingInterval.Day,
                    retainedFileCountLimit: 30
                )
                .Enrich.WithMachineName()
                .CreateLogger();

            AppLogger.Information("POS Starting!");

            // Settings must load before the services below, because both services are built from
            // AppConfig and UserSettings. A failed app settings load ends the process with code 1.
            // A failed user settings load only shows a message and keeps the defaults.
            LoadAppSettings();
            LoadUserSettings();

            // Initialize log upload service
            InitializeLogUploadService();

            // Initialize version check service
            InitializeVersionCheckService();

            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();

            // Subscribe to application exit event
            Application.ApplicationExit += Application_Exit;

            // Blocks until the main form closes, after which ApplicationExit runs the shutdown
            // handler.
            Application.Run(new Main());
        }

        /// <summary>
        /// Handles application exit - ensures clean shutdown of all services
        /// </summary>
        private static void Application_Exit(object? sender, EventArgs e)
        {
            // Services are disposed first and the logger last, so the exit message is written
            // before the logger closes. Environment.Exit(0) then ends the process with code 0.
            AppLogger?.Information("Application is Exiting");

            // Dispose of services
            LogUploadService?.Dispose();
            VersionCheckService?.Dispose();

            AppLogger?.Dispose();

            Environment.Exit(0);
        }

        /// <summary>
        /// App settings are required: any failure to decrypt or parse them ends the process before
        /// any window opens.
        /// </summary>
        private static void LoadAppSettings()
        {
            AppLogger?.Information("Loading App Settings");
            try
            {
                AppLogger?.Information("Loading Production App Settings. Name: " + _appSettingsFileName);
                // Decrypts the file to JSON text and parses it. An exception from either step goes
                // to the catch block.
                AppConfig = JsonConvert.DeserializeObject<AppSettings>(SecretManager.DecryptSecrets(_appSettingsFileName));
                AppLogger?.Information("Finished Loading App Settings");
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Failed to load app settings");
                MessageBox.Show(
                    "Failed to load app settings: " + ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// User settings are optional. A missing file is created with default values, and a failure
        /// only shows a message, so startup continues in both cases.
        /// </summary>
        private static void LoadUserSettings()
        {
            AppLogger?.Information("Loading User Settings");
            try
            {
                // First run: the defaults are written to disk and the default instance in memory
                // is kept. For example, a missing file becomes an indented JSON copy of new
                // UserSettings().
                if (!File.Exists(_userSettingsFileName))
                {
                    string userSettingsJson = JsonConvert.SerializeObject(new UserSettings(), Formatting.Indented);
                    File.WriteAllText(_userSettingsFileName, userSettingsJson);
                    // User must set correct User Settings from the Settings View
                    return;
                }
                // The null-forgiving operator only silences the compiler. The deserialized object
                // replaces the default instance as it comes from JSON.
                UserSettings = JsonConvert.DeserializeObject<UserSettings>(File.ReadAllText(_userSettingsFileName))!;
                AppLogger?.Information("Finished Loading User Settings");
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Failed to load user settings");
                MessageBox.Show(
                    "Failed to load user settings",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
            }
        }

        /// <summary>
        /// Returns true both when nothing changed and when the file was written. It returns false
        /// only when an exception is caught, after showing a message.
        /// </summary>
        public static bool SaveUserSettings()
        {
            try
            {
                AppLogger?.Information("Checking if User Settings need to be saved");

                // Load the existing file from disk to compare
                UserSettings? existingSettings = null;
                if (File.Exists(_userSettingsFileName))
                {
                    // The stored file is parsed into UserSettings and serialized again below.
                    // Formatting or extra properties in the file therefore do not count as a
                    // change; only differences that show up after re-serializing do.
                    existingSettings = JsonConvert.DeserializeObject<UserSettings>(File.ReadAllText(_userSettingsFileName));
                }

                string newUserSettingsJson = JsonConvert.SerializeObject(UserSettings, Formatting.Indented);

                // With no file, the comparison string is empty. A serialized object is never
                // empty, so the save always goes ahead.
                string existingUserSettingsJson = existingSettings != null
                    ? JsonConvert.SerializeObject(existingSettings, Formatting.Indented)
                    : string.Empty;

                if (newUserSettingsJson == existingUserSettingsJson)
                {
                    AppLogger?.Information("User Settings unchanged - skipping save operation");
                    return true;
                }

                AppLogger?.Information("User Settings changed - saving to file");
                // The log upload service is rebuilt only after a real write, so it picks up the
                // new settings without being rebuilt on every save call.
                File.WriteAllText(_userSettingsFileName, newUserSettingsJson);

                // Refresh LogUploadService with updated user settings
                RefreshLogUploadService();

                return true;
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Failed to save user settings");
                MessageBox.Show(
                    "Failed to save user settings",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
                return false;
            }
        }

        /// <summary>
        /// Initializes the log upload service
        /// </summary>
        private static void InitializeLogUploadService()
        {
            try
            {
                // Receives the current AppConfig and UserSettings. Exceptions are logged and not
                // rethrown, so startup goes on without log uploads.
                LogUploadService = new LogUploadService(AppConfig, UserSettings);
                AppLogger?.Information("Log upload service initialized successfully");
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Failed to initialize log upload service");
            }
        }

        /// <summary>
        /// Refreshes the LogUploadService with updated user settings
        /// </summary>
        private static void RefreshLogUploadService()
        {
            try
            {
                // The old instance is disposed before a new one is built from the updated
                // UserSettings.
                LogUploadService?.Dispose();
                InitializeLogUploadService();
                AppLogger?.Information("Log upload service refreshed with updated user settings");
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Failed to refresh log upload service");
            }
        }

        /// <summary>
        /// Manually triggers log upload
        /// </summary>
        /// <returns>True if upload was successful, false otherwise</returns>
        public static async Task<bool> UploadLogsNowAsync()
        {
            // Convenience overload that uploads the last 7 days of logs.
            return await UploadLogsNowAsync(7); // Default to 7 days
        }

        /// <summary>
        /// Manually triggers log upload for a specified number of days
        /// </summary>
        /// <param name="days">Number of days of logs to include</param>
        /// <returns>True if upload was successful, false otherwise</returns>
        public static async Task<bool> UploadLogsNowAsync(int days)
        {
            try
            {
                if (LogUploadService != null)
                {
                    AppLogger?.Information("Manual log upload requested for the last {Days} days", days);
                    // Returns the service's own result. It returns false when the service is
                    // missing or any exception is caught.
                    return await LogUploadService.UploadLogFileAsync(days);
                }
                else
                {
                    AppLogger?.Warning("Cannot upload logs - LogUploadService not initialized");
                    return false;
                }
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Error during manual log upload");
                return false;
            }
        }

        /// <summary>
        /// Initializes the version check service
        /// </summary>
        private static void InitializeVersionCheckService()
        {
            try
            {
                // An empty or whitespace URL turns version checking off and leaves
                // VersionCheckService null.
                if (!string.IsNullOrWhiteSpace(AppConfig.VersionCheckUrl))
                {
                    VersionCheckService = new VersionCheckService(AppConfig.VersionCheckUrl);
                    AppLogger?.Information("Version check service initialized successfully with URL: {Url}", AppConfig.VersionCheckUrl);
                }
                else
                {
                    AppLogger?.Warning("VersionCheckUrl not configured in app settings - version checking disabled");
                }
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Failed to initialize version check service");
            }
        }


        /// <summary>
        /// Signs on to the terminal and returns a Connection built from the saved identifiers, or
        /// null on failure. When parentForm is given, feedback goes to its title bar; otherwise a
        /// message box is shown. A success message appears only when firstConnection is true. An
        /// exception always shows a message box.
        /// </summary>
        public static async Task<Connection?> EstablishTerminalConnectionAsync(
            bool firstConnection = false, Form? parentForm = null
        )
        {
            AppLogger?.Information("Establishing new terminal connection (firstConnection: {FirstConnection})", firstConnection);

            // All sign-on traffic goes through the shared SerialPortHelper instance.
            var serialPortHelper = SerialPortHelper.Instance;

            try
            {
                // Always create a new connection to ensure fresh communication
                AppLogger?.Information("Creating new terminal connection to ensure fresh communication");

                // Fills an empty PosId with a new GUID in memory only. It reaches disk through
                // SaveUserSettings after a successful sign-on.
                EnsurePosIdExists();
                AppLogger?.Information("Attempting to sign-on to terminal with PosId: {PosId}", UserSettings.PosId);

                // Use existing PosId or generate a new one if it's null
                string posId = UserSettings.PosId;
                if (string.IsNullOrEmpty(posId))
                {
                    posId = Guid.NewGuid().ToString();
                    UserSettings.PosId = posId;
                    SaveUserSettings();
                    AppLogger?.Information("Generated new PosId for sign-on: {PosId}", posId);
                }

                // The sign-on request carries only the PosId.
                SignOnRequest signOnRequest = SignOnRequestBuilder.Builder.Create()
                    .PosId(posId)
                    .Build();

                SignOnResponse signOnResponse = await serialPortHelper.SignOn(signOnRequest);
                if (signOnResponse?.connection != null)
                {
                    // The identifiers from the terminal replace the stored ones, PosId included,
                    // and are saved so later startups reuse them. If the saved values change,
                    // SaveUserSettings also rebuilds the log upload service.
                    UpdateConnectionSettings(signOnResponse);
                    SaveUserSettings();
                    AppLogger?.Information("Successfully established new terminal connection. TerminalId: {TerminalId}", UserSettings.TerminalId);

                    // Show connection status only on first connection
                    if (firstConnection)
                    {
                        if (parentForm != null)
                        {
                            // Not awaited: the title change runs on a pool thread and this method
                            // returns at once instead of waiting the 10000 ms (10 seconds).
                            _ = Task.Run(() => ShowTemporaryTitleMessage(parentForm, "Connected to Terminal", 10000));
                        }
                        else
                        {
                            MessageBox.Show("Connected to Terminal", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }

                    // Null identifiers are passed as empty strings, so the builder always receives
                    // non-null values.
                    return GetConnection(
                        UserSettings.TerminalId ?? string.Empty,
                        UserSettings.TerminalSerialNumber ?? string.Empty,
                        UserSettings.ConnectionId ?? string.Empty,
                        UserSettings.PosId ?? string.Empty
                    );
                }
                else
                {
                    AppLogger?.Error("Failed to connect to MerchantE terminal - invalid response");

                    if (parentForm != null)
                    {
                        _ = Task.Run(() => ShowTemporaryTitleMessage(parentForm, "Failed To Connected to Terminal", 10000));
                    }
                    else
                    {
                        MessageBox.Show("Failed To Connect to Terminal", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Return null to indicate no valid connection
                    return null;
                }
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Exception occurred while connecting to MerchantE terminal");

                    // Exceptions always produce a message box, even when parentForm was given.
                    MessageBox.Show(
                        "Failed to connect to MerchantE terminal: " + ex.Message,
                        "Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
                return null;
            }
        }
        /// <summary>
        /// Packs the four identifiers into a Connection through the library's builder.
        /// </summary>
        private static Connection GetConnection(
            string terminalId,
            string terminalSerialNumber,
            string connectionId,
            string posId
        )
        {
            return ConnectionInfoBuilder.Builder.Create()
                .TerminalId(terminalId)
                .TerminalSerialNumber(terminalSerialNumber)
                .ConnectionId(connectionId)
                .PosId(posId)
                .Build();
        }

        /// <summary>
        /// Fetches the agency profile for the stored transaction type. For example, a
        /// TransactionTypeId of "12" parses to 12 and is sent to ManagementService, while null, ""
        /// or "abc" fails TryParse and shows the error dialog. A null result from the service
        /// leaves the current profile, which starts out as a default instance, unchanged.
        /// </summary>
        public static async Task SetAgencyManagementProfileAsync()
        {
            AppLogger?.Information("Setting Agency Management Profile");

            try
            {
                // User Settings were loaded before calling this function
                // It can still be null, so we need to check for that
                if (int.TryParse(UserSettings.TransactionTypeId, out int transType))
                {
                    var managementService = new ManagementService(AppConfig);
                    var result = await managementService.GetAgencyProfileAsync(transType);

                    if (result != null)
                    {
                        AgencyManagementProfile = result;
                        AppLogger?.Information("Agency Management Profile set successfully");
                    }
                    else
                    {
                        AppLogger?.Warning("Received null agency profile from service");
                    }
                }
                else
                {
                    AppLogger?.Error("Failed to load agency profile. TransactionTypeId was null or not valid");
                    MessageBox.Show("Was not able to set Agency Settings. Please save settings again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                AppLogger?.Error(ex, "Error setting agency management profile");
                MessageBox.Show("Was not able to set Agency Settings. Please save settings again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Synchronous wrapper for SetAgencyManagementProfileAsync to avoid program startup issues
        /// </summary>
        public static void SetAgencyManagementProfile()
        {
            // Task.Run moves the async work to a thread pool thread that has no synchronization
            // context, so its awaits do not try to resume on the thread that is blocked in
            // GetResult. The caller waits until the profile load finishes.
            AppLogger?.Information("SetAgencyManagementProfile (sync) called - executing on thread pool");

            // Always run async method on a background thread to avoid deadlocks
            System.Threading.Tasks.Task.Run(async () =>
            {
                await SetAgencyManagementProfileAsync().ConfigureAwait(false);
            }).GetAwaiter().GetResult();
        }


        /// <summary>
        /// Ensures that a PosId exists by generating a UUID if one doesn't exist
        /// </summary>
        private static void EnsurePosIdExists()
        {
            // An empty or null PosId is replaced with a new GUID string, and an existing one is
            // kept unchanged.
            if (string.IsNullOrEmpty(UserSettings.PosId))
            {
                UserSettings.PosId = Guid.NewGuid().ToString();
                AppLogger?.Information("Generated new PosId: {PosId}", UserSettings.PosId);
            }
            else
            {
                AppLogger?.Information("Using existing PosId: {PosId}", UserSettings.PosId);
            }
        }

        /// <summary>
        /// Updates the connection settings from the sign-on response
        /// </summary>
        /// <param name="signOnResponse">The sign-on response from the terminal</param>
        private static void UpdateConnectionSettings(SignOnResponse signOnResponse)
        {
            // Guards against calls with a null response or null connection, leaving the settings
            // untouched.
            if (signOnResponse?.connection == null)
            {
                AppLogger?.Warning("Cannot update connection settings - signOnResponse or connection is null");
                return;
            }

            // Each field is copied as the terminal returns it. If the terminal returns a null
            // pos_id, PosId becomes null, and the next sign-on generates a fresh GUID.
            UserSettings.TerminalId = signOnResponse.connection?.terminal_id;
            UserSettings.TerminalSerialNumber = signOnResponse.connection?.terminal_serial_number;
            UserSettings.ConnectionId = signOnResponse.connection?.connection_id;
            UserSettings.PosId = signOnResponse.connection?.pos_id;

            AppLogger?.Information(
                "Updated connection settings - TerminalId: {TerminalId}, SerialNumber: {SerialNumber}, ConnectionId: {ConnectionId}, PosId: {PosId}",
                UserSettings.TerminalId, UserSettings.TerminalSerialNumber, UserSettings.ConnectionId, UserSettings.PosId);
        }

        /// <summary>
        /// Shows a message in the form title bar temporarily
        /// </summary>
        /// <param name="form">The form to update</param>
        /// <param name="message">The message to display in the title</param>
        /// <param name="durationMs">How long to show the message in milliseconds</param>
        private static async Task ShowTemporaryTitleMessage(Form form, string message, int durationMs)
        {
            // Called through Task.Run, so it usually runs off the UI thread, and the title is
            // changed through Invoke. The original title is kept so it can be put back after the
            // delay. For example, a title of "Sales" becomes the prefixed message for durationMs
            // and then returns to "Sales".
            if (form == null || form.IsDisposed)
            {
                return;
            }

            // Read before the change so the title can be restored after the delay.
            string originalTitle = form.Text;

            // Update title on UI thread
            if (form.InvokeRequired)
            {
                form.Invoke(() => form.Text = "BelraDex - " + message);
            }
            else
            {
                form.Text = "BelraDex - " + message;
            }

            // Wait for the specified duration
            await Task.Delay(durationMs);

            // Restore original title on UI thread
            if (!form.IsDisposed)
            {
                // Checked again after the delay, because the form may have closed during the wait.
                if (form.InvokeRequired)
                {
                    form.Invoke(() => form.Text = originalTitle);
                }
                else
                {
                    form.Text = originalTitle;
                }
            }
        }

    }
}
