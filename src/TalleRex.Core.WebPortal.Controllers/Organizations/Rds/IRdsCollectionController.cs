namespace TalleRex.Core.WebPortal.Controllers.Organizations.Rds
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
    using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
    using TalleRex.Core.WebPortal.Dto.Packages.Quotas;

    /// <summary>
    /// Actions of the WebPortal server's RdsCollectionController, called by the client through its proxy.
    /// </summary>
    public interface IRdsCollectionController
    {
        Task<RdsMessageUi[]> GetRdsMessagesByCollectionId(int collectionId);

        Task SendRdsMessage(int orgItemId, int collectionId, string recipient, string message);

        Task<RdsCollectionUi> GetRdsCollection(int collectionId);

        Task<RdsServerUi[]> GetRdsCollectionServers(int collectionId);

        Task<OrganizationUserUi[]> GetRdsCollectionUsers(int collectionId);

        Task UpdateRdsCollectionUsers(EditCollectionUsersUi model);

        Task<OrganizationUserUi[]> GetRdsCollectionAdministrators(int collectionId);

        Task UpdateRdsCollectionAdministrators(EditCollectionAdministratorsUi model);

        Task<OrganizationUserUi[]> GetOrganizationUsersSimple(int orgItemId);

        Task<QuotaStatsUi> GetQuotaInformation(int packageId);

        Task<SetupInstructionsUi> GetRdsSetupLetter(int orgItemId, int accountId);

        Task SendRdsSetupLetter(int orgItemId, int accountId, string to, string cc);

        Task UpdateRdsCollectionServers(EditCollectionServersUi model);

        Task<RdsCollectionRemoteApplicationsResponse> GetCollectionRemoteApplications(int orgItemId, int collectionId);

        Task<RemoteApplicationUi> GetCollectionRemoteApplication(int orgItemId, int collectionId, string appAlias);

        Task UpdateRdsCollectionRemoteApplications(EditCollectionAppsUi model);

        Task UpdateRdsCollectionRemoteApplicationSettings(EditCollectionRemoteAppSettingsUi model);

        Task<RdsUserSessionUi[]> GetRdsCollectionUserSessions(int collectionId);

        Task DoLogoffUser(int orgItemId, int collectionId, string sessionId, string host);

        Task<EditRdsCollectionProfileDiskUi> GetRdsCollectionProfileDisk(int orgItemId, int collectionId);

        Task UpdateRdsCollectionProfileDisk(EditRdsCollectionProfileDiskUi model);

        Task<ChocoApplicationUi[]> GetCollectionCustomApplications(int collectionId);

        Task UninstallCollectionCustomApplications(int collectionId, int[] appIds);

        Task UpgradeCollectionCustomApplications(int collectionId, int[] appIds);

        Task InstallCollectionCustomApplications(int collectionId, int[] appIds);

        Task<RdsCollectionUi[]> GetOrganizationRdsCollections(int orgId);

        Task<ExchangeAccountUi[]> GetOgranizationGroups(int orgItemId);

        Task<int[]> GetAllRdsAccountIds(int packageId);
    }
}
