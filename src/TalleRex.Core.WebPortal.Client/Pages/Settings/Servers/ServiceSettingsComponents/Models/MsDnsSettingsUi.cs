/*
 * Plain holder for Microsoft DNS settings: string addresses, zone transfers and responsible
 * person, an AdMode flag, and four int timing values with no range checks.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class MsDnsSettingsUi
    {
        public string ListeningIpAddresses { get; set; }
        public bool AdMode { get; set; }
        public string AllowZoneTransfers { get; set; }
        public string ResponsiblePerson { get; set; }
        public int RefreshInterval { get; set; }
        public int ExpireLimit { get; set; }
        public int MinimumTtl { get; set; }
        public int RetryDelay { get; set; }
    }
}
