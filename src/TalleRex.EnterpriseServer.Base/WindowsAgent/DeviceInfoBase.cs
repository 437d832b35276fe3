namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device info base.
/// </summary>
public class DeviceInfoBase
{
    public int ID { get; set; }
    public Guid Guid { get; set; }
    public int ItemId { get; set; }
    public string SettingName { get; set; }
    public string ApiKey { get; set; }
    /// <summary>The agent's system report (JSON); filled only when asked for with the device.</summary>
    public string Info { get; set; }
}
