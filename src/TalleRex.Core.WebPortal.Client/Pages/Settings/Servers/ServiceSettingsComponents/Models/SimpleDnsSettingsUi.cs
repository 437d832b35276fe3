/*
 * Plain holder for Simple DNS settings: URL, admin login, password and name servers as strings,
 * and four int timing values with no range checks.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class SimpleDnsSettingsUi
    {
        public string SimpleDnsUrl { get; set; }
        public string AdminLogin { get; set; }
        public string Password { get; set; }
        public string NameServers { get; set; }
        public int MinimumTtl { get; set; }
        public int RefreshInterval { get; set; }
        public int RetryDelay { get; set; }
        public int ExpireLimit { get; set; }
    }
}
