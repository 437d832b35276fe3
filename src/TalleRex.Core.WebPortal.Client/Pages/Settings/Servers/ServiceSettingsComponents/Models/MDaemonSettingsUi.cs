/*
 * Holds the MDaemon server IP address as an int and one relay flag.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MDaemonSettingsUi
    {
        public int ServerIpAddress { get; set; }
        public bool RelayAliasedMail { get; set; }
    }
}
