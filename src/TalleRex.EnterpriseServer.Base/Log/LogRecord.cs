namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// One audit log record: a task run by a user on an item, its severity (SeverityId) and when it started and finished.
/// </summary>
public class LogRecord
{
    public long Id { get; set; }
    public int SeverityId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime FinishDate { get; set; }
    public string SourceName { get; set; } = string.Empty;
    public string TaskName { get; set; } = string.Empty;
    public int? ItemId { get; set; }
    public string? ItemName { get; set; }
    public int? UserId { get; set; }
    public string? Username { get; set; }
    public string UsernameCustomerOrganization { get; set; } = string.Empty;
    public string? CustomerOrganizationName { get; set; }
    public string? FormattedStartDate { get; set; }
    public string? FormattedFinishDate { get; set; }
    public string? FormattedExecutionLog { get; set; }
    /// <summary>The parameters and records of the task's run, which the log views show; empty when not asked for.</summary>
    public ExecutionLog ExecutionLog { get; set; } = new();
    public bool SearchRequested { get; set; }
}
