namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device info lite.
/// </summary>
public class DeviceInfoLite
{
    public int Id { get; set; }
    public Guid Guid { get; set; }
    public int ItemId { get; set; }
}
