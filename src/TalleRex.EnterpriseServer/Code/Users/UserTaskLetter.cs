using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// The letter that tells a panel user how a task that the user started on a page ended: in its mail template as the
/// user's owner chain sets it (<see cref="MailTemplateLetters"/>), to the user's e-mail address, its items a table
/// ([Report], [Count] and the values given); an HTML letter of the task's subject and table where no template is set.
/// A user with no address, or a letter that the SMTP server refuses, is a line of the task's log.
/// </summary>
public static class UserTaskLetter
{
    public static int Send(EnterpriseServerContext db, ISystemController system, ITaskManager tasks, int userId, string template, string subject,
        string[] columns, IEnumerable<string?[]> rows, IDictionary<string, string?>? values = null)
    {
        var list = rows.ToList();
        var table = ReportLetter.Table(columns, list);
        var all = new Dictionary<string, string?>(values ?? new Dictionary<string, string?>(), StringComparer.OrdinalIgnoreCase)
        {
            ["Report"] = table, ["Count"] = list.Count.ToString(CultureInfo.InvariantCulture),
        };
        var email = db.Users.Where(u => u.UserID == userId).Select(u => u.Email).FirstOrDefault();
        var sent = string.IsNullOrWhiteSpace(email) ? -1
            : MailTemplateLetters.Send(db, system, userId, template, email, all, subject, $"<p>{WebUtility.HtmlEncode(subject)}</p>{table}", true);
        if (sent < 0)
            tasks.Write($"The letter \"{subject}\" was not sent to user {userId} ({(string.IsNullOrWhiteSpace(email) ? "no e-mail address" : sent.ToString(CultureInfo.InvariantCulture))}).");
        return sent;
    }

    /// <summary>
    /// Runs a task's work on one item and tells the user how it ended (<see cref="Send"/>): in the success template, the
    /// item's line <paramref name="done"/>, else in the fail template with the error ([Error]): a result below 0 (a
    /// refusal) or an exception, which is thrown on.
    /// </summary>
    public static int SendOutcome(EnterpriseServerContext db, ISystemController system, ITaskManager tasks, int userId, string column, string item,
        string done, (string Template, string Subject) success, (string Template, string Subject) failure, IDictionary<string, string?> values, Func<int> work)
    {
        void Letter(string? error)
        {
            if (error != null)
                values["Error"] = WebUtility.HtmlEncode(error);
            var (template, subject) = error == null ? success : failure;
            Send(db, system, tasks, userId, template, subject, [column, "Result"], [[item, error ?? done]], values);
        }
        int result;
        try
        {
            result = work();
        }
        catch (Exception ex)
        {
            Letter(ex.Message);
            throw;
        }
        Letter(result < 0 ? $"Refused ({result})" : null);
        return result;
    }
}
