using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.MailTemplate.Models;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Log;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// Check-ins of the org accounts linked to peers: one work entry a day holding its points (check-ins on customers and
/// tickets, lunches, the check-out), week locks, the tracking history and the reports. ConnectWise time is read from
/// the administrator's ConnectWise policy when the integration is on; without it the check-in pages still work.
/// </summary>
public class CheckInService : ICheckInService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ISystemController _system;

    public CheckInService(EnterpriseServerContext db, SecurityContext security, ISystemController system)
    {
        _db = db;
        _security = security;
        _system = system;
    }

    /// <summary>
    /// Tells the check-in policy's notification recipients (addresses, ';' or ',' apart) that the account checked in or
    /// out, through the mail template of that name (the owner chain of the account's organization).
    /// </summary>
    private void Notify(ExchangeAccountsEntity account, string template, string what, DateTimeOffset time)
    {
        var to = string.Join(";", (CheckInData.Policy(_db, _security)[UserSettings.CHECK_IN_POLICY_NOTIFICATION_RECIPIENTS] ?? "")
            .Split([';', ','], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        if (to.Length == 0)
            return;
        var name = account.DisplayName ?? account.UserPrincipalName;
        MailTemplateLetters.Send(_db, _system, MailTemplateLetters.ItemOwner(_db, account.ItemID), template, to, new Dictionary<string, string?>
        {
            ["DisplayName"] = name, ["UserPrincipalName"] = account.UserPrincipalName, ["Email"] = account.PrimaryEmailAddress, ["Time"] = $"{time:yyyy-MM-dd HH:mm zzz}",
        }, $"{name} {what}", $"{name} {what} at {time:yyyy-MM-dd HH:mm zzz}.", false);
    }

    public async Task<CheckInPeriod> GetTimeEntries(int? accountId, DateTimeOffset startDate, DateTimeOffset endDate)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        var entries = CheckInData.ToModels(_db, CheckInData.Entries(_db, [account.AccountID], startDate, endDate));
        var identifier = await MemberIdentifier(account);
        return new CheckInPeriod
        {
            TimeEntries = entries.ToArray(),
            ConnectWiseTimeEntries = identifier == null ? [] : await CwTime(identifier, startDate, endDate, pto: false),
            ConnectWisePTOTimeEntries = identifier == null ? [] : await CwTime(identifier, startDate, endDate, pto: true),
            LocalApprovedPto = account.PeerId is int peer ? CheckInData.ApprovedPto(_db, [peer], startDate.LocalDateTime, endDate.LocalDateTime) : [],
            Employee = account.DisplayName ?? account.UserPrincipalName,
            IsEmployeeHourlyRateType = false
        };
    }

    public Task<TimeEntry> GetDefaultTimeEntry(int? accountId, DateTimeOffset startDate, DateTimeOffset endDate)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        var entry = CheckInData.Entries(_db, [account.AccountID], startDate, endDate).FirstOrDefault();
        // A day with no entry yet gets an unsaved one starting at the day's start, which the day form fills in.
        return Task.FromResult(entry != null
            ? CheckInData.ToModels(_db, [entry]).Single()
            : new TimeEntry { AccountId = account.AccountID, UserPrincipalName = account.UserPrincipalName, StartDate = startDate, LastUpdated = DateTimeOffset.Now });
    }

    public Task<TimeEntry> GetTimeEntryById(int id)
    {
        var entry = LoadEntry(id, tracked: false);
        return Task.FromResult(CheckInData.ToModels(_db, [entry]).Single());
    }

    public async Task<CheckInPeriodTotal> GetTotalTimeEntries(DateTimeOffset startDate, DateTimeOffset endDate)
    {
        CheckAdmin();
        var accountIds = _db.TimeEntries.Where(e => e.Type == CheckInData.WorkEntry).Select(e => e.AccountId).Distinct().ToList();
        var peers = _db.ExchangeAccounts.Where(a => a.PeerId != null).Select(a => a.PeerId!.Value).Distinct().ToList();
        ConnectWiseApiTicketTimeEntry[] cw = [], pto = [];
        var api = OpenConnectWise();
        if (api != null)
        {
            cw = await CwTime(api, null, startDate, endDate, pto: false);
            pto = await CwTime(api, null, startDate, endDate, pto: true);
        }
        return new CheckInPeriodTotal
        {
            TimeEntries = CheckInData.ToModels(_db, CheckInData.Entries(_db, accountIds, startDate, endDate)).ToArray(),
            ConnectWiseTimeEntries = cw,
            ConnectWisePTOTimeEntries = pto,
            LocalApprovedPto = CheckInData.ApprovedPto(_db, peers, startDate.LocalDateTime, endDate.LocalDateTime)
        };
    }

    public Task<ConnectWiseApiTicketTimeEntry[]> GetPtoTimeEntriesForMember(string identifier, DateTime startTime, DateTime endTime)
        => CwTime(identifier, startTime, endTime, pto: true);

    public Task<ConnectWiseApiTicketTimeEntry[]> GetTicketTimeEntriesForMember(string identifier, DateTimeOffset startDate, DateTimeOffset endDate)
        => CwTime(identifier, startDate, endDate, pto: false);

    public Task<bool> CanCheckIn() => Task.FromResult(CheckInData.OwnAccount(_db, _security) != null);

    public Task<TimeEntry> GetCheckIn(int? accountId)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        var entry = CurrentEntry(account.AccountID, tracked: false);
        return Task.FromResult(entry == null ? null : CheckInData.ToModels(_db, [entry]).Single());
    }

    public async Task<TimeEntry> CheckIn(int? accountId, AddCheckIn checkIn)
    {
        ArgumentNullException.ThrowIfNull(checkIn);
        var account = CheckInData.Account(_db, _security, accountId);
        var start = checkIn.StartDate == default ? DateTimeOffset.Now : checkIn.StartDate;
        CheckInData.CheckWeekOpen(_db, _security, account.AccountID, start.LocalDateTime);
        var now = DateTimeOffset.Now;
        TimeEntriesEntity entry;
        if (checkIn.EditMode)
        {
            // The day form rewrites the day's entry: its first check-in and its lunch.
            entry = CheckInData.Entries(_db, [account.AccountID], start.Date, start.Date.AddDays(1)).FirstOrDefault() is { } found
                ? LoadEntry(found.Id, tracked: true) : null;
        }
        else
        {
            entry = CurrentEntry(account.AccountID, tracked: true);
            if (entry != null && entry.EndDate != null)
                entry = null;
        }

        var links = CheckInData.Links(checkIn.Customers, checkIn.Tickets?.Select(t => t.ToString())).ToList();
        var checkedIn = false;
        if (entry == null)
        {
            entry = new TimeEntriesEntity { AccountId = account.AccountID, Type = CheckInData.WorkEntry, StartDate = start, EditorId = _security.UserId, LastUpdated = now };
            _db.TimeEntries.Add(entry);
            entry.TimeEntryPoints.Add(NewPoint(TimeEntryPointType.CheckIn, start, checkIn.Site, checkIn.Comment, checkIn.IpAddress, links));
            CheckInData.Track(_db, _security, account.AccountID, CheckInType.CheckInWasAdded, start, null, null, null, checkIn.Site, null, links);
            checkedIn = true;
        }
        else if (checkIn.EditMode)
        {
            var first = entry.TimeEntryPoints.Where(p => p.Type == (int)TimeEntryPointType.CheckIn).OrderBy(p => p.Date).FirstOrDefault();
            var before = CheckInData.Worked(entry.TimeEntryPoints, entry.EndDate);
            var linksBefore = first?.TimeEntryLinks.ToList();
            var siteBefore = first?.Site;
            if (first == null)
                entry.TimeEntryPoints.Add(first = NewPoint(TimeEntryPointType.CheckIn, start, checkIn.Site, checkIn.Comment, checkIn.IpAddress, links));
            else
            {
                first.Date = start;
                first.Site = checkIn.Site;
                first.Comment = checkIn.Comment;
                first.EditorId = _security.UserId;
                first.LastUpdated = now;
                _db.TimeEntryLinks.RemoveRange(first.TimeEntryLinks);
                first.TimeEntryLinks = links;
            }
            entry.StartDate = start;
            foreach (var lunch in entry.TimeEntryPoints.Where(p => p.Type == (int)TimeEntryPointType.Lunch).ToList())
                RemovePoint(entry, lunch);
            CheckInData.Track(_db, _security, account.AccountID, CheckInType.CheckInWasChanged, start, before, null, siteBefore, checkIn.Site, linksBefore, links);
        }
        else
        {
            // Checking in again while checked in moves the work on to the new customers and tickets.
            entry.TimeEntryPoints.Add(NewPoint(TimeEntryPointType.CheckIn, start, checkIn.Site, checkIn.Comment, checkIn.IpAddress, links));
            CheckInData.Track(_db, _security, account.AccountID, CheckInType.CheckInWasChanged, start, null, null, null, checkIn.Site, null, links);
        }

        if (checkIn.LunchStartDate is { } lunchStart)
        {
            entry.TimeEntryPoints.Add(NewPoint(TimeEntryPointType.Lunch, lunchStart, checkIn.Site, null, checkIn.IpAddress, []));
            if (checkIn.LunchEndDate is { } lunchEnd && lunchEnd > lunchStart)
                entry.TimeEntryPoints.Add(NewPoint(TimeEntryPointType.CheckIn, lunchEnd, checkIn.Site, checkIn.Comment, checkIn.IpAddress, links.Select(Copy).ToList()));
            CheckInData.Track(_db, _security, account.AccountID, CheckInType.LunchWasAdded, lunchStart, null,
                checkIn.LunchEndDate is { } e ? e - lunchStart : null, null, null, null, null);
        }
        entry.LastUpdated = now;
        entry.EditorId = _security.UserId;
        await _db.SaveChangesAsync();
        if (checkedIn && !checkIn.EditMode)
            Notify(account, "UserCheckedIn", "checked in", start);
        return CheckInData.ToModels(_db, [LoadEntry(entry.Id, tracked: false)]).Single();
    }

    public async Task<int> AddTimeEntry(TimeEntry timeEntry)
    {
        ArgumentNullException.ThrowIfNull(timeEntry);
        var account = CheckInData.Account(_db, _security, timeEntry.AccountId > 0 ? timeEntry.AccountId : null);
        CheckInData.CheckWeekOpen(_db, _security, account.AccountID, timeEntry.StartDate.LocalDateTime);
        var entry = new TimeEntriesEntity
        {
            AccountId = account.AccountID,
            Type = CheckInData.WorkEntry,
            StartDate = timeEntry.StartDate,
            EndDate = timeEntry.EndDate,
            EditorId = _security.UserId,
            LastUpdated = DateTimeOffset.Now
        };
        _db.TimeEntries.Add(entry);
        foreach (var point in timeEntry.TimeEntryPoints ?? [])
            entry.TimeEntryPoints.Add(NewPoint(point.Type, point.Date, (int)point.Site, point.Comment, point.IpAddress, ModelLinks(point)));
        CheckInData.Track(_db, _security, account.AccountID, CheckInType.CheckInWasAdded, entry.StartDate, null,
            CheckInData.Worked(entry.TimeEntryPoints, entry.EndDate), null, entry.TimeEntryPoints.FirstOrDefault()?.Site, null, entry.TimeEntryPoints.FirstOrDefault()?.TimeEntryLinks);
        await _db.SaveChangesAsync();
        RequestApprovals(entry, entry.TimeEntryPoints);
        await _db.SaveChangesAsync();
        return entry.Id;
    }

    public async Task<int> EditTimeEntry(TimeEntry timeEntry)
    {
        ArgumentNullException.ThrowIfNull(timeEntry);
        var entry = LoadEntry(timeEntry.Id, tracked: true);
        CheckInData.CheckWeekOpen(_db, _security, entry.AccountId, entry.StartDate.LocalDateTime);
        CheckInData.CheckWeekOpen(_db, _security, entry.AccountId, timeEntry.StartDate.LocalDateTime);
        var before = CheckInData.Worked(entry.TimeEntryPoints, entry.EndDate);
        var firstBefore = entry.TimeEntryPoints.OrderBy(p => p.Date).FirstOrDefault();
        var siteBefore = firstBefore?.Site;
        var linksBefore = firstBefore?.TimeEntryLinks.Select(Copy).ToList();
        var now = DateTimeOffset.Now;
        var changed = new List<TimeEntryPointsEntity>();

        // The points sent are the entry's points: kept ones are updated, new ones (id 0) added, missing ones removed.
        var sent = (timeEntry.TimeEntryPoints ?? []).ToList();
        foreach (var gone in entry.TimeEntryPoints.Where(p => sent.All(s => s.Id != p.Id)).ToList())
            RemovePoint(entry, gone);
        foreach (var model in sent)
        {
            var point = model.Id > 0 ? entry.TimeEntryPoints.FirstOrDefault(p => p.Id == model.Id) : null;
            if (point == null)
            {
                entry.TimeEntryPoints.Add(point = NewPoint(model.Type, model.Date, (int)model.Site, model.Comment, model.IpAddress, ModelLinks(model)));
                changed.Add(point);
                continue;
            }
            if (point.Date != model.Date || point.Type != (int)model.Type || point.Comment != model.Comment)
                changed.Add(point);
            point.Date = model.Date;
            point.Type = (int)model.Type;
            point.Site = (int)model.Site;
            point.Comment = model.Comment;
            point.EditorId = _security.UserId;
            point.LastUpdated = now;
            _db.TimeEntryLinks.RemoveRange(point.TimeEntryLinks);
            point.TimeEntryLinks = ModelLinks(model);
        }
        entry.StartDate = entry.TimeEntryPoints.Any() ? entry.TimeEntryPoints.Min(p => p.Date) : timeEntry.StartDate;
        var checkOut = entry.TimeEntryPoints.Where(p => p.Type == (int)TimeEntryPointType.CheckOut).OrderBy(p => p.Date).LastOrDefault();
        entry.EndDate = checkOut?.Date ?? timeEntry.EndDate;
        entry.EditorId = _security.UserId;
        entry.LastUpdated = now;
        var firstAfter = entry.TimeEntryPoints.OrderBy(p => p.Date).FirstOrDefault();
        CheckInData.Track(_db, _security, entry.AccountId, CheckInType.CheckInWasChanged, entry.StartDate, before,
            CheckInData.Worked(entry.TimeEntryPoints, entry.EndDate), siteBefore, firstAfter?.Site, linksBefore, firstAfter?.TimeEntryLinks);
        await _db.SaveChangesAsync();
        RequestApprovals(entry, changed);
        await _db.SaveChangesAsync();
        return entry.Id;
    }

    public async Task<int> AddTimeEntryPoint(TimeEntryPoint timeEntryPoint)
    {
        ArgumentNullException.ThrowIfNull(timeEntryPoint);
        var entry = LoadEntry(timeEntryPoint.TimeEntryId, tracked: true);
        var date = timeEntryPoint.Date == default ? DateTimeOffset.Now : timeEntryPoint.Date;
        CheckInData.CheckWeekOpen(_db, _security, entry.AccountId, date.LocalDateTime);
        var point = NewPoint(timeEntryPoint.Type, date, (int)timeEntryPoint.Site, timeEntryPoint.Comment, timeEntryPoint.IpAddress, ModelLinks(timeEntryPoint));
        entry.TimeEntryPoints.Add(point);
        if (timeEntryPoint.Type == TimeEntryPointType.CheckOut)
            entry.EndDate = date;
        else if (date < entry.StartDate)
            entry.StartDate = date;
        entry.LastUpdated = DateTimeOffset.Now;
        entry.EditorId = _security.UserId;
        var type = timeEntryPoint.Type switch
        {
            TimeEntryPointType.Lunch => CheckInType.LunchWasAdded,
            TimeEntryPointType.CheckOut => CheckInType.CheckOut,
            _ => CheckInType.CheckInWasChanged
        };
        CheckInData.Track(_db, _security, entry.AccountId, type, date, null, null, null, point.Site, null, point.TimeEntryLinks);
        await _db.SaveChangesAsync();
        RequestApprovals(entry, [point]);
        await _db.SaveChangesAsync();
        return point.Id;
    }

    public async Task<int> EditTimeEntryPoint(TimeEntryPoint timeEntryPoint)
    {
        ArgumentNullException.ThrowIfNull(timeEntryPoint);
        var point = _db.TimeEntryPoints.Include(p => p.TimeEntryLinks).FirstOrDefault(p => p.Id == timeEntryPoint.Id)
            ?? throw new ArgumentException($"Time entry point {timeEntryPoint.Id} does not exist.");
        var entry = LoadEntry(point.TimeEntryId, tracked: true);
        CheckInData.CheckWeekOpen(_db, _security, entry.AccountId, point.Date.LocalDateTime);
        CheckInData.CheckWeekOpen(_db, _security, entry.AccountId, timeEntryPoint.Date.LocalDateTime);
        var linksBefore = point.TimeEntryLinks.Select(Copy).ToList();
        var siteBefore = point.Site;
        point.Date = timeEntryPoint.Date;
        point.Type = (int)timeEntryPoint.Type;
        point.Site = (int)timeEntryPoint.Site;
        point.Comment = timeEntryPoint.Comment;
        point.EditorId = _security.UserId;
        point.LastUpdated = DateTimeOffset.Now;
        _db.TimeEntryLinks.RemoveRange(point.TimeEntryLinks);
        point.TimeEntryLinks = ModelLinks(timeEntryPoint);
        if (timeEntryPoint.Type == TimeEntryPointType.CheckOut)
            entry.EndDate = timeEntryPoint.Date;
        entry.StartDate = entry.TimeEntryPoints.Min(p => p.Date);
        entry.LastUpdated = DateTimeOffset.Now;
        CheckInData.Track(_db, _security, entry.AccountId,
            timeEntryPoint.Type == TimeEntryPointType.Lunch ? CheckInType.LunchWasChanged : CheckInType.CheckInWasChanged,
            point.Date, null, null, siteBefore, point.Site, linksBefore, point.TimeEntryLinks);
        await _db.SaveChangesAsync();
        RequestApprovals(entry, [point]);
        await _db.SaveChangesAsync();
        return point.Id;
    }

    public async Task DeleteTimeEntry(int id)
    {
        var entry = LoadEntry(id, tracked: true);
        CheckInData.CheckWeekOpen(_db, _security, entry.AccountId, entry.StartDate.LocalDateTime);
        var first = entry.TimeEntryPoints.OrderBy(p => p.Date).FirstOrDefault();
        CheckInData.Track(_db, _security, entry.AccountId, CheckInType.CheckInWasDeleted, entry.StartDate,
            CheckInData.Worked(entry.TimeEntryPoints, entry.EndDate), null, first?.Site, null, first?.TimeEntryLinks.Select(Copy).ToList(), null);
        foreach (var point in entry.TimeEntryPoints.ToList())
            RemovePoint(entry, point);
        _db.TimeEntries.Remove(entry);
        await _db.SaveChangesAsync();
    }

    public async Task DeleteTimeEntryPoint(int id)
    {
        var entryId = _db.TimeEntryPoints.Where(p => p.Id == id).Select(p => (int?)p.TimeEntryId).FirstOrDefault()
            ?? throw new ArgumentException($"Time entry point {id} does not exist.");
        var entry = LoadEntry(entryId, tracked: true);
        var point = entry.TimeEntryPoints.Single(p => p.Id == id);
        CheckInData.CheckWeekOpen(_db, _security, entry.AccountId, point.Date.LocalDateTime);
        CheckInData.Track(_db, _security, entry.AccountId,
            point.Type == (int)TimeEntryPointType.Lunch ? CheckInType.LunchWasDeleted : CheckInType.CheckInWasChanged,
            point.Date, null, null, point.Site, null, point.TimeEntryLinks.Select(Copy).ToList(), null);
        RemovePoint(entry, point);
        if (point.Type == (int)TimeEntryPointType.CheckOut)
            entry.EndDate = null;
        if (entry.TimeEntryPoints.Any())
            entry.StartDate = entry.TimeEntryPoints.Min(p => p.Date);
        entry.LastUpdated = DateTimeOffset.Now;
        await _db.SaveChangesAsync();
    }

    public async Task<TimeEntry> CheckOut(int? accountId, DateTimeOffset? checkOutTime = null)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        var entry = CurrentEntry(account.AccountID, tracked: true);
        if (entry == null || entry.EndDate != null)
            throw new InvalidOperationException("There is no open check-in to check out of.");
        var time = checkOutTime ?? DateTimeOffset.Now;
        if (time < entry.StartDate)
            throw new ArgumentException("The check-out cannot come before the check-in.");
        CheckInData.CheckWeekOpen(_db, _security, account.AccountID, time.LocalDateTime);
        var last = entry.TimeEntryPoints.OrderBy(p => p.Date).LastOrDefault();
        entry.TimeEntryPoints.Add(NewPoint(TimeEntryPointType.CheckOut, time, last?.Site ?? 0, null, last?.IpAddress, []));
        entry.EndDate = time;
        entry.LastUpdated = DateTimeOffset.Now;
        entry.EditorId = _security.UserId;
        CheckInData.Track(_db, _security, account.AccountID, CheckInType.CheckOut, entry.StartDate, null,
            CheckInData.Worked(entry.TimeEntryPoints, time), last?.Site, last?.Site, null, null);
        await _db.SaveChangesAsync();
        Notify(account, "UserCheckedOut", "checked out", time);
        return CheckInData.ToModels(_db, [LoadEntry(entry.Id, tracked: false)]).Single();
    }

    public Task<IEnumerable<CheckInCustomer>> GetCustomers()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in first.");
        // The customers are the (non-peer) customer accounts below the account the caller works for.
        var tree = AuditLogController.UserTree(_db, _security.EffectiveUserId);
        var customers = _db.Users.AsNoTracking()
            .Where(u => tree.Contains(u.UserID) && !u.IsPeer && u.RoleID == (int)UserRole.User)
            .ToList()
            .OrderBy(u => string.IsNullOrWhiteSpace(u.CompanyName) ? u.Username : u.CompanyName, StringComparer.OrdinalIgnoreCase)
            .Select(CheckInData.ToCustomer).ToList();
        return Task.FromResult<IEnumerable<CheckInCustomer>>(customers);
    }

    public Task<IEnumerable<Employee>> GetEmployees()
    {
        CheckAdmin();
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => a.PeerId != null).ToList();
        var peerIds = accounts.Select(a => a.PeerId!.Value).ToList();
        var peers = _db.Users.AsNoTracking().Where(u => peerIds.Contains(u.UserID)).ToList().ToDictionary(u => u.UserID);
        var employees = accounts.Select(a =>
        {
            peers.TryGetValue(a.PeerId!.Value, out var peer);
            return new Employee
            {
                AccountId = a.AccountID,
                ExchangeAccountId = a.AccountID,
                PeerId = a.PeerId,
                AccountName = a.AccountName,
                DisplayName = peer != null ? CheckInData.FullName(peer) : a.DisplayName,
                Identifier = peer?.Username,
                Email = a.PrimaryEmailAddress ?? peer?.Email,
                UserPrincipalName = a.UserPrincipalName,
                SecondaryEmails = string.IsNullOrWhiteSpace(peer?.SecondaryEmail) ? [] : [peer.SecondaryEmail]
            };
        }).ToList();
        employees.AddRange(_db.DeletedPeers.AsNoTracking().ToList().Select(p => new Employee
        {
            AccountId = p.AccountId,
            PeerId = p.PeerId,
            AccountName = p.Identifier,
            DisplayName = $"{p.FirstName} {p.LastName}".Trim(),
            Identifier = p.Identifier,
            Email = p.Email,
            UserPrincipalName = p.Email,
            IsDeleted = true
        }));
        return Task.FromResult<IEnumerable<Employee>>(employees.OrderBy(e => e.DisplayName, StringComparer.OrdinalIgnoreCase).ToList());
    }

    public async Task<IEnumerable<CheckInTicket>> GetTickets(int customerId)
    {
        var customerEntity = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == customerId)
            ?? throw new ArgumentException($"Customer {customerId} does not exist.");
        _security.CheckUserAccess(_db, customerId);
        var api = OpenConnectWise();
        if (api == null || !int.TryParse(customerEntity.ConnectWiseCompanyId, out var companyId))
            return [];
        var customer = CheckInData.ToCustomer(customerEntity);
        var tickets = await api.All<CwTicket>("service/tickets", ConnectWiseApi.And($"company/id={companyId}", "closedFlag=false"), "id desc");
        return tickets.Select(t => new CheckInTicket
        {
            Id = t.Id.ToString(),
            Summary = t.Summary,
            Status = t.Status?.Name,
            Company = t.Company?.Name,
            UserUpdated = t.Owner?.Identifier,
            CheckInCustomer = customer
        }).ToList();
    }

    public async Task LockWeekForEmployees(int[] employeeIds, DateTime weekDate)
    {
        CheckLocker();
        var start = CheckInData.WeekStart(weekDate, CheckInData.WeekStartDay(_db, _security));
        foreach (var id in (employeeIds ?? []).Distinct())
            Lock(id, start);
        await _db.SaveChangesAsync();
    }

    public async Task UnlockWeekForEmployees(int[] employeeIds, DateTime weekDate)
    {
        CheckLocker();
        var start = CheckInData.WeekStart(weekDate, CheckInData.WeekStartDay(_db, _security));
        var ids = (employeeIds ?? []).ToList();
        _db.EmployeeLockedWeeks.RemoveRange(_db.EmployeeLockedWeeks.Where(w => ids.Contains(w.AccountId) && w.WeekStartDate == start));
        await _db.SaveChangesAsync();
    }

    public Task<bool[]> GetLockedWeekStatusForEmployees(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay)
    {
        // True where the week is still unlocked, in the order of the ids: the total report reads it by position.
        var start = CheckInData.WeekStart(weekDate, startOfWeekDay);
        var ids = (employeeIds ?? []).ToList();
        var locked = _db.EmployeeLockedWeeks.Where(w => ids.Contains(w.AccountId) && w.WeekStartDate == start).Select(w => w.AccountId).ToHashSet();
        return Task.FromResult(ids.Select(id => !locked.Contains(id)).ToArray());
    }

    public Task<Dictionary<int, WeekApprovalInfo>> GetWeekApprovalInfoForEmployees(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay)
    {
        var start = CheckInData.WeekStart(weekDate, startOfWeekDay);
        var ids = (employeeIds ?? []).ToList();
        var result = _db.EmployeeLockedWeeks.AsNoTracking().Where(w => ids.Contains(w.AccountId) && w.WeekStartDate == start).ToList()
            .GroupBy(w => w.AccountId)
            .ToDictionary(g => g.Key, g => new WeekApprovalInfo { ApprovedBy = g.First().LockedByUserId, ApprovedDate = g.First().LockedDateTime });
        return Task.FromResult(result);
    }

    public Task<bool> CheckIfWeekIsUnlocked(DateTime weekDate) => CheckIfWeekIsUnlockedForUser(null, weekDate);

    public Task<bool> CheckIfWeekIsUnlockedForUser(int? accountId, DateTime weekDate)
    {
        var account = accountId == null ? CheckInData.OwnAccount(_db, _security) : CheckInData.Account(_db, _security, accountId);
        return Task.FromResult(account == null || !CheckInData.IsWeekLocked(_db, _security, account.AccountID, weekDate));
    }

    public Task<int> GetPastDueUnlockedWeeksCount(DateTime excludeWeekStart)
    {
        var account = CheckInData.OwnAccount(_db, _security);
        if (account == null)
            return Task.FromResult(0);
        var day = CheckInData.WeekStartDay(_db, _security);
        var current = CheckInData.WeekStart(DateTime.Today, day);
        var excluded = CheckInData.WeekStart(excludeWeekStart, day);
        var weeks = _db.TimeEntries.AsNoTracking().Where(e => e.AccountId == account.AccountID && e.Type == CheckInData.WorkEntry)
            .Select(e => e.StartDate).ToList()
            .Select(d => CheckInData.WeekStart(d.LocalDateTime, day)).Where(w => w < current && w != excluded).Distinct().ToList();
        var locked = _db.EmployeeLockedWeeks.Where(w => w.AccountId == account.AccountID).Select(w => w.WeekStartDate).ToHashSet();
        return Task.FromResult(weeks.Count(w => !locked.Contains(w)));
    }

    public Task<IEnumerable<DateTimeOffset>> GetMissedCheckoutDates()
    {
        var account = CheckInData.OwnAccount(_db, _security);
        if (account == null)
            return Task.FromResult<IEnumerable<DateTimeOffset>>([]);
        var today = new DateTimeOffset(DateTime.Today);
        var dates = _db.TimeEntries.AsNoTracking()
            .Where(e => e.AccountId == account.AccountID && e.Type == CheckInData.WorkEntry && e.EndDate == null)
            .Select(e => e.StartDate).ToList().Where(d => d < today).OrderBy(d => d).ToList();
        return Task.FromResult<IEnumerable<DateTimeOffset>>(dates);
    }

    public Task LockMyWeek(DateTime weekDate) => LockMyWeekWithRequest(new LockWeekRequest { WeekDate = weekDate, AcknowledgeLowUtilization = true });

    public async Task LockMyWeekWithRequest(LockWeekRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var account = CheckInData.Account(_db, _security, null);
        var start = CheckInData.WeekStart(request.WeekDate, CheckInData.WeekStartDay(_db, _security));
        if (!request.AcknowledgeLowUtilization)
        {
            var min = int.TryParse(CheckInData.Policy(_db, _security)[UserSettings.CHECK_IN_POLICY_MIN_UTILIZATION_RATE], out var m) ? m : 0;
            var rate = await UtilizationRate(account, start);
            if (min > 0 && rate is decimal r && r < min)
                throw new InvalidOperationException($"The week's utilization rate is {r:0}%, below the {min}% minimum: acknowledge it to lock the week.");
        }
        Lock(account.AccountID, start);
        await _db.SaveChangesAsync();
    }

    public async Task UnlockMyWeek(DateTime weekDate)
    {
        var account = CheckInData.Account(_db, _security, null);
        var start = CheckInData.WeekStart(weekDate, CheckInData.WeekStartDay(_db, _security));
        _db.EmployeeLockedWeeks.RemoveRange(_db.EmployeeLockedWeeks.Where(w => w.AccountId == account.AccountID && w.WeekStartDate == start));
        await _db.SaveChangesAsync();
    }

    public Task<PagedData<CheckInTrackingHistory>> GetCheckInTrackingHistory(DataQueryOptions queryOptions)
    {
        CheckAdmin();
        var rows = TrackingHistory();
        if (!string.IsNullOrWhiteSpace(queryOptions?.FilterValue))
        {
            var value = queryOptions.FilterValue;
            bool Has(string s) => s?.Contains(value, StringComparison.OrdinalIgnoreCase) == true;
            rows = rows.Where(r => (queryOptions.FilterColumn ?? string.Empty).ToLowerInvariant() switch
            {
                "checkinuser" => Has(r.CheckInUser),
                "editor" => Has(r.Editor),
                "type" => Has(r.Type.ToString()),
                _ => Has(r.CheckInUser) || Has(r.Editor) || r.CustomersAfter.Any(Has) || r.CustomersBefore.Any(Has)
            }).ToList();
        }
        var size = queryOptions?.PageSize > 0 ? queryOptions.PageSize : rows.Count;
        var index = Math.Max(0, queryOptions?.PageIndex ?? 0);
        return Task.FromResult(new PagedData<CheckInTrackingHistory> { Total = rows.Count, Data = rows.Skip(index * size).Take(size).ToList() });
    }

    public Task<byte[]> GetCheckInTrackingHistoryExcelReport()
    {
        CheckAdmin();
        static string Span(TimeSpan? t) => t == null ? null : $"{(int)t.Value.TotalHours}:{t.Value.Minutes:00}";
        var lines = TrackingHistory().Select(r => new object[]
        {
            r.Date, r.CheckInUser, r.Type.ToString(), r.CheckInDate, Span(r.DurationBefore), Span(r.DurationAfter),
            r.SiteBefore?.ToString(), r.SiteAfter?.ToString(), string.Join(", ", r.CustomersBefore), string.Join(", ", r.CustomersAfter),
            string.Join(", ", r.TicketsBefore), string.Join(", ", r.TicketsAfter), r.Editor
        });
        return Task.FromResult(AuditLogController.Xlsx("Check-in history",
            ["Date", "User", "Change", "Check-in date", "Duration before", "Duration after", "Site before", "Site after",
             "Customers before", "Customers after", "Tickets before", "Tickets after", "Editor"], lines));
    }

    public Task<byte[]> GetTotalModelExcelReport(DateTimeOffset startDate, DateTimeOffset endDate)
    {
        CheckAdmin();
        var entries = CheckInData.Entries(_db, _db.TimeEntries.Select(e => e.AccountId).Distinct().ToList(), startDate, endDate);
        var accountIds = entries.Select(e => e.AccountId).Distinct().ToList();
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => accountIds.Contains(a.AccountID)).ToList().ToDictionary(a => a.AccountID);
        var lines = entries
            .GroupBy(e => e.AccountId)
            .OrderBy(g => accounts.TryGetValue(g.Key, out var a) ? a.DisplayName : null, StringComparer.OrdinalIgnoreCase)
            .SelectMany(g => g.GroupBy(e => e.StartDate.LocalDateTime.Date).OrderBy(d => d.Key).Select(day =>
            {
                accounts.TryGetValue(g.Key, out var account);
                var worked = day.Aggregate(TimeSpan.Zero, (t, e) => t + CheckInData.Worked(e.TimeEntryPoints, e.EndDate));
                return new object[]
                {
                    account?.DisplayName, account?.UserPrincipalName, day.Key, day.Min(e => e.StartDate).LocalDateTime,
                    day.Max(e => e.EndDate)?.LocalDateTime, Math.Round(worked.TotalHours, 2)
                };
            }));
        return Task.FromResult(AuditLogController.Xlsx("Totals", ["Employee", "Email", "Day", "Checked in", "Checked out", "Hours"], lines));
    }

    public Task<IEnumerable<UsersNotCheckedInReportLetter>> GetUsersNotCheckedIn(DateTimeOffset checkDateTime)
    {
        // The employees of the check-in report who have no entry on the day by the given time, by name and address.
        var flagged = _db.UserSettings
            .Where(s => s.SettingsName == UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT && s.PropertyName == UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT)
            .Select(s => new { s.UserID, s.PropertyValue }).ToList()
            .Where(s => bool.TryParse(s.PropertyValue, out var on) && on).Select(s => s.UserID).ToList();
        var rows = _db.ExchangeAccounts.Where(a => a.PeerId != null && flagged.Contains(a.PeerId.Value)).ToList();
        var accounts = rows.Select(a => a.AccountID).ToList();
        var dayStart = new DateTimeOffset(checkDateTime.LocalDateTime.Date, checkDateTime.Offset);
        var checkedIn = CheckInData.Entries(_db, accounts, dayStart, checkDateTime).Where(e => e.StartDate <= checkDateTime).Select(e => e.AccountId).ToHashSet();
        return Task.FromResult<IEnumerable<UsersNotCheckedInReportLetter>>(rows.Where(a => !checkedIn.Contains(a.AccountID))
            .Select(a => new UsersNotCheckedInReportLetter { DisplayName = a.DisplayName, Email = a.PrimaryEmailAddress }).ToList());
    }

    private List<CheckInTrackingHistory> TrackingHistory()
    {
        var rows = _db.CheckInHistory.AsNoTracking()
            .Include(h => h.CheckInHistoryCustomers).Include(h => h.CheckInHistoryTickets)
            .OrderByDescending(h => h.Date).ThenByDescending(h => h.Id).ToList();
        var accountIds = rows.Select(r => r.CheckInAccountId).Distinct().ToList();
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => accountIds.Contains(a.AccountID))
            .Select(a => new { a.AccountID, a.DisplayName, a.UserPrincipalName }).ToList()
            .ToDictionary(a => a.AccountID, a => a.DisplayName ?? a.UserPrincipalName);
        var userIds = rows.Where(r => r.EditorId != null).Select(r => r.EditorId!.Value)
            .Concat(rows.SelectMany(r => r.CheckInHistoryCustomers).Select(c => c.CustomerId)).Distinct().ToList();
        var users = _db.Users.AsNoTracking().Where(u => userIds.Contains(u.UserID)).ToList().ToDictionary(u => u.UserID);
        string Customer(int id) => users.TryGetValue(id, out var u) ? (string.IsNullOrWhiteSpace(u.CompanyName) ? u.Username : u.CompanyName) : id.ToString();
        return rows.Select(r => new CheckInTrackingHistory
        {
            CheckInUser = accounts.TryGetValue(r.CheckInAccountId, out var name) ? name : r.CheckInAccountId.ToString(),
            Type = (CheckInType)r.ChangeType,
            CheckInDate = r.CheckInDate,
            DurationBefore = r.DurationBefore == null ? null : TimeSpan.FromMinutes(r.DurationBefore.Value),
            DurationAfter = r.DurationAfter == null ? null : TimeSpan.FromMinutes(r.DurationAfter.Value),
            SiteBefore = (Site?)r.SiteBefore,
            SiteAfter = (Site?)r.SiteAfter,
            CustomersBefore = r.CheckInHistoryCustomers.Where(c => !c.BeforeAfterFlag).Select(c => Customer(c.CustomerId)).ToList(),
            CustomersAfter = r.CheckInHistoryCustomers.Where(c => c.BeforeAfterFlag).Select(c => Customer(c.CustomerId)).ToList(),
            TicketsBefore = r.CheckInHistoryTickets.Where(t => !t.BeforeAfterFlag).Select(t => "#" + t.TicketId).ToList(),
            TicketsAfter = r.CheckInHistoryTickets.Where(t => t.BeforeAfterFlag).Select(t => "#" + t.TicketId).ToList(),
            Date = r.Date,
            Editor = r.EditorId is int e && users.TryGetValue(e, out var editor) ? CheckInData.FullName(editor) : null
        }).ToList();
    }

    /// <summary>
    /// A point that the employee sets in the past (before today) or marks as overtime waits for an authorizer; the
    /// check-in administrators' own changes need no approval.
    /// </summary>
    private void RequestApprovals(TimeEntriesEntity entry, IEnumerable<TimeEntryPointsEntity> points)
    {
        if (CheckInData.IsCheckInAdmin(_db, _security))
            return;
        var today = new DateTimeOffset(DateTime.Today);
        var now = DateTime.Now;
        foreach (var point in points)
        {
            var overtime = point.Comment?.Contains("overtime", StringComparison.OrdinalIgnoreCase) == true;
            if (!overtime && point.Date >= today)
                continue;
            var existing = _db.CheckInApprovalRequests.FirstOrDefault(r => r.TimeEntryPointId == point.Id);
            if (existing != null)
            {
                existing.Status = CheckInData.Pending;
                existing.UpdatedAt = now;
                existing.ApprovedById = null;
                existing.ApprovalDate = null;
                continue;
            }
            var type = overtime ? CheckInApprovalRequestType.Overtime : CheckInApprovalRequestType.ChangeRequest;
            var request = new CheckInApprovalRequestsEntity
            {
                TimeEntryPointId = point.Id,
                Status = CheckInData.Pending,
                CreatedAt = now,
                UpdatedAt = now,
                RequestType = (int)type,
                AccountId = entry.AccountId
            };
            if (overtime)
            {
                // Overtime points of one week hang under one head request, which the approvers see as the week.
                var start = CheckInData.WeekStart(point.Date.LocalDateTime, CheckInData.WeekStartDay(_db, _security));
                var head = _db.CheckInApprovalRequests.Local.Concat(_db.CheckInApprovalRequests)
                    .FirstOrDefault(r => r.AccountId == entry.AccountId && r.TimeEntryPointId == null && r.RequestType == (int)type
                        && r.WeekRangeStart == start && r.Status == CheckInData.Pending);
                if (head == null)
                {
                    head = new CheckInApprovalRequestsEntity
                    {
                        Status = CheckInData.Pending, CreatedAt = now, UpdatedAt = now, RequestType = (int)type, AccountId = entry.AccountId,
                        WeekRangeStart = start, WeekRangeEnd = start.AddDays(7).AddTicks(-1)
                    };
                    _db.CheckInApprovalRequests.Add(head);
                    _db.SaveChanges();
                }
                request.WeeklyGroupId = head.Id;
                request.WeekRangeStart = head.WeekRangeStart;
                request.WeekRangeEnd = head.WeekRangeEnd;
            }
            _db.CheckInApprovalRequests.Add(request);
        }
    }

    private void Lock(int accountId, DateTime start)
    {
        if (_db.EmployeeLockedWeeks.Any(w => w.AccountId == accountId && w.WeekStartDate == start))
            return;
        if (!_db.ExchangeAccounts.Any(a => a.AccountID == accountId))
            throw new ArgumentException($"Account {accountId} does not exist.");
        _db.EmployeeLockedWeeks.Add(new EmployeeLockedWeeksEntity { AccountId = accountId, WeekStartDate = start, LockedByUserId = _security.UserId, LockedDateTime = DateTime.Now });
    }

    private async Task<decimal?> UtilizationRate(ExchangeAccountsEntity account, DateTime weekStart)
    {
        var from = new DateTimeOffset(weekStart);
        var to = from.AddDays(7);
        var worked = CheckInData.Entries(_db, [account.AccountID], from, to).Aggregate(TimeSpan.Zero, (t, e) => t + CheckInData.Worked(e.TimeEntryPoints, e.EndDate));
        var identifier = await MemberIdentifier(account);
        if (identifier == null || worked <= TimeSpan.Zero)
            return null;
        var ticketTime = (await CwTime(identifier, from, to, pto: false)).Aggregate(TimeSpan.Zero, (t, e) => t + (e.TimeEnd - e.TimeStart));
        return Math.Round((decimal)(ticketTime.TotalHours / worked.TotalHours * 100), 1);
    }

    private void CheckAdmin()
    {
        if (!CheckInData.IsCheckInAdmin(_db, _security))
            throw new UnauthorizedAccessException("Only a check-in administrator sees every employee's time.");
    }

    private void CheckLocker()
    {
        if (!CheckInData.IsAuthorizer(_db, _security, UserSettings.CHECK_IN_POLICY_AUTHORIZERS))
            throw new UnauthorizedAccessException("Only a check-in administrator or authorizer locks employees' weeks.");
    }

    /// <summary>The open entry of the account; none after the check-out.</summary>
    private TimeEntriesEntity CurrentEntry(int accountId, bool tracked)
    {
        var ids = _db.TimeEntries.Where(e => e.AccountId == accountId && e.Type == CheckInData.WorkEntry)
            .Select(e => new { e.Id, e.StartDate, e.EndDate }).ToList();
        // Today's closed entry is no longer taken: with it the check-in page still showed "You checked in" after the check-out.
        var current = ids.Where(e => e.EndDate == null).OrderByDescending(e => e.StartDate).FirstOrDefault();
        return current == null ? null : LoadEntry(current.Id, tracked);
    }

    private TimeEntriesEntity LoadEntry(int id, bool tracked)
    {
        IQueryable<TimeEntriesEntity> query = _db.TimeEntries.Include(e => e.TimeEntryPoints).ThenInclude(p => p.TimeEntryLinks);
        if (!tracked)
            query = query.AsNoTracking();
        var entry = query.FirstOrDefault(e => e.Id == id && e.Type == CheckInData.WorkEntry)
            ?? throw new ArgumentException($"Time entry {id} does not exist.");
        var account = _db.ExchangeAccounts.AsNoTracking().First(a => a.AccountID == entry.AccountId);
        CheckInData.CheckAccountAccess(_db, _security, account);
        return entry;
    }

    private TimeEntryPointsEntity NewPoint(TimeEntryPointType type, DateTimeOffset date, int site, string comment, string ip, List<TimeEntryLinksEntity> links) => new()
    {
        Type = (int)type,
        Date = date,
        Site = site,
        Comment = comment,
        IpAddress = ip,
        EditorId = _security.UserId,
        LastUpdated = DateTimeOffset.Now,
        TimeEntryLinks = links ?? []
    };

    private void RemovePoint(TimeEntriesEntity entry, TimeEntryPointsEntity point)
    {
        _db.CheckInApprovalRequests.RemoveRange(_db.CheckInApprovalRequests.Where(r => r.TimeEntryPointId == point.Id));
        _db.TimeEntryLinks.RemoveRange(point.TimeEntryLinks);
        entry.TimeEntryPoints.Remove(point);
        _db.TimeEntryPoints.Remove(point);
    }

    private static List<TimeEntryLinksEntity> ModelLinks(TimeEntryPoint point)
        => CheckInData.Links(point.Customers?.Select(c => c.Id), point.Tickets?.Select(t => t.Id)).ToList();

    private static TimeEntryLinksEntity Copy(TimeEntryLinksEntity link) => new() { Type = link.Type, Value = link.Value };

    private ConnectWiseApi OpenConnectWise()
    {
        try
        {
            return ConnectWiseApi.Open(_db);
        }
        catch (InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>The ConnectWise member of the account, matched by its e-mail addresses.</summary>
    private async Task<string> MemberIdentifier(ExchangeAccountsEntity account)
    {
        var api = OpenConnectWise();
        if (api == null)
            return null;
        var emails = new[] { account.UserPrincipalName, account.PrimaryEmailAddress }.Where(e => !string.IsNullOrWhiteSpace(e)).Distinct().ToList();
        if (emails.Count == 0)
            return null;
        var members = await api.List<CwMember>("system/members",
            string.Join(" or ", emails.Select(e => "officeEmail=" + ConnectWiseApi.Quote(e))));
        return members.FirstOrDefault()?.Identifier;
    }

    private async Task<ConnectWiseApiTicketTimeEntry[]> CwTime(string identifier, DateTimeOffset from, DateTimeOffset to, bool pto)
    {
        var api = OpenConnectWise();
        return api == null || string.IsNullOrWhiteSpace(identifier) ? [] : await CwTime(api, identifier, from, to, pto);
    }

    /// <summary>
    /// Time entries of a member (every member when null): charged to a ticket for the ticket time, charged to a
    /// charge code (the policy's personal time one, when set) for time off.
    /// </summary>
    private async Task<ConnectWiseApiTicketTimeEntry[]> CwTime(ConnectWiseApi api, string identifier, DateTimeOffset from, DateTimeOffset to, bool pto)
    {
        string charge;
        if (pto)
        {
            var code = CheckInData.Policy(_db, _security)[UserSettings.CHECK_IN_POLICY_PERSONAL_TIME_CHARGE_CODE];
            charge = int.TryParse(code, out var codeId) ? $"chargeToType=\"ChargeCode\" and chargeToId={codeId}" : "chargeToType=\"ChargeCode\"";
        }
        else
            charge = "chargeToType=\"ServiceTicket\" or chargeToType=\"ProjectTicket\"";
        var conditions = ConnectWiseApi.And(
            identifier == null ? null : "member/identifier=" + ConnectWiseApi.Quote(identifier),
            "timeStart>=" + ConnectWiseApi.Date(from),
            "timeStart<" + ConnectWiseApi.Date(to),
            charge);
        var entries = await api.All<CwTimeEntry>("time/entries", conditions, "timeStart asc");
        return entries.Where(e => e.TimeStart != null).Select(e => new ConnectWiseApiTicketTimeEntry
        {
            Identifier = e.Member?.Identifier ?? identifier,
            TimeStart = e.TimeStart!.Value,
            TimeEnd = e.TimeEnd ?? e.TimeStart.Value.AddHours(e.ActualHours ?? 0)
        }).ToArray();
    }

    private sealed class CwTimeEntry
    {
        public CwRef Member { get; set; }
        public DateTimeOffset? TimeStart { get; set; }
        public DateTimeOffset? TimeEnd { get; set; }
        public double? ActualHours { get; set; }
    }
}
