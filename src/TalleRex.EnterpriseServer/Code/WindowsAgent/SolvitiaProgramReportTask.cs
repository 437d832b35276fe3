using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_SOLVITIA_PROGRAM_REPORT (panel SolvitiaProgramReport): the programs that the devices'
/// agents reported whose names match OFFICE_APP_REGEX, PROJECT_APP_REGEX and VISIO_APP_REGEX, each with the devices
/// that have it, sent to EMAIL_ADDRESS_TO_NOTIFY (else the notification groups) in the SolvitiaProgramReportLetter
/// mail template. A pattern left empty is skipped; one that isn't a valid pattern is a warning.
/// </summary>
public class SolvitiaProgramReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SOLVITIA_PROGRAM_REPORT";

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public SolvitiaProgramReportTask(IWindowsAgentController agent, EnterpriseServerContext db, ISystemController system, IUserController users, ITaskManager tasks, SecurityContext security)
    {
        (_agent, _db, _system, _users, _tasks, _security) = (agent, db, system, users, tasks, security);
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var apps = (await _agent.GetApplicationsPaged(null, false, 0, 0, null!, null!, "Name")).Data ?? [];
        static string E(object? v) => WebUtility.HtmlEncode(v?.ToString() ?? "");
        var body = new StringBuilder();
        foreach (var (parameter, title) in new[] { ("OFFICE_APP_REGEX", "Office"), ("PROJECT_APP_REGEX", "Project"), ("VISIO_APP_REGEX", "Visio") })
        {
            var pattern = schedule.Value(parameter);
            if (string.IsNullOrWhiteSpace(pattern))
                continue;
            Regex regex;
            try { regex = new Regex(pattern, RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)); }
            catch (ArgumentException ex)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, parameter, $"{parameter} is not a valid pattern: {ex.Message}", pattern);
                continue;
            }
            body.Append($"<h3>{title}</h3><table><tr><th>Program</th><th>Version</th><th>Device</th><th>Organization</th><th>Last seen</th></tr>");
            var count = 0;
            foreach (var app in apps.Where(a => regex.IsMatch(a.Name ?? "")))
            {
                cancellation.ThrowIfCancellationRequested();
                foreach (var device in (await _agent.GetApplicationDevicesPaged(null, app.Id, 0, 0, null!, null!, "Name")).Data ?? [])
                {
                    count++;
                    body.Append($"<tr><td>{E(app.Name)}</td><td>{E(device.AppVersion ?? app.Version)}</td><td>{E(device.DeviceName)}</td><td>{E(device.OrganizationId)}</td><td>{E(device.LastHeartbeat)}</td></tr>");
                }
            }
            body.Append("</table>");
            _tasks.Write($"{title}: {count} installations.");
        }
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"),
            "SolvitiaProgramReportLetter", "Solvitia program report", body.ToString());
    }
}
