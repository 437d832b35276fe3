using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_DEVICE_CONNECTION_ALERTS (panel DeviceConnectionAlerts): a device whose profile sets
/// ConnectionAlertsMins and whose agent has not been heard from for that many minutes is disconnected; its
/// DeviceConnectionAlertState row keeps when, and the alert goes once per disconnection (AlertSentAt), in the
/// DeviceConnectionAlertsDefaultTemplate mail template, to the device's notification groups (else the schedule's).
/// A device heard from again closes its row (ConnectedAt) and is named in the next letter. Devices last heard from
/// before START_DATE are left out (an unset date, saved as the smallest date, leaves none out).
/// </summary>
public class DeviceConnectionAlertsTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DEVICE_CONNECTION_ALERTS";

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public DeviceConnectionAlertsTask(IWindowsAgentController agent, EnterpriseServerContext db, ISystemController system, IUserController users, ITaskManager tasks, SecurityContext security)
    {
        (_agent, _db, _system, _users, _tasks, _security) = (agent, db, system, users, tasks, security);
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var start = DateTime.TryParse(schedule.Value("START_DATE"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var s) ? s : DateTime.MinValue;
        var now = DateTime.UtcNow;
        static string E(object? v) => WebUtility.HtmlEncode(v?.ToString() ?? "");
        var rows = new List<(string To, string Row)>();
        foreach (var device in _agent.GetDevicesPagedByFilter(new DevicesFilterPaged { OrderBy = "Name", OrderByAscDirection = true }).Items ?? [])
        {
            cancellation.ThrowIfCancellationRequested();
            if (device.LastHeartbeat < start)
                continue;
            var minutes = _agent.GetWinAgentSettingsByDeviceGuid(device.Guid, false).GetValue(nameof(WinAgentSettingsKey.ConnectionAlertsMins)).IntValue ?? 0;
            if (minutes <= 0)
                continue;
            var state = _db.DeviceConnectionAlertState.FirstOrDefault(a => a.DeviceId == device.ID);
            string? line = null;
            if (device.LastHeartbeat < now.AddMinutes(-minutes))
            {
                if (state == null)
                    _db.DeviceConnectionAlertState.Add(state = new DeviceConnectionAlertStateEntity { DeviceId = device.ID });
                if (state.ConnectedAt != null || state.AlertSentAt == null)
                    (state.DisconnectedAt, state.AlertSentAt, state.ConnectedAt) = (device.LastHeartbeat, null, null);
                if (state.AlertSentAt == null)
                {
                    state.AlertSentAt = now;
                    line = $"<tr><td>{E(device.FriendlyName is { Length: > 0 } f ? f : device.Name)}</td><td>Disconnected</td><td>{E(device.LastHeartbeat)}</td></tr>";
                }
            }
            else if (state is { ConnectedAt: null })
            {
                state.ConnectedAt = device.LastHeartbeat;
                if (state.AlertSentAt != null)
                    line = $"<tr><td>{E(device.FriendlyName is { Length: > 0 } f ? f : device.Name)}</td><td>Connected again</td><td>{E(device.LastHeartbeat)}</td></tr>";
            }
            _db.SaveChanges();
            if (line == null)
                continue;
            _tasks.Write($"{device.Name}: {(state.ConnectedAt == null ? "disconnected since " + device.LastHeartbeat.ToString("u") : "connected again")}");
            var groups = await _agent.GetDeviceNotificationGroups(device.ID);
            var to = string.Join(";", groups.SelectMany(g => _users.GetNotificationGroup(g).GetAwaiter().GetResult()?.Recipients ?? []).Select(r => r.Email)
                .Where(e => !string.IsNullOrWhiteSpace(e)).Distinct(StringComparer.OrdinalIgnoreCase));
            var recipients = to.Length > 0 ? to : ScheduleTaskLetters.Recipients(_users, schedule, "");
            if (recipients.Length == 0 && state.ConnectedAt == null)
            {
                state.AlertSentAt = null; // no one to tell: the next run alerts again
                _db.SaveChanges();
            }
            rows.Add((recipients, line));
        }
        foreach (var letter in rows.GroupBy(r => r.To))
            ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, letter.Key, "DeviceConnectionAlertsDefaultTemplate", "Device connection alerts",
                "<table><tr><th>Device</th><th>Connection</th><th>Last heard from</th></tr>" + string.Concat(letter.Select(r => r.Row)) + "</table>");
        if (rows.Count == 0)
            _tasks.Write("No device was disconnected or connected again.");
    }
}
