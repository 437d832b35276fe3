using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>
/// What the task kinds' work classes share: a schedule's parameter values as its panel stored them, the recipients of
/// its letter (the addresses that the panel gives, else those of the schedule's notification groups; the one place for
/// them, which <see cref="ReportLetter"/> and the sections' letters use), and a letter sent through
/// <see cref="ISystemController.SendMail"/> with what became of it in the run's log.
/// </summary>
public static class ScheduleTaskLetters
{
    public static string Value(this ScheduleInfo schedule, string id) =>
        schedule.Parameters?.FirstOrDefault(p => p.ParameterId == id)?.ParameterValue?.Trim() ?? string.Empty;

    public static bool Flag(this ScheduleInfo schedule, string id) => bool.TryParse(schedule.Value(id), out var on) && on;

    public static int Number(this ScheduleInfo schedule, string id, int otherwise = 0) =>
        int.TryParse(schedule.Value(id), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : otherwise;

    /// <summary>The addresses given, else those of the schedule's notification groups (as the run's user may read them); empty when neither has one.</summary>
    public static string Recipients(IUserController users, ScheduleInfo schedule, string? addresses) =>
        Recipients(schedule, addresses, [], ids => ids.SelectMany(id => users.GetNotificationGroup(id).GetAwaiter().GetResult()?.Recipients ?? []).Select(r => r.Email));

    /// <summary>
    /// The addresses given (split at the separators and joined by ';', with none just trimmed), else the e-mail addresses of
    /// the users of the schedule's notification groups; empty when neither has one.
    /// </summary>
    public static string Recipients(EnterpriseServerContext db, ScheduleInfo schedule, string? addresses, params char[] separators) =>
        Recipients(schedule, addresses, separators, ids => db.NotificationGroups.AsNoTracking().Where(g => ids.Contains(g.Id)).SelectMany(g => g.User)
            .Select(u => u.Email).Where(e => e != null && e != "").Distinct().ToList());

    private static string Recipients(ScheduleInfo schedule, string? addresses, char[] separators, Func<int[], IEnumerable<string?>> groupEmails)
    {
        var given = separators.Length == 0 ? addresses?.Trim() ?? string.Empty
            : string.Join(";", (addresses ?? string.Empty).Split(separators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        return given.Length > 0 ? given
            : string.Join(";", groupEmails(schedule.NotificationGroupIds ?? []).Where(e => !string.IsNullOrWhiteSpace(e)).Distinct(StringComparer.OrdinalIgnoreCase));
    }

    /// <summary>Sends the letter and logs its outcome: a letter with no recipient or that the SMTP server refused is a warning.</summary>
    public static bool Send(ISystemController system, IUserController users, ITaskManager tasks, ScheduleInfo schedule,
        string? to, string subject, string body, bool isHtml = false, string? from = null) =>
        Deliver(system, tasks, schedule, Recipients(users, schedule, to), subject, body, isHtml, null, from);

    /// <summary>Sends the letter to these addresses as they are (none: a warning) and logs its outcome, as <see cref="Send"/> does.</summary>
    internal static bool Deliver(ISystemController system, ITaskManager tasks, ScheduleInfo schedule,
        string? to, string subject, string body, bool isHtml = false, EmailAttachment[]? attachments = null, string? from = null, MailPriority priority = MailPriority.Normal)
    {
        var result = string.IsNullOrWhiteSpace(to) ? -1 : system.SendMail(from ?? string.Empty, to, subject, body, isHtml, attachments ?? [], priority);
        if (result == 0)
        {
            tasks.Write($"Letter \"{subject}\" sent to {to}.");
            return true;
        }
        var reason = string.IsNullOrWhiteSpace(to) ? "no recipient (no address given, none in the schedule's notification groups)" : BusinessErrorCodes.Localize(result);
        tasks.WriteWarning(Scheduler.Source, schedule.TaskId, to, $"The letter \"{subject}\" was not sent: {reason}", $"SCHEDULE_ID={schedule.ScheduleId}");
        return false;
    }
}
