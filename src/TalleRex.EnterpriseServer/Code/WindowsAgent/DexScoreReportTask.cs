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
/// The work of SCHEDULE_TASK_DEX_SCORE_REPORT (panel DexScoreReport): the DEX dashboard of the devices that the
/// schedule's owner reaches (its bands and the organizations' average scores, then the devices, lowest score first),
/// sent to RECIPIENTS in the DexScoreReport mail template.
/// </summary>
public class DexScoreReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DEX_SCORE_REPORT";

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public DexScoreReportTask(IWindowsAgentController agent, EnterpriseServerContext db, ISystemController system, IUserController users, ITaskManager tasks, SecurityContext security)
    {
        (_agent, _db, _system, _users, _tasks, _security) = (agent, db, system, users, tasks, security);
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var filter = new DexDashboardFilter { UserId = _security.UserId, OrderBy = "DexScoreOverall" };
        var totals = _agent.GetDexDashboardAggregates(filter);
        var devices = _agent.GetDexDashboardDevicesPaged(filter).Items;
        static string E(object? v) => WebUtility.HtmlEncode(v?.ToString() ?? "");
        var table = $"<p>Devices: {totals.Total}; healthy {totals.Healthy}, caution {totals.Caution}, degraded {totals.Degraded}, critical {totals.Critical}, no score {totals.NoScore}.</p>"
            + "<table><tr><th>Organization</th><th>Devices</th><th>Average DEX score</th></tr>"
            + string.Concat(totals.Ranking.Select(r => $"<tr><td>{E(r.GroupName)}</td><td>{r.DeviceCount}</td><td>{E(r.AvgDexScoreOverall?.ToString("0"))}</td></tr>")) + "</table>"
            + "<table><tr><th>Device</th><th>Organization</th><th>Online</th><th>DEX score</th><th>Band</th><th>Top issue</th></tr>"
            + string.Concat(devices.Select(d => $"<tr><td>{E(d.Name)}</td><td>{E(d.OrganizationName)}</td><td>{(d.Online ? "yes" : "no")}</td><td>{E(d.DexScoreOverall)}</td><td>{E(d.DexBand)}</td><td>{E(d.TopIssueText)}</td></tr>")) + "</table>";
        _tasks.Write($"{devices.Count} devices in the DEX score report.");
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("RECIPIENTS"), "DexScoreReport", "DEX score report", table);
        return Task.CompletedTask;
    }
}
