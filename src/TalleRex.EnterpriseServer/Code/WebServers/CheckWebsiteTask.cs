using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WebServers;

/// <summary>
/// The work of the SCHEDULE_TASK_CHECK_WEBSITE kind (the check web site panel): asks URL (with USERNAME and PASSWORD as
/// basic credentials when given) and checks what the panel ticks: the response status is RESPONSE_STATUS, the page
/// contains RESPONSE_CONTAIN, the page doesn't contain RESPONSE_DOESNT_CONTAIN. A failed check is a warning of the
/// run and a letter to MAIL_TO (else the schedule's notification groups) naming each failure: the
/// CheckWebSiteAvailabilityLetter mail template where the space's owner has one ([Url], [Failures]).
/// </summary>
public class CheckWebsiteTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CHECK_WEBSITE";
    public static readonly string[] Parameters =
    [
        "USE_RESPONSE_STATUS:Boolean=true", "RESPONSE_STATUS=200", "USE_RESPONSE_CONTAIN:Boolean=false", "RESPONSE_CONTAIN",
        "USE_RESPONSE_DOESNT_CONTAIN:Boolean=false", "RESPONSE_DOESNT_CONTAIN", "URL", "USERNAME", "PASSWORD", "MAIL_TO",
    ];

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;

    public CheckWebsiteTask(EnterpriseServerContext db, SecurityContext security, ISystemController system, IUserController users, ITaskManager tasks)
    {
        _db = db;
        _security = security;
        _system = system;
        _users = users;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var url = schedule.Value("URL");
        var failures = new List<string>();
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            if (schedule.Value("USERNAME").Length > 0)
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes($"{schedule.Value("USERNAME")}:{schedule.Value("PASSWORD")}")));
            using var response = await http.SendAsync(request, cancellation);
            var content = await response.Content.ReadAsStringAsync(cancellation);
            var status = ((int)response.StatusCode).ToString(CultureInfo.InvariantCulture);
            _tasks.Write($"{url} answered {status} ({content.Length} characters).");
            if (schedule.Flag("USE_RESPONSE_STATUS") && status != schedule.Value("RESPONSE_STATUS"))
                failures.Add($"the response status is {status}, not {schedule.Value("RESPONSE_STATUS")}");
            if (schedule.Flag("USE_RESPONSE_CONTAIN") && !content.Contains(schedule.Value("RESPONSE_CONTAIN"), StringComparison.OrdinalIgnoreCase))
                failures.Add($"the page doesn't contain \"{schedule.Value("RESPONSE_CONTAIN")}\"");
            if (schedule.Flag("USE_RESPONSE_DOESNT_CONTAIN") && schedule.Value("RESPONSE_DOESNT_CONTAIN").Length > 0
                && content.Contains(schedule.Value("RESPONSE_DOESNT_CONTAIN"), StringComparison.OrdinalIgnoreCase))
                failures.Add($"the page contains \"{schedule.Value("RESPONSE_DOESNT_CONTAIN")}\"");
        }
        catch (Exception ex) when (ex is HttpRequestException or InvalidOperationException or UriFormatException
                                       || (ex is TaskCanceledException && !cancellation.IsCancellationRequested))
        {
            failures.Add($"the site could not be asked: {ex.Message}");
        }

        if (failures.Count == 0)
        {
            _tasks.Write($"{url}: every check passed.");
            return;
        }
        foreach (var failure in failures)
            _tasks.WriteWarning(Scheduler.Source, TaskId, url, $"{url}: {failure}", $"SCHEDULE_ID={schedule.ScheduleId}");
        var list = ReportLetter.List(failures, $"The check of {url} (schedule {schedule.ScheduleName}) failed at {DateTime.Now:yyyy-MM-dd HH:mm}:");
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("MAIL_TO"), "CheckWebSiteAvailabilityLetter",
            $"Web site check failed: {url}", list, new Dictionary<string, string> { ["Url"] = WebUtility.HtmlEncode(url), ["Failures"] = list });
    }
}
