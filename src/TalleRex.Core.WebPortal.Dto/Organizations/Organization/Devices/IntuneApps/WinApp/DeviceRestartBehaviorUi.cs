/*
 * Device restart behaviours for a WinApp install, with Allow as the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
public enum DeviceRestartBehaviorUi
{
    Allow = 0,
    Suppress = 1,
    BasedOnReturnCode = 2,
    Force = 3
}
