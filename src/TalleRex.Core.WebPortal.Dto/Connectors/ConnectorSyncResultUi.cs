namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Outcome of a synchronization of an organization's connections, with the lines of its log.
/// </summary>
public class ConnectorSyncResultUi
{
    public bool Success { get; set; }
    public string[] Lines { get; set; } = [];
}
