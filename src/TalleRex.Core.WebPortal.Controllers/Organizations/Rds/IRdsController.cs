namespace TalleRex.Core.WebPortal.Controllers.Organizations.Rds
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
    using TalleRex.Core.WebPortal.Dto.Packages;

    /// <summary>
    /// Actions of the WebPortal server's RdsController, called by the client through its proxy.
    /// </summary>
    public interface IRdsController
    {
        Task<RdsCollectionUi[]> GetAccountRdsCollections(int accountId);

        Task SetAccountRdsCollections(int orgItemId, int accountId, int[] selectedCollections);

        Task<RdsCollectionUi[]> GetOrganizationRdsCollections(int orgItemId);

        Task<TablePagedDataUi<RdsCollectionUi>> GetOrganizationRdsCollectionsPaged(RdsCollectionsTablePagedFilter filter);

        Task RemoveRdsCollection(int orgItemId, int rdsCollectionId);

        Task DetachRdsCollection(int rdsCollectionId);

        Task<bool> CanAddCollection(int orgItemId);

        Task<bool> CanImportCollection(int orgItemId);

        Task ImportCollection(RdsImportCollectionModel model);

        Task CreateCollection(RdsCreateCollectionModel model);

        Task<TablePagedDataUi<RdsServerUi>> GetOrganizationRdsServersPaged(RdsServersTablePagedFilter filter);

        Task SetOrganizationRdsServersConnectionState(int orgItemId, int rdsServerId, bool enabled);

        Task<bool> CanAddServerToOrganization(int orgItemId, int packageId);

        Task RemoveRdsServerFromOrganization(int orgItemId, int rdsServerId);

        Task<RdsServerUi[]> GetFreeRdsServers(int packageId);

        Task<RdsServerUi[]> GetOrganizationFreeRdsServers(int orgItemId);

        Task AddRdsServerToOrganization(int orgItemId, int packageId, int rdsServerId);

        Task<ServiceInfoUi[]> GetAzureServicesByItemId(int orgItemId);

        Task RestartRdsServer(int? orgItemId, string serverName, int? serverId, int? azureServiceId);

        Task ShutdownRdsServer(int? orgItemId, string serverName, int? serverId, int? azureServiceId);

        Task<RdsServerInfoUi?> GetRdsServerInfo(int? orgItemId, string serverName, int? serverId, int? azureServiceId);

        Task<TablePagedDataUi<RdsServerUi>> GetRdsServersPaged(RdsServersTablePagedFilter filter);

        Task InstallSessionHostsCertificate(RdsServerUi model);

        Task DetachRdsServer(int serverId);

        Task AddRdsServer(RdsServerUi model, int? orgItemId = null);

        Task<ServiceInfoUi[]> GetAzureServices();

        Task<ExchangeOrganizationUi[]> GetAllExchangeOrganizations();

        Task<ExchangeOrganizationUi[]> GetExchangeOrganizationsWithRdsCollection();

        Task<RdsServerStatusUi> GetRdsServerStatus(string fqdName, int? serverId, int? azureServiceId);

        Task UpdateRdsServer(RdsServerUi model);

        Task<RdsServerUi?> GetRdsSrever(int serverId);

        Task<ChocoApplicationUi[]> GetRDSCustomApplicationsInstalled(int serverId);

        Task<ChocoApplicationUi[]> GetRDSCustomApplicationsUpgarde(int serverId);

        Task<ChocoApplicationUi[]> GetRDSCustomApplicationsUnistalled(int serverId);

        Task RemoveRdsServer(int serverId);

        Task UninstallChocoPackageOnRdsServer(int serverId, int appId);

        Task UpgradeChocoPackageOnRdsServer(int serverId, int appId);

        Task InstallChocoPackageOnRdsServer(int serverId, int appId);

        Task<RdsUserSessionUi[]> GetRdsUserSessions(int? orgItemId);

        Task LogOffRdsUser(int itemId, string sessionId, string hostServer, int? serverId = null, int? azureServiceId = null);
    }
}
