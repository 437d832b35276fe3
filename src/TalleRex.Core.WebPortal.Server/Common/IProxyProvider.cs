using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.Core.WebPortal.Server.Common
{
    /// <summary>
    /// One get-only accessor per enterprise-server client (the in-process es* classes of
    /// ClientBuiltin), so controllers and services can take these clients from this interface.
    /// </summary>
    public interface IProxyProvider
    {
        esAccessItems AccessItems { get; }

        esArchivedAssets ArchivedAssets { get; }

        esAssetsLog AssetsLog { get; }

        esAuditLogArchive AuditLogArchive { get; }

        esAutomationAuth AutomationAuth { get; }

        esAutomationIntegration AutomationIntegration { get; }

        esBackup Backup { get; }

        esCertificates Certificates { get; }

        esComments Comments { get; }

        esConnectwiseTicketBoardRouting TicketBoardRoutings { get; }

        esFiles Files { get; }

        esFtpServers FtpServers { get; }

        esGallery Gallery { get; }

        esImport Import { get; }

        esMailServers MailServers { get; }

        esManageEngineSdp ManageEngineSdp { get; }

        esNotes Notes { get; }

        esNotesLog NotesLog { get; }

        esObjectAuditLog ObjectAuditLog { get; }

        esOperatingSystems OperatingSystems { get; }

        esPublicLinks PublicLinks { get; }

        esPublicSuffixList PublicSuffixList { get; }

        esRegionalData RegionalDataNoSecure { get; }

        esResellerPolicy ResellerPolicy { get; }

        esSchedulingInvitations SchedulingInvitations { get; }

        esStatisticsServers StatisticsServers { get; }

        esSystem System { get; }

        esTaggedItems TaggedItems { get; }

        esUsers Users { get; }

        esAgentModels AgentModels { get; }

        esAuditLog AuditLog { get; }

        esConnectors Connectors { get; }

        esOrganizationsOpen OrganizationsNoSecure { get; }

        esPasswords Passwords { get; }

        esRenvedorPbx RenvedorPbx { get; }

        esScheduler Scheduler { get; }

        esSkillsetDefinitions SkillsetDefinitions { get; }

        esTasks Tasks { get; }
    

        esAssetManager AssetManager { get; }

        esAuth Auth { get; }

        esAutomationIntegrationActions AutomationIntegrationActions { get; }

        esBotService Bot { get; }

        esCheckIn CheckIn { get; }

        esConnectWise ConnectWise { get; }

        esCynedexCloudFolders CynedexCloudFolders { get; }

        esDatabaseServers DatabaseServers { get; }

        esDocuments Documents { get; }

        esDomainRegistrar DomainRegistrar { get; }

        esEcommerce Ecommerce { get; }

        esElraLia ElraLia { get; }

        esEmailSecurity EmailSecurity { get; }

        esEmailTriage EmailTriage { get; }

        esExchangeOnline ExchangeOnline { get; }

        esExchangeServer ExchangeServer { get; }

        esMicrosoftOnlineServices MicrosoftOnline { get; }

        esMicrosoftOnlineServicesOpen MicrosoftOnlineOpen { get; }

        esOrganizations Organizations { get; }

        esPackages Packages { get; }

        esRemoteDesktopServices RDS { get; }

        esSchedulingGroups SchedulingGroups { get; }

        esServers Servers { get; }

        esSharePointOnline SharePointOnline { get; }

        esSharePointServers SharePointServers { get; }

        esVirtualizationServer VirtualizationServer { get; }

        esWebServers WebServers { get; }

        esWindowsAgent WindowsAgent { get; }
    }
}
