using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.SharePoint
{
    /// <summary>
    /// A site collection of a SharePoint Enterprise server that a provider keeps for a hosting
    /// package: its url (the key of the HostedSharePointServerEnt routes), owner, language and
    /// storage quotas.
    /// </summary>
    public class SharePointEnterpriseSiteCollection : ServiceProviderItem
    {
        public string Url { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>The language (LCID) of the collection, one of Enterprise_GetSupportedLanguages.</summary>
        public int LocaleId { get; set; }

        public string OwnerLogin { get; set; }

        public string OwnerName { get; set; }

        public string OwnerEmail { get; set; }

        /// <summary>Storage limit in MB, as Enterprise_UpdateQuotas sets it.</summary>
        public long MaxSiteStorage { get; set; }

        /// <summary>Storage warning level in MB, as Enterprise_UpdateQuotas sets it.</summary>
        public long WarningStorage { get; set; }
    }
}
