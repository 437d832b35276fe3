/*
 * Wraps the organization Admin API: reading members, invitations, roles, groups, workspaces, spend
 * and per-user activity, and sending invites, role changes and removals. Every public or internal
 * entry point first calls AuthAsync, which trims the stored key and resolves the organization
 * context through the context service. Requests are then built fresh per attempt by Build and sent
 * through SendWithRetryAsync. That method retries once on throttling and once after a 401, and
 * records the rate-limit headers of each response into shared instance state. List reads go
 * through one of three pagers, and their JSON rows are cloned so they outlive each disposed
 * response document. PingAsync runs every read as an independent probe and folds the outcomes into
 * one result with diagnostics.
 */
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Claude.Configuration;
using TalleRex.Connectors.Claude.Services;

namespace TalleRex.Connectors.Claude.Api;

/// <summary>
/// Client for the Anthropic Admin API, which manages an organization's membership.
///
/// Two products share these paths and this client: Claude Console and Claude Enterprise. The product
/// is resolved from the Admin API key on every authentication by
/// <see cref="ClaudeOrganizationContextService"/>.
///
/// Authentication: the key goes in the x-api-key header with an anthropic-version header.
/// </summary>
public sealed class ClaudeAdminApiClient(
    HttpClient httpClient,
    ClaudeOrganizationContextService contextService,
    IOptions<ClaudeOptions> options)
{
    /// <summary>
    /// Options are read once at construction, so later changes to the bound options are not seen by
    /// this instance.
    /// </summary>
    private readonly ClaudeOptions _options = options.Value;

    /// <summary>The Anthropic request allowance last reported in a response header, or null if none has
    /// been seen.</summary>
    private string? _rateLimit;

    // Groups -----------------------------------------------------------------------------------------

    /// <summary>Reads every group in the enterprise, across pages. Groups exist only on Claude
    /// Enterprise.</summary>
    /// <remarks>Needs the <c>read:rbac_groups</c> scope.</remarks>
    internal async Task<IReadOnlyList<ClaudeGroup>> GetGroupsAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        // forceRefresh is false here, so the service may hand back a cached organization context
        // rather than resolving it again.
        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);
        var result = new List<ClaudeGroup>();
        // Groups are listed with the page-token pager, unlike members and invites, which page by
        // after_id.
        await foreach (var raw in PaginateByCursorAsync(connection, auth, "rbac_groups", ct))
        {
            var id = GetString(raw, "id");
            var name = GetString(raw, "name");
            // Rows without an id or a name are dropped silently instead of failing the whole read.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name)) continue;
            result.Add(new ClaudeGroup(id, name, GetString(raw, "source_type") ?? string.Empty));
        }
        return result;
    }

    /// <summary>
    /// SourceType is an empty string when the API omits source_type, which makes IsScimManaged
    /// false for such groups.
    /// </summary>
    internal sealed record ClaudeGroup(string Id, string Name, string SourceType)
    {
        /// <summary>True for groups provisioned by an identity provider.</summary>
        public bool IsScimManaged => SourceType.Equals(GroupSourceScim, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Compared case-insensitively, so "SCIM" and "scim" both mark a group as provider-managed.
    /// </summary>
    private const string GroupSourceScim = "scim";

    // --- Claude apply vocabulary ---------------------------------------------------------------
    //
    // Values are sent to the Anthropic Admin API verbatim.

    /// <summary>Standard organization role.</summary>
    public const string RoleUser = "user";

    /// <summary>Role of a member whose permissions come entirely from their groups.</summary>
    public const string RoleManaged = "managed";

    /// <summary>Organization owner.</summary>
    public const string RoleOwner = "owner";

    /// <summary>Membership administrator. Treated as administrative - see IsAdministrative.</summary>
    public const string RoleMembershipAdmin = "membership_admin";

    /// <summary>Primary owner of the organization.</summary>
    public const string RolePrimaryOwner = "primary_owner";

    /// <summary>Invitation status reported by the Anthropic Admin API for an outstanding invitation.</summary>
    public const string InviteStatusPending = "pending";

    /// <summary>Invitation status reported by the Anthropic Admin API for an accepted invitation.</summary>
    public const string InviteStatusAccepted = "accepted";

    /// <summary>Invitation status reported by the Anthropic Admin API for an expired invitation.</summary>
    public const string InviteStatusExpired = "expired";

    /// <summary>Roles Anthropic refuses to change or remove through the API, so TalleRex never
    /// automates against these accounts.</summary>
    private static readonly string[] AdministrativeRoles =
    [
        RoleOwner,
        RoleMembershipAdmin,
        RolePrimaryOwner
    ];

    /// <summary>A member as the Admin API reports them. <paramref name="Role"/> is the
    /// ORGANIZATION role.</summary>
    internal sealed record ClaudeMember(
        string UserId,
        string Email,
        string? Name,
        string Role,
        DateTime? AddedAt)
    {
        /// <summary>
        /// The comparison ignores case, so a role reported as "Owner" still counts as
        /// administrative and is shielded from automation.
        /// </summary>
        public bool IsAdministrative => AdministrativeRoles.Contains(Role, StringComparer.OrdinalIgnoreCase);

        /// <summary>First token of <see cref="Name"/>, or null when the name is blank.</summary>
        public string? FirstName => SplitName().first;

        /// <summary>Everything after the first token of <see cref="Name"/>, or null when there is no
        /// second token.</summary>
        public string? LastName => SplitName().last;

        /// <summary>
        /// Splits on the first single space only. For example, "  first second third " is trimmed
        /// to "first second third", the separator falls at index 5, and the result is ("first",
        /// "second third"). A one-word name gives (word, null).
        /// </summary>
        private (string? first, string? last) SplitName()
        {
            // A null Name and a whitespace-only Name both collapse to empty here, so both yield
            // (null, null).
            var value = (Name ?? string.Empty).Trim();
            if (value.Length == 0)
                return (null, null);
            // Only a plain space counts as a separator; a name split by a tab stays a single
            // token.
            var separator = value.IndexOf(' ');
            if (separator < 0)
                return (value, null);
            // Trimming the remainder absorbs repeated spaces, so "first   last" still yields
            // "last" and not a string with leading blanks.
            var rest = value[(separator + 1)..].Trim();
            return (value[..separator], rest.Length > 0 ? rest : null);
        }
    }

    /// <summary>
    /// Role and Status are never null: ParseInvite substitutes defaults when the API leaves them
    /// out.
    /// </summary>
    internal sealed record ClaudeInvite(
        string InviteId,
        string Email,
        string Role,
        string Status,
        DateTime? InvitedAt,
        DateTime? ExpiresAt)
    {
        /// <summary>
        /// Because ParseInvite defaults a missing status to pending, an invite whose status field
        /// is absent counts as pending here.
        /// </summary>
        public bool IsPending => Status.Equals(InviteStatusPending, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Only roles with both an id and a name reach this record; see GetRolesAsync.
    /// </summary>
    internal sealed record ClaudeRole(string Id, string Name);

    /// <summary>
    /// Reads every organization role definition, across pages.
    /// </summary>
    internal async Task<IReadOnlyList<ClaudeRole>> GetRolesAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);
        var result = new List<ClaudeRole>();
        await foreach (var raw in PaginateByCursorAsync(connection, auth, "rbac_roles", ct))
        {
            var id = GetString(raw, "id");
            var name = GetString(raw, "name");
            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name))
                result.Add(new ClaudeRole(id, name));
        }

        return result;
    }

    /// <summary>
    /// Reads every organization member, across pages.
    /// </summary>
    /// <remarks>
    /// Needs the "read:members" scope.
    /// </remarks>
    internal async Task<IReadOnlyList<ClaudeMember>> GetMembersAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);
        var result = new List<ClaudeMember>();
        // Ids are compared case-insensitively, so a row repeated across page boundaries is kept
        // only once, and the first occurrence wins.
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // A null query means only limit and after_id go on the URL.
        await foreach (var raw in PaginateByIdAsync(connection, auth, "users", query: null, ct))
        {
            var member = ParseMember(raw);
            // seen.Add returns false for an id already taken, so the duplicate is skipped while
            // the first copy stays in order.
            if (member is not null && seen.Add(member.UserId))
                result.Add(member);
        }

        return result;
    }

    /// <summary>
    /// Reads every invitation, across pages.
    /// </summary>
    internal async Task<IReadOnlyList<ClaudeInvite>> GetInvitesAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);
        var result = new List<ClaudeInvite>();
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        await foreach (var raw in PaginateByIdAsync(connection, auth, "invites", query: null, ct))
        {
            var invite = ParseInvite(raw);
            if (invite is not null && seen.Add(invite.InviteId))
                result.Add(invite);
        }

        return result;
    }

    /// <summary>Looks one member up by Anthropic user id or email address, or returns null when neither
    /// is a member.</summary>
    internal async Task<ClaudeMember?> FindMemberAsync(
        ConnectorConnection connection, string userIdOrEmail, CancellationToken ct = default)
    {
        // Null, empty and whitespace-only input all return null without any request being sent.
        var value = (userIdOrEmail ?? string.Empty).Trim();
        if (value.Length == 0) return null;

        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);

        // Values starting with the user id prefix and containing no '@' go to a direct lookup by
        // id. Anything else is treated as an email and searched with a filtered list.
        if (value.StartsWith(UserIdPrefix, StringComparison.OrdinalIgnoreCase) && !value.Contains('@'))
            return await GetMemberByIdAsync(connection, auth, value, ct);

        // The email is percent-escaped so characters like '+' survive as a query value. The first
        // parseable row is returned as is, without comparing its email to the input.
        await foreach (var raw in PaginateByIdAsync(
                           connection, auth, "users", query: $"email={Uri.EscapeDataString(value)}", ct))
        {
            var member = ParseMember(raw);
            if (member is not null)
                return member;
        }

        return null;
    }

    /// <summary>
    /// Reads the full invitation list and filters locally; the email match is case-insensitive and
    /// only pending invites qualify.
    /// </summary>
    internal async Task<ClaudeInvite?> FindPendingInviteAsync(
        ConnectorConnection connection, string email, CancellationToken ct = default)
    {
        var value = (email ?? string.Empty).Trim();
        if (value.Length == 0) return null;

        // Each call re-reads every page of invitations, so repeated lookups cost a full list read
        // each time.
        var invites = await GetInvitesAsync(connection, ct);
        return invites.FirstOrDefault(i => i.IsPending &&
                                           i.Email.Equals(value, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// A value like "user_abc" goes to the direct id lookup, while "user_abc" plus an '@' anywhere
    /// is treated as an email.
    /// </summary>
    private const string UserIdPrefix = "user_";

    /// <summary>
    /// Returns null on 404, throws ClaudeApiException on any other non-success status, and
    /// otherwise parses the single member object in the body.
    /// </summary>
    private async Task<ClaudeMember?> GetMemberByIdAsync(
        ConnectorConnection connection, Auth auth, string userId, CancellationToken ct)
    {
        var url = $"{_options.BaseUrl()}/v1/organizations/users/{Uri.EscapeDataString(userId)}";
        using var response = await SendWithRetryAsync(a => Build(HttpMethod.Get, url, a), connection, auth, null, ct);
        var body = await response.Content.ReadAsStringAsync(ct);

        // The body is read before the status checks so it can go into the exception text. A 404
        // means no such user and is not an error.
        if (response.StatusCode == HttpStatusCode.NotFound)
            return null;

        if (!response.IsSuccessStatusCode)
            throw new ClaudeApiException(
                $"Anthropic member lookup failed ({(int)response.StatusCode}): {Describe(body)}{RateLimitSuffix()}");

        using var document = JsonDocument.Parse(body);
        return ParseMember(document.RootElement);
    }

    /// <summary>
    /// POST /v1/organizations/invites. Group ids are sent only when there are some.
    /// </summary>
    internal async Task<(ConnectorActionResult Result, ClaudeInvite? Invite)> CreateInviteAsync(
        ConnectorConnection connection, string email, string role, IReadOnlyList<string> groupIds,
        CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);

        var url = $"{_options.BaseUrl()}/v1/organizations/invites";

        // The dictionary serializes to a JSON object with exactly these keys, plus rbac_group_ids
        // when groups are given.
        var payload = new Dictionary<string, object?>
        {
            ["email"] = email,
            ["role"] = role
        };
        // An empty list leaves the key out entirely instead of sending an empty array.
        if (groupIds.Count > 0)
            payload["rbac_group_ids"] = groupIds;

        var body = JsonSerializer.Serialize(payload);

        using var response = await SendWithRetryAsync(a => Build(HttpMethod.Post, url, a, body), connection, auth, null, ct);
        var responseBody = await response.Content.ReadAsStringAsync(ct);

        if (!response.IsSuccessStatusCode)
            return (ConnectorActionResult.Fail(
                $"Anthropic refused the invitation for '{email}' ({(int)response.StatusCode}): " +
                $"{Describe(responseBody)}{RateLimitSuffix()}"), null);

        // A success response that cannot be parsed, or that ParseInvite rejects, still counts as a
        // created invitation with a null record.
        ClaudeInvite? invite = null;
        try
        {
            using var document = JsonDocument.Parse(responseBody);
            invite = ParseInvite(document.RootElement);
        }
        catch (JsonException)
        {
            // The invitation was created; reporting success without the echoed record is still correct.
        }

        // The "u" format renders the expiry as a universal sortable timestamp ending in Z; with no
        // parsed expiry, the sentence is left out.
        var expiry = invite?.ExpiresAt is { } e
            ? $" The invitation expires {e:u}."
            : string.Empty;

        // The external user id is the email echoed back by the API when available, otherwise the
        // email that was requested.
        return (ConnectorActionResult.Ok(
            $"Invited '{email}' to the Anthropic organization as '{role}'. They hold a seat from now, but " +
            $"cannot sign in until they accept the invitation email.{expiry}",
            externalUserId: invite?.Email ?? email), invite);
    }

    /// <summary>
    /// DELETE /v1/organizations/invites/{invite_id} - withdraws a pending invitation and releases the
    /// seat it was holding.
    /// </summary>
    internal Task<ConnectorActionResult> DeleteInviteAsync(
        ConnectorConnection connection, string inviteId, string email, CancellationToken ct = default) =>
        ExecuteAsync(
            connection,
            HttpMethod.Delete,
            $"{_options.BaseUrl()}/v1/organizations/invites/{Uri.EscapeDataString(inviteId)}",
            body: null,
            successMessage: "Withdrew the outstanding Anthropic invitation for '" + email + "'. The seat it " +
                            "was holding is back in the pool and the link in the invitation email no longer works.",
            externalUserId: email,
            ct: ct);

    /// <summary>
    /// POST /v1/organizations/users/{user_id} - sets the member's organization role.
    /// </summary>
    internal Task<ConnectorActionResult> UpdateRoleAsync(
        ConnectorConnection connection, string userId, string role, CancellationToken ct = default) =>
        ExecuteAsync(
            connection,
            HttpMethod.Post,
            $"{_options.BaseUrl()}/v1/organizations/users/{Uri.EscapeDataString(userId)}",
            JsonSerializer.Serialize(new Dictionary<string, object?>
            {
                ["role"] = role
            }),
            "Set the member's Anthropic organization role to '" + role + "'.",
            userId,
            ct);

    /// <summary>
    /// DELETE /v1/organizations/users/{user_id} - removes the user from the organization and frees
    /// their seat.
    /// </summary>
    internal Task<ConnectorActionResult> RemoveMemberAsync(
        ConnectorConnection connection, string userId, string email, CancellationToken ct = default) =>
        ExecuteAsync(
            connection,
            HttpMethod.Delete,
            $"{_options.BaseUrl()}/v1/organizations/users/{Uri.EscapeDataString(userId)}",
            body: null,
            successMessage: "Removed '" + email + "' from the Anthropic organization; their seat is back in the pool.",
            externalUserId: userId,
            ct: ct);

    /// <summary>
    /// Returns null for anything that is not a JSON object or lacks a non-empty id or email.
    /// Callers rely on that null to skip a row.
    /// </summary>
    private static ClaudeMember? ParseMember(JsonElement element)
    {
        if (element.ValueKind != JsonValueKind.Object) return null;
        var id = GetString(element, "id");
        var email = GetString(element, "email");
        // Both id and email are required because every caller keys on them: dedupe by UserId,
        // matching by Email.
        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(email)) return null;

        // A missing role defaults to the standard user role, so such members are never treated as
        // administrative.
        return new ClaudeMember(
            UserId: id,
            Email: email,
            Name: GetString(element, "name"),
            Role: GetString(element, "role") ?? RoleUser,
            AddedAt: GetDate(element, "added_at"));
    }

    /// <summary>
    /// Mirrors ParseMember: a non-object, or a row missing its id or email, becomes null.
    /// </summary>
    private static ClaudeInvite? ParseInvite(JsonElement element)
    {
        if (element.ValueKind != JsonValueKind.Object) return null;
        var id = GetString(element, "id");
        var email = GetString(element, "email");
        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(email)) return null;

        // Missing role falls back to user and missing status to pending, so the record is always
        // complete enough for IsPending.
        return new ClaudeInvite(
            InviteId: id,
            Email: email,
            Role: GetString(element, "role") ?? RoleUser,
            Status: GetString(element, "status") ?? InviteStatusPending,
            InvitedAt: GetDate(element, "invited_at"),
            ExpiresAt: GetDate(element, "expires_at"));
    }

    /// <summary>
    /// Checks the connection: reads members, invitations, groups (Enterprise), workspaces (Console) and
    /// spend, and reports what works with diagnostics.
    /// </summary>
    public async Task<ConnectorActionResult> PingAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        // Diagnostics collect throughout, including from AuthAsync, and are attached to every
        // returned result, including the failure paths in the catch blocks.
        var diag = new List<string>();

        try
        {
            // forceRefresh true makes the check resolve the organization context again instead of
            // trusting a cached one. Passing diag lets AuthAsync log the masked key.
            var auth = await AuthAsync(connection, diag, forceRefresh: true, ct: ct);
            var context = auth.Context;

            var successes = new List<string>();
            var failures = new List<string>();
            var warnings = new List<string>();

            // An unknown type is only a warning; the probes below still run, though the group and
            // workspace probes are skipped because they depend on IsEnterprise or IsConsole.
            if (context.Type == ClaudeOrganizationType.Unknown)
                warnings.Add(
                    "TalleRex could not tell whether this is a Claude Console or a Claude Enterprise " +
                    "organization, so only the operations both share are available. Set the Anthropic " +
                    "product explicitly on this connection.");

            // Every probe runs regardless of the others, so one refused read cannot hide that the rest work.
            await ProbeAsync(
                "Members",
                async () =>
                {
                    // Only the member read is timed; the duration goes into diagnostics, not into
                    // the summary message.
                    var t0 = Stopwatch.StartNew();
                    var members = await GetMembersAsync(connection, ct);
                    t0.Stop();
                    // Counts members whose role is owner, membership admin or primary owner,
                    // ignoring case.
                    var administrative = members.Count(m => m.IsAdministrative);
                    diag.Add(
                        $"Members: {members.Count} readable in {t0.ElapsedMilliseconds}ms — {administrative} " +
                        "holding an administrative role.");

                    if (administrative > 0)
                        diag.Add(
                            $"{administrative} member(s) hold owner, membership admin or primary owner. " +
                            "Anthropic refuses to change or remove those through the API, so TalleRex " +
                            "cannot offboard them — they have to be handled in the Anthropic console.");

                    return $"{members.Count} member(s) readable.";
                },
                successes, failures, warnings, diag,
                "The Admin API key needs the read:members scope (Claude Enterprise keys carry only the scopes " +
                "selected when they were created, and scopes cannot be added later — create a new key).");

            await ProbeAsync(
                "Invitations",
                async () =>
                {
                    var invites = await GetInvitesAsync(connection, ct);
                    var pending = invites.Count(i => i.IsPending);
                    diag.Add($"Invitations: {invites.Count} readable — {pending} still pending.");

                    if (pending > 0)
                        diag.Add(
                            $"{pending} invitation(s) have been sent and not accepted. On a plan with a " +
                            "finite seat pool each one is already holding a seat, so they appear in the " +
                            "inventory as occupied.");

                    return $"{invites.Count} invitation(s) readable.";
                },
                successes, failures, warnings, diag,
                "Reading invitations uses the same read:members scope as members; a key that can do one and not the other is unusual and worth re-creating.");

            // --- Groups -------------------------------------------------
            var wantedGroups = ClaudeSettingKeys.Groups(connection);

            // The group probe runs only for Enterprise contexts. Otherwise configured groups
            // produce a warning, and only when at least one is configured.
            if (context.IsEnterprise)
            {
                await ProbeAsync(
                    "Groups",
                    async () =>
                    {
                        var all = await GetGroupsAsync(connection, ct);
                        diag.Add(all.Count > 0
                            ? "Groups: " + string.Join(", ",
                                all.Select(g => $"{g.Name} ({g.Id}" +
                                                $"{(g.IsScimManaged ? ", identity-provider managed" : string.Empty)})"))
                            : "Groups: none defined in this enterprise.");

                        VerifyConfigured(wantedGroups, all, diag, warnings);

                        // The SCIM warning is suppressed when the connection is marked read-only,
                        // because no writes would be attempted anyway.
                        if (all.Any(g => g.IsScimManaged) && !ClaudeSettingKeys.IsReadOnly(connection))
                        {
                            warnings.Add(Sentence(
                                "this enterprise has groups provisioned by an identity provider, which usually means " +
                                "SCIM also owns membership — if it does, Anthropic will refuse every invite, role " +
                                "change and removal TalleRex attempts. Consider turning on 'Accounts are " +
                                "provisioned by another system'"));

                            diag.Add(
                                "NOTE: this enterprise has groups " +
                                "provisioned by an identity provider, which usually means SCIM also " +
                                "owns membership — if it does, Anthropic will refuse every invite, role " +
                                "change and removal TalleRex attempts. Consider turning on 'Accounts are " +
                                "provisioned by another system'.");
                        }

                        return $"{all.Count} group(s) readable.";
                    },
                    successes, failures, warnings, diag,
                    "Reading groups needs the read:rbac_groups scope on a key created for all linked organizations. " +
                    "Only needed if new starters should be placed into groups.",
                    optional: true);
            }
            else if (wantedGroups.Count > 0)
            {
                // This warning is added directly, not through ProbeAsync, so it never counts as a
                // failure.
                var message = $"{wantedGroups.Count} group(s) are configured on this connection, but groups exist only " +
                              "on Claude Enterprise, so they will be ignored when inviting anybody";
                warnings.Add(Sentence(message));
                diag.Add("NOTE: " + message + ".");
            }

            // --- Workspaces ---------------------------------------------
            IReadOnlyList<ClaudeWorkspace> workspaces = Array.Empty<ClaudeWorkspace>();
            // This probe must run before the spend probe: it fills the captured workspaces list,
            // which the spend probe uses to turn workspace ids into names.
            if (context.IsConsole)
                await ProbeAsync(
                    "Workspaces",
                    async () =>
                    {
                        workspaces = await GetWorkspacesAsync(connection, ct);
                        var active = workspaces.Count(w => !w.IsArchived);
                        diag.Add(
                            workspaces.Count > 0
                                ? "Workspaces: " + string.Join(", ",
                                    workspaces.Select(w =>
                                        $"{w.Name} ({w.Id}{(w.IsArchived ? ", archived" : string.Empty)})"))
                                : "Workspaces: none besides the default workspace.");

                        return $"{active} active workspace(s).";
                    },
                    successes, failures, warnings, diag,
                    "Reading workspaces needs a Claude Console Admin API key.",
                    optional: true);

            // --- Spend --------------------------------------------------
            await ProbeAsync(
                "Spend",
                async () =>
                {
                    // The spend is broken down by workspace only for Console contexts; on
                    // Enterprise, ByWorkspace stays empty.
                    var spend = await GetSpendAsync(connection, SpendReportDays, context.IsConsole, ct);
                    if (!spend.DataRefreshedAt.HasValue)
                    {
                        diag.Add($"Spend: no usage data exported yet for {spend.From:yyyy-MM-dd} – {spend.To:yyyy-MM-dd}.");
                        return "No spend data available yet.";
                    }

                    // If the workspace probe was skipped or failed, this map is empty and the raw
                    // workspace ids are printed instead of names.
                    var names = workspaces.ToDictionary(w => w.Id, w => w.Name, StringComparer.Ordinal);
                    diag.Add(
                        $"Spend {spend.From:yyyy-MM-dd} – {spend.To:yyyy-MM-dd}: {Usd(spend.TotalUsd)} (after discounts, before " +
                        $"credits; complete up to {spend.DataRefreshedAt:u}).");

                    // The lines are indented under the spend total, largest spend first, as
                    // GetSpendAsync orders them.
                    foreach (var (workspaceId, usd) in spend.ByWorkspace)
                        diag.Add("  " + names.GetValueOrDefault(workspaceId, workspaceId) + ": " + Usd(usd));

                    return $"Spend in the last {SpendReportDays} days: {Usd(spend.TotalUsd)} " +
                           $"(data up to {spend.DataRefreshedAt:u}).";
                },
                successes, failures, warnings, diag,
                context.IsEnterprise
                    ? "On Claude Enterprise the spend and per-person activity need a key with the read:analytics scope, " +
                      "which the primary owner can only create once the Analytics API is enabled for the organization. " +
                      "Without it no spend is shown and the unused-seat recommendation does not fire."
                    : "Reading spend needs an Admin API key. Without it no spend is shown and the unused-seat " +
                      "recommendation does not fire.",
                optional: true);

            // The exact string match against "managed" is case-sensitive, unlike the role
            // comparisons elsewhere in this client.
            if (ClaudeSettingKeys.InviteRole(connection) == RoleManaged && wantedGroups.Count == 0)
            {
                warnings.Add(Sentence(
                    "new users are set to be invited with the 'managed' role but no groups are configured — " +
                    "a managed member's permissions come entirely from their groups, so they would be created " +
                    "able to sign in and do nothing"));
                diag.Add(
                    "WARNING: new users are set to be invited with the 'managed' role but " +
                    "no groups are configured — a managed member's permissions come entirely from their groups, " +
                    "so they would be created able to sign in and do nothing.");
            }

            if (ClaudeSettingKeys.IsReadOnly(connection))
            {
                diag.Add("This connection is marked as externally provisioned: TalleRex will " +
                         "report on the Anthropic organization but will not invite, remove or re-role anybody.");
            }

            // RateLimit reflects whichever response was captured last, so after these probes it is
            // the allowance seen by the final request.
            var rateLimit = RateLimit;
            if (!string.IsNullOrEmpty(rateLimit))
                diag.Add("Organization request allowance: " + rateLimit + ".");

            // Only non-optional probes feed failures, so a failed groups, workspaces or spend read
            // still yields an Ok result carrying warnings.
            if (failures.Count > 0)
            {
                return ConnectorActionResult
                    .Fail(
                        $"Reached {context.ProductName} organization {context.Describe()}, but {failures.Count} of the " +
                        "things this connection needs did not work: " + string.Join("; ", failures) +
                        Warned(warnings))
                    .WithDiagnostics(diag);
            }

            return ConnectorActionResult
                .Ok(
                    $"Claude connection succeeded against {context.ProductName} organization {context.Describe()}. " +
                    string.Join(" ", successes) + Warned(warnings))
                .WithDiagnostics(diag);
        }
        catch (ClaudeApiException ex)
        {
            // Errors raised directly by this client, such as a missing key or an unresolved
            // context, already carry a readable message and are returned as they are.
            return ConnectorActionResult.Fail(ex.Message).WithDiagnostics(diag);
        }
        catch (Exception ex)
        {
            // Anything else, including network errors and a cancellation that escaped a probe, is
            // reported as a failure before any response arrived.
            diag.Add($"Request did not complete: {ex.GetType().Name}: {ex.Message}");
            return ConnectorActionResult
                .Fail("Claude connection failed before a response was received: " + ex.Message)
                .WithDiagnostics(diag);
        }
    }

    /// <summary>
    /// Runs one probe and routes its outcome into the right list. The returned text goes to
    /// successes. An exception goes to failures, or to warnings when optional is true, and the
    /// remedy text is added to diag either way.
    /// </summary>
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
            // The probe's own return value is the success sentence, so each probe decides how its
            // success is summarized.
            successes.Add(await probe());
        }
        catch (OperationCanceledException)
        {
            // Cancellation is not recorded as a probe failure; it ends the whole check.
            throw;
        }
        catch (Exception ex)
        {
            // The area prefix keeps the failure text attributable, for example "Spend: ..." in the
            // combined message.
            var message = $"{area}: {ex.Message}";
            diag.Add($"FAILED — {message} {remedy}");

            // An optional probe's failure becomes a warning sentence, while the remedy stays in
            // diagnostics only.
            if (optional)
            {
                diag.Add($"'{area}' is optional — the connection still works without it, " +
                         "with reduced data.");
                warnings.Add(Sentence(message));
            }
            else
            {
                failures.Add(message);
            }
        }
    }

    /// <summary>US dollars with cents.</summary>
    private static string Usd(decimal amount) => amount.ToString("C2", CultureInfo.GetCultureInfo("en-US"));

    /// <summary>Optional-feature problems appended to a message; empty when there are none.</summary>
    private static string Warned(List<string> warnings) => warnings.Count == 0
        ? string.Empty
        : " " + (warnings.Count == 1 ? "Warning" : $"Warnings ({warnings.Count})") + ": " +
          string.Join(" ", warnings);

    /// <summary>Ends the text with a full stop unless it already ends with a sentence mark.</summary>
    private static string Sentence(string text) =>
        text.EndsWith('.') || text.EndsWith('!') || text.EndsWith('?') ? text : text + ".";

    /// <summary>The Anthropic request allowance <see cref="CaptureRateLimit"/> last saw.</summary>
    internal string? RateLimit => _rateLimit;

    /// <summary>
    /// Reports each configured group name or id that matches nothing in the enterprise.
    /// </summary>
    private static void VerifyConfigured(
        IReadOnlyList<string> configured, IReadOnlyList<ClaudeGroup> available,
        List<string> diag, List<string> warnings)
    {
        // Each configured entry is checked on its own, so one unmatched entry warns without hiding
        // the entries that did match.
        foreach (var name in configured)
        {
            // An entry matches either a group's name or its id, ignoring case; for example,
            // "engineering" matches a group named "Engineering".
            var found = available.Any(group =>
                group.Name.Equals(name, StringComparison.OrdinalIgnoreCase) ||
                group.Id.Equals(name, StringComparison.OrdinalIgnoreCase));

            if (found)
                diag.Add($"Configured group '{name}' exists in this enterprise.");
            else
            {
                var message = $"the configured group '{name}' does not match anything in this enterprise, so " +
                              "new users will be invited without it and will not receive the permissions it " +
                              "carries";
                warnings.Add(Sentence(message));
                diag.Add($"WARNING: {message}.");
            }
        }
    }

    // Workspaces --------------------------------------------------------------------------------------

    /// <summary>
    /// Reads every workspace, including archived ones. Workspaces are a Claude Console concept.
    /// </summary>
    internal async Task<IReadOnlyList<ClaudeWorkspace>> GetWorkspacesAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        // Groups exist on Enterprise and workspaces on Console; PingAsync only calls this for
        // Console contexts, though nothing here checks the type.
        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);
        var result = new List<ClaudeWorkspace>();

        // include_archived=true is needed so IsArchived can be true at all; otherwise archived
        // workspaces would not be listed.
        await foreach (var raw in PaginateByIdAsync(
                           connection, auth, "workspaces", query: "include_archived=true", ct: ct))
        {
            var id = GetString(raw, "id");
            if (string.IsNullOrEmpty(id)) continue;
            // A workspace without a name is shown by its id; archived_at being present is what
            // marks it as archived.
            result.Add(new ClaudeWorkspace(id, GetString(raw, "name") ?? id, GetDate(raw, "archived_at")));
        }

        return result;
    }

    /// <summary>
    /// Archived state is derived purely from whether archived_at parsed to a date.
    /// </summary>
    internal sealed record ClaudeWorkspace(string Id, string Name, DateTime? ArchivedAt)
    {
        public bool IsArchived => ArchivedAt.HasValue;
    }

    // Spend and last activity -------------------------------------------------------------------------

    /// <summary>The earliest day the analytics reports are read from.</summary>
    private static readonly DateTime AnalyticsFloor = new(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>The longest window requested from an analytics report at once, in days.</summary>
    private const int AnalyticsMaxSpanDays = 31;

    /// <summary>Page size requested from the analytics reports.</summary>
    private const int AnalyticsPageSize = 1000;

    /// <summary>The anthropic-beta header sent with analytics requests.</summary>
    private const string AnalyticsBeta = "analytics-usage-cost-2026-08-24";

    /// <summary>Actor type of a person in the usage report.</summary>
    private const string ActorTypeUser = "user_actor";

    /// <summary>Days of spend read by the connection check.</summary>
    private const int SpendReportDays = 30;

    /// <summary>
    /// From and To are the requested window in UTC. TotalUsd is the sum of all cost rows.
    /// ByWorkspace is ordered largest first. DataRefreshedAt is null when no page reported a
    /// refresh time.
    /// </summary>
    internal sealed record ClaudeSpend(
        DateTime From,
        DateTime To,
        decimal TotalUsd,
        IReadOnlyList<(string WorkspaceId, decimal Usd)> ByWorkspace,
        DateTime? DataRefreshedAt);

    /// <summary>
    /// CoveredFrom is the start of the oldest window actually read. The email map uses
    /// case-insensitive keys and the user-id map uses ordinal keys.
    /// </summary>
    internal sealed record ClaudeActivity(
        DateTime CoveredFrom,
        IReadOnlyDictionary<string, DateTime> ByUserId,
        IReadOnlyDictionary<string, DateTime> ByEmail);

    /// <summary>
    /// Spend over the last <paramref name="days"/> days (at most <see cref="AnalyticsMaxSpanDays"/>), in
    /// dollars, optionally broken down by workspace, largest first.
    /// </summary>
    internal async Task<ClaudeSpend> GetSpendAsync(
        ConnectorConnection connection, int days, bool byWorkspace, CancellationToken ct = default)
    {
        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);

        // The window end is the current moment, not the start of today, so the last day is
        // partial.
        var to = DateTime.UtcNow;
        // days is clamped to 1..31 before going back; for example, days 90 becomes 31, and the
        // start is then pushed later if it would fall before the earliest readable day.
        var from = Max(to.AddDays(-Math.Clamp(days, 1, AnalyticsMaxSpanDays)), EarliestReadable(to));
        // group_by%5B%5D is the percent-encoded form of group_by[]; it is added only when a
        // per-workspace breakdown is wanted.
        var query = Range(from, to) + (byWorkspace ? "&group_by%5B%5D=workspace_id" : string.Empty);

        var total = 0m;
        var perWorkspace = new Dictionary<string, decimal>(StringComparer.Ordinal);
        DateTime? refreshedAt = null;

        // The onPage callback runs once per page, so refreshedAt ends up holding the value from
        // the last page read.
        await foreach (var row in PaginateAnalyticsAsync(
                           connection, auth, "cost", query,
                           root => refreshedAt = GetDate(root, "data_refreshed_at"), ct))
        {
            // Rows without a cost object, or whose amount cannot be read as a decimal, are skipped
            // rather than counted as zero.
            if (!row.TryGetProperty("cost", out var cost)) continue;
            if (Cents(cost) is not { } cents) continue;

            // Amounts are treated as cents: an amount of 1234.5 adds 12.345 dollars to the total.
            var usd = cents / 100m;
            total += usd;

            // Only rows carrying a non-empty workspace_id in their group contribute to the
            // breakdown; all rows still count toward the total.
            if (row.TryGetProperty("group", out var group) &&
                GetString(group, "workspace_id") is { Length: > 0 } workspaceId)
            {
                perWorkspace[workspaceId] = perWorkspace.GetValueOrDefault(workspaceId) + usd;
            }
        }

        // Sorting by value descending puts the costliest workspace first; equal amounts come out
        // in no guaranteed order relative to each other.
        return new ClaudeSpend(
            from,
            to,
            total,
            perWorkspace.OrderByDescending(p => p.Value).Select(p => (p.Key, p.Value)).ToList(),
            refreshedAt);
    }

    /// <summary>
    /// The most recent day each wanted user shows activity in the usage report, looking back at most
    /// <paramref name="lookbackDays"/> days, newest windows first, and stopping once every wanted user
    /// has been found.
    /// </summary>
    internal async Task<ClaudeActivity> GetLastActivityAsync(
        ConnectorConnection connection, IEnumerable<string> wantedUserIds, int lookbackDays,
        CancellationToken ct = default)
    {
        // Ordinal comparison means the wanted ids must match the report's user_id casing exactly
        // to be found.
        var remaining = new HashSet<string>(wantedUserIds, StringComparer.Ordinal);
        var byUserId = new Dictionary<string, DateTime>(StringComparer.Ordinal);
        // Emails are recorded for every user row seen, not only wanted users, and matched
        // case-insensitively.
        var byEmail = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        // Working in whole days: end is midnight UTC today, so the first window ends at the start
        // of the current day.
        var end = DateTime.UtcNow.Date;
        // A lookback below 1 is raised to 1 day, and the floor never goes earlier than
        // EarliestReadable.
        var floor = Max(end.AddDays(-Math.Max(1, lookbackDays)), EarliestReadable(end));
        var coveredFrom = end;

        // With no wanted ids, nothing is requested and the empty maps are returned with
        // CoveredFrom equal to today.
        if (remaining.Count == 0)
            return new ClaudeActivity(coveredFrom, byUserId, byEmail);

        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);

        // Walks backwards in windows of at most 31 days. For lookbackDays 90, the windows are
        // [end-31, end], [end-62, end-31] and [end-90, end-62], the last one cut at the floor.
        while (end > floor && remaining.Count > 0)
        {
            // The final window is shortened to the floor, so no day before the floor is ever
            // requested.
            var start = Max(end.AddDays(-AnalyticsMaxSpanDays), floor);
            // Daily buckets ordered newest first mean the first row seen for a user is their most
            // recent active day within this window.
            var query = Range(start, end) + "&group_by%5B%5D=actor&time_bucket_width=1d&order_by=time&order=desc";

            // The inner break exits only this page loop; the outer while then also stops because
            // remaining is empty.
            await foreach (var row in PaginateAnalyticsAsync(connection, auth, "usage", query, onPage: null, ct))
            {
                // Rows grouped by anything other than a person actor (one whose type is
                // user_actor) are skipped.
                if (!row.TryGetProperty("group", out var group) ||
                    !group.TryGetProperty("actor", out var actor) ||
                    actor.ValueKind != JsonValueKind.Object ||
                    GetString(actor, "type") != ActorTypeUser)
                {
                    continue;
                }

                // A row without a parseable bucket start has no day to record and is skipped.
                if (GetDate(row, "starting_at") is not { } day) continue;

                var userId = GetString(actor, "user_id");
                // TryAdd keeps the first, and therefore newest, day for a user; later and older
                // rows for the same id leave it unchanged.
                if (!string.IsNullOrEmpty(userId) && byUserId.TryAdd(userId, day))
                    remaining.Remove(userId);

                // Accepts either email_address or email, preferring email_address when both are
                // present.
                var email = GetString(actor, "email_address") ?? GetString(actor, "email");
                if (!string.IsNullOrEmpty(email))
                    byEmail.TryAdd(email, day);

                // Stops reading further rows once every wanted user has a date, which avoids
                // paging through the rest of the window.
                if (remaining.Count == 0) break;
            }

            // Recorded after the window is read so CoveredFrom always names the oldest day
            // actually examined.
            coveredFrom = start;
            end = start;
        }

        return new ClaudeActivity(coveredFrom, byUserId, byEmail);
    }

    /// <summary>
    /// Pages an analytics report by its next_page token and yields cloned rows. It throws instead
    /// of truncating when the page cap is reached.
    /// </summary>
    private async IAsyncEnumerable<JsonElement> PaginateAnalyticsAsync(
        ConnectorConnection connection, Auth auth, string report, string query, Action<JsonElement>? onPage,
        [EnumeratorCancellation] CancellationToken ct)
    {
        var path = "analytics/" + report;
        string? page = null;
        // Counts page transitions, not rows; it is compared with MaxPages after each page that has
        // a successor.
        var pages = 0;

        while (true)
        {
            // The caller's query is always appended and is expected to be non-empty; the page
            // token is escaped because it is opaque.
            var url = $"{_options.BaseUrl()}/v1/organizations/{path}?limit={AnalyticsPageSize}&{query}";
            if (page is not null)
                url += "&page=" + Uri.EscapeDataString(page);

            List<JsonElement> rows;
            string? next;
            // The request factory rebuilds the message for each retry attempt; the analytics
            // endpoints get the beta header too.
            using (var response = await SendWithRetryAsync(
                       a => Build(HttpMethod.Get, url, a, beta: AnalyticsBeta), connection, auth, null, ct))
            {
                var body = await response.Content.ReadAsStringAsync(ct);
                if (!response.IsSuccessStatusCode)
                    throw new ClaudeApiException(
                        $"Anthropic {path} request failed ({(int)response.StatusCode}): {Describe(body)}{RateLimitSuffix()}");

                using var document = JsonDocument.Parse(body);
                // ReadData clones the rows, so they stay valid after this using block disposes the
                // document.
                rows = ReadData(document.RootElement);
                next = GetString(document.RootElement, "next_page");
                // Invoked while the document is still alive, so the callback may read the root,
                // but must copy out any value it keeps.
                onPage?.Invoke(document.RootElement);
            }

            foreach (var row in rows)
                yield return row;

            // An empty page also ends the read, even if next_page is set, so a server that keeps
            // returning tokens with no rows cannot loop forever.
            if (next is null || rows.Count == 0)
                yield break;

            // With MaxPages 5, five pages are yielded and the throw happens only when a sixth
            // would be needed; a MaxPages of 0 or less throws after the first page if more remain.
            pages++;
            if (pages >= _options.MaxPages)
                throw new ClaudeApiException(
                    $"Anthropic {path} returned more than {pages} pages of {AnalyticsPageSize} rows; the read " +
                    "was stopped rather than reported incomplete.");

            page = next;
        }
    }

    /// <summary>
    /// Both bounds are percent-escaped, so the ':' characters in the timestamps are sent encoded.
    /// </summary>
    private static string Range(DateTime from, DateTime to) =>
        "starting_at=" + Uri.EscapeDataString(Rfc3339(from)) + "&ending_at=" + Uri.EscapeDataString(Rfc3339(to));

    /// <summary>
    /// Converts to UTC and drops fractional seconds, giving the form yyyy-MM-ddTHH:mm:ssZ.
    /// </summary>
    private static string Rfc3339(DateTime value) =>
        value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

    /// <summary>The earliest day readable: the analytics floor, or a year back, whichever is later.</summary>
    private static DateTime EarliestReadable(DateTime now) => Max(AnalyticsFloor, now.Date.AddDays(-364));

    /// <summary>
    /// Returns a when both are equal; the DateTime Kind is not compared.
    /// </summary>
    private static DateTime Max(DateTime a, DateTime b) => a > b ? a : b;

    /// <summary>
    /// Accepts the amount as a JSON string or a JSON number, parsing strings with the invariant
    /// culture so '.' is always the decimal point; any other kind yields null.
    /// </summary>
    private static decimal? Cents(JsonElement cost)
    {
        if (!cost.TryGetProperty("amount", out var amount)) return null;

        // NumberStyles.Number allows thousands separators and a sign but not an exponent, so "1e3"
        // as a string is rejected.
        return amount.ValueKind switch
        {
            JsonValueKind.String when decimal.TryParse(
                amount.GetString(), NumberStyles.Number, CultureInfo.InvariantCulture, out var parsed) => parsed,
            JsonValueKind.Number when amount.TryGetDecimal(out var number) => number,
            _ => null
        };
    }

    // Authentication and transport --------------------------------------------------------------------

    private readonly record struct Auth(string AdminKey, ClaudeOrganizationContext Context);

    /// <summary>
    /// Exposes the resolved organization context without issuing an API request of its own, beyond
    /// whatever the context service does.
    /// </summary>
    internal async Task<ClaudeOrganizationContext> GetContextAsync(
        ConnectorConnection connection, CancellationToken ct = default) =>
        (await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct)).Context;

    /// <summary>
    /// Reads the key from the connection on every call, so a key changed on the connection is
    /// picked up by the next request or re-authentication.
    /// </summary>
    private async Task<Auth> AuthAsync(
        ConnectorConnection connection, List<string>? diag, bool forceRefresh, CancellationToken ct)
    {
        // The stored secret is kept untrimmed so its length can be compared with the trimmed key
        // below.
        var stored = connection.Secret("adminKey");
        var adminKey = stored.Trim();
        if (adminKey.Length == 0)
            throw new ClaudeApiException(
                "This Claude connection has no Admin API key stored. Add one on the connection: for Claude " +
                "Console it is created under Settings, Admin keys; for Claude Enterprise under claude.ai, " +
                "Organization settings, API.");

        // Credential diagnostics are written only when a diag list is passed, which in this client
        // happens from PingAsync.
        if (diag is not null)
        {
            diag.Add($"Credential: Admin API key {Mask(adminKey)} ({adminKey.Length} chars).");
            // Differing lengths mean whitespace was stripped; the request still proceeds with the
            // trimmed key.
            if (stored.Length != adminKey.Length)
                diag.Add("WARNING: the stored Admin API key had surrounding whitespace and was trimmed — " +
                         "re-save it without leading or trailing spaces or newlines.");
        }

        // The context service sees the trimmed key, so it resolves against the same value that is
        // later sent in x-api-key.
        var context = await contextService.ResolveAsync(connection, adminKey, diag, forceRefresh, ct);
        return new Auth(adminKey, context);
    }

    /// <summary>
    /// Builds a new request on each call, because a sent HttpRequestMessage cannot be sent again;
    /// that is why retries take a factory.
    /// </summary>
    private HttpRequestMessage Build(HttpMethod method, string url, Auth auth, string? body = null, string? beta = null)
    {
        var request = new HttpRequestMessage(method, url);
        // The key goes in a custom header, not an Authorization scheme, and the version header is
        // always sent.
        request.Headers.Add("x-api-key", auth.AdminKey);
        request.Headers.Add("anthropic-version", _options.AnthropicVersion);
        // The beta header is added only for analytics calls, which pass it explicitly.
        if (beta is not null)
            request.Headers.Add("anthropic-beta", beta);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        if (body is not null)
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        return request;
    }

    /// <summary>Sends once; on 429 waits as told (within the configured maximum) and retries once; on
    /// 401 drops the cached organization context, re-authenticates and retries once.</summary>
    private async Task<HttpResponseMessage> SendWithRetryAsync(
        Func<Auth, HttpRequestMessage> requestFactory, ConnectorConnection connection, Auth auth,
        List<string>? diag, CancellationToken ct)
    {
        // requestFactory is called again for every attempt, and SendOnceAsync disposes each
        // request after it is sent.
        var response = await SendOnceAsync(requestFactory(auth), ct);

        // A 429 is retried only when RetryAfter gives a wait within the maximum; otherwise the 429
        // response falls through and is returned to the caller.
        if (response.StatusCode == HttpStatusCode.TooManyRequests && RetryAfter(response) is { } wait)
        {
            diag?.Add($"Throttled by Anthropic (429); waiting {wait.TotalSeconds:0}s and retrying once.");
            response.Dispose();
            await Task.Delay(wait, ct);
            response = await SendOnceAsync(requestFactory(auth), ct);
        }

        // Any response other than 401, including a second 429 or a 401-free failure, goes back to
        // the caller for status handling.
        if (response.StatusCode != HttpStatusCode.Unauthorized)
            return response;

        diag?.Add("First attempt returned 401; dropping the cached organization context and retrying once.");
        response.Dispose();
        // The cached context is dropped before re-authenticating so the next resolve cannot reuse
        // the context that was just refused.
        contextService.Invalidate(connection.ConnectionId);
        // The retry after 401 happens once; a second 401 is returned as is, and that retry gets no
        // 429 handling.
        var refreshed = await AuthAsync(connection, diag, forceRefresh: true, ct: ct);
        return await SendOnceAsync(requestFactory(refreshed), ct);
    }

    /// <summary>
    /// Sends one request, records its rate-limit headers and returns the response; the caller owns
    /// and must dispose the response.
    /// </summary>
    private async Task<HttpResponseMessage> SendOnceAsync(HttpRequestMessage request, CancellationToken ct)
    {
        // The request is disposed as soon as the response arrives, which also disposes its
        // content.
        using (request)
        {
            var response = await httpClient.SendAsync(request, ct);
            CaptureRateLimit(response);
            return response;
        }
    }

    /// <summary>How long to wait before retrying a throttled request, or null when the wait would exceed
    /// the configured maximum.</summary>
    private TimeSpan? RetryAfter(HttpResponseMessage response)
    {
        // The maximum wait is at least 1 second even when configured as 0 or negative.
        var maxWait = TimeSpan.FromSeconds(Math.Max(1, _options.ThrottleRetryMaxWaitSeconds));
        var header = response.Headers.RetryAfter;

        // Prefers a relative Retry-After, then an absolute date minus now, then the configured
        // fallback. For example, with a maximum of 30 and a fallback of 5: a header of 10 seconds
        // gives 10, 120 seconds gives null, and no header gives 5.
        var wait = header?.Delta
                   ?? (header?.Date is { } date
                       ? date - DateTimeOffset.UtcNow
                       : TimeSpan.FromSeconds(Math.Max(1, _options.ThrottleRetryFallbackSeconds)));

        // A date already in the past gives a zero or negative wait, which is replaced by the
        // fallback so the retry is not sent instantly.
        if (wait <= TimeSpan.Zero)
            wait = TimeSpan.FromSeconds(Math.Max(1, _options.ThrottleRetryFallbackSeconds));

        // Null tells SendWithRetryAsync not to retry and to hand the 429 response back instead.
        return wait > maxWait ? null : wait;
    }

    /// <summary>
    /// Overwrites the shared _rateLimit text after every response that carries the allowance
    /// headers; later messages and PingAsync read it.
    /// </summary>
    private void CaptureRateLimit(HttpResponseMessage response)
    {
        var remaining = Header(response, "anthropic-ratelimit-requests-remaining");
        var limit = Header(response, "anthropic-ratelimit-requests-limit");
        var reset = Header(response, "anthropic-ratelimit-requests-reset");
        // Responses with neither header leave the previous text in place, so the last reported
        // allowance survives unrelated responses.
        if (remaining is null && limit is null)
            return;

        // Missing parts print as "?"; remaining 45 and limit 50 with a reset value produce "45 of
        // 50 request(s) left, resets " followed by that value.
        var text = new StringBuilder()
            .Append(remaining ?? "?").Append(" of ").Append(limit ?? "?").Append(" request(s) left");
        if (reset is not null)
            text.Append(", resets ").Append(reset);
        _rateLimit = text.ToString();
    }

    /// <summary>
    /// Only the first value of a repeated header is used.
    /// </summary>
    private static string? Header(HttpResponseMessage response, string name) =>
        response.Headers.TryGetValues(name, out var values) ? values.FirstOrDefault() : null;

    /// <summary>
    /// Appended to error messages so a failure shows the allowance as of the most recent captured
    /// response, which may predate the failing call.
    /// </summary>
    private string RateLimitSuffix() =>
        _rateLimit is not null
            ? " [organization request allowance as last reported: " + _rateLimit + "]"
            : string.Empty;

    /// <summary>
    /// Shared path for the single-request write operations: it authenticates, sends with retries,
    /// and maps the status to Ok with the caller's message or Fail with the described error body.
    /// </summary>
    private async Task<ConnectorActionResult> ExecuteAsync(
        ConnectorConnection connection, HttpMethod method, string url, string? body, string successMessage,
        string externalUserId, CancellationToken ct)
    {
        var auth = await AuthAsync(connection, diag: null, forceRefresh: false, ct: ct);
        using var response = await SendWithRetryAsync(a => Build(method, url, a, body), connection, auth, null, ct);
        var responseBody = await response.Content.ReadAsStringAsync(ct);

        // Success is judged by status code alone; the response body is only used in the failure
        // message.
        return response.IsSuccessStatusCode
            ? ConnectorActionResult.Ok(successMessage, externalUserId)
            : ConnectorActionResult.Fail(
                $"Anthropic rejected the request ({(int)response.StatusCode}): {Describe(responseBody)}{RateLimitSuffix()}");
    }

    /// <summary>Pages a list endpoint with <c>after_id</c>, following <c>has_more</c> and <c>last_id</c>.</summary>
    private async IAsyncEnumerable<JsonElement> PaginateByIdAsync(
        ConnectorConnection connection, Auth auth, string resource, string? query,
        [EnumeratorCancellation] CancellationToken ct)
    {
        // The configured page size is clamped to 1..1000, reusing the analytics page size as the
        // ceiling.
        var limit = Math.Clamp(_options.PageSize, 1, AnalyticsPageSize);
        string? afterId = null;
        var pages = 0;

        while (true)
        {
            var url = $"{_options.BaseUrl()}/v1/organizations/{resource}?limit={limit}";
            if (!string.IsNullOrEmpty(query))
                url += "&" + query;
            if (afterId is not null)
                url += "&after_id=" + Uri.EscapeDataString(afterId);

            List<JsonElement> rows;
            bool hasMore;
            string? lastId;
            using (var response = await SendWithRetryAsync(a => Build(HttpMethod.Get, url, a), connection, auth, null, ct))
            {
                var body = await response.Content.ReadAsStringAsync(ct);
                if (!response.IsSuccessStatusCode)
                    throw new ClaudeApiException(
                        $"Anthropic {resource} request failed ({(int)response.StatusCode}): {Describe(body)}{RateLimitSuffix()}");

                using var document = JsonDocument.Parse(body);
                var root = document.RootElement;
                rows = ReadData(root);
                // has_more counts only when it is literally true; a missing or non-boolean value
                // ends paging after this page.
                hasMore = root.TryGetProperty("has_more", out var flag) && flag.ValueKind == JsonValueKind.True;
                lastId = GetString(root, "last_id");
            }

            foreach (var row in rows)
                yield return row;

            // Stops when there is no more, when a page is empty, or when last_id is missing, since
            // without last_id there is no cursor to continue from.
            if (!hasMore || rows.Count == 0 || lastId is null)
                yield break;

            pages++;
            // Unlike the analytics pager, reaching MaxPages here ends the enumeration quietly, so
            // callers get only the rows read so far.
            if (pages >= _options.MaxPages)
                yield break;

            afterId = lastId;
        }
    }

    /// <summary>Pages a list endpoint with <c>page</c>, following <c>next_page</c>.</summary>
    private async IAsyncEnumerable<JsonElement> PaginateByCursorAsync(
        ConnectorConnection connection, Auth auth, string resource,
        [EnumeratorCancellation] CancellationToken ct)
    {
        // Same clamping as the after_id pager: page size between 1 and 1000.
        var limit = Math.Clamp(_options.PageSize, 1, AnalyticsPageSize);
        string? page = null;
        var pages = 0;

        while (true)
        {
            var url = $"{_options.BaseUrl()}/v1/organizations/{resource}?limit={limit}";
            if (page is not null)
                url += "&page=" + Uri.EscapeDataString(page);

            List<JsonElement> rows;
            string? next;
            using (var response = await SendWithRetryAsync(a => Build(HttpMethod.Get, url, a), connection, auth, null, ct))
            {
                var body = await response.Content.ReadAsStringAsync(ct);
                if (!response.IsSuccessStatusCode)
                    throw new ClaudeApiException(
                        $"Anthropic {resource} request failed ({(int)response.StatusCode}): {Describe(body)}{RateLimitSuffix()}");

                using var document = JsonDocument.Parse(body);
                rows = ReadData(document.RootElement);
                next = GetString(document.RootElement, "next_page");
            }

            foreach (var row in rows)
                yield return row;

            // An empty page or a missing next_page token ends the read.
            if (next is null || rows.Count == 0)
                yield break;

            pages++;
            // Reaching the page cap stops quietly here as well, so a very large group list comes
            // back partial without an error.
            if (pages >= _options.MaxPages)
                yield break;

            page = next;
        }
    }

    // JSON helpers ------------------------------------------------------------------------------------

    private static List<JsonElement> ReadData(JsonElement root)
    {
        // Returns an empty list when data is missing or is not an array, which ends paging in
        // every caller.
        var rows = new List<JsonElement>();
        if (root.TryGetProperty("data", out var data) && data.ValueKind == JsonValueKind.Array)
        {
            // Each element is cloned because JsonElement values become invalid once their
            // JsonDocument is disposed.
            foreach (var element in data.EnumerateArray())
                rows.Add(element.Clone());
        }
        return rows;
    }

    /// <summary>The error type and message of an Anthropic error body, or the body itself, truncated.</summary>
    private static string Describe(string body)
    {
        // An empty or whitespace body is reported with a fixed placeholder instead of blank text.
        if (string.IsNullOrWhiteSpace(body))
            return "(empty response)";

        try
        {
            using var document = JsonDocument.Parse(body);
            if (document.RootElement.TryGetProperty("error", out var error) &&
                error.ValueKind == JsonValueKind.Object)
            {
                var type = GetString(error, "type");
                var message = GetString(error, "message");
                // Gives "type: message" when both are present, or whichever one exists; an error
                // object with neither falls through to the raw body.
                if (type is not null || message is not null)
                    return type is not null && message is not null ? type + ": " + message : (type ?? message)!;
            }
        }
        catch (JsonException)
        {
        }

        // Non-JSON bodies, and JSON bodies without a usable error object, are shown raw, cut to
        // 500 characters plus an ellipsis.
        return Truncate(body, 500);
    }

    /// <summary>
    /// Returns null both for a missing property and for a present non-string value such as a number
    /// or null.
    /// </summary>
    private static string? GetString(JsonElement element, string property) =>
        element.TryGetProperty(property, out var value) && value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;

    /// <summary>
    /// Reads an integer from either a numeric JSON value or a numeric string, and returns null for
    /// anything else or for values outside the int range.
    /// </summary>
    private static int? GetInt(JsonElement element, string property)
    {
        if (!element.TryGetProperty(property, out var value)) return null;

        return value.ValueKind switch
        {
            JsonValueKind.String when int.TryParse(
                value.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed) => parsed,
            JsonValueKind.Number when value.TryGetInt32(out var number) => number,
            _ => null
        };
    }

    /// <summary>
    /// An empty or whitespace string is treated as absent, and unparseable text gives null rather
    /// than an exception.
    /// </summary>
    private static DateTime? GetDate(JsonElement element, string property)
    {
        var value = GetString(element, property);
        if (string.IsNullOrWhiteSpace(value))
            return null;

        // A timestamp without an offset is taken as UTC, and one with an offset is converted to
        // UTC; either way the result has Kind Utc.
        return DateTime.TryParse(value, CultureInfo.InvariantCulture,
            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var parsed)
            ? parsed
            : null;
    }

    /// <summary>Shows only enough of the key to recognise it.</summary>
    private static string Mask(string value) => value.Length switch
    {
        0 => "(empty)",
        <= 12 => value[..1] + "***",
        _ => value[..12] + "…" + value[^4..]
    };

    /// <summary>
    /// Cuts to max characters and adds an ellipsis, so the output can be one character longer than
    /// max.
    /// </summary>
    private static string Truncate(string value, int max = 500) =>
        value.Length > max ? value[..max] + "…" : value;
}
