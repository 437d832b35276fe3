namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: windows update ring automatic update mode enum.
/// </summary>
public enum WindowsUpdateRingAutomaticUpdateModeEnum
{
    UserDefined,
    NotifyDownload,
    AutoInstallAtMaintenanceTime,
    AutoInstallAndRebootAtMaintenanceTime,
    AutoInstallAndRebootAtScheduledTime,
    AutoInstallAndRebootWithoutEndUserControl,
    WindowsDefault,
}
