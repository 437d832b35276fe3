namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Outcome of an action on a connection.
/// </summary>
public class ConnectorActionResultInfo
{
    public bool Success { get; set; }
    public string? Message { get; set; }
    public string? ExternalUserId { get; set; }
}
