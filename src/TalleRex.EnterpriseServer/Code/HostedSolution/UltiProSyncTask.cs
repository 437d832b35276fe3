using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// The work of SCHEDULE_TASK_ULTIPRO_SYNC: for each organization of the schedule's space (and the spaces below) whose
/// general settings turn the UltiPro sync on, the employees of its UltiPro account (the web API at the settings'
/// UltimateApiBaseUrl, else Connectors:UltiPro:ApiBaseUrl, else UltiPro's own; Basic sign-in with the settings' API user
/// and password, and its customer API key) are matched to its users by e-mail address (primary address or UPN), and the
/// fields that the settings switch on are written to those users where UltiPro's differ: alternate e-mail, work and
/// mobile phone, job title, department, location (the office), manager (the user of the employee's supervisor), hire and
/// birth date, and the employee number, status and location code (into the custom fields that the settings pick).
/// TEST_MODE lists the changes and writes none. An organization that UltiPro refuses (a wrong key: 401) or a user that
/// fails is a warning and the run goes on. An organization's lines go to its UltiPro report address, and all of them to
/// EMAIL_ADDRESS_TO_NOTIFY, else the notification groups (UltiProSyncTaskLetter). NOT_ESCALATE_AFTER_HOURS is stored
/// but nothing here escalates (the leave and termination tickets are not made).
/// </summary>
public class UltiProSyncTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_ULTIPRO_SYNC";
    private const int PageSize = 100;

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IOrganizationController _orgs;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;
    private readonly string _apiBaseUrl;

    public UltiProSyncTask(EnterpriseServerContext db, ITaskManager tasks, IOrganizationController orgs, IUserController users,
        ISystemController system, SecurityContext security, IConfiguration? configuration = null)
    {
        _db = db;
        _tasks = tasks;
        _orgs = orgs;
        _users = users;
        _system = system;
        _security = security;
        _apiBaseUrl = configuration?["Connectors:UltiPro:ApiBaseUrl"] is { Length: > 0 } url ? url : "https://service2.ultipro.com";
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var testMode = schedule.Flag("TEST_MODE");
        var all = new List<string>();
        foreach (var org in _orgs.GetOrganizations(schedule.PackageId, true).OrderBy(o => o.Name))
        {
            cancellation.ThrowIfCancellationRequested();
            var settings = _orgs.GetOrganizationGeneralSettings(org.Id);
            if (settings == null || !settings.UltimateSyncEnabled)
                continue;
            var lines = new List<string>();
            try
            {
                lines.AddRange(await Sync(org.Id, settings, testMode, cancellation));
            }
            catch (Exception ex) when (ex is HttpRequestException or InvalidOperationException or JsonException or TaskCanceledException && !cancellation.IsCancellationRequested)
            {
                lines.Add($"not synced: {ex.Message}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The users of {org.Name} were not synced with UltiPro: {ex.Message}", $"ORGANIZATION_ITEM_ID={org.Id}");
            }
            lines = lines.Select(l => $"{org.Name}: {l}").ToList();
            lines.ForEach(_tasks.Write);
            all.AddRange(lines);
            if (!string.IsNullOrWhiteSpace(settings.EmailAddressForUltimateReport))
                Letter(schedule, settings.EmailAddressForUltimateReport, lines, testMode);
        }
        if (all.Count == 0)
            all.Add("No organization of the space has the UltiPro sync on.");
        Letter(schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), all, testMode);
    }

    /// <summary>One organization's users given UltiPro's values; a line for each user changed, and a count.</summary>
    private async Task<List<string>> Sync(int itemId, OrganizationGeneralSettings settings, bool testMode, CancellationToken cancellation)
    {
        var baseUrl = (string.IsNullOrWhiteSpace(settings.UltimateApiBaseUrl) ? _apiBaseUrl : settings.UltimateApiBaseUrl).TrimEnd('/');
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
            Convert.ToBase64String(Encoding.UTF8.GetBytes($"{settings.UltimateApiUserName}:{settings.UltimateApiPassword}")));
        http.DefaultRequestHeaders.Add("US-Customer-Api-Key", settings.UltimateApiKey ?? "");
        var people = await List(http, $"{baseUrl}/personnel/v1/person-details", cancellation);
        var jobs = (await List(http, $"{baseUrl}/personnel/v1/employment-details", cancellation))
            .Where(j => Text(j, "employeeId") != null).ToDictionary(j => Text(j, "employeeId")!);
        var emails = people.Where(p => Text(p, "employeeId") != null).ToDictionary(p => Text(p, "employeeId")!, p => Text(p, "emailAddress"));

        var types = new[] { (int)ExchangeAccountType.Mailbox, (int)ExchangeAccountType.User };
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == itemId && types.Contains(a.AccountType))
            .Select(a => new { a.AccountID, a.AccountName, a.PrimaryEmailAddress, a.UserPrincipalName }).ToList();
        var accountOf = (string? email) => email == null ? null : accounts.FirstOrDefault(a => string.Equals(a.PrimaryEmailAddress, email, StringComparison.OrdinalIgnoreCase)
            || string.Equals(a.UserPrincipalName, email, StringComparison.OrdinalIgnoreCase));

        var lines = new List<string>();
        int matched = 0, changed = 0;
        foreach (var person in people)
        {
            cancellation.ThrowIfCancellationRequested();
            if (accountOf(Text(person, "emailAddress")) is not { } account)
                continue;
            matched++;
            var email = account.PrimaryEmailAddress ?? account.UserPrincipalName;
            var job = Text(person, "employeeId") is { } employeeId ? jobs.GetValueOrDefault(employeeId) : null;
            var manager = Text(job, "supervisorEmployeeId") is { } supervisor ? accountOf(emails.GetValueOrDefault(supervisor))?.AccountName : null;
            try
            {
                var changes = Write(itemId, account.AccountID, settings, person, job, manager, testMode);
                if (changes.Count == 0)
                    continue;
                changed++;
                lines.Add($"{email}: {string.Join(", ", changes)}");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                lines.Add($"{email}: not written: {ex.Message}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, email, $"UltiPro's values of {email} were not written: {ex.Message}", $"ORGANIZATION_ITEM_ID={itemId}");
            }
        }
        lines.Add($"{matched} of {people.Count} employees matched users, {changed} {(testMode ? "would be changed (test mode)" : "changed")}.");
        return lines;
    }

    /// <summary>The switched-on fields of one user given the employee's values where they differ (none in test mode); the changes.</summary>
    private List<string> Write(int itemId, int accountId, OrganizationGeneralSettings s, JsonNode person, JsonNode? job, string? manager, bool testMode)
    {
        var user = _orgs.GetUserGeneralSettings(itemId, accountId);
        var changes = new List<string>();
        string? Set(bool on, string label, string? current, string? wanted)
        {
            if (!on || wanted == null || (current ?? "") == wanted)
                return current;
            changes.Add($"{label} '{current}' -> '{wanted}'");
            return wanted;
        }

        var alternateEmail = Set(s.SyncAlternateEmailWithUltimate, "alternate e-mail", user.AlternateEmailAddress, Text(person, "emailAddressAlternate"));
        var businessPhone = Set(s.SyncWorkPhoneWithUltimate, "work phone", user.BusinessPhone, Text(job, "workPhoneNumber"));
        var mobilePhone = Set(s.SyncMobilePhoneWithUltimate, "mobile phone", user.MobilePhone, Text(person, "mobilePhone"));
        var jobTitle = Set(s.SyncJobTitleWithUltimate, "job title", user.JobTitle, Text(job, "jobDescription"));
        var department = Set(s.SyncDepartmentWithUltimate, "department", user.Department, Text(job, "departmentDescription"));
        var office = Set(s.SyncLocationWithUltimate, "location", user.Office, Text(job, "primaryWorkLocationDescription"));
        var managerName = Set(s.SyncManagerWithUltimate, "manager", user.Manager?.AccountName, manager);
        var general = changes.Count;

        string[] custom = [user.Custom1, user.Custom2, user.Custom3, user.Custom4, user.Custom5, user.Custom6, user.Custom7, user.Custom8, user.Custom9, user.Custom10];
        foreach (var (on, field, label, wanted) in new[] { (s.SyncEmployeeNumber, s.EmployeeNumberCustomField, "employee number", Text(job, "employeeNumber")),
            (s.SyncEmployeeStatus, s.EmployeeStatusCustomField, "employee status", Text(job, "employeeStatusCode")),
            (s.SyncLocationCode, s.LocationCodeCustomField, "location code", Text(job, "primaryWorkLocationCode")) })
            if (field is >= 0 and < 10)
                custom[field] = Set(on, $"{label} (custom {field + 1})", custom[field], wanted)!;
        var customs = changes.Count - general;

        var dates = new List<(UserProperty Property, DateTime Value)>();
        foreach (var (on, property, label, text) in new[] { (s.SyncHireDateWithUltimate, UserProperty.DateOfHire, "hire date", Text(job, "originalHireDate")),
            (s.SyncBirthDateWithUltimate, UserProperty.DateOfBirth, "birth date", Text(person, "dateOfBirth")) })
        {
            if (!on || !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var wanted))
                continue;
            var current = _orgs.GetOrganizationUserDateProperty(accountId, property);
            if (current?.Date == wanted.Date)
                continue;
            changes.Add($"{label} '{current:yyyy-MM-dd}' -> '{wanted:yyyy-MM-dd}'");
            dates.Add((property, wanted.Date));
        }
        if (testMode)
            return changes;

        if (general > 0)
        {
            var result = _orgs.SetUserGeneralSettings(itemId, accountId, user.DisplayName, null!, alternateEmail!, false, user.Disabled, user.Locked, user.ExcludedFromIUReport,
                user.FirstName, user.Initials, user.LastName, user.Address, user.City, user.State, user.Zip, user.Country, jobTitle!, user.Company, department!, office!, managerName!,
                businessPhone!, user.Fax, user.HomePhone, mobilePhone!, user.Extension1, user.DirectPhone, user.Extension2, user.Pager, user.WebPage, user.Notes, user.ExternalEmail,
                user.SubscriberNumber, user.LevelId, user.IsVIP, user.UserMustChangePassword, user.PasswordNeverExpires, user.OrganizationLocationId, user.TwoFactorProvider,
                user.ExcludeFromMailchimpSync, user.DeviceProfileOverride, user.AutoRenewPassword, user.SavePasswordToVault, user.ExcludeFromUsersWithoutManagerReport,
                user.ExcludeFromMFACompliance, user.ExclusionReasonMFACompliance, user.ExclusionReasonMFAComplianceUpdatedBy, user.ExcludeFromMFAEnforcement,
                user.ExcludeFromBlockLegacyAuthentication, user.IgnoreOversizedMailboxCondition);
            if (result < 0)
                throw new InvalidOperationException(BusinessErrorCodes.Localize(result));
        }
        if (customs > 0)
            _orgs.UpdateUserCustomData(itemId, accountId, custom[0], custom[1], custom[2], custom[3], custom[4], custom[5], custom[6], custom[7], custom[8], custom[9]);
        foreach (var (property, value) in dates)
            _orgs.AddOrUpdateOrganizationUserDateProperty(accountId, property, value);
        return changes;
    }

    /// <summary>All the items of an UltiPro list, a page at a time; a refusal throws.</summary>
    private static async Task<List<JsonNode>> List(HttpClient http, string url, CancellationToken cancellation)
    {
        var items = new List<JsonNode>();
        for (var page = 1; ; page++)
        {
            using var response = await http.GetAsync($"{url}?page={page}&per_Page={PageSize}", cancellation);
            var text = await response.Content.ReadAsStringAsync(cancellation);
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"UltiPro answered {(int)response.StatusCode}: {text}");
            var list = JsonNode.Parse(text)?.AsArray() ?? [];
            items.AddRange(list.Where(i => i != null).Select(i => i!));
            if (list.Count < PageSize)
                return items;
        }
    }

    private static string? Text(JsonNode? node, string name) => node?[name]?.ToString().Trim() is { Length: > 0 } value ? value : null;

    private void Letter(ScheduleInfo schedule, string addresses, List<string> lines, bool testMode)
    {
        var items = string.Join("<br/>", lines.Select(global::System.Net.WebUtility.HtmlEncode));
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, addresses, "UltiProSyncTaskLetter", testMode ? "UltiPro sync (test mode)" : "UltiPro sync", items);
    }
}
