namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// One object (group, user, site or team) processed in a Veeam Backup for Microsoft 365 job session, with its outcome.
/// </summary>
public class VeeamO365JobSessionObject
{
	public string VeeamObjectId { get; set; }
	public VeeamO365JobSessionObjectStatus Status { get; set; }
	public VeeamO365ObjectType ObjectType { get; set; }
	public string ObjectName { get; set; }
}
