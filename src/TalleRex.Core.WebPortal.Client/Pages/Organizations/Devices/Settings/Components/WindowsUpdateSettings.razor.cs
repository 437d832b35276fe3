/*
 * Code-behind for a Blazor component that edits Windows Update settings and Windows patch
 * management through two-way bound parameters. It builds hour-of-day dropdown lists labelled for
 * the current culture. On initialization it creates a missing settings object and fills unset
 * fields with defaults.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public partial class WindowsUpdateSettings
{
    /// <summary>
    /// Used only when the stored reboot minutes are 0.
    /// </summary>
    private const int AlwaysAutoRebootAtScheduledTimeMinutesMinValue = 15;

    [Parameter] public WindowsUpdateSettingsUi? Settings { get; set; }
    [Parameter] public EventCallback<WindowsUpdateSettingsUi> SettingsChanged { get; set; }

    [Parameter] public WindowsPatchManagementUi? WindowsPatchManagement { get; set; }
    [Parameter] public EventCallback<WindowsPatchManagementUi> WindowsPatchManagementChanged { get; set; }

    /// <summary>
    /// Each array holds hours 0 to 23. A culture whose short time pattern contains 'h' gets 12-hour
    /// labels such as hour 13 as "1 PM" in en-US; otherwise the label is "13".
    /// </summary>
    private readonly DropdownItem<int?>[] _scheduledInstallTimeNullableItems = Enumerable.Range(0, 24)
        .Select(x => new DropdownItem<int?>(x, DateTime.MinValue.AddHours(x)
            .ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('h') ? "h tt" : "HH", CultureInfo.CurrentCulture))).ToArray();
    /// <summary>
    /// Same labels as above, for bindings that take a non-nullable hour.
    /// </summary>
    private readonly DropdownItem<int>[] _scheduledInstallTimeItems = Enumerable.Range(0, 24)
        .Select(x => new DropdownItem<int>(x, DateTime.MinValue.AddHours(x)
            .ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('h') ? "h tt" : "HH", CultureInfo.CurrentCulture))).ToArray();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // A missing object is created here so the defaulting below always has a target.
        Settings ??= new WindowsUpdateSettingsUi();

        // The stored value is inverted when loaded: Enable shows as Disable and Disable shows as
        // Enable, so the markup's Disable check reveals the update options for a stored Enable.
        // Null and NotConfigured stay NotConfigured.
        Settings.NoAutoUpdate = Settings.NoAutoUpdate switch
        {
            NoAutoUpdate.Enabled => NoAutoUpdate.Disabled,
            null or NoAutoUpdate.Default => NoAutoUpdate.Default,
            _ => NoAutoUpdate.Enabled
        };
        Settings.AuOptions ??= WindowsUpdateOptionsUi.AutomaticallyDownloadAndInstall;
        Settings.ScheduledInstallDay ??= WindowsUpdateDayOfWeenUi.EveryDay;
        Settings.AutoRestartRequiredNotificationDismissal ??= AutoRestartRequiredNotificationDismissalEnumUi.NoPersist;
        // Zero counts as unset and becomes 15; any other value, even one below 15, is kept.
        Settings.AlwaysAutoRebootAtScheduledTimeMinutes = Settings.AlwaysAutoRebootAtScheduledTimeMinutes == 0
            ? AlwaysAutoRebootAtScheduledTimeMinutesMinValue
            : Settings.AlwaysAutoRebootAtScheduledTimeMinutes;
    }
}
