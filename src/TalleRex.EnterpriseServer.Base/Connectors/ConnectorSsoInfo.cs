namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Single sign-on state of a connection: health, identity provider, certificate and findings.
/// </summary>
public class ConnectorSsoInfo
{
    public int ConnectionId { get; set; }
    public string? ConnectionName { get; set; }
    public string? ConnectorKey { get; set; }
    public ConnectorSsoHealth Health { get; set; }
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
    public List<string>? AppliesTo { get; set; }
    public List<string>? BypassedBy { get; set; }
    public List<string>? Findings { get; set; }
    public DateTime? LastCheckedAt { get; set; }
    public string? ErrorMessage { get; set; }
}
