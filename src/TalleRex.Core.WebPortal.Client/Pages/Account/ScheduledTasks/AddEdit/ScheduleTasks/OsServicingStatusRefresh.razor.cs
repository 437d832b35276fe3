/*
 * Handles the OS servicing status refresh task, which takes no parameters of its own. The
 * component only forwards incoming parameters to the base class and re-renders, always returns an
 * empty parameter list, and always passes validation.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class OsServicingStatusRefresh : ScheduleTaskBase
{
    public override string TaskId => $"SCHEDULE_TASK_OS_SERVICING_STATUS_REFRESH";

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        return Array.Empty<ScheduleTaskParameterInfoUi>();
    }

    public override bool Validate() => true;
}
