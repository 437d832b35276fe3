namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Outcome of syncing an organization's connections, with one line per step.
/// </summary>
public class ConnectorSyncResultInfo
{
    public bool Success { get; set; }
    public List<string>? Lines { get; set; }
}
