using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// The provider's client of the threat-intelligence (MISP) service, with an app-only token of the tenant
    /// the service trusts. The service's address is the host's: the base address of the HttpClient named
    /// <see cref="HttpClientName"/> (e.g. from Core.Server's ThreatIntelligence:Url setting); none set, a call fails.
    /// </summary>
    public class TiMisp
    {
        public const string HttpClientName = "ThreatIntelligence";

        private readonly string _applicationId, _applicationSecret, _tenantId;
        private readonly IHttpClientFactory _httpClientFactory;

        public TiMisp(string applicationId, string applicationSecret, IHttpClientFactory httpClientFactory, string tenantId)
        {
            _applicationId = applicationId;
            _applicationSecret = applicationSecret;
            _httpClientFactory = httpClientFactory;
            _tenantId = tenantId;
        }

        /// <summary>
        /// The devices the service finds exposed (GET devices/exposed: a "value" list, or a bare list, of
        /// deviceId and cpeVersion).
        /// </summary>
        public async Task<List<TiMispExposedDevice>> GetExposedDevices()
        {
            var http = _httpClientFactory?.CreateClient(HttpClientName)
                       ?? throw new InvalidOperationException("No HTTP client factory for the threat-intelligence service.");
            if (http.BaseAddress == null)
                throw new InvalidOperationException($"No address is set for the threat-intelligence service (HttpClient '{HttpClientName}').");
            if (string.IsNullOrEmpty(_tenantId))
                throw new InvalidOperationException("No threat-intelligence tenant is configured (ThreatIntelligenceTenantId).");

            var token = (await OAuth2Utils.GetAccessTokenForApp(_tenantId, _applicationId + "/.default", _applicationId, _applicationSecret, _httpClientFactory).ConfigureAwait(false))?["access_token"]?.ToString();
            using var request = new HttpRequestMessage(HttpMethod.Get, "devices/exposed");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            using var response = await http.SendAsync(request).ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"Threat-intelligence request 'devices/exposed' finished with StatusCode={(int)response.StatusCode}. {content}", null, response.StatusCode);

            var json = JToken.Parse(string.IsNullOrWhiteSpace(content) ? "[]" : content);
            var list = json is JObject o ? o["value"] : json;
            return list?.ToObject<List<TiMispExposedDevice>>() ?? [];
        }
    }

    /// <summary>A device the threat-intelligence service finds exposed, and the CPE version it was matched on.</summary>
    public class TiMispExposedDevice
    {
        [JsonProperty("deviceId")] public string DeviceId { get; set; }
        [JsonProperty("cpeVersion")] public string CpeVersion { get; set; }
    }
}
