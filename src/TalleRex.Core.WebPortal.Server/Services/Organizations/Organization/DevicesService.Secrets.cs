/*
 * Maps the portal's device-settings models into Windows agent settings and handles secrets the
 * page never reads back. GetWindowsUpdateSettings turns the page's Windows Update model into the
 * agent's WindowsUpdateSettings, or returns null when no policy is chosen. ShouldWriteSecret
 * decides whether typed text replaces a stored secret, and SaveSecret and SaveGeolocationApiKey
 * apply that decision to an entry in WinAgentSettings. ToIoTConnectionStringUi, IsSecretStored and
 * BlankSecret report whether a secret exists or null its text in models.
 * GetFormattedMicrosoftDefenderDeployKey strips quotes and one level of escaping from a pasted
 * key.
 */
namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public partial class DevicesService : IScopedService
{
    /// <summary>
    /// Returns null when the model is missing or NoAutoUpdate is unset or Default, so "no policy"
    /// differs from an explicit one; otherwise every field after the automatic-update block is
    /// copied whatever mode was chosen.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateSettings GetWindowsUpdateSettings(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.WindowsUpdateSettingsUi windowsUpdateSettingsUi)
    {
        if (windowsUpdateSettingsUi == null || windowsUpdateSettingsUi.NoAutoUpdate.GetValueOrDefault() == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.NoAutoUpdate.Default)
        {
            return null;
        }

        // The page shows the update options for Disabled (automatic updates not turned off); the
        // agent's NoAutoUpdate flag is set to the negation of this value.
        var isNoAutoUpdate = windowsUpdateSettingsUi.NoAutoUpdate.GetValueOrDefault() == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.NoAutoUpdate.Disabled;

        // The reboot defaults (off, 15 minutes) survive only when the schedule branch below does
        // not overwrite them.
        var windowsUpdateSettings = new TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateSettings
        {
            NoAutoUpdate = !isNoAutoUpdate,
            AlwaysAutoRebootAtScheduledTime = false,
            AlwaysAutoRebootAtScheduledTimeMinutes = 15
        };

        if (isNoAutoUpdate)
        {
            // AuOptions is cast straight across between the two enums, so their underlying values
            // must line up; a null choice stays null.
            windowsUpdateSettings.AuOptions = windowsUpdateSettingsUi.AuOptions == null
                ? null
                : (TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateOptions?)windowsUpdateSettingsUi.AuOptions.GetValueOrDefault();

            // Day, time and reboot options are copied only for the scheduled-install option; any
            // other option leaves them unset and the reboot values at false and 15.
            if (windowsUpdateSettings.AuOptions == TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateOptions.AutoDownloadAndScheduleTheInstallation)
            {
                windowsUpdateSettings.ScheduledInstallDay = windowsUpdateSettingsUi.ScheduledInstallDay == null
                    ? null
                    : (TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateDayOfWeen?)windowsUpdateSettingsUi.ScheduledInstallDay.GetValueOrDefault();
                windowsUpdateSettings.ScheduledInstallTime = windowsUpdateSettingsUi.ScheduledInstallTime;
                windowsUpdateSettings.NoAutoRebootWithLoggedOnUsers = windowsUpdateSettingsUi.NoAutoRebootWithLoggedOnUsers;
                windowsUpdateSettings.AlwaysAutoRebootAtScheduledTime = windowsUpdateSettingsUi.AlwaysAutoRebootAtScheduledTime;
                windowsUpdateSettings.AlwaysAutoRebootAtScheduledTimeMinutes = windowsUpdateSettingsUi.AlwaysAutoRebootAtScheduledTimeMinutes;
            }
        }

        windowsUpdateSettings.IncludeRecommendedUpdates = windowsUpdateSettingsUi.IncludeRecommendedUpdates;
        windowsUpdateSettings.AllowMUUpdateService = windowsUpdateSettingsUi.AllowMUUpdateService;
        windowsUpdateSettings.SetAutoRestartRequiredNotificationDismissal = windowsUpdateSettingsUi.SetAutoRestartRequiredNotificationDismissal;
        // A null dismissal choice falls back to DisableAutoRequest; otherwise the value is cast
        // between enums.
        windowsUpdateSettings.AutoRestartRequiredNotificationDismissal = windowsUpdateSettingsUi.AutoRestartRequiredNotificationDismissal == null
            ? TalleRex.EnterpriseServer.Base.WindowsAgent.Base.AutoRestartRequiredNotificationDismissalEnum.DisableAutoRequest
            : (TalleRex.EnterpriseServer.Base.WindowsAgent.Base.AutoRestartRequiredNotificationDismissalEnum)windowsUpdateSettingsUi.AutoRestartRequiredNotificationDismissal.GetValueOrDefault();
        windowsUpdateSettings.SetActiveHours = windowsUpdateSettingsUi.SetActiveHours;
        windowsUpdateSettings.ActiveHoursStart = windowsUpdateSettingsUi.ActiveHoursStart;
        windowsUpdateSettings.ActiveHoursEnd = windowsUpdateSettingsUi.ActiveHoursEnd;
        windowsUpdateSettings.CheckOSVersion = windowsUpdateSettingsUi.CheckOSVersion;
        // Starts from None so the flags below build up from a clean value; with
        // UseUpdateClassPolicySource off, the per-class choices are ignored and None is sent.
        windowsUpdateSettings.ClassPolicySource = TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateClassPolicySource.None;

        if (windowsUpdateSettingsUi.UseUpdateClassPolicySource)
        {
            // Each selected class adds its own flag; choosing driver and quality updates gives
            // UseUpdateClassPolicySource, SetPolicyDrivenUpdateSourceForDriverUpdates and
            // SetPolicyDrivenUpdateSourceForQualityUpdates combined.
            windowsUpdateSettings.ClassPolicySource |= TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateClassPolicySource.UseUpdateClassPolicySource;
            if (windowsUpdateSettingsUi.SetPolicyDrivenUpdateSourceForDriverUpdates)
            {
                windowsUpdateSettings.ClassPolicySource |= TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateClassPolicySource.SetPolicyDrivenUpdateSourceForDriverUpdates;
            }
            if (windowsUpdateSettingsUi.SetPolicyDrivenUpdateSourceForFeatureUpdates)
            {
                windowsUpdateSettings.ClassPolicySource |= TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateClassPolicySource.SetPolicyDrivenUpdateSourceForFeatureUpdates;
            }
            if (windowsUpdateSettingsUi.SetPolicyDrivenUpdateSourceForOtherUpdates)
            {
                windowsUpdateSettings.ClassPolicySource |= TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateClassPolicySource.SetPolicyDrivenUpdateSourceForOtherUpdates;
            }
            if (windowsUpdateSettingsUi.SetPolicyDrivenUpdateSourceForQualityUpdates)
            {
                windowsUpdateSettings.ClassPolicySource |= TalleRex.EnterpriseServer.Base.WindowsAgent.Base.WindowsUpdateClassPolicySource.SetPolicyDrivenUpdateSourceForQualityUpdates;
            }
        }

        return windowsUpdateSettings;
    }

    /// <summary>
    /// Keep-existing with a stored value never writes; otherwise a stored value is always
    /// overwritten, even by empty text, which clears it; with nothing stored only non-empty text is
    /// written. E.g. useExisting false, stored, typed "" returns true.
    /// </summary>
    internal static bool ShouldWriteSecret(bool useExisting, bool isStored, string typed)
    {
        if (useExisting && isStored)
        {
            return false;
        }
        return isStored || (!string.IsNullOrEmpty(typed));
    }

    internal static void SaveSecret(
        TalleRex.EnterpriseServer.Base.WindowsAgent.WinAgentSettings current,
        TalleRex.EnterpriseServer.Base.WindowsAgent.WinAgentSettingsKey key,
        bool useExisting,
        string typed)
    {
        var value = current[key];
        // A secret counts as stored when the entry is marked keep-existing or already holds text.
        bool isStored = value.UseExisting || !string.IsNullOrEmpty(value.Value);
        if (ShouldWriteSecret(useExisting, isStored, typed))
        {
            // Writing clears the keep marker and saves the typed text, or an empty string when it
            // is null.
            value.UseExisting = false;
            value.StringValue = typed ?? string.Empty;
            return;
        }

        // When not writing, the text is nulled and UseExisting alone records whether the stored
        // secret should be kept.
        value.UseExisting = isStored;
        value.Value = null;
    }

    internal static void SaveGeolocationApiKey(TalleRex.EnterpriseServer.Base.WindowsAgent.WinAgentSettings current, bool useExisting, string typed)
    {
        var value = current[TalleRex.EnterpriseServer.Base.WindowsAgent.WinAgentSettingsKey.GeolocationApiKey];
        // Unlike SaveSecret, only the entry's text decides isStored, and the entry is left
        // untouched when no write is due.
        bool isStored = !string.IsNullOrEmpty(value.Value);
        if (ShouldWriteSecret(useExisting, isStored, typed))
        {
            value.StringValue = typed ?? string.Empty;
        }
    }

    internal static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IoTConnectionStringUi ToIoTConnectionStringUi(
        TalleRex.EnterpriseServer.Base.WindowsAgent.IoTConnectionString stored)
    {
        // Hub and storage strings are exposed only as presence flags with their text nulled;
        // container names and batch size are copied as they are.
        return new TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IoTConnectionStringUi
        {
            UseExistingIotHub = stored.UseExistingIotHub || !string.IsNullOrEmpty(stored.IotHub),
            UseExistingStorage = stored.UseExistingStorage || !string.IsNullOrEmpty(stored.Storage),
            IotHub = null,
            Storage = null,
            StorageContainer = stored.StorageContainer,
            DexEventsContainer = stored.DexEventsContainer,
            DiagnosticBundlesContainer = stored.DiagnosticBundlesContainer,
            TelemetryBatchSize = stored.TelemetryBatchSize
        };
    }

    internal static bool IsSecretStored(
        TalleRex.EnterpriseServer.Base.WindowsAgent.WinAgentSettings current,
        TalleRex.EnterpriseServer.Base.WindowsAgent.WinAgentSettingsKey key,
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.Setting<string> setting)
    {
        // True when the stored entry is marked keep-existing or the incoming setting carries text.
        return current[key].UseExisting || !string.IsNullOrEmpty(setting.Value);
    }

    internal static void BlankSecret(
        TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.Setting<string> setting)
    {
        // Clears both the value and the inherited parent value so neither carries secret text.
        setting.Value = null;
        setting.ParentValue = null;
    }

    internal static string GetFormattedMicrosoftDefenderDeployKey(string value)
    {
        // Null becomes empty, and quote characters are trimmed from both ends.
        var formattedValue = (value ?? string.Empty).Trim('"');
        // Unescaping runs only when a doubled backslash precedes a quote; text with only \" stays
        // as is. E.g. x\\"y: the first Replace turns \" into ", giving x\"y, and the second finds
        // no \\" left.
        if (formattedValue.Contains(@"\\"""))
        {
            formattedValue = formattedValue.Replace(@"\""", @"""").Replace(@"\\""", @"\""");
        }
        return formattedValue;
    }
}
