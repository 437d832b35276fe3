namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    /// <summary>
    /// Actions of the WebPortal server's ApplicationsController, called by the client through its proxy.
    /// </summary>
    public interface IApplicationsController
    {
        Task<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi> GetApplication(int? orgItemId, int id);

        Task<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi>> GetApplicationsPaged(int? orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ApplicationsTablePagedFilter filter);

        Task<Dictionary<int, int>> GetApplicationIdsByIntuneAppIds(int? orgItemId, List<int> intuneAppIds);

        Task<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationDeviceUi>> GetApplicationDevicesPaged(int? orgItemId, int applicationId, TalleRex.Core.WebPortal.Dto.Common.TableSearchPagedFilter filter);

        Task<byte[]> ExportApplicationDevices(int? orgItemId, int applicationId);

        Task<byte[]> ExportApplications(int? orgItemId);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi> GetIntuneApp(int? orgItemId, int id);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi>> GetIntuneApps(int? orgItemId);

        Task<int> CreateIntuneApp(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi intuneApp);

        Task UpdateIntuneApp(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi intuneApp);

        Task DeleteIntuneApp(int? orgItemId, int id);

        Task DetachIntuneApp(int? orgItemId, int id);

        Task SyncIntuneApps(int? orgItemId, bool updatedOnly);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneApps(int? orgItemId);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByAccountId(int? orgItemId, int accountId);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByPolicyId(int? orgItemId, int profileId);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetAccountIntuneAppMembershipStatuses(int accountId);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppAccountMembershipStatuses(int? orgItemId, int intuneAppId);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetPolicyIntuneAppMembershipStatuses(int profileId);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppPolicyMembershipStatuses(int? orgItemId, int intuneAppId);

        Task<List<int>> GetAccountIdsByIntuneAppId(int? orgItemId, int intuneAppId);

        Task SaveIntuneAppUsers(int? orgItemId, int intuneAppId, List<int> accountIds);

        Task SaveIntuneAppsForAccount(int? orgItemId, int accountId, List<int> appIds);

        Task SaveIntuneAppPolicies(int? orgItemId, int intuneAppId, List<int> policyIds);

        Task SaveIntuneAppsForPolicy(int? orgItemId, int profileId, List<int> appIds);

        Task<List<int>> GetPolicyIdsByIntuneAppId(int? orgItemId, int intuneAppId);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByDeviceSettingId(int? orgItemId, int settingId);

        Task<List<int>> GetDeviceSettingIdsByIntuneAppId(int? orgItemId, int intuneAppId);

        Task SaveIntuneAppDeviceSettings(int? orgItemId, int intuneAppId, List<int> settingIds);

        Task SaveIntuneAppsForDeviceSetting(int? orgItemId, int settingId, List<int> appIds);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetDeviceSettingIntuneAppMembershipStatuses(int settingId);

        Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppDeviceSettingMembershipStatuses(int? orgItemId, int intuneAppId);

        Task<bool> IsIntuneAppLogoEnabled();

        Task<string> SetIntuneAppLogo(int orgItemId, int intuneAppId, byte[] logo);

        Task<byte[]> GetDefaultIntuneAppLogo(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppTypeUi appType);
    }
}
