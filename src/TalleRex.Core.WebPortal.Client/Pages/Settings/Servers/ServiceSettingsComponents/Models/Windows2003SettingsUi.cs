namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// Model holding a single setting, stored under the key "usershome".
/// </summary>
public class Windows2003SettingsUi
{
    public string UsersHome { get; set; }
}
