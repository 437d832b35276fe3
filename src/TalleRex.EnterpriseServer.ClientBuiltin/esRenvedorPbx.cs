using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.EnterpriseServer.Code.Providers.PBX;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.PBX;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Wraps esRenvedorPbxController, built from the injected IRenvedorPbxServerController, and moves
    /// each synchronous controller call onto a thread-pool thread through Task.Run.
    /// </summary>
    public class esRenvedorPbx
    {
        private readonly esRenvedorPbxController _base;

        public esRenvedorPbx(IRenvedorPbxServerController pbxController)
        {
            this._base = new esRenvedorPbxController(pbxController);
        }

        /// <summary>
        /// Tests the connection to a Hercules service
        /// When useExistingApiKey is true and no apiKey is provided, loads the existing API key from the database
        /// </summary>
        public async Task<bool> TestRenvedorPbxConnectionAsync(int serviceId, string serverUrl, string apiKey, bool useExistingApiKey = false)
        {
            // With useExistingApiKey set and no apiKey given, the stored key is loaded instead, so
            // callers can retest without sending the secret again.
            return await Task.Run(() =>
            {
                return _base.TestRenvedorPbxConnection(serviceId, serverUrl, apiKey, useExistingApiKey);
            });
        }

        /// <summary>
        /// Gets all PBX tenants for a service
        /// </summary>
        public async Task<PbxTenant[]> GetPbxTenantsAsync(int packageId)
        {
            // Whatever collection the controller returns is copied with ToArray, so callers get an
            // array they own; a null result would throw here.
            var result = await Task.Run(() =>
            {
                return _base.GetPbxTenants(packageId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Gets a specific PBX tenant by its local ID
        /// </summary>
        public async Task<PbxTenant> GetPbxTenantAsync(int packageId, int tenantId)
        {
            return await Task.Run(() =>
            {
                return _base.GetPbxTenant(packageId, tenantId);
            });
        }

        /// <summary>
        /// Gets tenants from Hercules that are not yet imported
        /// </summary>
        public async Task<PbxTenant[]> GetImportablePbxTenantsAsync(int packageId)
        {
            var result = await Task.Run(() =>
            {
                return _base.GetImportablePbxTenants(packageId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Creates a new PBX tenant in Hercules and in the billing panel
        /// </summary>
        public async Task<int> AddPbxTenantAsync(int packageId, PbxTenant tenant)
        {
            // Returns the int produced by AddPbxTenant, which is the identifier later calls take
            // as tenantId.
            return await Task.Run(() =>
            {
                return _base.AddPbxTenant(packageId, tenant);
            });
        }

        /// <summary>
        /// Updates an existing PBX tenant in Hercules and in the billing panel
        /// </summary>
        public async Task UpdatePbxTenantAsync(int packageId, PbxTenant tenant)
        {
            await Task.Run(() =>
            {
                _base.UpdatePbxTenant(packageId, tenant);
            });
        }

        /// <summary>
        /// Deletes a PBX tenant from Hercules and from the billing panel
        /// </summary>
        public async Task DeletePbxTenantAsync(int packageId, int tenantId)
        {
            await Task.Run(() =>
            {
                _base.DeletePbxTenant(packageId, tenantId);
            });
        }

        /// <summary>
        /// Imports a PBX tenant from Hercules by its tenant code
        /// </summary>
        public async Task ImportPbxTenantAsync(int packageId, string tenantCode)
        {
            await Task.Run(() =>
            {
                _base.ImportPbxTenant(packageId, tenantCode);
            });
        }

        /// <summary>
        /// Gets Exchange organizations available to be linked to a PBX tenant
        /// </summary>
        public async Task<PbxAvailableOrg[]> GetAvailableOrgsForTenantAsync(int packageId, int? excludeTenantId)
        {
            var result = await Task.Run(() =>
            {
                return _base.GetAvailableOrgsForTenant(packageId, excludeTenantId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Gets the Teams app for a Hercules tenant (links the org item in the panel when found).
        /// </summary>
        public async Task<PbxTeamsAppInfo> GetTeamsAppAsync(int packageId, int pbxTenantId)
        {
            return await Task.Run(() =>
            {
                return _base.GetTeamsApp(packageId, pbxTenantId);
            });
        }

        /// <summary>
        /// Creates a Teams app in Hercules for a tenant.
        /// </summary>
        public async Task<PbxTeamsAppInfo> CreateTeamsAppAsync(int packageId, int pbxTenantId)
        {
            return await Task.Run(() =>
            {
                return _base.CreateTeamsApp(packageId, pbxTenantId);
            });
        }

        /// <summary>
        /// Links an existing Teams app (clientId + secret) in Hercules for a tenant.
        /// </summary>
        public async Task<PbxTeamsAppInfo> LinkExistingTeamsAppAsync(int packageId, int pbxTenantId, string clientId, string clientSecret)
        {
            return await Task.Run(() =>
            {
                return _base.LinkExistingTeamsApp(packageId, pbxTenantId, clientId, clientSecret);
            });
        }

        /// <summary>
        /// Unlinks the Microsoft Entra application from a Hercules tenant.
        /// </summary>
        public async Task UnlinkTeamsAppAsync(int packageId, int pbxTenantId)
        {
            await Task.Run(() =>
            {
                _base.UnlinkTeamsApp(packageId, pbxTenantId);
            });
        }

        /// <summary>
        /// Rotates the Teams app secret in Hercules for a tenant.
        /// </summary>
        public async Task<PbxTeamsAppInfo> RotateTeamsAppAsync(int packageId, int pbxTenantId)
        {
            return await Task.Run(() =>
            {
                return _base.RotateTeamsApp(packageId, pbxTenantId);
            });
        }

        /// <summary>
        /// Returns true when an Exchange org is already referenced by a Hercules tenant in this package.
        /// </summary>
        public async Task<bool> IsOrgLinkedToPbxTenantAsync(int packageId, int orgItemId)
        {
            return await Task.Run(() =>
            {
                return _base.IsOrgLinkedToPbxTenant(packageId, orgItemId);
            });
        }

        /// <summary>
        /// Gets user extensions for an account
        /// </summary>
        public async Task<PbxUserExtension[]> GetUserExtensionsAsync(int packageId, int accountId)
        {
            // The ToArray copy here works like the one in GetPbxTenantsAsync and fails the same
            // way if the controller returns null.
            var result = await Task.Run(() =>
            {
                return _base.GetUserExtensions(packageId, accountId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Gets available PBX extensions for a specific user based on their linked PBX tenants
        /// </summary>
        public async Task<RenvedorExtensionInfo[]> GetAvailableExtensionsForUserAsync(int packageId, int orgItemId)
        {
            var result = await Task.Run(() =>
            {
                return _base.GetAvailableExtensionsForUser(packageId, orgItemId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Links a PBX extension to a user account
        /// </summary>
        public async Task<PbxUserExtension> LinkUserExtensionAsync(int packageId, int accountId, int orgItemId, int renvedorExtensionId)
        {
            return await Task.Run(() =>
            {
                return _base.LinkUserExtension(packageId, accountId, orgItemId, renvedorExtensionId);
            });
        }

        /// <summary>
        /// Unlinks a PBX extension from a user account
        /// </summary>
        public async Task UnlinkUserExtensionAsync(int packageId, int accountId, int renvedorExtensionId)
        {
            await Task.Run(() =>
            {
                _base.UnlinkUserExtension(packageId, accountId, renvedorExtensionId);
            });
        }

        /// <summary>
        /// Gets extension statistics (linked / unlinked) for a tenant
        /// </summary>
        public async Task<PbxTenantExtensionStats> GetTenantExtensionStatsAsync(int packageId, int tenantId)
        {
            return await Task.Run(() =>
            {
                return _base.GetTenantExtensionStats(packageId, tenantId);
            });
        }

        public async Task<PbxLinkedExtension[]> GetLinkedExtensionsAsync(int packageId, int tenantId)
        {
            var result = await Task.Run(() =>
            {
                return _base.GetLinkedExtensions(packageId, tenantId);
            });
            return result.ToArray();
        }

        public async Task<PbxUnlinkedExtension[]> GetUnlinkedExtensionsAsync(int packageId, int tenantId)
        {
            var result = await Task.Run(() =>
            {
                return _base.GetUnlinkedExtensions(packageId, tenantId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// The requests array is passed on without being checked here; how null, empty or duplicate
        /// entries are handled is left to BulkLinkExtensions.
        /// </summary>
        public async Task<PbxBulkLinkResult> BulkLinkExtensionsAsync(int packageId, int tenantId, PbxExtensionLinkRequest[] requests)
        {
            return await Task.Run(() =>
            {
                return _base.BulkLinkExtensions(packageId, tenantId, requests);
            });
        }

        public async Task<PbxUserPicker[]> GetTenantOrgUsersAsync(int packageId, int tenantId)
        {
            var result = await Task.Run(() =>
            {
                return _base.GetTenantOrgUsers(packageId, tenantId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Gets number-misconfigured extensions (no DID assigned in Hercules).
        /// </summary>
        public async Task<PbxMisconfiguredExtension[]> GetMisconfiguredExtensionsAsync(int packageId, int tenantId)
        {
            var result = await Task.Run(() =>
            {
                return _base.GetMisconfiguredExtensions(packageId, tenantId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Unlinks the selected Hercules extensions (keeps them in Hercules).
        /// </summary>
        public async Task<PbxBulkUnlinkResult> BulkUnlinkExtensionsAsync(int packageId, int tenantId, int[] renvedorExtensionIds)
        {
            return await Task.Run(() =>
            {
                return _base.BulkUnlinkExtensions(packageId, tenantId, renvedorExtensionIds);
            });
        }

        /// <summary>
        /// Permanently deletes the selected Hercules extensions (and unlinks them from EE).
        /// </summary>
        public async Task<PbxBulkDeleteResult> BulkDeleteExtensionsAsync(int packageId, int tenantId, int[] renvedorExtensionIds)
        {
            // Deleting cannot be undone from the panel; the result object reports the outcome for
            // each listed id.
            return await Task.Run(() =>
            {
                return _base.BulkDeleteExtensions(packageId, tenantId, renvedorExtensionIds);
            });
        }

        /// <summary>
        /// Gets the summary of PSTN gateway / voice route / voice routing policy presence for a tenant.
        /// </summary>
        public async Task<PbxTenantVoicePoliciesStatus> GetTenantVoicePoliciesStatusAsync(int packageId, int tenantId)
        {
            return await Task.Run(() =>
            {
                return _base.GetTenantVoicePoliciesStatus(packageId, tenantId);
            });
        }

        /// <summary>
        /// Lists PSTN gateways available on the tenant's Teams PBX tenant.
        /// </summary>
        public async Task<PbxVoicePolicyPicker[]> ListTenantPstnGatewaysAsync(int packageId, int tenantId)
        {
            var result = await Task.Run(() =>
            {
                return _base.ListTenantPstnGateways(packageId, tenantId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Lists Voice Routes available on the tenant's Teams PBX tenant.
        /// </summary>
        public async Task<PbxVoicePolicyPicker[]> ListTenantVoiceRoutesAsync(int packageId, int tenantId)
        {
            var result = await Task.Run(() =>
            {
                return _base.ListTenantVoiceRoutes(packageId, tenantId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Lists Voice Routing Policies available on the tenant's Teams PBX tenant.
        /// </summary>
        public async Task<PbxVoicePolicyPicker[]> ListTenantVoiceRoutingPoliciesAsync(int packageId, int tenantId)
        {
            var result = await Task.Run(() =>
            {
                return _base.ListTenantVoiceRoutingPolicies(packageId, tenantId);
            });
            return result.ToArray();
        }

        /// <summary>
        /// Creates a PSTN gateway on the tenant's Teams PBX tenant and refreshes the status.
        /// </summary>
        public async Task<PbxTenantVoicePoliciesStatus> CreatePstnGatewayAsync(int packageId, int tenantId)
        {
            // Returns the refreshed voice policy status, so callers do not need a separate
            // GetTenantVoicePoliciesStatusAsync call after creating the gateway.
            return await Task.Run(() =>
            {
                return _base.CreatePstnGateway(packageId, tenantId);
            });
        }

        /// <summary>
        /// Ensures the PSTN Direct Routing private usage exists on the tenant's Teams PBX tenant.
        /// </summary>
        public async Task<PbxTenantVoicePoliciesStatus> EnsurePstnUsageAsync(int packageId, int tenantId)
        {
            // Named Ensure because a usage that already exists is expected to be kept rather than
            // duplicated.
            return await Task.Run(() =>
            {
                return _base.EnsurePstnUsage(packageId, tenantId);
            });
        }

        /// <summary>
        /// Creates a Voice Route on the tenant's Teams PBX tenant and refreshes the status.
        /// </summary>
        public async Task<PbxTenantVoicePoliciesStatus> CreateVoiceRouteAsync(int packageId, int tenantId)
        {
            return await Task.Run(() =>
            {
                return _base.CreateVoiceRoute(packageId, tenantId);
            });
        }

        /// <summary>
        /// Creates a Voice Routing Policy on the tenant's Teams PBX tenant and refreshes the status.
        /// </summary>
        public async Task<PbxTenantVoicePoliciesStatus> CreateVoiceRoutingPolicyAsync(int packageId, int tenantId)
        {
            return await Task.Run(() =>
            {
                return _base.CreateVoiceRoutingPolicy(packageId, tenantId);
            });
        }

        /// <summary>
        /// Links existing tenant components from Hercules (by Identity) and refreshes the status.
        /// </summary>
        public async Task<PbxTenantVoicePoliciesStatus> LinkExistingVoicePoliciesAsync(int packageId, int tenantId, string pstnGatewayIdentity, string voiceRouteIdentity, string voiceRoutingPolicyIdentity)
        {
            // The three identities name existing Hercules components; whether any of them may be
            // null or empty is decided by LinkExistingVoicePolicies.
            return await Task.Run(() =>
            {
                return _base.LinkExistingVoicePolicies(packageId, tenantId, pstnGatewayIdentity, voiceRouteIdentity, voiceRoutingPolicyIdentity);
            });
        }
    }
}
