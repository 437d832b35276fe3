/*
 * Builds the editor for the ticket dashboard schedule task, with a multi-select recipient picker
 * and a notification-group picker, and converts between those selections and the task's stored
 * parameters. OnInitializedAsync looks up the current user so the recipient picker can be scoped
 * by UserId. SetParameters turns the stored RECIPIENTS string into _selectedUsers, and
 * GetParameters turns it back. Validate accepts the form when at least one recipient or at least
 * one notification group is chosen. The notification groups live in the base class's
 * NotificationGroupIds and are not written by GetParameters here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class TicketDashboard : ScheduleTaskBase
{
    /// <summary>
    /// Key for the recipient user ids, which are stored together as one comma-separated string.
    /// </summary>
    private const string Recipients = "RECIPIENTS";
    [Inject] private AuthStateProvider Auth { get; set; }
    /// <summary>
    /// Set only in OnInitializedAsync and passed to the recipient selector; it stays 0 before that
    /// and when the current user has neither an effective nor a plain user id.
    /// </summary>
    private int UserId { get; set; }
    /// <summary>
    /// Every assignment in this class leaves this array non-null, whether from the selector
    /// callback, parsing or reset, so an empty array means no recipients were chosen.
    /// </summary>
    private int[] _selectedUsers = Array.Empty<int>();

    /// <summary>
    /// The sequence numbers are fixed literals that Blazor uses to match elements between renders,
    /// so each must stay unique and constant within this method when markup is added or moved.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<TicketDashboard>(this, "Recipients", null));
        builder.AddAttribute(2, "ChildContent", new RenderFragment(childBuilder =>
        {
            childBuilder.OpenComponent<AncestorsPeersTagSelector>(3);
            childBuilder.AddComponentParameter(4, "UserId", UserId);
            childBuilder.AddComponentParameter(5, "Multiple", true);
            childBuilder.AddComponentParameter(6, "AddGlobalAdmin", true);
            childBuilder.AddComponentParameter(7, "SelectedValues", _selectedUsers);
            // Changes are routed through OnSelectedUsersChanged instead of a direct assignment, so
            // a null array from the selector is stored as an empty one.
            childBuilder.AddComponentParameter(8, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, OnSelectedUsersChanged));
            childBuilder.AddComponentParameter(9, "SelectorPlaceholder", LocalizationHelper.Localize<TicketDashboard>(this, "SelectorPlaceholder_Recipients", null));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(10, "\r\n    ");
            childBuilder.OpenComponent<Note>(11);
            childBuilder.AddComponentParameter(12, "Text", LocalizationHelper.Localize<TicketDashboard>(this, "RecipientsNote", null));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n\r\n");
        // The notification group editor is passed as child content of NotificationGroupsAuthorize,
        // so that component controls whether it appears.
        builder.OpenComponent<NotificationGroupsAuthorize>(14);
        builder.AddAttribute(15, "ChildContent", new RenderFragment(childBuilder =>
        {
            childBuilder.OpenComponent<EditorWithLabel>(16);
            childBuilder.AddComponentParameter(17, "Label", LocalizationHelper.Localize<TicketDashboard>(this, "Label.NotificationGroups", null));
            childBuilder.AddAttribute(18, "ChildContent", new RenderFragment(innerBuilder =>
            {
                innerBuilder.OpenComponent<NotificationGroupsSelector>(19);
                innerBuilder.AddComponentParameter(20, "Multiple", true);
                innerBuilder.AddComponentParameter(21, "SelectedValues", NotificationGroupIds);
                // Writes straight into the base class's NotificationGroupIds, the same value that
                // Validate checks.
                innerBuilder.AddComponentParameter(22, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => NotificationGroupIds = value));
                innerBuilder.CloseComponent();
            }));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        var authUser = await Auth.GetCurrentUser();
        // Takes the effective user id first, then the user id, and falls back to 0; for example,
        // EffectiveUserId null and UserId 42 gives 42.
        UserId = authUser.EffectiveUserId ?? authUser.UserId ?? 0;
        await base.OnInitializedAsync();
        // Re-renders so the selector receives the UserId that was resolved after the first render.
        StateHasChanged();
    }

    public override string TaskId { get; } = "SCHEDULE_TASK_TICKET_DASHBOARD";

    private Task OnSelectedUsersChanged(int[] selectedUsers)
    {
        _selectedUsers = selectedUsers ?? Array.Empty<int>();
        StateHasChanged();
        return Task.CompletedTask;
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        var recipientsParameter = SetStringParameter(Recipients);

        if (!string.IsNullOrWhiteSpace(recipientsParameter))
        {
            // Entries that fail to parse become 0 and are then dropped along with negatives, while
            // duplicates are kept; " 5, abc, ,12,-3" gives [5, 12], because " " is not empty for
            // RemoveEmptyEntries but trims to a string that fails to parse.
            _selectedUsers = recipientsParameter
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(x => int.TryParse(x.Trim(), out var u) ? u : 0)
                .Where(x => x > 0)
                .ToArray();
        }
        else
        {
            _selectedUsers = Array.Empty<int>();
        }

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Joins the ids with bare commas, so [5, 12] becomes "5,12", and no recipients becomes an
        // empty string. This gives back a string that SetParameters can parse again.
        var recipientsParameter = GetParameter(
            _selectedUsers != null && _selectedUsers.Any()
                ? string.Join(",", _selectedUsers)
                : string.Empty,
            Recipients);
        // The returned array holds only the RECIPIENTS entry.
        return new[] { recipientsParameter };
    }
    public override bool Validate()
    {
        // Either list on its own is enough: no recipients plus one notification group still
        // passes.
        return (_selectedUsers != null && _selectedUsers.Any()) ||
               (NotificationGroupIds != null && NotificationGroupIds.Any());
    }
}
