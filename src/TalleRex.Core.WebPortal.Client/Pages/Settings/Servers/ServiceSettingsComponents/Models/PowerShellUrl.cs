/*
 * Wraps a single PowerShell URL string in a Value property.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class PowerShellUrl
    {
        public string Value { get; set; }
    }
}
