/*
 * Minimum Windows release, with a single member, Val1607, as 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
public enum MinimumSupportedWindowsReleaseUi
{
    Val1607 = 0
}
