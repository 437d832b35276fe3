using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.DocuSign.Api;
using TalleRex.Connectors.DocuSign.Configuration;
using TalleRex.Connectors.DocuSign.Services;

namespace TalleRex.Connectors.DocuSign;

/// <summary>
/// DocuSign eSignature connector for one customer's DocuSign account. DocuSign sells one kind of
/// seat; a user holds it until closed, so every removal (revoke, suspend, deprovision) closes the
/// user, and closing is guarded by the envelope transfer setting.
/// </summary>
public sealed class DocuSignConnector(
    IHttpClientFactory httpClientFactory,
    DocuSignTokenService tokenService,
    DocuSignAccountContextService contextService,
    IOptions<DocuSignOptions> options) : ISaaSConnector
{
    /// <summary>Connector key, display name and the name of the HttpClient registered in AddDocuSignConnector.</summary>
    public const string Key = "DocuSign";

    /// <summary>The one seat DocuSign sells per user.</summary>
    public const string SkuSeat = "DOCUSIGN_SEAT";

    public string ConnectorKey => Key;
    public string DisplayName => Key;

    public ConnectorCapabilities Capabilities =>
        ConnectorCapabilities.Inventory
        | ConnectorCapabilities.Provisioning
        | ConnectorCapabilities.Deprovisioning;

    public IReadOnlyList<ConnectorSettingDescriptor> SettingDescriptors => DocuSignSettingKeys.Descriptors;

    /// <summary>The JWT grant's three secrets, under the keys that DocuSignApiClient reads them by.</summary>
    public IReadOnlyList<ConnectorCredentialDescriptor> CredentialDescriptors { get; } =
    [
        new() { Key = "integrationKey", Label = "Integration key", Kind = ConnectorCredentialKind.Text, Required = true,
            HelpText = "The integration key (client id) of the app in DocuSign's Apps and Keys page." },
        new() { Key = "userId", Label = "Impersonated user ID", Kind = ConnectorCredentialKind.Text, Required = true,
            HelpText = "The User ID (a GUID) of the administrator the app acts as." },
        new() { Key = "privateKey", Label = "RSA private key (PEM)", Kind = ConnectorCredentialKind.MultiLineSecret, Required = true,
            HelpText = "The private half of the app's RSA keypair, from -----BEGIN RSA PRIVATE KEY----- on." },
    ];

    /// <summary>The API account id; empty takes the administrator's default account.</summary>
    public ConnectorExternalOrgIdField? ExternalOrgIdField { get; } = new() { Label = "API account ID", Required = false };

    /// <summary>An externally provisioned connection keeps reporting only.</summary>
    public ConnectorCapabilities GetEffectiveCapabilities(ConnectorConnection connection) =>
        DocuSignSettingKeys.IsReadOnly(connection) ? ConnectorCapabilities.Inventory : Capabilities;

    public string? ExplainUnsupported(ConnectorConnection connection, ConnectorCapabilities capability)
    {
        if (DocuSignSettingKeys.IsReadOnly(connection) && capability is not ConnectorCapabilities.Inventory
            && Capabilities.HasFlag(capability))
        {
            return ReadOnlyRefusal;
        }

        return capability == ConnectorCapabilities.Deprovisioning && !DocuSignSettingKeys.CanCloseUsers(connection)
            ? NoTransferRefusal
            : null;
    }

    public Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection connection, CancellationToken ct = default)
        => Client().PingAsync(connection, ct);

    /// <summary>
    /// One seat line: DocuSign's seat cap and per-seat price where billing can be read, and the
    /// count of users that still hold a seat.
    /// </summary>
    public async Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        DocuSignApiClient client = Client();
        IReadOnlyList<DocuSignApiClient.DocuSignUser> users = await client.GetUsersAsync(connection, ct);
        DocuSignBillingSnapshot billing = await client.GetBillingAsync(connection, null, ct);

        return
        [
            new ConnectorLicense
            {
                Sku = SkuSeat,
                Name = billing.PlanName is { Length: > 0 } plan ? $"DocuSign seat ({plan})" : "DocuSign seat",
                Total = billing.SeatsAllowed,
                Assigned = users.Count(u => u.HoldsSeat),
                UnitCostMonthly = billing.PerSeatPriceMonthly,
                Currency = billing.Currency,
            }
        ];
    }

    /// <summary>Every user that holds a seat; closed users have given theirs back and are left out.</summary>
    public async Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        IReadOnlyList<DocuSignApiClient.DocuSignUser> users = await Client().GetUsersAsync(connection, ct);

        return users
            .Where(u => u.HoldsSeat)
            .Select(u => new ConnectorUserLicense
            {
                ExternalUserId = u.UserId,
                Email = u.Email,
                FirstName = u.FirstName,
                LastName = u.LastName,
                Sku = SkuSeat,
                Status = u.UserStatus,
                AssignedDate = u.CreatedDate,
                LastActivityDate = u.LastLogin,
            })
            .ToList();
    }

    /// <summary>
    /// Creates the user with the configured permission profile and groups, resolved from names to
    /// DocuSign ids; a closed user with the same address is reactivated instead.
    /// </summary>
    public async Task<ConnectorActionResult> ProvisionUserAsync(
        ConnectorConnection connection, ProvisionRequest request, CancellationToken ct = default)
    {
        if (DocuSignSettingKeys.IsReadOnly(connection))
            return ConnectorActionResult.Fail(ReadOnlyRefusal);

        DocuSignApiClient client = Client();
        try
        {
            DocuSignApiClient.DocuSignUser? existing = await client.FindUserAsync(connection, request.Email, ct);
            if (existing is { HoldsSeat: false })
                return await client.ReactivateUserAsync(connection, existing.UserId, ct);

            string profileName = DocuSignSettingKeys.PermissionProfile(connection);
            string? profileId = profileName.Length == 0
                ? null
                : Match(await client.GetPermissionProfilesAsync(connection, ct), profileName);

            IReadOnlyList<string> groupNames = DocuSignSettingKeys.Groups(connection);
            List<string> groupIds = new();
            if (groupNames.Count > 0)
            {
                IReadOnlyList<DocuSignApiClient.DocuSignNamedItem> groups = await client.GetGroupsAsync(connection, ct);
                groupIds.AddRange(groupNames.Select(name => Match(groups, name)).OfType<string>());
            }

            return await client.CreateUserAsync(
                connection, request.Email, request.FirstName, request.LastName, profileId, groupIds, ct);
        }
        catch (DocuSignApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message);
        }
    }

    /// <summary>A seat comes with the account: assigning it reactivates a closed user.</summary>
    public async Task<ConnectorActionResult> AssignLicenseAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default)
    {
        if (!IsSeat(sku))
            return UnknownSku(sku);
        if (DocuSignSettingKeys.IsReadOnly(connection))
            return ConnectorActionResult.Fail(ReadOnlyRefusal);

        DocuSignApiClient client = Client();
        try
        {
            DocuSignApiClient.DocuSignUser? user = await client.FindUserAsync(connection, externalUserIdOrEmail, ct);
            if (user is null)
                return ConnectorActionResult.Fail($"'{externalUserIdOrEmail}' is not a user on this DocuSign account.");

            return user.HoldsSeat
                ? ConnectorActionResult.Ok("The DocuSign user already holds a seat.", user.UserId)
                : await client.ReactivateUserAsync(connection, user.UserId, ct);
        }
        catch (DocuSignApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message);
        }
    }

    public Task<ConnectorActionResult> RevokeLicenseAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default)
        => IsSeat(sku) ? CloseAsync(connection, externalUserIdOrEmail, ct) : Task.FromResult(UnknownSku(sku));

    /// <summary>DocuSign has no suspended state the API can set: closing keeps the record and releases the seat.</summary>
    public Task<ConnectorActionResult> SuspendUserAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, CancellationToken ct = default)
        => CloseAsync(connection, externalUserIdOrEmail, ct);

    /// <summary>Closing is the only removal DocuSign offers, whatever <paramref name="removal"/> names.</summary>
    public Task<ConnectorActionResult> DeprovisionUserAsync(
        ConnectorConnection connection, string externalUserIdOrEmail,
        ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg, CancellationToken ct = default)
        => CloseAsync(connection, externalUserIdOrEmail, ct);

    /// <summary>
    /// Close a user, refused while no envelope recipient is set (unless allowed); with a recipient,
    /// the result carries the manual Custody Transfer instruction, since the API cannot move
    /// envelopes a person already owns.
    /// </summary>
    private async Task<ConnectorActionResult> CloseAsync(
        ConnectorConnection connection, string externalUserIdOrEmail, CancellationToken ct)
    {
        if (DocuSignSettingKeys.IsReadOnly(connection))
            return ConnectorActionResult.Fail(ReadOnlyRefusal);
        if (!DocuSignSettingKeys.CanCloseUsers(connection))
            return ConnectorActionResult.Fail(NoTransferRefusal);

        DocuSignApiClient client = Client();
        try
        {
            DocuSignApiClient.DocuSignUser? user = await client.FindUserAsync(connection, externalUserIdOrEmail, ct);
            if (user is null)
                return ConnectorActionResult.Fail($"'{externalUserIdOrEmail}' is not a user on this DocuSign account.");
            if (!user.HoldsSeat)
                return ConnectorActionResult.Ok("The DocuSign user is already closed.", user.UserId);

            string target = DocuSignSettingKeys.TransferTarget(connection);
            if (target.Length > 0)
            {
                DocuSignApiClient.DocuSignUser? recipient = await client.FindUserAsync(connection, target, ct);
                if (recipient is not { HoldsSeat: true })
                {
                    return ConnectorActionResult.Fail(
                        $"The envelope transfer recipient '{target}' is not an active user on this DocuSign account, " +
                        "so the user was not closed.");
                }
            }

            ConnectorActionResult closed = await client.CloseUserAsync(connection, user.UserId, ct);
            if (!closed.Success || target.Length == 0)
                return closed;

            return ConnectorActionResult.Ok(
                $"{closed.Message} Move the envelopes owned by {user.Email} to {target} with Custody Transfer " +
                "in DocuSign's console (Settings, Users).", user.UserId);
        }
        catch (DocuSignApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message);
        }
    }

    private const string ReadOnlyRefusal =
        "This DocuSign connection is marked as externally provisioned: TalleRex reports on it but does not create, " +
        "close or reactivate users.";

    private const string NoTransferRefusal =
        "Refusing to close the DocuSign user: no envelope transfer recipient is set on this connection and closing " +
        "without one is not allowed. Set \"Transfer closed users' envelopes to\", or allow closing without it.";

    private static bool IsSeat(string sku) => sku.Equals(SkuSeat, StringComparison.OrdinalIgnoreCase);

    private static ConnectorActionResult UnknownSku(string sku)
        => ConnectorActionResult.Fail($"'{sku}' is not a DocuSign licence this connector manages.");

    /// <summary>A configured name or id matched case-insensitively; null where nothing matches.</summary>
    private static string? Match(IReadOnlyList<DocuSignApiClient.DocuSignNamedItem> items, string nameOrId)
        => items.FirstOrDefault(i => i.Name.Equals(nameOrId, StringComparison.OrdinalIgnoreCase)
                                     || i.Id.Equals(nameOrId, StringComparison.OrdinalIgnoreCase))?.Id;

    /// <summary>A fresh API client per call over the named HttpClient, sharing the token and context caches.</summary>
    private DocuSignApiClient Client()
        => new(httpClientFactory.CreateClient(Key), tokenService, contextService, options);
}
