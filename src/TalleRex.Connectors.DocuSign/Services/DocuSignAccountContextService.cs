/*
 * Works out which DocuSign account a connection acts on by calling the OAuth userinfo endpoint
 * with the connection's access token. It picks the account whose ID matches the connection's
 * ExternalOrgId, or, when none is set, the account flagged as default, else the first listed. The
 * result is stored per connection ID with its resolution time. ResolveAsync serves it from memory
 * until AccountContextCacheMinutes pass, or until Invalidate removes it or forceRefresh bypasses
 * it. Every rejection or malformed answer becomes a DocuSignApiException whose message names the
 * corrective step. The optional diag list collects human-readable notes about the choice made.
 */
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.DocuSign.Configuration;

namespace TalleRex.Connectors.DocuSign.Services;

/// <summary>The DocuSign account a Connection means, resolved from the impersonated user.</summary>
/// <remarks>
/// An integration key can be authorized by users at several accounts; TalleRex manages exactly
/// one of them, so the resolved account ID and base address are what every user call must go to.
/// </remarks>
public sealed record DocuSignAccountContext(
    string AccountId,
    string AccountName,
    string BaseUri,
    string? OrganizationId,
    string UserName,
    string UserEmail,
    int AccountCount)
{
    /// <summary>Whether the account belongs to a DocuSign organization.</summary>
    public bool HasOrganization => !string.IsNullOrEmpty(OrganizationId);
}

/// <summary>Resolves and caches which DocuSign account each Connection's impersonated user belongs to.</summary>
/// <remarks>
/// `/oauth/userinfo` lists every account the impersonated user can reach; the connection's
/// configured account is picked from that list, else the user's default account.
/// </remarks>
public sealed class DocuSignAccountContextService
{
    private readonly HttpClient _http;
    private readonly DocuSignOptions _options;
    /// <summary>
    /// Keyed by ConnectionId; entries are replaced on each fetch and removed only by Invalidate.
    /// </summary>
    private readonly ConcurrentDictionary<int, CachedContext> _cache = new();

    public DocuSignAccountContextService(HttpClient httpClient, IOptions<DocuSignOptions> options)
    {
        _http = httpClient;
        _options = options.Value;
    }

    /// <summary>Returns the cached context if it is still fresh, without contacting DocuSign.</summary>
    public DocuSignAccountContext? TryGetCached(int connectionId)
    {
        // Returns null both when nothing is cached and when the entry is stale. The stale entry
        // stays in the dictionary until the next fetch overwrites it.
        return _cache.TryGetValue(connectionId, out var cached) &&
               !cached.IsStale(_options.AccountContextCacheMinutes)
            ? cached.Context
            : null;
    }

    /// <summary>Drop a connection's cached context (for example after its credentials are replaced).</summary>
    public void Invalidate(int connectionId) => _cache.TryRemove(connectionId, out _);

    /// <param name="diag">Optional diagnostics list — entries are TalleRex's own wording, never raw response content.</param>
    public async Task<DocuSignAccountContext> ResolveAsync(
        ConnectorConnection connection,
        string authServer,
        string accessToken,
        List<string>? diag = null,
        bool forceRefresh = false,
        CancellationToken ct = default)
    {
        // forceRefresh skips only this read. The fresh result is still written back below, so
        // later calls benefit from it.
        if (!forceRefresh && TryGetCached(connection.ConnectionId) is { } cached)
        {
            diag?.Add($"Account context served from cache: account '{cached.AccountName}' ({cached.AccountId}) at {cached.BaseUri}.");
            return cached;
        }

        var context = await FetchAsync(connection, authServer, accessToken, diag, ct);
        // Stamped with the time the fetch finished, which IsStale measures from.
        _cache[connection.ConnectionId] = new CachedContext(context, DateTimeOffset.UtcNow);
        return context;
    }

    private async Task<DocuSignAccountContext> FetchAsync(
        ConnectorConnection connection, string authServer, string accessToken, List<string>? diag, CancellationToken ct)
    {
        var url = authServer.TrimEnd('/') + "/oauth/userinfo";
        using var request = new HttpRequestMessage(HttpMethod.Get, url);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        using var response = await _http.SendAsync(request, ct);
        // The body is read before the status check so a rejection can quote it, cut to 500
        // characters by Truncate.
        var raw = await response.Content.ReadAsStringAsync(ct);
        if (!response.IsSuccessStatusCode)
        {
            throw new DocuSignApiException(
                $"DocuSign rejected the account lookup at {url} ({(int)response.StatusCode}): {Truncate(raw)}. " +
                $"The token was issued but could not be used, which usually means the app's scopes no longer include 'signature'.");
        }

        using var doc = JsonDocument.Parse(raw);
        var root = doc.RootElement;
        var userName = GetString(root, "name") ?? string.Empty;
        var userEmail = GetString(root, "email") ?? string.Empty;

        // A missing or non-array "accounts" property is treated as a malformed reply. An empty
        // array is reported separately below, with advice about the user ID.
        if (!root.TryGetProperty("accounts", out var accounts) || accounts.ValueKind != JsonValueKind.Array)
            throw new DocuSignApiException($"DocuSign returned no accounts for the impersonated user at {url}: {Truncate(raw)}");

        var list = accounts.EnumerateArray().ToList();
        if (list.Count == 0)
            throw new DocuSignApiException(
                $"The impersonated DocuSign user '{userEmail}' belongs to no accounts, so there is nothing to manage. Check that the user ID on this connection is an administrator of the customer's account.");

        // A null ExternalOrgId and a blank one both become "", which makes Select fall back to the
        // default account.
        var wanted = (connection.ExternalOrgId ?? string.Empty).Trim();
        var selected = Select(list, wanted);
        // Null here only happens when an account ID was configured but not found. In that case the
        // error lists every reachable account instead of quietly choosing another.
        if (selected is null)
        {
            var available = string.Join(", ", list.Select(
                a => $"{GetString(a, "account_name")} ({GetString(a, "account_id")})"));
            throw new DocuSignApiException(
                $"DocuSign account '{wanted}' is not one the impersonated user '{userEmail}' can access. " +
                $"Accounts available to them: {available}. Correct the API account ID on the connection, " +
                $"or clear it to use their default account.");
        }

        var accountId = GetString(selected.Value, "account_id") ?? string.Empty;
        var accountName = GetString(selected.Value, "account_name") ?? string.Empty;
        // The trailing slash is trimmed so callers can append paths that start with "/". A base
        // address made only of slashes becomes empty and is rejected just below.
        var baseUri = (GetString(selected.Value, "base_uri") ?? string.Empty).TrimEnd('/');
        // GetString yields null for non-string values, so a numeric account_id also ends up empty
        // and fails here.
        if (accountId.Length == 0 || baseUri.Length == 0)
            throw new DocuSignApiException(
                $"DocuSign's account listing was missing an account id or base address: {Truncate(raw)}");

        string? organizationId = null;
        // OrganizationId stays null unless "organization" is a JSON object holding a string
        // organization_id.
        if (selected.Value.TryGetProperty("organization", out var organization) &&
            organization.ValueKind == JsonValueKind.Object)
            organizationId = GetString(organization, "organization_id");

        if (diag is not null)
        {
            diag.Add(
                $"Resolved account '{accountName}' ({accountId}) on {baseUri}" +
                (wanted.Length > 0 ? " (explicitly configured on the connection)." : " (the user's default account)."));
            // The note appears only when the default was chosen implicitly and the user can reach
            // more than one account. The chosen account is removed from the list by a
            // case-insensitive ID comparison.
            if (list.Count > 1 && wanted.Length == 0)
            {
                var others = string.Join(", ", list
                    .Where(a => !string.Equals(GetString(a, "account_id"), accountId, StringComparison.OrdinalIgnoreCase))
                    .Select(a => $"{GetString(a, "account_name")} ({GetString(a, "account_id")})"));
                diag.Add($"NOTE: user '{userEmail}' can also access {others}. TalleRex used their default " +
                         $"account because no API account ID is set on this connection — set one if that is not " +
                         $"the customer being managed.");
            }
            diag.Add(organizationId is not null
                ? $"Account belongs to DocuSign organization {organizationId}, so organization-level reads are possible."
                : "Account does not belong to a DocuSign organization; organization-level features (SSO, reserved domains) are unavailable.");
        }

        // AccountCount records how many accounts the user could reach, not how many match the
        // configured one.
        return new DocuSignAccountContext(accountId, accountName, baseUri, organizationId, userName, userEmail, list.Count);
    }

    /// <summary>The wanted account from the list, else the user's default account, else their first.</summary>
    private static JsonElement? Select(List<JsonElement> accounts, string wantedAccountId)
    {
        // An explicit ID must match, ignoring case. A miss returns null rather than falling
        // through to the default search.
        if (wantedAccountId.Length > 0)
        {
            foreach (var account in accounts)
                if (string.Equals(GetString(account, "account_id"), wantedAccountId, StringComparison.OrdinalIgnoreCase))
                    return account;
            return null;
        }

        foreach (var account in accounts)
            if (account.TryGetProperty("is_default", out var isDefault) && isDefault.ValueKind == JsonValueKind.True)
                return account;
        // The list always has at least one entry here, because FetchAsync throws on an empty list
        // before calling Select.
        return accounts[0];
    }

    /// <summary>
    /// Returns null when the property is absent or is not a JSON string, such as a number, boolean
    /// or null.
    /// </summary>
    private static string? GetString(JsonElement element, string property)
        => element.TryGetProperty(property, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

    private static string Truncate(string value) => value.Length > 500 ? value[..500] : value;

    private sealed record CachedContext(DocuSignAccountContext Context, DateTimeOffset ResolvedAt)
    {
        /// <summary>
        /// A cacheMinutes of 0 or below is raised to 1. An entry resolved at time T with a setting
        /// of 0 therefore turns stale at T plus one minute.
        /// </summary>
        public bool IsStale(int cacheMinutes) => DateTimeOffset.UtcNow >= ResolvedAt.AddMinutes(Math.Max(1, cacheMinutes));
    }
}
