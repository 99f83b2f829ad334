/*
 * Gives the POS client typed access to the management API's lookup, fee and payment endpoints.
 * Each public method builds a relative endpoint, logs the call and passes it with a fallback value
 * to ExecuteWithRetryAsync, which loops over ExecuteHttpRequestAsync. That inner method asks the
 * authenticator for a token, sends JSON for POST, throws on a non-success status and deserializes
 * the body. Its exceptions drive the retry loop, and after the last failure the fallback is
 * returned. ProcessPaymentPOSAsync checks the amount before sending and turns any response code
 * other than "Success" into an error result. All calls share the one HttpClient and authenticator
 * built in the constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BelraDex.Desktop.POS.Model;
using Serilog;
using Serilog.Events;
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace BelraDex.Desktop.POS.Services
{
    /// <summary>
    /// Wraps the management API: every call is authenticated, retried with backoff (a payment is
    /// sent once) and returns a fallback instead of throwing.
    /// </summary>
    public class ManagementService
    {
        #region Private Fields

        /// <summary>
        /// Endpoints are appended to this base with no separator, so the base must end in a slash:
        /// base ".../api/" plus "management/GetStates" gives ".../api/management/GetStates".
        /// </summary>
        private readonly string _apiURL;
        /// <summary>
        /// A token is requested on every attempt, so a token failure is retried like a failed
        /// request.
        /// </summary>
        private readonly AzureAdAuthenticator _authenticator;
        private readonly ILogger _logger = Program.AppLogger.ForContext<ManagementService>();
        private const int DefaultTimeout = 30000; // 30 seconds
        private const int MaxRetries = 3;
        private const int InitialDelayMs = 1000;
        /// <summary>
        /// One client per service instance, reused for every call; its timeout limits each attempt
        /// separately, not the whole retry sequence.
        /// </summary>
        private readonly HttpClient _httpClient;

        #endregion

        #region Constructor

        public ManagementService(AppSettings appSettings)
        {
            _apiURL = appSettings.BelraDexApiUrl;
            _authenticator = new AzureAdAuthenticator(appSettings.TenantId, appSettings.AuthClientId, appSettings.AuthClientSecret);
            _httpClient = new HttpClient { Timeout = TimeSpan.FromMilliseconds(DefaultTimeout) };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Executes an HTTP request with retry logic and error handling
        /// </summary>
        private async Task<T?> ExecuteWithRetryAsync<T>(string endpoint, string method = "GET", object? data = null, T? defaultValue = default, int maxRetries = MaxRetries)
        {
            _logger.Information("Executing {Method} request to {Endpoint}", method, endpoint);
            // The delay doubles only after a failed attempt, so the first attempt never waits.
            int delay = InitialDelayMs;
            int attempt = 0;

            // Up to maxRetries + 1 attempts (4 by default) with waits of 1000, 2000 and 4000 ms
            // between them, each attempt bounded by the 30 s client timeout.
            while (attempt <= maxRetries)
            {
                try
                {
                    // Any exception is caught and retried here, including token failures, JSON
                    // errors, error statuses and timeouts, which HttpClient reports as
                    // TaskCanceledException.
                    var response = await ExecuteHttpRequestAsync<T>(endpoint, method, data);
                    _logger.Information("Request successful for {Endpoint}, after {Attempt} attempts", endpoint, attempt + 1);
                    return response;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Request attempt {Attempt} failed for {Endpoint}", attempt + 1, endpoint);

                    // With maxRetries 0 this is true on the first failure, so exactly one request
                    // is made and the fallback is returned at once.
                    if (attempt == maxRetries)
                    {
                        _logger.Error(ex, "All retry attempts failed for {Endpoint}", endpoint);
                        return defaultValue;
                    }

                    await Task.Delay(delay);
                    delay *= 2; // Exponential backoff
                    attempt++;
                }
            }

            // Reached only when maxRetries is negative: the loop never runs, and no request is
            // sent.
            return defaultValue;
        }

        /// <summary>
        /// Executes a single HTTP request
        /// </summary>
        private async Task<T> ExecuteHttpRequestAsync<T>(string endpoint, string method = "GET", object? data = null)
        {
            var url = _apiURL + endpoint;
            _logger.Information("HTTP {Method} request to {Url}", method, url);

            try
            {
                var requestMessage = new HttpRequestMessage(new HttpMethod(method), url);
                // The token is fetched inside the try, so its failure is logged below and rethrown
                // like any request error.
                var token = await _authenticator.GetTokenAsync();
                requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                requestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // Only POST carries a body; data passed with GET is ignored.
                if (method == "POST" && data != null)
                {
                    var json = JsonConvert.SerializeObject(data);
                    requestMessage.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }

                using var response = await _httpClient.SendAsync(requestMessage);
                
                // An error status throws, so it is retried and then reaches the caller's fallback.
                _logger.Information("Response: {StatusCode}, Length: {ContentLength}", 
                    response.StatusCode, response.Content?.Headers.ContentLength);
                // This throws HttpRequestException for any non-2xx status before the body is read.
                response.EnsureSuccessStatusCode();
                
                var content = response.Content != null
                    ? await response.Content.ReadAsStringAsync()
                    : string.Empty;

                // A string result returns the raw body without parsing, even when it is empty.
                if (typeof(T) == typeof(string))
                {
                    return (T)(object)content;
                }

                // An empty or whitespace body is not an error: it returns default(T) at once, null
                // for the list and profile types and 0 for decimal, and it is not retried, so the
                // caller's fallback value is not used.
                if (string.IsNullOrWhiteSpace(content))
                {
                    return default!;
                }

                // A body of the JSON literal null also yields default(T) through the check below.
                var result = JsonConvert.DeserializeObject<T>(content);
                if (result == null)
                {
                    return default!;
                }
                return result;
            }
            catch (HttpRequestException httpEx)
            {
                _logger.Error(httpEx, "HttpRequestException for {Url}: {Message}", url, httpEx.Message);
                // Both catch blocks only log and rethrow, so each failure is logged here and again
                // by ExecuteWithRetryAsync.
                throw;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Request failed for {Url}: {Message}", url, ex.Message);
                throw;
            }
        }

        #endregion

        #region Public Methods

        public async Task<PaymentResult> VoidTransactionAsync(ProcessPosPaymentModel payment)
        {
            _logger.Information("VoidTransactionAsync called for OrderId: {OrderId}", payment.OrderId);
            // Uses the default retry count, so this POST can be sent up to four times; on total
            // failure it returns a new PaymentResult.
            return await ExecuteWithRetryAsync<PaymentResult>($"management/VoidPosPayment", "POST", payment, new PaymentResult());
        }

        public async Task<IEnumerable<State>> GetStatesAsync()
        {
            _logger.Information("GetStatesAsync called");
            // Each lookup returns an empty list if every attempt fails, so a failure looks the
            // same as a server that has no entries.
            return await ExecuteWithRetryAsync<List<State>>("management/GetStates", "GET", null, new List<State>());
        }

        public async Task<IEnumerable<Jurisdiction>> GetJurisdictionsAsync(int stateId)
        {
            _logger.Information("GetJurisdictionsAsync called with stateId: {StateId}", stateId);
            return await ExecuteWithRetryAsync<List<Jurisdiction>>($"management/GetJurisdictions?stateId={stateId}", "GET", null, new List<Jurisdiction>());
        }

        public async Task<IEnumerable<AgencyManagementProfile>> GetAgencyListAsync(int jurisdictionId)
        {
            _logger.Information("GetAgencyListAsync called with jurisdictionId: {JurisdictionId}", jurisdictionId);
            return await ExecuteWithRetryAsync<List<AgencyManagementProfile>>($"management/GetAgencyList?jurisdictionId={jurisdictionId}", "GET", null, new List<AgencyManagementProfile>());
        }

        public async Task<IEnumerable<PaymentFormField>> GetPaymentFormFieldsAsync(int ttid)
        {
            _logger.Information("GetPaymentFormFieldsAsync called with ttid: {Ttid}", ttid);
            return await ExecuteWithRetryAsync<List<PaymentFormField>>($"management/GetPaymentFormFields?ttid={ttid}", "GET", null, new List<PaymentFormField>());
        }

        public async Task<AgencyManagementProfile> GetAgencyProfileAsync(int ttid)
        {
            _logger.Information("GetAgencyProfileAsync called with ttid: {Ttid}", ttid);
            // Like the lists, this falls back to a new, empty profile rather than null when every
            // attempt throws.
            return await ExecuteWithRetryAsync<AgencyManagementProfile>($"management/GetAgenyProfile?ttid={ttid}", "GET", null, new AgencyManagementProfile());
        }

        public async Task<decimal> GetAgencyFeeAsync(decimal amount, int ttid, string paymentMethod)
        {
            _logger.Information("GetAgencyFeeAsync called with amount: {Amount}, ttid: {Ttid}, paymentMethod: {PaymentMethod}", amount, ttid, paymentMethod);
            // The amount is formatted with the invariant culture and paymentMethod is escaped.
            return await ExecuteWithRetryAsync<decimal>($"management/GetAgencyFee?amount={amount.ToString(CultureInfo.InvariantCulture)}&ttid={ttid}&paymentMethod={Uri.EscapeDataString(paymentMethod)}", "GET", null, 0);
        }

        public async Task<decimal> GetAdditionalFeeAsync(int transactionTypeId)
        {
            _logger.Information("GetAdditionalFeeAsync called with transactionTypeId: {TransactionTypeId}", transactionTypeId);
            // The transaction type id is sent under the same ttid query key that the other fee
            // call uses.
            return await ExecuteWithRetryAsync<decimal>($"management/GetAdditionalFee?ttid={transactionTypeId}", "GET", null, 0);
        }

        public async Task<PaymentResult> ProcessPaymentPOSAsync(ProcessPosPaymentModel processPaymentModel)
        {
            _logger.Information("ProcessPaymentPOSAsync called for TransactionTypeId: {TransactionTypeId}, Amount: {Amount}", processPaymentModel.TransactionTypeId, processPaymentModel.PaymentAmount);

            // Zero and negative amounts are rejected before any request or token fetch.
            if (processPaymentModel.PaymentAmount <= 0)
            {
                _logger.Warning("Invalid payment amount: {Amount}", processPaymentModel.PaymentAmount);
                return CreateErrorResult("Invalid Payment Amount");
            }

            // Sent once: a resent payment could be recorded twice.
            var createPaymentResult = await ExecuteWithRetryAsync<PaymentResult>($"management/AddPosPaymentTransaction", "POST", processPaymentModel, new PaymentResult(), maxRetries: 0);

            // Any result that is not a "Success" result, including the fallback after a failed
            // send, falls through to the generic communication error, and the server's own
            // response text is dropped.
            if (IsPaymentSuccessful(createPaymentResult))
            {
                _logger.Information("ProcessPaymentPOSAsync completed successfully. OrderId: {OrderId}, ResponseCode: {ResponseCode}, ResponseText: {ResponseText}",
                    createPaymentResult.OrderId, createPaymentResult.ResponseCode, createPaymentResult.ResponseText);
                return createPaymentResult;
            }

            _logger.Error("Error in creating payment record");

            return CreateErrorResult("Error in Communication", "Communication Error");
        }

        private bool IsPaymentSuccessful(PaymentResult? paymentResult)
        {
            // The comparison is ordinal and case-sensitive, so "success" or "SUCCESS" counts as a
            // failure.
            return paymentResult != null &&
                   !string.IsNullOrEmpty(paymentResult.ResponseCode) &&
                   paymentResult.ResponseCode == "Success";
        }

        private PaymentResult CreateErrorResult(string error, string? responseText = null)
        {
            // With one argument, Error and ResponseText match: "Invalid Payment Amount" fills
            // both. The payment path passes "Error in Communication" and "Communication Error", so
            // the two fields differ.
            return new PaymentResult
            {
                ResponseCode = "ERROR",
                Error = error,
                ResponseText = responseText ?? error
            };
        }

        #endregion
    }
}
