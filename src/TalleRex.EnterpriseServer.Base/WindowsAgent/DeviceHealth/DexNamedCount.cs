namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex named count.
/// </summary>
public class DexNamedCount
{
    public string Name { get; set; }
    public int Count { get; set; }
}
