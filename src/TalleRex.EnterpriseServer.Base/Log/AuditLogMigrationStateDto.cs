namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// The state of the audit log's move to its dedicated database: State is "NotStarted",
/// "Initialising", "InProgress", "Cutover" or "Completed".
/// </summary>
public class AuditLogMigrationStateDto
{
    public string State { get; set; }
    public string AuditLogDbName { get; set; }
    public long LastCopiedAuditLogId { get; set; }
    public long? AuditLogRowsRemaining { get; set; }
    public global::System.DateTime? StartedUtc { get; set; }
    public global::System.DateTime? CompletedUtc { get; set; }
    public global::System.DateTime? LastErrorUtc { get; set; }
    public string LastErrorMessage { get; set; }
}
