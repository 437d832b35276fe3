namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Whether a user is in a connection's access group.
/// </summary>
public class ConnectorUserAccessGroupStatusInfo
{
    public int ConnectionId { get; set; }
    public string? ConnectionName { get; set; }
    public string? ConnectorKey { get; set; }
    public string? GroupId { get; set; }
    public string? GroupName { get; set; }
    public bool IsMember { get; set; }
    public DateTime? AsOf { get; set; }
    public ConnectorAccessGroupStatus GroupStatus { get; set; }
}
