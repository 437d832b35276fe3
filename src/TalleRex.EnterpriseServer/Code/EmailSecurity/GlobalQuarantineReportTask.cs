using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.EnterpriseServer.Code.EmailSecurity;

/// <summary>
/// The work of SCHEDULE_TASK_GLOBAL_QUARANTINE_REPORT (GlobalQuarantineReport panel): the mail that the email security
/// service (SpamExperts) holds in quarantine since the day before, for the filtered domains of every organization of
/// the schedule's space and those below. The GlobalQuarantineReportLetter with all of it goes to
/// EMAIL_ADDRESS_TO_NOTIFY; an organization whose Microsoft 365 security settings ask for the report gets its own part
/// in the GlobalQuarantineReportLetterCustomerLevel at the address they name. A domain that fails is a warning.
/// </summary>
public class GlobalQuarantineReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_GLOBAL_QUARANTINE_REPORT";
    public static readonly string[] Parameters = ["EMAIL_ADDRESS_TO_NOTIFY"];

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IOrganizationController _orgs;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;

    public GlobalQuarantineReportTask(EnterpriseServerContext db, ITaskManager tasks, IOrganizationController orgs, IUserController users, ISystemController system, SecurityContext security)
    {
        _db = db;
        _tasks = tasks;
        _orgs = orgs;
        _users = users;
        _system = system;
        _security = security;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var since = DateTime.UtcNow.AddDays(-1);
        var all = new List<string>();
        foreach (var org in _orgs.GetOrganizations(schedule.PackageId, true).OrderBy(o => o.Name))
        {
            if (ServiceProxyFactory.GetPackageServiceId(_db, org.PackageId, ResourceGroups.EmailSecurity) == 0)
                continue;
            var domains = _orgs.GetOrganizationDomains(org.Id).Select(d => d.DomainId).ToList();
            var rows = new List<string>();
            foreach (var domain in _db.Domains.Where(d => domains.Contains(d.DomainID) && d.EmailSecurity).Select(d => d.DomainName).OrderBy(d => d).ToList())
            {
                cancellation.ThrowIfCancellationRequested();
                try
                {
                    var log = ServiceProxyFactory.GetPackageServiceProxy<EmailSecurityProxy>(_db, org.PackageId, ResourceGroups.EmailSecurity)
                        .SearchMailLog(new EmailSecurityMailLogQuery { Domain = domain, Since = since, Until = DateTime.UtcNow, Offset = 0, Limit = 1000 });
                    var held = (log?.Records ?? []).Where(r => (r.Status ?? "").Contains("quarantin", StringComparison.OrdinalIgnoreCase)
                                                              || (r.Status ?? "").Contains("held", StringComparison.OrdinalIgnoreCase)).OrderBy(r => r.Date).ToList();
                    rows.AddRange(held.Select(r => "<tr>" + string.Concat(new[] { org.Name, domain, r.Date.ToString("yyyy-MM-dd HH:mm"), r.Sender, r.Recipient, r.Subject }
                        .Select(c => $"<td>{WebUtility.HtmlEncode(c ?? "")}</td>")) + "</tr>"));
                    _tasks.WriteInfo(Scheduler.Source, TaskId, domain, $"{held.Count} messages in quarantine");
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    _tasks.WriteWarning(Scheduler.Source, TaskId, domain, $"The quarantine of {domain} was not read: {ex.Message}", $"ITEM_ID={org.Id}");
                }
            }
            all.AddRange(rows);
            var settings = _orgs.GetOrganizationMicrosoft365SecuritySettings(org.Id);
            if (settings?.SendGlobalQuarantineReportEnabled == true && !string.IsNullOrWhiteSpace(settings.SendGlobalQuarantineReportEmailAddressToNotify))
                Send(schedule, settings.SendGlobalQuarantineReportEmailAddressToNotify, "GlobalQuarantineReportLetterCustomerLevel", $"Quarantine report: {org.Name}", rows);
        }
        _tasks.WriteInfo(Scheduler.Source, TaskId, schedule.ScheduleName, $"{all.Count} messages in quarantine since {since:yyyy-MM-dd HH:mm} UTC");
        Send(schedule, schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "EMAIL_ADDRESS_TO_NOTIFY")?.ParameterValue, "GlobalQuarantineReportLetter", "Global quarantine report", all);
        return Task.CompletedTask;
    }

    private void Send(ScheduleInfo schedule, string? to, string template, string subject, List<string> rows)
    {
        var table = rows.Count == 0 ? "<p>No mail is held in quarantine.</p>"
            : "<table border=\"1\" cellpadding=\"4\"><tr><th>Organization</th><th>Domain</th><th>Received (UTC)</th><th>Sender</th><th>Recipient</th><th>Subject</th></tr>" + string.Concat(rows) + "</table>";
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, to, template, subject, table,
            new Dictionary<string, string> { ["Messages"] = table, ["Count"] = rows.Count.ToString() });
    }
}
