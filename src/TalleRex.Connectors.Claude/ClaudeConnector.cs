using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Claude.Api;
using TalleRex.Connectors.Claude.Configuration;
using TalleRex.Connectors.Claude.Services;

namespace TalleRex.Connectors.Claude;

/// <summary>
/// Claude (Anthropic) connector for one customer's organization, over the Admin API client (ClaudeAdminApiClient). Anthropic
/// sells one kind of seat: a member holds it, and so does a pending invitation. A seat is given by inviting the
/// address and taken back by withdrawing the invitation or removing the member; Anthropic has no suspended state,
/// so suspending removes the member too. Owners and membership administrators are left alone, as Anthropic refuses
/// to change them through the API.
/// </summary>
public sealed class ClaudeConnector(
    IHttpClientFactory httpClientFactory,
    ClaudeOrganizationContextService contextService,
    IOptions<ClaudeOptions> options) : ISaaSConnector
{
    /// <summary>Connector key, display name and the name of the HttpClient registered in AddClaudeConnector.</summary>
    public const string Key = "Claude";

    /// <summary>The one seat Anthropic sells per member.</summary>
    public const string SkuSeat = "CLAUDE_SEAT";

    public string ConnectorKey => Key;
    public string DisplayName => Key;

    public ConnectorCapabilities Capabilities =>
        ConnectorCapabilities.Inventory | ConnectorCapabilities.Provisioning | ConnectorCapabilities.Deprovisioning;

    public IReadOnlyList<ConnectorSettingDescriptor> SettingDescriptors { get; } =
    [
        new()
        {
            Key = ClaudeSettingKeys.Product, Label = "Anthropic product", Kind = ConnectorSettingKind.Choice,
            HelpText = "Claude Console or Claude Enterprise; groups exist only on Claude Enterprise.",
            Choices =
            [
                new ConnectorSettingChoice(ClaudeSettingKeys.ProductConsole, "Claude Console"),
                new ConnectorSettingChoice(ClaudeSettingKeys.ProductEnterprise, "Claude Enterprise"),
            ],
        },
        new()
        {
            Key = ClaudeSettingKeys.DefaultInviteRole, Label = "Role of invited members", Kind = ConnectorSettingKind.Text,
            DefaultValue = ClaudeAdminApiClient.RoleUser, HelpText = "The organization role new members are invited with.",
        },
        new()
        {
            Key = ClaudeSettingKeys.DefaultGroups, Label = "Groups of invited members", Kind = ConnectorSettingKind.Text,
            HelpText = "Comma-separated group names or ids (Claude Enterprise).",
        },
        new()
        {
            Key = ClaudeSettingKeys.ExternallyProvisioned, Label = "Accounts are provisioned by another system",
            Kind = ConnectorSettingKind.Boolean, DefaultValue = "false",
            HelpText = "TalleRex then reports on the organization and invites or removes nobody.",
        },
    ];

    public IReadOnlyList<ConnectorCredentialDescriptor> CredentialDescriptors { get; } =
    [
        new()
        {
            Key = "adminKey", Label = "Admin API key", Kind = ConnectorCredentialKind.Secret, Required = true,
            HelpText = "An Admin API key of the organization (an ordinary API key cannot manage members).",
        },
    ];

    /// <summary>An externally provisioned connection keeps reporting only.</summary>
    public ConnectorCapabilities GetEffectiveCapabilities(ConnectorConnection connection) =>
        ClaudeSettingKeys.IsReadOnly(connection) ? ConnectorCapabilities.Inventory : Capabilities;

    public string? ExplainUnsupported(ConnectorConnection connection, ConnectorCapabilities capability) =>
        ClaudeSettingKeys.IsReadOnly(connection) && capability != ConnectorCapabilities.Inventory && Capabilities.HasFlag(capability)
            ? ReadOnlyRefusal
            : null;

    public Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection connection, CancellationToken ct = default) =>
        Client().PingAsync(connection, ct);

    /// <summary>One seat line: the members and the pending invitations, each holding a seat.</summary>
    public async Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var client = Client();
        var context = await client.GetContextAsync(connection, ct);
        var members = await client.GetMembersAsync(connection, ct);
        var invites = await client.GetInvitesAsync(connection, ct);
        return
        [
            new ConnectorLicense
            {
                Sku = SkuSeat,
                Name = context.ProductName + " seat",
                Assigned = members.Count + invites.Count(i => i.IsPending),
                Currency = "USD",
            },
        ];
    }

    /// <summary>Every member (its role as status) and every pending invitation ("invited").</summary>
    public async Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var client = Client();
        var members = await client.GetMembersAsync(connection, ct);
        var invites = await client.GetInvitesAsync(connection, ct);
        return members
            .Select(m => new ConnectorUserLicense
            {
                ExternalUserId = m.UserId, Email = m.Email, FirstName = m.FirstName, LastName = m.LastName,
                Sku = SkuSeat, Status = m.Role, AssignedDate = m.AddedAt,
            })
            .Concat(invites.Where(i => i.IsPending).Select(i => new ConnectorUserLicense
            {
                ExternalUserId = i.Email, Email = i.Email, Sku = SkuSeat, Status = "invited", AssignedDate = i.InvitedAt,
            }))
            .ToList();
    }

    public Task<ConnectorActionResult> ProvisionUserAsync(ConnectorConnection connection, ProvisionRequest request, CancellationToken ct = default) =>
        InviteAsync(connection, request.Email, ct);

    public Task<ConnectorActionResult> AssignLicenseAsync(ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default) =>
        IsSeat(sku) ? InviteAsync(connection, externalUserIdOrEmail, ct) : Task.FromResult(UnknownSku(sku));

    public Task<ConnectorActionResult> RevokeLicenseAsync(ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default) =>
        IsSeat(sku) ? RemoveAsync(connection, externalUserIdOrEmail, ct) : Task.FromResult(UnknownSku(sku));

    /// <summary>Anthropic has no suspended state: the member is removed and the seat given back.</summary>
    public Task<ConnectorActionResult> SuspendUserAsync(ConnectorConnection connection, string externalUserIdOrEmail, CancellationToken ct = default) =>
        RemoveAsync(connection, externalUserIdOrEmail, ct);

    /// <summary>Removal from the organization is the only removal the Admin API offers, whatever <paramref name="removal"/> names.</summary>
    public Task<ConnectorActionResult> DeprovisionUserAsync(ConnectorConnection connection, string externalUserIdOrEmail,
        ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg, CancellationToken ct = default) =>
        RemoveAsync(connection, externalUserIdOrEmail, ct);

    /// <summary>
    /// Invites the address with the connection's role and groups (resolved by name or id, on Claude Enterprise);
    /// a member or a pending invitation already holds the seat.
    /// </summary>
    private async Task<ConnectorActionResult> InviteAsync(ConnectorConnection connection, string userIdOrEmail, CancellationToken ct)
    {
        if (ClaudeSettingKeys.IsReadOnly(connection))
            return ConnectorActionResult.Fail(ReadOnlyRefusal);
        var client = Client();
        try
        {
            if (await client.FindMemberAsync(connection, userIdOrEmail, ct) is { } member)
                return ConnectorActionResult.Ok($"'{member.Email}' is already a member of the Anthropic organization.", member.UserId);
            if (!userIdOrEmail.Contains('@'))
                return ConnectorActionResult.Fail($"'{userIdOrEmail}' is not a member of the Anthropic organization, and only an email address can be invited.");
            if (await client.FindPendingInviteAsync(connection, userIdOrEmail, ct) is not null)
                return ConnectorActionResult.Ok($"'{userIdOrEmail}' already has a pending invitation.", userIdOrEmail);

            var groupIds = new List<string>();
            var wanted = ClaudeSettingKeys.Groups(connection);
            if (wanted.Count > 0 && (await client.GetContextAsync(connection, ct)).IsEnterprise)
            {
                var groups = await client.GetGroupsAsync(connection, ct);
                groupIds.AddRange(wanted
                    .Select(name => groups.FirstOrDefault(g => g.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                                                               || g.Id.Equals(name, StringComparison.OrdinalIgnoreCase))?.Id)
                    .OfType<string>());
            }
            var (result, _) = await client.CreateInviteAsync(connection, userIdOrEmail.Trim(), ClaudeSettingKeys.InviteRole(connection), groupIds, ct);
            return result;
        }
        catch (ClaudeApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message);
        }
    }

    /// <summary>Removes the member, or withdraws the pending invitation of the address; an owner or administrator is refused.</summary>
    private async Task<ConnectorActionResult> RemoveAsync(ConnectorConnection connection, string userIdOrEmail, CancellationToken ct)
    {
        if (ClaudeSettingKeys.IsReadOnly(connection))
            return ConnectorActionResult.Fail(ReadOnlyRefusal);
        var client = Client();
        try
        {
            if (await client.FindMemberAsync(connection, userIdOrEmail, ct) is { } member)
            {
                return member.IsAdministrative
                    ? ConnectorActionResult.Fail(
                        $"'{member.Email}' holds the '{member.Role}' role, which Anthropic does not let the API change or remove. " +
                        "Remove them in the Anthropic console.")
                    : await client.RemoveMemberAsync(connection, member.UserId, member.Email, ct);
            }
            if (await client.FindPendingInviteAsync(connection, userIdOrEmail, ct) is { } invite)
                return await client.DeleteInviteAsync(connection, invite.InviteId, invite.Email, ct);
            return ConnectorActionResult.Ok($"'{userIdOrEmail}' is neither a member of the Anthropic organization nor invited to it.");
        }
        catch (ClaudeApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message);
        }
    }

    private const string ReadOnlyRefusal =
        "This Claude connection is marked as provisioned by another system: TalleRex reports on it but does not invite, " +
        "remove or re-role anybody.";

    private static bool IsSeat(string sku) => sku.Equals(SkuSeat, StringComparison.OrdinalIgnoreCase);

    private static ConnectorActionResult UnknownSku(string sku) =>
        ConnectorActionResult.Fail($"'{sku}' is not a Claude licence this connector manages.");

    /// <summary>A fresh API client per call over the named HttpClient, sharing the organization context cache.</summary>
    private ClaudeAdminApiClient Client() => new(httpClientFactory.CreateClient(Key), contextService, options);
}
