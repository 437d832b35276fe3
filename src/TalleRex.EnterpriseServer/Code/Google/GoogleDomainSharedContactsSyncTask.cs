using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.Google;

/// <summary>
/// The work of SCHEDULE_TASK_GOOGLE_DOMAIN_SHARED_CONTACTS_SYNC: for each organization of the schedule's space whose
/// general settings turn the Google domain shared contacts sync on, its users with an address (of all its locations or
/// the chosen ones) become the shared contacts of each Google domain that the settings name: the missing ones are added
/// and those no longer among the users deleted, through the Domain Shared Contacts API (Connectors:Google:ContactsBaseUrl,
/// else Google's) with an access token from the organization's OAuth client. An organization that fails is a warning; its
/// lines go to its own notification address (GoogleDomainSharedContactsSyncTaskLetterCustomerLevel) and all of them to
/// EMAIL_ADDRESS_TO_NOTIFY, else the notification groups (GoogleDomainSharedContactsSyncTaskLetter).
/// </summary>
public class GoogleDomainSharedContactsSyncTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_GOOGLE_DOMAIN_SHARED_CONTACTS_SYNC";
    private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
    private static readonly XNamespace Gd = "http://schemas.google.com/g/2005";

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IOrganizationController _orgs;
    private readonly IGoogleController _google;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;
    private readonly string _contactsBaseUrl;

    public GoogleDomainSharedContactsSyncTask(EnterpriseServerContext db, ITaskManager tasks, IOrganizationController orgs, IGoogleController google,
        IUserController users, ISystemController system, SecurityContext security, IConfiguration? configuration = null)
    {
        _db = db;
        _tasks = tasks;
        _orgs = orgs;
        _google = google;
        _users = users;
        _system = system;
        _security = security;
        _contactsBaseUrl = (configuration?["Connectors:Google:ContactsBaseUrl"] is { Length: > 0 } url ? url : "https://www.google.com").TrimEnd('/');
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var all = new List<string>();
        foreach (var org in _orgs.GetOrganizations(schedule.PackageId, true).OrderBy(o => o.Name))
        {
            cancellation.ThrowIfCancellationRequested();
            var settings = _orgs.GetOrganizationGeneralSettings(org.Id);
            if (settings == null || !settings.GoogleDomainSharedContactsSyncEnabled)
                continue;
            var lines = new List<string>();
            try
            {
                lines.AddRange(await Sync(org.Id, settings, cancellation));
            }
            catch (Exception ex) when (ex is HttpRequestException or InvalidOperationException or global::System.Xml.XmlException or TaskCanceledException && !cancellation.IsCancellationRequested)
            {
                lines.Add($"not synced: {ex.Message}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The shared contacts of {org.Name} were not synced: {ex.Message}", $"ORGANIZATION_ITEM_ID={org.Id}");
            }
            lines = lines.Select(l => $"{org.Name}: {l}").ToList();
            lines.ForEach(_tasks.Write);
            all.AddRange(lines);
            if (!string.IsNullOrWhiteSpace(settings.GoogleDomainSharedContactsSyncEmailAddressToNotify))
                Letter(schedule, settings.GoogleDomainSharedContactsSyncEmailAddressToNotify, "GoogleDomainSharedContactsSyncTaskLetterCustomerLevel", lines);
        }
        if (all.Count == 0)
            all.Add("No organization of the space has the Google domain shared contacts sync on.");
        Letter(schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "GoogleDomainSharedContactsSyncTaskLetter", all);
    }

    /// <summary>One organization's users made the shared contacts of each of its domains; a line a domain.</summary>
    private async Task<List<string>> Sync(int itemId, OrganizationGeneralSettings settings, CancellationToken cancellation)
    {
        var domains = (settings.GoogleDomainSharedContactsSyncDomains ?? []).Where(d => !string.IsNullOrWhiteSpace(d)).Select(d => d.Trim()).ToList();
        if (domains.Count == 0)
            throw new InvalidOperationException("no Google domain is named in its general settings");
        var token = _google.AccessToken(settings) ?? throw new InvalidOperationException("Google gave no access token for its OAuth client and refresh token");
        var locations = settings.GoogleDomainSharedContactsSyncSelectedLocations ?? [];
        var types = new[] { (int)ExchangeAccountType.Mailbox, (int)ExchangeAccountType.User };
        var users = _db.ExchangeAccounts.AsNoTracking()
            .Where(a => a.ItemID == itemId && types.Contains(a.AccountType) && a.PrimaryEmailAddress != null && a.PrimaryEmailAddress != "")
            .Where(a => settings.GoogleDomainSharedContactsSyncAllLocations == true || (a.OrganizationLocationId != null && locations.Contains(a.OrganizationLocationId.Value)))
            .Select(a => new { a.PrimaryEmailAddress, a.DisplayName }).ToList();

        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        http.DefaultRequestHeaders.Add("GData-Version", "3.0");
        var lines = new List<string>();
        foreach (var domain in domains)
        {
            try
            {
                lines.Add(await Sync(http, domain, users.Select(u => (u.PrimaryEmailAddress!, u.DisplayName)).ToList(), cancellation));
            }
            catch (InvalidOperationException ex)
            {
                lines.Add($"{domain}: not synced: {ex.Message}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, domain, $"The shared contacts of {domain} were not synced: {ex.Message}", $"ORGANIZATION_ITEM_ID={itemId}");
            }
        }
        return lines;
    }

    /// <summary>The domain's shared contacts made the users: the missing added, the others deleted; its line.</summary>
    private async Task<string> Sync(HttpClient http, string domain, List<(string PrimaryEmailAddress, string? DisplayName)> users, CancellationToken cancellation)
    {
        var feed = $"{_contactsBaseUrl}/m8/feeds/contacts/{Uri.EscapeDataString(domain)}/full";
        var contacts = new List<(string Email, string Edit)>();
        for (var start = 1; ; start += 500)
        {
            var entries = JsonNode.Parse(await Read(await http.GetAsync($"{feed}?alt=json&max-results=500&start-index={start}", cancellation)))?["feed"]?["entry"]?.AsArray() ?? [];
            contacts.AddRange(entries.Select(e => (Email: e?["gd$email"]?.AsArray().FirstOrDefault()?["address"]?.GetValue<string>() ?? "",
                Edit: e?["link"]?.AsArray().FirstOrDefault(l => l?["rel"]?.GetValue<string>() == "edit")?["href"]?.GetValue<string>() ?? "")));
            if (entries.Count < 500)
                break;
        }
        var wanted = users.Select(u => u.PrimaryEmailAddress).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var have = contacts.Select(c => c.Email).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var added = new List<string>();
        foreach (var user in users.Where(u => !have.Contains(u.PrimaryEmailAddress)))
        {
            var names = (user.DisplayName ?? "").Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var entry = new XElement(Atom + "entry", new XAttribute(XNamespace.Xmlns + "gd", Gd),
                new XElement(Atom + "category", new XAttribute("scheme", "http://schemas.google.com/g/2005#kind"), new XAttribute("term", "http://schemas.google.com/contact/2008#contact")),
                new XElement(Gd + "name", new XElement(Gd + "givenName", names.ElementAtOrDefault(0) ?? ""), new XElement(Gd + "familyName", names.ElementAtOrDefault(1) ?? ""),
                    new XElement(Gd + "fullName", user.DisplayName ?? "")),
                new XElement(Gd + "email", new XAttribute("rel", "http://schemas.google.com/g/2005#work"), new XAttribute("primary", "true"), new XAttribute("address", user.PrimaryEmailAddress)));
            await Read(await http.PostAsync(feed, new StringContent(entry.ToString(), Encoding.UTF8, "application/atom+xml"), cancellation));
            added.Add(user.PrimaryEmailAddress);
        }
        var removed = new List<string>();
        foreach (var contact in contacts.Where(c => !wanted.Contains(c.Email) && c.Edit.Length > 0))
        {
            using var request = new HttpRequestMessage(HttpMethod.Delete, contact.Edit);
            request.Headers.TryAddWithoutValidation("If-Match", "*");
            await Read(await http.SendAsync(request, cancellation));
            removed.Add(contact.Email);
        }
        return $"{domain}: {added.Count} added{(added.Count > 0 ? " (" + string.Join(", ", added) + ")" : "")}, {removed.Count} deleted{(removed.Count > 0 ? " (" + string.Join(", ", removed) + ")" : "")}, {wanted.Count} users.";
    }

    private static async Task<string> Read(HttpResponseMessage response)
    {
        using (response)
        {
            var text = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"Google answered {(int)response.StatusCode}: {text}");
            return text;
        }
    }

    private void Letter(ScheduleInfo schedule, string addresses, string template, List<string> lines)
    {
        var items = string.Join("<br/>", lines.Select(global::System.Net.WebUtility.HtmlEncode));
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, addresses, template, "Google domain shared contacts sync", items);
    }
}
