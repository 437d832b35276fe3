namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// Model holding the home directory and drive location settings.
/// </summary>
public class WindowsCommonSettingsUi
{
    public string UsersHome { get; set; }
    public string LocationDrive { get; set; }
}
