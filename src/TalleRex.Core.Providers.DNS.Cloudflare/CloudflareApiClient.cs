/*
 * Wraps the Cloudflare v4 REST API for zones and DNS records behind synchronous calls. Each public
 * method builds a relative path and an optional JSON body, then reaches Send. Send attaches the
 * bearer token, blocks on a shared HttpClient and unwraps the response envelope's result. When the
 * envelope cannot be read or reports failure, Send turns its error list into a
 * CloudflareApiException. That exception carries a friendlier message, and its inner exception
 * keeps the raw codes or the HTTP body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using TalleRex.Core.Providers.DNS.Cloudflare.Models;

namespace TalleRex.Core.Providers.DNS.Cloudflare;

internal sealed class CloudflareApiException : Exception
{
    public CloudflareApiException(
        string friendlyMessage,
        HttpStatusCode? httpStatusCode,
        string path,
        IReadOnlyList<CloudflareApiError> errors,
        Exception innerException)
        : base(friendlyMessage, innerException)
    {
        HttpStatusCode = httpStatusCode;
        Path = path;
        // A null error list becomes an empty array, so callers can enumerate Errors without a null
        // check.
        Errors = errors ?? Array.Empty<CloudflareApiError>();
    }

    public HttpStatusCode? HttpStatusCode { get; }

    public string Path { get; }

    public IReadOnlyList<CloudflareApiError> Errors { get; }

    /// <summary>
    /// Formats errors as "code: message" joined by "; ", so codes 1000 "a" and 9109 "b" give "1000:
    /// a; 9109: b". Null or empty input returns an empty string, which callers read as "no
    /// details".
    /// </summary>
    public static string BuildRawErrorString(IEnumerable<CloudflareApiError>? errors)
    {
        if (errors == null)
        {
            return string.Empty;
        }

        var list = errors.ToList();
        if (list.Count == 0)
        {
            return string.Empty;
        }

        return string.Join("; ", list.Select(e => $"{e.Code}: {e.Message}"));
    }
}

internal class CloudflareApiClient
{
    /// <summary>
    /// One client is shared by all instances, so the token is set on each request rather than on
    /// default headers.
    /// </summary>
    private static readonly HttpClient HttpClient = new();
    /// <summary>
    /// Properties left null are omitted from serialized bodies, so unset optional record fields are
    /// not sent.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    private const string BaseUrl = "https://api.cloudflare.com/client/v4/";
    private readonly string _apiToken;
    private readonly string _baseUrl;

    public CloudflareApiClient(string apiToken, string? baseUrl = null)
    {
        _apiToken = apiToken;
        _baseUrl = string.IsNullOrWhiteSpace(baseUrl) ? BaseUrl : baseUrl.TrimEnd('/') + "/";
    }

    /// <summary>
    /// Order matters: the zone-create permission text is checked before the generic 401/403
    /// message, so that case still gets its specific guidance on a 403.
    /// </summary>
    private static string BuildFriendlyErrorMessage(string path, HttpStatusCode statusCode, IReadOnlyList<CloudflareApiError>? errors)
    {
        var raw = CloudflareApiException.BuildRawErrorString(errors);

        // Specific Cloudflare error codes / messages to friendlier text.
        if (!string.IsNullOrWhiteSpace(raw) && raw.Contains("com.cloudflare.api.account.zone.create", StringComparison.OrdinalIgnoreCase))
        {
            return "Cloudflare could not create the zone. Update the Cloudflare API token to include Zone:Edit (and ensure the token is not restricted to specific zones, so it can create new ones), or create the zone in Cloudflare first.";
        }

        if (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.Forbidden)
        {
            return "Cloudflare authentication/authorization failed. Verify the API token is valid and has the required permissions for this account/zone.";
        }

        if (!string.IsNullOrWhiteSpace(raw))
        {
            if (raw.Contains("invalid api token", StringComparison.OrdinalIgnoreCase)
                || raw.Contains("invalid access token", StringComparison.OrdinalIgnoreCase)
                || raw.Contains("invalid token", StringComparison.OrdinalIgnoreCase))
            {
                return "Cloudflare authentication failed. Verify the API token is valid.";
            }
        }

        // With no error entries, the status code is the only detail left to report.
        if (string.IsNullOrWhiteSpace(raw))
        {
            return $"Cloudflare API request failed ({path}). HTTP {(int)statusCode} {statusCode}.";
        }

        return $"Cloudflare API request failed ({path}). {raw}";
    }

    private T Send<T>(HttpMethod method, string path, string? jsonBody = null)
    {
        var request = new HttpRequestMessage(method, _baseUrl + path);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _apiToken);
        if (jsonBody != null)
        {
            request.Content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
        }

        // The HTTP status is not checked here; the envelope's success flag decides, and the status
        // only shapes the messages.
        var response = HttpClient.SendAsync(request).GetAwaiter().GetResult();
        var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

        var parsed = JsonSerializer.Deserialize<CloudflareApiResponse<T>>(body, JsonOptions);
        if (parsed == null || !parsed.Success)
        {
            var errors = parsed?.Errors ?? new List<CloudflareApiError>();
            var raw = CloudflareApiException.BuildRawErrorString(errors);
            var friendly = BuildFriendlyErrorMessage(path, response.StatusCode, errors);

            // Keeps the raw codes or, when there are none, the status, reason phrase and full body
            // for diagnosis.
            Exception raw_exception = !string.IsNullOrWhiteSpace(raw)
                ? new Exception("Cloudflare raw error: " + raw)
                : new Exception($"Cloudflare raw error: HTTP {(int)response.StatusCode} {response.ReasonPhrase}. Body: {body}");

            throw new CloudflareApiException(
                friendlyMessage: friendly,
                httpStatusCode: response.StatusCode,
                path: path,
                errors: errors,
                innerException: raw_exception);
        }

        // Result can be null on a successful call that returns none; the delete methods ignore it.
        return parsed.Result!;
    }

    public List<CloudflareZone> GetZones(string? name = null)
    {
        // Makes one request with a page size of 200; the name filter is URL-escaped.
        var path = "zones?per_page=200";
        if (!string.IsNullOrEmpty(name))
        {
            path += "&name=" + Uri.EscapeDataString(name);
        }
        return Send<List<CloudflareZone>>(HttpMethod.Get, path);
    }

    public CloudflareZone? GetZone(string zoneName)
    {
        var zones = GetZones(zoneName);
        // Returns the first zone matching the name, or null when none match.
        return zones?.Count > 0 ? zones[0] : null;
    }

    public CloudflareZone CreateZone(string zoneName, string accountId)
    {
        // Serialize on each string yields a quoted, escaped JSON literal, and null values are sent
        // as empty strings.
        var json = $"{{\"name\":{JsonSerializer.Serialize(zoneName ?? string.Empty)},\"account\":{{\"id\":{JsonSerializer.Serialize(accountId ?? string.Empty)}}},\"jump_start\":false}}";
        return Send<CloudflareZone>(HttpMethod.Post, "zones", json);
    }

    public void DeleteZone(string zoneId)
    {
        // JsonElement accepts whatever shape the delete result has.
        Send<JsonElement>(HttpMethod.Delete, $"zones/{zoneId}");
    }

    public List<CloudflareDnsRecord> GetDnsRecords(string zoneId)
    {
        // Makes one request for up to 1000 records.
        return Send<List<CloudflareDnsRecord>>(HttpMethod.Get, $"zones/{zoneId}/dns_records?per_page=1000");
    }

    public CloudflareDnsRecord CreateDnsRecord(string zoneId, CloudflareDnsRecord record)
    {
        var json = JsonSerializer.Serialize(record, JsonOptions);
        return Send<CloudflareDnsRecord>(HttpMethod.Post, $"zones/{zoneId}/dns_records", json);
    }

    public void DeleteDnsRecord(string zoneId, string recordId)
    {
        Send<JsonElement>(HttpMethod.Delete, $"zones/{zoneId}/dns_records/{recordId}");
    }
}
