namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// Windows agent: device info_app update info.
/// </summary>
public class DeviceInfo_AppUpdateInfo
{
}
