/*
 * Plain holder for the two Cloudflare DNS string settings, with no validation.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class CloudflareDnsSettingsUi
    {
        public string ApiToken { get; set; }
        public string AccountId { get; set; }
    }
}
