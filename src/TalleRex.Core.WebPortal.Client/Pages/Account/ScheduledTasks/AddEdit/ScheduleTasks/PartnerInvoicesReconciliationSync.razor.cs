/*
 * Edits the one integer setting of the partner invoices reconciliation sync task. SetParameters
 * reads that setting into _daysBefore after calling the base class and then re-renders.
 * GetParameters returns the setting under the same key.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class PartnerInvoicesReconciliationSync : ScheduleTaskBase
{
    public override string TaskId => $"SCHEDULE_TASK_PARTNER_INVOICES_RECONCILIATION_SYNC";
    /// <summary>
    /// Used both to read and to write the value, so it must match the key of the stored parameter.
    /// </summary>
    private const string DaysBefore = "DAYS_BEFORE";

    private int _daysBefore;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _daysBefore = SetIntegerParameter(DaysBefore);
        
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var daysBefore = GetParameter(_daysBefore, DaysBefore);

        return new ScheduleTaskParameterInfoUi[] { daysBefore };
    }
}
