/*
 * Plain holder for five Azure DNS string settings; there are no validation attributes, so any of
 * them may be left null or empty.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class AzureDnsSettingsUi
    {
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string SubscriptionId { get; set; }
        public string ResourceGroupName { get; set; }
    }
}
