/*
 * Lets a user set the one server-name setting of a scheduled cleanup of orphaned RDS user
 * profiles. A text box edits a field, SetParameters loads it from saved parameters and
 * GetParameters returns it. Unlike the audit-log form, the value is saved exactly as entered, and
 * empty is not swapped for a default.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class CleanOrphanedRdsUserProfiles : ScheduleTaskBase
{
    private const string ServerName = "SERVER_NAME";

    public override string TaskId { get; } = "SCHEDULE_TASK_CLEAN_ORPHANED_RDS_USER_PROFILES";

    private string _serverName;

    /// <summary>
    /// The sequence numbers 0–5 must stay fixed for rendering to match nodes between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "ServerName"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(3);
            content.AddComponentParameter(4, "Value", _serverName);
            content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _serverName = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // Runs first, before SetStringParameter reads the server name, and then StateHasChanged
        // redraws the text box with the loaded value.
        base.SetParameters(parameters);

        _serverName = SetStringParameter(ServerName);
        StateHasChanged();
    }

    /// <summary>
    /// Returns a one-element array holding the current text under the SERVER_NAME key.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var serverName = GetParameter(_serverName, ServerName);

        return
        [
            serverName
        ];
    }
}
