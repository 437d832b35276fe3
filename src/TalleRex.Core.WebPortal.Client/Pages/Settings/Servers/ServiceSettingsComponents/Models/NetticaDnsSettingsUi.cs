/*
 * Nettica DNS settings form model: user name, password, customer name and hostmaster are required
 * through LocRequired, while the template flag and listening addresses are optional.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class NetticaDnsSettingsUi
    {
        [LocRequired]
        public string UserName { get; set; }
        [LocRequired]
        public string Password { get; set; }
        [LocRequired]
        public string CustomerName { get; set; }
        [LocRequired]
        public string Hostmaster { get; set; }
        public bool ApplyDefaultTemplate { get; set; }
        public string ListeningIpAddresses { get; set; }
    }
}
