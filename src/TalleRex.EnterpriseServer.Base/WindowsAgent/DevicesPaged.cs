namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: devices paged.
/// </summary>
public class DevicesPaged
{
    public int Count { get; set; }
    public DeviceInfo[] Items { get; set; }
}
