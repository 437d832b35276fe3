namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device info base.
/// </summary>
public class DeviceInfoBase
{
    public int Id { get; set; }
    public Guid Guid { get; set; }
    public int ItemId { get; set; }
    public string SettingName { get; set; }
    public string ApiKey { get; set; }
}
