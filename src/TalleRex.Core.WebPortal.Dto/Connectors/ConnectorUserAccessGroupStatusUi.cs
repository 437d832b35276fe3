namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Whether a user is in a connection's Entra access group, and the state of that group.
/// </summary>
public class ConnectorUserAccessGroupStatusUi
{
    public int ConnectionId { get; set; }
    public string ConnectionName { get; set; } = string.Empty;
    public string ConnectorKey { get; set; } = string.Empty;
    public string? GroupId { get; set; }
    public string? GroupName { get; set; }
    public bool? IsMember { get; set; }
    public DateTime? AsOf { get; set; }
    public ConnectorAccessGroupStatusUi GroupStatus { get; set; }
}
