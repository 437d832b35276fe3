using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.EnterpriseServer.Code.Providers.PBX;
using TalleRex.Providers.Base.PBX;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esRenvedorPbx: passes each call on to the PBX server controller.
    /// </summary>
    public class esRenvedorPbxController
    {
        private readonly IRenvedorPbxServerController _pbxController;

        public esRenvedorPbxController(IRenvedorPbxServerController pbxController)
        {
            _pbxController = pbxController;
        }

        public bool TestRenvedorPbxConnection(int serviceId, string serverUrl, string apiKey, bool useExistingApiKey = false)
        {
            return _pbxController.TestRenvedorPbxConnection(serviceId, serverUrl, apiKey, useExistingApiKey);
        }

        public List<PbxTenant> GetPbxTenants(int packageId)
        {
            return _pbxController.GetPbxTenants(packageId);
        }

        public PbxTenant GetPbxTenant(int packageId, int tenantId)
        {
            return _pbxController.GetPbxTenant(packageId, tenantId);
        }

        public List<PbxTenant> GetImportablePbxTenants(int packageId)
        {
            return _pbxController.GetImportablePbxTenants(packageId);
        }

        public int AddPbxTenant(int packageId, PbxTenant tenant)
        {
            return _pbxController.AddPbxTenant(packageId, tenant);
        }

        public void UpdatePbxTenant(int packageId, PbxTenant tenant)
        {
            _pbxController.UpdatePbxTenant(packageId, tenant);
        }

        public void DeletePbxTenant(int packageId, int tenantId)
        {
            _pbxController.DeletePbxTenant(packageId, tenantId);
        }

        public void ImportPbxTenant(int packageId, string tenantCode)
        {
            _pbxController.ImportPbxTenant(packageId, tenantCode);
        }

        public List<PbxAvailableOrg> GetAvailableOrgsForTenant(int packageId, int? excludeTenantId)
        {
            return _pbxController.GetAvailableOrgsForTenant(packageId, excludeTenantId);
        }

        public PbxTeamsAppInfo GetTeamsApp(int packageId, int pbxTenantId)
        {
            return _pbxController.GetTeamsApp(packageId, pbxTenantId);
        }

        public PbxTeamsAppInfo CreateTeamsApp(int packageId, int pbxTenantId)
        {
            return _pbxController.CreateTeamsApp(packageId, pbxTenantId);
        }

        public PbxTeamsAppInfo LinkExistingTeamsApp(int packageId, int pbxTenantId, string clientId, string clientSecret)
        {
            return _pbxController.LinkExistingTeamsApp(packageId, pbxTenantId, clientId, clientSecret);
        }

        public void UnlinkTeamsApp(int packageId, int pbxTenantId)
        {
            _pbxController.UnlinkTeamsApp(packageId, pbxTenantId);
        }

        public PbxTeamsAppInfo RotateTeamsApp(int packageId, int pbxTenantId)
        {
            return _pbxController.RotateTeamsApp(packageId, pbxTenantId);
        }

        public bool IsOrgLinkedToPbxTenant(int packageId, int orgItemId)
        {
            return _pbxController.IsOrgLinkedToPbxTenant(packageId, orgItemId);
        }

        public List<PbxUserExtension> GetUserExtensions(int packageId, int accountId)
        {
            return _pbxController.GetUserExtensions(packageId, accountId);
        }

        public List<RenvedorExtensionInfo> GetAvailableExtensionsForUser(int packageId, int orgItemId)
        {
            return _pbxController.GetAvailableExtensionsForUser(packageId, orgItemId);
        }

        public PbxUserExtension LinkUserExtension(int packageId, int accountId, int orgItemId, int renvedorExtensionId)
        {
            return _pbxController.LinkUserExtension(packageId, accountId, orgItemId, renvedorExtensionId);
        }

        public void UnlinkUserExtension(int packageId, int accountId, int renvedorExtensionId)
        {
            _pbxController.UnlinkUserExtension(packageId, accountId, renvedorExtensionId);
        }

        public PbxTenantExtensionStats GetTenantExtensionStats(int packageId, int tenantId)
        {
            return _pbxController.GetTenantExtensionStats(packageId, tenantId);
        }

        public List<PbxLinkedExtension> GetLinkedExtensions(int packageId, int tenantId)
        {
            return _pbxController.GetLinkedExtensions(packageId, tenantId);
        }

        public List<PbxUnlinkedExtension> GetUnlinkedExtensions(int packageId, int tenantId)
        {
            return _pbxController.GetUnlinkedExtensions(packageId, tenantId);
        }

        public PbxBulkLinkResult BulkLinkExtensions(int packageId, int tenantId, PbxExtensionLinkRequest[] requests)
        {
            return _pbxController.BulkLinkExtensions(packageId, tenantId, requests);
        }

        public List<PbxUserPicker> GetTenantOrgUsers(int packageId, int tenantId)
        {
            return _pbxController.GetTenantOrgUsers(packageId, tenantId);
        }

        public List<PbxMisconfiguredExtension> GetMisconfiguredExtensions(int packageId, int tenantId)
        {
            return _pbxController.GetMisconfiguredExtensions(packageId, tenantId);
        }

        public PbxBulkUnlinkResult BulkUnlinkExtensions(int packageId, int tenantId, int[] renvedorExtensionIds)
        {
            return _pbxController.BulkUnlinkExtensions(packageId, tenantId, renvedorExtensionIds);
        }

        public PbxBulkDeleteResult BulkDeleteExtensions(int packageId, int tenantId, int[] renvedorExtensionIds)
        {
            return _pbxController.BulkDeleteExtensions(packageId, tenantId, renvedorExtensionIds);
        }

        public PbxTenantVoicePoliciesStatus GetTenantVoicePoliciesStatus(int packageId, int tenantId)
        {
            return _pbxController.GetTenantVoicePoliciesStatus(packageId, tenantId);
        }

        public List<PbxVoicePolicyPicker> ListTenantPstnGateways(int packageId, int tenantId)
        {
            return _pbxController.ListTenantPstnGateways(packageId, tenantId);
        }

        public List<PbxVoicePolicyPicker> ListTenantVoiceRoutes(int packageId, int tenantId)
        {
            return _pbxController.ListTenantVoiceRoutes(packageId, tenantId);
        }

        public List<PbxVoicePolicyPicker> ListTenantVoiceRoutingPolicies(int packageId, int tenantId)
        {
            return _pbxController.ListTenantVoiceRoutingPolicies(packageId, tenantId);
        }

        public PbxTenantVoicePoliciesStatus CreatePstnGateway(int packageId, int tenantId)
        {
            return _pbxController.CreatePstnGateway(packageId, tenantId);
        }

        public PbxTenantVoicePoliciesStatus EnsurePstnUsage(int packageId, int tenantId)
        {
            return _pbxController.EnsurePstnUsage(packageId, tenantId);
        }

        public PbxTenantVoicePoliciesStatus CreateVoiceRoute(int packageId, int tenantId)
        {
            return _pbxController.CreateVoiceRoute(packageId, tenantId);
        }

        public PbxTenantVoicePoliciesStatus CreateVoiceRoutingPolicy(int packageId, int tenantId)
        {
            return _pbxController.CreateVoiceRoutingPolicy(packageId, tenantId);
        }

        public PbxTenantVoicePoliciesStatus LinkExistingVoicePolicies(int packageId, int tenantId, string pstnGatewayIdentity, string voiceRouteIdentity, string voiceRoutingPolicyIdentity)
        {
            return _pbxController.LinkExistingVoicePolicies(packageId, tenantId, pstnGatewayIdentity, voiceRouteIdentity, voiceRoutingPolicyIdentity);
        }
    }
}
