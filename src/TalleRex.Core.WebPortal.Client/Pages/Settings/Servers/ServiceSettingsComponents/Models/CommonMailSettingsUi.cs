/*
 * Holds a single int setting, ServerIpAddress, for common mail service forms.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class CommonMailSettingsUi
    {
        public int ServerIpAddress { get; set; }
    }
}
