using Azure.Identity;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using BelraDex.Desktop.POS.Model;
using BelraDex.Desktop.POS;
using Serilog;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace BelraDex.Desktop.POS.Services
{
    /// <summary>
    /// Nightly uploader for the Logs and Orders folders. It owns a thread-pool timer, so it must be
    /// disposed to end scheduled runs.
    /// </summary>
    public class LogUploadService : IDisposable
    {
        private readonly ILogger _logger = Program.AppLogger.ForContext<LogUploadService>();
        private readonly string _blobServiceUri;
        private readonly string _containerName;
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly string _tenantId;
        private readonly UserSettings _userSettings;
        private readonly System.Threading.Timer _uploadTimer;
        private readonly string _machineName;
        private readonly string _logsDirectory;
        private readonly string _ordersDirectory;
        private bool _disposed;

        // Scheduler configuration
        private static readonly TimeSpan UploadInterval = TimeSpan.FromHours(24);
        /// <summary>
        /// Evaluated when each instance is created, so a service made after a settings change
        /// still first runs at the coming 02:00. ResumeScheduledUploads computes a fresh delay too.
        /// </summary>
        private readonly TimeSpan InitialDelay = CalculateInitialDelay();

        // File path patterns (expecting log files as .txt and orders files as .json)
        private static readonly Regex BelraDexLogPattern = new(@"BelraDexLog(\d{8})(_\d+)?\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Both log patterns are anchored only at the end, so text before the name still matches.
        /// The optional _N group is a roll-over suffix that is kept in the blob name.
        /// </summary>
        private static readonly Regex AppLogPattern = new(@"AppLogs_(\d{8})(_\d+)?\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Orders names carry the date month first, unlike the year-first log names. The blob name
        /// rewrites it year first.
        /// </summary>
        private static readonly Regex OrdersFilePattern = new(@"Orders_(\d{2}-\d{2}-\d{4})\.json$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // File locking constants
        private const int ERROR_SHARING_VIOLATION = unchecked((int)0x80070020); // -2147024864

        public LogUploadService(AppSettings appSettings, UserSettings userSettings)
        {
            _blobServiceUri = appSettings.BlobServiceUri ?? throw new ArgumentNullException(nameof(appSettings.BlobServiceUri));
            _containerName = appSettings.ContainerName ?? throw new ArgumentNullException(nameof(appSettings.ContainerName));
            _clientId = appSettings.AuthClientId ?? throw new ArgumentNullException(nameof(appSettings.AuthClientId));
            _clientSecret = appSettings.AuthClientSecret ?? throw new ArgumentNullException(nameof(appSettings.AuthClientSecret));
            _tenantId = appSettings.TenantId ?? throw new ArgumentNullException(nameof(appSettings.TenantId));
            _userSettings = userSettings ?? throw new ArgumentNullException(nameof(userSettings));

            // Part of every blob name, so tills that share one transaction type write to distinct
            // blobs.
            _machineName = Environment.MachineName;
            // Relative paths, so both folders resolve against the process's current directory each
            // time they are checked.
            _logsDirectory = "Logs";
            _ordersDirectory = "Orders";

            // The timer is created only after every field is set. At exactly 02:00 the delay is
            // zero, and the callback can then run on a pool thread before the constructor returns.
            _logger.Information("LogUploadService initialized for machine: {MachineName}", _machineName);

            // Initialize the timer for 24-hour uploads at 2 AM
            _uploadTimer = new System.Threading.Timer(UploadLogsCallback, null, InitialDelay, UploadInterval);

            _logger.Information("Log upload scheduled - Initial delay: {InitialDelay}, Interval: {Interval}", InitialDelay, UploadInterval);
        }

        /// <summary>
        /// Calculate the initial delay to run at 2 AM
        /// </summary>
        private static TimeSpan CalculateInitialDelay()
        {
            // Uses local wall-clock time. At 23:30 the next 02:00 is tomorrow, giving 2h30m. At
            // 01:15 it gives 45m. At exactly 02:00 the check is false and the delay is zero.
            var now = DateTime.Now;
            var runTime = now.Date.AddHours(2);
            if (now > runTime)
            {
                runTime = runTime.AddDays(1);
            }
            return runTime - now;
        }

        /// <summary>
        /// Timer callback that fires every 24 hours
        /// </summary>
        private void UploadLogsCallback(object? state)
        {
            // Fire-and-forget: the timer does not wait for the upload. The task's exceptions are
            // caught inside UploadLogsCallbackAsync, so none go unobserved.
            _ = UploadLogsCallbackAsync();
        }

        /// <summary>
        /// Run the scheduled upload and log any failure
        /// </summary>
        private async Task UploadLogsCallbackAsync()
        {
            try
            {
                // Scheduled runs always cover seven days, and the boolean result is ignored here.
                await UploadLogFilesAsync(7);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error during scheduled log upload");
            }
        }

        /// <summary>
        /// Upload all log files (last 7 days) for the machine to Azure Blob Storage  
        /// </summary>
        public async Task<bool> UploadLogFileAsync()
        {
            return await UploadLogFilesAsync(7);
        }

        /// <summary>
        /// Upload log files for a specific number of days to Azure Blob Storage
        /// </summary>
        public async Task<bool> UploadLogFileAsync(int days)
        {
            return await UploadLogFilesAsync(days);
        }

        /// <summary>
        /// Upload log files for the specified number of days to Azure Blob Storage
        /// </summary>
        public async Task<bool> UploadLogFilesAsync(int days = 7)
        {
            // Never throws. Every failure ends as false with a logged error.
            try
            {
                // Check if TransactionType is configured before proceeding
                if (!IsTransactionTypeConfigured())
                {
                    _logger.Information("TransactionType not configured - skipping log upload");
                    return false;
                }

                // Check if both directories exist
                bool logsDirectoryExists = Directory.Exists(_logsDirectory);
                bool ordersDirectoryExists = Directory.Exists(_ordersDirectory);

                // Only both folders missing aborts the run. With one present, the run continues on
                // that one.
                if (!logsDirectoryExists && !ordersDirectoryExists)
                {
                    _logger.Warning("Neither Logs directory ({LogsDirectory}) nor Orders directory ({OrdersDirectory}) found",
                        _logsDirectory, _ordersDirectory);
                    return false;
                }

                if (!logsDirectoryExists)
                {
                    _logger.Warning("Logs directory not found at path: {LogsDirectory}", _logsDirectory);
                }

                if (!ordersDirectoryExists)
                {
                    _logger.Warning("Orders directory not found at path: {OrdersDirectory}", _ordersDirectory);
                }

                _logger.Information("Starting log upload for machine: {MachineName} for the last {Days} days", _machineName, days);

                // Get log files and orders files from directories within the requested number of days
                List<FileInfo> filesToUpload = GetLogFiles(days);

                if (!filesToUpload.Any())
                {
                    _logger.Information("No log files found to upload within the last {Days} days", days);
                    return true; // No files to upload is considered success
                }

                _logger.Information("Found {LogFileCount} log files to upload within the last {Days} days",
                    filesToUpload.Count, days);

                // Upload each file
                int successCount = 0;
                int totalCount = filesToUpload.Count;

                foreach (var logFile in filesToUpload)
                {
                    // Each file is handled on its own, so one failing file does not stop the rest.
                    try
                    {
                        if (await UploadSingleLogFileAsync(logFile))
                        {
                            successCount++;
                            _logger.Information("Successfully uploaded log file: {FileName}", logFile.Name);
                        }
                        else
                        {
                            _logger.Warning("Failed to upload log file: {FileName}", logFile.Name);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "Error uploading log file: {FileName}", logFile.Name);
                    }
                }

                _logger.Information("Log upload completed. Successful: {SuccessCount}/{TotalCount} within the last {Days} days", successCount, totalCount, days);
                // With 5 files and 1 uploaded this is true. With 5 files and 0 uploaded it is
                // false, unlike the empty case above, which returns true.
                return successCount > 0; // Return true if at least one file was uploaded successfully
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to upload log files");
                return false;
            }
        }

        /// <summary>
        /// Get log files from Logs directory and order files from Orders directory for the specified number of days
        /// Includes files with dates >= (today - days) for operational data
        /// </summary>
        private List<FileInfo> GetLogFiles(int days = 7)
        {
            // Returns files from both folders in one list. A folder that is missing or fails to
            // enumerate contributes nothing.
            var logFiles = new List<FileInfo>();
            var today = DateTime.Now.Date;
            // The range is inclusive and counted in calendar days. With days = 7 and today the
            // 10th, files dated the 3rd through the 10th are kept, which is eight days. days = 0
            // keeps only today. There is no upper bound, so later-dated names are kept too.
            var cutoffDate = today.AddDays(-days); // Include files with date >= (today - days)

            // Get log files from Logs directory
            if (Directory.Exists(_logsDirectory))
            {
                try
                {
                    var directoryInfo = new DirectoryInfo(_logsDirectory);
                    // Top level only. The wildcard just prefilters; the regexes decide which files
                    // are wanted.
                    var allFiles = directoryInfo.GetFiles("*.txt", SearchOption.TopDirectoryOnly);

                    foreach (var file in allFiles)
                    {
                        bool isWantedFile = false;

                        // Match BelraDex log files
                        if (BelraDexLogPattern.IsMatch(file.Name) || file.Name.Equals("BelraDexLog.txt", StringComparison.OrdinalIgnoreCase))
                        {
                            isWantedFile = true;
                        }
                        // Match App log files  
                        else if (AppLogPattern.IsMatch(file.Name))
                        {
                            isWantedFile = true;
                        }

                        if (isWantedFile)
                        {
                            // Dates come from the file name, not from file system times, except
                            // for the undated file.
                            var (logDate, _) = ExtractDateAndTypeFromLogFile(file);

                            // Include files with date from today going backwards for the specified number of days
                            if (logDate >= cutoffDate)
                            {
                                logFiles.Add(file);
                                _logger.Debug("Including log file: {FileName} with date: {LogDate}", file.Name, logDate.ToString("yyyy-MM-dd"));
                            }
                            else
                            {
                                _logger.Debug("Excluding log file: {FileName} with date: {LogDate} (older than {Days} days)", file.Name, logDate.ToString("yyyy-MM-dd"), days);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error getting log files from directory: {LogsDirectory}", _logsDirectory);
                }
            }

            // Get order files from Orders directory 
            if (Directory.Exists(_ordersDirectory))
            {
                try
                {
                    var ordersDirectoryInfo = new DirectoryInfo(_ordersDirectory);
                    var orderFiles = ordersDirectoryInfo.GetFiles("*.json", SearchOption.TopDirectoryOnly);

                    foreach (var file in orderFiles)
                    {
                        if (OrdersFilePattern.IsMatch(file.Name))
                        {
                            var (fileDate, _) = ExtractDateAndTypeFromLogFile(file);

                            // Include order files with date from today going backwards for the specified number of days
                            if (fileDate >= cutoffDate)
                            {
                                logFiles.Add(file);
                                _logger.Debug("Including orders file: {FileName} with date: {LogDate}", file.Name, fileDate.ToString("yyyy-MM-dd"));
                            }
                            else
                            {
                                _logger.Debug("Excluding orders file: {FileName} with date: {LogDate} (older than {Days} days)", file.Name, fileDate.ToString("yyyy-MM-dd"), days);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error getting order files from directory: {OrdersDirectory}", _ordersDirectory);
                }
            }

            // Sort by filename for consistent upload order
            logFiles = logFiles.OrderBy(f => f.Name).ToList();

            // The name sort mixes file kinds. Orders names are month first, so they order by month
            // before year.
            return logFiles;
        }

        // Keep the original method for backward compatibility
        private List<FileInfo> GetLogFiles()
        {
            return GetLogFiles(7); // Default to 7 days
        }

        /// <summary>
        /// Upload a single log or order file
        /// Handles locked files using FileShare.ReadWrite access
        /// </summary>
        private async Task<bool> UploadSingleLogFileAsync(FileInfo logFile)
        {
            try
            {
                // This date picks the year and month folders, so a file is filed under the month
                // in its name, not the upload month.
                var (logDate, fileType) = ExtractDateAndTypeFromLogFile(logFile);

                _logger.Information("Uploading log file: {FileName} with date: {LogDate} and type: {FileType}",
                    logFile.Name, logDate.ToString("yyyy-MM-dd"), fileType);

                // The blob client and the container check come before the file is opened, so the
                // service is contacted even when the file then cannot be read.
                var blobClient = await CreateBlobClientAsync(logDate, fileType, logFile);

                // Open through the method that handles locked files
                using var fileStream = await OpenLogFileForReadAsync(logFile);

                // Null means the locked-file copy failed. Other open errors throw and end in the
                // catch below.
                if (fileStream == null)
                {
                    _logger.Warning("Could not open log file for reading: {FileName} - file may be locked", logFile.Name);
                    return false;
                }

                // Overwrite makes reruns idempotent. With a seven-day window, each day's file is
                // uploaded again on later nights and replaces its blob with the current content.
                await blobClient.UploadAsync(fileStream, overwrite: true);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to upload single log file: {FileName}", logFile.Name);
                return false;
            }
        }

        /// <summary>
        /// Open log file for reading with proper file locking handling
        /// </summary>
        private async Task<Stream?> OpenLogFileForReadAsync(FileInfo logFile)
        {
            // File.OpenRead allows only other readers, so it fails while a logger holds the file
            // open for writing.
            try
            {
                // Attempt direct read first
                return logFile.OpenRead();
            }
            catch (IOException ex) when (ex.Message.Contains("being used by another process") ||
                                        ex.HResult == ERROR_SHARING_VIOLATION)
            {
                // Reached when either the Windows message text or the sharing-violation HRESULT
                // matches, so localized messages are still caught. Any other IOException
                // propagates.
                _logger.Information("Log file {FileName} is locked, creating temporary copy for upload", logFile.Name);

                // Copy file to temp location and read from copy
                return await CreateTempCopyAndOpenAsync(logFile);
            }
        }

        /// <summary>
        /// Create temporary copy of locked file and return stream
        /// </summary>
        private async Task<Stream?> CreateTempCopyAndOpenAsync(FileInfo sourceFile)
        {
            // Assigned before the copy starts, so the catch can remove a partial file.
            string? tempFileName = null;

            // The GUID keeps concurrent copies of the same file from colliding in the temp folder.
            // From here on, the temp file belongs to the returned stream.
            try
            {
                // Create unique temp file name
                tempFileName = Path.Combine(Path.GetTempPath(),
                    $"LogUpload_{Guid.NewGuid():N}_{sourceFile.Name}");

                // Copy file with FileShare.ReadWrite
                await CopyLockedFileAsync(sourceFile.FullName, tempFileName);

                // Return stream that will auto-delete temp file when disposed
                return new TempFileStream(tempFileName);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to create temporary copy of log file: {FileName}", sourceFile.Name);

                // Clean up temp file if creation failed
                if (tempFileName != null && File.Exists(tempFileName))
                {
                    try
                    {
                        File.Delete(tempFileName);
                    }
                    catch (Exception cleanupEx)
                    {
                        _logger.Warning(cleanupEx, "Failed to clean up temporary file: {TempFileName}", tempFileName);
                    }
                }

                // Null tells the caller to count the file as failed instead of throwing.
                return null;
            }
        }

        /// <summary>
        /// Copy locked file to destination using FileShare.ReadWrite
        /// </summary>
        private async Task CopyLockedFileAsync(string sourceFilePath, string destinationFilePath)
        {
            // Open source file with FileShare.ReadWrite to bypass sharing violation
            using var sourceStream = new FileStream(
                sourceFilePath,
                FileMode.Open,
                FileAccess.Read,
                FileShare.ReadWrite);  // ← This bypasses the sharing violation

            // Create replaces any leftover file with the same name. Both streams close when this
            // method returns, before TempFileStream reopens the copy with FileShare.Read, which a
            // still-open write handle would block.
            using var destinationStream = new FileStream(
                destinationFilePath,
                FileMode.Create,
                FileAccess.Write);

            // Copy file contents asynchronously
            await sourceStream.CopyToAsync(destinationStream);
        }

        /// <summary>
        /// Extract date and file type from filename
        /// Supports BelraDexLog, AppLogs, and Orders file patterns
        /// </summary>
        private (DateTime date, string fileType) ExtractDateAndTypeFromLogFile(FileInfo logFile)
        {
            // Try BelraDex log files first (.txt format expected)
            var belraDexMatch = BelraDexLogPattern.Match(logFile.Name);
            // Patterns are checked in a fixed order. A name that matches a pattern but holds an
            // impossible date, such as month 13, falls through to the later checks.
            if (belraDexMatch.Success && DateTime.TryParseExact(belraDexMatch.Groups[1].Value, "yyyyMMdd", null, DateTimeStyles.None, out var belraDexDate))
            {
                return (belraDexDate, "BelraDexLog");
            }

            // Try App log files
            var appMatch = AppLogPattern.Match(logFile.Name);
            if (appMatch.Success && DateTime.TryParseExact(appMatch.Groups[1].Value, "yyyyMMdd", null, DateTimeStyles.None, out var appDate))
            {
                return (appDate, "AppLogs");
            }

            // Try Orders files (.json format expected)
            var ordersMatch = OrdersFilePattern.Match(logFile.Name);
            // Parsed month first here, then formatted as yyyyMMdd for the blob name.
            if (ordersMatch.Success && DateTime.TryParseExact(ordersMatch.Groups[1].Value, "MM-dd-yyyy", null, DateTimeStyles.None, out var ordersDate))
            {
                return (ordersDate, "Orders");
            }

            // Special cases for current day (no date suffix)
            if (logFile.Name.Equals("BelraDexLog.txt", StringComparison.OrdinalIgnoreCase))
            {
                return (logFile.LastWriteTime.Date, "BelraDexLog");
            }

            // Reached only by AppLogs names whose digits failed to parse as a date, since only
            // pattern matches are ever listed.
            if (logFile.Name.StartsWith("AppLogs", StringComparison.OrdinalIgnoreCase))
            {
                return (logFile.LastWriteTime.Date, "AppLogs");
            }

            // Default fallback - use file's last write time and BelraDexLog type
            return (logFile.LastWriteTime.Date, "BelraDexLog");
        }

        /// <summary>
        /// Check if required user settings are configured before uploading
        /// </summary>
        private bool IsTransactionTypeConfigured()
        {
            // Whitespace-only values count as unset.
            return !string.IsNullOrWhiteSpace(_userSettings.TransactionTypeName) &&
                   !string.IsNullOrWhiteSpace(_userSettings.TransactionTypeId);
        }

        /// <summary>
        /// Create blob client with proper folder structure and blob name
        /// Blob storage path: {Year}/{Month}/{TransactionType-Id}/{Logs|Orders}/{FileName}
        /// </summary>
        private async Task<BlobClient> CreateBlobClientAsync(DateTime logDate, string fileType, FileInfo logFile)
        {
            // Initialize Azure AD authentication
            var credential = new ClientSecretCredential(
                tenantId: _tenantId,           // From LogUploadService constructor
                clientId: _clientId,           // From LogUploadService constructor 
                clientSecret: _clientSecret    // From LogUploadService constructor
            );

            // Initialize the Blob service client
            var blobServiceClient = new BlobServiceClient(
                new Uri(_blobServiceUri),      // From LogUploadService constructor
                credential
            );
            // A new credential and service client are built for every file, so each upload also
            // repeats the container check.
            var containerClient = blobServiceClient.GetBlobContainerClient(_containerName);

            // Ensure container exists
            await containerClient.CreateIfNotExistsAsync(PublicAccessType.None);

            // Create the folder structure: {Year}/{Month}/{TransactionType-Id}/{Logs or Orders}
            var year = logDate.Year.ToString();
            // Two-digit month, so month folders sort in calendar order.
            var month = logDate.ToString("MM");
            // The folder name is "Name - Id" as held in user settings. Both were checked non-blank
            // before any upload.
            var transactionType = $"{_userSettings.TransactionTypeName} - {_userSettings.TransactionTypeId}";

            // Generate blob file name with machine name (use original timestamp from filename)
            string fileName, folderType;

            if (fileType == "Orders")
            {
                // Orders blobs have no roll-over suffix, so there is one blob name per machine and
                // day.
                fileName = $"Orders_{_machineName}_{logDate:yyyyMMdd}.json";
                folderType = "Orders";
            }
            else if (fileType == "AppLogs")
            {
                // Extract the roll-over suffix from original App log filename
                var suffix = AppLogPattern.Match(logFile.Name).Groups[2].Value;
                // The suffix is the optional _N group, empty when absent, so rolled files keep
                // separate blobs.
                fileName = $"AppLogs_{_machineName}_{logDate:yyyyMMdd}{suffix}.txt";
                folderType = "Logs";
            }
            else
            {
                // Extract the roll-over suffix from original BelraDex log filename  
                var suffix = BelraDexLogPattern.Match(logFile.Name).Groups[2].Value;
                // The undated BelraDexLog.txt matches no pattern, so its suffix is empty and it
                // takes its last-write date.
                fileName = $"BelraDexLog_{_machineName}_{logDate:yyyyMMdd}{suffix}.txt";
                folderType = "Logs";
            }

            // The slashes create virtual folders: year, month, transaction type, then Logs or
            // Orders.
            var blobPath = $"{year}/{month}/{transactionType}/{folderType}/{fileName}";

            _logger.Information("Uploading to blob path: {BlobPath}", blobPath);

            return containerClient.GetBlobClient(blobPath);
        }

        /// <summary>
        /// Stop scheduled uploads
        /// </summary>
        public void StopScheduledUploads()
        {
            // This only stops future ticks. An upload that is already running continues.
            _uploadTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _logger.Information("Scheduled log uploads stopped");
        }

        /// <summary>
        /// Resume scheduled uploads
        /// </summary>
        public void ResumeScheduledUploads()
        {
            // Recomputed so the next run is the coming 02:00, not an interval counted from the
            // stop.
            var initialDelay = CalculateInitialDelay();
            _uploadTimer?.Change(initialDelay, UploadInterval);
            _logger.Information("Scheduled log uploads resumed - Next upload in: {NextUpload}", initialDelay);
        }

        /// <summary>
        /// Get the next scheduled upload time
        /// </summary>
        public DateTime GetNextScheduledUpload()
        {
            // Derived from the clock by the same rule as CalculateInitialDelay. It does not read
            // the timer, so it reports the same time while uploads are stopped.
            var now = DateTime.Now;
            var runTime = now.Date.AddHours(2);
            if (now > runTime)
            {
                runTime = runTime.AddDays(1);
            }
            return runTime;
        }

        ~LogUploadService()
        {
            // From the finalizer only the flag is set. The timer is left alone because it may
            // already have been finalized.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _uploadTimer?.Dispose();
                    _logger.Information("LogUploadService disposed");
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    // Simple file stream wrapper that cleans up temp file when disposed
    internal class TempFileStream : FileStream
    {
        private readonly string _tempFilePath;
        private bool _disposed;

        /// <summary>
        /// Opens read-only with read sharing, so the file must already exist.
        /// </summary>
        public TempFileStream(string tempFilePath)
            : base(tempFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)
        {
            // Kept so the copy can be deleted after the handle is closed.
            _tempFilePath = tempFilePath;
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The handle must be closed first, because deleting a file that is still open
                // without delete sharing fails.
                base.Dispose(disposing);
                // Deletion happens only on explicit disposal. A finalized stream leaves its temp
                // file behind.
                if (disposing)
                {
                    // Clean up temp file when stream is disposed
                    try
                    {
                        if (File.Exists(_tempFilePath))
                        {
                            File.Delete(_tempFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed delete is logged through the static Serilog logger, not thrown.
                        Log.Warning(ex, "Failed to delete temporary log file: {TempFilePath}", _tempFilePath);
                    }
                }
                _disposed = true;
            }
        }
    }
}
