namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Single sign-on state of a connection: support, health, identity provider and certificate, and the findings of its last check.
/// </summary>
public class ConnectorSsoUi
{
    public int ConnectionId { get; set; }
    public string ConnectionName { get; set; } = string.Empty;
    public string ConnectorKey { get; set; } = string.Empty;
    public ConnectorSsoHealthUi Health { get; set; }
    public bool IsSupported { get; set; }
    public bool CanProvision { get; set; }
    public string? UnsupportedReason { get; set; }
    public string? Protocol { get; set; }
    public string? DisplayName { get; set; }
    public string? IdentityProviderEntityId { get; set; }
    public string? SignInUrl { get; set; }
    public string? CertificateSubject { get; set; }
    public string? CertificateThumbprint { get; set; }
    public DateTime? CertificateExpiresAt { get; set; }
    public int? DaysUntilExpiry { get; set; }
    public string[] AppliesTo { get; set; } = [];
    public string[] BypassedBy { get; set; } = [];
    public string[] Findings { get; set; } = [];
    public DateTimeOffset? LastCheckedAt { get; set; }
    public string? ErrorMessage { get; set; }
}
