/*
 * Audit log view columns; Date is an alias with StartDate's value, so the two compare equal.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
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
        UsernameCustomerOrganization,
        Date = StartDate,
    }
}
