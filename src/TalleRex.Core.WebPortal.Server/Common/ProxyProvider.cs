using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.Core.WebPortal.Server.Common;

/// <summary>
/// Exposes each back-end service client as a property that is resolved from the current request's
/// services on every read (the es* classes are scoped, registered by AddEsClient). Nothing is
/// cached here.
/// </summary>
public class ProxyProvider(IHttpContextAccessor httpContextAccessor, IServiceProvider serviceProvider) : IProxyProvider
{
    /// <summary>
    /// GetService returns null rather than throwing when T is not registered. Outside a request the
    /// root provider is used.
    /// </summary>
    private T GetProxy<T>()
    {
        IServiceProvider services = httpContextAccessor.HttpContext?.RequestServices ?? serviceProvider;
        return services.GetService<T>();
    }

    public esAccessItems AccessItems => GetProxy<esAccessItems>();
    public esArchivedAssets ArchivedAssets => GetProxy<esArchivedAssets>();
    public esAssetsLog AssetsLog => GetProxy<esAssetsLog>();
    public esAuditLogArchive AuditLogArchive => GetProxy<esAuditLogArchive>();
    public esAutomationAuth AutomationAuth => GetProxy<esAutomationAuth>();
    public esAutomationIntegration AutomationIntegration => GetProxy<esAutomationIntegration>();
    public esBackup Backup => GetProxy<esBackup>();
    public esCertificates Certificates => GetProxy<esCertificates>();
    public esComments Comments => GetProxy<esComments>();
    public esConnectwiseTicketBoardRouting TicketBoardRoutings => GetProxy<esConnectwiseTicketBoardRouting>();
    public esFiles Files => GetProxy<esFiles>();
    public esFtpServers FtpServers => GetProxy<esFtpServers>();
    public esGallery Gallery => GetProxy<esGallery>();
    public esImport Import => GetProxy<esImport>();
    public esMailServers MailServers => GetProxy<esMailServers>();
    public esManageEngineSdp ManageEngineSdp => GetProxy<esManageEngineSdp>();
    public esNotes Notes => GetProxy<esNotes>();
    public esNotesLog NotesLog => GetProxy<esNotesLog>();
    public esObjectAuditLog ObjectAuditLog => GetProxy<esObjectAuditLog>();
    public esOperatingSystems OperatingSystems => GetProxy<esOperatingSystems>();
    public esPublicLinks PublicLinks => GetProxy<esPublicLinks>();
    public esPublicSuffixList PublicSuffixList => GetProxy<esPublicSuffixList>();
    public esRegionalData RegionalDataNoSecure => GetProxy<esRegionalData>();
    public esResellerPolicy ResellerPolicy => GetProxy<esResellerPolicy>();
    public esSchedulingInvitations SchedulingInvitations => GetProxy<esSchedulingInvitations>();
    public esStatisticsServers StatisticsServers => GetProxy<esStatisticsServers>();
    public esSystem System => GetProxy<esSystem>();
    public esTaggedItems TaggedItems => GetProxy<esTaggedItems>();
    public esUsers Users => GetProxy<esUsers>();
    public esAgentModels AgentModels => GetProxy<esAgentModels>();
    public esAuditLog AuditLog => GetProxy<esAuditLog>();
    public esConnectors Connectors => GetProxy<esConnectors>();
    public esOrganizationsOpen OrganizationsNoSecure => GetProxy<esOrganizationsOpen>();
    public esPasswords Passwords => GetProxy<esPasswords>();
    public esRenvedorPbx RenvedorPbx => GetProxy<esRenvedorPbx>();
    public esScheduler Scheduler => GetProxy<esScheduler>();
    public esSkillsetDefinitions SkillsetDefinitions => GetProxy<esSkillsetDefinitions>();
    public esTasks Tasks => GetProxy<esTasks>();
    public esAssetManager AssetManager => GetProxy<esAssetManager>();
    public esAuth Auth => GetProxy<esAuth>();
    public esAutomationIntegrationActions AutomationIntegrationActions => GetProxy<esAutomationIntegrationActions>();
    public esBotService Bot => GetProxy<esBotService>();
    public esCheckIn CheckIn => GetProxy<esCheckIn>();
    public esConnectWise ConnectWise => GetProxy<esConnectWise>();
    public esCynedexCloudFolders CynedexCloudFolders => GetProxy<esCynedexCloudFolders>();
    public esDatabaseServers DatabaseServers => GetProxy<esDatabaseServers>();
    public esDocuments Documents => GetProxy<esDocuments>();
    public esDomainRegistrar DomainRegistrar => GetProxy<esDomainRegistrar>();
    public esEcommerce Ecommerce => GetProxy<esEcommerce>();
    public esElraLia ElraLia => GetProxy<esElraLia>();
    public esEmailSecurity EmailSecurity => GetProxy<esEmailSecurity>();
    public esEmailTriage EmailTriage => GetProxy<esEmailTriage>();
    public esExchangeOnline ExchangeOnline => GetProxy<esExchangeOnline>();
    public esExchangeServer ExchangeServer => GetProxy<esExchangeServer>();
    public esMicrosoftOnlineServices MicrosoftOnline => GetProxy<esMicrosoftOnlineServices>();
    public esMicrosoftOnlineServicesOpen MicrosoftOnlineOpen => GetProxy<esMicrosoftOnlineServicesOpen>();
    public esOrganizations Organizations => GetProxy<esOrganizations>();
    public esPackages Packages => GetProxy<esPackages>();
    public esRemoteDesktopServices RDS => GetProxy<esRemoteDesktopServices>();
    public esSchedulingGroups SchedulingGroups => GetProxy<esSchedulingGroups>();
    public esServers Servers => GetProxy<esServers>();
    public esSharePointOnline SharePointOnline => GetProxy<esSharePointOnline>();
    public esSharePointServers SharePointServers => GetProxy<esSharePointServers>();
    public esVirtualizationServer VirtualizationServer => GetProxy<esVirtualizationServer>();
    public esWebServers WebServers => GetProxy<esWebServers>();
    public esWindowsAgent WindowsAgent => GetProxy<esWindowsAgent>();
}
