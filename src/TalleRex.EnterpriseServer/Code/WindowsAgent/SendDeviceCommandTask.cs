using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_SEND_DEVICE_COMMAND (panel SendDeviceCommand): the command of COMMAND_TYPE (the agent
/// command's type name, as the device pages queue it) is queued for the agents of DEVICES_COUNT devices that the owner
/// reaches (all of them where 0), those that had it longest ago (or never) first; a device that has it waiting already
/// is passed over. The commands are those that the device pages queue without content; SERIALIZED_CONTENT is kept by
/// the panel, and none of them reads it.
/// </summary>
public class SendDeviceCommandTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SEND_DEVICE_COMMAND";

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public SendDeviceCommandTask(IWindowsAgentController agent, EnterpriseServerContext db, ITaskManager tasks)
    {
        (_agent, _db, _tasks) = (agent, db, tasks);
    }

    /// <summary>The device pages' calls that queue each command.</summary>
    private Dictionary<string, Func<int, int>> Commands => new()
    {
        ["InstallUpdatesCommand"] = _agent.InstallUpdates, ["RebootCommand"] = _agent.RebootDevice, ["RepairSettingsCommand"] = _agent.RepairSettings,
        ["ResetAipSettingsCommand"] = _agent.ResetAipSettings, ["UpdateAgentCommand"] = _agent.UpdateAgent,
    };

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var type = schedule.Value("COMMAND_TYPE");
        var name = type.Split(',')[0].Trim().Split('.').Last();
        if (!type.StartsWith("TalleRex.EnterpriseServer.Base.WindowsAgent.Commands.", StringComparison.Ordinal) || !Commands.TryGetValue(name, out var queue))
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, "COMMAND_TYPE", $"\"{type}\" is not a command that the devices' agents are sent.", type);
            return Task.CompletedTask;
        }
        var devices = (_agent.GetDevicesPagedByFilter(new DevicesFilterPaged { OrderBy = "Name", OrderByAscDirection = true }).Items ?? []).ToList();
        var ids = devices.Select(d => d.ID).ToList();
        var commands = _db.Set<DeviceCommandsEntity>().Where(c => ids.Contains(c.DeviceId) && c.CommandType == type)
            .Select(c => new { c.DeviceId, c.Created, c.Executed }).ToList();
        var count = schedule.Number("DEVICES_COUNT");
        var chosen = devices.Where(d => !commands.Any(c => c.DeviceId == d.ID && c.Executed == null))
            .OrderBy(d => commands.Where(c => c.DeviceId == d.ID).Select(c => (DateTime?)c.Created).Max() ?? DateTime.MinValue).ThenBy(d => d.ID)
            .Take(count > 0 ? count : int.MaxValue).ToList();
        foreach (var device in chosen)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                queue(device.ID);
                _tasks.Write($"{name} queued for {device.Name}.");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, device.Name, $"{name} was not queued for {device.Name}: {ex.Message}", "");
            }
        }
        _tasks.Write($"{name} queued for {chosen.Count} of {devices.Count} devices.");
        return Task.CompletedTask;
    }
}
