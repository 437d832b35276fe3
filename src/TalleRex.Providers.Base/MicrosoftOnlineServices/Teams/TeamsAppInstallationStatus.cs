namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Whether a Teams app is in the tenant's app catalogue; InternalAppId is the catalogue's own id
/// of the app, used to install it for users.
/// </summary>
public class TeamsAppInstallationStatus
{
    public bool IsInstalled { get; set; }
    public string InternalAppId { get; set; }
    public string InstalledVersion { get; set; }
}
