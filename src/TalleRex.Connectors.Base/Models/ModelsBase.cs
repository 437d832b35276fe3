namespace TalleRex.Connectors.Base.Models;

/// <summary>
/// Outcome of one connector action; Message carries the reason on failure and may be empty on
/// success.
/// </summary>
public sealed class ConnectorActionResult
{
    public bool Success { get; init; }
    public string Message { get; init; } = string.Empty;
    public string? ExternalUserId { get; init; }

    /// <summary>
    /// Diagnostic breadcrumbs for a failure — e.g. the specific upstream error that
    /// forced a fallback strategy. Empty for clean results.
    /// </summary>
    public IReadOnlyList<string> Diagnostics { get; init; } = [];

    /// <summary>
    /// Message defaults to empty, so success needs no text.
    /// </summary>
    public static ConnectorActionResult Ok(string message = "", string? externalUserId = null)
        => new() { Success = true, Message = message, ExternalUserId = externalUserId };

    /// <summary>
    /// Failure always carries a message, since callers show it to the operator.
    /// </summary>
    public static ConnectorActionResult Fail(string message, string? externalUserId = null)
        => new() { Success = false, Message = message, ExternalUserId = externalUserId };

    /// <summary>Copy of this result carrying diagnostic breadcrumbs.</summary>
    public ConnectorActionResult WithDiagnostics(IReadOnlyList<string> diagnostics)
        => new()
        {
            Success = Success,
            Message = Message,
            ExternalUserId = ExternalUserId,
            Diagnostics = diagnostics ?? [],
        };
}

/// <summary>
/// Outcome of one user in a bulk license operation — per-user, because a batch
/// endpoint reports the users it refused alongside the ones it granted, and folding
/// both into one verdict would leave the operator retrying users who are already done.
/// </summary>
public sealed record ConnectorBulkItemResult(string User, bool Success, string? Message)
{
    /// <summary>
    /// A successful item has a null Message.
    /// </summary>
    public static ConnectorBulkItemResult Ok(string user) => new(user, true, null);
    /// <summary>
    /// Message is non-null on failure; it is passed through unchanged from the action result.
    /// </summary>
    public static ConnectorBulkItemResult Fail(string user, string message) => new(user, false, message);
}

/// <summary>
/// Everything a connector needs for one customer tenant; keys in Secrets and Settings compare
/// case-insensitively by default.
/// </summary>
public sealed class ConnectorConnection
{
    public int ConnectionId { get; init; }
    public int OrgItemId { get; init; }
    public string ConnectorKey { get; init; } = string.Empty;
    public string DisplayName { get; init; } = string.Empty;
    /// <summary>
    /// Null when the connection does not identify its customer by an external organisation id.
    /// </summary>
    public string? ExternalOrgId { get; init; }
    public bool IsEnabled { get; init; }
    /// <summary>
    /// A dictionary supplied by the host keeps its own comparer, so the ignore-case lookup holds
    /// only for the default instance.
    /// </summary>
    public IReadOnlyDictionary<string, string> Secrets { get; init; }
        = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Non-secret settings (portal endpoint overrides, paging tunables…). Sensitive
    /// material belongs in <see cref="Secrets"/>.
    /// </summary>
    public IReadOnlyDictionary<string, string> Settings { get; init; }
        = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Base URL of the portal, used to derive callback URLs handed to external services
    /// (e.g. a registered OAuth reply URL). Empty when the host doesn't know it.
    /// </summary>
    public string PortalBaseUrl { get; init; } = string.Empty;

    /// <summary>The portal base URL joined with <paramref name="path"/>; empty when unknown.</summary>
    public string CallbackUrl(string path)
        => PortalBaseUrl.Length == 0 ? string.Empty : PortalBaseUrl.TrimEnd('/') + path;

    /// <summary>A secret by key; <see cref="string.Empty"/> when absent.</summary>
    public string Secret(string key) => Secrets.TryGetValue(key, out string? v) ? v : string.Empty;

    /// <summary>A setting by key; <paramref name="fallback"/> when absent.</summary>
    public string Setting(string key, string fallback = "")
        => Settings.TryGetValue(key, out string? v) ? v : fallback;
}

public sealed class ConnectorLicense
{
    public string Sku { get; init; } = string.Empty;
    public string Name { get; init; } = string.Empty;
    /// <summary>
    /// Null means the provider reports no seat cap, which is different from zero seats.
    /// </summary>
    public int? Total { get; init; }
    public int Assigned { get; init; }
    /// <summary>
    /// Never negative: with Total 10 and Assigned 12 this gives 0, not -2. Stays null when the
    /// provider reports no seat total.
    /// </summary>
    public int? Available => Total is null ? null : Math.Max(0, Total.Value - Assigned);

    /// <summary>
    /// The provider's per-unit monthly COST for this seat — not what the seat is sold for.
    /// <c>null</c> when the connector has no pricing data at all.
    /// </summary>
    public decimal? UnitCostMonthly { get; init; }

    /// <summary>ISO-4217 currency for <see cref="UnitCostMonthly"/>.</summary>
    public string Currency { get; init; } = "USD";
}

public sealed class ConnectorUserLicense
{
    public string ExternalUserId { get; init; } = string.Empty;
    public string Email { get; init; } = string.Empty;
    public string Sku { get; init; } = string.Empty;
    public string? FirstName { get; init; }
    public string? LastName { get; init; }
    /// <summary>
    /// Null where the provider does not report the date.
    /// </summary>
    public DateTime? AssignedDate { get; init; }
    public DateTime? LastActivityDate { get; init; }
    /// <summary>
    /// Provider-specific status text; not normalised across connectors.
    /// </summary>
    public string? Status { get; init; }
}

/// <summary>
/// One user's position in the organisation's storage pool.
/// </summary>
public sealed class ConnectorUserStorage
{
    public string ExternalUserId { get; init; } = string.Empty;
    public string Email { get; init; } = string.Empty;

    /// <summary>File storage.</summary>
    public long? FilesBytes { get; init; }

    /// <summary>Mailbox item storage.</summary>
    public long? MailBytes { get; init; }

    /// <summary>Photo storage.</summary>
    public long? PhotosBytes { get; init; }

    /// <summary>Total storage across the user's workloads.</summary>
    public long? TotalBytes { get; init; }

    /// <summary>When the provider reports the user's storage as refreshed.</summary>
    public DateTime AsOf { get; init; }
}

/// <summary>
/// A shared area the organisation administers whose storage warrants watching -- a shared
/// mailbox, a Team, a SharePoint site.
/// </summary>
public sealed class ConnectorSharedStorage
{
    public string ExternalId { get; init; } = string.Empty;
    public string Name { get; init; } = string.Empty;
    /// <summary>
    /// Null when the size is not reported, kept separate from an empty area of zero bytes.
    /// </summary>
    public long? SizeBytes { get; init; }

    public IReadOnlyList<string> AdministratorEmails { get; init; } = [];

    public int? MemberCount { get; init; }
    /// <summary>
    /// The orphan check in IsOrphaned needs both counts; if either is null the area is never
    /// flagged.
    /// </summary>
    public int? ActiveMemberCount { get; init; }

    /// <summary>
    /// True where both member counts are reported and the area has no administrators
    /// listed or no active members left.
    /// </summary>
    public bool IsOrphaned => MemberCount is not null && ActiveMemberCount is not null
        && (AdministratorEmails.Count == 0 || ActiveMemberCount == 0);

    /// <summary>
    /// Null where not reported, so a row reading "not reported" is distinct from one naming a date.
    /// </summary>
    public DateTime? CreatedDate { get; init; }
}

/// <summary>
/// How full the organisation's pool is. <see cref="TotalBytes"/> is <c>null</c> rather than
/// zero where the total is not reported; publishing zero there would read as "full".
/// </summary>
public sealed class ConnectorStoragePosition
{
    /// <summary>
    /// Null where not reported; a zero would make UsedFraction undefined, and it returns null then
    /// too.
    /// </summary>
    public long? TotalBytes { get; init; }
    public long? UsedBytes { get; init; }
    public int? UserCount { get; init; }
    public DateTime AsOf { get; init; }

    /// <summary>
    /// Usage against the total, computed here rather than in the client so every
    /// consumer reads one definition; <c>null</c> wherever the total itself is not reported.
    /// </summary>
    public double? UsedFraction => TotalBytes is > 0 && UsedBytes is not null
        ? UsedBytes.Value / (double)TotalBytes.Value : null;
}

/// <summary>
/// Everything a connection's <see cref="ConnectorCapabilities.Storage"/> capability can report
/// in one inventory read -- per user and per shared area.
/// </summary>
public sealed class ConnectorStorageReport
{
    /// <summary>Whether the report carries the user rows.</summary>
    public bool UsersIncluded { get; init; } = true;
    /// <summary>
    /// Whether the report carries the shared-area rows; false keeps "not read" apart from an empty
    /// list.
    /// </summary>
    public bool SharedAreasIncluded { get; init; } = true;

    public IReadOnlyList<ConnectorUserStorage> Users { get; init; } = [];
    public IReadOnlyList<ConnectorSharedStorage> SharedAreas { get; init; } = [];
    public ConnectorStoragePosition? Position { get; init; }

    /// <summary>Provider-supplied caveats the caller should see beside the figures.</summary>
    public IReadOnlyList<string> Notes { get; init; } = [];

    /// <summary>
    /// Empty means nothing at all was read, not zero usage; a report whose user list is empty but
    /// which has UsersIncluded true is not empty.
    /// </summary>
    public bool IsEmpty => Position is null && !UsersIncluded && !SharedAreasIncluded;

    /// <summary>
    /// A single shared instance; its collections are empty and its init-only properties cannot be
    /// changed afterwards.
    /// </summary>
    public static ConnectorStorageReport Empty { get; } =
        new() { UsersIncluded = false, SharedAreasIncluded = false };
}

/// <summary>
/// How an organisation's external sign-on stands as a whole.
/// </summary>
public enum ConnectorSsoHealth
{
    /// <summary>
    /// The provider has no federation end to carry one; the portal omits the metric.
    /// </summary>
    NotSupported,
    /// <summary>
    /// Federation is supported but not set up for this tenant. Distinct from a provider
    /// that lacks the API, which is <see cref="NotSupported"/>.
    /// </summary>
    NotConfigured,
    /// <summary>Sign-on works with a comfortable valid span.</summary>
    Healthy,
    /// <summary>The configuration is at risk.</summary>
    Warning,
    /// <summary>A presented key still validates but lapses soon.</summary>
    Expiring,
    /// <summary>Sign-on no longer validates.</summary>
    Broken,
}

/// <summary>
/// One signing key as the provider describes it.
/// </summary>
public sealed class ConnectorSsoCertificate
{
    public string? Id { get; init; }

    /// <summary>The certificate subject.</summary>
    public string? Subject { get; init; }

    public string? Issuer { get; init; }

    /// <summary>The thumbprint, which identifies the key when the subject is ambiguous.</summary>
    public string? Thumbprint { get; init; }

    public DateTime? NotBefore { get; init; }
    /// <summary>
    /// NotAfter values are compared with DateTime.UtcNow, so providers should supply them in UTC.
    /// </summary>
    public DateTime? NotAfter { get; init; }
}

/// <summary>
/// An organisation's external sign-on configuration as the identity service presents it;
/// <see cref="Certificates"/> are that service's own signing keys.
/// </summary>
public sealed class ConnectorSsoStatus
{
    /// <summary>
    /// Defaults to NotConfigured, not NotSupported, so a status built without a health value reads
    /// as federation that is possible but not set up.
    /// </summary>
    public ConnectorSsoHealth Health { get; init; } = ConnectorSsoHealth.NotConfigured;
    public string? Protocol { get; init; }
    public string? DisplayName { get; init; }
    public string? IdentityProviderEntityId { get; init; }

    /// <summary>
    /// Where the external IdP accepts a sign-in request this tenant initiated.
    /// </summary>
    public string? SignInUrl { get; init; }

    public IReadOnlyList<ConnectorSsoCertificate> Certificates { get; init; } = [];
    public IReadOnlyList<string> AppliesTo { get; init; } = [];

    /// <summary>
    /// Ways the same sign-on is reachable without the federation in it. Empty where
    /// nothing can be named.
    /// </summary>
    public IReadOnlyList<string> BypassedBy { get; init; } = [];
    /// <summary>
    /// Human-readable observations for the operator; order is as the provider supplies it.
    /// </summary>
    public IReadOnlyList<string> Findings { get; init; } = [];

    /// <summary>The provider has no federation end to probe.</summary>
    public static ConnectorSsoStatus NotSupported { get; } = new() { Health = ConnectorSsoHealth.NotSupported };

    /// <summary>
    /// Shared instance for a tenant where federation is possible but not set up.
    /// </summary>
    public static ConnectorSsoStatus NotConfigured { get; } = new() { Health = ConnectorSsoHealth.NotConfigured };

    /// <summary>
    /// The earliest expiry among keys still valid now; where none is, the latest expiry
    /// of any key; <c>null</c> where no key reports an expiry.
    /// </summary>
    public DateTime? GoverningExpiry
    {
        get
        {
            // Keys without an expiry are skipped; they neither extend nor shorten the governing
            // expiry.
            List<DateTime> values = Certificates
                .Where(c => c.NotAfter is not null)
                .Select(c => c.NotAfter!.Value)
                .ToList();
            if (values.Count == 0) return null;
            // Example: keys ending yesterday and in 20 and 90 days give the 20-day key, the
            // soonest one to lapse. If all have lapsed, the most recent lapse is chosen.
            List<DateTime> validating = values.Where(d => d > DateTime.UtcNow).ToList();
            // Each call reads the clock again, so DaysUntilExpiry can differ slightly from a
            // separate read of this value.
            return validating.Count > 0 ? validating.Min() : values.Max();
        }
    }

    /// <summary>
    /// <see cref="GoverningExpiry"/> in whole days from now — floored, and negative once
    /// the governing key has lapsed.
    /// </summary>
    public int? DaysUntilExpiry =>
        GoverningExpiry is { } d ? (int)Math.Floor((d - DateTime.UtcNow).TotalDays) : null;
}

/// <summary>
/// Configuring a connector's own identity service for SSO; see
/// <see cref="ISaaSConnector.ProvisionSsoAsync"/>. Every field is supplied by the caller
/// rather than held in the connector.
/// </summary>
public sealed class ConnectorSsoProvisionRequest
{
    public string DisplayName { get; init; } = string.Empty;
    public string IdentityProviderEntityId { get; init; } = string.Empty;
    /// <summary>
    /// Required; empty defaults mean the caller must fill it in, since the connector holds no value
    /// of its own.
    /// </summary>
    public string SignInUrl { get; init; } = string.Empty;

    /// <summary>The external identity provider's own sign-out endpoint; <c>null</c> where it publishes none.</summary>
    public string? SignOutUrl { get; init; }
}

public sealed class ProvisionRequest
{
    public string Email { get; init; } = string.Empty;
    public string? FirstName { get; init; }
    public string? LastName { get; init; }
    public string? Country { get; init; }
    /// <summary>
    /// SKUs to assign when the user is created; may be empty.
    /// </summary>
    public IReadOnlyList<string> Skus { get; init; } = [];
}
