using System;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// The work of the SCHEDULE_TASK_UPDATE_SERVERS and SCHEDULE_TASK_UPDATE_SERVERS_BY_SCHEDULED_TIME kinds that the
/// update dashboard schedules: the upgrade of the servers SERVER_MACHINES_ID (switching maintenance mode off after it
/// when AUTO_DISABLE_MAINTENANCE_MODE) through <see cref="ISystemController.Upgrade"/>. A failed upgrade is the run's
/// error and a letter to the update dashboard's notification addresses.
/// </summary>
public class UpdateServersTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_UPDATE_SERVERS";
    public const string ByScheduledTimeTaskId = "SCHEDULE_TASK_UPDATE_SERVERS_BY_SCHEDULED_TIME";
    public static readonly string[] Parameters = ["SERVER_MACHINES_ID", "AUTO_DISABLE_MAINTENANCE_MODE:Boolean=false", "REMOVE_SCHEDULE_AFTER_EXECUTION:Boolean=false"];

    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;

    public UpdateServersTask(ISystemController system, IUserController users, ITaskManager tasks)
    {
        _system = system;
        _users = users;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var servers = schedule.Value("SERVER_MACHINES_ID");
        try
        {
            _system.Upgrade(servers, schedule.Flag("AUTO_DISABLE_MAINTENANCE_MODE"));
            _tasks.Write($"The upgrade of servers {servers} is started.");
        }
        catch (Exception ex) when (ex is InvalidOperationException or UnauthorizedAccessException)
        {
            var emails = _users.GetUserSettings(1, UserSettings.UPDATE_DASHBOARD)?["EmailsNotification"];
            if (!string.IsNullOrWhiteSpace(emails) || schedule.NotificationGroupIds?.Length > 0)
                ScheduleTaskLetters.Send(_system, _users, _tasks, schedule, emails, "The servers' update failed",
                    $"The scheduled update of servers {servers} ({schedule.ScheduleName}) failed at {DateTime.Now:yyyy-MM-dd HH:mm}: {ex.Message}");
            throw;
        }
        return Task.CompletedTask;
    }
}
