/*
 * Backs the editor for the email-sending schedule task. SetParameters reads four string values by
 * key into private fields, and GetParameters builds parameter entries from those fields under the
 * same keys. The key constants are the only link between the two directions, so changing one
 * changes what is both read and written.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class SendEmailNotification : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_SEND_MAIL";

    private const string MailFrom = "MAIL_FROM";
    private const string MailTo = "MAIL_TO";
    private const string MailSubject = "MAIL_SUBJECT";
    private const string MailBody = "MAIL_BODY";

    private string _mailFrom;
    private string _mailTo;
    private string _mailSubject;
    private string _mailBody;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _mailFrom = SetStringParameter(MailFrom);
        _mailTo = SetStringParameter(MailTo);
        _mailSubject = SetStringParameter(MailSubject);
        _mailBody = SetStringParameter(MailBody);
        // Asks Blazor to re-render so the bound inputs show the values just loaded.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var mailFrom = GetParameter(_mailFrom, MailFrom);
        var mailTo = GetParameter(_mailTo, MailTo);
        var mailSubject = GetParameter(_mailSubject, MailSubject);
        var mailBody = GetParameter(_mailBody, MailBody);

        return [mailFrom, mailTo, mailSubject, mailBody];
    }
}
