namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// The names resource groups are stored under (PackageContext.Groups keys, GroupName), one constant per
/// ResourceGroupsUi member of the same name (the portal's mapper, WebMapper.CollectionProfileDisks and .PackagesAndSchedules, matches them by
/// reflection, by name one way and by value the other). The values the project's parts use are taken from
/// them ("OS", "FTP", "DNS", "Hosted Organizations", "Sharepoint Enterprise Server", "Service Levels");
/// every other group is stored under its own name.
/// </summary>
public static class ResourceGroups
{
    public const string Os = "OS";
    public const string Web = "Web";
    public const string Ftp = "FTP";
    public const string Mail = "Mail";
    public const string MsSqlServer = "MsSqlServer";
    public const string MsSqlServerLinux = "MsSqlServerLinux";
    public const string MySQL = "MySQL";
    public const string MySQLLinux = "MySQLLinux";
    public const string Dns = "DNS";
    public const string Statistics = "Statistics";
    public const string SharePoint = "SharePoint";
    public const string SharepointEnterpriseServer = "Sharepoint Enterprise Server";
    public const string SharepointServer = "SharepointServer";
    public const string SharepointOnline = "SharepointOnline";
    public const string Exchange = "Exchange";
    public const string HostedOrganizations = "Hosted Organizations";
    public const string VirtualPrivateServers = "VirtualPrivateServers";
    public const string CynedexCloudFolders = "CynedexCloudFolders";
    public const string ElraLia = "ElraLia";
    public const string ServiceLevels = "Service Levels";
    public const string RDS = "RDS";
    public const string MicrosoftOnlineServices = "MicrosoftOnlineServices";
    public const string ExchangeOnline = "ExchangeOnline";
    public const string EmailSecurity = "EmailSecurity";
    public const string Ecommerce = "Ecommerce";
    public const string DomainRegistrar = "DomainRegistrar";
    public const string System = "System";
    public const string Wsus = "Wsus";
    public const string Pbx = "Pbx";
    // Groups the portal's ResourceGroupsUi names beyond the ones above, so its by-name mapping finds a field.
    public const string BlackBerryES = "BlackBerry";
    public const string OfficeOnline = "OfficeOnline";
    public const string ManagementSuite = "ManagementSuite";
    // A licence's shared mailbox resource group, compared with the O365 resource groups' names.
    public const string SharedMailbox = "SharedMailbox";

    /// <summary>The DNS group under the name that the DNS records page asks for its provider by (Dns stays first for the reverse lookup).</summary>
    public const string DnsServers = "DNS";

    // The portal's other names of the groups above, which pages check a space's groups by (the package context lists a
    // group under each of its names): the domain pages' and secondary DNS list's DNS, the customer home's Hyper-V,
    // organizations, domains and Microsoft links widgets, the service level selector, the e-mail security panel of the
    // domain edit page and the mail accounts list's anti-spam actions, the service items table's sites.
    public const string DNS = "DNS";
    public const string HyperV = "VirtualPrivateServers";
    public const string HostedSolution = "Hosted Organizations";
    public const string OrganizationsDomains = "Hosted Organizations";
    public const string Domains = "OS";
    public const string OrganizationServiceLevels = "Service Levels";
    public const string OASIS = "EmailSecurity";
    public const string AntiSpam = "EmailSecurity";
    public const string Sites = "Web";
    // Groups the portal names that no Enterprise Server service holds: each under its own name, so no space has them.
    public const string MsSql2016 = "MsSql2016";
    public const string MsSql2022 = "MsSql2022";
    public const string BackupM365Copilot = "BackupM365Copilot";
    public const string Cloud = "Cloud";
    public const string Email = "Email";
    public const string ExchangeArchiving = "ExchangeArchiving";
    public const string ExchangeSecurity = "ExchangeSecurity";
    public const string ExchangeStorage = "ExchangeStorage";
    public const string FileShareAndProfiles = "FileShareAndProfiles";
    public const string M365AdvLicenses = "M365AdvLicenses";
    public const string M365AdvancedCloudMgmt = "M365AdvancedCloudMgmt";
    public const string M365BasicCloudManagement = "M365BasicCloudManagement";
    public const string M365BasicLicenses = "M365BasicLicenses";
    public const string M365CloudBackup = "M365CloudBackup";
    public const string Storage = "Storage";
    public const string Vdi = "Vdi";
    public const string WebHosting = "WebHosting";
}
