/*
 * Wraps a REST API behind typed async methods for zones and records. Each public method builds a
 * relative path, escaping zone names and record ids with Uri.EscapeDataString, and passes it to a
 * private helper for GET, existence check, POST, PATCH or DELETE. All helpers share one HttpClient
 * built in the constructor and one set of JSON options. Every helper throws HttpRequestException
 * on a non-success status, except the existence check, which turns 404 into false. Disposing the
 * client disposes the HttpClient and, with it, the handler it was given.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using TalleRex.Core.Providers.DNS.SimpleDNS.Models;

namespace TalleRex.Core.Providers.DNS.SimpleDNS;

/// <summary>
/// HTTP client for the SimpleDNS Plus REST API (/v2/).
/// Authenticates with the configured SimpleDNS web management account.
/// </summary>
internal sealed class SimpleDnsApiClient : IDisposable
{
    /// <summary>
    /// Web defaults write camelCase property names and read names case-insensitively, for request
    /// and response bodies alike.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly HttpClient _http;

    public SimpleDnsApiClient(string baseUrl, string username, string password)
    {
        // PreAuthenticate lets the handler send credentials up front on later requests once the
        // first challenge has succeeded, which saves a 401 round trip per call.
        var handler = new HttpClientHandler
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            Credentials = new NetworkCredential(username, password),
            PreAuthenticate = true
        };

        _http = new HttpClient(handler)
        {
            BaseAddress = new Uri(baseUrl.TrimEnd('/') + "/v2/")
        };

        _http.DefaultRequestHeaders.Accept.Add(
            new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
    }

    // ------------------------------------------------------------------
    // Zones
    // ------------------------------------------------------------------

    public Task<string[]> GetZonesAsync(CancellationToken ct = default)
        => GetAsync<string[]>("zones", ct);

    /// <summary>
    /// Any status other than success or 404 still throws, so a false result means only that the
    /// server answered 404.
    /// </summary>
    public Task<bool> ZoneExistsAsync(string zoneName, CancellationToken ct = default)
        => ExistsAsync($"zones/{Uri.EscapeDataString(zoneName)}", ct);

    public Task CreateZoneAsync(SimpleDnsZone zone, CancellationToken ct = default)
        => PostAsync("zones", zone, ct);

    public Task UpdateZoneConfigAsync(string zoneName, SimpleDnsZoneConfig config, CancellationToken ct = default)
        => PatchAsync($"zones/{Uri.EscapeDataString(zoneName)}", config, ct);

    public Task DeleteZoneAsync(string zoneName, CancellationToken ct = default)
        => DeleteAsync($"zones/{Uri.EscapeDataString(zoneName)}", ct);

    /// <summary>POST /v2/zones/{zone}/transfer with an empty body.</summary>
    public Task TriggerZoneTransferAsync(string zoneName, CancellationToken ct = default)
        => PostAsync($"zones/{Uri.EscapeDataString(zoneName)}/transfer", null, ct);

    // ------------------------------------------------------------------
    // Records
    // ------------------------------------------------------------------

    public Task<SimpleDnsRecord[]> GetRecordsAsync(string zoneName, CancellationToken ct = default)
        => GetAsync<SimpleDnsRecord[]>($"zones/{Uri.EscapeDataString(zoneName)}/records", ct);

    /// <summary>
    /// POST /v2/zones/{zone}/records — creates a record and returns the record sent back by the server.
    /// </summary>
    public Task<SimpleDnsRecord> AddRecordAsync(
        string zoneName, SimpleDnsRecord record, CancellationToken ct = default)
        => PostAsync<SimpleDnsRecord>($"zones/{Uri.EscapeDataString(zoneName)}/records", record, ct);

    /// <summary>
    /// The record id goes in the path, and the serialized record object goes in the body as the
    /// PATCH payload.
    /// </summary>
    public Task UpdateRecordAsync(
        string zoneName, string recordId, SimpleDnsRecord record, CancellationToken ct = default)
        => PatchAsync($"zones/{Uri.EscapeDataString(zoneName)}/records/{Uri.EscapeDataString(recordId)}",
            record, ct);

    public Task DeleteRecordAsync(
        string zoneName, string recordId, CancellationToken ct = default)
        => DeleteAsync($"zones/{Uri.EscapeDataString(zoneName)}/records/{Uri.EscapeDataString(recordId)}", ct);

    // ------------------------------------------------------------------
    // Internal helpers
    // ------------------------------------------------------------------

    private async Task<T> GetAsync<T>(string path, CancellationToken ct)
    {
        var response = await _http.GetAsync(path, ct);
        response.EnsureSuccessStatusCode();
        // ReadFromJsonAsync yields null for a JSON literal null body, and the ?? turns that into
        // an exception so callers never get null; an empty body makes the reader throw instead.
        return await response.Content.ReadFromJsonAsync<T>(JsonOptions, ct)
            ?? throw new InvalidOperationException($"Null response from GET {path}");
    }

    private async Task<bool> ExistsAsync(string path, CancellationToken ct)
    {
        var response = await _http.GetAsync(path, ct);
        // This check must come before EnsureSuccessStatusCode, which would otherwise throw for a
        // missing resource.
        if (response.StatusCode == HttpStatusCode.NotFound) return false;
        response.EnsureSuccessStatusCode();
        return true;
    }

    private async Task PostAsync(string path, object? body, CancellationToken ct)
    {
        // A null body sends a POST with no content, as the zone-transfer trigger does; anything
        // else is sent as JSON with the shared options.
        HttpResponseMessage response = body is null
            ? await _http.PostAsync(path, null, ct)
            : await _http.PostAsJsonAsync(path, body, JsonOptions, ct);
        response.EnsureSuccessStatusCode();
    }

    private async Task<T> PostAsync<T>(string path, object? body, CancellationToken ct)
    {
        HttpResponseMessage response = body is null
            ? await _http.PostAsync(path, null, ct)
            : await _http.PostAsJsonAsync(path, body, JsonOptions, ct);
        // The status is checked before reading, so an error response body is never parsed as T.
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>(JsonOptions, ct)
            ?? throw new InvalidOperationException($"Null response from POST {path}");
    }

    private async Task PatchAsync(string path, object body, CancellationToken ct)
    {
        var request = JsonContent.Create(body, options: JsonOptions);
        var response = await _http.PatchAsync(path, request, ct);
        response.EnsureSuccessStatusCode();
    }

    private async Task DeleteAsync(string path, CancellationToken ct)
    {
        // DELETE sends no body; a 404 here throws like any other failure, unlike ExistsAsync.
        var response = await _http.DeleteAsync(path, ct);
        response.EnsureSuccessStatusCode();
    }

    public void Dispose() => _http.Dispose();
}
