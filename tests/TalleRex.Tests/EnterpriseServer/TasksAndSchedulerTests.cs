using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esTasks reaches the task manager and esScheduler the scheduler service, each through its controller.
/// </summary>
public class TasksAndSchedulerTests
{
    [Fact]
    public async Task Running_tasks_come_from_the_task_manager_as_an_array()
    {
        var task = new BackgroundTask { TaskId = "t1" };
        var manager = Recorder<ITaskManager>.Create(new List<BackgroundTask> { task });
        var scheduler = Recorder<ISchedulerController>.Create(null);
        var tasks = new esTasks(manager, Recorder<ITaskController>.Create(null), scheduler, new SecurityContext());

        var result = await tasks.GetRunningTasksAsync("copy*");

        Assert.Same(task, Assert.Single(result));
        var call = Assert.Single(((Recorder<ITaskManager>)(object)manager).Calls);
        Assert.Equal("GetRunningTasks", call.Name);
        Assert.Equal(new object?[] { "copy*" }, call.Args);
        Assert.Empty(((Recorder<ISchedulerController>)(object)scheduler).Calls);
    }

    [Fact]
    public async Task Paged_schedules_without_a_last_result_filter_ask_for_all_results()
    {
        var data = new System.Data.DataSet();
        var service = Recorder<ISchedulerController>.Create(data);

        var result = await new esScheduler(service, new SecurityContext())
            .GetSchedulesPagedAsync(3, true, "", "", "ScheduleName", 0, 20, 1);

        Assert.Same(data, result);
        var call = Assert.Single(((Recorder<ISchedulerController>)(object)service).Calls);
        Assert.Equal("GetSchedulesPaged", call.Name);
        Assert.Equal(new object?[] { 3, true, "", "", "ScheduleName", 0, 20, 1, -1 }, call.Args);
    }
}
