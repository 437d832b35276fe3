/*
 * Access group status; Healthy is 0, and each other member names a problem.
 */
namespace TalleRex.Core.WebPortal.Dto.Connectors;

public enum ConnectorAccessGroupStatusUi
{
    Healthy,
    GroupNotFound,
    GroupUnusable,
    TenantNotConnected,
    InsufficientPermissions,
    ReadFailed,
}
