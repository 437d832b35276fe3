namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// Severity of an audit log record; values match the portals' AuditLogSeverityUi (Info, Warning, Error).
/// </summary>
public enum AuditLogSeverity
{
    Information = 0,
    Warning = 1,
    Error = 2,
    // Named by the WebPortal server: an exception caught in a service, and a call that ran too long.
    Exception = 3,
    SlowCall = 4
}
