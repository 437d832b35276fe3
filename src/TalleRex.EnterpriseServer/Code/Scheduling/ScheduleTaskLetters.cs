using System;
using System.Globalization;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>
/// What the task kinds' work classes share: a schedule's parameter values as its panel stored them, and a letter sent
/// through <see cref="ISystemController.SendMail"/> to the addresses that the panel gives, else to the recipients of
/// the schedule's notification groups, with what became of it in the run's log.
/// </summary>
public static class ScheduleTaskLetters
{
    public static string Value(this ScheduleInfo schedule, string id) =>
        schedule.Parameters?.FirstOrDefault(p => p.ParameterId == id)?.ParameterValue?.Trim() ?? string.Empty;

    public static bool Flag(this ScheduleInfo schedule, string id) => bool.TryParse(schedule.Value(id), out var on) && on;

    public static int Number(this ScheduleInfo schedule, string id, int otherwise = 0) =>
        int.TryParse(schedule.Value(id), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : otherwise;

    /// <summary>The addresses given, else those of the schedule's notification groups; empty when neither has one.</summary>
    public static string Recipients(IUserController users, ScheduleInfo schedule, string? addresses)
    {
        if (!string.IsNullOrWhiteSpace(addresses))
            return addresses.Trim();
        var emails = (schedule.NotificationGroupIds ?? [])
            .SelectMany(id => users.GetNotificationGroup(id).GetAwaiter().GetResult()?.Recipients ?? [])
            .Select(r => r.Email).Where(e => !string.IsNullOrWhiteSpace(e)).Distinct(StringComparer.OrdinalIgnoreCase);
        return string.Join(";", emails);
    }

    /// <summary>Sends the letter and logs its outcome: a letter with no recipient or that the SMTP server refused is a warning.</summary>
    public static bool Send(ISystemController system, IUserController users, ITaskManager tasks, ScheduleInfo schedule,
        string? to, string subject, string body, bool isHtml = false, string? from = null)
    {
        to = Recipients(users, schedule, to);
        var result = string.IsNullOrEmpty(to) ? -1 : system.SendMail(from ?? string.Empty, to, subject, body, isHtml, []);
        if (result == 0)
        {
            tasks.Write($"Letter \"{subject}\" sent to {to}.");
            return true;
        }
        var reason = string.IsNullOrEmpty(to) ? "no address given and no notification group recipient" : BusinessErrorCodes.Localize(result);
        tasks.WriteWarning(Scheduler.Source, schedule.TaskId, to, $"The letter \"{subject}\" was not sent: {reason}", $"SCHEDULE_ID={schedule.ScheduleId}");
        return false;
    }
}
