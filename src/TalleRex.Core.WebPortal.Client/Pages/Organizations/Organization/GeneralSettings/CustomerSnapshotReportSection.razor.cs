/*
 * Loads, edits and sends a per-organization customer snapshot report schedule. On initialization
 * it fetches every schedule for the fixed task id within the package and loads the organization.
 * It then picks the schedule whose organization-id parameter matches that organization and fills
 * recipients, day of month and notification groups from it. UpdateCustomerSnapshotReportSchedule
 * and SendReport both push those shared fields through the same controller call, and differ only
 * in the schedule id and boolean flag they pass.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings;

public partial class CustomerSnapshotReportSection
{
    private const string TaskId = "SCHEDULE_TASK_CUSTOMER_SNAPSHOT_REPORT";
    private const string RecipientParameter = "RECIPIENTS";
    private const string OrganizationIdParameter = "ORGANIZATION_ID";
    private const string DayOfMonthParameter = "DAY_OF_MONTH";

    private OrganizationUi? _organization;
    /// <summary>
    /// Upper bound of the day dropdown, so days 1 through 30 are offered and 31 can never be
    /// selected.
    /// </summary>
    private const int EndDay = 30;
    private const int ReportDefaultDay = 5;
    private ScheduleInfoUi? _task;
    /// <summary>
    /// Holds the matched schedule's id, or null when none matched;
    /// UpdateCustomerSnapshotReportSchedule replaces it with the id the controller returns, so
    /// later saves pass that id back.
    /// </summary>
    private int? _taskId;
    private bool _taskEnabled;
    private bool _isSending;
    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter]
    public int PackageId { get; set; }

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IOrganizationGeneralSettingsController Controller { get; set; } = null!;
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;
    [Inject] private IScheduledTasksController TasksController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var tasks = await Controller.GetSchedulesByTaskId(TaskId, PackageId);
            InitDays();
            // The organization must be loaded before GetOrganizationTask runs, because that method
            // matches against _organization and returns null while it is unset.
            _organization = await OrganizationSharedController.GetOrganization(OrgItemId);
            _task = GetOrganizationTask(tasks);
            if (_task is not null)
            {
                _taskEnabled = _task.Enabled;
                _taskId = _task.ScheduleId;
                var recipientsParameter = (_task.Parameters ?? []).FirstOrDefault(p => p.ParameterId != null && p.ParameterId.Equals(RecipientParameter, StringComparison.InvariantCultureIgnoreCase));
                if (recipientsParameter is not null)
                {
                    _recipients = recipientsParameter.ParameterValue ?? string.Empty;
                }

                var dayParameter = GetParameterByName(_task, DayOfMonthParameter);
                // A missing or empty day parameter falls back to 5; a non-numeric value makes
                // Convert.ToInt32 throw, which the catch below reports, and the notification
                // groups are then never assigned.
                _selectedDay = dayParameter is not null && !string.IsNullOrEmpty(dayParameter.ParameterValue)
                    ? Convert.ToInt32(dayParameter.ParameterValue, CultureInfo.InvariantCulture)
                    : ReportDefaultDay;
                _notificationGroupIds = _task.NotificationGroupIds ?? [];
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Null Parameters are treated as empty, entries with a null ParameterId are skipped, and the
    /// first case-insensitive match wins.
    /// </summary>
    private static ScheduleTaskParameterInfoUi? GetParameterByName(ScheduleInfoUi task, string name)
    {
        return (task.Parameters ?? []).FirstOrDefault(p => p.ParameterId != null && p.ParameterId.Equals(name, StringComparison.InvariantCultureIgnoreCase));
    }

    private ScheduleInfoUi? GetOrganizationTask(ScheduleInfoUi[] tasks)
    {
        foreach (var task in tasks)
        {
            var organizationIdParameter = GetParameterByName(task, OrganizationIdParameter);
            // For example, a parameter value of abc-1 matches an organization id of ABC-1, since
            // the comparison ignores case; the first matching schedule is returned and later ones
            // are ignored.
            if (_organization is not null && organizationIdParameter is not null && !string.IsNullOrEmpty(organizationIdParameter.ParameterValue) && organizationIdParameter.ParameterValue.Equals(_organization.OrganizationId, StringComparison.InvariantCultureIgnoreCase))
            {
                return task;
            }
        }

        return null;
    }

    public async Task UpdateCustomerSnapshotReportSchedule()
    {
        // Nothing is saved when the schedule toggle is off or the organization failed to load.
        if (_taskEnabled && _organization is not null)
        {
            _taskId = await Controller.SetCustomerSnapshotReportTask(_taskId, _recipients, PackageId, _organization.OrganizationId ?? string.Empty, _selectedDay, false, _notificationGroupIds);
            await Task.CompletedTask;
        }
    }

    private void InitDays()
    {
        _days = Enumerable.Range(1, EndDay).Select(i => new DropdownSelectorItem<int>(i, i.ToString(CultureInfo.InvariantCulture))).ToArray();
    }

    private DropdownSelectorItem<int>[] _days = [];
    private string _recipients = string.Empty;
    private int _selectedDay = ReportDefaultDay;
    private int[] _notificationGroupIds = [];

    private async Task SendReport()
    {
        _isSending = true;
        try
        {
            if (_organization is null)
            {
                return;
            }

            // Passes a null schedule id and a true flag, and discards the returned id, so _taskId
            // stays as it was.
            await Controller.SetCustomerSnapshotReportTask(null, _recipients, PackageId, _organization.OrganizationId ?? string.Empty, _selectedDay, true, _notificationGroupIds);
            await JsHelper.ToastSuccess(Js, this.Localize("Report.Success"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Runs even on the early return above, so the sending flag is cleared on every path.
            _isSending = false;
        }
    }
}
