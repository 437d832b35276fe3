using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using TalleRex.Connectors.Adobe.Configuration;
using TalleRex.Connectors.Adobe.Services;
using TalleRex.Connectors.Base.Models;
using Microsoft.Extensions.Options;

namespace TalleRex.Connectors.Adobe.Api;

/// <summary>
/// Adobe User Management API (UMAPI) reads. Every request needs both an
/// IMS Bearer token and the X-Api-Key header, which Adobe documents as
/// the same client id used to mint that token.
/// </summary>
public sealed class AdobeUmapiClient
{
    public const int MaxCommandsPerAction = 10;

    private const string DirectOnlyFalse = "directOnly=false";

    private readonly HttpClient _http;
    private readonly AdobeTokenService _tokenService;
    private readonly AdobeOptions _options;

    public AdobeUmapiClient(
        HttpClient httpClient,
        AdobeTokenService tokenService,
        IOptions<AdobeOptions> options)
    {
        _http = httpClient;
        _tokenService = tokenService;
        _options = options.Value;
    }

    /// <summary>
    /// Every product profile/configuration in the org with license
    /// utilization. Only groups of type PRODUCT_PROFILE or
    /// PRODUCT_CONFIGURATION are returned; all pages of 'groups' are read.
    /// </summary>
    internal async Task<IReadOnlyList<AdobeProductProfile>> GetProductProfilesAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, ct: ct);
        var result = new List<AdobeProductProfile>();

        await foreach (var element in PaginateAsync(auth, "groups", "groups", null, ct))
        {
            // A missing type becomes empty and is skipped by the filter below.
            var type = GetString(element, "type") ?? "";
            if (!type.Equals("PRODUCT_PROFILE", StringComparison.OrdinalIgnoreCase) &&
                !type.Equals("PRODUCT_CONFIGURATION", StringComparison.OrdinalIgnoreCase))
                continue; // role-/language-based groups carry no license quota

            // groupName wins over name. Groups with neither are dropped, because GroupName is
            // their identity.
            var name = GetString(element, "groupName") ?? GetString(element, "name") ?? "";
            if (name.Length == 0) continue;

            result.Add(new AdobeProductProfile(
                GroupName: name,
                ProductName: GetString(element, "productName") ?? name,
                Total: GetInt(element, "licenseQuota"),
                Assigned: GetInt(element, "memberCount") ?? 0));
        }

        return result;
    }

    internal async Task<IReadOnlyList<AdobeUser>> GetUsersAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, ct: ct);
        var result = new List<AdobeUser>();

        // directOnly=false returns users behind federated domains as well,
        // matching what the customer sees in Admin Console.
        await foreach (var element in PaginateAsync(auth, "users", "users", DirectOnlyFalse, ct))
        {
            // Users with neither email nor username cannot be keyed and are skipped.
            var email = GetString(element, "email") ?? GetString(element, "username") ?? "";
            if (email.Length == 0) continue;

            var groups = new List<string>();
            if (element.TryGetProperty("groups", out var g) && g.ValueKind == JsonValueKind.Array)
                foreach (var item in g.EnumerateArray())
                    if (item.ValueKind == JsonValueKind.String)
                    {
                        var name = item.GetString();
                        // Group entries that are empty or not strings are ignored.
                        if (!string.IsNullOrEmpty(name)) groups.Add(name!);
                    }

            result.Add(new AdobeUser(
                Email: email,
                FirstName: GetString(element, "firstname"),
                LastName: GetString(element, "lastname"),
                Status: GetString(element, "status"),
                Groups: groups));
        }

        return result;
    }

    /// <summary>
    /// Posts an array of UMAPI command objects to /v2/usermanagement/action.
    /// Commands are passed through untouched. Success means Adobe reported
    /// "success" with no uncompleted commands.
    /// </summary>
    public async Task<ConnectorActionResult> PostActionAsync(
        ConnectorConnection connection,
        IReadOnlyList<object> commands,
        CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, ct: ct);
        var url = $"{_options.UmapiBaseUrl}/v2/usermanagement/action/{auth.OrgId}";
        var json = JsonSerializer.Serialize(commands);

        // Only the 401 retry applies here. A 429 is reported through the failure message below.
        using var response = await SendWithRetryAsync(current =>
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json")
            };
            ApplyHeaders(request, current);
            return request;
        }, connection, auth, ct: ct);

        var body = await response.Content.ReadAsStringAsync(ct);
        if (!response.IsSuccessStatusCode)
            return ConnectorActionResult.Fail($"Adobe action failed ({(int)response.StatusCode}): {Truncate(body)}");

        // A body that is not JSON throws JsonException out of this method; it is not turned into a
        // failed result.
        using var doc = JsonDocument.Parse(body);
        var root = doc.RootElement;
        var result = GetString(root, "result") ?? "";
        var notCompleted = GetInt(root, "notCompleted") ?? 0;

        // Both conditions must hold. A "success" result that still has uncompleted commands counts
        // as a failure.
        return result.Equals("success", StringComparison.OrdinalIgnoreCase) && notCompleted == 0
            ? ConnectorActionResult.Ok()
            : ConnectorActionResult.Fail($"Adobe action reported errors: {Truncate(body)}");
    }

    /// <summary>
    /// Posts the commands as one UMAPI action request and returns one
    /// outcome message per command (null = applied, otherwise the reason).
    ///
    /// Errors that Adobe attributes to a command index are recorded on that
    /// command. Any failure that cannot be attributed that way (a rejected
    /// request, an error without a usable index, an uncompleted count that
    /// the indexed errors do not explain, or an unreadable response) is
    /// recorded on every command.
    /// </summary>
    public async Task<IReadOnlyList<string?>> PostActionPerCommandAsync(
        ConnectorConnection connection,
        IReadOnlyList<object> commands,
        CancellationToken ct = default)
    {
        // One slot per command, in input order; null means applied.
        var outcomes = new string?[commands.Count];
        // With no commands, the empty array comes back without fetching a token or sending a
        // request.
        if (commands.Count == 0) return outcomes;

        var auth = await AuthAsync(connection, ct: ct);
        var url = $"{_options.UmapiBaseUrl}/v2/usermanagement/action/{auth.OrgId}";
        var json = JsonSerializer.Serialize(commands);

        using var response = await SendWithThrottleRetryAsync(current =>
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json")
            };
            ApplyHeaders(request, current);
            return request;
        }, connection, auth, ct);

        var body = await response.Content.ReadAsStringAsync(ct);

        if (!response.IsSuccessStatusCode)
        {
            // The whole request was rejected, so every entry in it gets the
            // same outcome.
            return Fill(outcomes, $"Adobe action failed ({(int)response.StatusCode}): {Truncate(body)}");
        }

        try
        {
            using var doc = JsonDocument.Parse(body);
            var root = doc.RootElement;

            if (root.TryGetProperty("errors", out var list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (var error in list.EnumerateArray())
                {
                    var message = GetString(error, "message") ??
                                  GetString(error, "errorCode") ??
                                  "Adobe rejected this change.";
                    var index = GetInt(error, "index");
                    // A missing or non-numeric index is null and fails the pattern. With 3
                    // commands, index 3 is out of range and is treated like a missing index.
                    if (index is >= 0 && index < outcomes.Length)
                        outcomes[index.Value] = message;
                    else
                    {
                        // Adobe named no usable index, so the error cannot be
                        // tied to a single command.
                        return Fill(outcomes, message);
                    }
                }
            }

            var notCompleted = GetInt(root, "notCompleted") ?? 0;
            if (notCompleted > 0)
            {
                // A failure with no per-user detail cannot be honestly
                // attributed to any one of these changes.
                if (outcomes.Count(o => o is not null) != notCompleted)
                {
                    return Fill(outcomes, $"Adobe reported {notCompleted} failed change(s) without per-user detail: {Truncate(body)}");
                }
            }
        }
        catch (JsonException ex)
        {
            // Only parse failures are caught here. Any other exception reaches the caller.
            return Fill(outcomes, $"Adobe returned an unreadable response: {ex.Message}");
        }

        return outcomes;
    }

    private static string?[] Fill(string?[] outcomes, string message)
    {
        for (var i = 0; i < outcomes.Length; i++) outcomes[i] = message;
        return outcomes;
    }

    /// <summary>
    /// Like <see cref="SendWithRetryAsync"/>, but also waits out one explicit
    /// HTTP 429, using Adobe's Retry-After or the configured fallback, as
    /// long as the wait stays within the configured maximum.
    /// </summary>
    private async Task<HttpResponseMessage> SendWithThrottleRetryAsync(
        Func<AdobeUmapiClient.Auth, HttpRequestMessage> requestFactory,
        ConnectorConnection connection,
        AdobeUmapiClient.Auth auth,
        CancellationToken ct)
    {
        var response = await SendWithRetryAsync(requestFactory, connection, auth, ct: ct);
        if (response.StatusCode != HttpStatusCode.TooManyRequests) return response;

        // Retry-After may be delta-seconds or an absolute HTTP-date.
        var wait = RetryAfter(response) ??
                   TimeSpan.FromSeconds(_options.ThrottleRetryFallbackSeconds);
        // A wait equal to the maximum is still taken. For example, Retry-After 30 with a maximum
        // of 20 returns the 429 immediately.
        if (wait > TimeSpan.FromSeconds(_options.ThrottleRetryMaxWaitSeconds))
        {
            // Too long to wait here: hand back the 429 and let the caller
            // report it.
            return response;
        }

        // The 429 response is disposed before the delay, so its connection is not held while
        // waiting.
        response.Dispose();
        await Task.Delay(wait, ct);

        // Only one throttle wait happens. A second 429 from this call is returned as it is.
        return await SendWithRetryAsync(requestFactory, connection, auth, ct: ct);
    }

    private static TimeSpan? RetryAfter(HttpResponseMessage response)
    {
        var header = response.Headers.RetryAfter;
        if (header is null) return null;
        if (header.Delta.HasValue) return header.Delta.Value;
        if (header.Date.HasValue)
        {
            var remaining = header.Date.Value - DateTimeOffset.UtcNow;
            // A date already in the past becomes a zero wait, so the retry is immediate.
            return remaining < TimeSpan.Zero ? TimeSpan.Zero : remaining;
        }
        return null;
    }

    /// <summary>
    /// Credentials -> fresh token -> org -> one bounded read, used by the
    /// diagnostic connection test. Only the first page of product profiles
    /// is read; reading it is proof enough that both credentials and org are
    /// right. Every failure surfaces as a friendly result with diagnostics.
    /// </summary>
    public async Task<ConnectorActionResult> PingAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        List<string> diag = new();
        string url;
        try
        {
            diag.Add($"Adobe endpoints: token '{_options.TokenEndpoint}', UMAPI '{_options.UmapiBaseUrl}', requested scopes '{_options.Scopes}'.");
            // A forced refresh makes the test prove the credentials as they are now, not a token
            // cached earlier.
            var auth = await AuthAsync(connection, diag, forceRefresh: true, ct: ct);

            // X-Api-Key is the client id, the Bearer rides along, and the
            // org rides in the path.
            url = $"{_options.UmapiBaseUrl}/v2/usermanagement/groups/{auth.OrgId}/0";
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            using var response = await SendWithRetryAsync(current =>
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                ApplyHeaders(request, current, diag);
                return request;
            }, connection, auth, diag, ct);

            stopwatch.Stop();
            var body = await response.Content.ReadAsStringAsync(ct);

            diag.Add($"GET {url} -> {(int)response.StatusCode} {response.StatusCode} in {stopwatch.ElapsedMilliseconds}ms ({VendorTrace(response)}).");
            diag.Add($"Response body: {Truncate(body)}");
            // Interpret yields nothing for 2xx, so a successful test adds no hints.
            diag.AddRange(Interpret((int)response.StatusCode, body, auth));

            ConnectorActionResult result = response.IsSuccessStatusCode
                ? ConnectorActionResult.Ok("Adobe connection succeeded.")
                : ConnectorActionResult.Fail($"Adobe returned {(int)response.StatusCode}: {Truncate(body)}");
            return result.WithDiagnostics(diag);
        }
        catch (AdobeApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message).WithDiagnostics(diag);
        }
        catch (Exception ex)
        {
            // This also catches cancellation and timeouts, which are reported as a failed result,
            // not rethrown.
            diag.Add($"Request did not complete: {ex.GetType().Name}: {ex.Message}");
            return ConnectorActionResult.Fail($"Adobe connection failed before a response was received: {ex.Message}")
                .WithDiagnostics(diag);
        }
    }

    // -- helpers --------------------------------------------------------

    private readonly record struct Auth(string OrgId, string ClientId, AdobeAccessToken Token);

    /// <summary>
    /// forceRefresh skips the token cache. It is used by the connection test
    /// and by the retry that follows an actual 401.
    /// </summary>
    private async Task<Auth> AuthAsync(
        ConnectorConnection connection,
        List<string>? diag = null,
        bool forceRefresh = false,
        CancellationToken ct = default)
    {
        var orgId = connection.ExternalOrgId ?? "";
        var clientId = connection.Secret("clientId");
        var clientSecret = connection.Secret("clientSecret");

        var trimmedOrg = orgId.Trim();
        var trimmedId = clientId.Trim();
        var trimmedSecret = clientSecret.Trim();

        // Values that are only whitespace count as missing. This check throws before any token or
        // HTTP call; PingAsync catches it and reports it with the diagnostics collected so far.
        if (trimmedOrg.Length == 0 || trimmedId.Length == 0 || trimmedSecret.Length == 0)
            throw new AdobeApiException(
                $"Adobe connection is missing org id, client id, or client secret (orgId {(trimmedOrg.Length == 0 ? "MISSING" : "present")}, clientId {(trimmedId.Length == 0 ? "MISSING" : "present")}, clientSecret {(trimmedSecret.Length == 0 ? "MISSING" : "present")}).");

        if (diag is not null)
        {
            // Lengths plus masked ends only: secrets never reach diagnostics.
            diag.Add($"Credentials: orgId '{trimmedOrg}' ({trimmedOrg.Length} chars), clientId {Mask(trimmedId)} ({trimmedId.Length} chars), clientSecret {Mask(trimmedSecret)} ({trimmedSecret.Length} chars).");

            // The trimmed values are what gets used. This only tells the user that the stored
            // values differ from them.
            if (trimmedOrg.Length != orgId.Length || trimmedId.Length != clientId.Length ||
                trimmedSecret.Length != clientSecret.Length)
                diag.Add("WARNING: stored credential values had surrounding whitespace and were trimmed — re-save them without leading/trailing spaces or newlines.");

            if (!trimmedOrg.EndsWith("@AdobeOrg", StringComparison.Ordinal))
                diag.Add("WARNING: org id does not end with '@AdobeOrg' — it must be the IMS org id from Adobe Admin Console > Settings > Identity, not the console URL id.");

            // Only printable ASCII from 0x21 to 0x7E passes. An inner space also triggers the
            // warning.
            if (trimmedId.Any(c => c < 0x21 || c > 0x7E))
                diag.Add("WARNING: client id contains whitespace or non-ASCII characters — it cannot be sent as an X-Api-Key header.");
        }

        var token = await _tokenService.GetAccessTokenAsync(trimmedId, trimmedSecret, forceRefresh, ct);

        diag?.Add($"IMS token acquired in {token.AcquireMs}ms (cached: {token.FromCache}), expires {token.ExpiresAt:u}, " +
                  $"granted scopes '{token.GrantedScopes ?? "(unknown)"}', token client_id {Mask(token.TokenClientId ?? "")}, " +
                  $"authorizing server '{token.AuthorizingServer ?? "(unknown)"}'.");

        return new Auth(trimmedOrg, trimmedId, token);
    }

    private void ApplyHeaders(HttpRequestMessage request, Auth auth, List<string>? diag = null)
    {
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", auth.Token.AccessToken);

        // X-Api-Key carries the client id and is added without header
        // validation.
        request.Headers.Remove("X-Api-Key");
        // Remove runs before the add, so applying headers again to the same request never leaves
        // two X-Api-Key values.
        if (!request.Headers.TryAddWithoutValidation("X-Api-Key", auth.ClientId))
            // Only reachable if the stored client id contains characters no
            // header value may carry; the warning keeps the test diagnostic
            // truthful.
            diag?.Add("WARNING: the X-Api-Key header was REJECTED by HttpClient and is not being sent — the stored client id contains characters illegal in a header value.");

        // An Accept header the caller already set is kept.
        if (request.Headers.Accept.Count == 0)
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
    }

    /// <summary>
    /// One retry, with a fresh token, on an actual 401 only. 403003 "Api Key
    /// is invalid" is deliberately NOT retried here: Adobe says the key is
    /// wrong, and re-sending the same key does not answer that question.
    /// </summary>
    private async Task<HttpResponseMessage> SendWithRetryAsync(
        Func<AdobeUmapiClient.Auth, HttpRequestMessage> requestFactory,
        ConnectorConnection connection,
        AdobeUmapiClient.Auth auth,
        List<string>? diag = null,
        CancellationToken ct = default)
    {
        // The factory builds a new message for each attempt, because an HttpRequestMessage cannot
        // be sent twice.
        using var first = requestFactory(auth);
        var response = await _http.SendAsync(first, ct);
        if (response.StatusCode != HttpStatusCode.Unauthorized)
            return response;

        diag?.Add($"First attempt returned 401 ({VendorTrace(response)}); dropping the cached token and retrying once with a fresh one.");
        response.Dispose();

        // The cached token is dropped first, so the forced refresh cannot hand back the token that
        // was just rejected.
        _tokenService.Invalidate(auth.ClientId);
        var refreshed = await AuthAsync(connection, diag, forceRefresh: true, ct: ct);

        using var retry = requestFactory(refreshed);
        // There is no further retry. A second 401 goes to the caller, and Interpret explains it in
        // the connection test.
        return await _http.SendAsync(retry, ct);
    }

    private IEnumerable<string> Interpret(int status, string body, AdobeUmapiClient.Auth auth)
    {
        if (status >= 200 && status < 300) yield break;

        var granted = auth.Token.GrantedScopes;
        // A null scope list means the scopes are unknown, so no hint is given; only a known list
        // without the scope produces one.
        if (granted is not null && !granted.Contains("user_management_sdk", StringComparison.OrdinalIgnoreCase))
            yield return "LIKELY CAUSE: the granted scopes do not include 'user_management_sdk'. Add the User Management API to the project that owns this credential in the Adobe Developer Console, then re-generate/re-save the client secret.";

        // The mismatch hint only appears when the token reports a client id.
        if (!string.IsNullOrEmpty(auth.Token.TokenClientId) &&
            !string.Equals(auth.Token.TokenClientId, auth.ClientId, StringComparison.Ordinal))
            yield return $"LIKELY CAUSE: the client_id inside the IMS token ({Mask(auth.Token.TokenClientId!)}) differs from the X-Api-Key we send ({Mask(auth.ClientId)}). UMAPI requires them to match.";

        if (body.Contains("403003", StringComparison.Ordinal) ||
            body.Contains("Api Key is invalid", StringComparison.OrdinalIgnoreCase))
            yield return $"UMAPI 403003 means the API key is not authorized for User Management on org '{auth.OrgId}'. Check, in order: (1) the Developer Console project holding this credential has the User Management API added; (2) the credential belongs to the SAME Adobe org as '{auth.OrgId}' — a credential from another org gets this exact error; (3) the technical account is a System Administrator (or User Management admin) in that org; (4) the org id is the IMS org id, not the Admin Console URL id.";

        if (status == 401)
            yield return "A 401 after the retry means the Bearer token itself was rejected — check the client secret has not been revoked/rotated in the Developer Console.";

        if (status == 429)
            yield return "UMAPI throttled the request; this is not a credential problem — retry later.";
    }

    private static string VendorTrace(HttpResponseMessage response)
    {
        // Headers that let Adobe find a failing request without leaking
        // anything sensitive. Absence of all four is itself a clue.
        var parts = new List<string>();
        foreach (var name in new[] { "X-Request-Id", "x-debug-id", "X-Idp-Id", "Server-Timing" })
            if (response.Headers.TryGetValues(name, out var values))
                parts.Add($"{name}: {string.Join(",", values)}");
        return parts.Count == 0 ? "no vendor trace headers" : string.Join("; ", parts);
    }

    /// <summary>
    /// Values longer than 8 characters show their first and last four, so "abcdefghij" becomes
    /// "abcd...ghij". Values of 1 to 8 characters show only the first character, so "abc" becomes
    /// "a***".
    /// </summary>
    private static string Mask(string value) =>
        value.Length <= 8 ? (value.Length == 0 ? "(empty)" : value[..1] + "***") : value[..4] + "..." + value[^4..];

    /// <summary>
    /// Reads page after page until Adobe reports lastPage, the flag is
    /// absent, or a page comes back empty.
    /// </summary>
    private async IAsyncEnumerable<JsonElement> PaginateAsync(
        Auth auth,
        string resource,
        string arrayProperty,
        string? query,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken ct)
    {
        var page = 0;
        while (true)
        {
            var suffix = string.IsNullOrEmpty(query) ? string.Empty : $"?{query}";
            var url = $"{_options.UmapiBaseUrl}/v2/usermanagement/{resource}/{auth.OrgId}/{page}{suffix}";

            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            ApplyHeaders(request, auth);

            // Pages go out without the 401 retry or the throttle wait. Any non-success status
            // throws, so the list builders above return no partial list.
            using var response = await _http.SendAsync(request, ct);
            var body = await response.Content.ReadAsStringAsync(ct);
            if (!response.IsSuccessStatusCode)
                throw new AdobeApiException($"Adobe {resource} request failed ({(int)response.StatusCode}): {Truncate(body)}");

            using var doc = JsonDocument.Parse(body);
            var root = doc.RootElement;
            var items = new List<JsonElement>();
            if (root.TryGetProperty(arrayProperty, out var data) && data.ValueKind == JsonValueKind.Array)
                foreach (var item in data.EnumerateArray())
                    items.Add(item.Clone());

            // The default is to stop. Only an explicit JSON false keeps reading, so a page without
            // the flag, or with a non-boolean flag, ends pagination.
            var stop = true;
            if (root.TryGetProperty("lastPage", out var last) &&
                last.ValueKind is JsonValueKind.True or JsonValueKind.False)
                stop = last.GetBoolean();

            foreach (var item in items)
                yield return item;

            // An empty page ends reading even when lastPage is false, so pagination cannot loop
            // forever on empty pages.
            if (stop || items.Count == 0) break;

            page++;
        }
    }

    private static string? GetString(JsonElement element, string property) =>
        element.TryGetProperty(property, out var value) && value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;

    private static int? GetInt(JsonElement element, string property)
    {
        // Numbers may arrive as JSON strings, so both forms are accepted.
        if (!element.TryGetProperty(property, out var value)) return null;
        // Numbers outside the Int32 range, fractional numbers and unparsable strings all give
        // null; for example, 3.5 gives null.
        return value.ValueKind switch
        {
            JsonValueKind.Number when value.TryGetInt32(out var n) => n,
            JsonValueKind.String when int.TryParse(value.GetString(), out var n) => n,
            _ => null
        };
    }

    /// <summary>
    /// Only the first 500 characters are kept, so a 1200-character body is cut to 500 in messages
    /// and diagnostics.
    /// </summary>
    private static string Truncate(string value) => value.Length <= 500 ? value : value[..500];

    /// <summary>
    /// One Adobe product profile: a license pool for an app bundle.
    /// Total is null for profiles without a reported quota.
    /// </summary>
    internal sealed record AdobeProductProfile(
        string GroupName,
        string ProductName,
        int? Total,
        int Assigned);

    internal sealed record AdobeUser(
        string Email,
        string? FirstName,
        string? LastName,
        string? Status,
        IReadOnlyList<string> Groups);
}
