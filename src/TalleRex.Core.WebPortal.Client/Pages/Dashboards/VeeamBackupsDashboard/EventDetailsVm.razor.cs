/*
 * Code-behind for a Blazor component that shows Veeam backup event details for virtual machines.
 * The parent sets its metric, date, result, category, customer and user parameters. It loads the
 * current user once when initialized. `Refresh` reloads the bound table on demand.
 * `GetDeviceConnectStatusIcon` turns a row's connect status into a colored icon whose popover
 * shows the last heartbeat.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard
{
    public partial class EventDetailsVm
    {
        [Inject] private AuthStateProvider AuthStateProvider { get; set; }
        [Inject] private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }
        /// <summary>
        /// Parameters set by the parent component; the nullable ones may be left unset.
        /// </summary>
        [Parameter] public int? CustomerId { get; set; }
        [Parameter] public VeeamBackupMetricType Metric { get; set; }
        [Parameter] public int? UserId { get; set; }
        [Parameter] public DateTime Date { get; set; }
        [Parameter] public BackupReportEventResultTypeUi? Result { get; set; }
        [Parameter] public BackupReportObjectCategoryUi? Category { get; set; }

        private VmObjectCopyModal _copyModal;
        private VmObjectHistoryModal _historyModal;
        private VmObjectBriefHistoryModal _briefHistoryModal;
        private VmObjectHistoryItemModal _historyItemModal;
        private string _screenConnectUrl;
        private AuthUser _currentUser;
        /// <summary>
        /// Stays null until a table instance is assigned, which is why Refresh checks it.
        /// </summary>
        private ISimpleTable _table;

        protected override async Task OnInitializedAsync()
        {
            // Fetched once per component instance; the field is null until this await completes.
            _currentUser = await AuthStateProvider.GetCurrentUser();
            await base.OnInitializedAsync();
        }

        public async Task Refresh()
        {
            // Does nothing when no table is assigned yet, so callers may invoke Refresh at any
            // time.
            if (_table != null)
            {
                await _table.Reload(true);
            }
        }

        #region IconWithPopover

        private IconWithPopoverModel GetDeviceConnectStatusIcon(VeeamReportObjectRow device)
        {
            // Handles exactly three statuses, each with a localized label, a popover that formats
            // LastHeartbeat into a localized template, and a color: CheckedIn gives Success,
            // LastSeenInLast24H gives Warning, LastSeenMoreThan24H gives Danger. The two last-seen
            // cases pass true to the message model. Any other value throws
            // ArgumentOutOfRangeException.
            IconWithPopoverModel res = device.DeviceConnectStatus switch
            {
                DeviceConnectStatusUi.CheckedIn => IconWithPopoverHelper.GetStatusIconWithMessage(
                    LocalizationHelper.Localize(DeviceConnectStatusUi.CheckedIn),
                    IconWithPopoverHelper.GetPopoverMessageModel(string.Format(LocalizationHelper.Localize(this, "LastCheckIn"), device.LastHeartbeat)),
                    ColorStyle.Success),

                DeviceConnectStatusUi.LastSeenInLast24H => IconWithPopoverHelper.GetStatusIconWithMessage(
                    LocalizationHelper.Localize(DeviceConnectStatusUi.LastSeenInLast24H),
                    IconWithPopoverHelper.GetPopoverMessageModel(string.Format(LocalizationHelper.Localize(this, "LastSeen"), device.LastHeartbeat), true),
                    ColorStyle.Warning),

                DeviceConnectStatusUi.LastSeenMoreThan24H => IconWithPopoverHelper.GetStatusIconWithMessage(
                    LocalizationHelper.Localize(DeviceConnectStatusUi.LastSeenMoreThan24H),
                    IconWithPopoverHelper.GetPopoverMessageModel(string.Format(LocalizationHelper.Localize(this, "LastSeen"), device.LastHeartbeat), true),
                    ColorStyle.Danger),

                _ => throw new ArgumentOutOfRangeException()
            };

            return res;
        }

        #endregion
    }
}
