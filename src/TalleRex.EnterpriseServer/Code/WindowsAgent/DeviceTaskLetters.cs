using System;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The letters of the devices' scheduled reports: to the addresses that the schedule's panel gives, else to the
/// members of its notification groups; subject and text from the mail template that names the report (as the
/// schedule's owner, whom the run is signed in as, sees it), the report's table after the text.
/// </summary>
internal static class DeviceTaskLetters
{
    public static string Value(ScheduleInfo schedule, string parameterId) =>
        schedule.Parameters?.FirstOrDefault(p => p.ParameterId == parameterId)?.ParameterValue ?? string.Empty;

    public static string Recipients(ScheduleInfo schedule, string parameterId, IUserController users) =>
        ScheduleTaskLetters.Recipients(users, schedule, Value(schedule, parameterId));

    /// <summary>Sends the report (its subject the panel's, else the template's, else the fallback); a letter that can't go (no address, no SMTP server) is a warning of the run.</summary>
    public static void Send(ISystemController system, IUserController users, ITaskManager tasks, int ownerId, ScheduleInfo schedule, string to, string template, string? subject, string fallbackSubject, string table)
    {
        if (string.IsNullOrWhiteSpace(to))
        {
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, schedule.ScheduleName, "No address to send the report to: neither the schedule nor its notification groups give one.", "");
            return;
        }
        var letter = users.GetMailTemplate(ownerId, template);
        var result = system.SendMail(null!, to, !string.IsNullOrWhiteSpace(subject) ? subject : !string.IsNullOrWhiteSpace(letter?.Subject) ? letter.Subject : fallbackSubject, (letter?.HtmlBody ?? "") + table, true, null!);
        if (result < 0)
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, to, $"The report to {to} was not sent ({result}).", "");
        else
            tasks.Write($"The report was sent to {to}.");
    }
}
