/*
 * Plain holder for Exchange service settings: server and database names, URLs, item limits and
 * retention counts, with a separate group of Sbr settings at the end. Nothing here validates the
 * values.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models
{
    public class ExchangeSettingsUi
    {
        public string PowerShellUrl { get; set; }
        public string StorageGroup { get; set; }
        public string MailboxDatabase { get; set; }
        public string ArchivingDatabase { get; set; }
        /// <summary>
        /// The limits and retention day counts are nullable, so an empty field can stay null
        /// instead of becoming zero.
        /// </summary>
        public int? BadItemLimit { get; set; }
        public int? LargeItemLimit { get; set; }
        public int DefaultDomainType { get; set; }
        /// <summary>
        /// EmailSecurityRoutes is a flag here, while EmailSecurityRoutesId holds a separate int
        /// next to it.
        /// </summary>
        public bool EmailSecurityRoutes { get; set; }
        public int EmailSecurityRoutesId { get; set; }
        public int? KeepDeletedItemsDays { get; set; }
        public int? KeepDeletedMailboxesDays { get; set; }
        public string MailboxClusterName { get; set; }
        public string PublicFolderServer { get; set; }
        public string OabServer { get; set; }
        public string HubTransport { get; set; }
        public string ClientAccess { get; set; }
        public string SmtpServers { get; set; }
        public string AutodiscoverIp { get; set; }
        public string AutodiscoverDomain { get; set; }
        public string OwaUrl { get; set; }
        public string ActiveSyncServer { get; set; }

        /// <summary>
        /// SbrLogLevel and SbrRefreshInterval are nullable ints; the two Sbr strings are
        /// unvalidated.
        /// </summary>
        public int? SbrLogLevel { get; set; }
        public string SbrApiKey { get; set; }
        public string SbrEsUrl { get; set; }
        public int? SbrRefreshInterval { get; set; }
    }
}
