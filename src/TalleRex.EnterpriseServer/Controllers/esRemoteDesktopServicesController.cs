using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Providers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Code.RemoteDesktopServices;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Base.RDS.Chocolatey;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esRemoteDesktopServices: passes each call on to the Remote Desktop Services service, with the
    /// arguments as given.
    /// </summary>
    public class esRemoteDesktopServicesController
    {
        private readonly IRemoteDesktopServicesController _remoteDesktopServicesController;
        private readonly IExchangeServerController _exchangeServerController;
        private readonly IRdsResourceOwnershipValidator _rdsResourceOwnershipValidator;

        public esRemoteDesktopServicesController(IRemoteDesktopServicesController remoteDesktopServicesController, IExchangeServerController exchangeServerController, IRdsResourceOwnershipValidator rdsResourceOwnershipValidator)
        {
            _remoteDesktopServicesController = remoteDesktopServicesController;
            _exchangeServerController = exchangeServerController;
            _rdsResourceOwnershipValidator = rdsResourceOwnershipValidator;
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection GetRdsCollection(int collectionId)
        {
            return _remoteDesktopServicesController.GetRdsCollection(collectionId);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionSettings GetRdsCollectionSettings(int collectionId)
        {
            return _remoteDesktopServicesController.GetRdsCollectionSettings(collectionId);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection> GetOrganizationRdsCollections(int itemId)
        {
            return _remoteDesktopServicesController.GetOrganizationRdsCollections(itemId);
        }

        public int AddRdsCollection(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return _remoteDesktopServicesController.AddRdsCollection(itemId, collection);
        }

        public int SetCreateRdsCollectionTask(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return _remoteDesktopServicesController.SetCreateRdsCollectionTask(itemId, collection);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject EditRdsCollection(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return _remoteDesktopServicesController.EditRdsCollection(itemId, collection);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject EditRdsCollectionSettings(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return _remoteDesktopServicesController.EditRdsCollectionSettings(itemId, collection);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionPaged GetRdsCollectionsPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _remoteDesktopServicesController.GetRdsCollectionsPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RemoveRdsCollection(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return _remoteDesktopServicesController.RemoveRdsCollection(itemId, collection);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsServersPaged GetRdsServersPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _remoteDesktopServicesController.GetRdsServersPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsServersPaged GetFreeRdsServersPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _remoteDesktopServicesController.GetFreeRdsServersPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsServersPaged GetOrganizationRdsServersPaged(int itemId, int? collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _remoteDesktopServicesController.GetOrganizationRdsServersPaged(itemId, collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsServersPaged GetOrganizationFreeRdsServersPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _remoteDesktopServicesController.GetOrganizationFreeRdsServersPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsServer GetRdsServer(int rdsSeverId)
        {
            return _remoteDesktopServicesController.GetRdsServer(rdsSeverId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetRDServerNewConnectionAllowed(int itemId, bool newConnectionAllowed, int rdsSeverId)
        {
            return _remoteDesktopServicesController.SetRDServerNewConnectionAllowed(itemId, newConnectionAllowed, rdsSeverId);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RdsServer> GetCollectionRdsServers(int collectionId)
        {
            return _remoteDesktopServicesController.GetCollectionRdsServers(collectionId);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RdsServer> GetOrganizationRdsServers(int itemId)
        {
            return _remoteDesktopServicesController.GetOrganizationRdsServers(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddRdsServer(TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer, int? itemId)
        {
            return _remoteDesktopServicesController.AddRdsServer(rdsServer, itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddRdsServerToCollection(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection rdsCollection)
        {
            return _remoteDesktopServicesController.AddRdsServerToCollection(itemId, rdsServer, rdsCollection);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddRdsServerToOrganization(int itemId, int serverId)
        {
            return _remoteDesktopServicesController.AddRdsServerToOrganization(itemId, serverId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RemoveRdsServer(int rdsServerId)
        {
            return _remoteDesktopServicesController.RemoveRdsServer(rdsServerId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject DetachRdsServer(int rdsServerId)
        {
            return _remoteDesktopServicesController.DetachRdsServer(rdsServerId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject DetachRdsCollection(int rdsCollectionId)
        {
            return _remoteDesktopServicesController.DetachRdsCollection(rdsCollectionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RemoveRdsServerFromCollection(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection rdsCollection)
        {
            return _remoteDesktopServicesController.RemoveRdsServerFromCollection(itemId, rdsServer, rdsCollection);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RemoveRdsServerFromOrganization(int itemId, int rdsServerId)
        {
            return _remoteDesktopServicesController.RemoveRdsServerFromOrganization(itemId, rdsServerId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateRdsServer(TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer)
        {
            return _remoteDesktopServicesController.UpdateRdsServer(rdsServer);
        }

        public List<OrganizationUser> GetRdsCollectionUsers(int collectionId)
        {
            return _remoteDesktopServicesController.GetRdsCollectionUsers(collectionId);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection> GetRdsCollectionsByAccountId(int accountId)
        {
            return _remoteDesktopServicesController.GetRdsCollectionsByAccountId(accountId);
        }

        public OrganizationUsersPaged GetRdsCollectionUsersPaged(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _remoteDesktopServicesController.GetRdsCollectionUsersPaged(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public TalleRex.Providers.Base.HostedSolution.OrganizationUsersPaged GetRdsLocalAdminsPaged(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _remoteDesktopServicesController.GetRdsLocalAdminsPaged(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoApplicationsPaged GetRdsServerChocoApplications(int serverId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, ChocoOperationType operationType)
        {
            return _remoteDesktopServicesController.GetRdsServerChocoApplications(serverId, filterColumn, filterValue, sortColumn, startRow, maximumRows, operationType);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoApplicationsPaged GetRdsCollectionChocoApplications(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, ChocoOperationType operationType)
        {
            return _remoteDesktopServicesController.GetRdsCollectionChocoApplications(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows, operationType);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject InstallChocoPackageOnRdsServer(int serverId, int packageId)
        {
            return _remoteDesktopServicesController.InstallChocoPackageOnRdsServer(serverId, packageId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject InstallChocoPackagesOnRdsCollectionServers(int collectionId, int[] packageIds)
        {
            return _remoteDesktopServicesController.InstallChocoPackagesOnRdsCollectionServers(collectionId, packageIds);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UninstallChocoPackageOnRdsServer(int serverId, int packageId)
        {
            return _remoteDesktopServicesController.UninstallChocoPackageOnRdsServer(serverId, packageId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UninstallChocoPackagesOnRdsCollectionServers(int collectionId, int[] packageIds)
        {
            return _remoteDesktopServicesController.UninstallChocoPackagesOnRdsCollectionServers(collectionId, packageIds);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UpgradeChocoPackageOnRdsServer(int serverId, int packageId)
        {
            return _remoteDesktopServicesController.UpgradeChocoPackageOnRdsServer(serverId, packageId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UpgradeChocoPackagesOnRdsCollectionServers(int collectionId, int[] packageIds)
        {
            return _remoteDesktopServicesController.UpgradeChocoPackagesOnRdsCollectionServers(collectionId, packageIds);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetUsersToRdsCollection(int itemId, int collectionId)
        {
            return _remoteDesktopServicesController.SetUsersToRdsCollection(itemId, collectionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetUserToRDSCollections(int itemId, int accountId, List<int> rdsCollectionIds)
        {
            return _remoteDesktopServicesController.SetUserToRDSCollections(itemId, accountId, rdsCollectionIds);
        }

        public Task UpdateRDSLocalAdmins(int collectionId)
        {
            return _remoteDesktopServicesController.UpdateRDSLocalAdmins(collectionId);
        }

        public void RdsCollectionUsersResetParams(int collectionId)
        {
            _remoteDesktopServicesController.RdsCollectionUsersResetParams(collectionId);
        }

        public void RDSCollectionUsersResetLocalAdmins(int collectionId)
        {
            _remoteDesktopServicesController.RDSCollectionUsersResetLocalAdmins(collectionId);
        }

        public Dictionary<int, string> GetAzureConnectedOrganizationsForDropdown()
        {
            return _remoteDesktopServicesController.GetAzureConnectedOrganizationsForDropdown();
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddNewRdsCollectionUsers(int packageId, int collectionId, List<OrganizationUser> users)
        {
            return _remoteDesktopServicesController.AddNewRdsCollectionUsers(packageId, collectionId, users);
        }

        public void AddNewRdsLocalAdmins(int collectionId, List<OrganizationUser> users)
        {
            _remoteDesktopServicesController.AddNewRdsLocalAdmins(collectionId, users);
        }

        public void RDSCollectionUsersMarkForDeletion(int collectionId, List<OrganizationUser> users)
        {
            _remoteDesktopServicesController.RDSCollectionUsersMarkForDeletion(collectionId, users);
        }

        public void RDSLocalAdminsMarkForDeletion(int collectionId, List<OrganizationUser> users)
        {
            _remoteDesktopServicesController.RDSLocalAdminsMarkForDeletion(collectionId, users);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication> GetCollectionRemoteApplications(int itemId, string collectionName)
        {
            return _remoteDesktopServicesController.GetCollectionRemoteApplications(itemId, collectionName);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.StartMenuApp> GetAvailableRemoteApplications(int itemId, string collectionName, int collectionId)
        {
            return _remoteDesktopServicesController.GetAvailableRemoteApplications(itemId, collectionName, collectionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddRemoteApplicationToCollection(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection, TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication application)
        {
            return _remoteDesktopServicesController.AddRemoteApplicationToCollection(itemId, collection, application);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RemoveRemoteApplicationFromCollection(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection, TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication application)
        {
            return _remoteDesktopServicesController.RemoveRemoteApplicationFromCollection(itemId, collection, application);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetRemoteApplicationsToRdsCollection(int itemId, int collectionId, List<TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication> remoteApps)
        {
            return _remoteDesktopServicesController.SetRemoteApplicationsToRdsCollection(itemId, collectionId, remoteApps);
        }

        public void SetFullDesktopSettings(int itemId, int collectionId, TalleRex.Providers.Base.RemoteDesktopServices.RdsFullDesktopSettings settings)
        {
            _remoteDesktopServicesController.SetFullDesktopSettings(itemId, collectionId, settings);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsFullDesktopSettings GetFullDesktopSettings(int itemId, int collectionId)
        {
            return _remoteDesktopServicesController.GetFullDesktopSettings(itemId, collectionId);
        }

        public int GetOrganizationRdsUsersCount(int itemId)
        {
            return _remoteDesktopServicesController.GetOrganizationRdsUsersCount(itemId);
        }

        public int GetOrganizationRdsServersCount(int itemId)
        {
            return _remoteDesktopServicesController.GetOrganizationRdsServersCount(itemId);
        }

        public int GetOrganizationRdsCollectionsCount(int itemId)
        {
            return _remoteDesktopServicesController.GetOrganizationRdsCollectionsCount(itemId);
        }

        public List<string> GetApplicationUserGroups(int itemId, int collectionId, TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication remoteApp)
        {
            return _remoteDesktopServicesController.GetApplicationUserGroups(itemId, collectionId, remoteApp);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetApplicationUserGroups(int itemId, int collectionId, TalleRex.Providers.Base.RemoteDesktopServices.RemoteApplication remoteApp, List<string> userGroups)
        {
            return _remoteDesktopServicesController.SetApplicationUserGroups(itemId, collectionId, remoteApp, userGroups);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RdsUserSession> GetRdsUserSessions(int? collectionId, int? itemId)
        {
            return _remoteDesktopServicesController.GetRdsUserSessions(collectionId, itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject LogOffRdsUser(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId)
        {
            return _remoteDesktopServicesController.LogOffRdsUser(itemId, unifiedSessionId, hostServer, serverId, azureServiceId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RdsCollectionLogOffRdsUser(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId)
        {
            return _remoteDesktopServicesController.RdsCollectionLogOffRdsUser(itemId, unifiedSessionId, hostServer, serverId, azureServiceId);
        }

        public List<string> GetRdsCollectionSessionHosts(int collectionId)
        {
            return _remoteDesktopServicesController.GetRdsCollectionSessionHosts(collectionId);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsServerInfo GetRdsServerInfo(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
        {
            return _remoteDesktopServicesController.GetRdsServerInfo(itemId, fqdnName, serverId, azureServiceId);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsServerStatusInfo GetRdsServerStatus(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
        {
            return _remoteDesktopServicesController.GetRdsServerStatus(itemId, fqdnName, serverId, azureServiceId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject ShutDownRdsServer(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
        {
            return _remoteDesktopServicesController.ShutDownRdsServer(itemId, fqdnName, serverId, azureServiceId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RestartRdsServer(int? itemId, string fqdnName, int? serverId, int? azureServiceId)
        {
            return _remoteDesktopServicesController.RestartRdsServer(itemId, fqdnName, serverId, azureServiceId);
        }

        public List<OrganizationUser> GetRdsCollectionLocalAdminsPaged(int collectionId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _remoteDesktopServicesController.GetRdsCollectionLocalAdminsPaged(collectionId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public Task<List<OrganizationUser>> GetRdsCollectionLocalAdmins(int collectionId)
        {
            return _remoteDesktopServicesController.GetRdsCollectionLocalAdmins(collectionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SaveRdsCollectionLocalAdmins(int collectionId)
        {
            return _remoteDesktopServicesController.SaveRdsCollectionLocalAdmins(collectionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject InstallSessionHostsCertificate(TalleRex.Providers.Base.RemoteDesktopServices.RdsServer rdsServer)
        {
            return _remoteDesktopServicesController.InstallSessionHostsCertificate(rdsServer);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate GetRdsCertificateByServiceId(int serviceId)
        {
            return _remoteDesktopServicesController.GetRdsCertificateByServiceId(serviceId);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate GetRdsCertificateByItemId(int? itemId, int? serverId, int? azureServiceId)
        {
            return _remoteDesktopServicesController.GetRdsCertificateByItemId(itemId, serverId, azureServiceId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddRdsCertificate(TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate certificate)
        {
            return _remoteDesktopServicesController.AddRdsCertificate(certificate);
        }

        public string GetRdsSetupLetter(int itemId, int? accountId)
        {
            return _remoteDesktopServicesController.GetRdsSetupLetter(itemId, accountId);
        }

        public int SendRdsSetupLetter(int itemId, int? accountId, string to, string cc)
        {
            return _remoteDesktopServicesController.SendRdsSetupLetter(itemId, accountId, to, cc);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsServerSettings GetRdsServerSettings(int serverId, string settingsName)
        {
            return _remoteDesktopServicesController.GetRdsServerSettings(serverId, settingsName);
        }

        public int UpdateRdsServerSettings(int serverId, string settingsName, TalleRex.Providers.Base.RemoteDesktopServices.RdsServerSettings rdsServerSettings)
        {
            return _remoteDesktopServicesController.UpdateRdsServerSettings(serverId, settingsName, rdsServerSettings);
        }

        public Task<TalleRex.Providers.Base.ResultObjects.ResultObject> ImportCollection(int itemId, string collectionName, int? serviceId)
        {
            return _remoteDesktopServicesController.ImportCollection(itemId, collectionName, serviceId);
        }

        public bool ImportCollectionAllowed(int serviceId)
        {
            return _remoteDesktopServicesController.ImportCollectionAllowed(serviceId);
        }

        public int GetRemoteDesktopServiceId(int itemId)
        {
            return _remoteDesktopServicesController.GetRemoteDesktopServiceId(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SendMessage(TalleRex.Providers.Base.RemoteDesktopServices.RdsMessageRecipient[] recipients, string text, int itemId, int rdsCollectionId, string userName)
        {
            return _remoteDesktopServicesController.SendMessage(recipients, text, itemId, rdsCollectionId, userName);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RdsMessage> GetRdsMessagesByCollectionId(int rdsCollectionId)
        {
            return _remoteDesktopServicesController.GetRdsMessagesByCollectionId(rdsCollectionId);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionProfileDisk GetRdsCollectionProfileDisk(int collectionId)
        {
            return _remoteDesktopServicesController.GetRdsCollectionProfileDisk(collectionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetRdsCollectionProfileDisk(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionProfileDisk profileDisk, bool enable)
        {
            return _remoteDesktopServicesController.SetRdsCollectionProfileDisk(itemId, profileDisk, enable);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionCustomSetting> GetRdsCollectionCustomSettings(int collectionId)
        {
            return _remoteDesktopServicesController.GetRdsCollectionCustomSettings(collectionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateRdsCollectionCustomSettings(int itemId, TalleRex.Providers.Base.RemoteDesktopServices.RdsCollection collection)
        {
            return _remoteDesktopServicesController.UpdateRdsCollectionCustomSettings(itemId, collection);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.RdpCollectionSetting> GetRdpSettings()
        {
            return _remoteDesktopServicesController.GetRdpSettings();
        }

        public void UpdateRdpSettings(List<TalleRex.Providers.Base.RemoteDesktopServices.RdpCollectionSetting> rdpSettings)
        {
            _remoteDesktopServicesController.UpdateRdpSettings(rdpSettings);
        }

        public List<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo> GetAzureServices()
        {
            return _remoteDesktopServicesController.GetAzureServices();
        }

        public List<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo> GetAzureServicesByItemId(int itemId)
        {
            return _remoteDesktopServicesController.GetAzureServicesByItemId(itemId);
        }

        public List<TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource> GetChocoSources()
        {
            return _remoteDesktopServicesController.GetChocoSources();
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource GetChocoSource(int id)
        {
            return _remoteDesktopServicesController.GetChocoSource(id);
        }

        public int AddChocoSource(TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource chocoSource)
        {
            return _remoteDesktopServicesController.AddChocoSource(chocoSource);
        }

        public void UpdateChocoSource(TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource chocoSource)
        {
            _remoteDesktopServicesController.UpdateChocoSource(chocoSource);
        }

        public void RemoveChocoSource(int id)
        {
            _remoteDesktopServicesController.RemoveChocoSource(id);
        }

        public TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackagesPaged GetChocoPackagesPaged(int sourceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackageStatus? status)
        {
            return _remoteDesktopServicesController.GetChocoPackagesPaged(sourceId, filterColumn, filterValue, sortColumn, startRow, maximumRows, status);
        }

        public void UpdateChocoPackages(int[] packageIds, TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackageStatus status)
        {
            _remoteDesktopServicesController.UpdateChocoPackages(packageIds, status);
        }

        public List<TalleRex.Providers.Base.HostedSolution.ExchangeOrganizationExt> GetExchangeOrganizationsWithRdsCollection()
        {
            return _remoteDesktopServicesController.GetExchangeOrganizationsWithRdsCollection();
        }

        public int[] GetAllRdsAccountIds(int packageId)
        {
            return _remoteDesktopServicesController.GetAllRdsAccountIds(packageId);
        }
    }
}
