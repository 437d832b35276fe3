using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_SOLVITIA_REPORT_NOTCOMPLIANT_ACCOUNTS (panel SolvitiaReportNotCompliantAccounts): the
/// accounts that use a program matching OFFICE_APP_REGEX without a licence for it: the users that the agents report on
/// the devices having such a program, where the user is no account of the organization or its account holds no
/// Microsoft 365 licence that the panel keeps; sent to EMAIL_ADDRESS_TO_NOTIFY (else the notification groups) in the
/// SolvitiaReportNotCompliantAccountsLetter mail template. No pattern, or one that isn't valid, is a warning.
/// </summary>
public class SolvitiaReportNotCompliantAccountsTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_SOLVITIA_REPORT_NOTCOMPLIANT_ACCOUNTS";

    private readonly IWindowsAgentController _agent;
    private readonly IOffice365LicensesController _licenses;
    private readonly EnterpriseServerContext _db;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public SolvitiaReportNotCompliantAccountsTask(IWindowsAgentController agent, IOffice365LicensesController licenses, EnterpriseServerContext db, ISystemController system,
        IUserController users, ITaskManager tasks, SecurityContext security)
    {
        (_agent, _licenses, _db, _system, _users, _tasks, _security) = (agent, licenses, db, system, users, tasks, security);
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var pattern = schedule.Value("OFFICE_APP_REGEX");
        Regex regex;
        try { regex = new Regex(string.IsNullOrEmpty(pattern) ? throw new ArgumentException("none is given") : pattern, RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)); }
        catch (ArgumentException ex)
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, "OFFICE_APP_REGEX", $"OFFICE_APP_REGEX is not a valid pattern: {ex.Message}", pattern);
            return;
        }
        static string E(object? v) => WebUtility.HtmlEncode(v?.ToString() ?? "");
        var rows = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var app in ((await _agent.GetApplicationsPaged(null, false, 0, 0, null!, null!, "Name")).Data ?? []).Where(a => regex.IsMatch(a.Name ?? "")))
        {
            foreach (var device in (await _agent.GetApplicationDevicesPaged(null, app.Id, 0, 0, null!, null!, "Name")).Data ?? [])
            {
                cancellation.ThrowIfCancellationRequested();
                var users = _db.DeviceUsers.Where(u => u.DeviceId == device.DeviceId)
                    .Select(u => new { u.Name, Account = u.Account == null ? null : new { u.Account.ItemID, u.Account.AccountID, u.Account.DisplayName, u.Account.UserPrincipalName } }).ToList();
                foreach (var user in users)
                {
                    var reason = user.Account == null ? "not an account of the organization"
                        : _licenses.GetLocalO365UserLicenses(user.Account.ItemID, user.Account.AccountID).Length == 0 ? "holds no Microsoft 365 licence" : null;
                    if (reason != null)
                        rows.Add($"<tr><td>{E(user.Account?.DisplayName ?? user.Name)}</td><td>{E(user.Account?.UserPrincipalName)}</td><td>{E(device.FriendlyName is { Length: > 0 } f ? f : device.DeviceName)}</td><td>{E(app.Name)}</td><td>{E(reason)}</td></tr>");
                }
            }
        }
        _tasks.Write($"{rows.Count} accounts use a program matching \"{pattern}\" without a licence.");
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"),
            "SolvitiaReportNotCompliantAccountsLetter", "Solvitia report: not compliant accounts",
            "<table><tr><th>Account</th><th>User principal name</th><th>Device</th><th>Program</th><th>Why</th></tr>" + string.Concat(rows) + "</table>");
    }
}
