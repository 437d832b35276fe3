namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report object result.
/// </summary>
public enum BackupReportObjectResult
{
    Success,
    Warning,
    Error,
    NotSeen,
}
