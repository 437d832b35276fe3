/*
 * Backs the weekly overtime approval task, which takes no parameters, so GetParameters always
 * returns an empty array.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class SendWeeklyOvertimeApprovalRequests : ScheduleTaskBase
{
    public override string TaskId => "SCHEDULE_TASK_SEND_WEEKLY_OVERTIME_APPROVAL_REQUESTS";

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        return [];
    }

    /// <summary>
    /// This is the only one of these classes that overrides Validate, and it accepts
    /// unconditionally because there is nothing to check.
    /// </summary>
    public override bool Validate()
    {
        return true;
    }
}
