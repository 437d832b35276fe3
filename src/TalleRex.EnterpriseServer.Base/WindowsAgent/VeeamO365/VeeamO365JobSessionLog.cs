namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// A log line of a Veeam Backup for Microsoft 365 job session, with its start and end (UTC).
/// </summary>
public class VeeamO365JobSessionLog
{
	public Guid VeeamId { get; set; }
	public DateTime? StartDateUtc { get; set; }
	public DateTime? EndDateUtc { get; set; }
	public string Title { get; set; }
}
