/*
 * Loads a user's check-in policy into a Blazor settings control, fills two dropdown sources (lunch
 * intervals and the weekday a work week starts on), and exposes DateTimeOffset wrappers so time
 * pickers can edit the model's TimeSpan fields. On submit it saves the model, replaces it with the
 * returned one and publishes a CheckInEvent on the component bus. A load failure shows a localized
 * error toast instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public partial class CheckInPolicy : ControlBase<CheckInPolicyUi>
{
    [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; }

    [Inject] IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

    [Inject] IStringLocalizer<CheckInPolicy> Localizer { get; set; }

    [Inject] IJSRuntime Js { get; set; }

    [Inject] private ComponentBus Bus { get; set; }

    private readonly List<DropdownItem<int>> lunchIntervalsList = new();

    private readonly DropdownItem<DayOfWeek>[] workWeekStartsOnItems = new DropdownItem<DayOfWeek>[7];

    /// <summary>
    /// The getter adds the stored time to today's local midnight, so 08:30 becomes today at 08:30;
    /// the setter keeps only the time of day and drops the date.
    /// </summary>
    private DateTimeOffset workWeekStartTimeBinding
    {
        get => new(DateTime.Today.Add(Model.WorkWeekStartTime));
        set => Model.WorkWeekStartTime = value.TimeOfDay;
    }

    /// <summary>
    /// Same conversion for the escalation delay, so 90 minutes shows as 01:30, and any value set
    /// through the picker stays below 24 hours.
    /// </summary>
    private DateTimeOffset escalationDelayBinding
    {
        get => new DateTimeOffset(DateTime.Today.Add(Model.EscalationDelayMinutes));
        set => Model.EscalationDelayMinutes = value.TimeOfDay;
    }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            // If this call throws, both dropdowns and base initialization are skipped and only the
            // toast runs.
            Model = await PoliciesController.GetCheckInPolicySettings(UserId);

            InitLunchIntervalsDropdown();
            InitWorkWeekStartsOnDropdown();
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            // Cleared on success and on failure, so the control never stays in its loading state.
            IsLoading = false;
        }
    }

    private void InitLunchIntervalsDropdown()
    {
        // Each value is the interval in minutes, matching its label.
        lunchIntervalsList.Add(new DropdownItem<int>(15, Localizer["15 min"]));
        lunchIntervalsList.Add(new DropdownItem<int>(30, Localizer["30 min"]));
        lunchIntervalsList.Add(new DropdownItem<int>(45, Localizer["45 min"]));
        lunchIntervalsList.Add(new DropdownItem<int>(60, Localizer["1 hour"]));
    }

    protected override async Task HandleSubmit()
    {
        // The controller's returned model replaces the local one, so the form then shows the saved
        // values.
        Model = await PoliciesController.SaveCheckInPolicySettings(UserId, Model);
        // Published only after the save completes; a failed save raises no event.
        await Bus.Publish(new CheckInEvent());
    }

    private void InitWorkWeekStartsOnDropdown()
    {
        // Monday comes first here, although DayOfWeek numbers Sunday as zero.
        workWeekStartsOnItems[0] = new DropdownItem<DayOfWeek>(DayOfWeek.Monday, Localizer["Monday"]);
        workWeekStartsOnItems[1] = new DropdownItem<DayOfWeek>(DayOfWeek.Tuesday, Localizer["Tuesday"]);
        workWeekStartsOnItems[2] = new DropdownItem<DayOfWeek>(DayOfWeek.Wednesday, Localizer["Wednesday"]);
        workWeekStartsOnItems[3] = new DropdownItem<DayOfWeek>(DayOfWeek.Thursday, Localizer["Thursday"]);
        workWeekStartsOnItems[4] = new DropdownItem<DayOfWeek>(DayOfWeek.Friday, Localizer["Friday"]);
        workWeekStartsOnItems[5] = new DropdownItem<DayOfWeek>(DayOfWeek.Saturday, Localizer["Saturday"]);
        workWeekStartsOnItems[6] = new DropdownItem<DayOfWeek>(DayOfWeek.Sunday, Localizer["Sunday"]);
    }
}
