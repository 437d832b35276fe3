/*
 * Plain holder for BIND DNS form settings, seven strings and four ints; nothing here validates
 * them.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class BindSettingsUi
    {
        public string ListeningIpAddresses { get; set; }
        public string AllowZoneTransfers { get; set; }
        public string BindConfigPath { get; set; }
        public string ZonesFolderPath { get; set; }
        public string ZoneFileNameTemplate { get; set; }
        public string BindReloadBatch { get; set; }
        public string ResponsiblePerson { get; set; }
        /// <summary>
        /// Refresh, Expire, Ttl and Retry have no range checks here and are zero when never set.
        /// </summary>
        public int Refresh { get; set; }
        public int Expire { get; set; }
        public int Ttl { get; set; }
        public int Retry { get; set; }
    }
}
