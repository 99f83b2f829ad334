/*
 * Checks ManagementService, AppServices storage and LogUploadService against the API and blob
 * storage named in Program.AppConfig, plus a small HttpListener that serves deliberately bad
 * answers. The Api helper builds a service that keeps the configured tenant and client credentials
 * but talks to another base URL. This lets the same calls be aimed at an unreachable port or at
 * the local listener. Uploads are verified by listing the container through BlobNames and matching
 * the expected year, month and type folder and the machine-stamped file names.
 */
using System.Net;
using System.Text;
using Azure.Identity;
using Azure.Storage.Blobs;
using BelraDex.Desktop.POS.Model;
using BelraDex.Desktop.POS.Services;

namespace BelraDex.Desktop.POS.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Copies only the URL and credentials into a fresh AppSettings, so every other setting of
        /// the returned service is left at its default.
        /// </summary>
        private static ManagementService Api(string url) => new(new AppSettings
        {
            BelraDexApiUrl = url, TenantId = Program.AppConfig.TenantId,
            AuthClientId = Program.AppConfig.AuthClientId, AuthClientSecret = Program.AppConfig.AuthClientSecret
        });

        [Fact]
        public async Task ManagementServiceAnswersEveryCallFromTheApi()
        {
            _ = Harness.Window;
            var service = new ManagementService(Program.AppConfig);
            Assert.Contains("Arizona", (await service.GetStatesAsync()).Select(s => s.Name));
            // Jurisdictions of state 1 and agencies of jurisdiction 10 are compared as sequences,
            // so their order is part of what is checked.
            Assert.Equal(new[] { "Maricopa County", "Pima County" }, (await service.GetJurisdictionsAsync(1)).Select(j => j.Name));
            Assert.Equal(new[] { 100, 101 }, (await service.GetAgencyListAsync(10)).Select(a => a.TransactionTypeId));
            Assert.Equal("Maricopa Court Fines", (await service.GetAgencyProfileAsync(100)).TransactionTypeName);
            Assert.Equal(new[] { "Case Number", "Defendant Name" }, (await service.GetPaymentFormFieldsAsync(100)).Select(f => f.EntityDisplayName));
            // The agency fee depends on amount, transaction type and payment kind: an amount of
            // 100 on type 100 by credit gives 2.50.
            Assert.Equal(2.50m, await service.GetAgencyFeeAsync(100m, 100, "CREDIT"));
            Assert.Equal(1.50m, await service.GetAdditionalFeeAsync(100));

            var payment = await service.ProcessPaymentPOSAsync(new ProcessPosPaymentModel { TransactionTypeId = 100, PaymentAmount = 20m, TotalAmount = 21m });
            Assert.Equal("Success", payment.ResponseCode);
            // The payment's numeric OrderId is turned into the string id that the void request
            // carries, and status code 4 marks a completed void.
            var voided = await service.VoidTransactionAsync(new ProcessPosPaymentModel { OrderId = payment.OrderId.ToString() });
            Assert.Equal(4, voided.StatusCode);
        }

        [Fact]
        public async Task ManagementServiceRefusesBadPaymentsAndFallsBack()
        {
            _ = Harness.Window;
            // Nothing listens on port 1 of the local host, so any answer other than a
            // communication error can only come from the zero-amount check.
            var refused = await Api("http://127.0.0.1:1/").ProcessPaymentPOSAsync(new ProcessPosPaymentModel { TransactionTypeId = 100, PaymentAmount = 0m });
            Assert.Equal(("ERROR", "Invalid Payment Amount"), (refused.ResponseCode, refused.Error));

            // Against the configured API, an unknown transaction type comes back as a
            // communication error rather than as a specific message.
            var unknownType = await new ManagementService(Program.AppConfig).ProcessPaymentPOSAsync(new ProcessPosPaymentModel { TransactionTypeId = 999, PaymentAmount = 5m });
            Assert.Equal(("ERROR", "Error in Communication", "Communication Error"), (unknownType.ResponseCode, unknownType.Error, unknownType.ResponseText));

            // An API that records the payment but answers with a body that is not JSON, and
            // answers every other call with 404 and no body.
            using var api = new HttpListener();
            api.Prefixes.Add("http://127.0.0.1:5081/");
            api.Start();
            int payments = 0;
            // Serves requests in the background until the listener is stopped by disposal at the
            // end of the test.
            _ = Task.Run(async () =>
            {
                while (api.IsListening)
                {
                    var context = await api.GetContextAsync();
                    bool payment = context.Request.Url.AbsolutePath.EndsWith("AddPosPaymentTransaction");
                    // The counter is raised before the response is closed, so the request is
                    // already counted when the client's call returns.
                    payments += payment ? 1 : 0;
                    context.Response.StatusCode = payment ? 200 : 404;
                    var body = Encoding.UTF8.GetBytes(payment ? "<html>recorded</html>" : "");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            var lost = await Api("http://127.0.0.1:5081/").ProcessPaymentPOSAsync(new ProcessPosPaymentModel { TransactionTypeId = 100, PaymentAmount = 5m });
            // The payment was recorded exactly once, yet the HTML body is reported as an error,
            // not as success.
            Assert.Equal(("ERROR", 1), (lost.ResponseCode, payments));
            // A 404 with an empty body yields an empty state list instead of an exception.
            Assert.Empty(await Api("http://127.0.0.1:5081/").GetStatesAsync());
        }

        [Fact]
        public async Task LogsAndOrdersAreUploadedUnderTheTransactionType()
        {
            _ = Harness.Window;
            // Saving an order first makes sure today's order file exists to be uploaded.
            new AppServices().SavePaymentInfoToFile(new ProcessPosPaymentModel { OrderId = "77", PaymentDate = DateTime.UtcNow });
            Assert.True(await Program.UploadLogsNowAsync());

            var now = DateTime.Now;
            // Uploads are grouped by local year and month and by the configured transaction type
            // written as "name - id".
            var folder = $"{now:yyyy}/{now:MM}/{Program.UserSettings.TransactionTypeName} - {Program.UserSettings.TransactionTypeId}/";
            var blobs = await BlobNames();
            Assert.Contains($"{folder}Logs/BelraDexLog_{Environment.MachineName}_{now:yyyyMMdd}.txt", blobs);
            // Blob names insert the machine name, and the order file's month-day-year date becomes
            // yyyyMMdd.
            Assert.Contains($"{folder}Orders/Orders_{Environment.MachineName}_{now:yyyyMMdd}.json", blobs);

            var next = Program.LogUploadService!.GetNextScheduledUpload();
            // The next run is the coming 2:00 AM, at most one day ahead.
            Assert.True(next > now && next <= now.AddDays(1) && next.Hour == 2 && next.Minute == 0);
        }

        [Fact]
        public async Task LogUploadPicksFilesByTheDateInTheirNames()
        {
            _ = Harness.Window;
            var today = DateTime.Now.Date;
            string m = Environment.MachineName;
            // Only Orders is created here; writing into Logs needs that folder to exist already.
            Directory.CreateDirectory("Orders");
            foreach (var file in new[]
            {
                $"Logs/BelraDexLog{today.AddDays(-1):yyyyMMdd}_3.txt", $"Logs/AppLogs_{today.AddDays(-7):yyyyMMdd}.txt",
                $"Logs/AppLogs_{today.AddDays(-10):yyyyMMdd}.txt", "Logs/notes.txt",
                $"Orders/Orders_{today.AddDays(-2):MM-dd-yyyy}.json", $"Orders/Orders_{today.AddDays(-8):MM-dd-yyyy}.json"
            })
            {
                File.WriteAllText(file, "x");
            }

            // Settings without a transaction type make the upload decline and return false.
            using var notConfigured = new LogUploadService(Program.AppConfig, new UserSettings());
            Assert.False(await notConfigured.UploadLogFilesAsync());

            using var service = new LogUploadService(Program.AppConfig, new UserSettings { TransactionTypeId = "7", TransactionTypeName = "Selection" });
            // A 7-day window takes the files dated 1, 2 and 7 days back. It leaves out those 8 and
            // 10 days back, and any file whose name has no date.
            Assert.True(await service.UploadLogFileAsync(7));
            // Each file goes under the year and month of the date in its own name, not under
            // today's.
            string Blob(DateTime date, string kind, string name) => $"{date:yyyy}/{date:MM}/Selection - 7/{kind}/{name}";
            // Only blobs under this test's own type folder are kept, so uploads from other tests
            // can neither satisfy nor break the checks.
            var blobs = (await BlobNames()).Where(b => b.Contains("/Selection - 7/")).ToList();
            // A suffix after the date is kept, and the machine name is placed before the date.
            Assert.Contains(Blob(today.AddDays(-1), "Logs", $"BelraDexLog_{m}_{today.AddDays(-1):yyyyMMdd}_3.txt"), blobs);
            Assert.Contains(Blob(today.AddDays(-7), "Logs", $"AppLogs_{m}_{today.AddDays(-7):yyyyMMdd}.txt"), blobs);
            Assert.Contains(Blob(today.AddDays(-2), "Orders", $"Orders_{m}_{today.AddDays(-2):yyyyMMdd}.json"), blobs);
            Assert.DoesNotContain(blobs, b => b.Contains(today.AddDays(-10).ToString("yyyyMMdd")) || b.Contains(today.AddDays(-8).ToString("yyyyMMdd")) || b.Contains("notes"));
        }

        private static async Task<List<string>> BlobNames()
        {
            var config = Program.AppConfig;
            // Lists the container with a client secret credential built from the same tenant and
            // client settings the app uses.
            var container = new BlobServiceClient(new Uri(config.BlobServiceUri), new ClientSecretCredential(config.TenantId, config.AuthClientId, config.AuthClientSecret))
                .GetBlobContainerClient(config.ContainerName);
            var names = new List<string>();
            await foreach (var blob in container.GetBlobsAsync())
            {
                names.Add(blob.Name);
            }
            return names;
        }
    }
}
