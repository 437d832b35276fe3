/*
 * Exposes each enterprise server client type as a property that resolves it from the dependency
 * injection container on every read. Nothing is cached here, so whether two reads return the same
 * instance depends on the lifetime each type was registered with. All properties go through one
 * private generic helper, so resolution behaves the same for every one of them.
 */
using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.Core.WebDavPortal.Server.Common;

/// <summary>
/// The primary constructor captures serviceProvider, and every property access reads it, so the
/// provider must stay usable for as long as this object is used.
/// </summary>
public class ProxyProvider(IServiceProvider serviceProvider) : IProxyProvider
{
    /// <summary>
    /// GetService&lt;T&gt; returns null instead of throwing when T has no registration. A missing
    /// registration therefore shows up only as a null property value at the caller; for example,
    /// Backup returns null if esBackup was never registered.
    /// </summary>
    private T GetProxy<T>()
    {
        return serviceProvider.GetService<T>();
    }

    /// <summary>
    /// Each property is an expression body, so reading VirtualizationServer twice calls GetService
    /// twice. Callers that need one instance across several calls should keep it in a local.
    /// </summary>
    public esVirtualizationServer VirtualizationServer => GetProxy<esVirtualizationServer>();
    public esOrganizations Organizations => GetProxy<esOrganizations>();
    /// <summary>
    /// Some property names differ from their types: OrganizationsNoSecure resolves
    /// esOrganizationsOpen, and MicrosoftOnlineOpen resolves esMicrosoftOnlineServicesOpen.
    /// </summary>
    public esOrganizationsOpen OrganizationsNoSecure => GetProxy<esOrganizationsOpen>();
    public esSystem System => GetProxy<esSystem>();
    public esAuditLog AuditLog => GetProxy<esAuditLog>();
    public esObjectAuditLog ObjectAuditLog => GetProxy<esObjectAuditLog>();
    public esAuth Auth => GetProxy<esAuth>();
    public esComments Comments => GetProxy<esComments>();
    public esDatabaseServers DatabaseServers => GetProxy<esDatabaseServers>();
    public esDocuments Documents => GetProxy<esDocuments>();
    public esFiles Files => GetProxy<esFiles>();
    public esFtpServers FtpServers => GetProxy<esFtpServers>();
    public esMailServers MailServers => GetProxy<esMailServers>();
    public esOperatingSystems OperatingSystems => GetProxy<esOperatingSystems>();
    public esPackages Packages => GetProxy<esPackages>();
    public esScheduler Scheduler => GetProxy<esScheduler>();
    public esTasks Tasks => GetProxy<esTasks>();
    public esServers Servers => GetProxy<esServers>();
    public esWindowsAgent WindowsAgent => GetProxy<esWindowsAgent>();
    public esStatisticsServers StatisticsServers => GetProxy<esStatisticsServers>();
    public esUsers Users => GetProxy<esUsers>();
    public esWebServers WebServers => GetProxy<esWebServers>();
    public esSharePointServers SharePointServers =>
        GetProxy<esSharePointServers>();
    public esHostedSharePointServers HostedSharePointServers =>
        GetProxy<esHostedSharePointServers>();
    public esHostedSharePointServersEnt HostedSharePointServersEnt =>
        GetProxy<esHostedSharePointServersEnt>();
    public esImport Import => GetProxy<esImport>();
    public esBackup Backup => GetProxy<esBackup>();
    public esExchangeServer ExchangeServer => GetProxy<esExchangeServer>();
    public esExchangeOnline ExchangeOnline => GetProxy<esExchangeOnline>();
    public esCynedexCloudFolders CynedexCloudFolders =>
        GetProxy<esCynedexCloudFolders>();
    /// <summary>
    /// RDS resolves esRemoteDesktopServices and Bot resolves esBotService, so search by type when
    /// tracing where a property's instance comes from.
    /// </summary>
    public esRemoteDesktopServices RDS =>
        GetProxy<esRemoteDesktopServices>();
    public esElraLia ElraLia =>
        GetProxy<esElraLia>();
    public esMicrosoftOnlineServices MicrosoftOnline =>
        GetProxy<esMicrosoftOnlineServices>();
    public esMicrosoftOnlineServicesOpen MicrosoftOnlineOpen =>
        GetProxy<esMicrosoftOnlineServicesOpen>();
    public esSharePointOnline SharePointOnline =>
        GetProxy<esSharePointOnline>();
    public esEcommerce Ecommerce => GetProxy<esEcommerce>();
    public esDomainRegistrar DomainRegistrar =>
        GetProxy<esDomainRegistrar>();
    /// <summary>
    /// RegionalDataNoSecure resolves the plain esRegionalData type, unlike OrganizationsNoSecure,
    /// which resolves an Open type.
    /// </summary>
    public esRegionalData RegionalDataNoSecure => GetProxy<esRegionalData>();
    public esEmailSecurity EmailSecurity => GetProxy<esEmailSecurity>();
    public esNotes Notes => GetProxy<esNotes>();
    public esNotesLog NotesLog => GetProxy<esNotesLog>();
    public esPasswords Passwords => GetProxy<esPasswords>();
    public esCertificates Certificates => GetProxy<esCertificates>();
    public esAccessItems AccessItems => GetProxy<esAccessItems>();
    public esTaggedItems TaggedItems => GetProxy<esTaggedItems>();
    public esGallery Gallery => GetProxy<esGallery>();
    public esBotService Bot => GetProxy<esBotService>();
    public esCheckIn CheckIn => GetProxy<esCheckIn>();
    public esAssetManager AssetManager => GetProxy<esAssetManager>();
    public esAssetsLog AssetsLog => GetProxy<esAssetsLog>();
    public esConnectWise ConnectWise => GetProxy<esConnectWise>();
    public esManageEngineSdp ManageEngineSdp =>
        GetProxy<esManageEngineSdp>();
    public esSchedulingGroups SchedulingGroups => GetProxy<esSchedulingGroups>();
    public esSchedulingInvitations SchedulingInvitations => GetProxy<esSchedulingInvitations>();
    public esAgentModels AgentModels =>
        GetProxy<esAgentModels>();
    public esPasswordFilter PasswordFilter => GetProxy<esPasswordFilter>();
    public esWebDavAuth WebDavAuth => GetProxy<esWebDavAuth>();
}
