using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// The work of SCHEDULE_TASK_DOMAIN_LOOKUP (DomainLookup panel): the name servers and MX records of the domains of
/// the schedule's space and the spaces below, looked up through the domain policy's resolvers with
/// PAUSE_BETWEEN_QUERIES milliseconds between domains, against those the panel keeps; the changes are kept (not in
/// TEST_MODE) and sent in the DomainLookupLetter to MAIL_TO. A domain that fails is a warning and the run goes on.
/// </summary>
public class DomainLookupTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DOMAIN_LOOKUP";
    public static readonly string[] Parameters = ["MAIL_TO", "PAUSE_BETWEEN_QUERIES:Integer=0", "TEST_MODE:Boolean=false"];

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IExternalDnsResolver _dns;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;

    public DomainLookupTask(EnterpriseServerContext db, ITaskManager tasks, IExternalDnsResolver dns, IUserController users, ISystemController system, SecurityContext security)
    {
        _db = db;
        _tasks = tasks;
        _dns = dns;
        _users = users;
        _system = system;
        _security = security;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var testMode = bool.TryParse(schedule.Value("TEST_MODE"), out var t) && t;
        var pause = int.TryParse(schedule.Value("PAUSE_BETWEEN_QUERIES"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var p) ? Math.Max(0, p) : 0;
        var packages = PackageController.NestedPackageIds(_db, schedule.PackageId);
        var domains = _db.Domains.Where(d => packages.Contains(d.PackageID) && !d.IsDomainPointer && !d.IsInstantAlias && (!d.IsSubDomain || d.ZoneItemID != null))
            .OrderBy(d => d.DomainName).ToList();

        var changes = new List<string>();
        foreach (var domain in domains)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                foreach (var type in new[] { DnsRecordType.NS, DnsRecordType.MX })
                {
                    var (found, before) = await DomainDnsLookup.Refresh(_db, _dns, domain, type, !testMode);
                    if (found.SequenceEqual(before))
                        continue;
                    var change = $"{domain.DomainName} {type} was {Join(before)}, now {Join(found)}";
                    changes.Add(change);
                    _tasks.WriteInfo(Scheduler.Source, TaskId, domain.DomainName, change);
                }
                _db.SaveChanges();
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, domain.DomainName, $"{domain.DomainName} was not looked up: {ex.Message}", $"DOMAIN_ID={domain.DomainID}");
            }
            if (pause > 0)
                await Task.Delay(pause, cancellation);
        }

        _tasks.WriteInfo(Scheduler.Source, TaskId, schedule.ScheduleName, $"{domains.Count} domains looked up, {changes.Count} changes{(testMode ? " (test mode: nothing kept)" : "")}");
        if (changes.Count == 0)
            return;
        var list = "<ul>" + string.Concat(changes.Select(c => $"<li>{WebUtility.HtmlEncode(c)}</li>")) + "</ul>";
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("MAIL_TO"), "DomainLookupLetter",
            testMode ? "Domain lookup: DNS changes found (test mode)" : "Domain lookup: DNS changes found",
            $"<p>The name servers and MX records that changed:</p>{list}", new Dictionary<string, string> { ["Changes"] = list });
    }

    private static string Join(string[] values) => values.Length == 0 ? "none" : string.Join(", ", values);
}
