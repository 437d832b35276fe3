namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// Windows agent: device info_app.
/// </summary>
public class DeviceInfo_App
{
}
