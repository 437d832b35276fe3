using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AzureIoTHub;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_IOT_MESSAGES, which the devices' IoT settings schedule every ten minutes: each agent
/// device registered on the IoT hub (the stand-in of stubs/AzureIoTHub, under the IoT name that RegisterDevice gave it)
/// that reported or sent telemetry after START_DATE and after its last heartbeat takes that time as its heartbeat, so
/// the devices pages show it online; a device that the hub no longer holds is a warning.
/// </summary>
public class AzureIoTMessagesTask(EnterpriseServerContext db, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_IOT_MESSAGES";
    public static readonly string[] Parameters = ["START_DATE:DateTypeString"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var value = schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "START_DATE")?.ParameterValue;
        var start = DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d)
            || DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d) ? d : DateTime.MinValue;
        var updated = 0;
        foreach (var device in db.Device.Where(x => x.IoTName != null && x.IoTName != "").ToList())
        {
            cancellation.ThrowIfCancellationRequested();
            IoTDevice hub;
            try
            {
                hub = IoTHub.Instance.GetDevice(device.IoTName);
            }
            catch (KeyNotFoundException e)
            {
                tasks.WriteWarning(Scheduler.Source, TaskId, device.Name, $"Device {device.Name} is not on the IoT hub: {e.Message}", null);
                continue;
            }
            if (hub.LastActivity is not { } last || last <= start || last <= device.LastHeartbeat)
                continue;
            device.LastHeartbeat = last;
            updated++;
        }
        db.SaveChanges();
        tasks.Write($"{updated} device(s) took the time of their last IoT message as their heartbeat.");
        return Task.CompletedTask;
    }
}
