/*
 * Code-behind for a Blazor settings tab about cloud and Windows update behaviour. On
 * initialization it builds localized labels for the update-source choice and, when Settings is
 * supplied, fills any null update sub-settings with defaults. A list of 24 hour-of-day dropdown
 * items is built once per component instance. GetUpdateInheritanceSettings hands back the
 * update-related setting objects, or an empty array when Settings is null.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs
{
    public partial class CloudUpdate
    {
        [Parameter]
        public WinAgentSettingsUi Settings { get; set; }

        [Parameter]
        public EventCallback<WinAgentSettingsUi> SettingsChanged { get; set; }

        [Parameter]
        public bool IsTopLevelPolicy { get; set; }

        [Parameter]
        public int? OrgItemId { get; set; }

        [Parameter]
        public int SettingId { get; set; }

        /// <summary>
        /// False maps to the Microsoft Update label and true to the WSUS label; it stays null until
        /// OnInitializedAsync runs.
        /// </summary>
        private Dictionary<bool, string> _policyDrivenUpdateSourceOptions;

        private readonly DropdownItem<int?>[] _scheduledInstallTimeNullableItems = Enumerable
            .Range(0, 24)
            .Select(x =>
            {
                var value = (int?)x;
                // DateTime.MinValue serves only as a midnight base, so AddHours(x) gives a time
                // whose hour is x.
                var output = DateTime.MinValue.AddHours(x);
                // Uses the 12-hour "h tt" format when the culture's short time pattern contains
                // 'h', otherwise 24-hour "HH"; for example, x = 13 shows "1 PM" in en-US but "13"
                // in de-DE.
                return new DropdownItem<int?>(value, output.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('h') ? "h tt" : "HH", System.Globalization.CultureInfo.CurrentCulture));
            })
            .ToArray();

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            _policyDrivenUpdateSourceOptions = new Dictionary<bool, string>
            {
                { false, LocalizationHelper.Localize<CloudUpdate>(this, "UseMicrosoftUpdate") },
                { true, LocalizationHelper.Localize<CloudUpdate>(this, "UseWSUS") }
            };

            // Without Settings the defaults below are skipped, but the source labels are still
            // built.
            if (Settings == null)
            {
                return;
            }

            // Each ??= sets a value only when it is null, so existing choices are kept.
            Settings.CloudUpdateMode.Value ??= CloudUpdateModeEnumUi.SystemDefault;
            Settings.WindowsUpdateSettings.Value ??= new();
            Settings.CloudUpdateSettings.Value ??= new();
            Settings.CloudUpdateSettings.Value.AutomaticUpdateMode ??= WindowsUpdateRingAutomaticUpdateModeEnumUi.AutoInstallAndRebootAtScheduledTime;
            Settings.CloudUpdateSettings.Value.FallbackMode ??= CloudUpdateFallbackModeEnumUi.InheritDefaultUpdateType;
        }

        private Task<ISetting[]> GetUpdateInheritanceSettings()
        {
            if (Settings == null)
            {
                return Task.FromResult(Array.Empty<ISetting>());
            }

            return Task.FromResult(new ISetting[]
            {
                Settings.CloudUpdateMode,
                Settings.WindowsUpdateSettings,
                Settings.WsusSettings,
                Settings.CloudUpdateSettings,
                Settings.WsusOsForFeatureUpdateGroup
            });
        }
    }
}
