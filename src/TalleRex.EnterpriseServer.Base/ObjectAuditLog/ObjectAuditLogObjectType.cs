namespace TalleRex.EnterpriseServer.Base.ObjectAuditLog;

/// <summary>
/// The kind of object an audit log entry is about.
/// </summary>
public enum ObjectAuditLogObjectType
{
    OrganizationUser = 1,
}
