using TalleRex.Connectors.Adobe.Api;
using TalleRex.Connectors.Adobe.Configuration;
using TalleRex.Connectors.Adobe.Services;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using Microsoft.Extensions.Options;

namespace TalleRex.Connectors.Adobe;

public sealed class AdobeConnector : ISaaSConnector
{
    /// <summary>
    /// Also the name of the HttpClient requested in Client(), so the registration must use this
    /// same string.
    /// </summary>
    public const string Key = "Adobe";

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly AdobeTokenService _tokenService;
    private readonly IOptions<AdobeOptions> _options;

    public AdobeConnector(IHttpClientFactory httpClientFactory, AdobeTokenService tokenService,
        IOptions<AdobeOptions> options)
    {
        _httpClientFactory = httpClientFactory;
        _tokenService = tokenService;
        _options = options;
    }

    public string ConnectorKey => Key;
    public string DisplayName => Key;

    /// <summary>
    /// The broadest set. GetEffectiveCapabilities narrows it for each connection.
    /// </summary>
    public ConnectorCapabilities Capabilities =>
        ConnectorCapabilities.Inventory |
        ConnectorCapabilities.Inventory |
        ConnectorCapabilities.AccountCreate |
        ConnectorCapabilities.AccountDelete |
        ConnectorCapabilities.Provisioning |
        ConnectorCapabilities.Deprovisioning |
        ConnectorCapabilities.Provisioning;

    public IReadOnlyList<ConnectorSettingDescriptor> SettingDescriptors => AdobeSettingKeys.Descriptors;
    public IReadOnlyList<ConnectorCredentialDescriptor> CredentialDescriptors => AdobeSecretKeys.Descriptors;
    public ConnectorExternalOrgIdField ExternalOrgIdField => AdobeSecretKeys.ExternalOrgIdField;

    /// <summary>
    /// Two capabilities depend on the tenant's identity type rather than on
    /// the connector, so they have to be resolved per connection. We advertise
    /// the broadest set and subtract where Adobe cannot honour it.
    /// </summary>
    public ConnectorCapabilities GetEffectiveCapabilities(ConnectorConnection connection)
    {
        var capabilities = Capabilities;

        // A missing identityType setting means enterpriseId, so only an explicit adobeId setting
        // removes these capabilities.
        if (IsAdobeId(connection))
        {
            // Adobe IDs belong to the person, not the org: they can only be
            // removed from the organization, never deleted, and never created.
            capabilities &= ~ConnectorCapabilities.AccountDelete;
            capabilities &= ~ConnectorCapabilities.AccountCreate;
        }

        return capabilities;
    }

    /// <summary>
    /// Returns null for any capability it has no explanation for.
    /// </summary>
    public string? ExplainUnsupported(ConnectorConnection connection, ConnectorCapabilities capability) => capability switch
    {
        ConnectorCapabilities.AccountDelete when IsAdobeId(connection)
            => "This connection uses personal Adobe IDs, which belong to the user rather than the organization. " +
               "Adobe does not allow deleting them — they can only be removed from the organization, which still releases the licences.",
        ConnectorCapabilities.AccountCreate when IsAdobeId(connection)
            => "Personal Adobe IDs are created by the user, not the organization, so TalleRex cannot create them. " +
               "The person must have an Adobe ID before licences can be assigned.",
        ConnectorCapabilities.AccountDisable
            => "Adobe has no disabled account state. Disabling removes the user's licences instead, " +
               "which reclaims the cost; the identity remains and is restored when the user is re-enabled.",
        ConnectorCapabilities.SsoRead or ConnectorCapabilities.SsoProvision
            => "Adobe publishes no API for single sign-on. Their User Management API covers users, groups and product profiles only — " +
               "federation is configured by hand in the Adobe Admin Console under Settings, Identity, Directories, and cannot even be read back. " +
               "TalleRex therefore cannot monitor Adobe's SSO or warn before its certificate expires.\n\n" +
               "Worth knowing for this connector specifically: Adobe Federated ID accounts are created the first time somebody signs in through SSO, " +
               "which is what our provisioning relies on. So for Adobe, broken SSO does not just block sign-in — it also stops licence provisioning working.",
        ConnectorCapabilities.Storage
            => "Adobe publishes no storage figures through the User Management API, so there is nothing to report.",
        _ => null
    };

    public Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection connection, CancellationToken ct = default) =>
        Client().PingAsync(connection, ct: ct);

    public async Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var profiles = await Client().GetProductProfilesAsync(connection, ct: ct);

        // Cost is not reported, so only the currency is filled in.
        return profiles.Select(p => new ConnectorLicense
        {
            // The group name is the productConfiguration name assigned to users,
            // so it is the stable key; the display name can be changed in Adobe.
            Sku = p.GroupName,
            Name = p.ProductName,
            Total = p.Total,
            Assigned = p.Assigned,
            UnitCostMonthly = null,
            Currency = "USD"
        }).ToList();
    }

    /// <summary>
    /// Adobe has no "user → license" index, so this reads the user list (which
    /// carries each user's group memberships inline) and keeps the groups that
    /// are licences rather than just ordinary groups. One user call, not N+1.
    /// </summary>
    public async Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var client = Client();

        var profiles = await client.GetProductProfilesAsync(connection, ct: ct);
        // Matching ignores case, so a group listed with different casing on a user still counts as
        // a licence.
        var skuNames = profiles.Select(p => p.GroupName).ToHashSet(StringComparer.OrdinalIgnoreCase);

        var users = await client.GetUsersAsync(connection, ct: ct);

        var links = new List<ConnectorUserLicense>();
        foreach (var user in users)
        {
            foreach (var group in user.Groups)
            {
                // Ordinary groups are skipped. A user holding two product profiles yields two
                // entries.
                if (!skuNames.Contains(group)) continue;

                links.Add(new ConnectorUserLicense
                {
                    ExternalUserId = user.Email,
                    Email = user.Email,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    Sku = group,
                    Status = user.Status,
                    LastActivityDate = null
                });
            }
        }

        return links;
    }

    /// <summary>
    /// Both steps travel in one command: create the identity, then add its
    /// product profiles.
    /// </summary>
    public Task<ConnectorActionResult> ProvisionUserAsync(ConnectorConnection connection, ProvisionRequest request, CancellationToken ct = default)
    {
        var steps = new List<object>();

        // The create step is added before the product step, so the profile is added after the
        // identity it targets is created.
        var create = BuildCreateStep(connection, request);
        if (create is not null) steps.Add(create);

        if (request.Skus.Count > 0)
        {
            steps.Add(new Dictionary<string, object?>
            {
                ["add"] = new Dictionary<string, object?> { ["product"] = request.Skus.ToArray() }
            });
        }

        // With no create step and no SKUs, no request is sent, and this counts as success rather
        // than failure.
        if (steps.Count == 0)
        {
            return Task.FromResult(ConnectorActionResult.Ok("Nothing to do: no SKUs requested and this connection is not configured to create Adobe accounts.", null));
        }

        var command = BuildCommand(connection, request.Email, steps.ToArray());
        // One command for the user, so the whole provision succeeds or fails as a single result.
        return Client().PostActionAsync(connection, [command], ct);
    }

    private static Dictionary<string, object?>? BuildCreateStep(ConnectorConnection connection, ProvisionRequest request)
    {
        // A missing setting defaults to "true", so creation is on unless turned off. Any other
        // value, compared without case, disables it.
        if (!connection.Setting("autoCreateIdentity", "true")
            .Equals("true", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        // Unlike IsAdobeId, this match is case-sensitive. Personal Adobe IDs and unrecognised
        // types add no create step, and a missing setting means enterpriseId.
        var verb = IdentityType(connection) switch
        {
            "federatedId" => "createFederatedID",
            "enterpriseId" => "createEnterpriseID",
            _ => null
        };

        if (verb is null) return null;

        return new Dictionary<string, object?>
        {
            [verb] = new Dictionary<string, object?>
            {
                ["email"] = request.Email,
                ["firstname"] = request.FirstName ?? string.Empty,
                ["lastname"] = request.LastName ?? string.Empty,
                ["country"] = string.IsNullOrWhiteSpace(request.Country) ? "US" : request.Country,
                // A user that already exists is not an error — TalleRex and
                // Adobe can both be told about the same person.
                ["option"] = "ignoreIfAlreadyExists"
            }
        };
    }

    public Task<ConnectorActionResult> AssignLicenseAsync(ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default)
    {
        var command = BuildCommand(connection, externalUserIdOrEmail,
            new Dictionary<string, object?> { ["add"] = new Dictionary<string, object?> { ["product"] = new[] { sku } } });

        return Client().PostActionAsync(connection, [command], ct);
    }

    public Task<ConnectorActionResult> RevokeLicenseAsync(ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default)
    {
        var command = BuildCommand(connection, externalUserIdOrEmail,
            new Dictionary<string, object?> { ["remove"] = new Dictionary<string, object?> { ["product"] = new[] { sku } } });

        return Client().PostActionAsync(connection, [command], ct);
    }

    /// <summary>
    /// Ten commands per request, judged individually. One unknown user fails
    /// one command and the other nine land — which is what the caller needs in
    /// order to tell Jobs which licences actually changed.
    /// </summary>
    public async Task<IReadOnlyList<ConnectorBulkItemResult>> SetLicenseBulkAsync(ConnectorConnection connection,
        IReadOnlyList<string> externalUserIdsOrEmails, string sku, bool assign, CancellationToken ct = default)
    {
        var results = new List<ConnectorBulkItemResult>(externalUserIdsOrEmails.Count);
        var client = Client();

        var verb = assign ? "add" : "remove";

        // Ten commands per request: 23 users go out as batches of 10, 10 and 3. An empty list
        // sends nothing and returns an empty result list.
        foreach (var batch in externalUserIdsOrEmails.Chunk(10))
        {
            // Cancellation is checked only between batches. Batches already posted stay applied,
            // but throwing here discards their collected results.
            ct.ThrowIfCancellationRequested();

            var commands = batch.Select<string, object>(user => BuildCommand(connection, user,
                new Dictionary<string, object?> { [verb] = new Dictionary<string, object?> { ["product"] = new[] { sku } } })).ToList();

            // One user per command and one result per command, so the answer
            // lines up with the input index for index.
            var answers = await client.PostActionPerCommandAsync(connection, commands, ct);

            for (var i = 0; i < batch.Length; i++)
            {
                // If Adobe returns fewer answers than commands, the missing ones count as
                // failures, never as successes. For example, 10 sent and 8 answered means the last
                // two users fail.
                var error = i < answers.Count ? answers[i] : "Adobe returned no result for this user.";
                results.Add(error is null
                    ? ConnectorBulkItemResult.Ok(batch[i])
                    : ConnectorBulkItemResult.Fail(batch[i], error));
            }
        }

        return results;
    }

    /// <summary>
    /// Adobe has no disabled account state. Removing every product profile is
    /// how a seat is stopped being billed until somebody is restored.
    /// </summary>
    public Task<ConnectorActionResult> SuspendUserAsync(ConnectorConnection connection, string externalUserIdOrEmail, CancellationToken ct = default)
    {
        var command = BuildCommand(connection, externalUserIdOrEmail,
            new Dictionary<string, object?> { ["remove"] = "all" });

        return Client().PostActionAsync(connection, [command], ct);
    }

    public Task<ConnectorActionResult> DeprovisionUserAsync(ConnectorConnection connection, string externalUserIdOrEmail, ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg, CancellationToken ct = default)
    {
        // Only an explicit Delete deletes the account. The default Disassociate sends
        // deleteAccount false.
        var deleteAccount = removal == ConnectorAccountRemoval.DeleteAccount;

        // Adobe cannot delete a personal Adobe ID at all — it belongs to the
        // user, not the org. Remove it from the organization instead.
        if (deleteAccount && IsAdobeId(connection))
        {
            return Task.FromResult(ConnectorActionResult.Fail(
                "Adobe cannot delete a personal Adobe ID — it belongs to the user, not the organization. Remove the user from the organization instead; that still releases the licences.", null));
        }

        var command = BuildCommand(connection, externalUserIdOrEmail, new Dictionary<string, object?>
        {
            ["removeFromOrg"] = new Dictionary<string, object?> { ["deleteAccount"] = deleteAccount }
        });

        return Client().PostActionAsync(connection, [command], ct);
    }

    /// <summary>
    /// A new client for each operation, built on the named HttpClient registered under Key.
    /// </summary>
    private AdobeUmapiClient Client() =>
        new(_httpClientFactory.CreateClient(Key), _tokenService, _options);

    private static string IdentityType(ConnectorConnection connection) =>
        connection.Setting("identityType", "enterpriseId");

    private static bool IsAdobeId(ConnectorConnection connection) =>
        IdentityType(connection).Equals("adobeId", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The envelope every action sits in. The domain is added only when the
    /// connection names a federated domain.
    /// </summary>
    private static Dictionary<string, object?> BuildCommand(ConnectorConnection connection, string email, params object?[] steps)
    {
        var command = new Dictionary<string, object?>
        {
            ["user"] = email,
            ["do"] = steps
        };

        // A blank or whitespace-only domain is left out entirely rather than sent empty.
        var federatedDomain = connection.Setting("federatedDomain", "");
        if (!string.IsNullOrWhiteSpace(federatedDomain))
        {
            command["domain"] = federatedDomain;
        }

        return command;
    }
}
