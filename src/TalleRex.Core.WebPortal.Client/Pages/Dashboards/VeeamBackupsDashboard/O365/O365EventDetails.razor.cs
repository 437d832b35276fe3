/*
 * Code-behind for a Blazor component that lists Veeam O365 backup report objects in a table and
 * takes customer, metric, user, date, result and category as parameters. The current user is
 * loaded at initialization, and Refresh reloads the table once it has been bound. Each row can
 * open an edit modal or show a connection-status icon. Selected rows can be archived in bulk, with
 * a spinner shown and a toast reporting the outcome.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard.O365
{
    public partial class O3665EventDetails : ComponentBase
    {
        [Parameter] public int? CustomerId { get; set; }
        [Parameter] public VeeamBackupMetricType Metric { get; set; }
        [Parameter] public int? UserId { get; set; }
        [Parameter] public DateTime Date { get; set; }
        [Parameter] public BackupReportEventResultTypeUi? Result { get; set; }
        [Parameter] public BackupReportObjectCategoryUi? Category { get; set; }
        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
        [Inject] private IVeeamO365BackupsController VeeamBackupsProxy { get; set; } = null!;

        private string? _screenConnectUrl;
        private AuthUser? _currentUser;
        /// <summary>
        /// Set from the rendered markup, so it can still be null before the first render, which is
        /// why Refresh checks it.
        /// </summary>
        private SimpleTable<VeeamO365ReportObjectRowUi> _table = null!;
        private O365EventsAction? _action;
        /// <summary>
        /// Raised while the archive loop runs, so the markup can reflect a running action between
        /// the two StateHasChanged calls.
        /// </summary>
        private bool _isActionExecuting;
        private O365VmObjectEditModal _editModal = null!;

        protected override async Task OnInitializedAsync()
        {
            // Awaited during initialization, so the user is loaded before initialization
            // completes.
            _currentUser = await AuthStateProvider.GetCurrentUser();

            await base.OnInitializedAsync();
        }

        public async Task Refresh()
        {
            if (_table != null)
                await _table.Reload(true);
        }

        private async Task EditClick(VeeamO365ReportObjectRowUi item)
        {
            // The modal identifies the object by device id plus Veeam object id, not by the row
            // itself.
            await _editModal.Open(item.DeviceId, item.VeeamObjectId);
        }

        private async Task ApplyActionClick()
        {
            // The spinner can come back null, so disposal in the finally block is guarded and runs
            // even if the body throws.
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _isActionExecuting = true;
                // Re-renders before the first await so the executing state shows while the calls
                // run.
                StateHasChanged();

                try
                {
                    // Rows are archived one at a time. If a call throws, the loop stops there,
                    // rows already processed stay archived and only the error toast appears. An
                    // empty selection makes no calls but still shows the success toast.
                    foreach (var r in _table.Selected)
                    {
                        await VeeamBackupsProxy.SetVeeamO365ObjectArchived(r.DeviceId, r.VeeamObjectId, true);
                    }
                    await JsHelper.ToastSuccess(JS);
                }
                catch (Exception e)
                {
                    await Helpers.ErrorHelper.ToastError(JS, e);
                }

                // Reached after success and after a caught error, but skipped if the error toast
                // itself throws.
                _isActionExecuting = false;
                StateHasChanged();
            }
            finally
            {
                if (spinner != null) await spinner.DisposeAsync();
            }
        }

        private IconWithPopoverModel GetDeviceConnectStatusIcon(VeeamO365ReportObjectRowUi device)
        {
            // Each known status maps to a localized label, a popover showing the last heartbeat,
            // and a colour: Connected gives Success, a long gap gives Error and a short gap gives
            // Warning. Any other value throws ArgumentOutOfRangeException.
            return device.DeviceConnectStatus switch
            {
                DeviceConnectStatusUi.Connected => IconWithPopoverHelper.GetStatusIconWithMessage(
                    LocalizationHelper.Localize(DeviceConnectStatusUi.Connected),
                    IconWithPopoverHelper.GetPopoverMessageModel(
                        string.Format(LocalizationHelper.Localize(this, "LastCheckIn"), device.LastHeartbeat),
                        false), ColorStyle.Success),
                DeviceConnectStatusUi.LongPeriodWithoutConnection => IconWithPopoverHelper.GetStatusIconWithMessage(
                    LocalizationHelper.Localize(DeviceConnectStatusUi.LongPeriodWithoutConnection),
                    IconWithPopoverHelper.GetPopoverMessageModel(
                        string.Format(LocalizationHelper.Localize(this, "LastSeen"), device.LastHeartbeat), true), ColorStyle.Error),
                DeviceConnectStatusUi.ShortPeriodWithoutConnection => IconWithPopoverHelper.GetStatusIconWithMessage(
                    LocalizationHelper.Localize(DeviceConnectStatusUi.ShortPeriodWithoutConnection),
                    IconWithPopoverHelper.GetPopoverMessageModel(
                        string.Format(LocalizationHelper.Localize(this, "LastSeen"), device.LastHeartbeat), true), ColorStyle.Warning),
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
