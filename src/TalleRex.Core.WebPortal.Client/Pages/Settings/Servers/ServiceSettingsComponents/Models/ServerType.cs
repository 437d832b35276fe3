namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// Whether the Hyper-V settings editor talks to the local host or to the server that its ServerName names; written
/// from the editor, which names these two.
/// </summary>
public enum ServerType
{
    Local,
    Remote
}
