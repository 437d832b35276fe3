using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>
/// A scheduled task's letter: to the addresses that its panel gives, else to those of the schedule's notification
/// groups, through the system's SMTP settings; a letter that can't go out is a warning of the task log.
/// </summary>
public static class ScheduleLetters
{
    public static string Parameter(ScheduleInfo schedule, string id) =>
        schedule.Parameters?.FirstOrDefault(p => p.ParameterId == id)?.ParameterValue ?? string.Empty;

    public static bool Flag(ScheduleInfo schedule, string id) => bool.TryParse(Parameter(schedule, id), out var on) && on;

    /// <summary>The given addresses (separated by ',' or ';'), else the recipients of the schedule's notification groups.</summary>
    public static string Recipients(EnterpriseServerContext db, ScheduleInfo schedule, string addresses) =>
        ScheduleTaskLetters.Recipients(db, schedule, addresses, ',', ';');

    public static void Send(ISystemController system, ITaskManager tasks, string taskId, string to, string subject, string body, params EmailAttachment[] attachments)
    {
        var result = string.IsNullOrEmpty(to) ? -1 : system.SendMail(null!, to, subject, body, false, attachments);
        if (result < 0)
            tasks.WriteWarning(Scheduler.Source, taskId, subject, $"The letter \"{subject}\" was not sent to '{to}' (code {result}).", "");
        else
            tasks.Write($"Letter \"{subject}\" sent to {to}.");
    }
}
