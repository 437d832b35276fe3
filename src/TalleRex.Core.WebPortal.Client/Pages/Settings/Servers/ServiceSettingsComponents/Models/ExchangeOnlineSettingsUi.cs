/*
 * Plain holder for a partner username and password as unvalidated strings for ExchangeOnline.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class ExchangeOnlineSettingsUi
    {
        public string PartnerUsername { get; set; }
        public string PartnerPassword { get; set; }
    }
}
