/*
 * Backs the ConnectWise service desk sync task. SetParameters loads one string and one boolean by
 * key, and GetParameters writes both back under the same keys. The boolean goes through
 * SetBooleanParameter and a bool GetParameter call rather than the string helpers.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class ServiceDeskConnectWiseSync : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_SERVICE_DESK_CONNECT_WISE_SYNC";
    /// <summary>
    /// This is the only one of these four classes that overrides this flag, and it sets it to true.
    /// </summary>
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    /// <summary>
    /// The field named for skipping is read from and written to the NOT_ESCALATE_AFTER_HOURS key.
    /// </summary>
    private const string SkipAfterHours = "NOT_ESCALATE_AFTER_HOURS";

    private string _emailAddressToNotify;
    private bool _skipAfterHours;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        _skipAfterHours = SetBooleanParameter(SkipAfterHours);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        var skipAfterHours = GetParameter(_skipAfterHours, SkipAfterHours);
        
        return [emailAddressToNotify, skipAfterHours];
    }
}
