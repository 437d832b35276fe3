/*
 * Edits the notification addresses of the password-never-expires users report task. SetParameters
 * forwards the parameters to the base class, reads the single string setting and re-renders.
 * GetParameters returns a one-element array with that string under the same key.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class PasswordNeverExpiresUsers : ScheduleTaskBase
{
    public override string TaskId => $"SCHEDULE_USERS_PASSWORD_NEVER_EXPIRES_REPORT";

    private const string EmailAddressesToNotify = "EMAIL_ADDRESSES_TO_NOTIFY";

    /// <summary>
    /// Holds the addresses as one string, exactly as read.
    /// </summary>
    private string _emailAddressesToNotify;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _emailAddressesToNotify = SetStringParameter(EmailAddressesToNotify);

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressesToNotify = GetParameter(_emailAddressesToNotify, EmailAddressesToNotify);

        return new ScheduleTaskParameterInfoUi[] { emailAddressesToNotify };
    }
}
