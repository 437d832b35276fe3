namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// How Windows Update installs updates on a ring's devices; numbers match the portal's
/// WindowsUpdateRingAutomaticUpdateModeEnumUi, names (camel-cased) are Graph's values.
/// </summary>
public enum WindowsUpdateRingAutomaticUpdateMode
{
    UserDefined = 0,
    NotifyDownload = 1,
    AutoInstallAtMaintenanceTime = 2,
    AutoInstallAndRebootAtMaintenanceTime = 3,
    AutoInstallAndRebootAtScheduledTime = 4,
    AutoInstallAndRebootWithoutEndUserControl = 5,
    WindowsDefault = 6
}
