/*
 * Holds whether the Teams app is installed and which version.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;

public class TeamsAppInstallationStatus
{
    public bool IsInstalled { get; set; }

    public string InstalledVersion { get; set; }
}
