/*
 * Edits the settings of the weekly timesheet lock reminder task, which are a free-text email list
 * and a multi-select of notification groups. SetParameters loads the saved EMAIL_ADDRESSES value
 * into _summaryEmailList and re-renders. Each input writes edits straight back to its field.
 * GetParameters packs the email list back under the same key. The group selection is bound to the
 * inherited NotificationGroupIds property rather than to a field declared in this class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class WeeklyTimesheetLockReminder : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_WEEKLY_TIMESHEET_LOCK_REMINDER";

    /// <summary>
    /// This key is used both when reading in SetParameters and when writing in GetParameters, so
    /// changing it in only one place would lose the saved value on reload.
    /// </summary>
    private const string EmailAddresses = "EMAIL_ADDRESSES";

    /// <summary>
    /// Holds the text exactly as typed, and stays null until SetParameters runs or the user types.
    /// </summary>
    private string? _summaryEmailList;

    /// <summary>
    /// The sequence numbers passed to the builder are fixed literals that Blazor uses to match
    /// elements between renders, so an added element needs a new unique number rather than a
    /// renumbering of the others.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", (object?) LocalizationHelper.Localize(this, "Email"));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", _summaryEmailList);
            __builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _summaryEmailList = __value, _summaryEmailList)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(6, "\r\n    ");
            __builder2.OpenComponent<Components.FormControls.Note>(7);
            __builder2.AddComponentParameter(8, "Text", (object?) LocalizationHelper.Localize(this, "SummaryEmailListNote"));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\r\n\r\n");
        // The group editor is nested inside NotificationGroupsAuthorize, so whether it shows
        // depends on that component.
        __builder.OpenComponent<NotificationGroupsAuthorize>(10);
        __builder.AddAttribute(11, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<EditorWithLabel>(12);
            __builder2.AddComponentParameter(13, "Label", (object?) LocalizationHelper.Localize(this, "NotificationGroups"));
            __builder2.AddAttribute(14, "ChildContent", (RenderFragment) (__builder3 =>
            {
                __builder3.OpenComponent<NotificationGroupsSelector>(15);
                // Multiple lets the selector hold several group ids in the int array bound below.
                __builder3.AddComponentParameter(16, "Multiple", (object?) true);
                __builder3.AddComponentParameter(17, "SelectedValues", (object?) NotificationGroupIds);
                __builder3.AddComponentParameter(18, "SelectedValuesChanged", (object?) EventCallback.Factory.Create<int[]?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => NotificationGroupIds = __value, NotificationGroupIds)));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    public override void SetParameters(Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]? parameters)
    {
        // This base call runs before the field is filled, since SetStringParameter receives only a
        // key and no parameter array.
        base.SetParameters(parameters);

        _summaryEmailList = SetStringParameter(EmailAddresses);

        // The field is assigned outside Blazor's own parameter flow, so a render is requested
        // explicitly to show the loaded value.
        StateHasChanged();
    }

    public override Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]? GetParameters()
    {
        var emailAddresses = GetParameter(_summaryEmailList, EmailAddresses);

        // This is a single-entry array, so any value added to the form needs its own entry here to
        // be saved.
        return [emailAddresses];
    }
}
