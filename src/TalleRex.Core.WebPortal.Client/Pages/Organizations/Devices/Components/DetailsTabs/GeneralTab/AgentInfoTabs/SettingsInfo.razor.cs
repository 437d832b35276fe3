/*
 * Loads a device's agent settings and related policies through the devices controller, then lets
 * the user edit and save them. On initialization, PrepareView fetches the settings, backup report
 * policy, auto deep-dive policy and process ring info in sequence. It then derives the connection
 * status lines and the low-space disk checkboxes from the loaded model and the device info.
 * UpdateDeviceSettings validates the model, turns the checked disks into an exclusion list, saves,
 * and reloads the server-set fields. Separate handlers save IP-based location, Intune exclusion
 * and the two Veeam actions, and each reports its result through toasts.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public partial class SettingsInfo : ComponentBase {
    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IDevicesController DevicesController { get; set; } = null!;

    [Parameter] public DeviceInfoUi? DeviceInfo { get; set; }

    [Parameter] public AuthUser? User { get; set; }

    private DeviceSettingsUi? Model { get; set; } = null;

    private BackupReportPolicyUi? Policy { get; set; }

    private DeviceAutoDeepDivePolicyUi? AutoDeepDivePolicy { get; set; }

    private DeviceProcessRingInfoUi? ProcessRing { get; set; }

    /// <summary>
    /// Fills the localized stamp with the updater's name and the short date ("d" pattern, current
    /// culture); when the model or a value is missing, an empty string is passed instead of null.
    /// </summary>
    private string AutoDiagnosisExclusionStamp => LocalizationHelper.LocalizeFormat<SettingsInfo>(this,
        nameof(AutoDiagnosisExclusionStamp),
        Model?.AutoDiagnosisExclusionUpdatedBy ?? string.Empty,
        Model?.AutoDiagnosisExclusionUpdatedOnUtc?.ToString("d") ?? string.Empty);

    /// <summary>
    /// False while ProcessRing is not loaded; true only when the inherited mode is On.
    /// </summary>
    private bool ProcessRingInheritedOn => ProcessRing is { InheritedMode: ProcessRingModeUi.On };

    /// <summary>
    /// Maps the nullable mode to a three-state value for the UI: Off gives false, On gives true,
    /// and any other value, including null, gives null. The setter maps back the same way and does
    /// nothing until Model is loaded.
    /// </summary>
    private bool? ProcessRingOverride {
        get => Model?.DiagnosticsProcessRing switch {
            ProcessRingModeUi.Off => false,
            ProcessRingModeUi.On => true,
            _ => null
        };
        set {
            if (Model is not null) {
                Model.DiagnosticsProcessRing = value switch {
                    true => ProcessRingModeUi.On,
                    false => ProcessRingModeUi.Off,
                    null => null
                };
            }
        }
    }

    /// <summary>
    /// Before the process ring info is loaded, generic inherited text is shown; afterwards, the
    /// text includes the localized organization mode and inherited mode.
    /// </summary>
    private string ProcessRingInheritedText => ProcessRing is not null
        ? LocalizationHelper.LocalizeFormat<SettingsInfo>(this,
            "ProcessRingInheritedResolved",
            LocalizationHelper.Localize(ProcessRing.OrganizationMode),
            LocalizationHelper.Localize(ProcessRing.InheritedMode))
        : LocalizationHelper.Localize<SettingsInfo>(this, "ProcessRingInherited");

    /// <summary>
    /// Names the service level only when it is non-blank; otherwise it falls back to the
    /// no-service-level text.
    /// </summary>
    private string AutoDeepDiveNotCoveredText => !string.IsNullOrWhiteSpace(AutoDeepDivePolicy?.ServiceLevelName)
        ? LocalizationHelper.LocalizeFormat<SettingsInfo>(this,
            "AutoDeepDiveServiceLevelNotCovered",
            AutoDeepDivePolicy.ServiceLevelName)
        : LocalizationHelper.Localize<SettingsInfo>(this, "AutoDeepDiveNoServiceLevel");

    /// <summary>
    /// A missing policy is treated as disabled.
    /// </summary>
    private string AutoDeepDiveInheritedText => LocalizationHelper.Localize<SettingsInfo>(this, (AutoDeepDivePolicy?.Enabled ?? false)
        ? "AutoDeepDiveInheritedEnabled"
        : "AutoDeepDiveInheritedDisabled");

    private bool _disableIpBasedLocation = false;

    private bool _excludeFromIntune = false;
    /// <summary>
    /// Holds the last server value copied into _excludeFromIntune. PrepareView overwrites the local
    /// checkbox only when the server value differs from this one. It starts null, so the first load
    /// always copies.
    /// </summary>
    private bool? _lastServerExcludeFromIntune = null;
    private string? _lastLoginStatus;
    private string? _veeamLastConnectStatus;
    private string? _veeamO365LastConnectStatus;
    /// <summary>
    /// These three flags snapshot whether the server reports an AD, Veeam or Veeam O365 API
    /// password as already stored.
    /// </summary>
    private bool _storedAdPass;
    private bool _storedVeeamPass;
    private bool _storedVeeamO365ApiPass;
    /// <summary>
    /// Holds the first caption characters of the checked disks; unchecked disks become
    /// ExcludedLowSpaceDrives on save.
    /// </summary>
    private char[]? SelectedDisks;
    private CheckBoxListItem<char>[]? _logicalDisksCheckBoxes = null;


    private bool _isLoading = false;

    /// <summary>
    /// Rebuilt on every access, so labels follow the current localization.
    /// </summary>
    private DropdownItem<DeviceOwnerTypeEnumUi>[] DeviceOwnerTypeList => [
        new(DeviceOwnerTypeEnumUi.None, LocalizationHelper.Localize(DeviceOwnerTypeEnumUi.None)),
        new(DeviceOwnerTypeEnumUi.Personal, LocalizationHelper.Localize(DeviceOwnerTypeEnumUi.Personal)),
        new(DeviceOwnerTypeEnumUi.Corporate, LocalizationHelper.Localize(DeviceOwnerTypeEnumUi.Corporate))
    ];

    private DropdownItem<VeeamDatabaseTypeUi>[] VeeamDatabaseTypeList => [
        new(VeeamDatabaseTypeUi.SqlServer, LocalizationHelper.Localize(VeeamDatabaseTypeUi.SqlServer)),
        new(VeeamDatabaseTypeUi.PostgreSql, LocalizationHelper.Localize(VeeamDatabaseTypeUi.PostgreSql))
    ];

    protected override async Task OnInitializedAsync() {
        await base.OnInitializedAsync();
        await PrepareView();
    }

    /// <summary>
    /// A null settings object sets all three flags to false.
    /// </summary>
    private void RememberStoredSecrets(DeviceSettingsUi? settings) {
        _storedAdPass = settings?.UseExistingAdPass ?? false;
        _storedVeeamPass = settings?.UseExistingVeeamPass ?? false;
        _storedVeeamO365ApiPass = settings?.UseExistingVeeamO365ApiPass ?? false;
    }

    private async Task PrepareView() {
        if (DeviceInfo is not null) {
            Model = await DevicesController.GetDeviceSettings(DeviceInfo.Id);
            RememberStoredSecrets(Model);
            Policy = await DevicesController.GetDeviceBackupReportPolicy(DeviceInfo.Id);
            AutoDeepDivePolicy = await DevicesController.GetDeviceAutoDeepDivePolicy(DeviceInfo.Id);
            ProcessRing = await DevicesController.GetDeviceProcessRing(DeviceInfo.Id);
            _disableIpBasedLocation = DeviceInfo.DisableIpBasedLocation;
            var excludeFromIntune = DeviceInfo.ExcludeFromIntuneCompliance;
            if (_lastServerExcludeFromIntune != excludeFromIntune) {
                _excludeFromIntune = excludeFromIntune;
                _lastServerExcludeFromIntune = excludeFromIntune;
            }
        }

        // For example, result true with message "Connected" gives localized "Success" followed by
        // ": Connected", and false gives "Error". A null result gives an empty status whatever the
        // message. The two Veeam blocks below follow the same pattern.
        var lastLoginDescription = !string.IsNullOrEmpty(Model!.AdLastLoginMessage) ? $": {Model!.AdLastLoginMessage}" : string.Empty;
        var lastLoginResult = Model!.AdLastLoginResult == true ? "Success" : "Error";
        _lastLoginStatus = Model!.AdLastLoginResult != null
            ? $"{LocalizationHelper.Localize<SettingsInfo>(this, lastLoginResult)}{lastLoginDescription}"
            : string.Empty;

        var veeamLastConnectDescription = !string.IsNullOrEmpty(Model!.VeeamLastConnectMessage) ? $": {Model!.VeeamLastConnectMessage}" : string.Empty;
        var veeamLastConnectResult = Model!.VeeamLastConnectResult == true ? "Success" : "Error";
        _veeamLastConnectStatus = Model!.VeeamLastConnectResult != null
            ? $"{LocalizationHelper.Localize<SettingsInfo>(this, veeamLastConnectResult)}{veeamLastConnectDescription}"
            : string.Empty;

        var veeamO365LastConnectDescription = !string.IsNullOrEmpty(Model!.VeeamO365LastConnectMessage) ? $": {Model!.VeeamO365LastConnectMessage}" : string.Empty;
        var veeamO365LastConnectResult = Model!.VeeamO365LastConnectResult == true ? "Success" : "Error";
        _veeamO365LastConnectStatus = Model!.VeeamO365LastConnectResult != null
            ? $"{LocalizationHelper.Localize<SettingsInfo>(this, veeamO365LastConnectResult)}{veeamO365LastConnectDescription}"
            : string.Empty;

        // Each logical disk becomes a checkbox whose value is the first character of its caption;
        // for example, "C:\" becomes 'C'.
        _logicalDisksCheckBoxes = DeviceInfo?
            .Info?.SystemInfo?.DisksLogical?.Disks?
            .Select(x => new CheckBoxListItem<char>() {
                Label = x.Caption,
                Value = x.Caption[0]
            })
            .ToArray();

        // Initially checks every disk that is not in ExcludedLowSpaceDrives, with a null list
        // treated as empty; Except also drops duplicate letters.
        SelectedDisks = DeviceInfo?
            .Info?.SystemInfo?.DisksLogical?.Disks?
            .Select(x => x.Caption[0])
            .Except(Model.ExcludedLowSpaceDrives ?? [])
            .ToArray();
    }

    /// <summary>
    /// The success toast appears whenever no exception is thrown, including when DeviceInfo is null
    /// and no request is sent.
    /// </summary>
    private async Task ResetVeeamCheckpointClick() {
        try {
            if (DeviceInfo is not null) {
                await DevicesController.ResetVeeamCheckpoint(DeviceInfo.Id);
            }
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception e) {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Follows the same toast pattern as the checkpoint reset.
    /// </summary>
    private async Task ForceVeeamSyncClick() {
        try {
            if (DeviceInfo is not null) {
                await DevicesController.ForceVeeamSync(DeviceInfo.Id);
            }
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception e) {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task UpdateDeviceSettings() {
        // _isLoading stays set for the whole save and is cleared in finally, which also runs on
        // the early returns.
        _isLoading = true;
        try {
            // When AD is being turned off, saving is blocked while any remote AD user is still
            // mapped to the device.
            if (DeviceInfo is not null && !Model!.AdEnabled) {
                var isSomeAdAccountMapped = await DevicesController.AnyMappedRemoteAdUser(DeviceInfo!.Id);
                if (isSomeAdAccountMapped) {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<SettingsInfo>(this, "AdSyncMappingExists"));
                    return;
                }
            }

            // Excluding the device from auto diagnosis requires a non-blank reason; otherwise the
            // save stops with a warning.
            if (Model!.AutoDiagnosisExcluded && string.IsNullOrWhiteSpace(Model.AutoDiagnosisExclusionReason)) {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<SettingsInfo>(this, "AutoDiagnosisReasonRequired"));
                return;
            }

            if (DeviceInfo is not null) {
                // Stores the complement of SelectedDisks. For example, with disks C, D and E and
                // only C and E checked, the result is ['D']. If SelectedDisks is null, the filter
                // passes nothing and an empty array is stored.
                Model!.ExcludedLowSpaceDrives = DeviceInfo.Info?.SystemInfo?.DisksLogical?.Disks?
                    .Where(x => SelectedDisks is not null && !SelectedDisks.Contains(x.Caption[0]))
                    .Select(x => x.Caption[0])
                    .ToArray();
                await DevicesController.SetDeviceSettings(DeviceInfo.Id, Model!);
                // Reloads the settings after saving, to pick up the exclusion audit fields and
                // stored-password flags; all other fields keep their local edited values.
                var refreshedSettings = await DevicesController.GetDeviceSettings(DeviceInfo.Id);
                Model!.AutoDiagnosisExclusionReason = refreshedSettings.AutoDiagnosisExclusionReason;
                Model.AutoDiagnosisExclusionUpdatedByUserId = refreshedSettings.AutoDiagnosisExclusionUpdatedByUserId;
                Model.AutoDiagnosisExclusionUpdatedBy = refreshedSettings.AutoDiagnosisExclusionUpdatedBy;
                Model.AutoDiagnosisExclusionUpdatedOnUtc = refreshedSettings.AutoDiagnosisExclusionUpdatedOnUtc;
                // Clears the typed passwords so they are not resent with a later save; the
                // refreshed UseExisting flags then show which secrets the server holds.
                Model!.AdPass = Model.VeeamPass = Model.VeeamO365ApiPass = null;
                Model.UseExistingAdPass = refreshedSettings.UseExistingAdPass;
                Model.UseExistingVeeamPass = refreshedSettings.UseExistingVeeamPass;
                Model.UseExistingVeeamO365ApiPass = refreshedSettings.UseExistingVeeamO365ApiPass;
                RememberStoredSecrets(refreshedSettings);
            }

            // Clears the connection status lines after the save.
            _lastLoginStatus = _veeamLastConnectStatus = _veeamO365LastConnectStatus = string.Empty;
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception exc) {
            await ErrorHelper.ToastError(Js, exc);
        }
        finally {
            _isLoading = false;
        }
    }

    private async Task SaveDisableIpBasedLocation() {
        try {
            // The spinner is disposed when the try block exits, whether it completes or throws.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            if (DeviceInfo is not null) {
                await DevicesController.UpdateDeviceDisableIpBasedLocation(DeviceInfo.Id, _disableIpBasedLocation);
                // Copies the saved value into DeviceInfo, so later reads of the device see the new
                // setting.
                DeviceInfo.DisableIpBasedLocation = _disableIpBasedLocation;
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<SettingsInfo>(this, "SuccessUpdatingDisableIpBasedLocation"));
            }
        }
        catch (Exception exc) {
            await ErrorHelper.ToastError(Js, exc, LocalizationHelper.Localize<SettingsInfo>(this, "ErrorUpdatingDisableIpBasedLocation"));
        }
    }

    private async Task SaveExclusionReason() {
        try {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            if (DeviceInfo is not null) {
                // A reason is sent only when excluding; a null reason becomes an empty string.
                var exclusionReason = _excludeFromIntune ? DeviceInfo.ExclusionReason ?? "" : string.Empty;
                // Without a user id, nothing is sent and no toast is shown.
                if (User?.UserId is null) {
                    return;
                }
                await DevicesController.UpdateDeviceExclusionReasonData(DeviceInfo.Id, _excludeFromIntune, exclusionReason, User!.UserId.Value);
                DeviceInfo.ExcludeFromIntuneCompliance = _excludeFromIntune;
                // Recording the saved value here keeps a later PrepareView from treating it as a
                // server-side change and overwriting the checkbox.
                _lastServerExcludeFromIntune = _excludeFromIntune;
                await JsHelper.ToastSuccess(Js,
                    LocalizationHelper.Localize<SettingsInfo>(this, "SuccessUpdatingComplianceData"));
            }
        }
        catch (Exception exc) {
            await ErrorHelper.ToastError(Js,
                exc, LocalizationHelper.Localize<SettingsInfo>(this, "ErrorUpdatingComplianceData"));
        }
    }
}
