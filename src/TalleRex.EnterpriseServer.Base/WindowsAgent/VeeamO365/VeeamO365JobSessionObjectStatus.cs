namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// The outcome of one object in a Veeam Backup for Microsoft 365 job session.
/// </summary>
public enum VeeamO365JobSessionObjectStatus
{
	Success = 1,
	Warning = 2,
	Failed = 3
}
