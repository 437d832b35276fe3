using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.EnterpriseServer.Code.WebServers;

/// <summary>
/// The work of the SCHEDULE_TASK_CHECK_WEBSITE_POINTERS kind (the check web site pointers panel): for each web site of
/// USER_ID's spaces (the schedule's space's owner for none), each pointer's name is looked up in DNS (the external
/// resolvers of the domain policy) and must answer the site's address: its dedicated IP, else what the site's own name
/// answers. A pointer that doesn't is a warning and a line of the letter to MAIL_TO (else the notification groups), the
/// CheckWebSitePointersLetter mail template where the space's owner has one ([Pointers], [Username]).
/// </summary>
public class CheckWebSitePointersTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CHECK_WEBSITE_POINTERS";
    public static readonly string[] Parameters = ["MAIL_TO", "USER_ID:Integer=0"];

    private readonly EnterpriseServerContext _db;
    private readonly IWebServerController _web;
    private readonly IExternalDnsResolver _dns;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public CheckWebSitePointersTask(EnterpriseServerContext db, IWebServerController web, IExternalDnsResolver dns, ISystemController system, IUserController users, ITaskManager tasks,
        SecurityContext security)
    {
        _db = db;
        _security = security;
        _web = web;
        _dns = dns;
        _system = system;
        _users = users;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var userId = schedule.Number("USER_ID");
        if (userId <= 0)
            userId = Scheduler.OwnerOf(_db, schedule.PackageId) ?? 0;
        var packages = _db.Packages.Where(p => p.UserID == userId).Select(p => p.PackageID).ToList();
        var problems = new List<string>();
        var checkedCount = 0;
        foreach (var site in packages.SelectMany(p => _web.GetWebSites(p, false)))
        {
            var expected = string.IsNullOrEmpty(site.SiteIPAddress) ? await Addresses(site.Name) : [site.SiteIPAddress];
            foreach (var pointer in _web.GetWebSitePointers(site.Id).Where(d => !string.Equals(d.DomainName, site.Name, StringComparison.OrdinalIgnoreCase)))
            {
                cancellation.ThrowIfCancellationRequested();
                checkedCount++;
                var answered = await Addresses(pointer.DomainName);
                string? problem = answered.Count == 0 ? "doesn't resolve"
                    : expected.Count == 0 ? $"resolves to {string.Join(", ", answered)}, but the site's name {site.Name} doesn't resolve"
                    : answered.Overlaps(expected) ? null
                    : $"resolves to {string.Join(", ", answered)}, not to the site's {string.Join(", ", expected)}";
                if (problem == null)
                    continue;
                problems.Add($"{pointer.DomainName} (pointer of {site.Name}) {problem}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, pointer.DomainName, $"{pointer.DomainName} (pointer of {site.Name}) {problem}", $"SITE_ID={site.Id}");
            }
        }
        _tasks.Write($"{checkedCount} web site pointer(s) of user {userId} checked, {problems.Count} not resolving to their site.");
        if (problems.Count > 0)
        {
            var list = ReportLetter.List(problems, "These web site pointers don't resolve to their web site:");
            ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("MAIL_TO"), "CheckWebSitePointersLetter",
                "Web site pointers that don't resolve to their site", list, new Dictionary<string, string>
                {
                    ["Pointers"] = list,
                    ["Username"] = WebUtility.HtmlEncode(_db.Users.Where(u => u.UserID == userId).Select(u => u.Username).FirstOrDefault() ?? ""),
                });
        }
    }

    /// <summary>The name's A records; none where the lookup gets no answer.</summary>
    private async Task<HashSet<string>> Addresses(string name)
    {
        try
        {
            var result = await _dns.LookupDnsRecords(0, name, DnsRecordType.A);
            return result.Records.Select(r => r.RecordData).ToHashSet(StringComparer.OrdinalIgnoreCase);
        }
        catch (DnsClient.DnsResponseException ex)
        {
            _tasks.Write($"The lookup of {name} got no answer: {ex.Message}");
            return [];
        }
    }
}
