/*
 * Maps the task's single stored notification email parameter to a string field and back.
 * SetParameters loads it by key and re-renders. GetParameters returns a one-element array under
 * the same key.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Schedule Task: Generate missing managers.
/// </summary>
public partial class GenerateMissingManagers: ScheduleTaskBase
{
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    public override string TaskId { get; } = "SCHEDULE_TASK_GENERATE_MISSING_MANAGERS";

    private string _emailAddressToNotify;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        var baseParams = parameters;
        base.SetParameters(baseParams);
        // Read after the base call, which receives the full array. The helper takes only the key.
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
