using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>
/// A scheduled task's letter: to the addresses that its panel gives, else to the members of the schedule's
/// notification groups; its subject and HTML body from the mail template that names the kind as the space's owner
/// sees it (its own or inherited), the template's [Name] variables filled from the values ([Report] the task's
/// report), else the task's own subject and report. A letter that can't go is a warning of the run.
/// </summary>
public sealed class ScheduleLetter(ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks)
{
    private static readonly Regex Variable = new(@"\[([A-Za-z][A-Za-z0-9_.]*)\]", RegexOptions.Compiled);

    public Task<bool> Send(ScheduleInfo schedule, string? addresses, string templateName, string subject, string report,
        IDictionary<string, string>? values = null, EmailAttachment[]? attachments = null)
    {
        var to = ScheduleTaskLetters.Recipients(users, schedule, addresses);
        if (string.IsNullOrWhiteSpace(to))
        {
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, schedule.ScheduleName, "No address to send the report to: the schedule gives none and has no notification group with members.", null);
            return Task.FromResult(false);
        }

        var all = new Dictionary<string, string>(values ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase) { ["Report"] = report };
        string Fill(string? text) => string.IsNullOrEmpty(text) ? string.Empty : Variable.Replace(text, m => all.TryGetValue(m.Groups[1].Value, out var v) ? v ?? "" : m.Value);
        var template = users.GetMailTemplate(security.EffectiveUserId, templateName);
        var letterSubject = string.IsNullOrWhiteSpace(template?.Subject) ? subject : Fill(template.Subject);
        var body = string.IsNullOrWhiteSpace(template?.HtmlBody) ? report : Fill(template.HtmlBody);
        var result = system.SendMail(null!, to, letterSubject, body, true, attachments!);
        if (result < 0)
        {
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, schedule.ScheduleName, $"The report to {to} was not sent ({result}).", null);
            return Task.FromResult(false);
        }
        tasks.Write($"The report was sent to {to}.");
        return Task.FromResult(true);
    }

    /// <summary>An HTML table of the rows under the headers, its cells encoded.</summary>
    public static string Table(IEnumerable<string> headers, IEnumerable<IEnumerable<object?>> rows)
    {
        var html = new StringBuilder("<table border=\"1\" cellpadding=\"4\" cellspacing=\"0\"><tr>");
        foreach (var header in headers)
            html.Append("<th>").Append(WebUtility.HtmlEncode(header)).Append("</th>");
        html.Append("</tr>");
        foreach (var row in rows)
            html.Append("<tr>").Append(string.Concat(row.Select(c => $"<td>{WebUtility.HtmlEncode(Convert.ToString(c, global::System.Globalization.CultureInfo.InvariantCulture) ?? "")}</td>"))).Append("</tr>");
        return html.Append("</table>").ToString();
    }
}
