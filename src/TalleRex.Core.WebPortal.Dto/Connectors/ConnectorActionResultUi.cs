namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Outcome of a connector action (test, license assignment or revocation, SSO provisioning).
/// </summary>
public class ConnectorActionResultUi
{
    public bool Success { get; set; }
    public string? Message { get; set; }
    public string? ExternalUserId { get; set; }
}
