namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device app group info.
/// </summary>
public class DeviceAppGroupInfo
{
    public DateTimeOffset LastUpdated { get; set; }
    public List<string> AppNames { get; set; }
    public int AppCount { get; set; }
    public string Description { get; set; }
    public string Name { get; set; }
    public int Id { get; set; }
    public int RiskLevel { get; set; }
}
