namespace TalleRex.Core.WebPortal.Controllers.Connectors
{
    using System.Threading;

    using TalleRex.Core.WebPortal.Dto.Connectors;

    /// <summary>
    /// Actions of the WebPortal server's ConnectorsController, called by the client through its proxy.
    /// </summary>
    public interface IConnectorsController
    {
        Task<ConnectorTypeUi[]> GetAvailableConnectorTypes();

        Task<ConnectorOffboardPreviewUi> GetOffboardPreview(int orgItemId, int accountId);

        Task<ConnectorConnectionUi[]> GetConnections(int orgItemId);

        Task<ConnectorConnectionUi?> GetConnection(int orgItemId, int connectionId);

        Task<bool> HasEnabledConnections(int orgItemId);

        Task<ConnectorLicenseUi[]> GetLicenses(int orgItemId);

        Task<ConnectorSyncResultUi> SyncOrganization(int orgItemId);

        Task<ConnectorLicenseUi[]> GetLicensesForProvisioning(int orgItemId);

        Task<ConnectorRecommendationUi[]> GetRecommendations(int orgItemId);

        Task<ConnectorUserLicenseUi[]> GetUserLicenses(int orgItemId, int accountId);

        Task<EntraAccessGroupCandidatesUi> GetEntraAccessGroupCandidates(int orgItemId);

        Task<ConnectorUserAccessGroupStatusUi[]> GetUserAccessGroupStatus(int orgItemId, int accountId);

        Task<ConnectorSharedStorageUi[]> GetSharedStorage(int orgItemId);

        Task<ConnectorStoragePositionUi[]> GetStoragePositions(int orgItemId);

        Task<ConnectorUserStorageUi[]> GetUserStorage(int orgItemId, int accountId);

        Task<ConnectorSsoUi[]> GetSsoStatus(int orgItemId);

        Task<ConnectorSsoUi?> RefreshSsoStatus(int orgItemId, int connectionId);

        Task<ConnectorActionResultUi> ProvisionSso(ConnectorSsoProvisionUi model);

        Task<ConnectorActionResultUi> AssignUserLicense(int orgItemId, int accountId, int connectionId, string sku);

        Task<ConnectorActionResultUi> RevokeUserLicense(int orgItemId, int accountId, int connectionId, string sku);

        Task<int> SaveConnection(ConnectorConnectionUi model);

        Task DeleteConnection(int orgItemId, int connectionId);

        Task<ConnectorActionResultUi> TestConnection(int orgItemId, int connectionId);

        Task<bool> GetSuspendOptOut(int orgItemId, int accountId);

        Task SetSuspendOptOut(int orgItemId, int accountId, bool optOut);
    }
}
