using TalleRex.Connectors.Base.Models;

namespace TalleRex.Connectors.Base;

/// <summary>
/// Provider adapter (M365, Duo, Adobe…). Plugins add new vendors via DI.
/// </summary>
public interface ISaaSConnector
{
    /// <summary>
    /// Key that ties a ConnectorConnection to this connector; it is matched against
    /// ConnectorConnection.ConnectorKey, so it must stay stable once connections have been stored.
    /// </summary>
    string ConnectorKey { get; }
    string DisplayName { get; }
    /// <summary>
    /// Static capability set; GetEffectiveCapabilities may narrow it per connection, so callers
    /// deciding whether to act should ask that method instead.
    /// </summary>
    ConnectorCapabilities Capabilities { get; }

    Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection connection, CancellationToken ct = default);
    Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(ConnectorConnection connection, CancellationToken ct = default);
    Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(ConnectorConnection connection, CancellationToken ct = default);
    Task<ConnectorActionResult> ProvisionUserAsync(ConnectorConnection connection, ProvisionRequest request, CancellationToken ct = default);
    /// <summary>
    /// The user may be named by provider id or by email/UPN; implementations must accept either
    /// form.
    /// </summary>
    Task<ConnectorActionResult> AssignLicenseAsync(ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default);
    Task<ConnectorActionResult> RevokeLicenseAsync(ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default);
    /// <summary>
    /// Suspension keeps the account and its data; removal goes through DeprovisionUserAsync.
    /// </summary>
    Task<ConnectorActionResult> SuspendUserAsync(ConnectorConnection connection, string externalUserIdOrEmail, CancellationToken ct = default);

    /// <summary>
    /// Removes an account in the way <paramref name="removal"/> names.
    /// </summary>
    Task<ConnectorActionResult> DeprovisionUserAsync(ConnectorConnection connection, string externalUserIdOrEmail, ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg, CancellationToken ct = default);

    /// <summary>Tunable parameters the operator can supply, for the Connections admin page.</summary>
    public IReadOnlyList<ConnectorSettingDescriptor> SettingDescriptors => [];

    /// <summary>
    /// The credentials the operator supplies for this connector, for the Connections admin
    /// page. A connector whose credential is a delegated permission granted out-of-band rather
    /// than a secret the operator pastes in declares an empty list.
    /// </summary>
    public IReadOnlyList<ConnectorCredentialDescriptor> CredentialDescriptors => [];

    /// <summary>
    /// How the provider's identity is derived from the organisation, where the
    /// connection identifies its customer by one; <see langword="null"/> where it does not.
    /// </summary>
    public ConnectorExternalOrgIdField ExternalOrgIdField => null;

    /// <summary>
    /// The connector's capabilities as they stand for <paramref name="connection"/>; by default
    /// the same as <see cref="Capabilities"/>.
    /// </summary>
    public ConnectorCapabilities GetEffectiveCapabilities(ConnectorConnection connection) => Capabilities;

    /// <summary>
    /// Why <paramref name="capability"/> cannot be exercised against <paramref name="connection"/>,
    /// or <see langword="null"/> where it can.
    /// </summary>
    public string? ExplainUnsupported(ConnectorConnection connection, ConnectorCapabilities capability) => null;

    /// <summary>
    /// Why retained data under <paramref name="sku"/> stands in the way of removal, with the
    /// alternative action, or <see langword="null"/> where there is nothing to explain.
    /// </summary>
    public string? ExplainRetentionAlternative(ConnectorConnection connection, string sku) => null;

    /// <summary>
    /// Storage position for the organisation: each user's own storage and the shared areas
    /// the organisation administers. Advertised by connectors with
    /// <see cref="ConnectorCapabilities.Storage"/>; the default returns
    /// <see cref="ConnectorStorageReport.Empty"/>.
    /// </summary>
    public Task<ConnectorStorageReport> GetStorageReportAsync(
        ConnectorConnection connection, CancellationToken ct = default)
        => Task.FromResult(ConnectorStorageReport.Empty);

    /// <summary>
    /// The organisation's external sign-on (IdP/SSO) configuration as the connected
    /// identity service presents it. <see cref="ConnectorCapabilities.SsoRead"/> gates calling
    /// it; the default answers <see cref="ConnectorSsoStatus.NotSupported"/>.
    /// </summary>
    public Task<ConnectorSsoStatus> GetSsoStatusAsync(
        ConnectorConnection connection, CancellationToken ct = default)
        => Task.FromResult(ConnectorSsoStatus.NotSupported);

    /// <summary>
    /// Configure the provider's identity service to federate sign-ons for the organisation
    /// against an external IdP at the coordinates in <paramref name="request"/>.
    /// <see cref="ConnectorCapabilities.SsoProvision"/> gates calling it; the default declines
    /// with a reason.
    /// </summary>
    public Task<ConnectorActionResult> ProvisionSsoAsync(
        ConnectorConnection connection, ConnectorSsoProvisionRequest request,
        CancellationToken ct = default)
        => Task.FromResult(ConnectorActionResult.Fail(
            "This connector cannot configure single sign-on. Set it up in the platform's own admin console."));

    /// <summary>
    /// Apply a license state to many users at once. A connector with a bulk endpoint
    /// overrides this; the default loops <see cref="AssignLicenseAsync"/> /
    /// <see cref="RevokeLicenseAsync"/> so every connector gets a working bulk path with
    /// nothing extra. Per-user results, in input order — never an all-or-nothing verdict.
    /// </summary>
    /// <param name="externalUserIdsOrEmails">Provider user ids or UPNs.</param>
    /// <param name="sku">License SKU.</param>
    /// <param name="assign">True = assign; false = revoke.</param>
    public async Task<IReadOnlyList<ConnectorBulkItemResult>> SetLicenseBulkAsync(
        ConnectorConnection connection, IReadOnlyList<string> externalUserIdsOrEmails,
        string sku, bool assign, CancellationToken ct = default)
    {
        // Presized to the input count because exactly one result is added per user, in input
        // order.
        List<ConnectorBulkItemResult> results = new(externalUserIdsOrEmails.Count);
        foreach (string user in externalUserIdsOrEmails)
        {
            // Cancellation is checked between users, so a cancelled run throws and drops the
            // results gathered so far instead of returning a partial list.
            ct.ThrowIfCancellationRequested();
            // Users are processed one at a time and awaited in turn; a slow provider makes the
            // whole batch slow, but per-user order is kept.
            ConnectorActionResult r = assign
                ? await AssignLicenseAsync(connection, user, sku, ct)
                : await RevokeLicenseAsync(connection, user, sku, ct);
            // A failed user is recorded and the loop carries on, so one refusal never stops the
            // rest of the batch.
            results.Add(r.Success
                ? ConnectorBulkItemResult.Ok(user)
                : ConnectorBulkItemResult.Fail(user, r.Message));
        }
        // An empty input list yields an empty result list without calling the provider.
        return results;
    }

    // Lifecycle overloads taking the caller's known licensed SKUs. They default to delegating
    // to the overloads without them; a connector that can use the caller-supplied knownSkus
    // overrides these to forward them.

    public Task<ConnectorActionResult> SuspendUserAsync(
        ConnectorConnection connection, string externalUserIdOrEmail,
        IReadOnlyList<string> knownSkus, CancellationToken ct = default)
        => SuspendUserAsync(connection, externalUserIdOrEmail, ct);

    /// <summary>
    /// The default drops knownSkus, so a connector that does not override this ignores the caller's
    /// SKU list entirely.
    /// </summary>
    public Task<ConnectorActionResult> DeprovisionUserAsync(
        ConnectorConnection connection, string externalUserIdOrEmail,
        ConnectorAccountRemoval removal, IReadOnlyList<string> knownSkus,
        CancellationToken ct = default)
        => DeprovisionUserAsync(connection, externalUserIdOrEmail, removal, ct);
}
