/*
 * Makes read-only GET calls to Microsoft Graph v1.0 and the Defender for Endpoint API with an
 * application-only token. Each public method first checks relativePath against the matching
 * DefenderReadPaths allow-list. GetAsync then requests a token for that API's scope and sends the
 * GET with a bearer header. The result comes back as a DefenderApiResponse holding the status
 * code, body, retry delay and path, so a non-success status is returned rather than thrown. A new
 * token is requested for every call; nothing is cached here.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Read-only Microsoft Defender adapter. It uses an application-only token from the tenant app registration.
    /// </summary>
    public class DefenderSecurityReadClient
    {
        /// <summary>
        /// The .default suffix asks for the permissions already granted to the application, which
        /// application-only tokens require.
        /// </summary>
        private const string GraphScope = "https://graph.microsoft.com/.default";
        private const string EndpointScope = "https://api.securitycenter.microsoft.com/.default";
        private readonly string _tenantId, _applicationId, _applicationSecret;
        private readonly IHttpClientFactory _httpClientFactory;

        public DefenderSecurityReadClient(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
        {
            _tenantId = tenantId;
            _applicationId = tenantApplicationId;
            _applicationSecret = tenantApplicationSecret;
            _httpClientFactory = httpClientFactory;
        }

        public Task<DefenderApiResponse> GetGraphAsync(string relativePath)
        {
            // The path is rejected before any token or HTTP request, so a disallowed path costs no
            // network call.
            if (!DefenderReadPaths.IsAllowedGraphPath(relativePath)) throw new ArgumentException("'" + relativePath + "' is not an allowed Graph security read.", nameof(relativePath));
            return GetAsync("https://graph.microsoft.com/v1.0/", GraphScope, relativePath);
        }

        public Task<DefenderApiResponse> GetEndpointAsync(string relativePath)
        {
            if (!DefenderReadPaths.IsAllowedEndpointPath(relativePath)) throw new ArgumentException("'" + relativePath + "' is not an allowed Defender for Endpoint read.", nameof(relativePath));
            return GetAsync("https://api.securitycenter.microsoft.com/api/", EndpointScope, relativePath);
        }

        private async Task<DefenderApiResponse> GetAsync(string root, string scope, string relativePath)
        {
            // The token is read from the access_token field; a null token response or a missing
            // field leaves it empty and raises the exception below.
            var token = (await OAuth2Utils.GetAccessTokenForApp(_tenantId, scope, _applicationId, _applicationSecret, _httpClientFactory).ConfigureAwait(false))?["access_token"]?.ToString();
            if (string.IsNullOrEmpty(token)) throw new InvalidOperationException("No access token was issued for " + scope + " in tenant " + _tenantId + ".");
            // The same named client is used for both API roots; without a factory a new HttpClient
            // is created for the call.
            var invoker = _httpClientFactory?.CreateClient("GraphApiClient") ?? new HttpClient();
            using (var request = new HttpRequestMessage(HttpMethod.Get, root + relativePath))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                using (var response = await invoker.SendAsync(request).ConfigureAwait(false))
                {
                    // The body is read whatever the status code is, so error payloads reach the
                    // caller; it is null only when the response has no content.
                    var content = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return new DefenderApiResponse {
                        StatusCode = (int)response.StatusCode,
                        Content = content,
                        RetryAfterSeconds = RetryAfterSeconds(response.Headers.RetryAfter),
                        RequestPath = relativePath
                    };
                }
            }
        }

        /// <summary>
        /// Converts Retry-After to whole seconds, rounding up: a delta of 1.2 s gives 2. A date
        /// already past gives 0. No header gives null.
        /// </summary>
        private static int? RetryAfterSeconds(RetryConditionHeaderValue retryAfter)
        {
            if (retryAfter?.Delta != null) return (int)Math.Ceiling(retryAfter.Delta.Value.TotalSeconds);
            if (retryAfter?.Date != null) { var delay = (retryAfter.Date.Value - DateTimeOffset.UtcNow).TotalSeconds; return delay > 0 ? (int)Math.Ceiling(delay) : 0; }
            return null;
        }
    }
}
