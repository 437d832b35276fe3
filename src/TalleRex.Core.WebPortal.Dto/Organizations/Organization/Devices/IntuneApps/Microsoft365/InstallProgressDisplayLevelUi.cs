/*
 * Install progress display for Microsoft 365 apps: None (0) or Full (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
public enum InstallProgressDisplayLevelUi
{
    None = 0,
    Full = 1,
}
