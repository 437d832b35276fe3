namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// An AppControl group of device applications, with its risk level (stored as a number) and member names.
/// </summary>
public class DeviceAppGroupInfo
{
	public int Id { get; set; }
	public string Name { get; set; }
	public string Description { get; set; }
	public int RiskLevel { get; set; }
	public int AppCount { get; set; }
	public List<string> AppNames { get; set; } = new();
	public DateTimeOffset LastUpdated { get; set; }
}
