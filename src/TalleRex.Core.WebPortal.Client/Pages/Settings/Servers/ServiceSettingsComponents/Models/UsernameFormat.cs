namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// The user name format that the organizations settings editor stores by number in "UserNameFormat"; the editor
/// names only its default, which a stored 0 (unset) is shown as, so that default is not 0.
/// </summary>
public enum UsernameFormat
{
    WithoutDomain = 1
}
