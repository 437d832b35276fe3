using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Connectors;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// This is an async facade over esConnectorsController. Synchronous controller members are
    /// pushed onto the thread pool with Task.Run, and members that already return tasks are awaited
    /// directly.
    /// </summary>
    public class esConnectors
    {
        /// <summary>
        /// The controller is created once per facade instance and is never replaced, so every call
        /// made through this instance shares it.
        /// </summary>
        private readonly Controllers.esConnectorsController _base;

        public esConnectors(TalleRex.EnterpriseServer.Code.Connectors.IConnectorsController connectors,
                            TalleRex.EnterpriseServer.Code.Connectors.IConnectorRecommendationService recommendations,
                            TalleRex.EnterpriseServer.Code.Connectors.IConnectorLifecycleService lifecycle,
                            TalleRex.EnterpriseServer.Code.Connectors.IConnectorSyncService sync,
                            TalleRex.EnterpriseServer.Code.Connectors.IConnectorSsoService sso)
        {
            // The controller is built here from the injected services instead of being injected
            // itself, so the services passed to this constructor are the only ones it uses.
            _base = new TalleRex.EnterpriseServer.Controllers.esConnectorsController(
                connectors, recommendations, lifecycle, sync, sso);
        }

        #region Connectors

        /// <summary>
        /// Returns list of all available connector types (catalog).
        /// </summary>
        /// <returns>List of available connector types.</returns>
        public async Task<IList<ConnectorTypeInfo>> GetAvailableConnectorTypesAsync()
        {
            // The controller's catalog call is synchronous. Task.Run moves it onto a thread-pool
            // thread so the async caller is not blocked, and any exception it throws comes back to
            // the caller when the task is awaited.
            return await Task.Run(() =>
            {
                return _base.GetAvailableConnectorTypes();
            });
        }

        /// <summary>
        /// Returns preview of what will be deleted by an end-user offboard request.
        /// No data is deleted by this call.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <param name="accountId">Account ID of the target user</param>
        /// <returns>Preview information for the UI confirmation dialog</returns>
        public async Task<ConnectorOffboardPreviewInfo> GetOffboardPreviewAsync(int orgItemId, int accountId)
        {
            return await Task.Run(() =>
            {
                return _base.GetOffboardPreview(orgItemId, accountId);
            });
        }

        /// <summary>
        /// Returns list of connector connections for organization.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <returns>List of connections</returns>
        public async Task<IList<ConnectorConnectionInfo>> GetConnectionsAsync(int orgItemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetConnections(orgItemId);
            });
        }

        /// <summary>
        /// Returns one connector connection.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <param name="connectionId">Connection ID</param>
        /// <returns>Connection info</returns>
        public async Task<ConnectorConnectionInfo> GetConnectionAsync(int orgItemId, int connectionId)
        {
            return await Task.Run(() =>
            {
                return _base.GetConnection(orgItemId, connectionId);
            });
        }

        /// <summary>
        /// Returns true if organization has at least one enabled connector connection.
        /// </summary>
        public async Task<bool> HasEnabledConnectionsAsync(int orgItemId)
        {
            // This is the same thread-pool offload as the other synchronous reads, written as an
            // expression lambda.
            return await Task.Run(() => _base.HasEnabledConnections(orgItemId));
        }

        /// <summary>
        /// Returns aggregated licenses across all enabled connections for the organization
        /// (used for user-creation provisioning).
        /// </summary>
        public async Task<IList<ConnectorLicenseInfo>> GetLicensesForUserProvisioningAsync(int orgItemId)
        {
            // The controller's result list is returned as is, with no copying or filtering here.
            return await Task.Run(() => _base.GetLicensesForUserProvisioning(orgItemId));
        }

        /// <summary>
        /// Returns aggregated licenses across all enabled connections for the organization
        /// in data shape (one row per SKU). Used to feed the
        /// Org → Licenses tab, where each SKU must appear exactly once even when multiple
        /// connections share it (e.g. reseller / tenant-aggregated setups).
        /// </summary>
        public async Task<IList<ConnectorLicenseInfo>> GetLicensesAsync(int orgItemId)
        {
            // Any rule about each SKU appearing once is left to the controller, because this
            // method only forwards the call.
            return await Task.Run(() => _base.GetLicenses(orgItemId));
        }

        /// <summary>
        /// Performs synchronization across all connections of organization.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <returns>Sync result</returns>
        public async Task<ConnectorSyncResultInfo> SyncOrganizationAsync(int orgItemId)
        {
            // The controller already returns a task here, so it is awaited directly instead of
            // being wrapped in Task.Run. Exceptions thrown by the sync surface to the caller when
            // this task is awaited.
            return await _base.SyncOrganization(orgItemId);
        }

        /// <summary>
        /// Get recommendations from all enabled connections.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <returns>List of recommendations</returns>
        public async Task<IList<ConnectorRecommendationInfo>> GetRecommendationsAsync(int orgItemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetRecommendations(orgItemId);
            });
        }

        /// <summary>
        /// Returns per-connection breakdown (SKU) of the user's license state — across all connections.
        /// </summary>
        public async Task<IList<ConnectorUserLicenseInfo>> GetUserLicensesAsync(int orgItemId, int accountId)
        {
            return await Task.Run(() =>
            {
                return _base.GetUserLicenses(orgItemId, accountId);
            });
        }

        /// <summary>
        /// Returns Entra ID access-group candidates for org: collected groups plus
        /// currently assigned/pending groups (includes inactive rows not visible via
        /// <c>GetRecommendations</c>).
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <returns>Candidates: collected and assigned/pending lists</returns>
        public async Task<EntraAccessGroupCandidatesInfo> GetEntraAccessGroupCandidatesAsync(int orgItemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetEntraAccessGroupCandidates(orgItemId);
            });
        }

        /// <summary>
        /// Returns per-connection breakdown of the user's access-group membership
        /// (M365 / IncludedServiceAccountGroups) across all connections.
        /// </summary>
        public async Task<IList<ConnectorUserAccessGroupStatusInfo>> GetUserAccessGroupStatusAsync(int orgItemId, int accountId)
        {
            return await Task.Run(() =>
            {
                return _base.GetUserAccessGroupStatus(orgItemId, accountId);
            });
        }

        /// <summary>
        /// Returns one row per mailbox per SKU across all users of the organization,
        /// plus org-level shared mailboxes. Used to populate the Org → Licenses tab.
        /// </summary>
        public async Task<IList<ConnectorUserLicenseInfo>> GetOrganizationUserLicensesAsync(int orgItemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetOrganizationUserLicenses(orgItemId);
            });
        }

        /// <summary>
        /// This is the organization-wide counterpart of GetUserStorageAsync. It returns storage
        /// rows from the controller for the whole organization rather than for one account.
        /// </summary>
        public async Task<IList<ConnectorUserStorageInfo>> GetOrganizationUserStorageAsync(int orgItemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetOrganizationUserStorage(orgItemId);
            });
        }

        /// <summary>
        /// Returns per-mailbox storage usage for one user/account.
        /// </summary>
        public async Task<IList<ConnectorUserStorageInfo>> GetUserStorageAsync(int orgItemId, int accountId)
        {
            return await Task.Run(() =>
            {
                return _base.GetUserStorage(orgItemId, accountId);
            });
        }

        /// <summary>
        /// Returns org-level shared storage usage rows.
        /// </summary>
        public async Task<IList<ConnectorSharedStorageInfo>> GetSharedStorageAsync(int orgItemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetSharedStorage(orgItemId);
            });
        }

        /// <summary>
        /// The controller's storage positions for the organization are returned unchanged, run on
        /// the thread pool like the other synchronous reads.
        /// </summary>
        public async Task<IList<ConnectorStoragePositionInfo>> GetStoragePositionsAsync(int orgItemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetStoragePositions(orgItemId);
            });
        }

        /// <summary>
        /// Returns per-connection Keycloak → Entra ID SSO state for the org.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <returns>One row per enabled connection, sorted by connection name</returns>
        public async Task<IList<ConnectorSsoInfo>> GetSsoStatusAsync(int orgItemId)
        {
            // This only forwards the call. Filtering to enabled connections and sorting by
            // connection name are whatever the controller does.
            return await Task.Run(() =>
            {
                return _base.GetSsoStatus(orgItemId);
            });
        }

        /// <summary>
        /// Queries Keycloak admin API for one connection's actual SSO state and returns
        /// it. Used by the UI "Refresh" button so the admin can verify state without
        /// running sync.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <param name="connectionId">Connection (must be Entra ID type)</param>
        /// <returns>SSO info for the connection (possibly partially populated; check HasError)</returns>
        public async Task<ConnectorSsoInfo> RefreshSsoStatusAsync(int orgItemId, int connectionId)
        {
            // This is awaited directly because the controller call is already asynchronous.
            // Putting Task.Run around it would only take up an extra thread-pool thread while the
            // call is in flight.
            return await _base.RefreshSsoStatus(orgItemId, connectionId);
        }

        /// <summary>
        /// One-shot SSO provisioning from UI. Does NOT create a connector connection record.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <param name="model">Form input</param>
        public async Task<ConnectorActionResultInfo> ProvisionSsoAsync(int orgItemId, ConnectorSsoProvisionModel model)
        {
            // This is awaited directly like the other asynchronous controller calls, and the
            // controller's result is returned unchanged.
            return await _base.ProvisionSso(orgItemId, model);
        }

        /// <summary>
        /// Adds license SKU to a user mailbox - across all connections (so resellers
        /// like Microsoft CSP propagate the change upstream).
        /// </summary>
        public async Task<ConnectorActionResultInfo> AssignUserLicenseAsync(int orgItemId, int accountId, int connectionId, string sku)
        {
            // The connection ID and SKU go to the controller unchanged, and no null or empty check
            // on sku happens in this facade.
            return await _base.AssignUserLicense(orgItemId, accountId, connectionId, sku);
        }

        /// <summary>
        /// Removes license SKU from a user mailbox - across all connections (so
        /// resellers like Microsoft CSP propagate the change upstream).
        /// </summary>
        public async Task<ConnectorActionResultInfo> RevokeUserLicenseAsync(int orgItemId, int accountId, int connectionId, string sku)
        {
            // This passes its arguments through exactly like AssignUserLicenseAsync, with no
            // validation of sku here.
            return await _base.RevokeUserLicense(orgItemId, accountId, connectionId, sku);
        }

        /// <summary>
        /// Bulk variant of AssignUserLicense: one call propagates the change
        /// to every selected mailbox. Each mailbox is still processed across all
        /// connections (resellers like Microsoft CSP propagate upstream). Returns
        /// one entry per account; per-user errors don't abort the batch.
        /// </summary>
        public async Task<IList<ConnectorBulkUserResultInfo>> AssignUserLicensesBulkAsync(
            int orgItemId, int[] accountIds, int connectionId, string sku)
        {
            // accountIds is copied into a new list before the call, so later changes to the
            // caller's array do not reach the controller. A null array throws
            // ArgumentNullException here, before the controller runs. An empty array is passed on
            // as an empty list.
            return await _base.AssignUserLicensesBulk(orgItemId, accountIds.ToList(), connectionId, sku);
        }

        /// <summary>
        /// This is the bulk counterpart of RevokeUserLicenseAsync. It returns whatever list of
        /// per-account results the controller produces for the given accounts, connection and SKU.
        /// </summary>
        public async Task<IList<ConnectorBulkUserResultInfo>> RevokeUserLicensesBulkAsync(
            int orgItemId, int[] accountIds, int connectionId, string sku)
        {
            // This works like the assign variant. The array is copied to a list, a null array
            // throws ArgumentNullException before the controller is reached, and an empty array is
            // forwarded as an empty list.
            return await _base.RevokeUserLicensesBulk(orgItemId, accountIds.ToList(), connectionId, sku);
        }

        /// <summary>
        /// Adds a new connector connection.
        /// </summary>
        /// <param name="model">Connection model</param>
        /// <returns>Created connection ID</returns>
        public async Task<int> AddConnectionAsync(ConnectorConnectionSaveModel model)
        {
            // The new connection's ID comes from the controller's synchronous AddConnection, which
            // runs on the thread pool. The model is passed without a null check.
            return await Task.Run(() =>
            {
                return _base.AddConnection(model);
            });
        }

        /// <summary>
        /// Updates existing connector connection.
        /// </summary>
        /// <param name="model">Connection model with Id</param>
        public async Task UpdateConnectionAsync(ConnectorConnectionSaveModel model)
        {
            // Nothing is returned, so any failure from UpdateConnection can only reach the caller
            // as an exception when this task is awaited.
            await Task.Run(() =>
            {
                _base.UpdateConnection(model);
            });
        }

        /// <summary>
        /// Deletes organization service connection by id.
        /// </summary>
        public async Task DeleteConnectionAsync(int orgItemId, int connectionId)
        {
            await Task.Run(() =>
            {
                // As with the update, a failed delete reaches the caller only as an exception on
                // the awaited task.
                _base.DeleteConnection(orgItemId, connectionId);
            });
        }

        /// <summary>
        /// Tests existing connection with current saved settings.
        /// </summary>
        /// <param name="orgItemId">Organization ID</param>
        /// <param name="connectionId">Connection ID</param>
        /// <returns>Action result</returns>
        public async Task<ConnectorActionResultInfo> TestConnectionAsync(int orgItemId, int connectionId)
        {
            // The controller call is asynchronous, so it is awaited directly. The test runs
            // against the settings already saved for the connection, not against unsaved form
            // input.
            return await _base.TestConnection(orgItemId, connectionId);
        }

        /// <summary>
        /// Returns per-account offboarding opt-out flag.
        /// </summary>
        public async Task<bool> GetSuspendOptOutAsync(int orgItemId, int accountId)
        {
            // The opt-out flag is read synchronously on the thread pool and returned as the
            // result.
            return await Task.Run(() => _base.GetSuspendOptOut(orgItemId, accountId));
        }

        /// <summary>
        /// Sets per-account offboarding opt-out flag.
        /// </summary>
        public async Task SetSuspendOptOutAsync(int orgItemId, int accountId, bool optOut)
        {
            // The flag is written through the controller, and nothing is returned beyond the task
            // finishing.
            await Task.Run(() => _base.SetSuspendOptOut(orgItemId, accountId, optOut));
        }

        #endregion
    }
}
