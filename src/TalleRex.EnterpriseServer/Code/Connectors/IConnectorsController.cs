using TalleRex.EnterpriseServer.Base.Connectors;

namespace TalleRex.EnterpriseServer.Code.Connectors
{
    /// <summary>
    /// Connections of organizations to SaaS connectors, the connector catalog, licenses, storage and access groups.
    /// </summary>
    public interface IConnectorsController
    {
        IList<ConnectorTypeInfo> GetAvailableConnectorTypes();
        IList<ConnectorConnectionInfo> GetConnections(int orgItemId);
        ConnectorConnectionInfo GetConnection(int orgItemId, int connectionId);
        bool HasEnabledConnections(int orgItemId);
        IList<ConnectorLicenseInfo> GetLicensesForUserProvisioning(int orgItemId);
        IList<ConnectorLicenseInfo> GetLicenses(int orgItemId);
        IList<ConnectorUserLicenseInfo> GetUserLicenses(int orgItemId, int accountId);
        EntraAccessGroupCandidatesInfo GetEntraAccessGroupCandidates(int orgItemId);
        IList<ConnectorUserAccessGroupStatusInfo> GetUserAccessGroupStatus(int orgItemId, int accountId);
        IList<ConnectorUserLicenseInfo> GetOrganizationUserLicenses(int orgItemId);
        IList<ConnectorUserStorageInfo> GetOrganizationUserStorage(int orgItemId);
        IList<ConnectorUserStorageInfo> GetUserStorage(int orgItemId, int accountId);
        IList<ConnectorSharedStorageInfo> GetSharedStorage(int orgItemId);
        IList<ConnectorStoragePositionInfo> GetStoragePositions(int orgItemId);
        int AddConnection(ConnectorConnectionSaveModel model);
        void UpdateConnection(ConnectorConnectionSaveModel model);
        void DeleteConnection(int orgItemId, int connectionId);
        Task<ConnectorActionResultInfo> TestConnection(int orgItemId, int connectionId);
    }
}
