namespace TalleRex.Core.WebPortal.Controllers.Settings.Servers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Server;
    using TalleRex.Core.WebPortal.Dto.Settings.Servers;
    using TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;
    using TalleRex.Core.WebPortal.Dto.Web;

    /// <summary>
    /// Actions of the WebPortal server's ServiceController, called by the client through its proxy.
    /// </summary>
    public interface IServiceController
    {
        Task<ServiceInfoEntryUi?> GetServiceInfo(int serviceId);

        Task DeleteService(int serviceId);

        Task<Dictionary<string, string>> GetServiceSettings(int serviceId);

        Task UpdateServiceSettings(int serviceId, Dictionary<string, string> settings);

        Task UpdateService(ServiceInfoEntryUi model);

        Task<string[]> InstallService(int serviceId);

        Task<PhpVersionUi[]> GetPhpExecutablesRegisteredInIis(int serviceId);

        /// <summary>The application pools that the IIS service's server holds: each pool's name and its settings.</summary>
        Task<Dictionary<string, string>> GetAppPoolSettings(int serviceId);

        Task<bool> CheckFileServicesInstallation(int serviceId);

        Task<Dictionary<string, string>> GetFtpSitesForDropdown(int serviceId);

        Task<Dictionary<string, string>> GetRawServicesByGroupName(int serviceId, ResourceGroupsUi resourceGroups);

        Task InstallSbrDll(int exchangesServiceId, string esPath, string apiKey, int logLevel, int refreshInterval);

        Task<bool> IsSbrInstalled(int serviceId);

        Task UninstallSbrDll(int serviceId);

        Task<Dictionary<int, string>> GetEmailSecurityRoutes();

        Task<ServiceInstalledResultEntryUi?> ServiceIsInstalled(int serverId, int providerId);

        Task<int> AddService(AddServiceEntryUi service);

        Task<string> GetResourceGroupName(int groupId);

        Task<List<ProviderInfoUi>> GetProvidersByGroupId(int groupId);

        Task<AclTestResultEntryUi[]> GetServiceAcls(int serviceId);

        Task FixAcls(int itemId);

        Task<ServiceOrganizationEntryUi[]> GetOrganizationsByServiceId(int serviceId);

        Task<Dictionary<string, string>> GetExternalSwitches(int serviceId, string computerName);

        Task<bool> IsReplicaServerExist(int serviceId, string remoteServer);

        Task UnsetReplicaServer(int serviceId, string remoteServer);

        Task<Dictionary<string, string>> GetCertificates(int serviceId, string remoteServer);

        Task<Dictionary<string, string>> GetReplicaServices(int serviceId);

        Task<bool> SetReplicaServer(SetReplicaServerUi setReplica);

        Task<Dictionary<string, string>> GetPortProfiles(int serviceId);

        Task<ScheduleInfoEntryUi?> GetScheduleInfoEntry(int serviceId);

        Task DeleteScheduleTask(int taskId);

        Task UpdateScheduleTask(ScheduleInfoEntryUi scheduleInfoEntry, int serviceId);

        Task WriteAuditLogInfo(string source, string taskName, int serviceId);

        Task<Dictionary<int, string>> GetServicesByGroupNameForDropdown(ResourceGroupsUi resourceGroups);

        Task<List<ServicePamShadowGroupEntryUi>> GetServicePamShadowGroups(int serviceId);

        Task UpdateServicePamShadowGroups(int serviceId, IList<ServicePamShadowGroupEntryUi> shadowGroups);

        Task<Dictionary<int, string>> GetAzureConnectedOrganizations();

        Task<CertificateEntryUi?> GetRdsCertificateByServiceId(int serviceId);

        Task AddRdsCertificate(CertificateEntryUi certificateEntry);

        Task<bool> TestRemoteConnection(int serviceId, string clusterName);

        Task<bool> TestPoolName(int serviceId, string clusterName, string poolName);

        Task<Dictionary<int, string>> GetStatisticsServersForDropdown(int serviceId);

        Task<List<ServerGroupServicesEntryUi>> GetServerGroupServices(int serverId);

        Task<bool> IsFileServer(int serviceId, string clusterName, string fileServerName);

        Task<int?> GetOrganizationPackageId(string organizationId);

        Task<bool> ConnectToScmmServer(int serviceId, string serverName);

        Task<bool> TestRenvedorPbxConnection(int serviceId, string serverUrl, string apiKey, bool useExistingApiKey);

        Task<bool> TestEmailSecurityConnection(int serviceId, string schema, string url, string user, string password, bool useExistingPassword);
    }
}
