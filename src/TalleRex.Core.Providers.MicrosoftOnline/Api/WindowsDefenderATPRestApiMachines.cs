using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// A tenant's Defender for Endpoint devices (api/machines) with the app-only token of the tenant app:
    /// reads through the read-only DefenderSecurityReadClient, and the one device action the provider
    /// takes, offboarding. A read answered with an error status throws, with the status and body.
    /// </summary>
    public class WindowsDefenderATPRestApiMachines
    {
        private const string EndpointRoot = "https://api.securitycenter.microsoft.com/api/";
        private const string EndpointScope = "https://api.securitycenter.microsoft.com/.default";

        /// <summary>Alerts of this status are closed; any other (New, InProgress) is active.</summary>
        private const string ResolvedAlertStatus = "Resolved";

        /// <summary>The severity of a weakness that makes its product exposed critical software.</summary>
        private const string CriticalSeverity = "Critical";

        /// <summary>The most alerts the API hands out in one page.</summary>
        private const int AlertsPageSize = 10000;

        private readonly DefenderSecurityReadClient _readClient;
        private readonly string _tenantId, _applicationId, _applicationSecret;
        private readonly IHttpClientFactory _httpClientFactory;

        public WindowsDefenderATPRestApiMachines(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
        {
            _tenantId = tenantId;
            _applicationId = tenantApplicationId;
            _applicationSecret = tenantApplicationSecret;
            _httpClientFactory = httpClientFactory;
            _readClient = new DefenderSecurityReadClient(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory);
        }

        /// <summary>When set, every answer with an error status is written to the log before it is thrown.</summary>
        public bool Debug { get; set; }

        /// <summary>
        /// The vulnerabilities (CVEs) a security recommendation fixes, from the given position on (0: all).
        /// </summary>
        public async Task<WindowsDefenderAtpVulnerabilityJson[]> GetRecommendationVulnerabilities(string recommendationId, int skip)
        {
            var path = "recommendations/" + Uri.EscapeDataString(recommendationId ?? string.Empty) + "/vulnerabilities"
                       + (skip > 0 ? "?$skip=" + skip : string.Empty);
            return (await ReadValues<WindowsDefenderAtpVulnerabilityJson>(path)) ?? [];
        }

        /// <summary>
        /// The ids of the devices that have at least one alert not resolved yet (each id once, compared
        /// without regard to case).
        /// </summary>
        public async Task<HashSet<string>> GetDistinctActiveMachineAlertMachineIds()
        {
            var alerts = await ReadValues<JObject>("alerts?$select=machineId,status&$top=" + AlertsPageSize) ?? [];
            return alerts
                .Where(a => !string.Equals(a.Value<string>("status"), ResolvedAlertStatus, StringComparison.OrdinalIgnoreCase))
                .Select(a => a.Value<string>("machineId"))
                .Where(id => !string.IsNullOrWhiteSpace(id))
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Every device with its default baseline: api/machines, then the weaknesses of the devices
        /// (vulnerabilities/machinesVulnerabilities) and the security configurations they fail
        /// (machines/baselineComplianceAssessmentByMachine). Critical-severity products are the exposed critical
        /// software; a weakness with a fixing KB is a pending security patch, one without is a weakness no patch
        /// fixes yet. The other kinds of pending update are not reported by the API and stay null.
        /// </summary>
        public async Task<WindowsDefenderAtpMachineBaselineJson[]> GetMachineDefaultBaseline()
        {
            var machines = await ReadValues<WindowsDefenderAtpMachineBaselineJson>("machines");
            if (machines == null || machines.Length == 0)
            {
                return machines ?? [];
            }

            var weaknesses = (await ReadValues<WindowsDefenderAtpMachineVulnerabilityJson>("vulnerabilities/machinesVulnerabilities") ?? [])
                .Where(v => !string.IsNullOrWhiteSpace(v.MachineId))
                .ToLookup(v => v.MachineId, StringComparer.OrdinalIgnoreCase);
            var failedSettings = (await ReadValues<WindowsDefenderAtpBaselineAssessmentJson>("machines/baselineComplianceAssessmentByMachine") ?? [])
                .Where(a => a.IsApplicable != false && a.IsCompliant == false && !string.IsNullOrWhiteSpace(a.DeviceId))
                .ToLookup(a => a.DeviceId, StringComparer.OrdinalIgnoreCase);

            foreach (var machine in machines)
            {
                machine.OsBuildJson = new WindowsDefenderAtpOsBuildJson { OsBuild = machine.OsVersion ?? machine.OsBuild?.ToString(), OsBuildId = machine.OsBuild };

                var own = machine.Id == null ? [] : weaknesses[machine.Id].ToArray();
                var critical = own.Where(v => string.Equals(v.Severity, CriticalSeverity, StringComparison.OrdinalIgnoreCase))
                    .GroupBy(v => (v.ProductVendor + "-" + v.ProductName).Trim('-'), StringComparer.OrdinalIgnoreCase)
                    .Select(g => new DefenderExposedSoftware { Id = g.Key, Name = g.First().ProductName })
                    .ToList();
                machine.ExposedSoftware = critical;
                machine.ExposedCriticalSoftwareUpdates = critical.Count;
                machine.SecurityPatchesProviderUpdates = own.Where(v => !string.IsNullOrWhiteSpace(v.FixingKbId))
                    .Select(v => v.FixingKbId).Distinct(StringComparer.OrdinalIgnoreCase).Count();
                machine.NoPatchUpdates = own.Where(v => string.IsNullOrWhiteSpace(v.FixingKbId))
                    .Select(v => v.CveId).Distinct(StringComparer.OrdinalIgnoreCase).Count();

                machine.KnownIssues = (machine.Id == null ? [] : failedSettings[machine.Id])
                    .Select(a => new DefenderKnownIssue { Id = a.ConfigurationId, Name = a.ConfigurationId, Category = a.ProfileId })
                    .ToList();
            }

            return machines;
        }

        /// <summary>The device joined to Entra ID under this device id, or null when Defender has none.</summary>
        public async Task<WindowsDefenderAtpMachineJson> GetMachineByAadDeviceId(Guid aadDeviceId)
        {
            var machines = await ReadValues<WindowsDefenderAtpMachineJson>("machines?$filter=aadDeviceId eq '" + aadDeviceId.ToString("D") + "'");
            return machines?.FirstOrDefault();
        }

        /// <summary>
        /// Offboards the device (POST machines/{id}/offboard): Defender stops monitoring it. Throws when the
        /// API refuses (e.g. a device already offboarded).
        /// </summary>
        public async Task SetMachineOffBoard(string machineId)
        {
            var token = (await OAuth2Utils.GetAccessTokenForApp(_tenantId, EndpointScope, _applicationId, _applicationSecret, _httpClientFactory).ConfigureAwait(false))?["access_token"]?.ToString();
            if (string.IsNullOrEmpty(token)) throw new InvalidOperationException("No access token was issued for " + EndpointScope + " in tenant " + _tenantId + ".");

            var invoker = _httpClientFactory?.CreateClient("GraphApiClient") ?? new HttpClient();
            var path = "machines/" + Uri.EscapeDataString(machineId ?? string.Empty) + "/offboard";
            using var request = new HttpRequestMessage(HttpMethod.Post, EndpointRoot + path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            request.Content = new StringContent(JsonConvert.SerializeObject(new { Comment = "Offboarded by TalleRex" }), Encoding.UTF8, "application/json");
            using var response = await invoker.SendAsync(request).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var content = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                ThrowError(new DefenderApiResponse { StatusCode = (int)response.StatusCode, Content = content, RequestPath = path });
            }
        }

        /// <summary>The "value" list of a read (null when the answer has none).</summary>
        private async Task<T[]> ReadValues<T>(string path)
        {
            var response = await _readClient.GetEndpointAsync(path).ConfigureAwait(false);
            if (response.StatusCode < 200 || response.StatusCode > 299)
            {
                ThrowError(response);
            }

            return string.IsNullOrEmpty(response.Content)
                ? null
                : JObject.Parse(response.Content)["value"]?.ToObject<T[]>();
        }

        private void ThrowError(DefenderApiResponse response)
        {
            var message = $"Defender for Endpoint request '{response.RequestPath}' finished with StatusCode={response.StatusCode}. {response.Content}";
            if (Debug)
            {
                Log.WriteError(message, null);
            }

            throw new HttpRequestException(message, null, (System.Net.HttpStatusCode)response.StatusCode);
        }
    }
}
