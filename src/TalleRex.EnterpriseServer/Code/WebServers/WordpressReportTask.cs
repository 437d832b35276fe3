using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WebServers;

/// <summary>
/// The work of the SCHEDULE_TASK_WORDPRESS_REPORT kind (the WordPress report panel): the web sites of USER_ID's spaces
/// (0: every site below the schedule's space) asked by their web service for their WordPress (version, the latest,
/// plugins with an update); the sites that have one are listed in a letter to EMAIL_ADDRESS_TO_NOTIFY (else the
/// notification groups), the WordpressReportLetter mail template where the space's owner has one ([Report], [SitesCount],
/// [WordpressCount]). A site that can't be asked is a warning.
/// </summary>
public class WordpressReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_WORDPRESS_REPORT";
    public static readonly string[] Parameters = ["USER_ID:Integer=0", "EMAIL_ADDRESS_TO_NOTIFY"];

    private readonly EnterpriseServerContext _db;
    private readonly IWebServerController _web;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public WordpressReportTask(EnterpriseServerContext db, IWebServerController web, ISystemController system, IUserController users, ITaskManager tasks, SecurityContext security)
    {
        _db = db;
        _security = security;
        _web = web;
        _system = system;
        _users = users;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var userId = schedule.Number("USER_ID");
        var sites = userId > 0
            ? _db.Packages.Where(p => p.UserID == userId).Select(p => p.PackageID).ToList().SelectMany(p => _web.GetWebSites(p, false)).ToList()
            : _web.GetWebSites(schedule.PackageId, true);
        var rows = new StringBuilder();
        var found = 0;
        foreach (var site in sites.OrderBy(s => s.Name))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var info = _web.GetWordpressInfo(site.Id);
                if (string.IsNullOrEmpty(info?.Version))
                    continue;
                found++;
                var plugins = (info.Plugins ?? []).Where(p => !string.IsNullOrEmpty(p.Update) && p.Update != "none")
                    .Select(p => $"{p.Name} {p.Version}").ToList();
                rows.Append($"<tr><td>{H(site.Name)}</td><td>{H(site.UserName)}</td><td>{H(info.Version)}</td><td>{H(info.LatestVersion)}</td>")
                    .Append($"<td>{H(info.PhpVersion)}</td><td>{(info.Plugins ?? []).Length}</td><td>{H(string.Join(", ", plugins))}</td></tr>");
            }
            catch (Exception ex)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, site.Name, $"The WordPress of {site.Name} could not be read: {ex.Message}", $"SITE_ID={site.Id}");
            }
        }
        _tasks.Write($"{sites.Count} web site(s) asked, {found} with WordPress.");
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "WordpressReportLetter", "WordPress report",
            found == 0 ? $"<p>None of the {sites.Count} web site(s) runs WordPress.</p>"
                : "<table border=\"1\"><tr><th>Web site</th><th>Owner</th><th>WordPress</th><th>Latest</th><th>PHP</th><th>Plugins</th><th>Plugins to update</th></tr>"
                  + rows + "</table>",
            new Dictionary<string, string> { ["SitesCount"] = sites.Count.ToString(CultureInfo.InvariantCulture), ["WordpressCount"] = found.ToString(CultureInfo.InvariantCulture) });
        return Task.CompletedTask;
    }

    private static string H(string? text) => WebUtility.HtmlEncode(text ?? string.Empty);
}
