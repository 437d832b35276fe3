using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Keeper.Api;

namespace TalleRex.Connectors.Keeper;

/// <summary>
/// Reports and manages people's vaults in a Keeper organization's node through Keeper's SCIM provisioning
/// interface.
/// </summary>
public sealed class KeeperConnector(IHttpClientFactory httpClientFactory, IOptions<KeeperOptions> options) : ISaaSConnector
{
    /// <summary>
    /// Key is the display name, the connector key and the name of the HttpClient registered in
    /// AddKeeperConnector. Client() must ask the factory for this same name, so renaming it changes
    /// all three together.
    /// </summary>
    public const string Key = "Keeper";

    /// <summary>The one licence Keeper sells per person.</summary>
    public const string SkuUser = "KEEPER_USER";

    private const string StatusActive = "active";
    /// <summary>
    /// Locked accounts are reported with the status word "disabled", not "locked".
    /// </summary>
    private const string StatusLocked = "disabled";

    public string DisplayName => Key;

    public string ConnectorKey => Key;

    public ConnectorCapabilities Capabilities =>
        ConnectorCapabilities.Inventory
        | ConnectorCapabilities.Inventory
        | ConnectorCapabilities.Provisioning
        | ConnectorCapabilities.Provisioning
        | ConnectorCapabilities.Deprovisioning;

    public IReadOnlyList<ConnectorSettingDescriptor> SettingDescriptors => KeeperSettingKeys.Descriptors;

    public IReadOnlyList<ConnectorCredentialDescriptor> CredentialDescriptors => KeeperSecretKeys.Descriptors;

    public ConnectorExternalOrgIdField ExternalOrgIdField => KeeperSecretKeys.ExternalOrgIdField;

    /// <summary>
    /// Read-only keeps discovery only: ListUsers is dropped as well as every write.
    /// ExplainUnsupported's first branch covers exactly these dropped capabilities.
    /// </summary>
    public ConnectorCapabilities GetEffectiveCapabilities(ConnectorConnection connection) =>
        KeeperSettingKeys.IsReadOnly(connection) ? ConnectorCapabilities.Inventory : Capabilities;

    /// <summary>
    /// On a connection provisioned by another system, every write this connector ships with is explained as
    /// turned off; the capabilities Keeper cannot offer at all are explained either way.
    /// </summary>
    public string? ExplainUnsupported(ConnectorConnection connection, ConnectorCapabilities capability)
    {
        // This check comes first so that, on a read-only connection, a capability the connector
        // otherwise offers gets the read-only sentence. Anything it never offers falls through to
        // the Keeper-specific sentences below.
        if (KeeperSettingKeys.IsReadOnly(connection)
            && capability is not ConnectorCapabilities.Inventory
            && Capabilities.HasFlag(capability))
        {
            return "This Keeper connection is marked as provisioned by another system, so TalleRex reports "
                + "on it but does not create, lock or unlock anybody. Turn off \"Accounts are "
                + "provisioned by another system\" on the connection if TalleRex should own the "
                + "lifecycle.";
        }

        // Returns null for a supported capability on a writable connection.
        return capability is ConnectorCapabilities.AccountDisable or ConnectorCapabilities.AccountDelete
            ? "Keeper accounts cannot be deleted from TalleRex — Keeper's provisioning API only "
                + "locks them. Disabling the person locks their vault straight away; the vault and its "
                + "records remain, and the account keeps its Keeper licence until an administrator "
                + "transfers or deletes it in the Keeper Admin Console. NOTE: TalleRex locks a "
                + "departing person's Keeper vault but cannot hand its contents to anybody. Company credentials "
                + "only that person held can be recovered only if Keeper's account transfer policy was enabled "
                + "for the person's role before they left; an administrator then transfers the vault in the Keeper "
                + "Admin Console. Without that policy those credentials are lost."
            : capability is ConnectorCapabilities.Usage
                ? "Keeper reports last login only through Keeper Commander, which this connector does "
                    + "not use, so TalleRex cannot tell a vault that is being used from one that is not."
            : capability is ConnectorCapabilities.SsoRead or ConnectorCapabilities.SsoProvision
                ? "Keeper single sign-on (SSO Connect) is configured in the Keeper Admin Console by uploading the "
                    + "identity provider's metadata; no public API reads or writes it, so TalleRex "
                    + "cannot set it up or monitor it."
            : capability is ConnectorCapabilities.Storage
                ? "Keeper publishes no per-person storage figures through its provisioning API, so there is "
                    + "nothing to report."
                : null;
    }

    public Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection connection, CancellationToken ct = default) =>
        Client().PingAsync(connection, ct);

    public async Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        // Assigned counts every listed account, locked ones included, because a locked account
        // keeps its Keeper licence. No purchased or available total is reported.
        var users = await Client().ListUsersAsync(connection, ct);

        return [new ConnectorLicense
        {
            Sku = SkuUser,
            Name = "Keeper user vault",
            Assigned = users.Count,
        }];
    }

    public async Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        // Gives one row per account, all on the single SKU. The creation time stands in as the
        // assignment date.
        var users = await Client().ListUsersAsync(connection, ct);

        return users
            .Select(p => new ConnectorUserLicense
            {
                ExternalUserId = p.Id,
                Email = p.Email,
                FirstName = p.FirstName,
                LastName = p.LastName,
                Sku = SkuUser,
                Status = p.IsLocked ? StatusLocked : StatusActive,
                AssignedDate = p.CreatedAt,
                // Last login is deliberately absent: Keeper reports it only through Commander, which this
                // connector does not use.
                LastActivityDate = null,
            })
            .ToList();
    }

    /// <summary>
    /// Only provisioning passes names through; AssignLicenseAsync invites with no first or last
    /// name.
    /// </summary>
    public Task<ConnectorActionResult> ProvisionUserAsync(
        ConnectorConnection connection, ProvisionRequest request, CancellationToken ct = default) =>
        EnsureActiveAsync(connection, request.Email, request.FirstName, request.LastName, ct);

    /// <summary>
    /// Making somebody licensed is making their account able to be opened: there is no separate licence
    /// record to attach. An email address Keeper has never heard of is invited, exactly as
    /// <see cref="ProvisionUserAsync"/> does.
    /// </summary>
    public Task<ConnectorActionResult> AssignLicenseAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default) =>
        IsKnownSku(sku) switch
        {
            false => Task.FromResult(ConnectorActionResult.Fail(UnknownSku(sku))),
            true => EnsureActiveAsync(connection, externalUserIdOrEmail, null, null, ct),
        };

    /// <summary>"Removing a licence" in Keeper is taking access away — locking the account.</summary>
    public Task<ConnectorActionResult> RevokeLicenseAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default) =>
        IsKnownSku(sku)
            ? LockAsync(connection, externalUserIdOrEmail, ct)
            : Task.FromResult(ConnectorActionResult.Fail(UnknownSku(sku)));

    public Task<ConnectorActionResult> SuspendUserAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, CancellationToken ct = default) =>
        LockAsync(connection, externalUserIdOrEmail, ct);

    /// <summary>
    /// A Keeper account cannot be deleted from the interface this connector uses, so "removing" one can
    /// only mean locking it. Requests that insist on actual deletion fail with a sentence saying what to
    /// do instead.
    /// </summary>
    public Task<ConnectorActionResult> DeprovisionUserAsync(
        ConnectorConnection connection, string externalUserIdOrEmail,
        ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg, CancellationToken ct = default) =>
        removal == ConnectorAccountRemoval.DeleteAccount
            ? Task.FromResult(ConnectorActionResult.Fail(
                "Keeper accounts cannot be deleted from TalleRex — Keeper's provisioning API only "
                    + "locks them. Disable the person instead, which locks the vault, then transfer or "
                    + "delete it in the Keeper Admin Console."))
            : LockAsync(connection, externalUserIdOrEmail, ct);

    /// <summary>
    /// Builds a fresh client per call; the connector keeps nothing but the factory between calls.
    /// </summary>
    private KeeperScimClient Client() => new(httpClientFactory.CreateClient(Key), options.Value.BaseUrl);

    /// <summary>
    /// Matching ignores case, so "keeper_user" is accepted as SkuUser.
    /// </summary>
    private static bool IsKnownSku(string sku) => sku.Equals(SkuUser, StringComparison.OrdinalIgnoreCase);

    private static string UnknownSku(string sku) =>
        $"'{sku}' is not a Keeper licence. Keeper licenses one vault per person, so this connector reports a "
            + $"single licence, {SkuUser}.";

    /// <summary>Null when writes are allowed; otherwise the sentence explaining why they are not.</summary>
    private static ConnectorActionResult? WriteRefusal(ConnectorConnection connection) =>
        KeeperSettingKeys.IsReadOnly(connection)
            ? ConnectorActionResult.Fail(
                "This Keeper connection is marked as provisioned by another system, so TalleRex will not "
                    + "create, lock or unlock anybody on it. Reporting is unaffected.")
            : null;

    /// <summary>
    /// Gives the account for <paramref name="externalUserIdOrEmail"/> a vault that can be opened, inviting
    /// the address first when Keeper has never seen it. Used by provisioning and licence assignment
    /// alike: in both, the intent is "this person should have working Keeper access", and a missing
    /// account is part of how that is achieved, not an error.
    /// </summary>
    private async Task<ConnectorActionResult> EnsureActiveAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, string? firstName, string? lastName,
        CancellationToken ct)
    {
        // The refusal is checked before any lookup, so a read-only connection makes no Keeper call
        // at all here.
        if (WriteRefusal(connection) is { } refusal)
        {
            return refusal;
        }

        // Trimmed so that a padded id or address still matches and is invited as a clean address.
        externalUserIdOrEmail = externalUserIdOrEmail.Trim();
        var client = Client();

        // An existing account, found by id or email, is unlocked rather than invited again.
        if (await client.FindUserAsync(connection, externalUserIdOrEmail, ct) is { } typed)
        {
            return await UnlockAsync(client, connection, typed, ct);
        }

        // No account under that identifier. An email address can be invited, then unlocked; anything else
        // has no address to invite.
        if (!externalUserIdOrEmail.Contains('@'))
        {
            return ConnectorActionResult.Fail(
                $"'{externalUserIdOrEmail}' is not an email address and no Keeper account has that id, so "
                    + "there is nobody to unlock and no address to invite. Re-run the sync, or provision "
                    + "them by email.");
        }

        var (created, invited) = await client.CreateUserAsync(
            connection, externalUserIdOrEmail, firstName, lastName, ct);

        // When no invitation went out, the creation result is returned as it stands, whether it
        // succeeded or failed.
        if (!invited)
        {
            return created;
        }

        // Looks the account up again to learn its id and lock state. If the lookup finds nothing,
        // the invitation result stands.
        var refreshed = await client.FindUserAsync(connection, externalUserIdOrEmail, ct);

        return refreshed is not null
            ? await UnlockAsync(client, connection, refreshed, ct)
            : created;
    }

    private static async Task<ConnectorActionResult> UnlockAsync(
        KeeperScimClient client, ConnectorConnection connection, KeeperScimClient.KeeperUser user,
        CancellationToken ct)
    {
        // An unlocked account needs no call, so repeating a provision or assignment is harmless.
        if (!user.IsLocked)
        {
            return ConnectorActionResult.Ok(
                $"'{user.Email}' already has an unlocked Keeper account; nothing to change.",
                externalUserId: user.Id);
        }

        // The invitation flag only matters when locking, so it is ignored here.
        var (unlocked, _) = await client.SetActiveAsync(connection, user, active: true, ct);

        return unlocked.Success
            ? ConnectorActionResult.Ok(
                $"Unlocked Keeper account '{user.Email}'; their vault is accessible again.",
                externalUserId: user.Id)
            : unlocked;
    }

    /// <summary>
    /// Locks a Keeper account — a Keeper account is never removed through its provisioning API. A user
    /// Keeper has never heard of needs no action at all.
    /// </summary>
    private async Task<ConnectorActionResult> LockAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, CancellationToken ct)
    {
        // Same read-only gate as EnsureActiveAsync, and also checked before any lookup.
        if (WriteRefusal(connection) is { } refusal)
        {
            return refusal;
        }

        var client = Client();

        if (await client.FindUserAsync(
            connection, externalUserIdOrEmail, ct) is not { } user)
        {
            // An unknown person counts as success: the goal, no vault access, already holds.
            return ConnectorActionResult.Ok(
                $"Nobody matching '{externalUserIdOrEmail}' has a Keeper account in node "
                    + $"{KeeperScimClient.NodeId(connection)}, so there is no vault to lock.");
        }

        // An already locked account is reported as success with no call, so repeated revokes are
        // harmless.
        if (user.IsLocked)
        {
            return ConnectorActionResult.Ok(
                $"'{user.Email}' is already locked in Keeper; nothing to change.", externalUserId: user.Id);
        }

        // wasInvitation tells a withdrawn pending invitation apart from a locked vault, and the
        // two get different messages.
        var (result, wasInvitation) = await client.SetActiveAsync(connection, user, active: false, ct);

        if (!result.Success)
        {
            return result;
        }

        // An invitation that was never accepted has no vault to lock, so Keeper withdraws it instead and
        // the result says so.
        return wasInvitation
            ? ConnectorActionResult.Ok(
                $"'{user.Email}' had not accepted their Keeper invitation yet, so there was no vault to lock: "
                    + $"Keeper withdrew the invitation at {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss} UTC and removed the "
                    + $"account from node {KeeperScimClient.NodeId(connection)}, which frees its licence.")
            : ConnectorActionResult.Ok(
                $"Locked Keeper account '{user.Email}' at {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss} UTC; their vault "
                    + "can no longer be opened. The account keeps its Keeper licence until an administrator "
                    + "transfers or deletes it in the Keeper Admin Console. NOTE: TalleRex locks a departing person's "
                    + "Keeper vault but cannot hand its contents to anybody. Company credentials only that person "
                    + "held can be recovered only if Keeper's account transfer policy was enabled for the person's "
                    + "role before they left; an administrator then transfers the vault in the Keeper Admin "
                    + "Console. Without that policy those credentials are lost.",
                externalUserId: user.Id);
    }
}
