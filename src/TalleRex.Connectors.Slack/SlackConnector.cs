using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Slack.Api;
using TalleRex.Connectors.Slack.Configuration;
using System.Security.Cryptography;
using static TalleRex.Connectors.Slack.Api.SlackApiClient;

namespace TalleRex.Connectors.Slack;

/// <summary>
/// A connector for https://slack.com/, over its Web API.
///
/// Slack bills each member seat on a per-seat plan. Guests are reported as
/// their own licences: multi-channel guests are billed as members, and
/// single-channel guests are free.
///
/// Where Slack says which members it bills, a member it does not bill (fair
/// billing) is reported as not billed, at no cost. When Slack will not say,
/// no member is reported that way.
///
/// Deactivation rather than deletion: Slack accounts cannot be deleted, so
/// releasing a seat deactivates the account, and the account and its message
/// history remain.
/// </summary>
public sealed class SlackConnector : ISaaSConnector
{
    private IHttpClientFactory httpClientFactory;
    private IOptions<SlackOptions> options;

    public const string Key = "Slack";

    // SKUs.
    public const string SkuMember = "MEMBER";
    public const string SkuMultiChannelGuest = "MULTI_CHANNEL_GUEST";
    public const string SkuSingleChannelGuest = "SINGLE_CHANNEL_GUEST";

    /// <summary>
    /// A member account Slack's billing information says it does not bill
    /// for. Reported at no cost.
    /// </summary>
    public const string SkuNotBilled = "NOT_BILLED";

    // Account lifecycle, in Slack's own terms.
    private const string StatusActive = "active";
    private const string StatusInvited = "invited";

    public SlackConnector(IHttpClientFactory httpClientFactory, IOptions<SlackOptions> options)
    {
        this.httpClientFactory = httpClientFactory;
        this.options = options;
    }

    public string ConnectorKey => Key;
    public string DisplayName => Key;

    public ConnectorCapabilities Capabilities =>
        ConnectorCapabilities.Inventory |
        ConnectorCapabilities.AccountCreate |
        ConnectorCapabilities.Provisioning |
        ConnectorCapabilities.Deprovisioning |
        ConnectorCapabilities.AccountDisable;

    public IReadOnlyList<ConnectorSettingDescriptor> SettingDescriptors => SlackSettingKeys.Descriptors;

    public IReadOnlyList<ConnectorCredentialDescriptor> CredentialDescriptors => SlackSecretKeys.Descriptors;

    public ConnectorCapabilities GetEffectiveCapabilities(ConnectorConnection connection) =>
        SlackSettingKeys.IsFreeOrPro(connection) || SlackSettingKeys.IsReadOnly(connection)
            ? ConnectorCapabilities.Inventory
            : Capabilities;

    public string? ExplainUnsupported(ConnectorConnection connection, ConnectorCapabilities capability)
    {
        return capability switch
        {
            not ConnectorCapabilities.Inventory
                when SlackSettingKeys.IsFreeOrPro(connection) =>
                    "Slack provisioning requires a Business+ or Enterprise Grid plan. On Free and Pro Slack offers no supported way to " +
                    "create, deactivate or reactivate members, so TalleRex reports on this workspace but does not act on it. If the " +
                    "workspace has been upgraded, change 'Slack plan' on the connection.",

            not ConnectorCapabilities.Inventory
                when SlackSettingKeys.IsReadOnly(connection) =>
                    "This Slack connection is marked as provisioned by another system, so TalleRex reports on it but does not create, " +
                    "deactivate or reactivate anybody. Turn off \"Accounts are provisioned by another system\" on the connection if " +
                    "TalleRex should own the lifecycle.",

            ConnectorCapabilities.AccountDelete or
            ConnectorCapabilities.AccountRemoveFromOrg =>
                "Slack accounts cannot be deleted — only deactivated. The account and its message history remain in the workspace. " +
                "Releasing the licence deactivates the account, which stops Slack charging for it straight away.",

            ConnectorCapabilities.Usage =>
                "Slack reports no last-activity date for a member outside Enterprise Grid's analytics export, so TalleRex cannot tell " +
                "a seat that is being used from one that is not. The timestamps Slack does return reflect profile changes, not use.",

            ConnectorCapabilities.SsoRead or
            ConnectorCapabilities.SsoProvision =>
                "Slack supports SAML single sign-on on Business+ and Enterprise Grid, but it is configured in the Slack admin screens " +
                "and no API reads or writes that configuration — so TalleRex cannot set it up or monitor it from the Slack side.",

            ConnectorCapabilities.Storage =>
                "Slack publishes no per-person storage figures through its API, so there is nothing to report.",

            _ => null
        };
    }

    public Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection connection, CancellationToken ct = default) =>
        Client().PingAsync(connection, ct);

    /// <summary>
    /// One <see cref="ConnectorLicense"/> per SKU, counted from the people
    /// actually seated. <c>Allocated</c> is left null: there is no count
    /// behind a Slack plan to reconcile against.
    /// </summary>
    public async Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        var snapshot = await ReadAsync(connection, ct);
        // Every seated person lands in exactly one group, so the counts add up to the number of
        // active people. SkuFor is passed the same billing answer that the assignments use, which
        // keeps the two reports in agreement.
        var counts = snapshot.Active
            .GroupBy(p => SkuFor(p, snapshot.Billable))
            .ToDictionary(g => g.Key, g => g.Count());

        // A SKU with nobody under it counts as zero rather than throwing. That is why the member
        // and multi-channel guest lines are always reported, even when they are empty.
        int Count(string sku) => counts.TryGetValue(sku, out var n) ? n : 0;

        var licenses = new List<ConnectorLicense>
        {
            new()
            {
                Sku = SkuMember,
                Name = "Slack member",
                Assigned = Count(SkuMember)
            },
            new()
            {
                Sku = SkuMultiChannelGuest,
                Name = "Slack multi-channel guest (billed as a member)",
                Assigned = Count(SkuMultiChannelGuest)
            }
        };

        // The free kinds are listed only when someone holds one, and always at a unit cost of
        // zero. For example, 3 single-channel guests give one extra line with Assigned 3 and
        // UnitCostMonthly 0.
        if (Count(SkuSingleChannelGuest) > 0)
            licenses.Add(new ConnectorLicense
            {
                Sku = SkuSingleChannelGuest,
                Name = "Slack single-channel guest (free)",
                Assigned = Count(SkuSingleChannelGuest),
                UnitCostMonthly = 0m
            });

        if (Count(SkuNotBilled) > 0)
            licenses.Add(new ConnectorLicense
            {
                Sku = SkuNotBilled,
                Name = "Slack account not currently billed (fair billing)",
                Assigned = Count(SkuNotBilled),
                UnitCostMonthly = 0m
            });

        return licenses;
    }

    public async Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        var snapshot = await ReadAsync(connection, ct);

        return snapshot.Active.Select(p => new ConnectorUserLicense
            {
                ExternalUserId = p.Id,
                Email = p.Email,
                FirstName = p.FirstName,
                LastName = p.LastName,
                Sku = SkuFor(p, snapshot.Billable),
                Status = p.IsInvited ? StatusInvited : StatusActive,
                AssignedDate = p.CreatedAt,
                // Slack reports no last-activity time outside Enterprise Grid's
                // analytics export, and the timestamps it does return reflect
                // profile changes rather than use.
                LastActivityDate = null
            })
            .ToList();
    }

    /// <summary>
    /// Guests are provisioned as members. Slack guests are not an account type
    /// TalleRex creates — they are invited into specific channels from
    /// inside Slack — so a request asking for a guest profile gets a full
    /// member account, with a note saying so.
    /// </summary>
    public async Task<ConnectorActionResult> ProvisionUserAsync(
        ConnectorConnection connection,
        ProvisionRequest request,
        CancellationToken ct = default)
    {
        // The refusal comes before any call to Slack, so a Free, Pro or read-only connection never
        // gets a lookup, a create or a workspace placement.
        if (WriteRefusal(connection) is { } refusal) return refusal;

        var result = await EnsureActiveAsync(connection, request.Email, request.FirstName, request.LastName, allowCreate: true, ct);

        // The guest SKUs are only looked at to add the note. The account created is always a
        // member, because EnsureActiveAsync is called with allowCreate true no matter which SKUs
        // were requested.
        var guests = request.Skus.Where(s =>
            s.Equals(SkuMultiChannelGuest, StringComparison.OrdinalIgnoreCase) ||
            s.Equals(SkuSingleChannelGuest, StringComparison.OrdinalIgnoreCase)).ToList();

        // The note is added only when the activation succeeded, so a failure passes through
        // unchanged.
        return result.Success && guests.Count > 0
            ? ConnectorActionResult.Ok(result.Message + " NOTE: the account was created as a full member — Slack guests are invited " +
                "into specific channels from Slack itself, and TalleRex cannot create them.", result.ExternalUserId)
            : result;
    }

    /// <summary>
    /// Takes a Slack seat by activating the account: a deactivated account is
    /// reactivated; an address with no account behind it gets a new (active)
    /// account. A guest SKU never creates an account.
    /// </summary>
    public async Task<ConnectorActionResult> AssignLicenseAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        string sku,
        CancellationToken ct = default)
    {
        if (WriteRefusal(connection) is { } refusal) return refusal;
        // The SKU is checked after the write refusal. On a refused connection, even an unknown SKU
        // gets the plan or read-only message.
        if (!IsKnownSku(sku)) return ConnectorActionResult.Fail(UnknownSku(sku));

        return await EnsureActiveAsync(connection, externalUserIdOrEmail, null, null,
            allowCreate: sku.Equals(SkuMember, StringComparison.OrdinalIgnoreCase), ct);
    }

    /// <summary>
    /// Releases a Slack seat by deactivating the account — which frees the
    /// seat and keeps the account and its data.
    ///
    /// Single-channel guests and accounts Slack does not bill cost nothing, so
    /// releasing one of those changes nothing and the account is left as it is.
    /// </summary>
    public Task<ConnectorActionResult> RevokeLicenseAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        string sku,
        CancellationToken ct = default)
    {
        if (!IsKnownSku(sku))
            return Task.FromResult(ConnectorActionResult.Fail(UnknownSku(sku)));

        // The SKU is matched case-insensitively, as everywhere else. A free kind returns Ok
        // without even looking the person up, so a name that matches nobody also succeeds here.
        // The write refusal is skipped only on this path; DeactivateAsync applies it for the
        // others.
        return sku.Equals(SkuSingleChannelGuest, StringComparison.OrdinalIgnoreCase) ||
               sku.Equals(SkuNotBilled, StringComparison.OrdinalIgnoreCase)
            ? Task.FromResult(ConnectorActionResult.Ok(
                $"'{externalUserIdOrEmail}' is not being charged for in Slack ({sku}), so there is nothing to " +
                "release. The account was left as it is."))
            : DeactivateAsync(connection, externalUserIdOrEmail, ct);
    }

    public Task<ConnectorActionResult> SuspendUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        CancellationToken ct = default) =>
        DeactivateAsync(connection, externalUserIdOrEmail, ct);

    /// <summary>
    /// Slack accounts cannot be deleted, so a deletion request is refused
    /// rather than quietly half-done; any other removal deactivates the account.
    /// </summary>
    public Task<ConnectorActionResult> DeprovisionUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg,
        CancellationToken ct = default)
    {
        // Any other removal value, including the default Suspend, falls through to deactivation.
        if (removal == ConnectorAccountRemoval.DeleteAccount)
            return Task.FromResult(ConnectorActionResult.Fail(
                "Slack accounts cannot be deleted — only deactivated, and the account and its message history remain. " +
                "Release the licence instead, which deactivates the account and stops the charge."));

        return DeactivateAsync(connection, externalUserIdOrEmail, ct);
    }

    // -------------------------------------------------------------------------

    private SlackApiClient Client() => new(httpClientFactory.CreateClient(Key), options);

    /// <summary>
    /// Every call builds a fresh client from the named HttpClient, and the workspace is fetched
    /// again on each read.
    /// </summary>
    private async Task<Snapshot> ReadAsync(ConnectorConnection connection, CancellationToken ct)
    {
        var client = Client();

        // The workspace is read first: the member listing depends on it.
        var workspace = await client.GetWorkspaceAsync(connection, ct);
        var listing = await client.GetMembersAsync(connection, workspace, ct);

        // Which members Slack bills for, asked only outside Enterprise Grid.
        // Where the token may not ask, the answer is left out, and then no
        // member is reported as not billed.
        IReadOnlyDictionary<string, bool>? billable = null;
        // On Enterprise Grid the billing question is never asked, so Billable stays null and no
        // Grid member is reported as not billed.
        if (!workspace.IsGrid)
        {
            try
            {
                billable = await client.GetBillableAsync(connection, ct);
            }
            catch (SlackApiException ex) when (ex.ErrorCode is "missing_scope" or "not_allowed_token_type")
            {
                // The token may not read billing information. Report without
                // that classification rather than failing the inventory.
            }
        }

        // Deactivated members stay in the listing but hold no seat.
        return new Snapshot(listing.People.Where(p => !p.IsDeactivated).ToList(), billable);
    }

    private sealed record Snapshot(
        IReadOnlyList<SlackMember> Active,
        IReadOnlyDictionary<string, bool>? Billable);

    /// <summary>The SKU a person's account is billed under.</summary>
    private static string SkuFor(SlackMember member, IReadOnlyDictionary<string, bool>? billable)
    {
        // A single-channel guest is checked first, so the billing answer never turns one into
        // NOT_BILLED. A billed or absent entry leaves the person with the SKU of their kind.
        if (member.Kind == SlackMemberKind.SingleChannelGuest) return SkuSingleChannelGuest;

        // Only reported where the billing question was actually asked and
        // answered — a person missing from the answer keeps their kind.
        if (billable is not null &&
            billable.TryGetValue(member.Id, out var isBilled) &&
            !isBilled)
            return SkuNotBilled;

        return member.Kind == SlackMemberKind.MultiChannelGuest ? SkuMultiChannelGuest : SkuMember;
    }

    /// <summary>
    /// All four SKUs are accepted case-insensitively, including NOT_BILLED, so assigning NOT_BILLED
    /// reaches EnsureActiveAsync with allowCreate false.
    /// </summary>
    private static bool IsKnownSku(string sku) =>
        sku.Equals(SkuMember, StringComparison.OrdinalIgnoreCase) ||
        sku.Equals(SkuMultiChannelGuest, StringComparison.OrdinalIgnoreCase) ||
        sku.Equals(SkuSingleChannelGuest, StringComparison.OrdinalIgnoreCase) ||
        sku.Equals(SkuNotBilled, StringComparison.OrdinalIgnoreCase);

    private static string UnknownSku(string sku) =>
        $"'{sku}' is not a Slack licence. Slack sells one plan per active member, so this connector reports only " +
        $"the kinds of account: {SkuMember}, {SkuMultiChannelGuest}, {SkuSingleChannelGuest} and {SkuNotBilled}.";

    /// <summary>
    /// The plan check comes before the read-only check, so a connection that is both gets the plan
    /// message.
    /// </summary>
    private static ConnectorActionResult? WriteRefusal(ConnectorConnection connection) =>
        SlackSettingKeys.IsFreeOrPro(connection)
            ? ConnectorActionResult.Fail(
                "Slack provisioning requires a Business+ or Enterprise Grid plan, and this connection is set to Free or Pro, so " +
                "TalleRex will not create, deactivate or reactivate anybody on it. Reporting is unaffected.")
            : SlackSettingKeys.IsReadOnly(connection)
                ? ConnectorActionResult.Fail(
                    "This Slack connection is marked as provisioned by another system, so TalleRex will not create, deactivate or reactivate " +
                    "anybody on it. Reporting is unaffected.")
                : null;

    // Activates (or creates) the account, then on Enterprise Grid places it in
    // the workspaces the connection names, so the person has somewhere to sign in.
    private async Task<ConnectorActionResult> EnsureActiveAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        string? firstName,
        string? lastName,
        bool allowCreate,
        CancellationToken ct)
    {
        var client = Client();

        var result = await ActivateOrCreateAsync(client, connection, externalUserIdOrEmail, firstName, lastName, allowCreate, ct);
        // Placement needs the account's id. A success that carries no id is returned without
        // trying any workspace.
        if (!result.Success || string.IsNullOrEmpty(result.ExternalUserId))
            return result;

        var placement = await PlaceInWorkspacesAsync(client, connection, result.ExternalUserId, ct);

        // Notes are appended after the activation message. A successful activation stays Ok even
        // when every placement failed, because those failures are only warnings.
        return placement.Count == 0
            ? result
            : ConnectorActionResult.Ok(result.Message + " " + string.Join(" ", placement), result.ExternalUserId);
    }

    /// <summary>
    /// Adds the account to the workspaces the connection names. Best effort:
    /// a failure here is reported, not fatal, because the account itself
    /// exists either way.
    /// </summary>
    private static async Task<List<string>> PlaceInWorkspacesAsync(
        SlackApiClient client,
        ConnectorConnection connection,
        string userId,
        CancellationToken ct)
    {
        var notes = new List<string>();

        // Only Enterprise Grid has workspaces a person must be placed in.
        if (!(await client.GetWorkspaceAsync(connection, ct)).IsGrid)
            return notes;

        SlackWorkspaceTargets resolved;
        try
        {
            // Only a SlackApiException is caught here. Any other failure while resolving the
            // workspaces propagates to the caller, even though the account already exists.
            resolved = await client.ResolveTargetWorkspacesAsync(connection, ct);
        }
        catch (SlackApiException ex)
        {
            // The account exists either way; say so, and say what makes the
            // next run work.
            notes.Add(
                $"WARNING: the organization's workspaces could not be read ({ex.Message}), so the person was not added " +
                "to any. The Slack app needs the admin.teams:read and admin.users:write user scopes — add them and " +
                "reinstall the app to the organization.");
            return notes;
        }

        // A named workspace that does not exist is warned about, but the names that do resolve are
        // still used. Because Missing is not empty, this case skips the "none chosen" note below.
        foreach (var missing in resolved.Missing)
            notes.Add($"WARNING: workspace '{missing}' does not exist in this Slack organization, so the person was not added to it.");

        // No workspace chosen: say what was seen and what to do, then place
        // nobody — picking one of several workspaces is not ours to decide.
        if (resolved.Targets.Count == 0 && resolved.Missing.Count == 0)
        {
            notes.Add(resolved.Available.Count == 0
                ? "NOTE: this Slack organization has no workspaces, so the account exists at organization level only."
                : "NOTE: on Enterprise Grid the account exists at organization level, and this organization " +
                     $"has several workspaces ({resolved.AvailableNames()}) with none chosen on the connection, so it was " +
                     "not added to any. Unless the Slack organization has default workspaces, the person has nowhere to " +
                     "sign in until they are added to one — set 'Workspaces for new users' on the connection.");
            return notes;
        }

        var added = new List<string>();

        // Workspaces are tried one at a time, and a failure in one does not stop the rest.
        foreach (var team in resolved.Targets)
        {
            var placed = await client.AssignToTeamAsync(connection, userId, team, ct);

            if (placed.Success)
                added.Add(team.Name);
            else
                notes.Add($"WARNING: the person could not be added to workspace '{team.Name}': {placed.Message}");
        }

        // The list of successes goes first, so it reads ahead of any warnings.
        if (added.Count > 0)
            notes.Insert(0, "In workspace(s): " + string.Join(", ", added) + ".");

        return notes;
    }

    private async Task<ConnectorActionResult> ActivateOrCreateAsync(
        SlackApiClient client,
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        string? firstName,
        string? lastName,
        bool allowCreate,
        CancellationToken ct)
    {
        var existing = await client.FindUserAsync(connection, externalUserIdOrEmail, ct);
        if (existing is not null) return await ActivateExistingAsync(client, connection, existing, ct);

        // There is no account for this person; only an email address gives
        // something to create one for.
        if (!externalUserIdOrEmail.Contains('@'))
            return ConnectorActionResult.Fail(
                $"'{externalUserIdOrEmail}' is not an email address and no Slack account has that id, so there is nobody to " +
                "reactivate and no address to create an account for. Re-run the sync, or provision them by email.");

        if (!allowCreate)
            return ConnectorActionResult.Fail(
                $"'{externalUserIdOrEmail}' has no Slack account, and a guest cannot be created from TalleRex — " +
                "Slack guests are invited into specific channels from Slack itself.");

        var (result, accepted) = await client.CreateUserAsync(connection, externalUserIdOrEmail, firstName, lastName, userNameSuffix: null, ct);
        // A request Slack rejected is returned as is, without the follow-up lookup or the retry.
        if (!accepted) return result;

        var created = await client.FindUserAsync(connection, externalUserIdOrEmail, ct);

        // An account that cannot be found right after it was created is
        // created once more, this time with a password.
        if (created is not null) return await ActivateExistingAsync(client, connection, created, ct);

        // This gives 32 lowercase hex characters from a cryptographic generator. It is used only
        // on the second create and is never returned or stored here.
        var password = RandomNumberGenerator.GetHexString(32, lowercase: true);
        var retry = await client.CreateUserAsync(connection, externalUserIdOrEmail, firstName, lastName, password, ct);

        // The retry's result is returned without another lookup or activation check, so its
        // ExternalUserId decides whether EnsureActiveAsync places the person in workspaces.
        return retry.Result;
    }

    /// <summary>
    /// An active account is left as it is; a deactivated one is reactivated.
    /// </summary>
    private static async Task<ConnectorActionResult> ActivateExistingAsync(
        SlackApiClient client,
        ConnectorConnection connection,
        SlackMember member,
        CancellationToken ct)
    {
        // An active account returns Ok with its id, so an account that already exists still goes
        // through workspace placement afterwards.
        if (!member.IsDeactivated)
            return ConnectorActionResult.Ok($"'{member.Email}' already has an active Slack account; nothing to change.", member.Id);

        return await client.ReactivateAsync(connection, member, ct);
    }

    private async Task<ConnectorActionResult> DeactivateAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        CancellationToken ct)
    {
        // Suspend and deprovision reach Slack only through here, so this refusal covers every
        // deactivation path.
        if (WriteRefusal(connection) is { } refusal) return refusal;

        var client = Client();
        var existing = await client.FindUserAsync(connection, externalUserIdOrEmail, ct);
        // A missing account counts as success: releasing someone who has no account leaves nothing
        // to do. The result carries no id.
        if (existing is null)
            return ConnectorActionResult.Ok($"Nobody matching '{externalUserIdOrEmail}' has a Slack account, so there is nothing to deactivate.");

        // Deactivating an account that is already deactivated makes no call to Slack and returns
        // Ok, so repeated runs are harmless.
        if (existing.IsDeactivated)
            return ConnectorActionResult.Ok($"'{existing.Email}' is already deactivated in Slack; nothing to change.", existing.Id);

        return await client.DeactivateAsync(connection, existing, ct);
    }
}
