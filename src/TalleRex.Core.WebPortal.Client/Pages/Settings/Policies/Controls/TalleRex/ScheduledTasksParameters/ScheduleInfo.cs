/*
 * Blazor component for editing a schedule's settings. On initialization it builds the
 * minimum-severity dropdown items and records whether the current user is an administrator. When
 * the schedule type changes, it writes the new type into Model, resets the day fields for
 * schedules whose ScheduleId is 0, and sets per-type limits or defaults.
 */
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Client.Services;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Users;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters;

public partial class ScheduleInfo : ComponentBase
{
    [Inject]
    private AuthStateProvider Auth { get; set; }

    [Parameter]
    public EventCallback<ScheduleInfoUi> ModelChanged { get; set; }

    [Parameter]
    public ScheduleInfoUi Model { get; set; } = new ScheduleInfoUi();

    /// <summary>
    /// Set only for Weekly (7) and Monthly (31); other types keep whatever value it already had,
    /// which starts at 0.
    /// </summary>
    private int _maxWeekMonthDayValue;
    private bool _isCurrentUserAdmin;
    private DropdownItem<int>[] _minSeverities;


    protected async override Task OnInitializedAsync()
    {
        GetMinSeverities();

        var user = await Auth.GetCurrentUser();
        // A missing role is replaced by the enum's default value before it is compared.
        _isCurrentUserAdmin = user.Role.GetValueOrDefault() == UserRoleUi.Administrator;

        await base.OnInitializedAsync();
    }

    private void GetMinSeverities()
    {
        // Keys are the enum values cast to int, so a selected key casts straight back to
        // ScheduleMinSeverity.
        _minSeverities = [
            new() { Key = (int)ScheduleMinSeverity.Critical, Label = ScheduleMinSeverity.Critical.Localize() },
            new() { Key = (int)ScheduleMinSeverity.Warning, Label = ScheduleMinSeverity.Warning.Localize() },
            new() { Key = (int)ScheduleMinSeverity.Info, Label = ScheduleMinSeverity.Info.Localize() }
        ];
    }

    private void OnScheduleTypeChanged(ScheduleTypeUi? scheduleType)
    {
        GetDefaultValuesForScheduleType(scheduleType);
    }

    private void GetDefaultValuesForScheduleType(ScheduleTypeUi? scheduleType)

    {
        // A null type becomes Unkown, which matches no case below, so the day limit and start time
        // stay as they were.
        Model.ScheduleType = scheduleType ?? ScheduleTypeUi.Unkown;
        // Only a schedule with ScheduleId 0 gets its month day and weekdays reset, so switching
        // type on an existing schedule keeps its saved days.
        if (Model.ScheduleId == 0)
        {
            Model.MonthDay = 1;
            Model.WeekDays = ScheduleWeekDaysUi.Monday;
        }

        switch (Model.ScheduleType)
        {
            case ScheduleTypeUi.Weekly:
                _maxWeekMonthDayValue = 7;
                break;
            case ScheduleTypeUi.Monthly:
                _maxWeekMonthDayValue = 31;
                break;
            case ScheduleTypeUi.Weekdays:
                // Choosing Weekdays overwrites any start time with 12:00.
                Model.StartTime = new DateTime(2000, 1, 1, 12, 0, 0);
                break;
        }
    }
}
