/*
 * Exposes, through one interface, a getter for each es-prefixed client type from the enterprise
 * server client library, so code holding an IProxyProvider can reach every service area through a
 * single object. Only getters are declared, so the interface fixes neither how an implementation
 * builds the clients nor whether repeated reads return the same instance.
 */
using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.Core.WebDavPortal.Server.Common
{
    public interface IProxyProvider
    {
        esAccessItems AccessItems { get; }

        esAuditLog AuditLog { get; }

        esObjectAuditLog ObjectAuditLog { get; }

        esAuth Auth { get; }

        esBackup Backup { get; }

        /// <summary>
        /// Property and type names differ here: Bot returns esBotService, and the same mismatch
        /// holds for MicrosoftOnline, RDS and RegionalDataNoSecure, so match a client by its type
        /// rather than its property name.
        /// </summary>
        esBotService Bot { get; }

        esCheckIn CheckIn { get; }

        esCertificates Certificates { get; }

        esComments Comments { get; }

        esDatabaseServers DatabaseServers { get; }

        esDocuments Documents { get; }

        esDomainRegistrar DomainRegistrar { get; }

        esEcommerce Ecommerce { get; }

        esEmailSecurity EmailSecurity { get; }

        esExchangeOnline ExchangeOnline { get; }

        esExchangeServer ExchangeServer { get; }

        esFiles Files { get; }

        esFtpServers FtpServers { get; }

        esGallery Gallery { get; }

        esHostedSharePointServers HostedSharePointServers { get; }

        esHostedSharePointServersEnt HostedSharePointServersEnt { get; }

        esImport Import { get; }

        esMailServers MailServers { get; }

        esMicrosoftOnlineServices MicrosoftOnline { get; }

        /// <summary>
        /// MicrosoftOnlineOpen is typed esMicrosoftOnlineServicesOpen, a separate client from the
        /// esMicrosoftOnlineServices returned by MicrosoftOnline.
        /// </summary>
        esMicrosoftOnlineServicesOpen MicrosoftOnlineOpen { get; }

        esCynedexCloudFolders CynedexCloudFolders { get; }

        esElraLia ElraLia { get; }

        esNotes Notes { get; }

        esNotesLog NotesLog { get; }

        esOperatingSystems OperatingSystems { get; }

        esOrganizations Organizations { get; }

        /// <summary>
        /// OrganizationsNoSecure is typed esOrganizationsOpen, a different client type from the
        /// esOrganizations behind Organizations, so swapping the two properties changes which
        /// client a caller reaches.
        /// </summary>
        esOrganizationsOpen OrganizationsNoSecure { get; }

        esPackages Packages { get; }

        esPasswords Passwords { get; }

        esRemoteDesktopServices RDS { get; }

        esRegionalData RegionalDataNoSecure { get; }

        esScheduler Scheduler { get; }

        esServers Servers { get; }

        esSharePointOnline SharePointOnline { get; }

        esSharePointServers SharePointServers { get; }

        esStatisticsServers StatisticsServers { get; }

        esSystem System { get; }

        esTaggedItems TaggedItems { get; }

        esTasks Tasks { get; }

        esUsers Users { get; }

        esVirtualizationServer VirtualizationServer { get; }

        esWebServers WebServers { get; }

        esWindowsAgent WindowsAgent { get; }

        esAssetManager AssetManager { get; }

        esAssetsLog AssetsLog { get; }

        esConnectWise ConnectWise { get; }

        esManageEngineSdp ManageEngineSdp { get; }

        esSchedulingGroups SchedulingGroups { get; }

        esSchedulingInvitations SchedulingInvitations { get; }

        esAgentModels AgentModels { get; }

        esPasswordFilter PasswordFilter { get; }

        esWebDavAuth WebDavAuth { get; }
    }
}
