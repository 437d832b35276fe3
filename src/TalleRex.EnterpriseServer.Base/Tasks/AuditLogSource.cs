namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// The part of the product that wrote an audit log record.
/// </summary>
public enum AuditLogSource
{
    Default,
    System,
    EnterpriseServer,
    Server,
    Controller,
    User,
    Password,
    Billing,
    Portal,
    PortalServer,
    WebPortal,
    WspWebPortal,
    WebDAV,
    WebDAVPortal,
    WebDAVPortalClient,
    ExtraServices,
    // Named by the WebPortal server: errors no handler took, and critical failures of a summary load.
    UnHandled,
    Critical
}
