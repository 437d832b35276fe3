using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using TalleRex.Connectors.Base.Models;

namespace TalleRex.Connectors.Keeper.Api;

/// <summary>
/// Keeper Enterprise via SCIM 2.0 — provisioning, deprovisioning and lock <em>state</em>.
///
/// This client deliberately does <b>not</b> read or write vault records, folders or shares;
/// it only manages the accounts themselves.
///
/// Every call is scoped to the node id named on the connection, so the token can only ever see
/// and change that one node's people.
///
/// Reference: https://docs.keeper.io/en/keeperpam/commander-cli/service-mode-commands-and-options/user-provisioning-with-scim
/// </summary>
public sealed class KeeperScimClient
{
    internal const string AccountTransferNote =
        "NOTE: TalleRex locks a departing person's Keeper vault but cannot hand its contents to "
        + "anybody. Company credentials only that person held can be recovered only if Keeper's "
        + "account transfer policy was enabled for the person's role before they left; an administrator "
        + "then transfers the vault in the Keeper Admin Console. Without that policy those credentials "
        + "are lost.";

    private const string ScimUserSchema = "urn:ietf:params:scim:schemas:core:2.0:User";

    private const string ScimPatchSchema = "urn:ietf:params:scim:api:messages:2.0:PatchOp";

    // Large pages, so an ordinary node comes back in a single request.
    private const int PageSize = 1000;

    // A cap on pages, so a listing that never ends cannot loop forever.
    private const int MaxPages = 100;

    private readonly HttpClient _http;

    // Only a handful of users are named in a diagnosis: enough for an administrator to confirm
    // they connected to the right node, not a dump of the company in somebody's logs.
    private const int SampleSize = 3;

    // Keeper's address where a setting gives one (Connectors:Keeper:BaseUrl); else the region's own host.
    private readonly string? _baseUrl;

    public KeeperScimClient(HttpClient httpClient, string? baseUrl = null) => (_http, _baseUrl) = (httpClient, baseUrl);

    /// <summary>
    /// The SCIM base for the connection's host and node.
    /// </summary>
    private string BaseUrl(ConnectorConnection connection) =>
        Host(connection) + "/api/rest/scim/v2/" + Uri.EscapeDataString(NodeId(connection));

    /// <summary>The connection's region is checked whichever address is used.</summary>
    private string Host(ConnectorConnection connection)
    {
        var host = "https://" + KeeperSecretKeys.Host(connection);
        return string.IsNullOrWhiteSpace(_baseUrl) ? host : _baseUrl.TrimEnd('/');
    }

    /// <summary>
    /// The node id to scope to. When the whole SCIM endpoint URL was pasted, the id is the segment
    /// after "/scim/v2/"; otherwise the value is taken as given.
    /// </summary>
    internal static string NodeId(ConnectorConnection connection)
    {
        // Trailing slashes are removed first, so a pasted URL ending in "/scim/v2/123/" still
        // yields "123" rather than an empty segment.
        var reference = (connection.ExternalOrgId ?? string.Empty).Trim().TrimEnd('/');
        var index = reference.IndexOf("/scim/v2/", StringComparison.OrdinalIgnoreCase);
        // Only the first segment after "/scim/v2/" is kept, so anything pasted after the node id
        // is dropped. The match ignores case.
        var node = index >= 0
            ? reference[(index + "/scim/v2/".Length)..].Split('/')[0]
            : reference;
        // An empty node would make BaseUrl point at the bare SCIM root, so it is refused before
        // any request is built.
        if (node.Length == 0)
        {
            throw new KeeperApiException(
                "This Keeper connection has no Node ID. Enter the node id from the SCIM Endpoint URL "
                + "Keeper shows next to the token.");
        }

        return node;
    }

    /// <summary>
    /// The token, read from its credential key and trimmed (admin-shown, never minted).
    ///
    /// Whitespace is a common way a SCIM configuration goes wrong: a token pasted with a trailing
    /// newline. The stored value is left alone, because the trimmed token is what is sent; the
    /// diagnostics flag the difference so it can be fixed on the connection's credential form.
    /// </summary>
    private static string Token(ConnectorConnection connection, List<string>? diag)
    {
        var raw = connection.Secret("token");
        // The trimmed value is what goes into the Authorization header. Comparing lengths
        // afterwards is how surrounding whitespace is detected.
        var token = raw.Trim();
        if (token.Length == 0)
        {
            throw new KeeperApiException(
                "This Keeper connection has no token stored. Add the SCIM provisioning token from the "
                + "Keeper Admin Console on the connection.");
        }

        // Only a masked form and the length are written. The full token never appears in
        // diagnostics.
        diag?.Add(
            $"Credential: token {Mask(token)} ({token.Length} chars).");
        if (raw.Length != token.Length)
        {
            diag?.Add(
                "WARNING: the stored token had surrounding whitespace and was trimmed — re-save it without "
                + "leading or trailing spaces or newlines.");
        }

        return token;
    }

    /// <summary>
    /// One SCIM request. The response body is parsed as JSON when it is JSON; callers decide
    /// what the status code means.
    /// </summary>
    private async Task<ScimResponse> ScimAsync(
        ConnectorConnection connection,
        HttpMethod method,
        string path,
        string? body,
        CancellationToken ct)
    {
        // Passing no diagnostics list means token warnings are raised only by PingAsync, not on
        // every call.
        var token = Token(connection, diag: null);
        var url = BaseUrl(connection) + "/" + path.TrimStart('/');

        using var response = await SendWithRetryAsync(() => Build(method, url, token, body), ct);
        // The body is read before the response is disposed by the caller's using, so error details
        // are captured even on failure statuses.
        var raw = await response.Content.ReadAsStringAsync(ct);

        JsonElement? json = null;
        if (!string.IsNullOrWhiteSpace(raw))
        {
            try
            {
                // Clone detaches the root element from the pooled document, so the JsonElement
                // stays valid after the using block disposes it.
                using var document = JsonDocument.Parse(raw);
                json = document.RootElement.Clone();
            }
            catch (JsonException)
            {
                // Not JSON — leave Json null and let the status code carry the meaning.
            }
        }

        return new ScimResponse(response.StatusCode, json, raw);
    }

    /// <summary>
    /// RFC 7644 errors usually carry a human sentence in <c>detail</c>; it is prefixed with the
    /// status code. Otherwise the raw body, shortened, stands in for it.
    /// </summary>
    private static string DescribeScim(ScimResponse response)
    {
        var code = $"({(int)response.Status})";
        // When detail is present, a trailing period is removed so callers can append their own
        // sentence. For example, "(409) User exists." becomes "(409) User exists".
        if (response.Json is { } json && GetString(json, "detail") is { } detail)
        {
            return code + " " + detail.TrimEnd().TrimEnd('.');
        }

        // Raw bodies are capped at 500 characters by Truncate, so an HTML error page does not
        // flood the message.
        return string.IsNullOrWhiteSpace(response.Raw) ? (code + " (empty response)") : (code + " " + Truncate(response.Raw));
    }

    private static HttpRequestMessage Build(HttpMethod method, string url, string token, string? body = null)
    {
        var request = new HttpRequestMessage(method, url);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/scim+json"));
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        if (body != null)
        {
            request.Content = new StringContent(body, Encoding.UTF8, "application/scim+json");
        }

        return request;
    }

    private static readonly JsonSerializerOptions ScimJson = new() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

    private async Task<HttpResponseMessage> SendWithRetryAsync(
        Func<HttpRequestMessage> requestFactory, CancellationToken ct)
    {
        // The factory builds a fresh request for each attempt, because SendOnceAsync disposes the
        // request it was given, and a sent HttpRequestMessage cannot be sent again.
        var response = await SendOnceAsync(requestFactory(), ct);
        // Only one retry is made, and only on a 429 whose wait RetryAfter accepts. A second 429,
        // or a longer wait, goes back to the caller as it is.
        if (response.StatusCode == HttpStatusCode.TooManyRequests && RetryAfter(response) is { } wait)
        {
            // The throttled response is disposed before waiting, so its connection is not held for
            // the length of the delay.
            response.Dispose();
            await Task.Delay(wait, ct);
            response = await SendOnceAsync(requestFactory(), ct);
        }

        return response;
    }

    /// <summary>
    /// Takes ownership of the request and disposes it once the response has come back.
    /// </summary>
    private async Task<HttpResponseMessage> SendOnceAsync(HttpRequestMessage request, CancellationToken ct)
    {
        // Disposing the request after SendAsync completes is fine, because the response's content
        // belongs to the response, not the request.
        using (request)
        {
            return await _http.SendAsync(request, ct);
        }
    }

    /// <summary>
    /// The longest Retry-After worth waiting for on a 429. A longer wait is not sat through:
    /// the throttled response is returned instead.
    /// </summary>
    private static readonly TimeSpan ThrottleRetryMaxWait = TimeSpan.FromSeconds(30);

    // What to wait when Retry-After is absent or already past.
    private static readonly TimeSpan ThrottleRetryFallback = TimeSpan.FromSeconds(5);

    private static TimeSpan? RetryAfter(HttpResponseMessage response)
    {
        var header = response.Headers.RetryAfter;
        // Delta wins over Date. With no header at all the fallback is used. A Date already in the
        // past gives a zero or negative wait, which is replaced just below.
        var wait = header?.Delta
                   ?? ((header?.Date is { } date) ? date - DateTimeOffset.UtcNow : ThrottleRetryFallback);
        if (wait <= TimeSpan.Zero)
        {
            wait = ThrottleRetryFallback;
        }

        // Anything over ThrottleRetryMaxWait returns null, which tells the caller not to retry.
        // For example, a Retry-After of 45s is handed back at once, while 20s is waited out.
        return wait <= ThrottleRetryMaxWait ? wait : null;
    }

    /// <summary>RFC 7644 list responses put matches under "Resources"; absent means none.</summary>
    private static List<JsonElement> Resources(JsonElement json)
    {
        if (!json.TryGetProperty("Resources", out var resources) ||
            resources.ValueKind != JsonValueKind.Array)
        {
            return [];
        }

        return resources.EnumerateArray().Where(r => r.ValueKind == JsonValueKind.Object).ToList();
    }

    /// <summary>
    /// A response counts as carrying a user only if it is a JSON object with a non-empty string id.
    /// Anything else sends the caller to a lookup.
    /// </summary>
    private static KeeperUser? UserFrom(ScimResponse response) =>
        response.Json is { ValueKind: JsonValueKind.Object } json && GetString(json, "id") is { Length: > 0 }
            ? ParseUser(json)
            : null;

    private static KeeperUser ParseUser(JsonElement user)
    {
        user.TryGetProperty("name", out var name);
        user.TryGetProperty("meta", out var meta);

        // userName is supposed to be the login, but accept the primary e-mail entry when it is not
        // an address.
        var userName = GetString(user, "userName");
        // A userName containing '@' is used as the email. Otherwise PrimaryEmail decides, and it
        // can return an empty string, which callers count as "without email".
        var email = userName is { } login && login.Contains('@') ? login : PrimaryEmail(user);

        return new KeeperUser(
            Id: GetString(user, "id") ?? string.Empty,
            Email: email,
            FirstName: NullIfEmpty(GetString(name, "givenName")),
            LastName: NullIfEmpty(GetString(name, "familyName")),
            IsLocked: user.TryGetProperty("active", out var active) && IsFalse(active),
            ExternalId: NullIfEmpty(GetString(user, "externalId")),
            CreatedAt: ParseDate(GetString(meta, "created")));
    }

    /// <summary>
    /// <c>active</c> arrives as a JSON boolean, or as the string "false".
    /// </summary>
    private static bool IsFalse(JsonElement value) =>
        value.ValueKind == JsonValueKind.False
        || (value.ValueKind == JsonValueKind.String &&
            string.Equals(value.GetString(), "false", StringComparison.OrdinalIgnoreCase));

    private static string PrimaryEmail(JsonElement user)
    {
        if (!user.TryGetProperty("emails", out var emails) || emails.ValueKind != JsonValueKind.Array)
        {
            return string.Empty;
        }

        string? first = null;
        // The first entry marked primary with a string value wins. Otherwise the first entry with
        // any value is used. For example, entries [b, a(primary)] give a.
        foreach (var entry in emails.EnumerateArray())
        {
            var value = GetString(entry, "value");
            if (entry.ValueKind == JsonValueKind.Object &&
                entry.TryGetProperty("primary", out var primary) &&
                primary.ValueKind == JsonValueKind.True &&
                value != null)
            {
                return value;
            }

            // A null value is skipped here, because ??= only assigns while first is still null.
            first ??= value;
        }

        return first ?? string.Empty;
    }

    /// <summary>Parsed as UTC; a value without a zone is taken to be UTC.</summary>
    private static DateTime? ParseDate(string? raw) =>
        DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var value)
            ? value
            : null;

    private static string? GetString(JsonElement element, string property) =>
        element.ValueKind == JsonValueKind.Object &&
        element.TryGetProperty(property, out var value) &&
        value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;

    private static string? NullIfEmpty(string? value) => string.IsNullOrWhiteSpace(value) ? null : value;

    /// <summary>Enough of a secret to recognise it, never the whole of it.</summary>
    private static string Mask(string value) =>
        value.Length switch
        {
            0 => "(empty)",
            <= 12 => value[..1] + "***",
            _ => value[..4] + "…" + value[^4..],
        };

    private static string Truncate(string value, int max = 500) =>
        value.Length > max ? value[..max] + "…" : value;

    // ----- The four low-level operations -------------------------------------------------------

    private readonly record struct ScimResponse(HttpStatusCode Status, JsonElement? Json, string Raw)
    {
        /// <summary>
        /// Any 2xx is success, including a 204 with no body. Callers then fall back to a lookup,
        /// because Json is null.
        /// </summary>
        public bool IsSuccess => (int)Status is >= 200 and < 300;
    }

    /// <summary>
    /// Active and locked users, paginated with startIndex/count.
    ///
    /// When Keeper reports totalResults, the loop runs until it is passed — a short page is
    /// <em>not</em> a reason to stop, because a server that caps a page below the count requested
    /// would otherwise silently truncate the report. Without totalResults, a short page ends it.
    /// </summary>
    internal async Task<IReadOnlyList<KeeperUser>> ListUsersAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        var users = new List<KeeperUser>();
        var startIndex = 1;
        for (var page = 0; page < MaxPages; page++)
        {
            var probe = await ScimAsync(
                connection, HttpMethod.Get,
                $"Users?startIndex={startIndex}&count={PageSize}", null, ct);
            // A non-object body counts as a failure even on a 2xx, because a listing with no
            // totalResults or Resources to read cannot be paged.
            if (!probe.IsSuccess || probe.Json is not { ValueKind: JsonValueKind.Object } listing)
            {
                throw new KeeperApiException("Keeper SCIM user list failed " + DescribeScim(probe));
            }

            var items = Resources(listing);
            users.AddRange(items.Select(ParseUser));
            // startIndex advances by the number of items actually returned, not by PageSize, so a
            // server that caps pages lower is still walked without gaps.
            startIndex += items.Count;

            // With totalResults present, the loop ends only once startIndex has moved past it. For
            // example, totalResults of 2500 with pages of 1000 stops after the third page, when
            // startIndex reaches 2501.
            var done = listing.TryGetProperty("totalResults", out var total) && total.TryGetInt32(out var count)
                ? startIndex > count
                : items.Count < PageSize;
            // An empty page can only happen at the same bound; never loop on it.
            if (items.Count == 0 || done)
            {
                return users;
            }
        }

        // This is reached only after MaxPages full pages without the end being signalled.
        // Returning a partial list instead would under-report the node.
        throw new KeeperApiException(
            $"Keeper SCIM kept returning users after {MaxPages} pages of {PageSize}; the listing was abandoned.");
    }

    /// <summary>
    /// One user by id, or — when the value contains an '@' — by e-mail, matched against the full
    /// listing.
    /// </summary>
    internal async Task<KeeperUser?> FindUserAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, CancellationToken ct = default)
    {
        var target = externalUserIdOrEmail.Trim();
        if (target.Length == 0)
        {
            throw new KeeperApiException("No Keeper user id or email address was given.");
        }

        if (target.Contains('@'))
        {
            var users = await ListUsersAsync(connection, ct);
            // Looking up by email reads the whole node, because the match is done locally and
            // ignores case. The cost grows with the size of the node.
            return users.FirstOrDefault(u => u.Email.Equals(target, StringComparison.OrdinalIgnoreCase));
        }

        var response = await ScimAsync(connection, HttpMethod.Get, "Users/" + Uri.EscapeDataString(target), null, ct);
        // A 404 means the id does not exist in this node, which is a normal "not found" rather
        // than an error.
        if (response.Status == HttpStatusCode.NotFound)
        {
            return null;
        }

        if (!response.IsSuccess || response.Json is not { ValueKind: JsonValueKind.Object } user)
        {
            throw new KeeperApiException(
                "Keeper SCIM lookup of '" + target + "' failed " + DescribeScim(response));
        }

        return ParseUser(user);
    }

    /// <summary>
    /// Creates an account. Keeper emails the recipient to accept; the vault only exists once they
    /// do and set a master password — until then the account reads as "invited", and that is a
    /// success for our purposes too, because the account is the thing provisioning manages.
    ///
    /// The 201 body is itself a SCIM 2.0 User, so the id normally comes straight from it; only
    /// when it does not is the account looked up by e-mail address.
    /// </summary>
    internal async Task<(ConnectorActionResult Result, bool CreatedSoCacheId)> CreateUserAsync(
        ConnectorConnection connection, string email, string firstName, string lastName, CancellationToken ct = default)
    {
        // The local part of the address stands in for any name that was not given.
        var local = email.Split('@')[0];

        // Keep givenName and familyName apart whenever both were supplied, and fall back to
        // the local part of the address only for a name that was genuinely given nowhere.
        var givenName = NullIfEmpty(firstName)?.Trim();
        var familyName = NullIfEmpty(lastName)?.Trim();
        // displayName is built only from names that were actually supplied, before the local-part
        // fallback below fills in the name object.
        var displayName = string.Join(" ", new[] { givenName, familyName }.Where(n => n != null));

        givenName ??= local;
        familyName ??= local;

        // `active` is sent explicitly, so a newly created account is meant to be usable.
        var body = JsonSerializer.Serialize(new
        {
            schemas = new[] { ScimUserSchema },
            userName = email,
            displayName = displayName.Length > 0 ? displayName : email,
            // The person's name goes in the name object, so the account carries more than the login.
            name = new { givenName, familyName },
            emails = new[] { new { value = email, primary = true } },
            active = true,
        }, ScimJson);

        var response = await ScimAsync(connection, HttpMethod.Post, "Users", body, ct);
        if (response.Status == HttpStatusCode.Conflict)
        {
            return (ConnectorActionResult.Fail(
                $"Keeper reports that '{email}' is already in use {DescribeScim(response)}. A Keeper address is "
                + "unique across all of Keeper, so the person may already be a member of another node or of "
                + "another Keeper Enterprise account that this token cannot see. Move them into this node in "
                + "the Keeper Admin Console, then retry."), true);
        }

        if (response.Status == HttpStatusCode.PreconditionRequired)
        {
            return (ConnectorActionResult.Fail(
                $"Keeper refused to create '{email}' because there are no free Keeper licences {DescribeScim(response)}. "
                + "Add licences to this Keeper organization — for a managed company, allocate more in the Keeper BRILALIN Console — "
                + "or lock somebody who has left."), false);
        }

        if (response.Status == HttpStatusCode.PreconditionFailed)
        {
            // Keeper only admits SCIM creations on email domains it has reserved to the organization.
            var domain = email.Split('@')[^1];
            return (ConnectorActionResult.Fail(
                $"Keeper refused to create '{email}' {DescribeScim(response)}. Keeper creates people through SCIM "
                + $"only on email domains reserved to this Keeper organization, and '{domain}' is not. "
                + "The Keeper administrator can ask Keeper to reserve it (public domains such as gmail.com cannot "
                + "be reserved); until then add the person in the Keeper Admin Console and TalleRex will lock "
                + "and unlock them."), false);
        }

        if (!response.IsSuccess)
        {
            return (ConnectorActionResult.Fail($"Keeper refused to create '{email}' {DescribeScim(response)}."), false);
        }

        // The 201 carries the account as Keeper created it — including `id`.
        var user = UserFrom(response) ?? await FindUserAsync(connection, email, ct);
        if (user == null)
        {
            return (ConnectorActionResult.Fail(
                $"Keeper accepted '{email}' {DescribeScim(response)} but the account cannot be found in node {NodeId(connection)}. Check the Keeper Admin Console."), false);
        }

        return (ConnectorActionResult.Ok(
            $"Invited '{email}' to Keeper. Keeper emails them to accept; their vault exists only once they do "
            + "and set a master password, and until then the account shows as invited in the Admin Console.",
            user.Id), false);
    }

    /// <summary>
    /// Enable/disable both map onto the single SCIM attribute <c>active</c>
    /// (RFC 7644 §3.5.2 PATCH), so they are the same write with the opposite value.
    /// </summary>
    internal async Task<(ConnectorActionResult Result, bool CreatedSoCacheId)> SetActiveAsync(
        ConnectorConnection connection, KeeperUser user, bool active, CancellationToken ct = default)
    {
        // The PATCH body sets only active, so the other attributes are left untouched. It is
        // serialized without ScimJson because no field is null.
        var body = JsonSerializer.Serialize(new
        {
            schemas = new[] { ScimPatchSchema },
            Operations = new[]
            {
                new
                {
                    op = "replace",
                    path = "active",
                    value = active,
                },
            },
        });

        var response = await ScimAsync(connection, HttpMethod.Patch, "Users/" + Uri.EscapeDataString(user.Id), body, ct);
        var verb = active ? "unlock" : "lock";
        if (!response.IsSuccess)
        {
            return (ConnectorActionResult.Fail(
                $"Keeper refused to {verb} '{user.Email}' {DescribeScim(response)}", user.Id), false);
        }

        // Read the state back: from the response when it carries the user, otherwise by id.
        var confirmed = UserFrom(response) ?? await FindUserAsync(connection, user.Id, ct);
        if (confirmed == null)
        {
            // Keeper accepted the PATCH but the account cannot be found. For an unlock that is a
            // failure; for a lock an absent account is already inactive.
            return active
                ? (ConnectorActionResult.Fail(
                    $"Keeper accepted the request to unlock '{user.Email}' but the account can no longer be found "
                    + $"in node {NodeId(connection)}. Check it in the Keeper Admin Console.",
                    user.Id), false)
                : (ConnectorActionResult.Ok(string.Empty), true);
        }

        // IsLocked equal to the requested active means the state did not change. For example, an
        // unlock (active true) that still reads locked.
        if (confirmed.IsLocked == active)
        {
                return (ConnectorActionResult.Fail(
                    $"Keeper accepted the request to {verb} '{user.Email}' but the account is still {(active ? "locked" : "unlocked")}. {(active ? "Unlock" : "Lock")} it in the Keeper Admin Console.",
                    user.Id), false);
        }

        return (ConnectorActionResult.Ok(string.Empty, user.Id), false);
    }

    // ----- Public connector operations ---------------------------------------------------------

    /// <summary>
    /// Tests the connection with the SCIM bearer token: a one-user probe, then the whole listing,
    /// summarised for the administrator. Only this bearer token is used; there is no device
    /// registration or vault decryption.
    /// </summary>
    public async Task<ConnectorActionResult> PingAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        var diag = new List<string>();
        try
        {
            // This call is made for its diagnostics and its empty-token check. The token itself is
            // fetched again inside each request.
            Token(connection, diag);
            var host = Host(connection);
            var node = NodeId(connection);
            diag.Add($"Endpoint: {host}/api/rest/scim/v2/{node}.");

            // startIndex is 1-based, and count=1 so the probe is cheap on big nodes.
            var probe = await ScimAsync(connection, HttpMethod.Get, "Users?startIndex=1&count=1", null, ct);
            diag.Add($"Probe: GET Users answered {(int)probe.Status}.");
            if (!probe.IsSuccess)
            {
                return ConnectorActionResult
                    .Fail(ExplainProbeFailure(probe, host, node))
                    .WithDiagnostics(diag);
            }

            // Only the listing is timed, so the figure reflects reading the node and not the
            // probe.
            var watch = Stopwatch.StartNew();
            var users = await ListUsersAsync(connection, ct);
            watch.Stop();

            var locked = users.Count(u => u.IsLocked);
            var linked = users.Count(u => u.ExternalId != null);
            var withoutEmail = users.Count(u => u.Email.Length == 0);

            diag.Add(
                $"Users: {users.Count} readable in {watch.ElapsedMilliseconds}ms — {users.Count - locked} active or "
                + $"invited, {locked} locked; {linked} carry an externalId.");

            // Findings an administrator should act on go in both the summary and the diagnostics.
            var notes = new List<string>();
            // The nudge is skipped on read-only connections, because there TalleRex already
            // changes nobody.
            if (linked > 0 && !KeeperSettingKeys.IsReadOnly(connection))
            {
                var nudge =
                    $"{linked} of the {users.Count} Keeper accounts in this node carry an identity "
                    + "provider's external id, which suggests Microsoft Entra ID, Okta or another system "
                    + "already provisions this node. If so, turn on \"Accounts are provisioned by another "
                    + "system\" on the connection so TalleRex does not lock or unlock people that system "
                    + "manages.";
                notes.Add(nudge);
                diag.Add("WARNING: " + nudge);
            }

            if (withoutEmail > 0)
            {
                var missing =
                    $"{withoutEmail} account(s) came back without an email address, so they "
                    + "cannot be matched to TalleRex users.";
                notes.Add(missing);
                diag.Add("WARNING: " + missing);
            }

            notes.Add(AccountTransferNote);

            // The sample is sorted so the same addresses appear on every test of an unchanged
            // node. Accounts without an email are left out.
            var sample = users
                .Where(u => u.Email.Length > 0)
                .OrderBy(u => u.Email, StringComparer.OrdinalIgnoreCase)
                .Take(SampleSize)
                .Select(u => u.Email)
                .ToList();

            // An empty node is still reported as a success, with a warning to confirm that this is
            // the right node.
            var found = users.Count == 0
                ? "the node has no users yet. Make sure this is the node the customer's people will be in — the token is tied to one node."
                : $"{users.Count} user(s) ({users.Count - locked} active or invited, {locked} locked)"
                  + (sample.Count > 0 ? ", e.g. " + string.Join(", ", sample) : string.Empty)
                  + ". Check these are this customer's people — the token is tied to one node.";

            var readState = KeeperSettingKeys.IsReadOnly(connection)
                ? " The connection is read-only: TalleRex reports on this node but does not "
                  + "create, lock or unlock anybody."
                : string.Empty;

            var summary = $"Keeper connection succeeded against node {node} at {host}: {found}{readState} "
                          + string.Join(" ", notes);

            return ConnectorActionResult.Ok(summary).WithDiagnostics(diag);
        }
        catch (KeeperApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message).WithDiagnostics(diag);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            diag.Add("Request did not complete: " + ex.GetType().Name + ": " + ex.Message);
            return ConnectorActionResult
                .Fail("Keeper connection failed before a response was received: " + ex.Message)
                .WithDiagnostics(diag);
        }
    }

    private static string ExplainProbeFailure(ScimResponse probe, string host, string node)
    {
        var detail = DescribeScim(probe);
        return probe.Status switch
        {
            HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden =>
                $"Keeper refused the token for node {node} at {host} {detail}. Either the token is wrong "
                + "or was regenerated, it was issued for a different node, or the Keeper organization is in "
                + "another region. Generate a new token on the node's SCIM provisioning method and check the "
                + "Keeper region.",
            HttpStatusCode.NotFound =>
                $"Keeper has no SCIM node {node} at {host} {detail}. Check the Node ID against the end of "
                + "the SCIM Endpoint URL Keeper shows, and the Keeper region against its domain.",
            _ => $"Keeper SCIM refused the request {detail}.",
        };
    }

    internal sealed record KeeperUser(
        string Id,
        string Email,
        string? FirstName,
        string? LastName,
        bool IsLocked,
        string? ExternalId,
        DateTime? CreatedAt);
}
