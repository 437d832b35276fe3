/*
 * Edits the single email setting of the pending password changes report task. SetParameters reads
 * the setting into _email after calling the base class, and GetParameters returns it under the
 * same EMAIL key.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class PasswordChangesPendingReport : ScheduleTaskBase
{
    public override string TaskId => $"SCHEDULE_TASK_PASSWORD_CHANGES_PENDING_REPORT";
    private const string Email = "EMAIL";

    /// <summary>
    /// Holds whatever the base helper returned for EMAIL, and is sent back unchanged by
    /// GetParameters.
    /// </summary>
    private string _email;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _email = SetStringParameter(Email);
        
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var email = GetParameter(_email, Email);

        return new ScheduleTaskParameterInfoUi[] { email };
    }
}
