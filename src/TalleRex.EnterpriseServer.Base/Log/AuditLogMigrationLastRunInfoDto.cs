namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// The audit log record of the last audit log migration run.
/// </summary>
public class AuditLogMigrationLastRunInfoDto
{
    public long Id { get; set; }
    public global::System.DateTime StartDate { get; set; }
    public int SeverityId { get; set; }
}
