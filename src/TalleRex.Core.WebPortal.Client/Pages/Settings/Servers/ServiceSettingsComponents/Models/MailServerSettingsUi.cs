/*
 * Plain holder for general mail server settings: an int server IP address, admin credentials, URL
 * and path strings, several flags, and EmailSecurityRoutes as an int. None of it is validated
 * here.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MailServerSettingsUi
    {
        public int ServerIpAddress { get; set; }
        public string AdminUsername { get; set; }
        public string AdminPassword { get; set; }
        public string ServiceUrl { get; set; }
        public string DomainsPath { get; set; }
        public bool ImportDomainAdmin { get; set; }
        public bool InheritDomainDefaultLimits { get; set; }
        public string LicenseType { get; set; }
        public bool EnableDomainAdministrators { get; set; }
        public bool EmailSecurity { get; set; }
        public int EmailSecurityRoutes { get; set; }
    }
}
