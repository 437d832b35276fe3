using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.Providers.Base.PBX;

namespace TalleRex.EnterpriseServer.Code.Providers.PBX;

/// <summary>
/// Server side of the Hercules (Renvedor) PBX: tenants, Teams app, extension links and Teams voice policies of a package.
/// </summary>
public interface IRenvedorPbxServerController
{
    bool TestRenvedorPbxConnection(int serviceId, string serverUrl, string apiKey, bool useExistingApiKey = false);
    List<PbxTenant> GetPbxTenants(int packageId);
    PbxTenant GetPbxTenant(int packageId, int tenantId);
    List<PbxTenant> GetImportablePbxTenants(int packageId);
    int AddPbxTenant(int packageId, PbxTenant tenant);
    void UpdatePbxTenant(int packageId, PbxTenant tenant);
    void DeletePbxTenant(int packageId, int tenantId);
    void ImportPbxTenant(int packageId, string tenantCode);
    List<PbxAvailableOrg> GetAvailableOrgsForTenant(int packageId, int? excludeTenantId);
    PbxTeamsAppInfo GetTeamsApp(int packageId, int pbxTenantId);
    PbxTeamsAppInfo CreateTeamsApp(int packageId, int pbxTenantId);
    PbxTeamsAppInfo LinkExistingTeamsApp(int packageId, int pbxTenantId, string clientId, string clientSecret);
    void UnlinkTeamsApp(int packageId, int pbxTenantId);
    PbxTeamsAppInfo RotateTeamsApp(int packageId, int pbxTenantId);
    bool IsOrgLinkedToPbxTenant(int packageId, int orgItemId);
    List<PbxUserExtension> GetUserExtensions(int packageId, int accountId);
    List<RenvedorExtensionInfo> GetAvailableExtensionsForUser(int packageId, int orgItemId);
    PbxUserExtension LinkUserExtension(int packageId, int accountId, int orgItemId, int renvedorExtensionId);
    void UnlinkUserExtension(int packageId, int accountId, int renvedorExtensionId);
    PbxTenantExtensionStats GetTenantExtensionStats(int packageId, int tenantId);
    List<PbxLinkedExtension> GetLinkedExtensions(int packageId, int tenantId);
    List<PbxUnlinkedExtension> GetUnlinkedExtensions(int packageId, int tenantId);
    PbxBulkLinkResult BulkLinkExtensions(int packageId, int tenantId, PbxExtensionLinkRequest[] requests);
    List<PbxUserPicker> GetTenantOrgUsers(int packageId, int tenantId);
    List<PbxMisconfiguredExtension> GetMisconfiguredExtensions(int packageId, int tenantId);
    PbxBulkUnlinkResult BulkUnlinkExtensions(int packageId, int tenantId, int[] renvedorExtensionIds);
    PbxBulkDeleteResult BulkDeleteExtensions(int packageId, int tenantId, int[] renvedorExtensionIds);
    PbxTenantVoicePoliciesStatus GetTenantVoicePoliciesStatus(int packageId, int tenantId);
    List<PbxVoicePolicyPicker> ListTenantPstnGateways(int packageId, int tenantId);
    List<PbxVoicePolicyPicker> ListTenantVoiceRoutes(int packageId, int tenantId);
    List<PbxVoicePolicyPicker> ListTenantVoiceRoutingPolicies(int packageId, int tenantId);
    PbxTenantVoicePoliciesStatus CreatePstnGateway(int packageId, int tenantId);
    PbxTenantVoicePoliciesStatus EnsurePstnUsage(int packageId, int tenantId);
    PbxTenantVoicePoliciesStatus CreateVoiceRoute(int packageId, int tenantId);
    PbxTenantVoicePoliciesStatus CreateVoiceRoutingPolicy(int packageId, int tenantId);
    PbxTenantVoicePoliciesStatus LinkExistingVoicePolicies(int packageId, int tenantId, string pstnGatewayIdentity, string voiceRouteIdentity, string voiceRoutingPolicyIdentity);
}
