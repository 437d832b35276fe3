using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>
/// The letter of a scheduled task's run: to the addresses that its panel gives, else to the users of the schedule's
/// notification groups; the space owner's mail template of the kind (its subject and HTML body, where [Report] stands
/// for the report's table and [Name] for each value given) when one is set, else the task's own subject and body.
/// </summary>
internal static class ReportLetter
{
    /// <summary>An HTML table of the rows under the headers.</summary>
    public static string Table(string[] headers, IEnumerable<string?[]> rows) => ScheduleLetter.Table(headers, rows);

    /// <summary>Sends the letter and logs where it went; false (a warning of the run) when it has no recipient or the SMTP server refuses it.</summary>
    public static bool Send(EnterpriseServerContext db, ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks,
        ScheduleInfo schedule, string? addresses, string template, string subject, string report, IDictionary<string, string>? values = null, EmailAttachment[]? attachments = null)
    {
        var to = ScheduleTaskLetters.Recipients(db, schedule, addresses, ';', ',');
        if (to.Length == 0)
        {
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, schedule.ScheduleName, "The report was not sent: no e-mail address and no notification group with recipients.", "");
            return false;
        }

        var owner = Scheduler.OwnerOf(db, schedule.PackageId) ?? security.EffectiveUserId;
        var letter = users.GetMailTemplate(owner, template);
        string Fill(string text)
        {
            text = text.Replace("[Report]", report, StringComparison.OrdinalIgnoreCase);
            foreach (var (name, value) in values ?? new Dictionary<string, string>())
                text = text.Replace($"[{name}]", WebUtility.HtmlEncode(value), StringComparison.OrdinalIgnoreCase);
            return text;
        }
        var body = string.IsNullOrWhiteSpace(letter?.HtmlBody) ? $"<p>{WebUtility.HtmlEncode(subject)}</p>{report}" : Fill(letter.HtmlBody);
        var title = string.IsNullOrWhiteSpace(letter?.Subject) ? subject : Fill(letter.Subject);
        var result = system.SendMail(null!, to, title, body, true, attachments ?? []);
        if (result != 0)
        {
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, schedule.ScheduleName, $"The report to {to} was not sent (SMTP answered {result}).", "");
            return false;
        }
        tasks.Write($"The report was sent to {to}.");
        return true;
    }
}
