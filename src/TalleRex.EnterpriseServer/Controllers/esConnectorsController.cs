using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Code.Connectors;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esConnectors: connections and catalog calls go to the connectors service,
    /// recommendations, sync, single sign-on and license/offboarding calls to their own services.
    /// </summary>
    public class esConnectorsController
    {
        private readonly IConnectorsController _connectors;
        private readonly IConnectorRecommendationService _recommendations;
        private readonly IConnectorLifecycleService _lifecycle;
        private readonly IConnectorSyncService _sync;
        private readonly IConnectorSsoService _sso;

        public esConnectorsController(IConnectorsController connectors, IConnectorRecommendationService recommendations, IConnectorLifecycleService lifecycle, IConnectorSyncService sync, IConnectorSsoService sso)
        {
            _connectors = connectors;
            _recommendations = recommendations;
            _lifecycle = lifecycle;
            _sync = sync;
            _sso = sso;
        }

        public IList<ConnectorTypeInfo> GetAvailableConnectorTypes() => _connectors.GetAvailableConnectorTypes();

        public ConnectorOffboardPreviewInfo GetOffboardPreview(int orgItemId, int accountId) => _lifecycle.GetOffboardPreview(orgItemId, accountId);

        public IList<ConnectorConnectionInfo> GetConnections(int orgItemId) => _connectors.GetConnections(orgItemId);

        public ConnectorConnectionInfo GetConnection(int orgItemId, int connectionId) => _connectors.GetConnection(orgItemId, connectionId);

        public bool HasEnabledConnections(int orgItemId) => _connectors.HasEnabledConnections(orgItemId);

        public IList<ConnectorLicenseInfo> GetLicensesForUserProvisioning(int orgItemId) => _connectors.GetLicensesForUserProvisioning(orgItemId);

        public IList<ConnectorLicenseInfo> GetLicenses(int orgItemId) => _connectors.GetLicenses(orgItemId);

        public Task<ConnectorSyncResultInfo> SyncOrganization(int orgItemId) => _sync.SyncOrganization(orgItemId);

        public IList<ConnectorRecommendationInfo> GetRecommendations(int orgItemId) => _recommendations.GetRecommendations(orgItemId);

        public IList<ConnectorUserLicenseInfo> GetUserLicenses(int orgItemId, int accountId) => _connectors.GetUserLicenses(orgItemId, accountId);

        public EntraAccessGroupCandidatesInfo GetEntraAccessGroupCandidates(int orgItemId) => _connectors.GetEntraAccessGroupCandidates(orgItemId);

        public IList<ConnectorUserAccessGroupStatusInfo> GetUserAccessGroupStatus(int orgItemId, int accountId) => _connectors.GetUserAccessGroupStatus(orgItemId, accountId);

        public IList<ConnectorUserLicenseInfo> GetOrganizationUserLicenses(int orgItemId) => _connectors.GetOrganizationUserLicenses(orgItemId);

        public IList<ConnectorUserStorageInfo> GetOrganizationUserStorage(int orgItemId) => _connectors.GetOrganizationUserStorage(orgItemId);

        public IList<ConnectorUserStorageInfo> GetUserStorage(int orgItemId, int accountId) => _connectors.GetUserStorage(orgItemId, accountId);

        public IList<ConnectorSharedStorageInfo> GetSharedStorage(int orgItemId) => _connectors.GetSharedStorage(orgItemId);

        public IList<ConnectorStoragePositionInfo> GetStoragePositions(int orgItemId) => _connectors.GetStoragePositions(orgItemId);

        public IList<ConnectorSsoInfo> GetSsoStatus(int orgItemId) => _sso.GetSsoStatus(orgItemId);

        public Task<ConnectorSsoInfo> RefreshSsoStatus(int orgItemId, int connectionId) => _sso.RefreshSsoStatus(orgItemId, connectionId);

        public Task<ConnectorActionResultInfo> ProvisionSso(int orgItemId, ConnectorSsoProvisionModel model) => _sso.ProvisionSso(orgItemId, model);

        public Task<ConnectorActionResultInfo> AssignUserLicense(int orgItemId, int accountId, int connectionId, string sku) => _lifecycle.AssignUserLicense(orgItemId, accountId, connectionId, sku);

        public Task<ConnectorActionResultInfo> RevokeUserLicense(int orgItemId, int accountId, int connectionId, string sku) => _lifecycle.RevokeUserLicense(orgItemId, accountId, connectionId, sku);

        public Task<IList<ConnectorBulkUserResultInfo>> AssignUserLicensesBulk(int orgItemId, List<int> accountIds, int connectionId, string sku) => _lifecycle.AssignUserLicensesBulk(orgItemId, accountIds, connectionId, sku);

        public Task<IList<ConnectorBulkUserResultInfo>> RevokeUserLicensesBulk(int orgItemId, List<int> accountIds, int connectionId, string sku) => _lifecycle.RevokeUserLicensesBulk(orgItemId, accountIds, connectionId, sku);

        public int AddConnection(ConnectorConnectionSaveModel model) => _connectors.AddConnection(model);

        public void UpdateConnection(ConnectorConnectionSaveModel model) => _connectors.UpdateConnection(model);

        public void DeleteConnection(int orgItemId, int connectionId) => _connectors.DeleteConnection(orgItemId, connectionId);

        public Task<ConnectorActionResultInfo> TestConnection(int orgItemId, int connectionId) => _connectors.TestConnection(orgItemId, connectionId);

        public bool GetSuspendOptOut(int orgItemId, int accountId) => _lifecycle.GetSuspendOptOut(orgItemId, accountId);

        public void SetSuspendOptOut(int orgItemId, int accountId, bool optOut) => _lifecycle.SetSuspendOptOut(orgItemId, accountId, optOut);
    }
}
