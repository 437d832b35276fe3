using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Slack.Configuration;

namespace TalleRex.Connectors.Slack.Api;

/// <summary>
/// Slack's two HTTP surfaces behind one typed client.
///
/// <para>
/// The Web API is an RPC on which every method's arguments are sent to an endpoint named
/// after the method. Everything in it returns <c>{"ok": true}</c> or
/// <c>{"ok": false, "error": "…"}</c> at HTTP 200, so success and failure are decided in the
/// body, never the status line.
/// </para>
/// <para>
/// SCIM is the RESTful side: real HTTP verbs, real resource paths, real status codes. It runs
/// on a different base address from the Web API's, with the same bearer token.
/// </para>
/// </summary>
public sealed class SlackApiClient
{
    /// <summary>
    /// The SCIM core user schema.
    /// </summary>
    private const string ScimUserSchema = "urn:ietf:params:scim:schemas:core:2.0:User";

    private const string ScimPatchSchema = "urn:ietf:params:scim:api:messages:2.0:PatchOp";

    private const string ScimGuestSchema = "urn:ietf:params:scim:schemas:extension:slack:guest:2.0:User";

    /// <summary>
    /// Usernames sent to SCIM are kept to at most 21 characters, suffix included.
    /// </summary>
    private const int MaxUserNameLength = 21;

    private const string BotEmailDomain = "@slack-bots.com";

    /// <summary>
    /// The largest page size used for <c>admin.teams.list</c>.
    /// </summary>
    private const int TeamsMaxPageSize = 100;

    private static readonly JsonSerializerOptions ScimJson = new()
    {
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
    };

    private readonly SlackOptions _options;
    private readonly HttpClient _http;

    public SlackApiClient(HttpClient httpClient, Microsoft.Extensions.Options.IOptions<SlackOptions> options)
    {
        _http = httpClient;
        _options = options.Value;
    }

    /// <summary>
    /// The scopes Slack granted the last token, from the <c>X-OAuth-Scopes</c> response
    /// header. Null until a request has been made. Internal because it describes the probe
    /// in flight and is only meaningful to it.
    /// </summary>
    internal string? GrantedScopes { get; private set; }

    /// <summary>
    /// Reads and trims the stored token, refusing an empty one.
    ///
    /// <paramref name="diag"/> records what was actually sent, masked, so the operator
    /// can see the credential that was used without seeing it.
    /// </summary>
    private static string Token(ConnectorConnection connection, List<string>? diag)
    {
        string raw = connection.Secret("token");
        string token = raw.Trim();
        if (token.Length == 0)
        {
            throw new SlackApiException(
                "This Slack connection has no token stored. Add the Slack app's User OAuth Token " +
                "(it begins 'xoxp-') on the connection.");
        }

        diag?.Add($"Credential: token {Mask(token)} ({token.Length} chars).");
        if (raw.Length != token.Length)
        {
            diag?.Add("WARNING: the stored token had surrounding whitespace and was trimmed — " +
                      "re-save it without leading or trailing spaces or newlines.");
        }

        return token;
    }

    /// <summary>
    /// Calls a Web API method, as a GET with a query string or as a form POST.
    /// </summary>
    private async Task<JsonElement> CallAsync(
        ConnectorConnection connection,
        string method,
        IEnumerable<KeyValuePair<string, string>>? args,
        CancellationToken ct,
        bool post = false)
    {
        string token = Token(connection, diag: null);
        // The arguments are materialised once so that both attempts in SendWithRetryAsync send the
        // same pairs, even when the caller passed a lazy sequence.
        var argList = args?.ToList() ?? [];

        using HttpResponseMessage response = await SendWithRetryAsync(() =>
            post
                ? BuildForm(_options.ApiUrl() + "/" + method, token, argList)
                : Build(HttpMethod.Get, _options.ApiUrl() + "/" + method + Query(argList), token),
            ct);

        // The scopes header is captured on every Web API call, success or not, so GrantedScopes
        // reflects the most recent response. SCIM calls do not update it.
        CaptureScopes(response);

        string body = await response.Content.ReadAsStringAsync(ct);

        // With the Web API, a non-2xx status here means a transport-level problem (or a 429 that
        // was not retried), not a method error. Method errors arrive at 200 and are handled below.
        if (!response.IsSuccessStatusCode)
        {
            throw new SlackApiException(
                $"Slack {method} failed ({(int)response.StatusCode}): {Truncate(body)}");
        }

        using JsonDocument document = JsonDocument.Parse(body);
        JsonElement root = document.RootElement;

        // A missing or non-boolean "ok" is treated as a refusal. GetBool is true only for a
        // literal JSON true.
        if (!GetBool(root, "ok"))
        {
            string? error = GetString(root, "error");
            // The raw error code is passed separately from the message, so callers can match on
            // it; AssignToTeamAsync does this for user_already_team_member.
            throw new SlackApiException($"Slack refused {method}: {DescribeWebApiError(root)}", error);
        }

        // The clone is required because the JsonDocument is disposed at the end of this method.
        // Returning the root directly would leave the caller reading pooled memory that has been
        // released.
        return root.Clone();
    }

    /// <summary>
    /// Walks a cursor-paginated list, bounded by <see cref="SlackOptions.MaxPages"/>.
    /// </summary>
    private async IAsyncEnumerable<JsonElement> PaginateAsync(
        ConnectorConnection connection,
        string method,
        [EnumeratorCancellation] CancellationToken ct,
        int maxPageSize = 1000)
    {
        // Slack caps limit per method: 1000 by default here, and 100 for admin.teams.list through
        // TeamsMaxPageSize. A configured PageSize of 0 becomes 1 and 5000 becomes the cap.
        string limit = Math.Clamp(_options.PageSize, 1, maxPageSize).ToString();
        string? cursor = null;
        int pages = 0;

        while (true)
        {
            var args = new List<KeyValuePair<string, string>> { new("limit", limit) };
            if (cursor is not null)
            {
                args.Add(new KeyValuePair<string, string>("cursor", cursor));
            }

            JsonElement json = await CallAsync(connection, method, args, ct);
            yield return json;

            // The cursor lives under response_metadata.next_cursor. Slack sends an empty string,
            // rather than omitting the field, on the last page, so both cases end the walk.
            cursor = json.TryGetProperty("response_metadata", out JsonElement metadata)
                ? GetString(metadata, "next_cursor")
                : null;

            if (string.IsNullOrEmpty(cursor))
            {
                yield break;
            }

            // The counter rises after each yielded page. With MaxPages 3, pages one to three are
            // yielded and the walk then stops, even if Slack offers a further cursor. A MaxPages
            // of zero or less still yields the first page.
            if (++pages >= _options.MaxPages)
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Slack puts its scope surface in a header rather than in the token, so the ping can
    /// name exactly what is missing instead of discovering it call by call.
    /// </summary>
    private void CaptureScopes(HttpResponseMessage response)
    {
        // Only the first header value is kept. It already holds the whole comma-separated list.
        if (response.Headers.TryGetValues("x-oauth-scopes", out IEnumerable<string>? values)
            && values.FirstOrDefault() is { } scopes)
        {
            GrantedScopes = scopes;
        }
    }

    /// <summary>
    /// Names what Slack said about a refused call; for <c>missing_scope</c> also the scope
    /// that was needed and the scopes the token carried.
    /// </summary>
    private static string DescribeWebApiError(JsonElement root)
    {
        string code = GetString(root, "error") ?? "unknown_error";
        string? needed = GetString(root, "needed");
        // Slack adds needed and provided only for missing_scope, so their presence decides the
        // longer message. An absent provided list shows as "nothing".
        return needed is null
            ? code
            : $"{code} (needs '{needed}'; the token has '{GetString(root, "provided") ?? "nothing"}')";
    }

    /// <summary>
    /// A SCIM request, returning whatever Slack said.
    ///
    /// <para>
    /// The status code is returned rather than thrown on: the difference between a 404 and
    /// a 401 is the whole diagnosis.
    /// </para>
    /// </summary>
    private async Task<ScimResponse> ScimAsync(
        ConnectorConnection connection,
        HttpMethod method,
        string path,
        string? body,
        CancellationToken ct)
    {
        string token = Token(connection, diag: null);
        // The leading slash is trimmed so that "/Users" and "Users" both join to the base with
        // exactly one separator.
        string url = _options.ScimUrl() + "/" + path.TrimStart('/');

        using HttpResponseMessage response = await SendWithRetryAsync(() => Build(method, url, token, body), ct);

        string raw = await response.Content.ReadAsStringAsync(ct);
        JsonElement? json = null;
        // An empty or whitespace body, as a 204 DELETE returns, skips parsing and leaves Json
        // null.
        if (!string.IsNullOrWhiteSpace(raw))
        {
            try
            {
                using JsonDocument document = JsonDocument.Parse(raw);
                // The clone outlives the disposed document for the same reason. On a parse failure
                // Json stays null and only Raw is kept.
                json = document.RootElement.Clone();
            }
            catch (JsonException)
            {
                // Not everything SCIM returns is JSON. Keep the body for the caller to quote.
            }
        }

        return new ScimResponse(response.StatusCode, json, raw);
    }

    private static string DescribeScim(ScimResponse response)
    {
        string status = $"({(int)response.Status})";
        if (response.Json is JsonElement element)
        {
            // SCIM lists its errors: { Errors: [{ code, description }] }.
            if (element.TryGetProperty("Errors", out JsonElement errors))
            {
                JsonElement first = errors.ValueKind == JsonValueKind.Array
                    ? errors.EnumerateArray().FirstOrDefault()
                    : errors;
                if (first.ValueKind == JsonValueKind.Object
                    && GetString(first, "description") is { } description)
                {
                    return $"{status} {description}";
                }
            }

            if (GetString(element, "detail") is { } detail)
            {
                return $"{status} {detail}";
            }
        }

        return string.IsNullOrWhiteSpace(response.Raw)
            ? status + " (empty response)"
            : status + " " + Truncate(response.Raw);
    }

    private static HttpRequestMessage Build(HttpMethod method, string url, string token, string? body = null)
    {
        var request = new HttpRequestMessage(method, url);
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
        request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

        if (body is not null)
        {
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        }

        return request;
    }

    /// <summary>
    /// Builds a Web API call.
    ///
    /// <para>
    /// Arguments go in an <c>application/x-www-form-urlencoded</c> body, never a JSON body.
    /// </para>
    /// </summary>
    private static HttpRequestMessage BuildForm(
        string url,
        string token,
        IEnumerable<KeyValuePair<string, string>> args) => new(HttpMethod.Post, url)
        {
            Content = new FormUrlEncodedContent(args),
            Headers =
            {
                Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token),
                Accept = { new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json") }
            }
        };

    /// <summary>
    /// One retry on HTTP 429, waiting as long as Slack tells us to.
    ///
    /// <para>
    /// The <c>Retry-After</c> a 429 carries is Slack's own instruction, so it is followed
    /// rather than guessed at, up to the configured maximum wait.
    /// </para>
    ///
    /// Built from a factory because an <see cref="HttpRequestMessage"/> cannot be sent twice.
    /// </summary>
    private async Task<HttpResponseMessage> SendWithRetryAsync(
        Func<HttpRequestMessage> requestFactory,
        CancellationToken ct)
    {
        // The request is built fresh for each attempt by the factory. This is why CallAsync
        // materialises its arguments into a list first: the form body has to be built again for
        // the retry.
        HttpResponseMessage response = await SendOnceAsync(requestFactory(), ct);
        if (response.StatusCode == HttpStatusCode.TooManyRequests
            && RetryAfter(response) is { } wait)
        {
            // The throttled response is disposed before waiting, so its connection is not held
            // open for the whole delay.
            response.Dispose();
            await Task.Delay(wait, ct);
            // Only one retry is made. A second 429 is returned as it is and turns into an HTTP
            // failure in CallAsync or a non-success status in ScimAsync.
            return await SendOnceAsync(requestFactory(), ct);
        }

        return response;
    }

    private async Task<HttpResponseMessage> SendOnceAsync(HttpRequestMessage request, CancellationToken ct)
    {
        // The request is disposed once it has been sent, while the response stays alive and is
        // owned by the caller, who disposes it with a using.
        using (request)
        {
            return await _http.SendAsync(request, ct);
        }
    }

    private TimeSpan? RetryAfter(HttpResponseMessage response)
    {
        // Both settings are floored at one second, so a zero or negative configuration cannot
        // produce an instant retry or a maximum that rejects every wait.
        var maximum = TimeSpan.FromSeconds(Math.Max(1, _options.ThrottleRetryMaxWaitSeconds));
        var fallback = TimeSpan.FromSeconds(Math.Max(1, _options.ThrottleRetryFallbackSeconds));

        System.Net.Http.Headers.RetryConditionHeaderValue? retryAfter = response.Headers.RetryAfter;
        // Retry-After can be a number of seconds (Delta) or an HTTP date. The delta is preferred,
        // a date is turned into a wait relative to now, and a missing header falls back to the
        // configured fallback.
        TimeSpan delay = retryAfter?.Delta
            ?? (retryAfter?.Date is { } date ? date - DateTimeOffset.UtcNow : (TimeSpan?)null)
            ?? fallback;

        // A date already in the past, or a zero delta, would mean no wait at all, so the fallback
        // is used instead.
        if (delay <= TimeSpan.Zero)
        {
            delay = fallback;
        }

        // Null means "do not retry". SendWithRetryAsync then hands the 429 back to the caller, so
        // a wait above the maximum is reported rather than slept through.
        return delay <= maximum ? delay : null;
    }

    private static string Query(IEnumerable<KeyValuePair<string, string>>? args)
    {
        if (args is null)
        {
            return string.Empty;
        }

        var pairs = args.Select(a => Uri.EscapeDataString(a.Key) + "=" + Uri.EscapeDataString(a.Value)).ToList();
        return pairs.Count == 0 ? string.Empty : "?" + string.Join("&", pairs);
    }

    private static string? GetString(JsonElement element, string property)
    {
        return element.ValueKind == JsonValueKind.Object
               && element.TryGetProperty(property, out JsonElement value)
               && value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;
    }

    private static bool GetBool(JsonElement element, string property)
    {
        return element.ValueKind == JsonValueKind.Object
               && element.TryGetProperty(property, out JsonElement value)
               && value.ValueKind == JsonValueKind.True;
    }

    /// <summary>
    /// Shows enough of a token to tell two issuances apart in a screenshot, and never enough
    /// to use it: nine leading characters plus four trailing, or only the first character
    /// of a short value.
    /// </summary>
    private static string Mask(string value)
    {
        // A 57-character token shows as its first nine characters, "…" and its last four. Anything
        // of 12 characters or fewer shows only its first character followed by "***", so a short
        // value is never mostly revealed.
        return value.Length <= 12
            ? value.Length == 0 ? "(empty)" : value[..1] + "***"
            : value[..9] + "…" + value[^4..];
    }

    /// <summary>
    /// The cut is at 500 characters by default, followed by "…", so a large HTML error page cannot
    /// flood a message.
    /// </summary>
    private static string Truncate(string value, int max = 500)
        => value.Length <= max ? value : value[..max] + "…";

    /// <summary>
    /// The workspace the token belongs to.
    /// </summary>
    internal async Task<SlackWorkspace> GetWorkspaceAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        JsonElement json = await CallAsync(connection, "auth.test", null, ct);

        return new SlackWorkspace(
            TeamId: GetString(json, "team_id") ?? string.Empty,
            TeamName: GetString(json, "team") ?? string.Empty,
            EnterpriseId: GetString(json, "enterprise_id"),
            Url: GetString(json, "url"),
            UserName: GetString(json, "user"),
            IsEnterpriseInstall: GetBool(json, "is_enterprise_install"));
    }

    /// <summary>
    /// What this workspace is on. An Enterprise Grid organization is recognised from
    /// <c>auth.test</c> itself, which supplies an enterprise ID; otherwise the plan word from
    /// <c>team.billing.info</c> is mapped by <see cref="MapPlan"/>.
    /// </summary>
    internal async Task<SlackPlan> GetPlanAsync(
        ConnectorConnection connection,
        SlackWorkspace workspace,
        CancellationToken ct = default)
    {
        if (workspace.IsGrid)
        {
            return SlackPlan.EnterpriseGrid;
        }

        JsonElement json = await CallAsync(connection, "team.billing.info", null, ct);
        return MapPlan(GetString(json, "plan"));
    }

    /// <summary>
    /// Maps Slack's plan word to a <see cref="SlackPlan"/>. A missing plan counts as Free or
    /// Pro; an unrecognised word is <see cref="SlackPlan.Unknown"/>.
    /// </summary>
    internal static SlackPlan MapPlan(string? plan) => (plan ?? string.Empty).Trim().ToLowerInvariant() switch
    {
        "free" or "std" or "pro" or "" => SlackPlan.FreeOrPro,
        "plus" or "compliance" => SlackPlan.BusinessPlus,
        "enterprise" => SlackPlan.EnterpriseGrid,
        _ => SlackPlan.Unknown,
    };

    /// <summary>
    /// The people in the workspace: from the Web API on a single workspace, from SCIM on an
    /// Enterprise Grid organization.
    /// </summary>
    internal Task<SlackMemberListing> GetMembersAsync(
        ConnectorConnection connection,
        SlackWorkspace workspace,
        CancellationToken ct = default)
    {
        // The Web API is used on a workspace install because it needs no extra scope.
        return !workspace.IsGrid
            ? GetWebApiMembersAsync(connection, ct)
            : GetScimMembersAsync(connection, ct);
    }

    private async Task<SlackMemberListing> GetWebApiMembersAsync(
        ConnectorConnection connection,
        CancellationToken ct)
    {
        var people = new List<SlackMember>();
        int bots = 0;

        await foreach (JsonElement json in PaginateAsync(connection, "users.list", ct))
        {
            if (!json.TryGetProperty("members", out JsonElement members) || members.ValueKind != JsonValueKind.Array)
            {
                continue;
            }

            foreach (JsonElement m in members.EnumerateArray())
            {
                string id = GetString(m, "id") ?? string.Empty;
                // Slackbot is neither a bot nor an app user by its flags, so it is excluded by its
                // fixed ID.
                if (GetBool(m, "is_bot") || GetBool(m, "is_app_user") || id == "USLACKBOT")
                {
                    bots++;
                    continue;
                }

                // With no profile, the element stays default and the email reads as empty.
                m.TryGetProperty("profile", out JsonElement profile);
                // is_ultra_restricted is checked first, so an account flagged both ways counts as
                // a single-channel guest.
                SlackMemberKind kind = GetBool(m, "is_ultra_restricted")
                    ? SlackMemberKind.SingleChannelGuest
                    : GetBool(m, "is_restricted")
                        ? SlackMemberKind.MultiChannelGuest
                        : SlackMemberKind.Member;

                people.Add(new SlackMember(
                    Id: id,
                    Email: GetString(profile, "email") ?? string.Empty,
                    FirstName: NullIfEmpty(GetString(profile, "first_name")),
                    LastName: NullIfEmpty(GetString(profile, "last_name")),
                    Kind: kind,
                    IsDeactivated: GetBool(m, "deleted"),
                    IsInvited: GetBool(m, "is_invited_user"),
                    CreatedAt: null));
            }
        }

        return new SlackMemberListing(people, bots);
    }

    /// <summary>
    /// Whether Slack currently bills each account, keyed by user ID, from
    /// <c>team.billableInfo</c>'s <c>billing_active</c>.
    /// </summary>
    internal async Task<IReadOnlyDictionary<string, bool>> GetBillableAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        var result = new Dictionary<string, bool>(StringComparer.Ordinal);

        await foreach (JsonElement json in PaginateAsync(connection, "team.billableInfo", ct))
        {
            if (!json.TryGetProperty("billable_info", out JsonElement info) || info.ValueKind != JsonValueKind.Object)
            {
                continue;
            }

            foreach (JsonProperty property in info.EnumerateObject())
            {
                // A user ID repeated across pages keeps the value from the last page.
                result[property.Name] = GetBool(property.Value, "billing_active");
            }
        }

        return result;
    }

    private static string? NullIfEmpty(string? value) => string.IsNullOrWhiteSpace(value) ? null : value;

    /// <summary>
    /// Every call here is a read (<c>auth.test</c>, <c>users.list</c>, <c>team.billing.info</c>,
    /// <c>team.billableInfo</c>, <c>admin.teams.list</c>, and a SCIM <c>GET</c>). So "PING"
    /// confirms the credential and that the endpoints are reachable, and names what is missing.
    /// </summary>
    public async Task<ConnectorActionResult> PingAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        var diag = new List<string>();

        try
        {
            // The token is read once here with diagnostics, so the masked credential appears in
            // the output even when a later call fails.
            string token = Token(connection, diag);

            SlackWorkspace workspace = await GetWorkspaceAsync(connection, ct);
            diag.Add($"Workspace: {workspace.Describe()}{(workspace.Url is not null ? " at " + workspace.Url : string.Empty)}, " +
                     $"token issued to '{workspace.UserName}'.");

            // The header is the actual scope surface.
            if (GrantedScopes is { } grantedAtValidate)
            {
                diag.Add("Granted scopes: " + grantedAtValidate + ".");
            }

            var successes = new List<string>();
            var failures = new List<string>();
            var warnings = new List<string>();
            // Lifecycle checks run only when the connection is neither set to Free or Pro nor
            // marked read-only. This flag decides whether a bot token is a failure or a warning,
            // and whether SCIM is probed at all.
            bool wantsLifecycle = !SlackSettingKeys.IsFreeOrPro(connection)
                && !SlackSettingKeys.IsReadOnly(connection);
            if (token.StartsWith("xoxb-", StringComparison.Ordinal))
            {
                if (wantsLifecycle)
                {
                    failures.Add("this is a bot token ('xoxb-'). Slack grants the admin scope " +
                                 "only to user tokens, so it can read the member list but cannot " +
                                 "read billing or create, deactivate or reactivate anybody. Paste " +
                                 "the app's User OAuth Token ('xoxp-') instead");
                }
                else
                {
                    warnings.Add(Sentence(
                        "this is a bot token ('xoxb-'). Slack grants the admin scope " +
                        "only to user tokens, so it can read the member list but cannot " +
                        "read billing or create, deactivate or reactivate anybody. Paste " +
                        "the app's User OAuth Token ('xoxp-') instead"));
                }
                diag.Add("WARNING: this is a bot token ('xoxb-'). Slack grants the admin scope " +
                         "only to user tokens, so it can read the member list but cannot " +
                         "read billing or create, deactivate or reactivate anybody. Paste " +
                         "the app's User OAuth Token ('xoxp-') instead.");
            }

            // An Enterprise Grid org installed only into one workspace cannot see the rest of
            // the organization.
            if (workspace.IsGrid && !workspace.IsEnterpriseInstall)
            {
                warnings.Add(Sentence(
                    "this is an Enterprise Grid organization but the app is installed " +
                    "into a single workspace, so it sees only that workspace. Install " +
                    "it at organization level"));
                diag.Add("WARNING: this is an Enterprise Grid organization but the app is installed into " +
                         "a single workspace, so it sees only that workspace. Install it at organization " +
                         "level.");
            }

            // One failing area does not stop the others, so one missing scope does not hide the rest.
            var plan = SlackPlan.Unknown;
            await ProbeAsync("Plan", async () =>
            {
                plan = await GetPlanAsync(connection, workspace, ct);
                diag.Add($"Plan: {PlanName(plan)}.");
                return $"Plan: {PlanName(plan)}.";
            }, successes, failures, warnings, diag, optional: true,
                remedy: "Reading the plan needs the team.billing:read user scope. Without it TalleRex cannot confirm that the 'Slack plan' setting on this connection is right.");

            // This runs after the plan probe and outside it, so a mismatch is reported even though
            // the probe itself succeeded.
            CheckPlanSetting(connection, plan, failures, warnings, diag);

            await ProbeAsync("Members", async () =>
            {
                var sw = Stopwatch.StartNew();
                SlackMemberListing all = await GetMembersAsync(connection, workspace, ct);
                sw.Stop();
                List<SlackMember> active = all.People.Where(p => !p.IsDeactivated).ToList();
                diag.Add($"Members: {all.People.Count} people readable in " +
                         $"{sw.ElapsedMilliseconds}ms — {active.Count(p => p.Kind == SlackMemberKind.Member)} " +
                         $"member(s), {active.Count(p => p.Kind == SlackMemberKind.MultiChannelGuest)} " +
                         $"multi-channel guest(s), {active.Count(p => p.Kind == SlackMemberKind.SingleChannelGuest)} " +
                         $"single-channel guest(s), {all.People.Count(p => p.IsDeactivated)} deactivated; " +
                         $"{all.BotsSkipped} bot/app account(s) left out.");

                // An account without an address has nothing to match against.
                int missingEmail = active.Count(p => p.Email.Length == 0);
                if (missingEmail > 0)
                {
                    string caveat =
                        $"{missingEmail} active account(s) came back without an email address, so they cannot be " +
                        "matched to TalleRex users. Add the users:read.email scope";
                    warnings.Add(Sentence(caveat));
                    diag.Add("WARNING: " + caveat + ".");
                }
                return $"{active.Count} active people readable.";
            }, successes, failures, warnings, diag,
                remedy: "Reading members needs the users:read and users:read.email user scopes " +
                        "(on Enterprise Grid, the admin scope on an organization-level install).");

            // team.billableInfo is read only off Grid. On Grid the inventory falls back to
            // counting members instead.
            if (!workspace.IsGrid)
            {
                await ProbeAsync("Billing", async () =>
                {
                    IReadOnlyDictionary<string, bool> bill = await GetBillableAsync(connection, ct);
                    int billable = bill.Count(b => b.Value);
                    diag.Add($"Billing: Slack reports {billable} of {bill.Count} account(s) as billable. Slack " +
                             "computes this periodically, so it is a recent position rather than a live one.");
                    return $"{billable} billable account(s).";
                }, successes, failures, warnings, diag, optional: true,
                    remedy: "Reading who is billed needs the admin user scope. Without it the inventory counts " +
                            "active members instead, which ignores Slack's fair billing policy.");
            }
            else
            {
                diag.Add("Billing: Slack does not report per-person billing on Enterprise Grid, so the " +
                         "inventory counts active members and multi-channel guests.");
            }

            // Provisioning is its own probe, skipped outright when the connection does not
            // manage accounts.
            if (wantsLifecycle)
            {
                await ProbeAsync("Provisioning (SCIM)", async () =>
                {
                    int total = await ProbeScimAsync(connection, ct);
                    diag.Add($"SCIM: reachable, {total} user(s) reported.");
                    return "Provisioning API reachable.";
                }, successes, failures, warnings, diag,
                    remedy: "SCIM needs the admin user scope on a token issued to a workspace owner or admin " +
                            "(an organization owner or admin on Enterprise Grid), and a Business+ or Enterprise " +
                            "Grid plan.");

                // On Enterprise Grid new accounts are placed into workspaces, so check that the
                // configured names match what Slack calls them.
                if (workspace.IsGrid)
                {
                    await ProbeWorkspacesAsync(
                        connection, successes, failures, warnings, diag, ct);
                }
            }
            else
            {
                diag.Add(SlackSettingKeys.IsReadOnly(connection)
                    ? "This connection is marked as externally provisioned: TalleRex reports on the workspace " +
                      "but does not invite, deactivate or reactivate anybody."
                    : "This connection is set to Free or Pro: TalleRex reports on the workspace only.");
            }

            // Any non-optional probe that failed makes the whole ping a failure. Optional failures
            // appear only as warnings.
            if (failures.Count > 0)
            {
                return ConnectorActionResult.Fail(
                        $"Reached Slack workspace {workspace.Describe()}, but {failures.Count} of the things this " +
                        "connection needs did not work: " + string.Join("; ", failures) + Warned(warnings))
                    .WithDiagnostics(diag);
            }

            return ConnectorActionResult.Ok(
                    "Slack connection succeeded against " + workspace.Describe() + ". " +
                    string.Join(" ", successes) + Warned(warnings))
                .WithDiagnostics(diag);
        }
        catch (SlackApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message).WithDiagnostics(diag);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            diag.Add("Request did not complete: " + ex.GetType().Name + ": " + ex.Message);
            return ConnectorActionResult.Fail(
                "Slack connection failed before a response was received: " + ex.Message)
                .WithDiagnostics(diag);
        }
    }

    /// <summary>
    /// Compares the 'Slack plan' setting with what Slack reported: a setting that would make
    /// lifecycle actions fail is a failure, one that only hides them is a warning.
    /// </summary>
    private static void CheckPlanSetting(
        ConnectorConnection connection,
        SlackPlan plan,
        List<string> failures,
        List<string> warnings,
        List<string> diag)
    {
        bool configuredFreeOrPro = SlackSettingKeys.IsFreeOrPro(connection);

        // Not a warning: TalleRex would call Slack's provisioning API every time somebody
        // was created, which the workspace does not have.
        if (plan == SlackPlan.FreeOrPro && !configuredFreeOrPro)
        {
            failures.Add(
                "Slack reports this workspace is on Free or Pro, which has no provisioning API, " +
                "but the connection is set to Business+ or Enterprise Grid. Set 'Slack plan' to " +
                "Free or Pro so the lifecycle actions are shown as unavailable instead of failing");
            diag.Add("FAILED — Slack reports this workspace is on Free or Pro, which has no " +
                     "provisioning API, but the connection is set to Business+ or Enterprise Grid. " +
                     "Set 'Slack plan' to Free or Pro so the lifecycle actions are shown as " +
                     "unavailable instead of failing.");
            return;
        }

        if ((plan == SlackPlan.BusinessPlus || plan == SlackPlan.EnterpriseGrid) && configuredFreeOrPro)
        {
            string noteText =
                $"Slack reports this workspace is on {PlanName(plan)}, but the connection is set to Free " +
                "or Pro, so TalleRex will not create, deactivate or reactivate anybody. Set " +
                "'Slack plan' to Business+ or Enterprise Grid to use them";
            warnings.Add(Sentence(noteText));
            diag.Add("NOTE: " + noteText + ".");
        }
    }

    private async Task ProbeWorkspacesAsync(
        ConnectorConnection connection,
        List<string> successes,
        List<string> failures,
        List<string> warnings,
        List<string> diag,
        CancellationToken ct)
    {
        await ProbeAsync("Workspaces", async () =>
        {
            SlackWorkspaceTargets targets = await ResolveTargetWorkspacesAsync(connection, ct);

            diag.Add(targets.Available.Count > 0
                ? "Workspaces: " + string.Join(", ", targets.Available.Select(t => t.Name + " (" + t.Id + ")"))
                : "Workspaces: none in this organization.");

            foreach (string name in targets.Missing)
            {
                string line =
                    $"the configured workspace '{name}' does not exist in this organization, so new users will " +
                    $"not be added to it (available: {targets.AvailableNames()})";
                warnings.Add(Sentence(line));
                diag.Add("WARNING: " + line + ".");
            }

            if (targets.Targets.Count == 0)
            {
                // An organization with several workspaces and nothing configured is not a
                // question Slack can answer, so this is surfaced instead of guessed.
                if (targets.Missing.Count == 0 && targets.Available.Count > 1)
                {
                    string grid =
                        "this organization has several workspaces (" + targets.AvailableNames() + ") and none " +
                        "is set for new users. On Enterprise Grid an account is created and reactivated at " +
                        "organization level only, so unless the Slack organization has default workspaces, " +
                        "people TalleRex creates will have nowhere to sign in. Set 'Workspaces for new users'";
                    warnings.Add(Sentence(grid));
                    diag.Add("NOTE: " + grid + ".");
                }

                return "New users will not be added to any workspace.";
            }

            // admin.users:write is what puts a new account into a workspace.
            if (!HasScope("admin.users:write"))
            {
                warnings.Add(Sentence(
                    "the token lacks the admin.users:write scope, so new users cannot be " +
                    "added to a workspace. Add it to the Slack app and reinstall the app " +
                    "to the organization"));
                diag.Add("WARNING: the token lacks the admin.users:write scope, so new users " +
                         "cannot be added to a workspace. Add it to the Slack app and reinstall " +
                         "the app to the organization.");
            }

            string summary = string.Join(", ", targets.Targets.Select(t => "'" + t.Name + "'"));
            return targets.Automatic
                ? "New users go to " + summary + ", the organization's only workspace."
                : "New users go to " + summary + ".";
        }, successes, failures, warnings, diag,
            optional: true,
            remedy: "Reading workspaces needs the admin.teams:read user scope (and admin.users:write to " +
                    "add people to them). Add both to the Slack app and reinstall it to the organization.");
    }

    private static string PlanName(SlackPlan plan) => plan switch
    {
        SlackPlan.FreeOrPro => "Free or Pro",
        SlackPlan.BusinessPlus => "Business+",
        SlackPlan.EnterpriseGrid => "Enterprise Grid",
        _ => "unknown",
    };

    private static async Task ProbeAsync(
        string area,
        Func<Task<string>> probe,
        List<string> successes,
        List<string> failures,
        List<string> warnings,
        List<string> diag,
        string remedy,
        bool optional = false)
    {
        try
        {
            successes.Add(await probe());
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown before the general catch, so it is never recorded as a
            // probe failure or a warning.
            throw;
        }
        catch (Exception ex)
        {
            string message = area + ": " + ex.Message;
            diag.Add("FAILED — " + message + " " + remedy);

            // An optional area downgrades its failure to a warning, with the same remedy text, so
            // the ping can still succeed.
            if (optional)
            {
                diag.Add("'" + area + "' is optional — the connection still works " +
                         "without it, with reduced data.");
                warnings.Add(Sentence(message + " " + remedy));
                return;
            }

            failures.Add(message + " " + remedy);
        }
    }

    /// <summary>
    /// With a single warning the label is "Warning", and with several it carries the count.
    /// </summary>
    private static string Warned(List<string> warnings) => warnings.Count == 0
        ? string.Empty
        : " " + (warnings.Count == 1 ? "Warning" : $"Warnings ({warnings.Count})") + ": " + string.Join(" ", warnings);

    /// <summary>
    /// A period is added only when the text does not already end a sentence, so joined warnings
    /// read as separate sentences without doubled punctuation.
    /// </summary>
    private static string Sentence(string text) => text.EndsWith('.') || text.EndsWith('!') || text.EndsWith('?')
        ? text
        : text + ".";

    /// <summary>
    /// Lists users through SCIM with offset paging.
    /// </summary>
    private async Task<SlackMemberListing> GetScimMembersAsync(
        ConnectorConnection connection,
        CancellationToken ct)
    {
        var people = new List<SlackMember>();
        int bots = 0;
        int count = Math.Clamp(_options.ScimPageSize, 1, 1000);
        int startIndex = 1;
        int pages = 0;

        while (true)
        {
            ScimResponse response = await ScimAsync(
                connection,
                HttpMethod.Get,
                $"Users?startIndex={startIndex}&count={count}",
                null,
                ct);

            if (!response.IsSuccess || response.Json is not JsonElement root)
            {
                throw new SlackApiException("Slack SCIM user list failed " + DescribeScim(response));
            }

            List<JsonElement> resources = Resources(root);
            foreach (SlackMember member in resources.Select(ParseScimUser))
            {
                // Slack represents bots in SCIM with addresses under this domain. They are counted
                // but kept out of the people list, matching the is_bot filter on the Web API path.
                if (member.Email.EndsWith(BotEmailDomain, StringComparison.OrdinalIgnoreCase))
                {
                    bots++;
                    continue;
                }

                people.Add(member);
            }

            // SCIM paging is 1-based and offset-driven. With totalResults 250 and a count of 100,
            // pages start at 1, 101 and 201, and startIndex reaches 251 after the third page,
            // which ends the loop. A missing or non-integer totalResults reads as 0, so only the
            // first page is taken.
            int total = root.TryGetProperty("totalResults", out JsonElement t) && t.TryGetInt32(out int n) ? n : 0;
            // The offset advances by what actually came back, not by the requested count, so a
            // server that returns short pages still covers every user.
            startIndex += resources.Count;
            // An empty page also stops the walk, so a totalResults larger than the real list
            // cannot loop forever.
            if (resources.Count == 0 || startIndex > total)
            {
                break;
            }

            // Like PaginateAsync, this bounds the walk at MaxPages pages. Always at least one page
            // is read, since the check comes after the first request.
            if (++pages >= _options.MaxPages)
            {
                break;
            }
        }

        return new SlackMemberListing(people, bots);
    }

    /// <summary>
    /// Reads one SCIM user page to confirm the provisioning API answers, returning the
    /// total number of users Slack reports.
    /// </summary>
    internal async Task<int> ProbeScimAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        ScimResponse response = await ScimAsync(connection, HttpMethod.Get, "Users?startIndex=1&count=1", null, ct);

        if (!response.IsSuccess || response.Json is not JsonElement root)
        {
            throw new SlackApiException("Slack SCIM refused the request " + DescribeScim(response));
        }

        return root.TryGetProperty("totalResults", out JsonElement total) && total.TryGetInt32(out int n) ? n : 0;
    }

    /// <summary>
    /// Finds a user by email address (a SCIM filter) or by SCIM ID. Null when nobody matches.
    /// </summary>
    internal async Task<SlackMember?> FindUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        CancellationToken ct = default)
    {
        string target = externalUserIdOrEmail.Trim();

        // Anything containing '@' is treated as an email address and everything else as a SCIM ID.
        // An ID that contained '@' would therefore go to the filter search.
        if (target.Contains('@'))
        {
            // Double quotes inside the address are escaped so the value stays one quoted SCIM
            // string. The whole filter is then URL-escaped for the query string.
            string filter = "email eq \"" + target.Replace("\"", "\\\"") + "\"";
            ScimResponse search = await ScimAsync(
                connection, HttpMethod.Get, "Users?filter=" + Uri.EscapeDataString(filter), null, ct);

            if (!search.IsSuccess || search.Json is not JsonElement found)
            {
                throw new SlackApiException("Slack SCIM lookup of '" + target + "' failed " + DescribeScim(search));
            }

            // Only the first match is returned. An empty Resources list gives null, the same
            // outcome as a 404 on the ID path.
            return Resources(found).Select(ParseScimUser).FirstOrDefault();
        }

        ScimResponse response = await ScimAsync(
            connection, HttpMethod.Get, "Users/" + Uri.EscapeDataString(target), null, ct);

        // Only the ID path maps 404 to null. Every other non-success status, or a body that is not
        // JSON, throws.
        if (response.Status == HttpStatusCode.NotFound)
        {
            return null;
        }

        if (!response.IsSuccess || response.Json is not JsonElement user)
        {
            throw new SlackApiException("Slack SCIM lookup of '" + target + "' failed " + DescribeScim(response));
        }

        return ParseScimUser(user);
    }

    /// <summary>
    /// Creates an account through SCIM. The flag is true when Slack reported a conflict.
    /// </summary>
    internal async Task<(ConnectorActionResult Result, bool Conflict)> CreateUserAsync(
        ConnectorConnection connection,
        string email,
        string? firstName,
        string? lastName,
        string? userNameSuffix,
        CancellationToken ct = default)
    {
        // ScimJson omits null members, so a user with neither first nor last name sends no name
        // object at all, and a missing half of the name is left out rather than sent as null.
        string body = JsonSerializer.Serialize(new
        {
            schemas = new[] { ScimUserSchema },
            userName = UserNameFor(email, userNameSuffix),
            name = firstName is null && lastName is null
                ? null
                : new { givenName = firstName, familyName = lastName },
            emails = new[] { new { value = email, primary = true } },
            active = true
        }, ScimJson);

        ScimResponse response = await ScimAsync(connection, HttpMethod.Post, "Users", body, ct);

        // A 409 is reported through the flag, so the caller can tell "already exists" apart from
        // other refusals and look the account up instead.
        if (response.Status == HttpStatusCode.Conflict)
        {
            return (ConnectorActionResult.Fail(
                "Slack reports a conflict creating '" + email + "' " + DescribeScim(response)), true);
        }

        if (!response.IsSuccess || response.Json is not JsonElement created)
        {
            return (ConnectorActionResult.Fail(
                "Slack refused to create '" + email + "' " + DescribeScim(response)), false);
        }

        SlackMember member = ParseScimUser(created);
        // The SCIM ID of the new account becomes the result's external ID. It is the value
        // DeactivateAsync, ReactivateAsync and AssignToTeamAsync later need.
        return (ConnectorActionResult.Ok(
            "Created Slack account for '" + email + "'. Slack emails them to finish setting it up; " +
            "until they do, the account exists but has not been used.", member.Id), false);
    }

    /// <summary>
    /// Deactivates an account through SCIM DELETE.
    /// </summary>
    internal async Task<ConnectorActionResult> DeactivateAsync(
        ConnectorConnection connection,
        SlackMember member,
        CancellationToken ct = default)
    {
        ScimResponse response = await ScimAsync(
            connection, HttpMethod.Delete, "Users/" + Uri.EscapeDataString(member.Id), null, ct);

        return response.IsSuccess
            ? ConnectorActionResult.Ok(
                "Deactivated Slack account '" + member.Email + "'. Slack stops charging for a deactivated " +
                "account straight away; the account and its message history remain and it can be reactivated.",
                member.Id)
            : ConnectorActionResult.Fail(
                $"Slack refused to deactivate '{member.Email}' {DescribeScim(response)}. Slack does not allow " +
                "the Primary Owner to be deactivated, and on Enterprise Grid org owners and admins can only " +
                "be deactivated from the Slack admin console.",
                member.Id);
    }

    /// <summary>
    /// Reactivates an account through a SCIM PATCH and confirms it is active afterwards.
    /// </summary>
    internal async Task<ConnectorActionResult> ReactivateAsync(
        ConnectorConnection connection,
        SlackMember member,
        CancellationToken ct = default)
    {
        // The default serializer options keep the property names as written. "Operations" with a
        // capital O and "schemas" in lower case are the names the SCIM PatchOp message uses.
        string body = JsonSerializer.Serialize(new
        {
            schemas = new[] { ScimPatchSchema },
            Operations = new[] { new { op = "replace", path = "active", value = true } }
        });

        ScimResponse response = await ScimAsync(
            connection, HttpMethod.Patch, "Users/" + Uri.EscapeDataString(member.Id), body, ct);

        if (!response.IsSuccess)
        {
            return ConnectorActionResult.Fail(
                "Slack refused to reactivate '" + member.Email + "' " + DescribeScim(response), member.Id);
        }

        // A PATCH may come back with the full user or with little or no body. Only a body that
        // carries an id is trusted; otherwise the account is read again by its ID.
        SlackMember? after = response.Json is JsonElement json && json.TryGetProperty("id", out _)
            ? ParseScimUser(json)
            : await FindUserAsync(connection, member.Id, ct);

        // A 2xx alone is not taken as proof. The account must read back as active, and a user that
        // can no longer be found counts as still deactivated.
        if (after is null || after.IsDeactivated)
        {
            return ConnectorActionResult.Fail(
                "Slack accepted the request to reactivate '" + member.Email + "' but the account is still " +
                "deactivated. Reactivate them in the Slack admin console (Manage members, View Deactivated Members).",
                member.Id);
        }

        return ConnectorActionResult.Ok("Reactivated Slack account '" + member.Email + "'.", member.Id);
    }

    /// <summary>
    /// A SCIM username from the local part of an address: lower-case letters, digits,
    /// '-', '.' and '_' only, cut so that it and the suffix fit in
    /// <see cref="MaxUserNameLength"/>.
    /// </summary>
    internal static string UserNameFor(string email, string? suffix = null)
    {
        // Only the part before the first '@' is used. An input without '@' is taken whole.
        string local = email.Split('@')[0].ToLowerInvariant();
        var builder = new StringBuilder(local.Length);
        foreach (char c in local)
        {
            // Because lower-casing happens first, upper-case letters survive as lower case.
            // Everything else, such as '+', is dropped, so "Anna+test" gives "annatest".
            if (char.IsAsciiLetterLower(c) || char.IsAsciiDigit(c) || c is '-' or '.' or '_')
            {
                builder.Append(c);
            }
        }

        // When nothing survives the filter, "user" is used so SCIM never receives an empty
        // userName.
        string name = builder.Length > 0 ? builder.ToString() : "user";
        string tail = suffix ?? string.Empty;
        int room = MaxUserNameLength - tail.Length;
        // The suffix is always kept whole and the name is cut to fit. With the suffix "-ext" (4
        // characters), room is 17, so "christopher.montgomery" becomes "christopher.montg-ext",
        // exactly 21 characters.
        return (name.Length > room ? name[..room] : name) + tail;
    }

    private static List<JsonElement> Resources(JsonElement json)
    {
        var list = new List<JsonElement>();
        if (json.TryGetProperty("Resources", out JsonElement resources) && resources.ValueKind == JsonValueKind.Array)
        {
            list.AddRange(resources.EnumerateArray().Select(r => r.Clone()));
        }

        return list;
    }

    /// <summary>
    /// One member as TalleRex sees them.
    ///
    /// <para>
    /// SCIM leaves the guest detail in an extension: an unrecognised guest type folds to
    /// <see cref="SlackMemberKind.MultiChannelGuest"/> rather than to
    /// <see cref="SlackMemberKind.Member"/>.
    /// </para>
    /// </summary>
    private static SlackMember ParseScimUser(JsonElement user)
    {
        var kind = SlackMemberKind.Member;
        if (user.TryGetProperty(ScimGuestSchema, out JsonElement guest)
            && GetString(guest, "type") is { } type)
        {
            // Any guest type other than "single", compared case-insensitively, counts as a
            // multi-channel guest.
            kind = type.Equals("single", StringComparison.OrdinalIgnoreCase)
                ? SlackMemberKind.SingleChannelGuest
                : SlackMemberKind.MultiChannelGuest;
        }

        // When "name" or "meta" is absent, the element stays default. GetString returns null for a
        // non-object, so the fields come out null rather than throwing.
        user.TryGetProperty("name", out JsonElement name);
        user.TryGetProperty("meta", out JsonElement meta);

        return new SlackMember(
            Id: GetString(user, "id") ?? string.Empty,
            Email: PrimaryEmail(user),
            FirstName: NullIfEmpty(GetString(name, "givenName")),
            LastName: NullIfEmpty(GetString(name, "familyName")),
            Kind: kind,
            IsDeactivated: user.TryGetProperty("active", out JsonElement active)
                           && active.ValueKind == JsonValueKind.False,
            IsInvited: false,
            CreatedAt: ParseDate(GetString(meta, "created")));
    }

    /// <summary>
    /// The primary address when Slack flags one, otherwise the first.
    ///
    /// Not <c>FirstOrDefault(primary)</c>, which yields an empty address for every account
    /// that has one unflagged entry.
    /// </summary>
    private static string PrimaryEmail(JsonElement user)
    {
        if (!user.TryGetProperty("emails", out JsonElement emails) || emails.ValueKind != JsonValueKind.Array)
        {
            return string.Empty;
        }

        string? first = null;
        foreach (JsonElement entry in emails.EnumerateArray())
        {
            string? value = GetString(entry, "value");
            if (GetBool(entry, "primary") && value is not null)
            {
                return value;
            }

            // The first non-null address is remembered as the fallback, and a later flagged entry
            // still wins over it.
            first ??= value;
        }

        return first ?? string.Empty;
    }

    private static DateTime? ParseDate(string? raw)
        => DateTime.TryParse(
               raw, CultureInfo.InvariantCulture,
               DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
               out DateTime value)
            ? value
            : null;

    /// <summary>
    /// Resolves the configured workspace names to the workspaces they name.
    ///
    /// <para>
    /// An unknown name is reported rather than guessed at.
    /// </para>
    /// </summary>
    internal async Task<SlackWorkspaceTargets> ResolveTargetWorkspacesAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        IReadOnlyList<SlackTeam> available = await GetTeamsAsync(connection, ct);
        IReadOnlyList<string> configured = SlackSettingKeys.Workspaces(connection);

        if (configured.Count > 0)
        {
            var targets = new List<SlackTeam>();
            var missing = new List<string>();
            foreach (string name in configured)
            {
                // A configured entry matches either a workspace name or a workspace ID, ignoring
                // case. The first workspace matching is taken.
                SlackTeam? team = available.FirstOrDefault(t =>
                    t.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                    || t.Id.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (team is null)
                {
                    missing.Add(name);
                }
                else if (!targets.Contains(team))
                {
                    targets.Add(team);
                }
            }

            return new SlackWorkspaceTargets(targets, missing, available, Automatic: false);
        }

        // A single-workspace organization has an obvious destination. Anything else is
        // ambiguous and left to Slack's own "default workspaces" — guessing between two real
        // workspaces would put people somewhere nobody asked for.
        return available.Count == 1
            ? new SlackWorkspaceTargets([available[0]], [], available, Automatic: true)
            : new SlackWorkspaceTargets([], [], available, Automatic: false);
    }

    /// <summary>
    /// The workspaces in the organization, read from <c>admin.teams.list</c>.
    /// </summary>
    internal async Task<IReadOnlyList<SlackTeam>> GetTeamsAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        var teams = new List<SlackTeam>();

        await foreach (JsonElement json in PaginateAsync(connection, "admin.teams.list", ct, TeamsMaxPageSize))
        {
            if (!json.TryGetProperty("teams", out JsonElement list) || list.ValueKind != JsonValueKind.Array)
            {
                continue;
            }

            foreach (JsonElement team in list.EnumerateArray())
            {
                // A team without an id or name is kept with empty strings, so it can still appear
                // in the available list.
                teams.Add(new SlackTeam(
                    GetString(team, "id") ?? string.Empty,
                    GetString(team, "name") ?? string.Empty));
            }
        }

        return teams;
    }

    /// <summary>
    /// Adds a user to a workspace with <c>admin.users.assign</c>.
    /// </summary>
    internal async Task<ConnectorActionResult> AssignToTeamAsync(
        ConnectorConnection connection,
        string userId,
        SlackTeam team,
        CancellationToken ct = default)
    {
        try
        {
            // team_id and user_id are both strings.
            await CallAsync(connection, "admin.users.assign", new[]
            {
                new KeyValuePair<string, string>("team_id", team.Id),
                new KeyValuePair<string, string>("user_id", userId)
            }, ct, post: true);

            return ConnectorActionResult.Ok($"Added to workspace '{team.Name}'.", userId);
        }
        catch (SlackApiException ex) when (ex.ErrorCode == "user_already_team_member")
        {
            // An account that already carries the membership is not a failure, so a second
            // reconciliation of the same account does not read as one.
            return ConnectorActionResult.Ok($"Already a member of workspace '{team.Name}'.", userId);
        }
        catch (SlackApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message, userId);
        }
    }

    internal bool HasScope(string scope)
    {
        // Slack lists scopes comma-separated. Until a response has carried the header,
        // GrantedScopes is null and every scope reads as missing.
        return GrantedScopes is { } scopes
            && scopes.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Contains(scope, StringComparer.Ordinal);
    }

    /// <summary>
    /// A SCIM response that was returned rather than acted on.
    /// </summary>
    private readonly record struct ScimResponse(HttpStatusCode Status, JsonElement? Json, string Raw)
    {
        /// <summary>
        /// Any 2xx counts as success. SCIM answers a create with 201 and may answer a DELETE with
        /// 204 and an empty body, so checking only for 200 would report those as refusals.
        /// </summary>
        public bool IsSuccess => (int)Status is >= 200 and < 300;
    }

    /// <summary>
    /// A workspace, as Slack names it.
    /// </summary>
    /// <remarks>
    /// <c>IsEnterpriseInstall</c> distinguishes an Enterprise Grid org-level install from
    /// the same app installed into a single workspace.
    /// </remarks>
    internal sealed record SlackWorkspace(
        string TeamId,
        string TeamName,
        string? EnterpriseId,
        string? Url,
        string? UserName,
        bool IsEnterpriseInstall)
    {
        /// <summary>
        /// An enterprise ID is present only on Enterprise Grid, so its presence alone decides the
        /// Grid paths: plan, members, billing and workspaces.
        /// </summary>
        public bool IsGrid => !string.IsNullOrEmpty(EnterpriseId);

        public string Describe() => IsGrid
            ? $"'{TeamName}' (Enterprise Grid {EnterpriseId}{(IsEnterpriseInstall ? ", organization-level install" : ", single-workspace install")})"
            : $"'{TeamName}' ({TeamId})";
    }

    internal sealed record SlackMember(
        string Id,
        string Email,
        string? FirstName,
        string? LastName,
        SlackMemberKind Kind,
        bool IsDeactivated,
        bool IsInvited,
        DateTime? CreatedAt);

    internal sealed record SlackMemberListing(IReadOnlyList<SlackMember> People, int BotsSkipped);

    /// <summary>
    /// A workspace in an organization, as from <c>admin.teams.list</c>.
    /// </summary>
    internal sealed record SlackTeam(string Id, string Name);

    /// <summary>
    /// What the configured workspace names resolved to.
    /// </summary>
    internal sealed record SlackWorkspaceTargets(
        IReadOnlyList<SlackTeam> Targets,
        IReadOnlyList<string> Missing,
        IReadOnlyList<SlackTeam> Available,
        bool Automatic)
    {
        public string AvailableNames() => string.Join(", ", Available.Select(t => "'" + t.Name + "'"));
    }
}
