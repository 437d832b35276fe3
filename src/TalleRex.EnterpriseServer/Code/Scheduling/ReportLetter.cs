using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>
/// The letter of a scheduled task's run: to the addresses that its panel gives (';' or ',' apart), else to the users of
/// the schedule's notification groups; the space owner's mail template of the kind when one is set
/// (<see cref="MailTemplateLetters"/>): its subject, body and sender, where [Report] (and [Items]) stand for the report
/// and [Name] for each value given, as given (the caller encodes them); else the task's own subject, and its subject and
/// report as the body.
/// </summary>
internal static class ReportLetter
{
    /// <summary>An HTML table of the rows under the headers, its cells encoded.</summary>
    public static string Table(IEnumerable<string> headers, IEnumerable<IEnumerable<object?>> rows)
    {
        var html = new StringBuilder("<table border=\"1\" cellpadding=\"4\" cellspacing=\"0\"><tr>");
        foreach (var header in headers)
            html.Append("<th>").Append(WebUtility.HtmlEncode(header)).Append("</th>");
        html.Append("</tr>");
        foreach (var row in rows)
            html.Append("<tr>").Append(string.Concat(row.Select(c => $"<td>{WebUtility.HtmlEncode(Convert.ToString(c, CultureInfo.InvariantCulture) ?? "")}</td>"))).Append("</tr>");
        return html.Append("</table>").ToString();
    }

    /// <summary>The lines as an HTML list (under the intro, when one is given), each encoded.</summary>
    public static string List(IEnumerable<string> items, string? intro = null) =>
        (string.IsNullOrEmpty(intro) ? "" : $"<p>{WebUtility.HtmlEncode(intro)}</p>") + $"<ul>{string.Concat(items.Select(i => $"<li>{WebUtility.HtmlEncode(i)}</li>"))}</ul>";

    /// <summary>Sends the letter and logs where it went; false (a warning of the run) when it has no recipient or the SMTP server refuses it.</summary>
    public static bool Send(EnterpriseServerContext db, ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks,
        ScheduleInfo schedule, string? addresses, string template, string subject, string report, IDictionary<string, string>? values = null, EmailAttachment[]? attachments = null)
    {
        var to = ScheduleTaskLetters.Recipients(db, schedule, addresses, ';', ',');
        if (to.Length == 0)
            return ScheduleTaskLetters.Deliver(system, tasks, schedule, to, subject, report, true, attachments);

        var all = (values ?? new Dictionary<string, string>()).ToDictionary(v => v.Key, v => (string?)v.Value, StringComparer.OrdinalIgnoreCase);
        all["Report"] = report;
        all.TryAdd("Items", report);
        var letter = MailTemplateLetters.Compose(db, Scheduler.OwnerOf(db, schedule.PackageId) ?? security.EffectiveUserId, template, all,
            subject, $"<p>{WebUtility.HtmlEncode(subject)}</p>{report}", true);
        return ScheduleTaskLetters.Deliver(system, tasks, schedule, to, letter.Subject, letter.Body, letter.IsHtml, attachments, letter.From, letter.Priority);
    }
}
