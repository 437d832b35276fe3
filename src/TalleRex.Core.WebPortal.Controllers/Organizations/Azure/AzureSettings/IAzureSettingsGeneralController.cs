namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
    using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Shared;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's AzureSettingsGeneralController, called by the client through its proxy.
    /// </summary>
    public interface IAzureSettingsGeneralController
    {
        Task<AzureSettingsModel> BindAzureSettingsStep1(int orgItemId, int packageId, AzureSettingsModel model, UserRoleUi? loggedUserRole, int? loggedUserEffectiveUserId);

        Task<AzureSettingsModel> BindAzureSettingsStep2(int orgItemId, int packageId, AzureSettingsModel model, UserRoleUi? loggedUserRole, int? loggedUserEffectiveUserId);

        Task ChangeOneDriveRetentionPeriod(int orgItemId, int oneDriveRetentionDays);

        Task<AzureSettingsModel> SaveAzureSettings(AzureSettingsModel model, int orgItemId, int? effectiveUserId, int packageId, int userId, UserRoleUi? loggedUserRole);

        Task<AzureSettingsModel> SaveAppPermissionsSettings(AzureSettingsModel model, int orgItemId);

        Task<AzureSettingsModel> CheckAppPermissionsCompliance(AzureSettingsModel model, int orgItemId);

        Task<string> GetAuthProcessStartUrl(AzureSettingsModel model, string mode, int orgItemId, int userId, int packageId);

        Task<ListItem[]?> GetFreeTenants(int orgItemId);

        Task<ListItem[]?> GetFreeTenantDomains(string? freeTenant);

        Task UnbindCustomer(int orgItemId);

        Task AuthProcessFinish(UserRoleUi? loggedUserRole, int? loggedUserEffectiveUserId);

        Task<AzureSettingsModel?> RegenerateTenantApp(AzureSettingsModel model, int orgItemId);

        Task<AzureSettingsModel?> RegenerateTenantAppReadOnly(AzureSettingsModel model, int orgItemId);

        Task<bool> CheckIsExternalTenant(int orgItemId, int? loggedUserEffectiveUserId);

        Task RegisterTenantApp(int orgItemId);

        Task CreateCustomerPostProcessing(int orgItemId, string emailForSendCustomerAgreement, int userId);

        Task<OrganizationSecurityGroupUi[]?> GetAllO365SecurityGroups(int orgItemId);

        Task<DirectoryRoleUi[]?> GetAllO365DirectoryRoles(int orgItemId);

        Task SendPartnerInvitation(int orgItemId);

        Task ResetDeltaLink(int orgItemId);

        Task<string[]> GetGdapPolicyNames();

        Task<string?> GetBprtAuthStartUrl(int orgItemId, int packageId, int userId);

        Task GenerateBprt(int orgItemId, string sessionKey, string redirectUri, int expirationDays = 180);

        Task<AzureSettingsModelBulkTokenUi?> RunBprtHealthChecks(int orgItemId);

        Task RepairBprtCaPolicyExclusions(int orgItemId);

        Task RepairDeviceJoinQuota(int orgItemId);

        Task RepairWcdAppConsent(int orgItemId);

        Task<byte[]?> DownloadBprtProvisioningPackage(int orgItemId);
    }
}
