using System.Net;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Zoom.Configuration;
using TalleRex.Connectors.Zoom.Services;

namespace TalleRex.Connectors.Zoom.Api;

/// <summary>
/// Talks to the Zoom API as a user account: bearer token on the way in, one retry
/// with a fresh token on a 401, and cursor pagination handled once in a private
/// enumerator so the account and licence readers can stay single-loop.
/// </summary>
public sealed class ZoomApiClient
{
    // A /users page ends by handing back a next_page_token; following that token
    // (not adding page numbers) is how Zoom wants pagination done.
    private readonly HttpClient _http;
    private readonly ZoomTokenService _tokens;
    private readonly ZoomOptions _options;

    public ZoomApiClient(HttpClient httpClient, ZoomTokenService tokenService, IOptions<ZoomOptions> options)
    {
        _http = httpClient;
        _tokens = tokenService;
        _options = options.Value;
    }

    /// <summary>Everyone on the account, across the active, inactive and pending statuses.</summary>
    internal async Task<IReadOnlyList<ZoomUser>> GetUsersAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, null, false, ct);
        // The users listing is clamped to 1..300 per page; for example, PageSize 500 becomes 300
        // and 0 becomes 1.
        var pageSize = Math.Clamp(_options.PageSize, 1, 300);

        var users = new List<ZoomUser>();
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // All three statuses are walked independently and merged; a seat seen
        // under more than one status is only listed once.
        foreach (var status in new[] { "active", "inactive", "pending" })
        {
            await foreach (var item in PaginateAsync(connection, auth, "users", "users", pageSize, "status=" + status, ct))
            {
                var id = GetString(item, "id") ?? "";
                var email = GetString(item, "email") ?? "";
                // An entry with neither an id nor an e-mail cannot be deduplicated or acted on
                // later, so it is dropped.
                if (id.Length == 0 && email.Length == 0) continue;

                if (!seen.Add(id.Length > 0 ? id : email)) continue;

                users.Add(new ZoomUser(
                    Id: id,
                    Email: email,
                    FirstName: GetString(item, "first_name"),
                    LastName: GetString(item, "last_name"),
                    Type: GetInt(item, "type") ?? 1,
                    Status: GetString(item, "status") ?? status,
                    LastLoginTime: GetDate(item, "last_login_time")));
            }
        }
        return users;
    }

    /// <summary>
    /// Everyone with a Zoom Phone licence and whatever calling plans sit on it.
    /// Returns an empty list rather than failing the whole sync when the request
    /// fails, because Phone is an optional product on many accounts.
    /// </summary>
    internal async Task<IReadOnlyList<ZoomPhoneUser>> GetPhoneUsersAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, null, false, ct);
        // The phone listing uses a tighter ceiling of 100; for example, PageSize 300 becomes 100
        // here while the users listing keeps 300.
        var pageSize = Math.Clamp(_options.PageSize, 1, 100);
        var result = new List<ZoomPhoneUser>();

        try
        {
            // Because the enumerator is consumed inside the try, a failure on any page, not just
            // the first, discards the pages already read and the result is empty.
            await foreach (var item in PaginateAsync(connection, auth, "phone/users", "users", pageSize, null, ct))
            {
                var plans = new List<ZoomCallingPlan>();
                if (item.TryGetProperty("calling_plans", out var rawPlans) && rawPlans.ValueKind == JsonValueKind.Array)
                {
                    foreach (var plan in rawPlans.EnumerateArray())
                    {
                        var type = GetInt(plan, "type");
                        // A plan without a usable numeric type is skipped; a plan without a name
                        // gets a generated label such as "Calling plan 200".
                        if (type is null) continue;
                        plans.Add(new ZoomCallingPlan(type.Value, GetString(plan, "name") ?? $"Calling plan {type.Value}"));
                    }
                }

                result.Add(new ZoomPhoneUser(GetString(item, "id") ?? "", GetString(item, "email") ?? "", plans));
            }
        }
        catch (ZoomApiException)
        {
            // No phone scope / no phone licence on this account.
            return Array.Empty<ZoomPhoneUser>();
        }
        return result;
    }

    /// <summary>
    /// One account by id or e-mail, or null when Zoom has no such seat.
    /// </summary>
    internal async Task<ZoomUser?> GetUserAsync(ConnectorConnection connection, string userIdOrEmail, CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, null, false, ct);
        var url = _options.ApiBaseUrl + "/users/" + Uri.EscapeDataString(userIdOrEmail);

        using var response = await SendWithRetryAsync(a => Build(HttpMethod.Get, url, a), connection, auth, null, ct);
        // NotFound is checked before the body is read, so an unknown id or e-mail gives null
        // rather than an exception.
        if (response.StatusCode == HttpStatusCode.NotFound) return null;

        var body = await response.Content.ReadAsStringAsync(ct);
        if (!response.IsSuccessStatusCode)
            throw new ZoomApiException($"Zoom user lookup failed ({(int)response.StatusCode}): {Truncate(body)}");

        using var document = JsonDocument.Parse(body);
        var item = document.RootElement;
        return new ZoomUser(
            Id: GetString(item, "id") ?? "",
            Email: GetString(item, "email") ?? "",
            FirstName: GetString(item, "first_name"),
            LastName: GetString(item, "last_name"),
            Type: GetInt(item, "type") ?? 1,
            Status: GetString(item, "status"),
            LastLoginTime: GetDate(item, "last_login_time"));
    }

    /// <summary>
    /// Provision an account. A conflict means Zoom already has this account
    /// and is reported as success rather than as a failure.
    /// </summary>
    internal async Task<ConnectorActionResult> CreateUserAsync(
        ConnectorConnection connection, string action, string email, int type,
        string? firstName, string? lastName, CancellationToken ct = default)
    {
        var payload = new Dictionary<string, object?>
        {
            ["action"] = action,
            ["user_info"] = BuildUserInfo(email, type, firstName, lastName),
        };

        var auth = await AuthAsync(connection, null, false, ct);
        var url = _options.ApiBaseUrl + "/users";
        var json = JsonSerializer.Serialize(payload);

        using var response = await SendWithRetryAsync(a => Build(HttpMethod.Post, url, a, json), connection, auth, null, ct);
        var body = await response.Content.ReadAsStringAsync(ct);

        // The conflict check comes before the general failure check so that a 409 is treated as
        // success; in that case the e-mail is returned as the identifier because no id comes back.
        if (response.StatusCode == HttpStatusCode.Conflict)
            return ConnectorActionResult.Ok("The Zoom account already exists.", email);

        if (!response.IsSuccessStatusCode)
            return ConnectorActionResult.Fail($"Zoom could not create the account ({(int)response.StatusCode}): {Truncate(body)}");

        // Zoom returns the new user's id; the e-mail stands in when it is missing.
        var newId = email;
        // An empty or unparseable body still counts as success, because the status code already
        // confirmed the account was created.
        if (body.Length > 0)
        {
            try
            {
                using var document = JsonDocument.Parse(body);
                newId = GetString(document.RootElement, "id") ?? email;
            }
            catch (JsonException)
            {
                // No id in the body; the e-mail is an acceptable identifier.
            }
        }

        // Only the "create" action sends an invitation, so only that action's message warns that
        // the seat stays pending.
        var message = action.Equals("create", StringComparison.OrdinalIgnoreCase)
            ? "Zoom account created. Zoom has emailed an invitation and the account stays pending until the user accepts it."
            : "Zoom account created.";
        return ConnectorActionResult.Ok(message, newId);
    }

    /// <summary>Change an account's licence level. Type 1 (Basic) releases a paid seat.</summary>
    internal Task<ConnectorActionResult> SetUserTypeAsync(ConnectorConnection connection, string userIdOrEmail, int type, CancellationToken ct = default)
    {
        var url = _options.ApiBaseUrl + "/users/" + Uri.EscapeDataString(userIdOrEmail);
        var body = JsonSerializer.Serialize(new Dictionary<string, object?> { ["type"] = type });
        return ExecuteAsync(connection, HttpMethod.Patch, url, body, "Zoom licence level updated.", ct);
    }

    internal Task<ConnectorActionResult> SetUserStatusAsync(ConnectorConnection connection, string userIdOrEmail, bool activate, CancellationToken ct = default)
    {
        var url = _options.ApiBaseUrl + "/users/" + Uri.EscapeDataString(userIdOrEmail) + "/status";
        var body = JsonSerializer.Serialize(new Dictionary<string, object?> { ["action"] = activate ? "activate" : "deactivate" });
        return ExecuteAsync(connection, HttpMethod.Put, url, body, activate ? "Zoom account activated." : "Zoom account deactivated.", ct);
    }

    internal Task<ConnectorActionResult> DeleteUserAsync(ConnectorConnection connection, string userIdOrEmail, bool permanent, string? transferEmail, CancellationToken ct = default)
    {
        // Disassociate unlinks the user from the account; action=delete removes the
        // seat outright and can hand its meetings, webinars and recordings to
        // another user.
        var query = new StringBuilder("action=" + (permanent ? "delete" : "disassociate"));
        // Transfer parameters go only with a permanent delete, and only when a transfer address
        // was given; a disassociate never transfers content.
        if (permanent && !string.IsNullOrWhiteSpace(transferEmail))
        {
            // The transfer address is trimmed before escaping so a pasted trailing space or
            // newline does not end up in the query.
            query.Append("&transfer_email=").Append(Uri.EscapeDataString(transferEmail.Trim()));
            query.Append("&transfer_meeting=true&transfer_webinar=true&transfer_recording=true");
        }

        var url = $"{_options.ApiBaseUrl}/users/{Uri.EscapeDataString(userIdOrEmail)}?{query}";
        return ExecuteAsync(connection, HttpMethod.Delete, url, null, permanent ? "Zoom account deleted." : "User unlinked from the Zoom account.", ct);
    }

    /// <summary>
    /// Minimum viable request. A 200 from a one-item users listing proves Zoom is
    /// reachable, the credential works and the scopes cover reading users.
    /// </summary>
    public async Task<ConnectorActionResult> PingAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var diagnostics = new List<string>();

        try
        {
            diagnostics.Add($"Zoom endpoints: token '{_options.TokenEndpoint}', API '{_options.ApiBaseUrl}'.");

            // Bypass the token cache: pressing "Test connection" must exercise a
            // real token exchange, otherwise a stale cached token masks a
            // regenerated client secret.
            var auth = await AuthAsync(connection, diagnostics, forceRefresh: true, ct);
            var url = _options.ApiBaseUrl + "/users?page_size=1&status=active";

            var timer = System.Diagnostics.Stopwatch.StartNew();
            using var response = await SendWithRetryAsync(a => Build(HttpMethod.Get, url, a), connection, auth, diagnostics, ct);
            timer.Stop();

            var body = await response.Content.ReadAsStringAsync(ct);
            diagnostics.Add($"GET {url} -> {(int)response.StatusCode} {response.StatusCode} in {timer.ElapsedMilliseconds}ms ({VendorTrace(response)}).");
            diagnostics.Add("Response body: " + Truncate(body));

            // Interpret sees the status after any 401 retry, which is why its 401 advice speaks of
            // a rejection "after the retry".
            diagnostics.AddRange(Interpret((int)response.StatusCode, body, auth));

            return (response.IsSuccessStatusCode
                ? ConnectorActionResult.Ok("Zoom connection succeeded.")
                : ConnectorActionResult.Fail($"Zoom returned {(int)response.StatusCode}: {Truncate(body)}"))
                .WithDiagnostics(diagnostics);
        }
        catch (ZoomApiException ex)
        {
            // ZoomApiException messages are written for users, so they are returned as they are;
            // the diagnostics gathered so far are still attached.
            return ConnectorActionResult.Fail(ex.Message).WithDiagnostics(diagnostics);
        }
        catch (Exception ex)
        {
            diagnostics.Add($"Request did not complete: {ex.GetType().Name}: {ex.Message}");
            return ConnectorActionResult.Fail("Zoom connection failed before a response was received: " + ex.Message)
                .WithDiagnostics(diagnostics);
        }
    }

    #region Core request plumbing

    private async Task<Auth> AuthAsync(ConnectorConnection connection, List<string>? diag, bool forceRefresh, CancellationToken ct)
    {
        var rawAccountId = connection.ExternalOrgId ?? "";
        var rawClientId = connection.Secret("clientId") ?? "";
        var rawClientSecret = connection.Secret("clientSecret") ?? "";

        // Values are trimmed before the emptiness check, so a value made only of whitespace counts
        // as missing.
        var accountId = rawAccountId.Trim();
        var clientId = rawClientId.Trim();
        var clientSecret = rawClientSecret.Trim();

        // Zoom issues these three together as one Server-to-Server OAuth app, so a
        // miss here is a paste problem, not something the token call can fix.
        if (accountId.Length == 0 || clientId.Length == 0 || clientSecret.Length == 0)
        {
            throw new ZoomApiException(
                "Zoom connection is missing account id, client id, or client secret (accountId "
                + (accountId.Length == 0 ? "MISSING" : "present")
                + ", clientId " + (clientId.Length == 0 ? "MISSING" : "present")
                + ", clientSecret " + (clientSecret.Length == 0 ? "MISSING" : "present") + ").");
        }

        if (diag is not null)
        {
            // The account id is printed in full; the client id and secret go only through Mask, so
            // the diagnostics never contain the whole secret.
            diag.Add($"Credentials: accountId '{accountId}' ({accountId.Length} chars), clientId {Mask(clientId)}, clientSecret {Mask(clientSecret)}.");

            if (rawAccountId.Length != accountId.Length
                || rawClientId.Length != clientId.Length
                || rawClientSecret.Length != clientSecret.Length)
            {
                // Trimming above hides this from Zoom, but it points at a copy job
                // that picked up surrounding whitespace or a newline off the page.
                diag.Add("WARNING: stored credential values had surrounding whitespace and were trimmed — re-save them without leading/trailing spaces or newlines.");
            }
        }

        // forceRefresh is passed through to the token service, which decides whether a cached
        // token may be reused.
        var token = await _tokens.GetAccessTokenAsync(accountId, clientId, clientSecret, forceRefresh, ct);

        diag?.Add($"Zoom token acquired in {token.AcquireMs}ms (cached: {token.FromCache}), expires {token.ExpiresAt:u}, " +
                  $"granted scopes '{token.GrantedScopes ?? "(not reported)"}'.");

        return new Auth(accountId, clientId, token);
    }

    private HttpRequestMessage Build(HttpMethod method, string url, Auth auth, string? body = null)
    {
        var request = new HttpRequestMessage(method, url);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", auth.Token.AccessToken);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        if (body is not null)
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");

        return request;
    }

    private async Task<ConnectorActionResult> ExecuteAsync(
        ConnectorConnection connection, HttpMethod method, string url, string? body, string successMessage, CancellationToken ct)
    {
        var auth = await AuthAsync(connection, null, false, ct);
        // The body string is captured by the factory, so the retry sends the same payload again.
        using var response = await SendWithRetryAsync(a => Build(method, url, a, body), connection, auth, null, ct);

        if (response.IsSuccessStatusCode)
            return ConnectorActionResult.Ok(successMessage);

        var text = await response.Content.ReadAsStringAsync(ct);
        return ConnectorActionResult.Fail($"Zoom rejected the request ({(int)response.StatusCode}): {Truncate(text)}");
    }

    /// <summary>
    /// Send once, and if Zoom answers 401 drop the cached token and retry exactly
    /// once with a freshly acquired one, rebuilding the request for that attempt.
    ///
    /// A token that was refused before its stated expiry should not be trusted
    /// again. One extra attempt with a forced refresh is safe — it can only repeat
    /// an exchange that would have happened anyway — and bounded, so bad
    /// credentials still fail promptly.
    /// </summary>
    private async Task<HttpResponseMessage> SendWithRetryAsync(Func<Auth, HttpRequestMessage> requestFactory, ConnectorConnection connection, Auth auth, List<string>? diag, CancellationToken ct)
    {
        // The factory is called again for the retry because an HttpRequestMessage cannot be sent
        // twice; the rebuilt request carries the refreshed bearer token.
        using var first = requestFactory(auth);
        var response = await _http.SendAsync(first, ct);

        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            diag?.Add("First attempt returned 401; dropping the cached token and retrying once with a fresh one.");

            // The 401 response is disposed before retrying so its connection is released; the
            // caller only ever owns the response that is returned.
            response.Dispose();
            _tokens.Invalidate(auth.AccountId, auth.ClientId);

            // The refreshed Auth is used only for this one request; callers that paginate keep
            // passing their original Auth, so each later page may 401 and refresh again.
            var refreshed = await AuthAsync(connection, diag, forceRefresh: true, ct);
            using var retry = requestFactory(refreshed);
            // The retry's response is returned whatever its status, so a second 401 reaches the
            // caller and there is never a third attempt.
            return await _http.SendAsync(retry, ct);
        }

        return response;
    }

    /// <summary>
    /// The recognised 400/401/403/429 causes of a status call, as diagnostics. This
    /// is deliberately advisory, so each line is a probable cause, not a certainty.
    /// </summary>
    private static IEnumerable<string> Interpret(int status, string body, Auth auth)
    {
        // A success status produces no advice lines at all.
        if (status >= 200 && status < 300) yield break;

        var scopes = auth.Token.GrantedScopes;
        // If Zoom did not report any scopes, this check is skipped rather than guessing that a
        // scope is missing.
        if (scopes is not null && !scopes.Contains("user:read", StringComparison.OrdinalIgnoreCase))
        {
            yield return "LIKELY CAUSE: the granted scopes do not include a user read scope. " +
                         "Add 'user:read:admin' (and 'user:write:admin' for lifecycle actions) to the Server-to-Server OAuth app in the Zoom App Marketplace, then re-activate the app.";
        }

        if (status == 400 && body.Contains("account", StringComparison.OrdinalIgnoreCase))
        {
            yield return "A 400 from the token step usually means the Account ID is wrong. It is the Account ID shown on the Server-to-Server OAuth app's own page in the Zoom App Marketplace, not the account name or the vanity URL.";
        }
        if (status == 401)
        {
            yield return "A 401 after the retry means the credential itself was rejected — check the client secret has not been regenerated, and that the app is still activated in the Zoom App Marketplace.";
        }
        if (status == 403)
        {
            yield return "A 403 means the app authenticated but is not permitted to do this. The app owner must hold an admin role in Zoom; scopes are silently stripped when the owner is not an admin.";
        }
        if (status == 429)
        {
            yield return "Zoom throttled the request; this is not a credential problem — retry later.";
        }
    }

    private static string VendorTrace(HttpResponseMessage response)
    {
        var vendor = new List<string>();
        foreach (var name in new[] { "x-zm-trackingid", "X-RateLimit-Category", "X-RateLimit-Remaining", "Retry-After" })
        {
            if (response.Headers.TryGetValues(name, out var values))
                vendor.Add(name + ": " + string.Join(",", values));
        }
        return vendor.Count == 0 ? "no vendor trace headers" : string.Join("; ", vendor);
    }

    /// <summary>Show that a credential is present and the right shape without exposing it.</summary>
    private static string Mask(string value)
    {
        // Values of 8 characters or fewer show only their first character; longer ones show the
        // first and last four, e.g. a 32-character secret shows 8 of them.
        if (value.Length <= 8) return value.Length == 0 ? "(empty)" : value[..1] + "***";
        return value[..4] + "..." + value[^4..];
    }

    /// <summary>
    /// Walk every page of a list endpoint, yielding the items of
    /// <paramref name="arrayProperty"/>. Ends when Zoom stops returning a
    /// next_page_token, when a page is empty, or at <see cref="ZoomOptions.MaxPages"/>.
    /// </summary>
    private async IAsyncEnumerable<JsonElement> PaginateAsync(
        ConnectorConnection connection, Auth auth, string resource, string arrayProperty,
        int pageSize, string? query, [EnumeratorCancellation] CancellationToken ct)
    {
        // An empty token means "first page"; no next_page_token parameter is sent until Zoom
        // returns one.
        var nextPageToken = string.Empty;
        var page = 0;

        while (true)
        {
            var url = $"{_options.ApiBaseUrl}/{resource}?page_size={pageSize}";
            if (!string.IsNullOrEmpty(query)) url += "&" + query;
            // The token is escaped because it is opaque and may contain characters that are not
            // safe in a query string.
            if (nextPageToken.Length > 0) url += "&next_page_token=" + Uri.EscapeDataString(nextPageToken);

            var items = new List<JsonElement>();
            using (var response = await SendWithRetryAsync(a => Build(HttpMethod.Get, url, a), connection, auth, null, ct))
            {
                var body = await response.Content.ReadAsStringAsync(ct);

                if (!response.IsSuccessStatusCode)
                    throw new ZoomApiException($"Zoom {resource} request failed ({(int)response.StatusCode}): {Truncate(body)}");

                using var document = JsonDocument.Parse(body);
                var root = document.RootElement;

                // Clone the page's items before yielding: the JsonElements are only
                // valid while 'document' is alive, and it is disposed before the
                // items are handed out.
                if (root.TryGetProperty(arrayProperty, out var array) && array.ValueKind == JsonValueKind.Array)
                {
                    // Clone copies each element out of the document's pooled buffers so it
                    // outlives the document.
                    foreach (var item in array.EnumerateArray()) items.Add(item.Clone());
                }

                // A missing or non-string next_page_token reads as empty, which ends the walk once
                // this page's items are yielded.
                nextPageToken = GetString(root, "next_page_token") ?? string.Empty;
            }

            // Items are yielded only after the response and document are disposed, so no HTTP
            // response stays open while the caller processes a page.
            foreach (var item in items) yield return item;

            // A page with no items ends the walk even if a token came back, so a token that keeps
            // repeating with empty pages cannot loop forever.
            if (nextPageToken.Length == 0 || items.Count == 0) yield break;
            // MaxPages bounds the total pages per walk; when it is reached, the remaining items
            // are silently left out rather than reported as an error.
            if (++page >= _options.MaxPages) yield break;
        }
    }

    #endregion

    #region Body and element helpers

    private static Dictionary<string, object?> BuildUserInfo(string email, int type, string? firstName, string? lastName)
    {
        // Names are only sent when they were given.
        var info = new Dictionary<string, object?>
        {
            ["email"] = email,
            ["type"] = type,
        };
        // Blank names are left out rather than sent as empty strings.
        if (!string.IsNullOrWhiteSpace(firstName)) info["first_name"] = firstName;
        if (!string.IsNullOrWhiteSpace(lastName)) info["last_name"] = lastName;
        return info;
    }

    private static string? GetString(JsonElement element, string property)
        => element.TryGetProperty(property, out var value) && value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;

    /// <summary>
    /// Numbers that do not fit in Int32, decimals and non-numeric strings all come back as null
    /// rather than throwing.
    /// </summary>
    private static int? GetInt(JsonElement element, string property)
    {
        if (!element.TryGetProperty(property, out var value)) return null;
        return value.ValueKind switch
        {
            JsonValueKind.Number when value.TryGetInt32(out var n) => n,
            JsonValueKind.String when int.TryParse(value.GetString(), out var n) => n,
            _ => null,
        };
    }

    private static DateTime? GetDate(JsonElement element, string property)
    {
        var text = GetString(element, property);
        if (string.IsNullOrWhiteSpace(text)) return null;
        // A timestamp without an offset is assumed to be UTC, and any offset is converted, so the
        // result is always UTC.
        return DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out var dt)
            ? dt
            : null;
    }

    /// <summary>
    /// This caps response bodies at 500 characters so a large error page cannot swamp a message or
    /// diagnostic.
    /// </summary>
    private static string Truncate(string value) => value.Length <= 500 ? value : value[..500];

    #endregion

    #region Internal types

    /// <summary>Shape of one account as read from Zoom.</summary>
    internal sealed record ZoomUser(
        string Id,
        string Email,
        string? FirstName,
        string? LastName,
        int Type,
        string? Status,
        DateTime? LastLoginTime);

    internal sealed record ZoomCallingPlan(int Type, string Name);

    internal sealed record ZoomPhoneUser(
        string Id,
        string Email,
        IReadOnlyList<ZoomCallingPlan> CallingPlans);

    private readonly record struct Auth(string AccountId, string ClientId, ZoomAccessToken Token);

    #endregion
}
