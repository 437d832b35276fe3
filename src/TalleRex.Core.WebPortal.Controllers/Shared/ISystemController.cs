namespace TalleRex.Core.WebPortal.Controllers.Shared
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings;
    using TalleRex.Core.WebPortal.Dto.Shared;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's SystemController, called by the client through its proxy.
    /// </summary>
    public interface ISystemController
    {
        Task<MaintenanceModeUi> GetMaintenanceMode(String pageUrl);

        Task<String> GetRegionalCountry();

        Task<String> GetPartnerOrganization();

        Task<Boolean?> GetIsAllowResellerToCreateCustomPlans();

        Task<Boolean> GetIsAllowResellerToEditTemplates();

        Task<Boolean> IsTwilioEnabled();

        Task<System.Globalization.CultureInfo[]> GetSystemLanguages();

        Task<System.Globalization.CultureInfo[]> GetSystemCultures();

        Task<String> GetMachineSid();

        Task<LicenseFileUi> GetCurrentLicense(Boolean includeQuotas, Boolean includeAccountManagementQuotas = false);

        Task<String> GetBillingUrl(String machineSid);

        Task<String> UpdateLicense();

        Task SetLicenseCommonSettings(Boolean autoRenewLicense);

        Task<Boolean> GetLicenseAutoRenewSetting();

        Task UploadLicense(Byte[] file);

        Task DeleteLicense();

        Task RequestFreeLicense(LicenseFileUi model);

        Task<LicenseResult> RequestPremiumLicense(LicenseFileUi model);

        Task<LicenseFileQuotaUi[]> GetAccountManagementQuotas();

        Task<LicenseFileUi> GetExistedLicense();

        Task<Boolean> IsTrialLicenseUsed(String machineSid);

        Task<String> GenerateChatBeaconIntegrationScript(UserUi userInfo);

        Task<Boolean> IsValidPhone(String phone, String countryCode);

        Task<Boolean> IsValidPostalCode(String zip);
    }
}
