/*
 * Carries one flag for the global spam-filtering reapply task. SetParameters reads the flag by its
 * key, and GetParameters hands the same field back under that key. Because nothing is rendered,
 * this component never changes the value between those two calls.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ReapplyGlobalSpamFilteringPolicy : ScheduleTaskBase
{
    private const string                                                                              RemoveScheduleAfterExecution = "REMOVE_SCHEDULE_AFTER_EXECUTION";

    public override string TaskId => "SCHEDULE_TASK_REAPPLY_GLOBAL_SPAM_FILTERING_POLICY";

    /// <summary>
    /// Holds the loaded value of the REMOVE_SCHEDULE_AFTER_EXECUTION entry; as a bool field it is
    /// false until SetParameters assigns it.
    /// </summary>
    private bool                                                                                      _removeScheduleAfterExecution;

    /// <summary>
    /// Renders no markup, so the user has no control here for the flag.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    }

    public override void SetParameters(TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _removeScheduleAfterExecution = SetBooleanParameter(RemoveScheduleAfterExecution);

        StateHasChanged();
    }

    public override TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // The result holds exactly one entry, the flag as it was loaded.
        var removeScheduleAfterExecution = GetParameter(_removeScheduleAfterExecution, RemoveScheduleAfterExecution);

        return
        [
            removeScheduleAfterExecution
        ];
    }
}
