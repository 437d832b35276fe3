/*
 * Exposes PBX tenant, Teams app, user extension and voice policy operations as POST endpoints.
 * Each action forwards its arguments to the RenvedorPbx proxy from the base class, awaits the
 * result and converts it to a UI type through WebMapper. List results go through WebMapper.ToArray
 * with a converter for each item. The controller keeps no state of its own beyond the injected
 * PeerRoleService, which only CanImport uses for a local check. Every proxy call takes packageId
 * first, so any scoping by package happens behind the proxy, not here.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Voice
{
    /// <summary>
    /// Authorize on the class applies to every action, so each endpoint needs an authenticated
    /// caller. With [controller] and [action] in the route, each method is reached by its own name,
    /// for example api/Voice/VoicePbx/GetPbxTenants.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Voice/[controller]/[action]")]
    public class VoicePbxController : ControllerBaseExt, IVoicePbxController
    {
        /// <summary>
        /// This is the only field the controller declares. It is read only by CanImport, for the
        /// permission check.
        /// </summary>
        private readonly PeerRoleService _peerRoleService;

        /// <summary>
        /// The proxy provider and user provider are handed to ControllerBaseExt. The actions read
        /// them back through the inherited Proxies and AuthorizedUser members rather than through
        /// fields of this class.
        /// </summary>
        public VoicePbxController(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService) : base(proxyProvider, authorizedUser)
        {
            _peerRoleService = peerRoleService;
        }

        [HttpPost]
        public async Task<PbxTenantUi[]> GetPbxTenants(int packageId)
        {
            var res = await Proxies.RenvedorPbx.GetPbxTenantsAsync(packageId);
            return WebMapper.ToArray(res, WebMapper.ToPbxTenantUi);
        }

        [HttpPost]
        public async Task<PbxTenantUi> GetPbxTenant(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.GetPbxTenantAsync(packageId, tenantId);
            // A null tenant from the proxy is returned as null without calling the mapper, so the
            // client gets an empty result instead of a mapped object.
            return res == null ? null : WebMapper.ToPbxTenantUi(res);
        }

        [HttpPost]
        public async Task<PbxTenantUi[]> GetImportablePbxTenants(int packageId)
        {
            var res = await Proxies.RenvedorPbx.GetImportablePbxTenantsAsync(packageId);
            return WebMapper.ToArray(res, WebMapper.ToPbxTenantUi);
        }

        [HttpPost]
        public async Task<PbxTenantUi> AddPbxTenant(int packageId, PbxTenantEditUi tenant)
        {
            // The edit model is mapped to the service type, and that same object is sent to the
            // add call and used to build the response.
            var esTenant = WebMapper.ToPbxTenant(tenant);
            var id = await Proxies.RenvedorPbx.AddPbxTenantAsync(packageId, esTenant);
            // The response is built from the mapped request object, not from a fresh read. Apart
            // from Id, its values are what the client sent after mapping. Id is then set from the
            // value that AddPbxTenantAsync returned.
            var result = WebMapper.ToPbxTenantUi(esTenant);
            result.Id = id;
            return result;
        }

        [HttpPost]
        public async Task UpdatePbxTenant(int packageId, PbxTenantEditUi tenant)
        {
            // Nothing comes back from an update. A client that needs the stored state must call
            // GetPbxTenant afterwards.
            var esTenant = WebMapper.ToPbxTenant(tenant);
            await Proxies.RenvedorPbx.UpdatePbxTenantAsync(packageId, esTenant);
        }

        [HttpPost]
        public async Task DeletePbxTenant(int packageId, int tenantId)
        {
            await Proxies.RenvedorPbx.DeletePbxTenantAsync(packageId, tenantId);
        }

        [HttpPost]
        public async Task ImportPbxTenant(int packageId, string tenantCode)
        {
            await Proxies.RenvedorPbx.ImportPbxTenantAsync(packageId, tenantCode);
        }

        [HttpPost]
        public async Task<bool> CanImport()
        {
            // The current user is fetched for each call, so a role or permission change takes
            // effect on the next request.
            var user = await AuthorizedUser.GetUser();
            var isSysAdmin = user.Role == EnterpriseServer.Base.Users.UserRole.Administrator;
            // Both conditions must hold for a true result. Because && short-circuits, HasPerm is
            // never awaited for a non-Administrator. A non-admin gets false with no permission
            // lookup. An admin without CanRead on that permission also gets false.
            return isSysAdmin && await _peerRoleService.HasPerm(user, PeerPerm.Vo_PS_09_QW, RoleAccessTypeUi.CanRead, false);
        }

        [HttpPost]
        public async Task<PbxAvailableOrgUi[]> GetAvailableOrgsForTenant(int packageId, int? currentTenantId)
        {
            // currentTenantId is nullable and passed unchanged, so the meaning of null versus a
            // tenant id is decided behind the proxy.
            var res = await Proxies.RenvedorPbx.GetAvailableOrgsForTenantAsync(packageId, currentTenantId);
            return WebMapper.ToArray(res, WebMapper.ToPbxAvailableOrgUi);
        }

        [HttpPost]
        public async Task<PbxTeamsAppUi> GetTeamsApp(int packageId, int pbxTenantId)
        {
            var res = await Proxies.RenvedorPbx.GetTeamsAppAsync(packageId, pbxTenantId);
            // Like GetPbxTenant, a missing Teams app yields null rather than a mapped object.
            return res == null ? null : WebMapper.ToPbxTeamsAppUi(res);
        }

        [HttpPost]
        public async Task<PbxTeamsAppUi> CreateTeamsApp(int packageId, int pbxTenantId)
        {
            var res = await Proxies.RenvedorPbx.CreateTeamsAppAsync(packageId, pbxTenantId);
            return WebMapper.ToPbxTeamsAppUi(res);
        }

        [HttpPost]
        public async Task<PbxTeamsAppUi> LinkExistingTeamsApp(int packageId, int pbxTenantId, PbxTeamsAppLinkRequestUi request)
        {
            // ClientId and ClientSecret are read from the request before the proxy is called, so
            // request must be non-null. Unlike the other Teams app calls, this one carries
            // caller-supplied values.
            var res = await Proxies.RenvedorPbx.LinkExistingTeamsAppAsync(packageId, pbxTenantId, request.ClientId, request.ClientSecret);
            return WebMapper.ToPbxTeamsAppUi(res);
        }

        [HttpPost]
        public async Task UnlinkTeamsApp(int packageId, int pbxTenantId)
        {
            await Proxies.RenvedorPbx.UnlinkTeamsAppAsync(packageId, pbxTenantId);
        }

        [HttpPost]
        public async Task<PbxTeamsAppUi> RotateTeamsApp(int packageId, int pbxTenantId)
        {
            var res = await Proxies.RenvedorPbx.RotateTeamsAppAsync(packageId, pbxTenantId);
            return WebMapper.ToPbxTeamsAppUi(res);
        }

        [HttpPost]
        public async Task<bool> IsOrgLinkedToPbxTenant(int packageId, int orgItemId)
        {
            // The proxy's boolean is returned as is, with no mapping.
            return await Proxies.RenvedorPbx.IsOrgLinkedToPbxTenantAsync(packageId, orgItemId);
        }

        [HttpPost]
        public async Task<PbxUserExtensionUi[]> GetUserExtensions(int packageId, int accountId)
        {
            var res = await Proxies.RenvedorPbx.GetUserExtensionsAsync(packageId, accountId);
            return WebMapper.ToArray(res, WebMapper.ToPbxUserExtensionUi);
        }

        [HttpPost]
        public async Task<RenvedorExtensionUi[]> GetAvailableExtensionsForUser(int packageId, int orgItemId)
        {
            var res = await Proxies.RenvedorPbx.GetAvailableExtensionsForUserAsync(packageId, orgItemId);
            return WebMapper.ToArray(res, WebMapper.ToRenvedorExtensionUi);
        }

        [HttpPost]
        public async Task<PbxUserExtensionUi> LinkUserExtension(int packageId, int accountId, int orgItemId, int renvedorExtensionId)
        {
            // Linking takes both the account and the organization item. Unlinking further down
            // identifies the link by account and extension id only.
            var res = await Proxies.RenvedorPbx.LinkUserExtensionAsync(packageId, accountId, orgItemId, renvedorExtensionId);
            return WebMapper.ToPbxUserExtensionUi(res);
        }

        [HttpPost]
        public async Task UnlinkUserExtension(int packageId, int accountId, int renvedorExtensionId)
        {
            await Proxies.RenvedorPbx.UnlinkUserExtensionAsync(packageId, accountId, renvedorExtensionId);
        }

        [HttpPost]
        public async Task<PbxTenantExtensionStatsUi> GetTenantExtensionStats(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.GetTenantExtensionStatsAsync(packageId, tenantId);
            return WebMapper.ToPbxTenantExtensionStatsUi(res);
        }

        [HttpPost]
        public async Task<PbxLinkedExtensionUi[]> GetLinkedExtensions(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.GetLinkedExtensionsAsync(packageId, tenantId);
            return WebMapper.ToArray(res, WebMapper.ToPbxLinkedExtensionUi);
        }

        [HttpPost]
        public async Task<PbxUnlinkedExtensionUi[]> GetUnlinkedExtensions(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.GetUnlinkedExtensionsAsync(packageId, tenantId);
            return WebMapper.ToArray(res, WebMapper.ToPbxUnlinkedExtensionUi);
        }

        [HttpPost]
        public async Task<PbxBulkLinkResultUi> BulkLinkExtensions(int packageId, int tenantId, PbxExtensionLinkRequestUi[] requests)
        {
            // This conversion runs the other way from the rest: the incoming UI requests are
            // converted item by item into service requests before the bulk call.
            var esRequests = WebMapper.ToArray(requests, WebMapper.ToPbxExtensionLinkRequest);
            var res = await Proxies.RenvedorPbx.BulkLinkExtensionsAsync(packageId, tenantId, esRequests);
            // The bulk result type is mapped as one object rather than as an array. It is the
            // response's own type that represents per-item outcomes, not an array returned by this
            // action.
            return WebMapper.ToPbxBulkLinkResultUi(res);
        }

        [HttpPost]
        public async Task<PbxUserPickerUi[]> GetTenantOrgUsers(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.GetTenantOrgUsersAsync(packageId, tenantId);
            return WebMapper.ToArray(res, WebMapper.ToPbxUserPickerUi);
        }

        [HttpPost]
        public async Task<PbxBulkUnlinkResultUi> BulkUnlinkExtensions(int packageId, int tenantId, int[] renvedorExtensionIds)
        {
            // The extension ids go to the proxy unchanged as an int array. The bulk delete below
            // takes the same shape but returns its own result type.
            var res = await Proxies.RenvedorPbx.BulkUnlinkExtensionsAsync(packageId, tenantId, renvedorExtensionIds);
            return WebMapper.ToPbxBulkUnlinkResultUi(res);
        }

        [HttpPost]
        public async Task<PbxBulkDeleteResultUi> BulkDeleteExtensions(int packageId, int tenantId, int[] renvedorExtensionIds)
        {
            var res = await Proxies.RenvedorPbx.BulkDeleteExtensionsAsync(packageId, tenantId, renvedorExtensionIds);
            return WebMapper.ToPbxBulkDeleteResultUi(res);
        }

        [HttpPost]
        public async Task<PbxMisconfiguredExtensionUi[]> GetMisconfiguredExtensions(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.GetMisconfiguredExtensionsAsync(packageId, tenantId);
            return WebMapper.ToArray(res, WebMapper.ToPbxMisconfiguredExtensionUi);
        }

        [HttpPost]
        public async Task<PbxTenantVoicePoliciesStatusUi> GetTenantVoicePoliciesStatus(int packageId, int tenantId)
        {
            // Status is mapped once here. The create, ensure and link actions below return the
            // same status type, so a client can refresh its view from each step's response.
            var res = await Proxies.RenvedorPbx.GetTenantVoicePoliciesStatusAsync(packageId, tenantId);
            return WebMapper.ToPbxTenantVoicePoliciesStatusUi(res);
        }

        [HttpPost]
        public async Task<PbxVoicePolicyPickerUi[]> ListTenantPstnGateways(int packageId, int tenantId)
        {
            // Gateways, routes and routing policies are all mapped to the same picker type,
            // PbxVoicePolicyPickerUi, so one UI element can list any of them.
            var res = await Proxies.RenvedorPbx.ListTenantPstnGatewaysAsync(packageId, tenantId);
            return WebMapper.ToArray(res, WebMapper.ToPbxVoicePolicyPickerUi);
        }

        [HttpPost]
        public async Task<PbxVoicePolicyPickerUi[]> ListTenantVoiceRoutes(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.ListTenantVoiceRoutesAsync(packageId, tenantId);
            return WebMapper.ToArray(res, WebMapper.ToPbxVoicePolicyPickerUi);
        }

        [HttpPost]
        public async Task<PbxVoicePolicyPickerUi[]> ListTenantVoiceRoutingPolicies(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.ListTenantVoiceRoutingPoliciesAsync(packageId, tenantId);
            return WebMapper.ToArray(res, WebMapper.ToPbxVoicePolicyPickerUi);
        }

        [HttpPost]
        public async Task<PbxTenantVoicePoliciesStatusUi> CreatePstnGateway(int packageId, int tenantId)
        {
            // Creating a gateway returns the whole voice policy status rather than just the new
            // gateway.
            var res = await Proxies.RenvedorPbx.CreatePstnGatewayAsync(packageId, tenantId);
            return WebMapper.ToPbxTenantVoicePoliciesStatusUi(res);
        }

        [HttpPost]
        public async Task<PbxTenantVoicePoliciesStatusUi> EnsurePstnUsage(int packageId, int tenantId)
        {
            // Like the create actions, this returns the full status type after the call.
            var res = await Proxies.RenvedorPbx.EnsurePstnUsageAsync(packageId, tenantId);
            return WebMapper.ToPbxTenantVoicePoliciesStatusUi(res);
        }

        [HttpPost]
        public async Task<PbxTenantVoicePoliciesStatusUi> CreateVoiceRoute(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.CreateVoiceRouteAsync(packageId, tenantId);
            return WebMapper.ToPbxTenantVoicePoliciesStatusUi(res);
        }

        [HttpPost]
        public async Task<PbxTenantVoicePoliciesStatusUi> CreateVoiceRoutingPolicy(int packageId, int tenantId)
        {
            var res = await Proxies.RenvedorPbx.CreateVoiceRoutingPolicyAsync(packageId, tenantId);
            return WebMapper.ToPbxTenantVoicePoliciesStatusUi(res);
        }

        [HttpPost]
        public async Task<PbxTenantVoicePoliciesStatusUi> LinkExistingVoicePolicies(int packageId, int tenantId,
            string pstnGatewayIdentity, string voiceRouteIdentity, string voiceRoutingPolicyIdentity)
        {
            // The three identity strings are passed through unchanged. Which existing objects they
            // pick out is decided behind the proxy.
            var res = await Proxies.RenvedorPbx.LinkExistingVoicePoliciesAsync(packageId, tenantId,
                pstnGatewayIdentity, voiceRouteIdentity, voiceRoutingPolicyIdentity);
            return WebMapper.ToPbxTenantVoicePoliciesStatusUi(res);
        }
    }
}
