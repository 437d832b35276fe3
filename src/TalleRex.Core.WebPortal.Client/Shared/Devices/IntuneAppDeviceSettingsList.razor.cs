/*
 * Shows an organization's Windows agent settings, sorted by name, as a list where each one can be
 * assigned to an Intune app, with a link to edit each setting. Initialization loads the settings
 * first and then, for a positive app id, fetches per-setting membership statuses in the
 * background. Checkbox toggles edit the bound AssignedSettingIds list in place and report it
 * through AssignedSettingIdsChanged for two-way binding.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SettingsComponents = TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices
{
    public partial class IntuneAppDeviceSettingsList : ComponentBase
    {
        [Parameter] public int? OrgItemId { get; set; }
        [Parameter] public int? PackageId { get; set; }
        [Parameter] public int IntuneAppId { get; set; }

        [Parameter, EditorRequired] public List<int> AssignedSettingIds { get; set; }
        [Parameter] public EventCallback<List<int>> AssignedSettingIdsChanged { get; set; }

        [Inject] private IDevicesController DevicesController { get; set; }
        [Inject] private IApplicationsController ApplicationsController { get; set; }
        [Inject] private CommonJS CommonJs { get; set; }

        private bool _isLoading = true;
        private List<WinAgentSettingsModel> _allSettings = new();
        /// <summary>
        /// Keyed by setting id, with at most one status per setting. Replaced as a whole on each
        /// load rather than updated.
        /// </summary>
        private Dictionary<int, IntuneAppMembershipStatusUi> _statusBySettingId = new();
        private bool _statusLoading;

        private ISimpleTable _table;
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            _isLoading = true;
            await Load();
            _isLoading = false;

            if (IntuneAppId > 0)
            {
                // Not awaited, so the list renders without waiting for statuses. LoadStatusesAsync
                // calls StateHasChanged itself to refresh when they arrive.
                _ = LoadStatusesAsync();
            }
        }
        public async Task Load()
        {
            var settings = await DevicesController.GetWinAgentSettingsDataSource(OrgItemId);
            // Settings whose Type equals the value 99 are dropped, and the rest are ordered by
            // Name for display.
            _allSettings = settings
                .Where(s => s.Type != (WinAgentSettingsTypeUi)99)
                .OrderBy(s => s.Name)
                .ToList();
        }
        private async Task LoadStatusesAsync()
        {
            // Repeats the caller's check because ReloadStatuses can reach this method directly.
            if (IntuneAppId <= 0) return;

            _statusLoading = true;
            // Renders now so the status-loading state appears before the request completes.
            StateHasChanged();

            try
            {
                var rows = await ApplicationsController.GetIntuneAppDeviceSettingMembershipStatuses(OrgItemId, IntuneAppId);
                // If the service returns several rows for one SettingId, only the first is kept.
                // Rows for ids 3, 3 and 5 give two entries.
                _statusBySettingId = rows
                    .GroupBy(s => s.SettingId)
                    .ToDictionary(g => g.Key, g => g.First());
            }
            catch (Exception ex)
            {
                // On failure the old statuses are cleared, so no stale values show, and a
                // localized error toast appears for 5000 ms.
                _statusBySettingId = new();
                await ErrorHelper.ToastError(CommonJs, ex,
                    LocalizationHelper.Localize(this, "Error.LoadStatuses"), 5000);
            }
            finally
            {
                _statusLoading = false;
                StateHasChanged();
            }
        }
        /// <summary>
        /// Public so a parent holding a reference can refresh statuses, for example after the
        /// assignments change.
        /// </summary>
        public Task ReloadStatuses() => LoadStatusesAsync();
        private string GetSettingUrl(WinAgentSettingsModel setting)
        {
            return SettingsComponents.SettingList.BuildEditUrl(setting.Id, OrgItemId, PackageId, null);
        }

        private bool IsAssigned(WinAgentSettingsModel setting)
        {
            return AssignedSettingIds.Contains(setting.Id);
        }

        private async Task ToggleAssigned(WinAgentSettingsModel setting, bool value)
        {
            if (value)
            {
                if (!AssignedSettingIds.Contains(setting.Id))
                {
                    // The Contains check keeps ids unique when a true toggle repeats.
                    AssignedSettingIds.Add(setting.Id);
                }
            }
            else
            {
                AssignedSettingIds.Remove(setting.Id);
            }

            if (AssignedSettingIdsChanged.HasDelegate)
            {
                // The callback receives the same list instance that was just changed, not a copy.
                await AssignedSettingIdsChanged.InvokeAsync(AssignedSettingIds);
            }
        }
    }
}
