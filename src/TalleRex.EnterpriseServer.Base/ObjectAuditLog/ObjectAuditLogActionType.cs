namespace TalleRex.EnterpriseServer.Base.ObjectAuditLog;

/// <summary>
/// What was done to an object that the audit log records.
/// </summary>
public enum ObjectAuditLogActionType
{
    None,
    Create,
    Update,
    Delete
}
