/*
 * Intune app kinds with explicit numbers 0 to 7 and None as 0, so members keep their values if
 * they are reordered.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
public enum IntuneAppTypeUi
{
    None = 0,
    WinApp = 1,
    WinStore = 2,
    Win365 = 3,
    WinAppAutopilot = 4,
    WinAppAutopilotBeta = 5, 
    PureviewInfoProtection = 6,
    WinAppHuntress = 7
}
