namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// The result of a backed-up object in a backup report; NotSeen when no session reported it.
/// </summary>
public enum BackupReportObjectResult
{
	Success,
	Warning,
	Error,
	NotSeen
}
