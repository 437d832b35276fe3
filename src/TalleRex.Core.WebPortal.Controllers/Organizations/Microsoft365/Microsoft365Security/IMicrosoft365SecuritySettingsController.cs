namespace TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365.Microsoft365Security
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

    /// <summary>
    /// Actions of the WebPortal server's Microsoft365SecuritySettingsController, called by the client through its proxy.
    /// </summary>
    public interface IMicrosoft365SecuritySettingsController
    {
        Task<Microsoft365SecuritySettingsUi> GetSecuritySettings(int orgItemId);

        Task UpdateSecuritySettings(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi);

        Task<bool> SafeLinksSettingsIsConfigured(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi);

        Task SafeLinksSettingsConfigure(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi);

        Task<bool> SafeLinksLicenseExists(int packageId);

        Task<bool> SpamFilteringSettingsIsConfigured(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi);

        Task SpamFilteringSettingsConfigure(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi);

        Task<bool> StandardProtectionSettingsIsConfigured(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi);

        Task StandardProtectionSettingsConfigure(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi);

        Task<bool> StandardProtectionPolicyLicenseExists(int packageId);

        Task<bool> StandardProtectionPolicyInitialized(int orgItemId);
    }
}
