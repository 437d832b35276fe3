using System.Linq;
using System.Net;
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
/// The work of SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT, which the devices page's "policy report" schedules (the WebPortal
/// server's DevicesService) and the panel WindowsAgentPolicyReport edits: the devices of ORGANIZATION_ID (all that the owner
/// reaches where none), each with the Windows agent policy (settings profile) that it runs under, its agent's
/// version and when it was last seen, sent to EMAIL_ADDRESS_TO_NOTIFY (else the notification groups) in the
/// WindowsAgentReportDefaultTemplate mail template.
/// </summary>
public class WindowsAgentPolicyReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT";

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public WindowsAgentPolicyReportTask(IWindowsAgentController agent, EnterpriseServerContext db, ISystemController system, IUserController users, ITaskManager tasks, SecurityContext security)
    {
        (_agent, _db, _system, _users, _tasks, _security) = (agent, db, system, users, tasks, security);
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var orgItemId = schedule.Number("ORGANIZATION_ID");
        var devices = _agent.GetDevicesPagedByFilter(new DevicesFilterPaged { OrgItemId = orgItemId, OrderBy = "Name", OrderByAscDirection = true }).Items ?? [];
        static string E(object? v) => WebUtility.HtmlEncode(v?.ToString() ?? "");
        var table = "<table><tr><th>Device</th><th>Windows agent policy</th><th>Agent</th><th>Last seen</th></tr>"
            + string.Concat(devices.Select(d => $"<tr><td>{E(d.Name)}</td><td>{E(string.IsNullOrEmpty(d.SettingName) ? "(default)" : d.SettingName)}</td><td>{E(d.AgentVersion)}</td><td>{E(d.LastHeartbeat)}</td></tr>"))
            + "</table>";
        _tasks.Write($"{devices.Length} devices in the Windows agent policy report.");
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"),
            "WindowsAgentReportDefaultTemplate", "Windows agent policy report", table);
        return Task.CompletedTask;
    }
}
