using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// What the check-in, lunch, approval and PTO services share: whose account a call is about, the check-in policy,
/// and the mapping of the stored entries to the Base models. Dates are compared in memory because SQLite cannot
/// order or compare the DateTimeOffset columns.
/// </summary>
internal static class CheckInData
{
    /// <summary>TimeEntries.Type of a day's work entry.</summary>
    public const int WorkEntry = 0;

    /// <summary>TimeEntries.Type of a reserved lunch slot (StartDate to EndDate).</summary>
    public const int LunchReserveEntry = 1;

    /// <summary>TimeEntryLinks.Type of a link to a customer (a user id).</summary>
    public const int CustomerLink = 0;

    /// <summary>TimeEntryLinks.Type of a link to a ConnectWise ticket (its id).</summary>
    public const int TicketLink = 1;

    public const string Pending = "Pending";
    public const string Approved = "Approved";
    public const string Declined = "Declined";

    public static UserSettings Policy(EnterpriseServerContext db, SecurityContext security)
        => UserSettingsStore.Load(db, security.IsAuthenticated ? security.UserId : MigrationManager.AdministratorUserId, UserSettings.CHECK_IN_POLICY);

    /// <summary>The user ids that a policy list holds, however the policy form stored them.</summary>
    public static int[] Ids(string value)
        => string.IsNullOrWhiteSpace(value) ? [] : Regex.Matches(value, @"\d+").Select(m => int.Parse(m.Value)).ToArray();

    /// <summary>User 1 and the policy's administrators manage everyone's time, as the portal's check-in page has it.</summary>
    public static bool IsCheckInAdmin(EnterpriseServerContext db, SecurityContext security)
    {
        if (!security.IsAuthenticated)
            return false;
        if (security.UserId == MigrationManager.AdministratorUserId)
            return true;
        return Ids(Policy(db, security)[UserSettings.CHECK_IN_POLICY_ADMINISTRATORS]).Contains(security.UserId);
    }

    /// <summary>The e-mail addresses of the users that a policy list holds, ';' apart.</summary>
    public static string ListEmails(EnterpriseServerContext db, SecurityContext security, string listName)
        => Emails(db, Policy(db, security)[listName]);

    /// <summary>The e-mail addresses of the users of a stored id list (<see cref="Ids"/>), ';' apart.</summary>
    public static string Emails(EnterpriseServerContext db, string? idList)
    {
        var ids = Ids(idList ?? "");
        return string.Join(";", db.Users.Where(u => ids.Contains(u.UserID)).Select(u => u.Email).Where(e => e != null && e != "").ToList());
    }

    /// <summary>Administrators and the policy's authorizers decide approval and time-off requests.</summary>
    public static bool IsAuthorizer(EnterpriseServerContext db, SecurityContext security, string listName)
        => IsCheckInAdmin(db, security) || (security.IsAuthenticated && Ids(Policy(db, security)[listName]).Contains(security.UserId));

    public static DayOfWeek WeekStartDay(EnterpriseServerContext db, SecurityContext security)
    {
        var value = Policy(db, security)[UserSettings.CHECK_IN_POLICY_WORK_WEEK_STARTS_ON];
        return Enum.TryParse<DayOfWeek>(value, true, out var day) && Enum.IsDefined(day) ? day : DayOfWeek.Monday;
    }

    public static DateTime WeekStart(DateTime date, DayOfWeek startDay)
    {
        var diff = ((int)date.DayOfWeek - (int)startDay + 7) % 7;
        return date.Date.AddDays(-diff);
    }

    /// <summary>The org account linked to the signed-in peer, or null when it has none.</summary>
    public static ExchangeAccountsEntity OwnAccount(EnterpriseServerContext db, SecurityContext security)
        => security.IsAuthenticated ? db.ExchangeAccounts.FirstOrDefault(a => a.PeerId == security.UserId) : null;

    /// <summary>
    /// The account a call is about: the caller's own when accountId is null; another account only for a check-in
    /// administrator or a user that reaches the account's peer.
    /// </summary>
    public static ExchangeAccountsEntity Account(EnterpriseServerContext db, SecurityContext security, int? accountId)
    {
        if (!security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in first.");
        if (accountId == null)
            return OwnAccount(db, security) ?? throw new InvalidOperationException("The signed-in user has no organization account to check in with.");
        var account = db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId.Value)
            ?? throw new ArgumentException($"Account {accountId} does not exist.");
        CheckAccountAccess(db, security, account);
        return account;
    }

    public static void CheckAccountAccess(EnterpriseServerContext db, SecurityContext security, ExchangeAccountsEntity account)
    {
        if (account.PeerId == security.UserId || IsCheckInAdmin(db, security))
            return;
        if (account.PeerId is int peer && !security.IsPeer && peer != security.UserId && security.CanAccessUser(db, peer))
            return;
        throw new UnauthorizedAccessException($"The signed-in user may not manage the time of account {account.AccountID}.");
    }

    /// <summary>Whether the account's week of the date is locked.</summary>
    public static bool IsWeekLocked(EnterpriseServerContext db, SecurityContext security, int accountId, DateTime date)
    {
        var start = WeekStart(date, WeekStartDay(db, security));
        return db.EmployeeLockedWeeks.Any(w => w.AccountId == accountId && w.WeekStartDate == start);
    }

    /// <summary>Changing the time of a locked week is left to the check-in administrators.</summary>
    public static void CheckWeekOpen(EnterpriseServerContext db, SecurityContext security, int accountId, DateTime date)
    {
        if (!IsCheckInAdmin(db, security) && IsWeekLocked(db, security, accountId, date))
            throw new InvalidOperationException($"The week of {date:d} is locked.");
    }

    /// <summary>The work entries of an account that overlap [from, to).</summary>
    public static List<TimeEntriesEntity> Entries(EnterpriseServerContext db, IEnumerable<int> accountIds, DateTimeOffset from, DateTimeOffset to, int type = WorkEntry)
    {
        var ids = accountIds.ToList();
        var now = DateTimeOffset.Now;
        return db.TimeEntries.AsNoTracking().Include(e => e.TimeEntryPoints).ThenInclude(p => p.TimeEntryLinks)
            .Where(e => ids.Contains(e.AccountId) && e.Type == type).AsEnumerable()
            .Where(e => e.StartDate < to && (e.EndDate ?? (type == WorkEntry ? now : e.StartDate)) >= from)
            .OrderBy(e => e.StartDate).ToList();
    }

    public static List<TimeEntry> ToModels(EnterpriseServerContext db, IReadOnlyCollection<TimeEntriesEntity> entries)
    {
        var pointIds = entries.SelectMany(e => e.TimeEntryPoints).Select(p => p.Id).ToList();
        var requests = db.CheckInApprovalRequests.AsNoTracking().Where(r => r.TimeEntryPointId != null && pointIds.Contains(r.TimeEntryPointId.Value)).ToList()
            .GroupBy(r => r.TimeEntryPointId!.Value).ToDictionary(g => g.Key, g => g.OrderByDescending(r => r.Id).First());
        var customerIds = entries.SelectMany(e => e.TimeEntryPoints).SelectMany(p => p.TimeEntryLinks)
            .Where(l => l.Type == CustomerLink && l.Value != null).Select(l => l.Value!.Value).Distinct().ToList();
        var customers = db.Users.AsNoTracking().Where(u => customerIds.Contains(u.UserID)).ToList().ToDictionary(u => u.UserID, ToCustomer);
        var accountIds = entries.Select(e => e.AccountId).Distinct().ToList();
        var accounts = db.ExchangeAccounts.AsNoTracking().Where(a => accountIds.Contains(a.AccountID))
            .Select(a => new { a.AccountID, a.UserPrincipalName }).ToList().ToDictionary(a => a.AccountID, a => a.UserPrincipalName);
        var editorIds = entries.Select(e => e.EditorId).Concat(entries.SelectMany(e => e.TimeEntryPoints).Select(p => p.EditorId))
            .Where(i => i != null).Select(i => i!.Value).Distinct().ToList();
        var editors = db.Users.AsNoTracking().Where(u => editorIds.Contains(u.UserID)).ToList().ToDictionary(u => u.UserID, FullName);

        return entries.Select(e =>
        {
            var points = e.TimeEntryPoints.OrderBy(p => p.Date).Select(p =>
            {
                requests.TryGetValue(p.Id, out var request);
                return new TimeEntryPoint
                {
                    Id = p.Id,
                    TimeEntryId = p.TimeEntryId,
                    Date = p.Date,
                    Type = (TimeEntryPointType)p.Type,
                    Site = (Site)p.Site,
                    IpAddress = p.IpAddress,
                    Comment = p.Comment,
                    EditorId = p.EditorId,
                    EditorName = p.EditorId is int ed && editors.TryGetValue(ed, out var name) ? name : null,
                    Editor = p.EditorId is int ed2 && editors.TryGetValue(ed2, out var name2) ? name2 : null,
                    CreatedDate = request != null ? new DateTimeOffset(request.CreatedAt) : p.LastUpdated,
                    UpdatedAt = request != null ? new DateTimeOffset(request.UpdatedAt) : p.LastUpdated,
                    LastUpdated = p.LastUpdated,
                    Status = request?.Status,
                    ApprovalStatus = request?.Status,
                    ApprovalRequestId = request?.Id,
                    HasPendingApprovalRequest = request?.Status == Pending,
                    HasDeclinedApprovalRequest = request?.Status == Declined,
                    Customers = p.TimeEntryLinks.Where(l => l.Type == CustomerLink && l.Value != null)
                        .Select(l => customers.TryGetValue(l.Value!.Value, out var c) ? c : new CheckInCustomer { Id = l.Value.Value }).ToList(),
                    Tickets = p.TimeEntryLinks.Where(l => l.Type == TicketLink && l.Value != null)
                        .Select(l => new CheckInTicket { Id = l.Value!.Value.ToString() }).ToList()
                };
            }).ToList();
            var lunch = points.LastOrDefault(p => p.Type == TimeEntryPointType.Lunch && !p.HasDeclinedApprovalRequest);
            var afterLunch = lunch == null ? null : points.FirstOrDefault(p => p.Date > lunch.Date && !p.HasDeclinedApprovalRequest);
            var model = new TimeEntry
            {
                Id = e.Id,
                AccountId = e.AccountId,
                UserPrincipalName = accounts.TryGetValue(e.AccountId, out var upn) ? upn : null,
                EditorId = e.EditorId,
                EditorName = e.EditorId is int ee && editors.TryGetValue(ee, out var en) ? en : null,
                Editor = e.EditorId is int ee2 && editors.TryGetValue(ee2, out var en2) ? en2 : null,
                StartDate = e.StartDate,
                EndDate = e.EndDate,
                StartDateString = e.StartDate.ToString("O"),
                EndDateString = e.EndDate?.ToString("O"),
                LastUpdated = e.LastUpdated,
                AccountInfoIPbefore = points.FirstOrDefault()?.IpAddress,
                AccountInfoIPafter = points.LastOrDefault()?.IpAddress,
                EntriesCount = points.Count,
                DayLunch = lunch,
                LunchDuration = lunch == null ? null : (afterLunch?.Date ?? DateTimeOffset.Now) - lunch.Date,
                IsOnTheLunch = lunch != null && afterLunch == null,
                TimeEntryPoints = points
            };
            foreach (var point in points)
                point.TimeEntry = null;
            return model;
        }).ToList();
    }

    public static CheckInCustomer ToCustomer(UsersEntity u) => new()
    {
        Id = u.UserID,
        CompanyName = u.CompanyName,
        UserName = u.Username,
        Company = string.IsNullOrWhiteSpace(u.CompanyName) ? u.Username : u.CompanyName,
        Status = ((UserStatus)u.StatusID).ToString(),
        AccountDisabled = u.StatusID != (int)UserStatus.Active
    };

    public static string FullName(UsersEntity u)
    {
        var name = $"{u.FirstName} {u.LastName}".Trim();
        return string.IsNullOrEmpty(name) ? u.Username : name;
    }

    /// <summary>The links of a point to its customers and tickets.</summary>
    public static IEnumerable<TimeEntryLinksEntity> Links(IEnumerable<int> customers, IEnumerable<string> tickets)
        => (customers ?? []).Distinct().Select(c => new TimeEntryLinksEntity { Type = CustomerLink, Value = c })
            .Concat((tickets ?? []).Select(t => int.TryParse(t?.TrimStart('#'), out var id) ? id : (int?)null)
                .Where(t => t != null).Distinct().Select(t => new TimeEntryLinksEntity { Type = TicketLink, Value = t }));

    /// <summary>A row of the check-in tracking history, with the customers and tickets before and after.</summary>
    public static void Track(EnterpriseServerContext db, SecurityContext security, int accountId, CheckInType type, DateTimeOffset? checkInDate,
        TimeSpan? before, TimeSpan? after, int? siteBefore, int? siteAfter, IEnumerable<TimeEntryLinksEntity> linksBefore, IEnumerable<TimeEntryLinksEntity> linksAfter)
    {
        var row = new CheckInHistoryEntity
        {
            CheckInAccountId = accountId,
            ChangeType = (int)type,
            DurationBefore = before == null ? null : (int)before.Value.TotalMinutes,
            DurationAfter = after == null ? null : (int)after.Value.TotalMinutes,
            SiteBefore = siteBefore,
            SiteAfter = siteAfter,
            Date = DateTime.Now,
            EditorId = security.IsAuthenticated ? security.UserId : null,
            CheckInDate = checkInDate?.LocalDateTime
        };
        void Add(IEnumerable<TimeEntryLinksEntity> links, bool after)
        {
            foreach (var link in (links ?? []).Where(l => l.Value != null))
            {
                if (link.Type == CustomerLink)
                    row.CheckInHistoryCustomers.Add(new CheckInHistoryCustomersEntity { CustomerId = link.Value!.Value, BeforeAfterFlag = after });
                else
                    row.CheckInHistoryTickets.Add(new CheckInHistoryTicketsEntity { TicketId = link.Value!.Value, BeforeAfterFlag = after });
            }
        }
        Add(linksBefore, false);
        Add(linksAfter, true);
        db.CheckInHistory.Add(row);
    }

    /// <summary>Worked time of an entry's points: lunch spans and everything after the check-out left out.</summary>
    public static TimeSpan Worked(IEnumerable<TimeEntryPointsEntity> points, DateTimeOffset? end)
    {
        var ordered = points.OrderBy(p => p.Date).ToList();
        var total = TimeSpan.Zero;
        for (var i = 0; i < ordered.Count; i++)
        {
            var p = ordered[i];
            if (p.Type == (int)TimeEntryPointType.Lunch || p.Type == (int)TimeEntryPointType.CheckOut)
                continue;
            var next = i + 1 < ordered.Count ? ordered[i + 1].Date : end ?? DateTimeOffset.Now;
            if (next > p.Date)
                total += next - p.Date;
        }
        return total;
    }

    /// <summary>The approved time off of the peers over [from, to], a working day counted as 8 hours.</summary>
    public static ApprovedPtoSpan[] ApprovedPto(EnterpriseServerContext db, IEnumerable<int> peerIds, DateTime from, DateTime to)
    {
        var ids = peerIds.ToList();
        return db.PtoRequests.AsNoTracking()
            .Where(r => ids.Contains(r.UserId) && r.Status == (int)PtoRequestStatus.Approved && r.DateFrom <= to && r.DateTo >= from)
            .ToList()
            .Select(r => new ApprovedPtoSpan
            {
                UserId = r.UserId,
                DateFrom = r.DateFrom,
                DateTo = r.DateTo,
                Days = Enumerable.Range(0, Math.Max(0, (int)(r.DateTo.Date - r.DateFrom.Date).TotalDays) + 1)
                    .Select(d => r.DateFrom.Date.AddDays(d))
                    .Where(d => d >= from.Date && d <= to.Date && d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday)
                    .Select(d => new ApprovedPtoDay { Date = d, Hours = TimeSpan.FromHours(8) }).ToList()
            }).ToArray();
    }
}
