using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.OperatingSystems;

/// <summary>
/// The work of the SCHEDULE_TASK_RUN_SYSTEM_COMMAND kind (the execute system command panel): EXECUTABLE_PATH with
/// EXECUTABLE_PARAMS run on the server named SERVER_NAME by Core.Server's operating system provider (its OS service's),
/// its output written to the run's log.
/// </summary>
public class ExecuteSystemCommandTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_RUN_SYSTEM_COMMAND";
    public static readonly string[] Parameters = ["SERVER_NAME", "EXECUTABLE_PATH", "EXECUTABLE_PARAMS"];

    private readonly EnterpriseServerContext _db;
    private readonly OperatingSystemController _os;
    private readonly ITaskManager _tasks;

    public ExecuteSystemCommandTask(EnterpriseServerContext db, OperatingSystemController os, ITaskManager tasks)
    {
        _db = db;
        _os = os;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var name = schedule.Value("SERVER_NAME");
        var serverId = _db.Servers.Where(s => s.ServerName == name).Select(s => s.ServerID).FirstOrDefault();
        if (serverId == 0)
            throw new InvalidOperationException($"There is no server named \"{name}\".");
        var (path, args) = (schedule.Value("EXECUTABLE_PATH"), schedule.Value("EXECUTABLE_PARAMS"));
        var output = _os.ServerOs(serverId).Execute(path, args);
        _tasks.Write($"{path} {args} ran on {name}; its output:\r\n{output}");
        return Task.CompletedTask;
    }
}
