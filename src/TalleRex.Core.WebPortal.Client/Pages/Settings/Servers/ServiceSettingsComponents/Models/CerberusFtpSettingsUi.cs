/*
 * Plain holder for Cerberus FTP service settings: a URL and admin credentials as unvalidated
 * strings.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class CerberusFtpSettingsUi
    {
        public string ServiceUrl { get; set; }
        public string AdminUsername { get; set; }
        public string AdminPassword { get; set; }
    }
}
