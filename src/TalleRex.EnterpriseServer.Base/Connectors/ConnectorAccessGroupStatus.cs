namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// State of a connection's access group.
/// </summary>
public enum ConnectorAccessGroupStatus
{
    Healthy,
    GroupNotFound,
    GroupUnusable,
    TenantNotConnected,
    InsufficientPermissions,
    ReadFailed,
}
