namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device app group app info.
/// </summary>
public class DeviceAppGroupAppInfo
{
    public string GroupName { get; set; }
    public int GroupId { get; set; }
    public string AppName { get; set; }
    public int GroupRiskLevel { get; set; }
    public int RiskLevel { get; set; }
}
