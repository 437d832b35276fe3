/*
 * Keeps one string parameter for this scheduled task, stored under a single key: SetParameters
 * loads it from the given parameters through the base helpers, and GetParameters returns it as a
 * one-element array.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class SkillsetSelfAssessmentReminder : ScheduleTaskBase
{
    /// <summary>
    /// Both SetParameters and GetParameters use this key, so a loaded value goes back out under the
    /// same name.
    /// </summary>
    private const string EmailForSend = "EMAIL_FOR_SEND";

    private string _emailForSend;

    public override string TaskId => "SCHEDULE_TASK_SKILLSET_SELF_ASSESSMENT_REMINDER";

    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    #region Lifecycle methods

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _emailForSend = SetStringParameter(EmailForSend);

        // Asks Blazor to re-render so the newly loaded value appears.
        StateHasChanged();
    }

    #endregion

    #region Abstract methods

    public override ScheduleTaskParameterInfoUi[] GetParameters() => [
        GetParameter(_emailForSend, EmailForSend),
    ];

    #endregion
}
