namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// The kind of Microsoft 365 object that Veeam backs up.
/// </summary>
public enum VeeamO365ObjectType
{
	Group = 1,
	User = 2,
	Site = 3,
	Team = 4
}
