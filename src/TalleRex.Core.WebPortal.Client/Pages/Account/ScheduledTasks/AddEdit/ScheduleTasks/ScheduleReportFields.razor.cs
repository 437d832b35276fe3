/*
 * Renders the shared fields of a scheduled report, an email box and a multi-select of notification
 * groups, and keeps no state of its own. Both values come in as parameters, and every edit is
 * handed straight to EmailChanged or NotificationGroupIdsChanged. The parent must store the new
 * value and pass it back for the controls to show it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ScheduleReportFields : ComponentBase
{
    [Parameter] public string Email { get; set; } = null!;
    [Parameter] public EventCallback<string> EmailChanged { get; set; }
    [Parameter] public EventCallback<int[]> NotificationGroupIdsChanged { get; set; }
    /// <summary>
    /// Defaults to an empty array so the selector receives a non-null value when the parent sets
    /// nothing.
    /// </summary>
    [Parameter] public int[] NotificationGroupIds { get; set; } = [];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Label_Email"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(inputBuilder =>
        {
            inputBuilder.OpenComponent<TextInput<string>>(3);
            inputBuilder.AddComponentParameter(4, "Value", Email);
            inputBuilder.AddComponentParameter(5, "ValueChanged",
                EventCallback.Factory.Create<string>(this, EmailChanged));
            inputBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The group selector is the ChildContent of NotificationGroupsAuthorize, so whether it is
        // shown depends on that component; the email field above sits outside it.
        builder.OpenComponent<NotificationGroupsAuthorize>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(authorizedBuilder =>
        {
            authorizedBuilder.OpenComponent<EditorWithLabel>(8);
            authorizedBuilder.AddComponentParameter(9, "Label", LocalizationHelper.Localize(this, "Label_NotificationGroups"));
            authorizedBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(selectorBuilder =>
            {
                selectorBuilder.OpenComponent<NotificationGroupsSelector>(11);
                // With Multiple set, selections arrive as an int array through
                // NotificationGroupIdsChanged rather than as a single value.
                selectorBuilder.AddComponentParameter(12, "Multiple", true);
                selectorBuilder.AddComponentParameter(13, "SelectedValues", NotificationGroupIds);
                selectorBuilder.AddComponentParameter(14, "SelectedValuesChanged",
                    EventCallback.Factory.Create<int[]>(this, NotificationGroupIdsChanged));
                selectorBuilder.CloseComponent();
            }));
            authorizedBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
