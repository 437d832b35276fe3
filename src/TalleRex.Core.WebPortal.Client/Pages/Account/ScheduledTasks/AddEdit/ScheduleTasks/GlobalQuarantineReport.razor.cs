/*
 * Holds one stored parameter, an email address to notify, as a string field for this task.
 * SetParameters fills it by key and re-renders. GetParameters wraps it back into a one-element
 * array.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Schedule Task: Global quarantine report.
/// </summary>
public partial class GlobalQuarantineReport: ScheduleTaskBase
{
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    public override string TaskId { get; } = "SCHEDULE_TASK_GLOBAL_QUARANTINE_REPORT";

    private string _emailAddressToNotify;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        var baseParams = parameters;
        base.SetParameters(baseParams);
        // Looked up by key after the base has the array. A save before any load sends the field's
        // default of null.
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        ScheduleTaskParameterInfoUi param = GetParameter(_emailAddressToNotify, EmailAddressToNotify);

        ScheduleTaskParameterInfoUi[] newParameters =
        {
            param
        };
        return newParameters;
    }
}
