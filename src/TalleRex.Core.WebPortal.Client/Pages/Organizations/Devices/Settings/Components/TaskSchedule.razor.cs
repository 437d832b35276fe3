/*
 * Holds the logic behind a Blazor component that edits a task schedule passed in as a parameter.
 * Each change handler does nothing when no schedule is bound or the new value is null. Otherwise
 * it writes the value into the shared Schedule object and raises ScheduleChanged with that same
 * object. On initialization it derives the auto-run dropdown state from Schedule.AutoRun and
 * builds the list of days of the month that can be chosen.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public partial class TaskSchedule
{
    /// <summary>
    /// Starts as Disabled when Schedule is null or its AutoRun is false.
    /// </summary>
    private AutoRunStatus? _autoRunEnabled;
    private DropdownItem<int?>[] _days = Array.Empty<DropdownItem<int?>>();
    /// <summary>
    /// Last day offered, so only days 1 through 30 can be chosen and 31 never appears.
    /// </summary>
    private const int EndDay = 30;

    [Parameter]
    public TaskScheduleUi Schedule { get; set; }

    [Parameter]
    public EventCallback<TaskScheduleUi> ScheduleChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        _autoRunEnabled = Schedule?.AutoRun is true ? AutoRunStatus.Enabled : AutoRunStatus.Disabled;

        InitDays();
    }

    private async Task AutoRunStatusChanged(AutoRunStatus? status)
    {
        if (Schedule is null)
        {
            return;
        }

        // A null selection leaves both the local state and the schedule unchanged and raises no
        // event.
        if (status.HasValue)
        {
            _autoRunEnabled = status;
            // Only Enabled maps to true; any other status sets AutoRun to false.
            Schedule.AutoRun = _autoRunEnabled == AutoRunStatus.Enabled;

            await ScheduleChanged.InvokeAsync(Schedule);
        }
    }

    private async Task ScheduleTypeChanged(TaskScheduleTypeUi? scheduleType)
    {
        if (Schedule is null)
        {
            return;
        }

        if (scheduleType.HasValue)
        {
            Schedule.ScheduleType = scheduleType.Value;

            await ScheduleChanged.InvokeAsync(Schedule);
        }
    }

    private async Task StartTimeChanged(DateTime? startTime)
    {
        if (Schedule is null)
        {
            return;
        }

        if (startTime.HasValue)
        {
            Schedule.StartTime = startTime.Value;

            await ScheduleChanged.InvokeAsync(Schedule);
        }
    }

    private async Task DayOfWeekChanged(DayOfWeek? dayOfWeek)
    {
        if (Schedule is null)
        {
            return;
        }

        if (dayOfWeek.HasValue)
        {
            Schedule.DayOfWeek = dayOfWeek.Value;

            await ScheduleChanged.InvokeAsync(Schedule);
        }
    }

    private async Task DayOfMonthChanged(int? dayOfMonth)
    {
        if (Schedule is null)
        {
            return;
        }

        if (dayOfMonth.HasValue)
        {
            Schedule.DayOfMonth = dayOfMonth.Value;

            await ScheduleChanged.InvokeAsync(Schedule);
        }
    }

    private void InitDays()
    {
        // Each pass appends one item and copies the result to a new array, so 30 passes give items
        // 1 to 30 with invariant-culture labels such as "7".
        for (int i = 1; i <= EndDay; i++)
        {
            _days = _days.Append(new DropdownItem<int?>(i, i.ToString(CultureInfo.InvariantCulture)))
                .ToArray();
        }
    }
}
