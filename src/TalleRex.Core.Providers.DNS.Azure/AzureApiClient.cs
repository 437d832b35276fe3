using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using TalleRex.Core.Providers.DNS.Azure.Models;

namespace TalleRex.Core.Providers.DNS.Azure
{
    /// <summary>
    /// Calls the Azure Resource Manager DNS zone API for one subscription and resource group.
    /// Signs in with the client-credentials grant of the app registration on first use; the token
    /// lives as long as the client (the provider builds one client per operation).
    /// </summary>
    internal class AzureApiClient
    {
        private const string ApiVersion = "2018-05-01";

        private static readonly HttpClient HttpClient = new();

        // ARM names record-set properties "ARecords", "CNAMERecord", "TTL", ...: no naming policy,
        // and replies are matched ignoring case ("value", "nextLink", "properties").
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        private readonly string _tenantId;
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly string _subscriptionId;
        private readonly string _resourceGroupName;
        private readonly string _loginUrl;
        private readonly string _managementUrl;
        private string? _accessToken;

        public AzureApiClient(string tenantId, string clientId, string clientSecret, string subscriptionId,
            string resourceGroupName, string loginUrl = "https://login.microsoftonline.com/",
            string managementUrl = "https://management.azure.com/")
        {
            _tenantId = tenantId;
            _clientId = clientId;
            _clientSecret = clientSecret;
            _subscriptionId = subscriptionId;
            _resourceGroupName = resourceGroupName;
            _loginUrl = loginUrl.TrimEnd('/') + "/";
            _managementUrl = managementUrl.TrimEnd('/') + "/";
        }

        #region Zones

        /// <summary>All zones of the resource group, following every nextLink page.</summary>
        public List<AzureDnsZone> ListZones()
        {
            var zones = new List<AzureDnsZone>();
            string? url = ZonesUrl(null, null);
            while (url != null)
            {
                var page = Send<AzureDnsZoneList>(HttpMethod.Get, url)!;
                zones.AddRange(page.Value ?? []);
                url = page.NextLink;
            }
            return zones;
        }

        /// <summary>The zone, or null when the resource group has no zone of that name.</summary>
        public AzureDnsZone? GetZone(string zoneName) =>
            Send<AzureDnsZone>(HttpMethod.Get, ZonesUrl(zoneName, null), notFoundIsNull: true);

        /// <summary>Creates (or re-puts) a public zone; DNS zones live in the "global" location.</summary>
        public void CreateZone(string zoneName) =>
            Send<AzureDnsZone>(HttpMethod.Put, ZonesUrl(zoneName, null),
                JsonSerializer.Serialize(new { location = "global" }, JsonOptions));

        /// <summary>Deletes the zone with all its record sets; a missing zone is not an error.</summary>
        public void DeleteZone(string zoneName) =>
            Send<JsonElement>(HttpMethod.Delete, ZonesUrl(zoneName, null), notFoundIsNull: true);

        #endregion

        #region Record sets

        /// <summary>Every record set of the zone (all types), following every nextLink page.</summary>
        public List<AzureDnsRecordSet> ListRecordSets(string zoneName)
        {
            var sets = new List<AzureDnsRecordSet>();
            string? url = ZonesUrl(zoneName, "recordsets");
            while (url != null)
            {
                var page = Send<AzureDnsRecordSetList>(HttpMethod.Get, url)!;
                sets.AddRange(page.Value ?? []);
                url = page.NextLink;
            }
            return sets;
        }

        /// <summary>The set of this type at this relative name ("@" = apex), or null when there is none.</summary>
        public AzureDnsRecordSet? GetRecordSet(string zoneName, string recordType, string recordName) =>
            Send<AzureDnsRecordSet>(HttpMethod.Get, ZonesUrl(zoneName, RecordSetPath(recordType, recordName)),
                notFoundIsNull: true);

        /// <summary>Creates or replaces the whole set (all its values and its TTL).</summary>
        public void PutRecordSet(string zoneName, string recordType, string recordName, AzureDnsRecordSet recordSet) =>
            Send<AzureDnsRecordSet>(HttpMethod.Put, ZonesUrl(zoneName, RecordSetPath(recordType, recordName)),
                JsonSerializer.Serialize(new { properties = recordSet.Properties }, JsonOptions));

        /// <summary>Deletes the set; a missing set is not an error.</summary>
        public void DeleteRecordSet(string zoneName, string recordType, string recordName) =>
            Send<JsonElement>(HttpMethod.Delete, ZonesUrl(zoneName, RecordSetPath(recordType, recordName)),
                notFoundIsNull: true);

        #endregion

        private static string RecordSetPath(string recordType, string recordName) =>
            Uri.EscapeDataString(recordType.ToUpperInvariant()) + "/" + Uri.EscapeDataString(recordName);

        private string ZonesUrl(string? zoneName, string? rest)
        {
            var url = new StringBuilder(_managementUrl)
                .Append("subscriptions/").Append(Uri.EscapeDataString(_subscriptionId))
                .Append("/resourceGroups/").Append(Uri.EscapeDataString(_resourceGroupName))
                .Append("/providers/Microsoft.Network/dnsZones");
            if (zoneName != null)
                url.Append('/').Append(Uri.EscapeDataString(zoneName));
            if (rest != null)
                url.Append('/').Append(rest);
            return url.Append("?api-version=").Append(ApiVersion).ToString();
        }

        /// <summary>Client-credentials token for Azure Resource Manager, fetched once per client.</summary>
        private string GetAccessToken()
        {
            if (_accessToken != null)
                return _accessToken;

            var request = new HttpRequestMessage(HttpMethod.Post,
                _loginUrl + Uri.EscapeDataString(_tenantId) + "/oauth2/v2.0/token")
            {
                Content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "client_credentials",
                    ["client_id"] = _clientId,
                    ["client_secret"] = _clientSecret,
                    ["scope"] = _managementUrl + ".default"
                })
            };
            var response = HttpClient.SendAsync(request).GetAwaiter().GetResult();
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            using var json = JsonDocument.Parse(body);
            if (!response.IsSuccessStatusCode || !json.RootElement.TryGetProperty("access_token", out var token))
            {
                var reason = json.RootElement.TryGetProperty("error_description", out var d) ? d.GetString()
                    : json.RootElement.TryGetProperty("error", out var e) ? e.GetString() : body;
                throw new InvalidOperationException(
                    $"Azure sign-in failed for tenant '{_tenantId}' (HTTP {(int)response.StatusCode}): {reason}");
            }
            return _accessToken = token.GetString()!;
        }

        private T? Send<T>(HttpMethod method, string url, string? jsonBody = null, bool notFoundIsNull = false)
        {
            var request = new HttpRequestMessage(method, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", GetAccessToken());
            if (jsonBody != null)
                request.Content = new StringContent(jsonBody, Encoding.UTF8, "application/json");

            var response = HttpClient.SendAsync(request).GetAwaiter().GetResult();
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            if (response.StatusCode == HttpStatusCode.NotFound && notFoundIsNull)
                return default;

            if (!response.IsSuccessStatusCode)
            {
                AzureErrorResponse? error = null;
                try { error = JsonSerializer.Deserialize<AzureErrorResponse>(body, JsonOptions); }
                catch (JsonException) { }
                var detail = error?.Error != null ? $"{error.Error.Code}: {error.Error.Message}" : body;
                throw new InvalidOperationException(
                    $"Azure DNS request {method} failed (HTTP {(int)response.StatusCode}): {detail}");
            }

            // Deletes and long-running operations answer 200/202/204 with an empty body.
            return string.IsNullOrWhiteSpace(body) ? default : JsonSerializer.Deserialize<T>(body, JsonOptions);
        }
    }
}
