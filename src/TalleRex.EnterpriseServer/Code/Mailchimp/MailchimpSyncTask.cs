using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.Mailchimp;

/// <summary>
/// The work of SCHEDULE_TASK_MAILCHIMP_SYNC: the organizations' users (mailboxes and users with an address, not disabled,
/// not excluded from the Mailchimp sync on their page) are added to, or updated in, each list that the panel ticks (its
/// LISTn_ID as the Mailchimp policy named it when saved), through Mailchimp's Marketing API with the policy's API key of
/// the schedule's owner; Mailchimp's address is `Connectors:Mailchimp:ApiBaseUrl`, by default the key's data centre
/// (the part after '-'). A list that Mailchimp refuses is a warning and the run goes on; the report goes to
/// EMAIL_ADDRESS_TO_NOTIFY (else the notification groups) in the MailChimpSyncReportLetter template.
/// </summary>
public class MailchimpSyncTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_MAILCHIMP_SYNC";

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;
    private readonly IConfiguration? _configuration;

    public MailchimpSyncTask(EnterpriseServerContext db, ITaskManager tasks, IUserController users, ISystemController system, SecurityContext security, IConfiguration? configuration = null)
    {
        _db = db;
        _tasks = tasks;
        _users = users;
        _system = system;
        _security = security;
        _configuration = configuration;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var ownerId = _db.Packages.Where(p => p.PackageID == schedule.PackageId).Select(p => p.UserID).FirstOrDefault();
        var key = UserSettingsStore.Load(_db, ownerId, UserSettings.MAILCHIMP_POLICY)[UserSettings.MAILCHIMP_POLICY_API_KEY];
        if (string.IsNullOrWhiteSpace(key))
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, schedule.ScheduleName, "The Mailchimp policy has no API key: nothing was synced.", "");
            return;
        }
        var lists = Enumerable.Range(1, 3).Where(n => schedule.Flag($"LIST{n}_USE") && schedule.Value($"LIST{n}_ID").Trim().Length > 0)
            .Select(n => (Id: schedule.Value($"LIST{n}_ID").Trim(), Name: schedule.Value($"LIST{n}_NAME"))).ToList();
        var types = new[] { (int)ExchangeAccountType.Mailbox, (int)ExchangeAccountType.User };
        var people = _db.ExchangeAccounts.AsNoTracking()
            .Where(a => types.Contains(a.AccountType) && !a.ExcludeFromMailchimpSync && a.DisabledByCustomer != true && a.PrimaryEmailAddress != null && a.PrimaryEmailAddress != "")
            .Select(a => new { a.PrimaryEmailAddress, a.DisplayName }).ToList()
            .DistinctBy(a => a.PrimaryEmailAddress!.ToLowerInvariant()).ToList();

        var dataCentre = key.Contains('-') ? key[(key.LastIndexOf('-') + 1)..] : "us1";
        var baseUrl = (_configuration?["Connectors:Mailchimp:ApiBaseUrl"] is { Length: > 0 } url ? url : $"https://{dataCentre}.api.mailchimp.com/3.0").TrimEnd('/');
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("tallerex:" + key)));
        var report = new List<string>();
        foreach (var list in lists)
        {
            cancellation.ThrowIfCancellationRequested();
            var label = $"{list.Name} ({list.Id})";
            try
            {
                var known = new HashSet<string>();
                for (var offset = 0; ; offset += 1000)
                {
                    var page = await Answer(await http.GetAsync($"{baseUrl}/lists/{Uri.EscapeDataString(list.Id)}/members?count=1000&offset={offset}", cancellation));
                    var members = page["members"]?.AsArray() ?? [];
                    known.UnionWith(members.Select(m => m!["id"]!.GetValue<string>()));
                    if (members.Count < 1000)
                        break;
                }
                int added = 0, updated = 0;
                foreach (var person in people)
                {
                    var hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(person.PrimaryEmailAddress!.ToLowerInvariant())));
                    var names = (person.DisplayName ?? "").Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    await Answer(await http.PutAsJsonAsync($"{baseUrl}/lists/{Uri.EscapeDataString(list.Id)}/members/{hash}", new
                    {
                        email_address = person.PrimaryEmailAddress, status_if_new = "subscribed",
                        merge_fields = new Dictionary<string, string> { ["FNAME"] = names.ElementAtOrDefault(0) ?? "", ["LNAME"] = names.ElementAtOrDefault(1) ?? "" },
                    }, cancellation));
                    if (known.Contains(hash)) updated++; else added++;
                }
                var line = $"{label}: {added} added, {updated} updated.";
                report.Add(line);
                _tasks.Write(line);
            }
            catch (Exception ex) when (ex is HttpRequestException or InvalidOperationException or TaskCanceledException && !cancellation.IsCancellationRequested)
            {
                report.Add($"{label}: not synced: {ex.Message}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, label, $"The list {label} was not synced: {ex.Message}", $"LIST_ID={list.Id}");
            }
        }
        if (lists.Count == 0)
            report.Add("No list is ticked: nothing was synced.");

        var body = $"{people.Count} users of the organizations, {lists.Count} lists:\r\n" + string.Join("\r\n", report);
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "MailChimpSyncReportLetter", "Mailchimp sync report",
            body.Replace("\r\n", "<br/>"));
    }

    /// <summary>Mailchimp's answer; a refusal (its problem detail's title and detail) throws.</summary>
    private static async Task<JsonObject> Answer(HttpResponseMessage response)
    {
        using (response)
        {
            var text = await response.Content.ReadAsStringAsync();
            var json = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject ?? new JsonObject();
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"Mailchimp answered {(int)response.StatusCode} {json["title"]}: {json["detail"]}");
            return json;
        }
    }
}
