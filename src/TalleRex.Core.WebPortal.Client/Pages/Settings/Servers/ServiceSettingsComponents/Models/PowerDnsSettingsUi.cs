/*
 * PowerDNS settings form model: database server, name and user are required, while port, password,
 * zone timing values, zone type, name servers and addresses are optional.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class PowerDnsSettingsUi
    {
        [LocRequired]
        public string PdnsDbServer { get; set; }
        /// <summary>
        /// Port is an optional string, so no numeric check applies here.
        /// </summary>
        public string PdnsDbPort { get; set; }
        [LocRequired]
        public string PdnsDbName { get; set; }
        [LocRequired]
        public string PdnsDbUser { get; set; }
        public string PdnsDbPassword { get; set; }
        public string ResponsiblePerson { get; set; }
        /// <summary>
        /// The five timing values are ints with no range checks.
        /// </summary>
        public int RefreshInterval { get; set; }
        public int RetryDelay { get; set; }
        public int ExpireLimit { get; set; }
        public int MinimumTtl { get; set; }
        public int DefaultTtl { get; set; }
        public string PrimaryZoneType { get; set; }
        public string NameServers { get; set; }
        public string ListeningIpAddresses { get; set; }
    }
}
