/*
 * Moves one email address parameter between the stored parameter array and a string field.
 * SetParameters loads it by key and then triggers a re-render. GetParameters sends it back as the
 * only element of a new array.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Schedule Task: Google domain shared contacts sync.
/// </summary>
public partial class GoogleDomainSharedContactsSync: ScheduleTaskBase
{
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    public override string TaskId { get; } = "SCHEDULE_TASK_GOOGLE_DOMAIN_SHARED_CONTACTS_SYNC";
    
    private string _emailAddressToNotify;
    
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        var baseParams = parameters;
        base.SetParameters(baseParams);
        // The helper receives just the key, so it runs after base.SetParameters has been handed
        // the array.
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
