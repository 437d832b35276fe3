/*
 * Renders the editor for a scheduled task that takes an inactivity period as an integer and one
 * text box of email addresses to notify. SetParameters hands the stored parameters to the base
 * class, loads both fields by key and re-renders. GetParameters returns them under the same keys,
 * period first.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class InactiveUserNotification : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_INACTIVE_USER_NOTIFICATION";

    private const string InactivityPeriod = "INACTIVITY_PERIOD";
    private const string EmailAddressesToNotify = "EMAIL_ADDRESSES_TO_NOTIFY";

    /// <summary>
    /// Starts at 0 and stays 0 if nothing is loaded. The number input edits it directly, and no
    /// range is enforced here.
    /// </summary>
    private int _inactivityPeriod;
    /// <summary>
    /// All addresses share one string, saved as typed with no splitting or validation here.
    /// </summary>
    private string? _emailAddressesToNotify;

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<EditorWithLabel>(0);
        b.AddComponentParameter(1, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<InactiveUserNotification>(this, "InactivityPeriod"));
        b.AddComponentParameter(2, nameof(EditorWithLabel.ChildContent), (RenderFragment)(b7 =>
        {
            b7.OpenComponent<NumberInput<int>>(3);
            b7.AddComponentParameter(4, "Value", _inactivityPeriod);
            b7.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => _inactivityPeriod = __value));
            b7.CloseComponent();
        }));
        b.CloseComponent();
        
        b.AddMarkupContent(6, "\r\n\r\n");
        b.OpenComponent<EditorWithLabel>(7);
        b.AddComponentParameter(8, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<InactiveUserNotification>(this, "EmailAddressesToNotify"));
        b.AddComponentParameter(9, nameof(EditorWithLabel.ChildContent), (RenderFragment)(b8 =>
        {
            b8.OpenComponent<TextInput<string>>(10);
            b8.AddComponentParameter(11, "Value", _emailAddressesToNotify);
            b8.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => _emailAddressesToNotify = __value));
            b8.CloseComponent();
        }));
        b.CloseComponent();
    }
        
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        // Read after base.SetParameters so the lookups follow the new array; StateHasChanged then
        // shows the values.
        _inactivityPeriod = SetIntegerParameter(InactivityPeriod);
        _emailAddressesToNotify = SetStringParameter(EmailAddressesToNotify);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var inactivityPeriodParameter = GetParameter(_inactivityPeriod, InactivityPeriod);
        var emailAddressesToNotifyParameter = GetParameter(_emailAddressesToNotify, EmailAddressesToNotify);
        
        // Both values are always returned, even when the period is 0 or the addresses are null.
        return [inactivityPeriodParameter, emailAddressesToNotifyParameter];
    }
}
