/*
 * Holds two int settings for Merak: server IP address and account type.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MerakSettingsUi
    {
        public int ServerIpAddress { get; set; }
        public int ServerAccountType { get; set; }
    }
}
