namespace TalleRex.Core.WebPortal.Controllers.Voice
{

    using TalleRex.Core.WebPortal.Dto.Voice;

    /// <summary>
    /// Actions of the WebPortal server's VoicePbxController, called by the client through its proxy.
    /// </summary>
    public interface IVoicePbxController
    {
        Task<PbxTenantUi[]> GetPbxTenants(int packageId);

        Task<PbxTenantUi> GetPbxTenant(int packageId, int tenantId);

        Task<PbxTenantUi[]> GetImportablePbxTenants(int packageId);

        Task<PbxTenantUi> AddPbxTenant(int packageId, PbxTenantEditUi tenant);

        Task UpdatePbxTenant(int packageId, PbxTenantEditUi tenant);

        Task DeletePbxTenant(int packageId, int tenantId);

        Task ImportPbxTenant(int packageId, string tenantCode);

        Task<bool> CanImport();

        Task<PbxAvailableOrgUi[]> GetAvailableOrgsForTenant(int packageId, int? currentTenantId);

        Task<PbxTeamsAppUi> GetTeamsApp(int packageId, int pbxTenantId);

        Task<PbxTeamsAppUi> CreateTeamsApp(int packageId, int pbxTenantId);

        Task<PbxTeamsAppUi> LinkExistingTeamsApp(int packageId, int pbxTenantId, PbxTeamsAppLinkRequestUi request);

        Task UnlinkTeamsApp(int packageId, int pbxTenantId);

        Task<PbxTeamsAppUi> RotateTeamsApp(int packageId, int pbxTenantId);

        Task<bool> IsOrgLinkedToPbxTenant(int packageId, int orgItemId);

        Task<PbxUserExtensionUi[]> GetUserExtensions(int packageId, int accountId);

        Task<RenvedorExtensionUi[]> GetAvailableExtensionsForUser(int packageId, int orgItemId);

        Task<PbxUserExtensionUi> LinkUserExtension(int packageId, int accountId, int orgItemId, int renvedorExtensionId);

        Task UnlinkUserExtension(int packageId, int accountId, int renvedorExtensionId);

        Task<PbxTenantExtensionStatsUi> GetTenantExtensionStats(int packageId, int tenantId);

        Task<PbxLinkedExtensionUi[]> GetLinkedExtensions(int packageId, int tenantId);

        Task<PbxUnlinkedExtensionUi[]> GetUnlinkedExtensions(int packageId, int tenantId);

        Task<PbxBulkLinkResultUi> BulkLinkExtensions(int packageId, int tenantId, PbxExtensionLinkRequestUi[] requests);

        Task<PbxUserPickerUi[]> GetTenantOrgUsers(int packageId, int tenantId);

        Task<PbxBulkUnlinkResultUi> BulkUnlinkExtensions(int packageId, int tenantId, int[] renvedorExtensionIds);

        Task<PbxBulkDeleteResultUi> BulkDeleteExtensions(int packageId, int tenantId, int[] renvedorExtensionIds);

        Task<PbxMisconfiguredExtensionUi[]> GetMisconfiguredExtensions(int packageId, int tenantId);

        Task<PbxTenantVoicePoliciesStatusUi> GetTenantVoicePoliciesStatus(int packageId, int tenantId);

        Task<PbxVoicePolicyPickerUi[]> ListTenantPstnGateways(int packageId, int tenantId);

        Task<PbxVoicePolicyPickerUi[]> ListTenantVoiceRoutes(int packageId, int tenantId);

        Task<PbxVoicePolicyPickerUi[]> ListTenantVoiceRoutingPolicies(int packageId, int tenantId);

        Task<PbxTenantVoicePoliciesStatusUi> CreatePstnGateway(int packageId, int tenantId);

        Task<PbxTenantVoicePoliciesStatusUi> EnsurePstnUsage(int packageId, int tenantId);

        Task<PbxTenantVoicePoliciesStatusUi> CreateVoiceRoute(int packageId, int tenantId);

        Task<PbxTenantVoicePoliciesStatusUi> CreateVoiceRoutingPolicy(int packageId, int tenantId);

        Task<PbxTenantVoicePoliciesStatusUi> LinkExistingVoicePolicies(int packageId, int tenantId, string? pstnGatewayIdentity, string? voiceRouteIdentity, string? voiceRoutingPolicyIdentity);
    }
}
