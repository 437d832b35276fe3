namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// One page of audit log records and the total count of records matching the filter.
/// </summary>
public class AuditLogRecordsPaged
{
    public LogRecord[] Records { get; set; } = [];
    public int TotalCount { get; set; }
}
