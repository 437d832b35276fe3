using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>
/// The letter of a scheduled task: sent to the addresses that its panel gives, else to the recipients of the
/// schedule's notification groups. The mail template of the kind (the space owner's, inherited) gives the subject and
/// the body with its [Variables] filled; where the template has none, the subject and body given here are sent.
/// </summary>
public static class TaskLetter
{
    /// <summary>Sends the letter; gives whom it went to, or why it did not go (no recipient, the SMTP server's error code).</summary>
    public static (bool Sent, string Note) Send(EnterpriseServerContext db, IUserController users, ISystemController system, ScheduleInfo schedule,
        string? addresses, string template, string subject, string body, IDictionary<string, string> variables, EmailAttachment[]? attachments = null)
    {
        var to = ScheduleTaskLetters.Recipients(db, schedule, addresses);
        if (string.IsNullOrEmpty(to))
            return (false, "no address to send the letter to (the schedule names none and its notification groups hold none)");

        var ownerId = db.Packages.Where(p => p.PackageID == schedule.PackageId).Select(p => p.UserID).FirstOrDefault();
        var item = ownerId > 0 ? users.GetMailTemplate(ownerId, template) : null;
        string Fill(string text) => variables.Aggregate(text, (t, v) => t.Replace($"[{v.Key}]", v.Value, StringComparison.OrdinalIgnoreCase));
        var (letterSubject, letterBody, html) = !string.IsNullOrWhiteSpace(item?.HtmlBody) ? (item.Subject, item.HtmlBody, true)
            : !string.IsNullOrWhiteSpace(item?.TextBody) ? (item.Subject, item.TextBody, false) : (item?.Subject, body, true);
        var result = system.SendMail(null!, to, Fill(string.IsNullOrWhiteSpace(letterSubject) ? subject : letterSubject), Fill(letterBody), html, attachments ?? []);
        return result == 0 ? (true, $"letter sent to {to}") : (false, $"the letter to {to} was not sent (error {result})");
    }
}
