namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report object status code.
/// </summary>
public enum BackupReportObjectStatusCode
{
    Optimal,
    Failed,
}
