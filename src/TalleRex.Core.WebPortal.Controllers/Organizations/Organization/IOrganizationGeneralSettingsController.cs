namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
    using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

    /// <summary>
    /// Actions of the WebPortal server's OrganizationGeneralSettingsController, called by the client through its proxy.
    /// </summary>
    public interface IOrganizationGeneralSettingsController
    {
        Task<OrganizationGeneralSettingsUi> GetOrganizationGeneralSettings(int orgItemId, int packageId);

        Task UpdateOrganizationGeneralSettings(int orgItemId, OrganizationGeneralSettingsUi generalSettingsUi);

        Task<AzureResourceDropdownItem[]?> GetTenantAzureStorageAccountResources(int orgItemId);

        Task<DestinationOrgDropdownItem[]> GetMigrationOrganizations(int packageId, int currentOrgItemId);

        Task<string?> GetMigrationSourceOrganizationName(int currentOrgItemId);

        Task<ScheduleInfoUi[]> GetSchedulesByTaskId(string taskId, int packageId);

        Task<int> SetCustomerSnapshotReportTask(int? scheduleId, string recipients, int packageId, string organizationId, int dayOfMonth, bool sendNow, int[] notificationGroupIds);

        Task SetAzureAppsReportSchedule(bool enabled, int? scheduleId, int packageId, int orgItemId, string emailToNotify, int[] notificationGroupIds, int? dayOfWeek, bool sendNow);

        Task<string?> GetManageEngineSdpAuthorizationUrl(int userId, int packageId, int orgItemId, OrganizationGeneralSettingsUi settings);

        Task ManageEngineSdpAuthorizationProcessFinish(int orgItemId, string authSessionKey);

        Task<ManageEngineSdpRefreshTokenState?> GetManageEngineSdpRefreshTokenState(int orgItemId);

        Task<string?> GetGoogleApiAuthorizationUrl(int userId, int packageId, int orgItemId, OrganizationGeneralSettingsUi settings);

        Task GoogleApiAuthorizationProcessFinish(int orgItemId, string authSessionKey);

        Task<GoogleApiRefreshTokenState?> GetGoogleApiRefreshTokenState(int orgItemId);
    }
}
