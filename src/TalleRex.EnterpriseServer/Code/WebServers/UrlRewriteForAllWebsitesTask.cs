using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.Web;

namespace TalleRex.EnterpriseServer.Code.WebServers;

/// <summary>
/// The work of the SCHEDULE_TASK_URL_REWRITE_FOR_ALL_WEBSITES kind that the web policy page schedules: the policy's
/// URL rewrite rules (RULES_JSON) written by each web site's web service into the site's rules, replacing the rules
/// of their names, on every web site below the schedule's space. A site that refuses them is a warning.
/// </summary>
public class UrlRewriteForAllWebsitesTask : Scheduler.IScheduleTaskWork
{
    private readonly WebServerController _web;
    private readonly ITaskManager _tasks;

    public UrlRewriteForAllWebsitesTask(WebServerController web, ITaskManager tasks)
    {
        _web = web;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var rules = JsonConvert.DeserializeObject<UrlRewriteRule[]>(schedule.Value(ScheduleTaskParamters.CommonUrlRewriteForAllWebsitesTask.RulesJson)) ?? [];
        var sites = _web.GetWebSites(schedule.PackageId, true);
        var done = 0;
        foreach (var site in sites)
        {
            cancellation.ThrowIfCancellationRequested();
            string error;
            try
            {
                var result = _web.SetCommonUrlRewriteRules(site.Id, rules);
                if (result >= 0)
                {
                    done++;
                    continue;
                }
                error = BusinessErrorCodes.Localize(result);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                error = ex.Message;
            }
            _tasks.WriteWarning(Scheduler.Source, schedule.TaskId, site.Name, $"The URL rewrite rules were not set on {site.Name}: {error}", $"SITE_ID={site.Id}");
        }
        _tasks.Write($"{rules.Length} URL rewrite rule(s) set on {done} of {sites.Count} web site(s).");
        return Task.CompletedTask;
    }
}
