/*
 * Model holding the Unix home and log directory settings.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

public class UnixSettingsUi
{
    public string UsersHome { get; set; }
    public string LogDirectory { get; set; }
}
