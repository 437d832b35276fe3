using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// The work of the SCHEDULE_TASK_SEND_MAIL kind (the send e-mail notification panel): the letter of MAIL_SUBJECT and
/// MAIL_BODY from MAIL_FROM (the SMTP settings' mailbox when empty) to MAIL_TO, else to the schedule's notification groups.
/// </summary>
public class SendMailTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SEND_MAIL";
    public static readonly string[] Parameters = ["MAIL_FROM", "MAIL_TO", "MAIL_SUBJECT", "MAIL_BODY"];

    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;

    public SendMailTask(ISystemController system, IUserController users, ITaskManager tasks)
    {
        _system = system;
        _users = users;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        ScheduleTaskLetters.Send(_system, _users, _tasks, schedule, schedule.Value("MAIL_TO"), schedule.Value("MAIL_SUBJECT"),
            schedule.Value("MAIL_BODY"), false, schedule.Value("MAIL_FROM"));
        return Task.CompletedTask;
    }
}
