using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Mail
{
    /// <summary>
    /// A mail domain of a mail server: its special accounts, ports, limits, sharing and menu
    /// options, DKIM and the defaults of its new users. Settings that only some mail servers
    /// have (e.g. "EnableCatchAlls", the MailEnable smart host) are read and written by name
    /// through the indexer, as their string values.
    /// </summary>
    public class MailDomain : ServiceProviderItem
    {
        /// <summary>The setting that turns MailEnable's smart host on for the domain.</summary>
        public const string MAILEMABLE_SMART_HOST_ENABLED = "SmartHostEnabled";

        /// <summary>The setting that makes MailEnable authenticate to the smart host.</summary>
        public const string MAILEMABLE_SMART_HOST_AUTH = "SmartHostAuth";

        public bool Enabled { get; set; }

        public string CatchAllAccount { get; set; }

        public string AbuseAccount { get; set; }

        public string PostmasterAccount { get; set; }

        public bool RedirectionActive { get; set; }

        public string RedirectionHosts { get; set; }

        public string[] BlackList { get; set; } = [];

        public bool BypassForwardBlackList { get; set; }

        public bool EnablePOPRetreival { get; set; }

        public int MaxPopRetrievalAccounts { get; set; }

        public string PrimaryDomainAdminUserName { get; set; }

        public string PrimaryDomainAdminPassword { get; set; }

        public string PrimaryDomainAdminFirstName { get; set; }

        public string PrimaryDomainAdminLastName { get; set; }

        public string ServerIP { get; set; }

        public string Path { get; set; }

        public int ImapPort { get; set; }

        public int PopPort { get; set; }

        public int SmtpPort { get; set; }

        public int SmtpPortAlt { get; set; }

        public int LdapPort { get; set; }

        public int MaxAliases { get; set; }

        public int MaxDomainAliases { get; set; }

        public int MaxLists { get; set; }

        public int MaxDomainSizeInMB { get; set; }

        public int MaxDomainUsers { get; set; }

        public int MaxMailboxSizeInMB { get; set; }

        public int MaxMessageSize { get; set; }

        public int MaxRecipients { get; set; }

        public bool RequireSmtpAuthentication { get; set; }

        public string ListCommandAddress { get; set; }

        public bool IsGlobalAddressList { get; set; }

        public bool SharedContacts { get; set; }

        public bool SharedNotes { get; set; }

        public bool SharedCalendars { get; set; }

        public bool SharedFolders { get; set; }

        public bool SharedTasks { get; set; }

        public bool ShowsStatsMenu { get; set; }

        public bool ShowSpamMenu { get; set; }

        public bool ShowListMenu { get; set; }

        public bool ShowDomainAliasMenu { get; set; }

        public bool ShowContentFilteringMenu { get; set; }

        public bool ShowDomainWarnings { get; set; }

        public bool EnableDKIM { get; set; }

        public bool UseDomainDiskQuota { get; set; }

        public bool UseDomainLimits { get; set; }

        public bool UseUserLimits { get; set; }

        public int MegaByteSendLimit { get; set; }

        public int NumberSendLimit { get; set; }

        public int DefaultUserQuotaInMB { get; set; }

        public int DefaultUserMaxMessageSizeMB { get; set; }

        public int DefaultUserMaxMessageSizeMegaByte { get; set; }

        public int DefaultUserMegaByteSendLimit { get; set; }

        public int DefaultUserNumberSendLimit { get; set; }

        /// <summary>The settings kept by name.</summary>
        public Dictionary<string, string> Items { get; set; } = new();

        /// <summary>The named setting, or null when it is not set; setting null removes it.</summary>
        public string this[string name]
        {
            get => Items.TryGetValue(name, out var value) ? value : null;
            set
            {
                if (value == null)
                    Items.Remove(name);
                else
                    Items[name] = value;
            }
        }
    }
}
