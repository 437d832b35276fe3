namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Whether Entra groups can be listed for an organization.
/// </summary>
public enum EntraAccessGroupAvailability
{
    Available,
    TenantNotConnected,
    AppReadOnly,
    InsufficientPermissions,
}
