namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// Database names of the hosting plan quotas (the QuotaName column). The portal's QuotaNameMap pairs each
/// constant with the QuotaUi member of the same name (underscores and case ignored).
/// </summary>
public static class Quotas
{
    public const string FTP_ACCOUNTS = "FTP.Accounts";
    // The home page's organization widget shows its Microsoft 365 security tab to a space that has both (names chosen here).
    public const string O365_ALLOCATED_USERS = "O365.AllocatedUsers";
    public const string O365_PROJECTED_USERS = "O365.ProjectedUsers";
    public const string MAIL_ACCOUNTS = "Mail.Accounts";
    public const string MAIL_FORWARDINGS = "Mail.Forwardings";
    public const string MAIL_GROUPS = "Mail.Groups";
    public const string MAIL_LISTS = "Mail.Lists";
    // Asked by the mail account page (whether the mailbox size may be changed).
    public const string MAIL_DISABLE_SIZE_EDITING = "Mail.DisableSizeEditing";
    // The mail account page's largest mailbox size (MB) where size editing is disabled.
    public const string MAIL_MAX_MAILBOX_SIZE_MB = "Mail.MaxBoxSize";
    // The mail domains list's quota footer.
    public const string MAIL_DOMAINS = "Mail.Domains";
    // Asked by the cart (whether domains may be bought into the space; its cart view asks it as DomainPurchase).
    public const string PURCHASE_DOMAINS = "DomainRegistrar.PurchaseDomains";
    // Asked by the cart (the plans whose prices bill Azure usage; its cart view asks it as Azure, a subscription's details
    // tab as HostingPerformCustomAzureBilling).
    public const string AZURE_BILLING = "Azure.Billing";
    // Asked by the store (whether a space may take the partner's subscription add-ons); no resource group holds it yet, so no space has it.
    public const string QUOTAS_LIMITS_N07_SUBSCRIPTION_ADDONS = "Ecommerce.SubscriptionAddons";
    // Asked by the SmarterMail account panel (whether the domain administrator flag shows).
    public const string MAIL_IS_DOMAIN_ADMIN = "Mail.IsDomainAdmin";
    // The mail account validator: whether the size is checked (size editing not disabled), the largest size, and the
    // most forwarding addresses an account may have.
    public const string MAIL_MAX_MAILBOX_SIZE_0 = "Mail.DisableSizeEditing";
    public const string MAIL_MAX_MAILBOX_SIZE_1 = "Mail.MaxBoxSize";
    public const string MAIL_FORWARDING_0 = "Mail.ForwardingAddresses";
    public const string WEB_SITES = "Web.Sites";
    // The web sites list's quota footer asks for it under WebWebsites.
    public const string WEB_WEBSITES = "Web.Sites";
    public const string OS_DISKSPACE = "OS.Diskspace";
    // Asked by the scheduled task page (whether a schedule may repeat at an interval).
    public const string ALLOW_SCHEDULE_TASK_WITH_INTERVAL = "OS.ScheduledIntervalTasks";
    // Asked by the scheduled task page on save (the shortest interval, in minutes).
    public const string SCHEDULE_TASK_MIN_INTERVAL = "OS.MinimumTaskInterval";
    // The MySQL databases page's lists of databases and logins.
    public const string MY_SQL_DATABASES = "MySQL.Databases";
    public const string MY_SQL_USERS = "MySQL.Users";
    // The MySQL database edit page's Backup, Restore and Truncate actions.
    public const string MY_SQL_BACKUP = "MySQL.Backup";
    public const string MY_SQL_RESTORE = "MySQL.Restore";
    public const string MY_SQL_TRUNCATE = "MySQL.Truncate";
    // The MySQL Linux databases page's lists.
    public const string MY_SQL_LINUX_DATABASES = "MySQLLinux.Databases";
    public const string MY_SQL_LINUX_USERS = "MySQLLinux.Users";
    // The voice PBX page's tenants (its add and import buttons).
    public const string SPACE_VOICE_PBX_TENANTS = "PBX.Tenants";
    public const string WEB_IP_ADDRESSES = "Web.IPAddresses";
    // The statistics sites list's quota footer asks for it under StatsSites.
    public const string STATS_SITES = "Stats.Sites";
    public const string ORG_HOSTED_ORGANIZATIONS = "HostedSolution.Organizations";
    // Asked by the organization's domains page (its mailbox and sender-based routing columns); no resource group holds
    // the routing domains yet, so no space has them.
    public const string MAILBOXES = "Exchange2007.Mailboxes";
    public const string SBR_DOMAINS = "Exchange2007.SbrDomains";
    // The Microsoft 365 domain page asks the same mailbox quota under this name.
    public const string QUOTA_EXCHANGE2007_ENABLED = "Exchange2007.Mailboxes";
    // The organization's mailbox plans page: a reseller may change the plans where the space allows it.
    public const string ORGANIZATION_MANAGE_EXCHANGE_MAILBOXPLANS = "HostedSolution.ManageExchangeMailboxPlans";
    // The add-web-site page shows the host name box under WebSites_WebsiteHostName, and its validator checks host
    // names under WebAliases: both are the space's host name support.
    public const string WEB_SITES_WEBSITE_HOST_NAME = "Web.EnableHostNameSupport";
    public const string WEB_ALIASES = "Web.EnableHostNameSupport";
    // Asked by the add-web-site validator (the Let's Encrypt terms).
    public const string WEB_SECURED_APPLICATION = "Web.SecuredApplication";
    // Switches of the web sites pages: the list's start/stop and pool restart actions, the add page's SSL and WordPress sections.
    public const string WEB_START_STOP = "Web.StartStop";
    public const string WEB_RESTART_APP_POOL = "Web.AppPoolsRestart";
    // The web site's home tab asks the same two switches under these names.
    public const string WEBSITE_RESTART_ENABLED = "Web.StartStop";
    public const string APP_POOLS_RESTART_ENABLED = "Web.AppPoolsRestart";
    public const string WEB_SITES_SSL_HOST_ON_CREATION = "Web.SslOnCreation";
    public const string WEB_SITES_WORD_PRESS = "Web.WordPress";
    // The web site's and virtual directory's edit pages show redirection, file lookup, authentication, a dedicated pool,
    // default documents, the script extensions, custom errors, HTTP headers and MIME types where these are on (each
    // page names some under its own name).
    public const string WEB_REDIRECTION = "Web.Redirections";
    public const string WEB_ALLOW_FILE_LOOKUP = "Web.AllowFileLookup";
    public const string FILE_LOOKUP = "Web.AllowFileLookup";
    public const string WEB_HIDE_AUTHENTICATION = "Web.HideAuthentication";
    public const string VIRTUAL_DIRECTORY_AUTHENTICATION_DISABLED = "Web.HideAuthentication";
    public const string WEB_DEDICATED_POOL = "Web.DedicatedApplicationPool";
    public const string DEDICATED_APPLICATION_POOL = "Web.DedicatedApplicationPool";
    public const string WEB_DEFAULT_DOCUMENTS = "Web.DefaultDocuments";
    public const string DEFAULT_DOCUMENTS_DISABLED = "Web.DefaultDocuments";
    public const string WEB_ASP = "Web.Asp";
    public const string WEB_PERL = "Web.Perl";
    public const string WEB_CGI_BIN = "Web.CgiBin";
    public const string WEB_PYTHON = "Web.Python";
    public const string CUSTOM_ERRORS = "Web.CustomErrors";
    public const string CUSTOM_HEADERS = "Web.HttpHeaders";
    public const string MIME_TYPES = "Web.MimeTypes";
    // The domain add and edit pages show the automatic renewal box where this is on (named here); the add-domain page
    // asks the web sites' SSL on creation as SslOnSiteCreation.
    public const string DOMAIN_AUTOMATIC_DOMAIN_RENEWAL = "OS.DomainAutomaticRenewal";
    public const string SSL_ON_SITE_CREATION = "Web.SslOnCreation";
    // The domains list hides its DNS lookup column and its registrar details where these are on (named here); the
    // add-domain page starts with the DNS zone ticked where the space allows zone transfers (named here).
    public const string DOMAIN_DNS_SERVICES_DISABLED = "OS.DomainDnsServicesDisabled";
    public const string DOMAIN_REGISTRAR_INFO_SERVICES_DISABLED = "OS.DomainRegistrarInfoServicesDisabled";
    public const string DOMAIN_ZONE_TRANSFER_ALLOWED = "DNS.ZoneTransferAllowed";
    // The add-domain page shows the new site's host name box under HostNameLength: the space's host name support.
    public const string HOST_NAME_LENGTH = "Web.EnableHostNameSupport";
    // A user's notes, photos, passwords and documents tabs (and the documentation menu) show where these are on.
    public const string DOCUMENTATION_NOTES = "Documentation.Notes";
    public const string DOCUMENTATION_PHOTOS = "Documentation.Photos";
    public const string DOCUMENTATION_PASSWORDS = "Documentation.Passwords";
    public const string DOCUMENTATION_DOCUMENTS = "Documentation.Documents";
    // The virtual machine pages: the list's and home widget's footers, a machine's snapshots, DVD and replication
    // tabs, and the create page's DVD, boot-from-CD and secure boot options (the last three named here).
    public const string VPS_SERVERS_NUMBER = "VPS2016.ServersNumber";
    public const string VPS = "VPS2016.ServersNumber";
    public const string VPS_CPU_NUMBER = "VPS2016.CpuNumber";
    public const string VPSCPU = "VPS2016.CpuNumber";
    public const string VPS_RAM = "VPS2016.Ram";
    public const string VPS_MEMORY = "VPS2016.Ram";
    public const string VPS_HDD = "VPS2016.Hdd";
    public const string VPS_TOTAL_SIZE = "VPS2016.Hdd";
    public const string HYPER_V_VPC_SNAPSHOTS = "VPS2016.SnapshotsNumber";
    public const string HYPER_V_SNAPSHOTS_COUNT = "VPS2016.SnapshotsNumber";
    public const string REPLICATION = "VPS2016.ReplicationEnabled";
    public const string SERVER_VIRTUAL_NETWORKS = "VPS2016.NumberOfVirtualNetworks";
    public const string HYPER_V_DVD_IMAGES_COUNT = "VPS2016.DvdEnabled";
    public const string VIRTUALIZATION_DVD = "VPS2016.DvdEnabled";
    public const string VIRTUALIZATION_CD = "VPS2016.BootFromCdEnabled";
    public const string VIRTUALIZATION_SECURE_BOOT = "VPS2016.SecureBootEnabled";

    // Names that pages ask for quotas above: the web site's and shared SSL folder's extensions, custom errors, headers and
    // MIME types tabs, the virtual directory home tab's switches, the shared SSL folders list, the certificate tab's
    // Let's Encrypt button, the site's dedicated IP, the databases widget and SQL Server pages, the mail widgets, the e-mail
    // route editor, the organization pages' security groups and mailboxes, and the cart.
    public const string ASP = "Web.Asp";
    public const string PERL = "Web.Perl";
    public const string CGI_BIN = "Web.CgiBin";
    public const string PYTHON = "Web.Python";
    public const string WEB_ASP_NET_INSTALLED = "Web.Asp";
    public const string WEB_PERL_INSTALLED = "Web.Perl";
    public const string WEB_CGI_BIN_INSTALLED = "Web.CgiBin";
    public const string WEB_PYTHON_INSTALLED = "Web.Python";
    public const string QUOTA_WEB_CUSTOM_ERRORS = "Web.CustomErrors";
    public const string QUOTA_WEB_HTTP_HEADER = "Web.HttpHeaders";
    public const string WEB_CUSTOM_HEADERS = "Web.HttpHeaders";
    public const string QUOTA_WEB_MIME_TYPE = "Web.MimeTypes";
    public const string MAX_MIME_TYPES = "Web.MimeTypes";
    public const string MAX_REDIRECTS_HTTP = "Web.Redirections";
    public const string WEB_V_DIR_HTTP_REDIRECT_SPECIAL_SETTINGS = "Web.Redirections";
    public const string WEB_V_DIR_HOME_FOLDERS = "Web.AllowFileLookup";
    public const string WEB_V_DIR_HIDE_AUTHENTICATION_SETTINGS = "Web.HideAuthentication";
    public const string WEB_V_DIR_APPLICATION_POOLS = "Web.DedicatedApplicationPool";
    public const string WEB_V_DIR_DEFAULT_DOCUMENTS = "Web.DefaultDocuments";
    public const string WEB_SHARED_SSL_FOLDERS = "Web.SharedSSL";
    public const string ALLOW_IIS7_CERTIFICATE_FROM_LETS_ENCRYPT = "Web.SecuredApplication";
    public const string DEDICATED_IP_ACCOUNT_ALLOW_IN_SPACE = "Web.IPAddresses";
    public const string MS_SQL_SERVER = "MsSqlServer.Databases";
    public const string MS_SQL_SERVER_DB = "MsSqlServer.Databases";
    public const string MS_SQL_SERVER_LINUX = "MsSqlServerLinux.Databases";
    public const string MS_SQL_SERVER_LINUX_DB = "MsSqlServerLinux.Databases";
    public const string MY_SQL = "MySQL.Databases";
    public const string MY_SQL_LINUX = "MySQLLinux.Databases";
    public const string ODBC = "OS.ODBC";
    public const string MAIL_ADMIN_ENABLE = "Mail.IsDomainAdmin";
    public const string EMAIL_SECURITY_INBOUND = "EmailSecurity.InboundCustomerRoutesAllowed";
    public const string EMAIL_SECURITY_OUTBOUND = "EmailSecurity.OutboundCustomerRoutesAllowed";
    public const string EXCHANGE2013_SECURITY_GROUPS = "HostedSolution.SecurityGroups";
    public const string SPACE_EXCHANGE_SERVER_SECURITY_GROUPS = "HostedSolution.SecurityGroups";
    public const string ORGANIZATIONS_EXCHANGE2007_MAILBOX_ENABLED = "Exchange2007.Mailboxes";
    public const string DOMAIN_PURCHASE = "DomainRegistrar.PurchaseDomains";
    public const string AZURE = "Azure.Billing";
    public const string HOSTING_PERFORM_CUSTOM_AZURE_BILLING = "Azure.Billing";
    // Quotas that pages check and the catalogue had under no name (named here, each in the group of its page): the web
    // site edit page's quota tabs, PHP versions (its extensions tab warns of a version that the plan gives and the server
    // lacks), ASP.NET pools and common headers; the SQL Server pages' logins; the mail widget's storage; the Exchange
    // pages' litigation hold, recoverable items and hosted domains; a user's archive; the organization statistics'
    // links; the Azure backup settings' override; the DNS records pages and domain DNS buttons.
    public const string MAX_ALIASES = "Web.SiteAliases";
    public const string MAX_WEBSITE_DIRECTORY_PROTECTIONS = "Web.DirectoryProtections";
    public const string MAX_FILE_EXTENSIONS_HEADERS = "Web.FileExtensionsHeaders";
    public const string MAX_EXPIRATION_HEADERS = "Web.ExpirationHeaders";
    public const string MAX_IP_ADDRESSES_ACCESS_RESTRICTIONS = "Web.IpAddressesAccessRestrictions";
    public const string MAX_FILE_EXTENSIONS_KEY_AND_CERTIFICATES = "Web.KeysAndCertificates";
    public const string MAX_WEBMAIL = "Web.Webmail";
    public const string MAX_WORDPRESS_PLUGINS = "Web.WordpressPlugins";
    public const string MAX_WORDPRESS_THEMES = "Web.WordpressThemes";
    public const string MAX_METRICS = "Web.Metrics";
    public const string WEB_PHP4_VERSION = "Web.Php4";
    public const string WEB_PHP5_VERSION = "Web.Php5";
    public const string WEB_PHP7_VERSION = "Web.Php7";
    public const string WEB_PHP8_VERSION = "Web.Php8";
    public const string MUST_HAVE_VARIOUS_PHP4 = "Web.Php4";
    public const string MUST_HAVE_VARIOUS_PHP5 = "Web.Php5";
    public const string MUST_HAVE_VARIOUS_PHP7 = "Web.Php7";
    public const string MUST_HAVE_VARIOUS_PHP8 = "Web.Php8";
    public const string WEB_ASP_NET20 = "Web.AspNet20";
    public const string WEB_ASP_NET40 = "Web.AspNet40";
    public const string WEB_ASP_NO_MANAGED_CODE_ENABLED = "Web.AspNoManagedCode";
    public const string WEB_COMMON_HEADERS = "Web.CommonHeaders";
    public const string MS_SQL_SERVER_USERS = "MsSqlServer.Users";
    public const string MS_SQL_SERVER_LINUX_USERS = "MsSqlServerLinux.Users";
    public const string EMAIL_QUOTA_IN_MB = "Mail.DiskSpace";
    public const string EXCHANGE2007_ALLOWLITIGATION_HOLD = "Exchange2013.AllowLitigationHold";
    public const string EXCHANGE2013_ALLOW_LITIGATION_HOLD = "Exchange2013.AllowLitigationHold";
    public const string EXCHANGE2013_RECOVERABLE_ITEMS_SPACE = "Exchange2013.RecoverableItemsSpace";
    public const string SE_HOSTED_DOMAINS = "Exchange2007.HostedDomains";
    public const string EXCHANGE_ONLINE_ARCHIVE_EXPORT_MAILBOX = "ExchangeOnline.ArchiveExportMailbox";
    public const string EXCHANGE_ONLINE_ARCHIVE_ONLINE_MAILBOX = "ExchangeOnline.ArchiveOnlineMailbox";
    public const string QUOTA_LINKS_ENABLED = "HostedSolution.LinksEnabled";
    public const string AZURE_BACKUP_REPORT_POLICY_QUOTA = "HostedSolution.AzureBackupReportPolicy";
    public const string ADD_EDIT_DNS_ACCESS = "DNS.AddEditRecords";
    public const string CLOUD_FLARE_DNS = "DNS.CloudFlare";
    public const string DNS_EDITOR = "DNS.Editor";
    public const string DOMAIN_TRANSFER = "DomainRegistrar.DomainTransfer";
}
