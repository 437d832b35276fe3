/*
 * Provides the editor for a scheduled task about users who have not checked in. It renders a
 * recipient email field, notification groups and a check time picked in 15-minute steps. Values
 * come in through SetParameters, which normalizes the time to a whole quarter-hour on 1 January of
 * the current year, and go out through GetParameters under two keys. Validate only requires a
 * check time, and it stores a localized message that BuildRenderTree shows under the form while it
 * is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class UsersNotCheckedIn : ScheduleTaskBase
{
    private const string EmailForSend = "EMAIL_FOR_SEND";
    private const string CheckTime = "CHECK_TIME";

    private string? _emailForSend;
    /// <summary>
    /// The date part is pinned to 1 January of the current year. 8:45 is the default used here, in
    /// OnInitializedAsync and in both fallbacks of SetParameters.
    /// </summary>
    private DateTime? _checkTime = new DateTime(DateTime.Now.Year, 1, 1, 8, 45, 0);
    /// <summary>
    /// Holds the message from the last failed Validate; null or empty hides the feedback block.
    /// </summary>
    private string? _validationError;

    public override string TaskId => "SCHEDULE_TASK_USERS_NOT_CHECKED_IN";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<UsersNotCheckedIn>(this, "EmailForSend"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<TextInput<string>>(3);
            contentBuilder.AddComponentParameter(4, "Value", _emailForSend);
            contentBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailForSend = value));
            contentBuilder.CloseComponent();
            contentBuilder.OpenComponent<Note>(7);
            contentBuilder.AddComponentParameter(8, "Text", LocalizationHelper.Localize<UsersNotCheckedIn>(this, "EmailForSendNote"));
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Unlike the email and the time, the group selection goes to the inherited
        // NotificationGroupIds rather than to a field of this class.
        builder.OpenComponent<NotificationGroupsAuthorize>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(groupsBuilder =>
        {
            groupsBuilder.OpenComponent<EditorWithLabel>(12);
            groupsBuilder.AddComponentParameter(13, "Label", LocalizationHelper.Localize<UsersNotCheckedIn>(this, "NotificationGroups"));
            groupsBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(selectorBuilder =>
            {
                selectorBuilder.OpenComponent<NotificationGroupsSelector>(15);
                selectorBuilder.AddComponentParameter(16, "Multiple", true);
                selectorBuilder.AddComponentParameter(17, "SelectedValues", NotificationGroupIds);
                selectorBuilder.AddComponentParameter(18, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => NotificationGroupIds = value));
                selectorBuilder.CloseComponent();
            }));
            groupsBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(20);
        builder.AddComponentParameter(21, "Label", LocalizationHelper.Localize<UsersNotCheckedIn>(this, "CheckTime"));
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<TimeSelector>(23);
            contentBuilder.AddComponentParameter(24, "Value", _checkTime);
            // Changes go through CheckTimeChanged, which also requests a re-render.
            // IntervalMinutes 15 matches the quarter-hour rounding in SetParameters.
            contentBuilder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, CheckTimeChanged));
            contentBuilder.AddComponentParameter(26, "IntervalMinutes", 15);
            contentBuilder.CloseComponent();
            contentBuilder.OpenElement(28, "div");
            contentBuilder.OpenComponent<Note>(29);
            contentBuilder.AddComponentParameter(30, "Text", LocalizationHelper.Localize<UsersNotCheckedIn>(this, "CheckTimeNote"));
            contentBuilder.CloseComponent();
            contentBuilder.CloseElement();
        }));
        builder.CloseComponent();

        // Rendered after all editors. The d-block class makes Bootstrap's invalid-feedback, hidden
        // by default, display without a linked invalid input.
        if (!string.IsNullOrEmpty(_validationError))
        {
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "invalid-feedback d-block");
            builder.AddContent(33, _validationError);
            builder.CloseElement();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Initialize default time if not set
        if (_checkTime == null)
        {
            _checkTime = new DateTime(DateTime.Now.Year, 1, 1, 8, 45, 0);
        }
        StateHasChanged();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _emailForSend = SetStringParameter(EmailForSend);
        
        // Set time with 15-minute intervals (default 8:45)
        var timeValue = SetDateTimeParameter(CheckTime, false, new DateTime(DateTime.Now.Year, 1, 1, 8, 45, 0));
        // Both branches leave _checkTime at a whole quarter-hour on 1 January of the current year.
        if (timeValue != null)
        {
            // Round down to 15 minutes
            var roundedMinutes = (timeValue.Value.Minute / 15) * 15;
            // Integer division floors the minute. For 9:52, 52 / 15 = 3 and 3 * 15 = 45, giving
            // 9:45; 9:07 becomes 9:00. The hour is held to 0–23, and seconds and the stored date
            // are dropped.
            var hours = Math.Max(0, Math.Min(23, timeValue.Value.Hour));
            _checkTime = new DateTime(DateTime.Now.Year, 1, 1, hours, roundedMinutes, 0);
        }
        else
        {
            _checkTime = new DateTime(DateTime.Now.Year, 1, 1, 8, 45, 0);
        }
        
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var sendEmails = GetParameter(_emailForSend, EmailForSend);
        // Uses the same false argument as the SetDateTimeParameter call in SetParameters.
        var checkTime = GetParameter(_checkTime, CheckTime, false);

        return
        [
            sendEmails, checkTime
        ];
    }

    /// <summary>
    /// Only a null time fails; the email field is not checked. The message is set or cleared here
    /// and shows on the next render.
    /// </summary>
    public override bool Validate()
    {
        if (_checkTime == null)
        {
            _validationError = LocalizationHelper.Localize<UsersNotCheckedIn>(this, "CheckTimeRequired");
            return false;
        }

        _validationError = null;
        return true;
    }

    /// <summary>
    /// A null from the picker is kept as null, so Validate then fails with CheckTimeRequired.
    /// </summary>
    private void CheckTimeChanged(DateTime? newTime)
    {
        _checkTime = newTime;
        StateHasChanged();
    }
}
