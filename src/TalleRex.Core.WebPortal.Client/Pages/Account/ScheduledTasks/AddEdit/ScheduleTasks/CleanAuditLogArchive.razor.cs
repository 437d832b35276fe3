/*
 * Edits the single day-count parameter of the audit-log archive cleanup task: SetParameters reads
 * it from the stored parameters and re-renders, and GetParameters writes it back under the same
 * NUMBER_OF_DAYS key.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class CleanAuditLogArchive : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_CLEAN_AUDIT_LOG_ARCHIVE";

    private const string NumberOfDays = "NUMBER_OF_DAYS";

    private int _numberOfDays;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _numberOfDays = SetIntegerParameter(NumberOfDays);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        return
         [
             GetParameter(_numberOfDays, NumberOfDays)
         ];
    }
}
