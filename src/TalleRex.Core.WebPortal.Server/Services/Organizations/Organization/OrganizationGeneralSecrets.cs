/*
 * Protects organization integration secrets on their way to and from the settings UI. Hide runs
 * before settings are shown: it records whether each secret has a value and then blanks the value
 * itself. PrepareForSave runs on the way back: it copies each UseExisting flag onto the target
 * settings and fills the secret only when the user chose not to keep the existing one. Hide covers
 * six secrets, while PrepareForSave also handles AzureStorageAccountKey and HuntressAccountKey.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public static class OrganizationGeneralSecrets
{
    public static void Hide(OrganizationGeneralSettingsUi ui)
    {
        // Because of |=, a flag that is already true stays true; otherwise it becomes true only
        // when SystemSecrets.Exists reports the current value. The check must come before the
        // blanking on the next line, or it would always see an empty string.
        ui.UseExistingUltimateApiKey |= SystemSecrets.Exists(ui.UltimateApiKey);
        ui.UltimateApiKey = string.Empty;

        ui.UseExistingUltimateApiPassword |= SystemSecrets.Exists(ui.UltimateApiPassword);
        ui.UltimateApiPassword = string.Empty;

        ui.UseExistingGoogleDomainSharedContactsSyncClientSecret |= SystemSecrets.Exists(ui.GoogleDomainSharedContactsSyncClientSecret);
        ui.GoogleDomainSharedContactsSyncClientSecret = string.Empty;

        ui.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken |= SystemSecrets.Exists(ui.GoogleDomainSharedContactsSyncClientRefreshToken);
        ui.GoogleDomainSharedContactsSyncClientRefreshToken = string.Empty;

        ui.UseExistingManageEngineSdpClientSecret |= SystemSecrets.Exists(ui.ManageEngineSdpClientSecret);
        ui.ManageEngineSdpClientSecret = string.Empty;

        ui.UseExistingManageEngineSdpClientRefreshToken |= SystemSecrets.Exists(ui.ManageEngineSdpClientRefreshToken);
        ui.ManageEngineSdpClientRefreshToken = string.Empty;
    }

    public static void PrepareForSave(OrganizationGeneralSettingsUi ui, OrganizationGeneralSettings target)
    {
        // The inner assignment sets the target flag from the UI, and that same value is then
        // passed to Keep. For example, if the UI flag is true, the target flag becomes true and
        // UltimateApiKey becomes null.
        target.UltimateApiKey = Keep(target.UseExistingUltimateApiKey = ui.UseExistingUltimateApiKey, ui.UltimateApiKey);
        target.UltimateApiPassword = Keep(target.UseExistingUltimateApiPassword = ui.UseExistingUltimateApiPassword, ui.UltimateApiPassword);
        target.GoogleDomainSharedContactsSyncClientSecret = Keep(target.UseExistingGoogleDomainSharedContactsSyncClientSecret = ui.UseExistingGoogleDomainSharedContactsSyncClientSecret, ui.GoogleDomainSharedContactsSyncClientSecret);
        target.GoogleDomainSharedContactsSyncClientRefreshToken = Keep(target.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken = ui.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken, ui.GoogleDomainSharedContactsSyncClientRefreshToken);
        target.ManageEngineSdpClientSecret = Keep(target.UseExistingManageEngineSdpClientSecret = ui.UseExistingManageEngineSdpClientSecret, ui.ManageEngineSdpClientSecret);
        target.ManageEngineSdpClientRefreshToken = Keep(target.UseExistingManageEngineSdpClientRefreshToken = ui.UseExistingManageEngineSdpClientRefreshToken, ui.ManageEngineSdpClientRefreshToken);
        target.AzureStorageAccountKey = Keep(target.UseExistingAzureStorageAccountKey = ui.UseExistingAzureStorageAccountKey, ui.AzureStorageAccountKey);
        target.HuntressAccountKey = Keep(target.UseExistingHuntressAccountKey = ui.UseExistingHuntressAccountKey, ui.HuntressAccountKey);
    }

    /// <summary>
    /// Returns null when the existing secret is kept. Otherwise it returns what was typed, and a
    /// missing (null) entry becomes an empty string, so useExisting false with typed null gives "".
    /// </summary>
    private static string Keep(bool useExisting, string typed) => useExisting ? null : typed ?? string.Empty;
}
