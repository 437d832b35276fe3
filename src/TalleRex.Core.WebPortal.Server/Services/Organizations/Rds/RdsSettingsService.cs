/*
 * Reads and writes the settings of a Remote Desktop collection through the RDS and Organizations
 * proxies, converting between stored data and the editing models used by the portal.
 * User-experience options are kept as a named list of server settings under the key
 * "Collection-{id}-Settings", with the collection id also passed as the server id; each entry
 * carries a value plus per-role apply flags that are mapped to and from flag enums. Collection
 * server settings fall back to the owner's RDS policy defaults when none are stored. Client
 * settings are kept as custom settings keyed by code. When saving server settings hits a Group
 * Policy conflict, the two audio entries are reset before a warning is raised.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Providers.Base.RemoteDesktopServices;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Rds;

public class RdsSettingsService : IScopedService
{
    private readonly IProxyProvider _proxies;
    private readonly PackageContextService _packageContextService;

    /// <summary>
    /// Source of RDS policy defaults, used only when a collection has no stored server settings.
    /// </summary>
    private IRdsPoliciesController _rdsPoliciesController { get; set; }

    public RdsSettingsService(
        IProxyProvider proxies,
        PackageContextService packageContextService,
        IRdsPoliciesController rdsPoliciesController)
    {
        _proxies = proxies;
        _packageContextService = packageContextService;
        _rdsPoliciesController = rdsPoliciesController;
    }

    /// <summary>
    /// Starts from a model holding only the collection id, so each option the stored list lacks
    /// stays at its default value.
    /// </summary>
    public async Task<EditCollectionUserExperienceUi> GetUserExperienceSettings(int collectionId)
    {
        var result = new EditCollectionUserExperienceUi { CollectionId = collectionId };

        // The settings name must match the one used by UpdateUserExperienceSettings and
        // ResetGPOSettings, or reads and writes go to different lists.
        var serverSettings = await _proxies.RDS.GetRdsServerSettingsAsync(
            serverId: collectionId,
            settingsName: $"Collection-{collectionId}-Settings");

        // With nothing stored, the model is returned with only CollectionId filled in.
        if (serverSettings is null || serverSettings.Settings.Any() is false)
        {
            return result;
        }

        // Each helper looks up one property by name and does nothing when it is absent. The flag
        // helpers add roles onto the property's current value, so each target property should be
        // filled by one call only.
        SetLockscreenTimeoutSettings(result, serverSettings);
        SetDriveSpaceThresholdSettings(result, serverSettings);
        SetMyComputerRestrictedDrivesSettings(result, serverSettings);
        SetRdsUserRoleFlags(() => result.RemoveRunCommandFor, serverSettings, "RemoveRunCommand");
        SetRdsUserRoleFlags(() => result.RemovePowershellCommandFor, serverSettings, "RemovePowershellCommand");
        SetRdsUserRoleFlags(() => result.RemoveShutdownAndRestartFor, serverSettings, "RemoveShutdownRestart");
        SetRdsUserRoleFlags(() => result.DisableTaskManagerFor, serverSettings, "DisableTaskManager");
        SetRdsUserRoleFlags(() => result.DisableChangeDesktopFor, serverSettings, "ChangingDesktopDisabled");
        SetRdsUserRoleFlags(() => result.DisableScreenSaverFor, serverSettings, "ScreenSaverDisabled");
        SetRdsUserRoleFlags(() => result.ViewSessionWithoutPermissionFor, serverSettings, "RDSViewWithoutPermission");
        SetRdsUserRoleFlags(() => result.ControlSessionWithoutPermissionFor, serverSettings, "RDSControlWithoutPermission");
        SetRdsUserRoleFlags(() => result.DisableCmdFor, serverSettings, "DisableCMD");
        SetRdsUserRoleFlags(() => result.RedirectOnlyDefaultPrinterFor, serverSettings, "RedirectOnlyDefaultClientPrinter");
        // Device options are read in reverse: a stored value of "0" for a "fDisable..." property
        // means the feature is allowed for the computer.
        SetRdsDeviceRoleFlags(() => result.AllowAudioVideoPlaybackFor, serverSettings, "fDisableCAM");
        SetRdsDeviceRoleFlags(() => result.AllowAudioRecordingFor, serverSettings, "fDisableAudioCapture");

        return result;
    }

    /// <summary>
    /// Rebuilds the whole list of 15 entries from the model and sends it in one update. Any stored
    /// property not listed here is not part of the new list.
    /// </summary>
    public async Task UpdateUserExperienceSettings(EditCollectionUserExperienceUi model)
    {
        var newSetting = new RdsServerSettings();
        // Role-based entries carry the role choice only in the two apply flags, and most leave
        // PropertyValue empty. Lock screen timeout and HideCDrive also carry a value.
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "LockScreenTimeout", PropertyValue = model.ScreenSaverTimeOut, ApplyAdministrators = model.ScreenSaverTimeOutFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.ScreenSaverTimeOutFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "RedirectOnlyDefaultClientPrinter", PropertyValue = string.Empty, ApplyAdministrators = model.RedirectOnlyDefaultPrinterFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.RedirectOnlyDefaultPrinterFor.HasFlag(RdsUserRoleUi.Users) });
        // Device entries store "0" when the Computer flag is set and "1" otherwise, with both
        // apply flags false; SetRdsDeviceRoleFlags reads this back by testing for "0".
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "fDisableAudioCapture", PropertyValue = model.AllowAudioRecordingFor.HasFlag(RdsDeviceRoleUi.Computer) ? "0" : "1", ApplyAdministrators = false, ApplyUsers = false });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "fDisableCAM", PropertyValue = model.AllowAudioVideoPlaybackFor.HasFlag(RdsDeviceRoleUi.Computer) ? "0" : "1", ApplyAdministrators = false, ApplyUsers = false });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "RemoveRunCommand", PropertyValue = string.Empty, ApplyAdministrators = model.RemoveRunCommandFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.RemoveRunCommandFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "RemovePowershellCommand", PropertyValue = string.Empty, ApplyAdministrators = model.RemovePowershellCommandFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.RemovePowershellCommandFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "HideCDrive", PropertyValue = model.RestrictDrivesMyComputer, ApplyAdministrators = model.RestrictDrivesMyComputerFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.RestrictDrivesMyComputerFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "RemoveShutdownRestart", PropertyValue = string.Empty, ApplyAdministrators = model.RemoveShutdownAndRestartFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.RemoveShutdownAndRestartFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "DisableTaskManager", PropertyValue = string.Empty, ApplyAdministrators = model.DisableTaskManagerFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.DisableTaskManagerFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "ChangingDesktopDisabled", PropertyValue = string.Empty, ApplyAdministrators = model.DisableChangeDesktopFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.DisableChangeDesktopFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "ScreenSaverDisabled", PropertyValue = string.Empty, ApplyAdministrators = model.DisableScreenSaverFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.DisableScreenSaverFor.HasFlag(RdsUserRoleUi.Users) });
        // The drive space threshold is always applied to both administrators and users, so the
        // read side takes only its value and no role flags.
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "DriveSpaceThreshold", PropertyValue = model.DriveSpaceThreshold, ApplyAdministrators = true, ApplyUsers = true });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "RDSViewWithoutPermission", PropertyValue = string.Empty, ApplyAdministrators = model.ViewSessionWithoutPermissionFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.ViewSessionWithoutPermissionFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "RDSControlWithoutPermission", PropertyValue = string.Empty, ApplyAdministrators = model.ControlSessionWithoutPermissionFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.ControlSessionWithoutPermissionFor.HasFlag(RdsUserRoleUi.Users) });
        newSetting.Settings.Add(new RdsServerSetting { PropertyName = "DisableCMD", PropertyValue = string.Empty, ApplyAdministrators = model.DisableCmdFor.HasFlag(RdsUserRoleUi.Administrators), ApplyUsers = model.DisableCmdFor.HasFlag(RdsUserRoleUi.Users) });

        var result = await _proxies.RDS.UpdateRdsServerSettingsAsync(
            serverId: model.CollectionId,
            settingsName: $"Collection-{model.CollectionId}-Settings",
            rdsServerSettings: newSetting);

        // The update reports failure through its result, not an exception, so the result is
        // checked and turned into an ApiException here.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Uses the stored collection settings when present; otherwise starts from an empty model and
    /// fills it from the policy defaults of the package owner.
    /// </summary>
    public async Task<RdsCollectionSettingsUi> GetCollectionServerSettings(int orgItemId, int collectionId)
    {
        var result = await _proxies.RDS.GetRdsCollectionSettingsAsync(collectionId);
        var settings = result is not null
            ? result.ToRdsCollectionSettingsUi()
            : new RdsCollectionSettingsUi();

        if (result is null)
        {
            // The defaults are the policy of the user whose space holds the organization.
            var packageContext = await _packageContextService.GetCachedPackageContext((await _proxies.Organizations.GetOrganizationAsync(orgItemId)).PackageId);
            var defaults = await _rdsPoliciesController.GetRdsDefaultsSettings(packageContext.Package.UserId);
            if (defaults is not null)
            {
                // The session limits are read with .Value and cast to int, so a fractional limit
                // loses its fraction.
                settings.DisconnectedSessionLimitMin = (int)defaults.DisconnectedSessionLimit.Value;
                settings.ActiveSessionLimitMin = (int)defaults.ActiveSessionLimit.Value;
                settings.IdleSessionLimitMin = (int)defaults.IdleSessionLimit.Value;
                settings.BrokenConnectionAction = defaults.BrokenConnectionAction;
                settings.AutomaticReconnectionEnabled = defaults.AutomaticReconnectionEnabled;
                settings.TemporaryFoldersDeletedOnExit = defaults.TemporaryFoldersDeletedOnExit;
                settings.TemporaryFoldersPerSession = defaults.TemporaryFoldersPerSession;
                settings.ClientDeviceRedirectionOptions = defaults.RedirectionOptions;
                settings.ClientPrinterAsDefault = defaults.ClientPrinterAsDefault;
                settings.ClientPrinterRedirected = defaults.ClientPrinterRedirected;
                settings.RDEasyPrintDriverEnabled = defaults.EasyPrintDriverEnabled;
                settings.MaxRedirectedMonitors = defaults.MaxRedirectedMonitors;
                // A missing security layer or encryption level becomes the enum's default value.
                settings.SecurityLayer = defaults.SecurityLayer ?? default;
                settings.EncryptionLevel = defaults.EncryptionLevel ?? default;
                settings.AuthenticateUsingNLA = defaults.AuthenticateUsingNla;
            }
        }

        // Both ids are set after either branch, so the returned model always reflects the
        // arguments, whatever the stored data holds.
        settings.RdsCollectionId = collectionId;
        settings.OrgItemId = orgItemId;

        return settings;
    }

    /// <summary>
    /// Loads the collection, replaces its Settings with the converted model and saves it under the
    /// organization item. Every failure in this sequence, including the initial load, leaves as an
    /// ApiException.
    /// </summary>
    public async Task UpdateCollectionServerSettings(RdsCollectionSettingsUi model)
    {
        try
        {
            var collection = await _proxies.RDS.GetRdsCollectionAsync(model.RdsCollectionId);

            var settings = model.ToRdsCollectionSettings();
            collection.Settings = settings;

            await _proxies.RDS.EditRdsCollectionSettingsAsync(model.OrgItemId, collection);
        }
        catch (Exception ex)
        {
            // The server rejects the change when audio playback or recording redirection is set by
            // Group Policy; that case is detected only by matching these message texts.
            if (ex.Message.Contains("property RedirectAVPlayback is configured by using Group Policy") ||
                ex.Message.Contains("property RedirectAudioRecording is configured by using Group Policy"))
            {
                // If this reset fails, its own ApiException leaves the catch block instead of the
                // restart warning below.
                await ResetGPOSettings(model.RdsCollectionId);

                // After a successful reset the caller still gets an exception, carrying a
                // localized warning that the server needs a restart, so the save is reported as
                // not done.
                throw new ApiException(LocalizationHelper.Localize(this, "Warning.GPO_WAS_CHANGED_SERVER_NEED_RESTART"), ex);
            }

            throw new ApiException(LocalizationHelper.Localize(this, "ERROR.RDSCOLLECTIONSETTINGS_NOT_UPDATES"), ex);
        }
    }

    /// <summary>
    /// A null result from the proxy gives an empty dictionary. Two custom settings with the same
    /// Code make ToDictionary throw.
    /// </summary>
    public async Task<EditCollectionClientSettingsUi> GetCollectionClientSettings(int orgItemId, int collectionId)
    {
        var data = await _proxies.RDS.GetRdsCollectionCustomSettingsAsync(collectionId: collectionId);
        var customSettings = (data != null
            ? data.ToArray(s => s.ToRdsCollectionCustomSettingUi())
            : Enumerable.Empty<RdsCollectionCustomSettingUi>())
            .ToDictionary(
                keySelector: x => x.Code,
                elementSelector: x => x);

        return new EditCollectionClientSettingsUi
        {
            OrgItemId = orgItemId,
            CollectionId = collectionId,
            CustomSettings = customSettings,
        };
    }

    /// <summary>
    /// Replaces the collection's custom settings with every entry in the model's dictionary.
    /// </summary>
    public async Task UpdateCollectionClientSettings(EditCollectionClientSettingsUi model)
    {
        var collection = await _proxies.RDS.GetRdsCollectionAsync(model.CollectionId);
        // Select is deferred, so stamping the collection id and normalizing values happen only
        // when the conversion below enumerates the sequence. The changes are made in place on the
        // model's own setting objects.
        var newCustomSettingUi = model.CustomSettings.Select(x =>
        {
            x.Value.RdsCollectionId = model.CollectionId;

            FixClientSettingsStringFormat(x.Value);

            return x.Value;
        });
        var newCustomSettings = newCustomSettingUi
            .ToArray(s => s.ToRdsCollectionCustomSetting());

        collection.CustomSettings = newCustomSettings.ToList();
        await _proxies.RDS.UpdateRdsCollectionCustomSettingsAsync(model.OrgItemId, collection);
    }

    /// <summary>
    /// Rewrites the stored audio recording and audio/video playback entries to "1", the disabled
    /// state, with no role flags. An entry that is not already in the list is not added.
    /// </summary>
    private async Task ResetGPOSettings(int collectionId)
    {
        var setting = await _proxies.RDS.GetRdsServerSettingsAsync(
            serverId: collectionId,
            settingsName: $"Collection-{collectionId}-Settings");

        var avpIndex = setting.Settings.FindIndex(element => element.PropertyName == "fDisableAudioCapture");
        if (avpIndex >= 0)
        {
            setting.Settings[avpIndex] = new RdsServerSetting { PropertyName = "fDisableAudioCapture", PropertyValue = "1", ApplyAdministrators = false, ApplyUsers = false };
        }

        var arIndex = setting.Settings.FindIndex(element => element.PropertyName == "fDisableCAM");
        if (arIndex >= 0)
        {
            setting.Settings[arIndex] = new RdsServerSetting { PropertyName = "fDisableCAM", PropertyValue = "1", ApplyAdministrators = false, ApplyUsers = false };
        }

        // Failure of this update is wrapped in its own localized ApiException so it can be told
        // apart from the original save error.
        try
        {
            await _proxies.RDS.UpdateRdsServerSettingsAsync(
                serverId: collectionId,
                settingsName: $"Collection-{collectionId}-Settings",
                rdsServerSettings: setting);
        }
        catch (Exception ex)
        {
            throw new ApiException(LocalizationHelper.Localize(this, "ERROR.RDSCOLLECTIONSETTINGS_GPO_NOT_UPDATES"), ex);
        }
    }

    #region Client Settings

    /// <summary>
    /// Whitespace-only or empty values become null; other values are trimmed, so "  abc " becomes
    /// "abc" and "   " becomes null.
    /// </summary>
    private static void FixClientSettingsStringFormat(RdsCollectionCustomSettingUi setting)
    {
        setting.Value = string.IsNullOrWhiteSpace(setting.Value) ? null : setting.Value.Trim();
    }

    #endregion

    #region User Experience Settings

    /// <summary>
    /// When the lock screen entry is absent, both the timeout value and its role flags keep their
    /// defaults.
    /// </summary>
    private static void SetLockscreenTimeoutSettings(EditCollectionUserExperienceUi result, RdsServerSettings serverSettings)
    {
        var lockScreenSetting = GetServerSetting(serverSettings, "LockScreenTimeout");
        if (lockScreenSetting is null)
            return;

        result.ScreenSaverTimeOut = lockScreenSetting.PropertyValue;
        SetRdsUserRoleFlags(() => result.ScreenSaverTimeOutFor, serverSettings, "LockScreenTimeout");
    }

    private static void SetDriveSpaceThresholdSettings(EditCollectionUserExperienceUi result, RdsServerSettings serverSettings)
    {
        var thresholdSetting = GetServerSetting(serverSettings, "DriveSpaceThreshold");
        if (thresholdSetting is null)
            return;

        result.DriveSpaceThreshold = thresholdSetting.PropertyValue;
    }

    /// <summary>
    /// Copies the HideCDrive value into the restricted-drives field and its apply flags into the
    /// matching role flags.
    /// </summary>
    private static void SetMyComputerRestrictedDrivesSettings(EditCollectionUserExperienceUi result, RdsServerSettings serverSettings)
    {
        var hideCDriveSetting = GetServerSetting(serverSettings, "HideCDrive");
        if (hideCDriveSetting is null)
            return;

        result.RestrictDrivesMyComputer = hideCDriveSetting.PropertyValue;
        SetRdsUserRoleFlags(() => result.RestrictDrivesMyComputerFor, serverSettings, "HideCDrive");
    }

    /// <summary>
    /// The expression names the model property to fill; Administrators is added when the setting
    /// applies to administrators and Users when it applies to users.
    /// </summary>
    private static void SetRdsUserRoleFlags(Expression<Func<RdsUserRoleUi>> forExpr, RdsServerSettings serverSettings, string settingName)
    {
        var setting = GetServerSetting(serverSettings, settingName);
        if (setting is null)
            return;

        TryAddEnumFlag(forExpr, RdsUserRoleUi.Administrators, setting.ApplyAdministrators);
        TryAddEnumFlag(forExpr, RdsUserRoleUi.Users, setting.ApplyUsers);
    }

    private static void SetRdsDeviceRoleFlags(Expression<Func<RdsDeviceRoleUi>> forExpr, RdsServerSettings serverSettings, string settingName)
    {
        var setting = GetServerSetting(serverSettings, settingName);
        if (setting is null)
            return;

        TryAddEnumFlag(forExpr, RdsDeviceRoleUi.Computer, setting.PropertyValue == "0");
    }

    /// <summary>
    /// Matching uses string.Equals, which is ordinal and case-sensitive. When several entries share
    /// a name, the first one wins.
    /// </summary>
    private static RdsServerSetting? GetServerSetting(RdsServerSettings settings, string propertyName)
    {
        return settings.Settings.FirstOrDefault(s => s.PropertyName.Equals(propertyName));
    }

    /// <summary>
    /// The property named by the expression is read, the key's integer value is added to it, and
    /// the sum is parsed back into the enum and written through reflection. For example, a property
    /// holding 1 and a key of 2 become 3.
    /// </summary>
    private static void TryAddEnumFlag<T>(Expression<Func<T>> forExpr, T key, bool isChecked) where T : struct, Enum
    {
        // An unchecked option leaves the property untouched, so flags are only ever added here,
        // never removed.
        if (!isChecked)
            return;

        var prop = forExpr.GetExpressionTargetProperty();
        var target = forExpr.GetExpressionTargetObject();
        var currentValue = forExpr.GetExpressionPropertyValue();

        var current = Convert.ToInt32(currentValue);
        var toAdd = Convert.ToInt32(key);
        var sum = current + toAdd;
        // Enum.Parse accepts the numeric string even when the sum matches no named member.
        prop.SetValue(target, Enum.Parse<T>(sum.ToString()));
    }

    #endregion
}
