using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Common.Extensions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// The approval requests that the check-in service opens: a change request holds one time entry point; an overtime
/// request is a head row spanning a week with a child row per overtime point (WeeklyGroupId = the head's id). Deciding a
/// head decides its pending children; a declined point no longer counts in the check-in pages. A decided change request
/// is mailed to its employee (DailyChangeRequestApprovalEmailForUser) and the policy's authorizers
/// (DailyChangeRequestApprovalEmailForAuthorizer), a decided overtime week to the authorizers (WeeklyOvertimeApprovalSummary).
/// </summary>
public class CheckInApprovalService : ICheckInApprovalService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ISystemController _system;

    public CheckInApprovalService(EnterpriseServerContext db, SecurityContext security, ISystemController system)
    {
        _db = db;
        _security = security;
        _system = system;
    }

    public Task<PagedData<CheckInApprovalHistoryItem>> GetApprovalHistoryItems(ApprovalRequestFilters filters)
    {
        filters ??= new ApprovalRequestFilters();
        var isAuthorizer = IsAuthorizer();
        var own = CheckInData.OwnAccount(_db, _security)?.AccountID;
        if (!isAuthorizer && own == null)
            return Task.FromResult(new PagedData<CheckInApprovalHistoryItem> { Data = [], Total = 0 });

        // The heads: change requests and overtime week rows; overtime points show inside their week.
        var query = _db.CheckInApprovalRequests.AsNoTracking().Where(r => r.WeeklyGroupId == null);
        if (!isAuthorizer)
            query = query.Where(r => r.AccountId == own);
        if (!string.IsNullOrWhiteSpace(filters.Status))
            query = query.Where(r => r.Status == filters.Status);
        if (filters.RequestId != null)
            query = query.Where(r => r.Id == filters.RequestId);
        if (filters.RequestIds?.Length > 0)
            query = query.Where(r => filters.RequestIds.Contains(r.Id));
        if (filters.Ranges?.Length == 2)
            query = query.Where(r => r.CreatedAt >= filters.Ranges[0] && r.CreatedAt <= filters.Ranges[1]);
        var heads = query.OrderByDescending(r => r.CreatedAt).ThenByDescending(r => r.Id).ToList();
        var items = heads.Select(h => Describe(h)).ToList();

        bool Has(string s, string v) => s?.Contains(v, StringComparison.OrdinalIgnoreCase) == true;
        if (!string.IsNullOrWhiteSpace(filters.Username))
            items = items.Where(i => Has(i.Username, filters.Username)).ToList();
        if (!string.IsNullOrWhiteSpace(filters.Email))
            items = items.Where(i => Has(i.Email, filters.Email)).ToList();
        if (!string.IsNullOrWhiteSpace(filters.FilterValue))
            items = items.Where(i => (filters.FilterColumn ?? string.Empty).ToLowerInvariant() switch
            {
                "username" => Has(i.Username, filters.FilterValue),
                "email" => Has(i.Email, filters.FilterValue),
                "status" => Has(i.Status, filters.FilterValue),
                _ => Has(i.Username, filters.FilterValue) || Has(i.Email, filters.FilterValue) || Has(i.Customer, filters.FilterValue)
            }).ToList();
        var size = filters.PageSize > 0 ? filters.PageSize : Math.Max(items.Count, 1);
        var index = Math.Max(0, filters.PageIndex);
        return Task.FromResult(new PagedData<CheckInApprovalHistoryItem> { Total = items.Count, Data = items.Skip(index * size).Take(size).ToList() });
    }

    public Task<CheckInApprovalRequestDetail> GetApprovalRequestDetail(int headRequestId)
    {
        var head = _db.CheckInApprovalRequests.AsNoTracking().FirstOrDefault(r => r.Id == headRequestId)
            ?? throw new ArgumentException($"Approval request {headRequestId} does not exist.");
        CheckView(head);
        var item = Describe(head);
        return Task.FromResult(new CheckInApprovalRequestDetail
        {
            Id = item.Id,
            Username = item.Username,
            Email = item.Email,
            Type = item.Type,
            Status = item.Status,
            CreatedDate = item.CreatedDate,
            UpdatedAt = item.UpdatedAt,
            ApprovalDate = item.ApprovalDate,
            ApprovedBy = item.ApprovedBy,
            HoursFrom = item.HoursFrom,
            HoursTo = item.HoursTo,
            WeekRangeStart = item.WeekRangeStart,
            WeekRangeEnd = item.WeekRangeEnd,
            FinalWeeklyTotal = item.FinalWeeklyTotal,
            OvertimeTotal = item.OvertimeTotal,
            DaySummaries = item.DaySummaries,
            EntryPoints = item.EntryPoints
        });
    }

    public Task ApproveTimeEntryPoint(int[] requestIds) => Decide(requestIds, CheckInData.Approved, withChildren: true);

    public Task DeclineTimeEntryPoint(int[] requestIds) => Decide(requestIds, CheckInData.Declined, withChildren: true);

    public Task ApproveChildRequest(int childRequestId) => Decide([childRequestId], CheckInData.Approved, withChildren: false);

    public Task DeclineChildRequest(int childRequestId) => Decide([childRequestId], CheckInData.Declined, withChildren: false);

    private async Task Decide(int[] requestIds, string status, bool withChildren)
    {
        if (!IsAuthorizer())
            throw new UnauthorizedAccessException("Only a check-in authorizer decides approval requests.");
        var ids = (requestIds ?? []).ToList();
        var requests = _db.CheckInApprovalRequests.Where(r => ids.Contains(r.Id)).ToList();
        if (withChildren)
            requests.AddRange(_db.CheckInApprovalRequests.Where(r => r.WeeklyGroupId != null && ids.Contains(r.WeeklyGroupId.Value) && r.Status == CheckInData.Pending).ToList());
        var now = DateTime.Now;
        foreach (var request in requests.Distinct())
        {
            request.Status = status;
            request.ApprovedById = _security.UserId;
            request.ApprovalDate = now;
            request.UpdatedAt = now;
        }
        await _db.SaveChangesAsync();

        // A week whose children are all decided is decided too: approved when any of its points was approved.
        var headIds = requests.Where(r => r.WeeklyGroupId != null).Select(r => r.WeeklyGroupId!.Value).Distinct().ToList();
        var weeks = requests.Where(r => r.TimeEntryPointId == null).ToList();
        foreach (var head in _db.CheckInApprovalRequests.Where(r => headIds.Contains(r.Id) && r.Status == CheckInData.Pending).ToList())
        {
            var children = _db.CheckInApprovalRequests.Where(r => r.WeeklyGroupId == head.Id).Select(r => r.Status).ToList();
            if (children.Any(s => s == CheckInData.Pending))
                continue;
            head.Status = children.Any(s => s == CheckInData.Approved) ? CheckInData.Approved : CheckInData.Declined;
            head.ApprovedById = _security.UserId;
            head.ApprovalDate = now;
            head.UpdatedAt = now;
            weeks.Add(head);
        }
        await _db.SaveChangesAsync();

        var authorizers = CheckInData.ListEmails(_db, _security, UserSettings.CHECK_IN_POLICY_AUTHORIZERS);
        foreach (var request in requests.Distinct().Where(r => r.RequestType == (int)CheckInApprovalRequestType.ChangeRequest))
        {
            Notify(request, "DailyChangeRequestApprovalEmailForUser", _db.ExchangeAccounts.Where(a => a.AccountID == request.AccountId).Select(a => a.PrimaryEmailAddress).FirstOrDefault());
            Notify(request, "DailyChangeRequestApprovalEmailForAuthorizer", authorizers);
        }
        foreach (var week in weeks.Distinct())
            Notify(week, "WeeklyOvertimeApprovalSummary", authorizers);
    }

    /// <summary>
    /// The decided request's letter from the mail template of the name that the owners of the employee's organization
    /// set ([FullName], [Date], [Reason], [Status], [DecidedBy]), else a line that tells it; no address, no letter.
    /// </summary>
    private void Notify(CheckInApprovalRequestsEntity request, string template, string? to)
    {
        if (string.IsNullOrWhiteSpace(to))
            return;
        var account = _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.AccountID == request.AccountId);
        var point = request.TimeEntryPointId == null ? null : _db.TimeEntryPoints.AsNoTracking().FirstOrDefault(p => p.Id == request.TimeEntryPointId);
        var decidedBy = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == request.ApprovedById) is { } by ? CheckInData.FullName(by) : "";
        var name = account?.DisplayName ?? account?.UserPrincipalName ?? $"account {request.AccountId}";
        var date = point != null ? point.Date.ToString("g") : $"{request.WeekRangeStart:d} - {request.WeekRangeEnd:d}";
        var subject = request.TimeEntryPointId == null ? $"Overtime of {name} ({date}) {request.Status.ToLowerInvariant()}" : $"Check-in change of {name} ({date}) {request.Status.ToLowerInvariant()}";
        var values = new Dictionary<string, string?>
        {
            ["FullName"] = WebUtility.HtmlEncode(name), ["Date"] = date, ["Reason"] = WebUtility.HtmlEncode(point?.Comment ?? ""),
            ["Status"] = request.Status, ["DecidedBy"] = WebUtility.HtmlEncode(decidedBy),
        };
        var itemId = account?.ItemID ?? 0;
        var packageId = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault() ?? 0;
        MailTemplateLetters.Send(_db, _system, Scheduling.Scheduler.OwnerOf(_db, packageId) ?? _security.UserId, template, to, values, subject,
            $"{subject} by {decidedBy}." + (string.IsNullOrEmpty(point?.Comment) ? "" : $"\r\n{point.Comment}"), false);
    }

    private CheckInApprovalHistoryItem Describe(CheckInApprovalRequestsEntity head)
    {
        var rows = head.TimeEntryPointId != null
            ? [head]
            : _db.CheckInApprovalRequests.AsNoTracking().Where(r => r.WeeklyGroupId == head.Id).ToList();
        var pointIds = rows.Where(r => r.TimeEntryPointId != null).Select(r => r.TimeEntryPointId!.Value).ToList();
        var entryIds = _db.TimeEntryPoints.Where(p => pointIds.Contains(p.Id)).Select(p => p.TimeEntryId).Distinct().ToList();
        var entries = CheckInData.ToModels(_db, _db.TimeEntries.AsNoTracking().Include(e => e.TimeEntryPoints).ThenInclude(p => p.TimeEntryLinks)
            .Where(e => entryIds.Contains(e.Id)).ToList());
        var account = head.AccountId == null ? null : _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.AccountID == head.AccountId);
        var approver = head.ApprovedById == null ? null : _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == head.ApprovedById);
        var status = rows.ToDictionary(r => r.TimeEntryPointId ?? 0, r => r.Status);

        var points = entries.SelectMany(e => e.TimeEntryPoints).Where(p => pointIds.Contains(p.Id)).OrderBy(p => p.Date).Select(p => new CheckInApprovalRequestEntryPoint
        {
            Id = p.Id,
            Date = p.Date,
            Type = p.Type.ToString(),
            Site = p.Site.ToString(),
            Comment = p.Comment,
            CustomerId = p.Customers.FirstOrDefault()?.Id,
            CustomerName = p.Customers.FirstOrDefault()?.Company,
            Tickets = p.Tickets.Select(t => "#" + t.Id).ToList(),
            Username = account?.DisplayName,
            Email = account?.UserPrincipalName,
            EditorId = p.EditorId,
            EditorName = p.EditorName,
            Status = status.TryGetValue(p.Id, out var s) ? s : null,
            CreatedDate = p.CreatedDate,
            UpdatedAt = p.UpdatedAt,
            LastUpdated = p.LastUpdated
        }).ToList();

        var item = new CheckInApprovalHistoryItem
        {
            Id = head.Id,
            Username = account?.DisplayName,
            Email = account?.UserPrincipalName,
            Type = (CheckInApprovalRequestType)head.RequestType,
            DateTimeEntry = points.FirstOrDefault()?.Date,
            WeekRangeStart = head.WeekRangeStart,
            WeekRangeEnd = head.WeekRangeEnd,
            Status = head.Status,
            CreatedDate = head.CreatedAt,
            UpdatedAt = head.UpdatedAt,
            ApprovedBy = approver == null ? null : CheckInData.FullName(approver),
            ApprovalDate = head.ApprovalDate,
            Customer = points.FirstOrDefault()?.CustomerName,
            Site = points.FirstOrDefault()?.Site,
            Tickets = string.Join(", ", points.SelectMany(p => p.Tickets).Distinct()),
            Reason = points.FirstOrDefault()?.Comment,
            EntryPoints = points
        };

        // Hours of the entry without and with the requested points: what approving changes.
        var entry = entries.FirstOrDefault();
        if (entry != null && head.TimeEntryPointId != null)
        {
            var without = new TimeEntry { StartDate = entry.StartDate, EndDate = entry.EndDate, TimeEntryPoints = entry.TimeEntryPoints.Where(p => !pointIds.Contains(p.Id)).ToList() };
            item.HoursFrom = Math.Round(without.TimeEntryPoints.Count == 0 ? 0 : without.GetHoursWithoutLunch().TotalHours, 2);
            var with = new TimeEntry { StartDate = entry.StartDate, EndDate = entry.EndDate, TimeEntryPoints = entry.TimeEntryPoints.Select(p => { p.HasDeclinedApprovalRequest = false; return p; }).ToList() };
            item.HoursTo = Math.Round(with.GetHoursWithoutLunch().TotalHours, 2);
        }
        if (head.WeekRangeStart is DateTime weekStart && account != null)
        {
            var from = new DateTimeOffset(weekStart);
            var week = CheckInData.ToModels(_db, CheckInData.Entries(_db, [account.AccountID], from, from.AddDays(7)));
            item.DaySummaries = Enumerable.Range(0, 7).Select(d =>
            {
                var day = weekStart.Date.AddDays(d);
                var dayPoints = week.SelectMany(e => e.TimeEntryPoints).Where(p => p.Date.LocalDateTime.Date == day).ToList();
                var hours = week.Sum(e => e.GetHoursWithoutLunch(new DateTimeOffset(day), new DateTimeOffset(day.AddDays(1))).TotalHours);
                return new CheckInApprovalDaySummary
                {
                    Date = day,
                    DayOfWeek = day.DayOfWeek,
                    TotalHours = Math.Round(hours, 2),
                    EntryCount = dayPoints.Count,
                    HasPendingApproval = dayPoints.Any(p => p.HasPendingApprovalRequest),
                    Status = dayPoints.Any(p => p.HasPendingApprovalRequest) ? CheckInData.Pending : null,
                    EntryPoints = points.Where(p => p.Date.LocalDateTime.Date == day).ToList()
                };
            }).ToList();
            item.FinalWeeklyTotal = Math.Round(item.DaySummaries.Sum(d => d.TotalHours), 2);
            item.OvertimeTotal = Math.Round(Math.Max(0, item.FinalWeeklyTotal - 40), 2);
        }
        return item;
    }

    private void CheckView(CheckInApprovalRequestsEntity request)
    {
        if (IsAuthorizer())
            return;
        var own = CheckInData.OwnAccount(_db, _security)?.AccountID;
        if (own == null || request.AccountId != own)
            throw new UnauthorizedAccessException($"The signed-in user may not see approval request {request.Id}.");
    }

    private bool IsAuthorizer() => CheckInData.IsAuthorizer(_db, _security, UserSettings.CHECK_IN_POLICY_AUTHORIZERS);
}
