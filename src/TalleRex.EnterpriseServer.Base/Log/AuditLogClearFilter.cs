namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// Which audit log records to delete: by user, item, period, severity, source and task.
/// </summary>
public class AuditLogClearFilter
{
    public int UserId { get; set; }
    public int ItemId { get; set; }
    public DateTimeOffset StartDate { get; set; }
    public DateTimeOffset EndDate { get; set; }
    public int SeverityId { get; set; }
    public string ItemName { get; set; } = string.Empty;
    public string SourceName { get; set; } = string.Empty;
    public string TaskName { get; set; } = string.Empty;
}
