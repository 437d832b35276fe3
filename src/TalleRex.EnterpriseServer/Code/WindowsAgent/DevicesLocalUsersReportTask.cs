using System;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_DEVICES_LOCAL_USERS_REPORT (panel DevicesLocalUsersReport): the local users of the
/// devices that the schedule's owner reaches, as the agent reported them, sent as a workbook to
/// EMAIL_ADDRESS_TO_NOTIFY (else to the schedule's notification groups) by the agent service's own report.
/// </summary>
public class DevicesLocalUsersReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DEVICES_LOCAL_USERS_REPORT";

    private readonly IWindowsAgentController _agent;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;

    public DevicesLocalUsersReportTask(IWindowsAgentController agent, IUserController users, ITaskManager tasks)
    {
        (_agent, _users, _tasks) = (agent, users, tasks);
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var to = ScheduleTaskLetters.Recipients(_users, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"));
        try
        {
            _agent.GenerateAllDevicesLocalUsersReportAndSendEmail(to);
            _tasks.Write($"The devices' local users report was sent to {to}.");
        }
        catch (ArgumentException ex)
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, schedule.ScheduleName, ex.Message, "");
        }
        return Task.CompletedTask;
    }
}
