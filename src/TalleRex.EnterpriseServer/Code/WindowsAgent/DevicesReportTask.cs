using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_DEVICES_REPORT (panel DevicesReport): for each list that the panel ticks, the devices
/// of ORGANIZATION_ID (all that the owner reaches where none) that the devices page's status filter of that name
/// gives, sent to EMAIL with SUBJECT and ADDITIONAL_TEXT in the DevicesReportLetter mail template.
/// </summary>
public class DevicesReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DEVICES_REPORT";

    /// <summary>The panel's lists that are the device list's status filters.</summary>
    public static readonly (string Parameter, DeviceFilterStatus Status, string Title)[] Lists =
    [
        ("ALL", DeviceFilterStatus.All, "All devices"),
        ("ONLINE_DEVICES", DeviceFilterStatus.AgentOnline, "Online devices"),
        ("OFFLINE_DEVICES", DeviceFilterStatus.AgentOffline, "Offline devices"),
        ("ORPHANED_DEVICES", DeviceFilterStatus.Orphaned, "Orphaned devices"),
        ("AGENTS_NOT_UPTODATE", DeviceFilterStatus.AgentNotUpToDate, "Agents not up to date"),
        ("LOW_DRIVE_SPACE", DeviceFilterStatus.LowDriveSpace, "Low drive space"),
        ("FIREWALL_NOT_OPTIMAL", DeviceFilterStatus.FirewallNotCompliant, "Firewall not optimal"),
        ("ANTIVIRUS_NOT_OPTIMAL", DeviceFilterStatus.AntiVirusNotCompliant, "Antivirus not optimal"),
        ("MISSING_UPDATES", DeviceFilterStatus.MissingUpdates, "Missing updates"),
        ("NOT_MEETING_SLA", DeviceFilterStatus.NotMeetSizeSla, "Not meeting the SLA"),
        ("NOT_JOINED_TO_AAD", DeviceFilterStatus.NotAzureAdJoined, "Not joined to Entra ID"),
    ];

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public DevicesReportTask(IWindowsAgentController agent, EnterpriseServerContext db, ISystemController system, IUserController users, ITaskManager tasks, SecurityContext security)
    {
        (_agent, _db, _system, _users, _tasks, _security) = (agent, db, system, users, tasks, security);
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var orgItemId = schedule.Number("ORGANIZATION_ID");
        static string E(object? v) => WebUtility.HtmlEncode(v?.ToString() ?? "");
        var body = new StringBuilder();
        if (schedule.Value("ADDITIONAL_TEXT") is { Length: > 0 } text)
            body.Append("<p>").Append(E(text)).Append("</p>");
        foreach (var list in Lists.Where(l => schedule.Flag(l.Parameter)))
        {
            cancellation.ThrowIfCancellationRequested();
            var devices = _agent.GetDevicesPagedByFilter(new DevicesFilterPaged { OrgItemId = orgItemId, FilterStatus = list.Status, OrderBy = "Name", OrderByAscDirection = true }).Items ?? [];
            _tasks.Write($"{list.Title}: {devices.Length}");
            body.Append($"<h3>{E(list.Title)} ({devices.Length})</h3><table><tr><th>Device</th><th>Operating system</th><th>Agent</th><th>Last seen</th></tr>")
                .Append(string.Concat(devices.Select(d => $"<tr><td>{E(d.FriendlyName is { Length: > 0 } f ? f : d.Name)}</td><td>{E(d.OperatingSystem)}</td><td>{E(d.AgentVersion)}</td><td>{E(d.LastHeartbeat)}</td></tr>")))
                .Append("</table>");
        }
        // The devices page's missing updates report is a one-off schedule of this kind (REMOVE_SCHEDULE_AFTER_EXECUTION, which the panel never stores).
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL"),
            schedule.Flag("REMOVE_SCHEDULE_AFTER_EXECUTION") ? "DevicesMissingUpdatesLetter" : "DevicesReportLetter",
            schedule.Value("SUBJECT") is { Length: > 0 } subject ? subject : "Devices report", body.ToString());
        return Task.CompletedTask;
    }
}
