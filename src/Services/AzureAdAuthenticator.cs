/*
 * Obtains Azure AD access tokens with client-secret credentials for one fixed scope. The
 * constructor builds a single credential and scope list, and every GetTokenAsync call reuses both.
 * Each call logs, requests a token and returns only its string, logging and rethrowing any
 * failure.
 */
using Azure.Core;
using Azure.Identity;
using BelraDex.Desktop.POS;
using Serilog;

namespace BelraDex.Desktop.POS.Services
{
    public class AzureAdAuthenticator
    {
        private readonly ILogger _logger = Program.AppLogger.ForContext<AzureAdAuthenticator>();
        private readonly ClientSecretCredential _credential;
        private readonly string[] _scopes;

        public AzureAdAuthenticator(string tenantId, string clientId, string clientSecret)
        {
            _logger.Information("Initializing Azure AD authentication for tenant: {TenantId}", tenantId);
            _credential = new ClientSecretCredential(
                tenantId: tenantId,
                clientId: clientId,
                clientSecret: clientSecret
            );

            // Configure the scope for your web app
            _scopes = ["api://00000000-0000-0000-0000-000000000000/.default"];
        }

        public async Task<string> GetTokenAsync()
        {
            try
            {
                _logger.Information("Retrieving authentication token");
                var tokenRequestContext = new TokenRequestContext(_scopes);
                // The credential can answer from its in-memory token cache instead of calling
                // Azure AD each time.
                AccessToken accessToken = await _credential.GetTokenAsync(tokenRequestContext);
                _logger.Information("Successfully retrieved authentication token");
                return accessToken.Token;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error retrieving authentication token");
                // A bare throw keeps the original stack trace, so callers get the credential's own
                // exception after it is logged.
                throw;
            }
        }
    }
}
