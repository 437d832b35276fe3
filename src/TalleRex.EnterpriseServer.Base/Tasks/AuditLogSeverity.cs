namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// Severity of an audit log record; values match the portals' AuditLogSeverityUi (Info, Warning, Error).
/// </summary>
public enum AuditLogSeverity
{
    Information = 0,
    Warning = 1,
    Error = 2
}
