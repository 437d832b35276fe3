/*
 * Account an app runs as: System (0, the default) or User (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
public enum RunAsAccountUi
{
    System = 0,
    User = 1
}
