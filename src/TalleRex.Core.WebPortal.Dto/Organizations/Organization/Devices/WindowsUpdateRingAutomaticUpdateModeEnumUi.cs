/*
 * Automatic update modes of an update ring, with fixed numbers 0 to 6 from UserDefined to
 * WindowsDefault. The scheduled-time mode is 4, as AutoInstallAndRebootAtScheduledTime also is in
 * WindowsUpdateOptionsUi, though the two enums name 1 to 3 and 5 differently.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum WindowsUpdateRingAutomaticUpdateModeEnumUi
{
    UserDefined                          = 0,
    NotifyDownload                       = 1,
    AutoInstallAtMaintenanceTime         = 2,
    AutoInstallAndRebootAtMaintenanceTime = 3,
    AutoInstallAndRebootAtScheduledTime  = 4,
    AutoInstallAndRebootWithoutEndUserControl = 5,
    WindowsDefault                       = 6,
}
