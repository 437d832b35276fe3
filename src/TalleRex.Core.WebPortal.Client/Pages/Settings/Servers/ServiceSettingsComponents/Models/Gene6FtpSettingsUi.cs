/*
 * Plain holder for Gene6 FTP settings: three strings and the BuildUncFilesPath flag, without
 * validation.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class Gene6FtpSettingsUi
    {
        public string SiteId { get; set; }
        public string LogsFolder { get; set; }
        public bool BuildUncFilesPath { get; set; }
        public string InstallFolder { get; set; }
    }
}
