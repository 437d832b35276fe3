/*
 * Provides the editor for a scheduled task that reports users checked in past an hours threshold.
 * It renders four fields: notification groups, a summary email list, a threshold dropdown and a
 * work-mode dropdown. Each field is bound two-way, through ValueChanged callbacks, to a private
 * field or to the inherited NotificationGroupIds. OnInitializedAsync fills the dropdown options,
 * SetParameters loads stored values by key, and GetParameters writes them back under the same
 * three keys. Validate accepts only a threshold that parses as an integer from 1 to 24.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class UsersCheckedInOver8Hours : ScheduleTaskBase
{
    /// <summary>
    /// Kept as a string because the dropdown works with string values. It starts at "8", which
    /// Validate accepts, and is parsed only in Validate.
    /// </summary>
    private string _hoursThresholdString = "8";
    private string _workMode = "All";
    /// <summary>
    /// Both option arrays start empty, so any render before OnInitializedAsync fills them gets an
    /// empty list rather than null.
    /// </summary>
    private DropdownItem<string>[] _hoursThresholdOptions = [];
    private DropdownItem<string>[] _workModeOptions = [];

    /// <summary>
    /// Keys under which the three values are loaded in SetParameters and saved in GetParameters.
    /// Renaming one would leave values already stored under the old key unread.
    /// </summary>
    private const string SummaryEmailList = "SUMMARY_EMAIL_LIST";
    private const string HoursThreshold = "HOURS_THRESHOLD";
    private const string WorkMode = "WORK_MODE";

    private string? _summaryEmailList;

    /// <summary>
    /// Builds the form by hand. The sequence numbers are fixed literals so Blazor's diffing can
    /// match frames across renders. The notification-group field sits inside
    /// NotificationGroupsAuthorize, and its value lives in the inherited NotificationGroupIds
    /// rather than in a field of this class.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<NotificationGroupsAuthorize>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(groupsBuilder =>
        {
            groupsBuilder.OpenComponent<EditorWithLabel>(2);
            groupsBuilder.AddComponentParameter(3, "Label", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "NotificationGroups"));
            groupsBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(selectorBuilder =>
            {
                selectorBuilder.OpenComponent<NotificationGroupsSelector>(5);
                selectorBuilder.AddComponentParameter(6, "Multiple", true);
                selectorBuilder.AddComponentParameter(7, "SelectedValues", NotificationGroupIds);
                // The selector reports the chosen group ids as an array, which replaces
                // NotificationGroupIds as a whole.
                selectorBuilder.AddComponentParameter(8, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => NotificationGroupIds = value));
                selectorBuilder.CloseComponent();
                selectorBuilder.OpenComponent<Note>(10);
                selectorBuilder.AddComponentParameter(11, "Text", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "NotificationGroupsNote"));
                selectorBuilder.CloseComponent();
            }));
            groupsBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(13);
        builder.AddComponentParameter(14, "Label", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "SummaryEmailList"));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<TextInput<string>>(16);
            contentBuilder.AddComponentParameter(17, "Value", _summaryEmailList);
            contentBuilder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _summaryEmailList = value));
            contentBuilder.CloseComponent();
            contentBuilder.OpenComponent<Note>(20);
            contentBuilder.AddComponentParameter(21, "Text", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "SummaryEmailListNote"));
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(23);
        builder.AddComponentParameter(24, "Label", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "HoursThreshold"));
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<DropdownSelector<string>>(26);
            contentBuilder.AddComponentParameter(27, "Class", "styled-as-input");
            // The option array is converted on every render, so options assigned in
            // OnInitializedAsync appear on the next render.
            contentBuilder.AddComponentParameter(28, "Items", _hoursThresholdOptions.ToDropdownSelectorItems());
            contentBuilder.AddComponentParameter(29, "SelectedValue", _hoursThresholdString);
            // A null selection is stored as an empty string, which then fails int.TryParse in
            // Validate instead of throwing.
            contentBuilder.AddComponentParameter(30, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _hoursThresholdString = value ?? string.Empty));
            contentBuilder.CloseComponent();
            contentBuilder.OpenComponent<Note>(32);
            contentBuilder.AddComponentParameter(33, "Text", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "HoursThresholdNote"));
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(35);
        builder.AddComponentParameter(36, "Label", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "WorkMode"));
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<DropdownSelector<string>>(38);
            contentBuilder.AddComponentParameter(39, "Class", "styled-as-input");
            contentBuilder.AddComponentParameter(40, "Items", _workModeOptions.ToDropdownSelectorItems());
            contentBuilder.AddComponentParameter(41, "SelectedValue", _workMode);
            // A null selection falls back to "All", the same default used in SetParameters and
            // OnInitializedAsync.
            contentBuilder.AddComponentParameter(42, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _workMode = value ?? "All"));
            contentBuilder.CloseComponent();
            contentBuilder.OpenComponent<Note>(44);
            contentBuilder.AddComponentParameter(45, "Text", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "WorkModeNote"));
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Initialize hours threshold options (1-24)
        _hoursThresholdOptions = [];
        // Produces values "1" through "24" with text equal to the value, so every choice lies in
        // the range Validate accepts.
        for (var i = 1; i <= 24; i++)
        {
            _hoursThresholdOptions = [.. _hoursThresholdOptions, new DropdownItem<string>($"{i}", $"{i}")];
        }

        // Initialize work mode options
        _workModeOptions =
         [
             new DropdownItem<string>("All", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "AllUsers")),
            new DropdownItem<string>("Hourly", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "HourlyUsers")),
            new DropdownItem<string>("Salary", LocalizationHelper.Localize<UsersCheckedInOver8Hours>(this, "SalaryUsers"))
         ];

        // Set default work mode value if not set
        if (string.IsNullOrEmpty(_workMode))
        {
            _workMode = "All";
        }

        // Requests a re-render so the dropdowns show the options just built.
        StateHasChanged();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _summaryEmailList = SetStringParameter(SummaryEmailList);
        // Stored as it comes, with no range check; an out-of-range or non-numeric value is caught
        // only when Validate runs.
        _hoursThresholdString = SetStringParameter(HoursThreshold);
        var workModeValue = SetStringParameter(WorkMode);
        // A null or empty stored work mode becomes "All", so a missing value shows the All option.
        _workMode = string.IsNullOrEmpty(workModeValue) ? "All" : workModeValue;
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // The threshold is saved as the selected string, not as a parsed number.
        var summaryEmailList = GetParameter(_summaryEmailList, SummaryEmailList);
        var hoursThreshold = GetParameter(_hoursThresholdString, HoursThreshold);
        var workMode = GetParameter(_workMode, WorkMode);

        return
        [
            summaryEmailList, hoursThreshold, workMode
        ];
    }

    /// <summary>
    /// Identifies the task this editor configures. The id keeps "8_HOURS" even though the threshold
    /// can be any value from 1 to 24.
    /// </summary>
    public override string TaskId => "SCHEDULE_TASK_USERS_CHECKED_IN_OVER_8_HOURS";

    public override bool AllowSetParrametersForNewSchedule => true;

    /// <summary>
    /// Worked cases: "8" and "24" pass, "0" and "25" fail the range check, and "" or null fails
    /// TryParse. Work mode, email list and groups are not checked here.
    /// </summary>
    public override bool Validate()
    {
        // Validate hours threshold
        if (int.TryParse(_hoursThresholdString, out var hours))
        {
            if (hours < 1 || hours > 24)
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        return true;
    }
}
