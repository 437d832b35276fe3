namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// Columns the audit log can be sorted by.
/// </summary>
public enum AuditLogViewColumns
{
    Id,
    UserId,
    SeverityId,
    StartDate,
    FinishDate,
    ItemId,
    SourceName,
    TaskName,
    ItemName,
    Username,
    UsernameCustomerOrganization
}
