using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// Lunch slots: a reserve is a time entry of its own type spanning the lunch. The slots of a day run through the lunch
/// range of the scheduling group that lists the employee (11:00 to 16:30, every 15 minutes, an hour long when none
/// does), and the group's "lunches at one time" bounds how many employees share a slot.
/// </summary>
public class LunchService : ILunchService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public LunchService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public Task<TimeEntryPoint> GetLunch(int? accountId, DateTime day, int? excludePointId)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        var (from, to) = Day(day);
        var entries = CheckInData.Entries(_db, [account.AccountID], from, to);
        var lunch = CheckInData.ToModels(_db, entries).SelectMany(e => e.TimeEntryPoints)
            .Where(p => p.Type == TimeEntryPointType.Lunch && p.Id != excludePointId && !p.HasDeclinedApprovalRequest && p.Date >= from && p.Date < to)
            .OrderBy(p => p.Date).LastOrDefault();
        return Task.FromResult(lunch);
    }

    public Task<IEnumerable<LunchReserve>> GetAvailableLunchReserves(int? accountId, DateTime day)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        return Task.FromResult<IEnumerable<LunchReserve>>(Slots(account, day).Where(s => s.IsAvailable).ToList());
    }

    public Task<IEnumerable<LunchReserve>> GetLunchReserves(int? accountId, DateTime day)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        var (from, to) = Day(day);
        var reserves = CheckInData.Entries(_db, [account.AccountID], from, to, CheckInData.LunchReserveEntry)
            .Select(e => ToReserve(e.StartDate, e.EndDate ?? e.StartDate, 0)).ToList();
        return Task.FromResult<IEnumerable<LunchReserve>>(reserves);
    }

    public Task<LunchReserve> AddLunchReserve(int? accountId, DateTimeOffset lunchStart) => AddLunchReserveForced(accountId, lunchStart, false);

    public async Task<LunchReserve> AddLunchReserveForced(int? accountId, DateTimeOffset lunchStart, bool forceAdd)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        var settings = Settings(account);
        var end = lunchStart.AddMinutes(settings.Duration);
        var taken = Taken(account.AccountID, lunchStart, end);
        // A full slot is refused unless the caller forces it (a check-in administrator placing someone's lunch).
        if (settings.MaxAtOnce > 0 && taken >= settings.MaxAtOnce && !(forceAdd && CheckInData.IsCheckInAdmin(_db, _security)))
            throw new InvalidOperationException($"The lunch slot at {lunchStart:t} is full.");
        var (from, to) = Day(lunchStart.LocalDateTime);
        _db.TimeEntries.RemoveRange(OwnReserves(account.AccountID, from, to));
        _db.TimeEntries.Add(new TimeEntriesEntity
        {
            AccountId = account.AccountID,
            Type = CheckInData.LunchReserveEntry,
            StartDate = lunchStart,
            EndDate = end,
            EditorId = _security.UserId,
            LastUpdated = DateTimeOffset.Now
        });
        await _db.SaveChangesAsync();
        return ToReserve(lunchStart, end, settings.MaxAtOnce > 0 ? settings.MaxAtOnce - taken - 1 : 1);
    }

    public async Task DeleteLunchReserves(int? accountId, DateTime day)
    {
        var account = CheckInData.Account(_db, _security, accountId);
        var (from, to) = Day(day);
        _db.TimeEntries.RemoveRange(OwnReserves(account.AccountID, from, to));
        await _db.SaveChangesAsync();
    }

    private List<LunchReserve> Slots(ExchangeAccountsEntity account, DateTime day)
    {
        var settings = Settings(account);
        var (from, _) = Day(day);
        var slots = new List<LunchReserve>();
        for (var start = from + settings.RangeStart; start.AddMinutes(settings.Duration) <= from + settings.RangeEnd; start = start.AddMinutes(settings.Interval))
        {
            var end = start.AddMinutes(settings.Duration);
            var left = settings.MaxAtOnce > 0 ? settings.MaxAtOnce - Taken(account.AccountID, start, end) : 1;
            slots.Add(ToReserve(start, end, Math.Max(0, left)));
        }
        return slots;
    }

    /// <summary>The reserves of other employees that overlap the span.</summary>
    private int Taken(int accountId, DateTimeOffset start, DateTimeOffset end)
        => _db.TimeEntries.AsNoTracking().Where(e => e.Type == CheckInData.LunchReserveEntry && e.AccountId != accountId)
            .Select(e => new { e.StartDate, e.EndDate }).ToList()
            .Count(e => e.StartDate < end && (e.EndDate ?? e.StartDate) > start);

    private List<TimeEntriesEntity> OwnReserves(int accountId, DateTimeOffset from, DateTimeOffset to)
        => _db.TimeEntries.Where(e => e.AccountId == accountId && e.Type == CheckInData.LunchReserveEntry).ToList()
            .Where(e => e.StartDate >= from && e.StartDate < to).ToList();

    private (TimeSpan RangeStart, TimeSpan RangeEnd, int Interval, int Duration, int MaxAtOnce) Settings(ExchangeAccountsEntity account)
    {
        var keys = new[] { account.UserPrincipalName, account.PrimaryEmailAddress, _db.Users.Where(u => u.UserID == account.PeerId).Select(u => u.Username).FirstOrDefault() }
            .Where(k => !string.IsNullOrWhiteSpace(k)).ToList();
        var group = _db.SchedulingGroups.AsNoTracking().Where(g => g.ConnectWiseMembersData != null).ToList()
            .FirstOrDefault(g => keys.Any(k => g.ConnectWiseMembersData.Contains(k, StringComparison.OrdinalIgnoreCase)));
        var interval = group?.LunchIntervalInMinutes is > 0 ? group.LunchIntervalInMinutes.Value : 15;
        var duration = group?.LunchDurationInMinutes is > 0 ? group.LunchDurationInMinutes.Value : 60;
        return (group?.LunchRangeStartTime ?? new TimeSpan(11, 0, 0), group?.LunchRangeEndTime ?? new TimeSpan(16, 30, 0), interval, duration, group?.MaxNumberOfLunchesAtOneTime ?? 0);
    }

    private static (DateTimeOffset From, DateTimeOffset To) Day(DateTime day)
    {
        var from = new DateTimeOffset(day.Date, TimeZoneInfo.Local.GetUtcOffset(day.Date));
        return (from, from.AddDays(1));
    }

    private static LunchReserve ToReserve(DateTimeOffset start, DateTimeOffset end, int availability) => new()
    {
        Title = $"{start:t} - {end:t}",
        StartDate = start,
        EndDate = end,
        Availability = availability,
        IsAvailable = availability > 0
    };
}
