/*
 * Builds the view models for a check-in period: per-entry hour breakdowns, per-day and per-week
 * summaries, and the utilization percentage. GetWeekModel and GetTotalModel each call
 * GetWeekDayModel once for every day of the week, then add up the day totals and pass them to
 * GetURValue. Portal hours come from TimeEntry points, with declined approval requests skipped.
 * ConnectWise hours come from ConnectWiseApiTicketTimeEntry start and end times, and PTO hours
 * from the period's LocalApprovedPto days. A null CheckInPeriod is treated as empty, so it gives
 * zero totals and no items.
 */
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.Common.Extensions;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class CheckInExtensions
{
    public static TimeEntryHoursModel? ToTimeEntryHoursModel(this TimeEntry timeEntry)
    {
        if (timeEntry == null)
            return null;
        
        // This replaces the list on the caller's TimeEntry object, not on a copy, so points with
        // declined approval requests are gone from it after the call. WebMapper then only sees the
        // points that remain.
        timeEntry.TimeEntryPoints = timeEntry.TimeEntryPoints
            .Where(x => !x.HasDeclinedApprovalRequest)
            .ToList();

        var checkInTimeEntryModel = WebMapper.ToTimeEntryHoursModel(timeEntry);
        foreach (var timeEntryHoursModel in checkInTimeEntryModel.TimeEntryPoints)
        {
            // Each point's hours run from its own date to the next non-declined point after it. If
            // there is no later point, they run to the entry's EndDate, or to now while the entry
            // is still open.
            timeEntryHoursModel.Hours = GetHours(timeEntry, timeEntryHoursModel.Date);
            
            timeEntryHoursModel.HasPendingApprovalRequest = timeEntryHoursModel.HasPendingApprovalRequest;
        }
        return checkInTimeEntryModel;
    }

    public static WeekModel GetWeekModel(this CheckInPeriod? checkInPeriod, DateTime weekDate)
    {
        // Each call filters the period's entries to one day of the week around weekDate. The seven
        // results are then added up below.
        var mondayModel = checkInPeriod.GetWeekDayModel(weekDate, DayOfWeek.Monday);
        var tuesdayModel = checkInPeriod.GetWeekDayModel(weekDate, DayOfWeek.Tuesday);
        var wednesdayModel = checkInPeriod.GetWeekDayModel(weekDate, DayOfWeek.Wednesday);
        var thursdayModel = checkInPeriod.GetWeekDayModel(weekDate, DayOfWeek.Thursday);
        var fridayModel = checkInPeriod.GetWeekDayModel(weekDate, DayOfWeek.Friday);
        var saturdayModel = checkInPeriod.GetWeekDayModel(weekDate, DayOfWeek.Saturday);
        var sundayModel = checkInPeriod.GetWeekDayModel(weekDate, DayOfWeek.Sunday);
        
        var total = mondayModel.Total + tuesdayModel.Total + wednesdayModel.Total + thursdayModel.Total + fridayModel.Total + saturdayModel.Total + sundayModel.Total;
        var totalCw = mondayModel.ConnectWiseTotal + tuesdayModel.ConnectWiseTotal + wednesdayModel.ConnectWiseTotal + thursdayModel.ConnectWiseTotal + fridayModel.ConnectWiseTotal + saturdayModel.ConnectWiseTotal + sundayModel.ConnectWiseTotal;
        var totalCwPto = mondayModel.ConnectWisePTOTotal + tuesdayModel.ConnectWisePTOTotal + wednesdayModel.ConnectWisePTOTotal + thursdayModel.ConnectWisePTOTotal + fridayModel.ConnectWisePTOTotal + saturdayModel.ConnectWisePTOTotal + sundayModel.ConnectWisePTOTotal;
        
        return new WeekModel
        {
            Monday = mondayModel,
            Tuesday = tuesdayModel,
            Wednesday = wednesdayModel,
            Thursday = thursdayModel,
            Friday = fridayModel,
            Saturday = saturdayModel,
            Sunday = sundayModel,
            Total = total,
            ConnectWiseTotal = totalCw,
            ConnectWisePTOTotal = totalCwPto,

            UtilizationRate = GetURValue(total, totalCw),
        };
    }

    /// <summary>
    /// This repeats the week aggregation and adds the employee and a week-wide PTO flag. A non-null
    /// utilizationRate argument replaces the computed rate as it is, even an empty string.
    /// </summary>
    public static TotalModel GetTotalModel(this CheckInPeriod? checkInPeriod, EmployeeUi employee, DateTime totalDate, string utilizationRate = null)
    {
        var mondayModel = checkInPeriod.GetWeekDayModel(totalDate, DayOfWeek.Monday);
        var tuesdayModel = checkInPeriod.GetWeekDayModel(totalDate, DayOfWeek.Tuesday);
        var wednesdayModel = checkInPeriod.GetWeekDayModel(totalDate, DayOfWeek.Wednesday);
        var thursdayModel = checkInPeriod.GetWeekDayModel(totalDate, DayOfWeek.Thursday);
        var fridayModel = checkInPeriod.GetWeekDayModel(totalDate, DayOfWeek.Friday);
        var saturdayModel = checkInPeriod.GetWeekDayModel(totalDate, DayOfWeek.Saturday);
        var sundayModel = checkInPeriod.GetWeekDayModel(totalDate, DayOfWeek.Sunday);
        
        var total = mondayModel.Total + tuesdayModel.Total + wednesdayModel.Total + thursdayModel.Total + fridayModel.Total + saturdayModel.Total + sundayModel.Total;
        var totalCw = mondayModel.ConnectWiseTotal + tuesdayModel.ConnectWiseTotal + wednesdayModel.ConnectWiseTotal + thursdayModel.ConnectWiseTotal + fridayModel.ConnectWiseTotal + saturdayModel.ConnectWiseTotal + sundayModel.ConnectWiseTotal;
        var totalCwPto = mondayModel.ConnectWisePTOTotal + tuesdayModel.ConnectWisePTOTotal + wednesdayModel.ConnectWisePTOTotal + thursdayModel.ConnectWisePTOTotal + fridayModel.ConnectWisePTOTotal + saturdayModel.ConnectWisePTOTotal + sundayModel.ConnectWisePTOTotal;
        
        return new TotalModel
        {
            Employee = employee,
            Monday = mondayModel,
            Tuesday = tuesdayModel,
            Wednesday = wednesdayModel,
            Thursday = thursdayModel,
            Friday = fridayModel,
            Saturday = saturdayModel,
            Sunday = sundayModel,
            Total = total,
            ConnectWiseTotal = totalCw,
            ConnectWisePTOTotal = totalCwPto,
            HasApprovedPto = mondayModel.HasApprovedPto
                             || tuesdayModel.HasApprovedPto
                             || wednesdayModel.HasApprovedPto
                             || thursdayModel.HasApprovedPto
                             || fridayModel.HasApprovedPto
                             || saturdayModel.HasApprovedPto
                             || sundayModel.HasApprovedPto,
            UtilizationRate = utilizationRate ?? GetURValue(total, totalCw),
        };
    }
    
    /// <summary>
    /// A null targetDate makes hasApprovedPto false and sets ptoDate to DateTime.MinValue. Hours
    /// are still summed through GetHoursWithoutLunch with no date window.
    /// </summary>
    public static DayModel GetDayModel(this CheckInPeriod? checkInPeriod, LunchReserveUi? lunchReserve, DateTime? targetDate)
    {
        var approvedPto = checkInPeriod?.LocalApprovedPto ?? [];
        var ptoDate = targetDate?.Date ?? DateTime.MinValue;
        var hasApprovedPto = targetDate.HasValue && approvedPto.Any(p => p.DateFrom.Date <= ptoDate && p.DateTo.Date >= ptoDate);
        var ptoHours = approvedPto
            .SelectMany(p => p.Days ?? [])
            .Where(d => d.Date.Date == ptoDate)
            .Aggregate(TimeSpan.Zero, (acc, d) => acc + d.Hours);

        return new DayModel
        {
            Employee = checkInPeriod?.Employee,
            Hours = (checkInPeriod?.TimeEntries ?? []).Sum(t => t.GetHoursWithoutLunchForDate(targetDate)),
            ConnectWiseHours = (checkInPeriod?.ConnectWiseTimeEntries ?? []).Sum(t => t.GetHours()),
            Items = (checkInPeriod?.TimeEntries ?? []).Select(t => new DayItemModel
            {
                Id = t.Id,
                Period = t.StartDate.ToLongTimeString() + " - " + t.EndDate?.ToLongTimeString(),
                Lunch = lunchReserve != null ? lunchReserve.StartDate.ToShortTimeString() + " - " + lunchReserve.EndDate.ToShortTimeString() : null,
                Editor = t.EditorName,
                Hours = t.GetHoursWithoutLunchForDate(targetDate),
                
                HasPendingApprovalRequest = t.TimeEntryPoints.Any(x => x.HasPendingApprovalRequest),
            }).ToList(),
            HasApprovedPto = hasApprovedPto,
            ConnectWisePTOTotal = ptoHours
        };
    }
    
    /// <summary>
    /// An entry belongs to the day if it starts between dayStart and dayEnd, or if any of its
    /// points falls in that range. This way an entry that starts the day before but has points
    /// today still shows up.
    /// </summary>
    private static WeekDayModel GetWeekDayModel(this CheckInPeriod? checkInPeriod, DateTime weekDate, DayOfWeek dayOfWeek)
    {
        var dayStart = weekDate.GetDayStart(dayOfWeek);
        var dayEnd = weekDate.GetDayEnd(dayOfWeek);
        var targetDate = dayStart.Date;

        var dayTimeEntries = (checkInPeriod?.TimeEntries ?? [])
            .Where(t => (t.StartDate >= dayStart && t.StartDate <= dayEnd)
                        || t.TimeEntryPoints.Any(p => p.Date >= dayStart && p.Date <= dayEnd))
            .ToList();

        var dayConnectWiseTimeEntries = (checkInPeriod?.ConnectWiseTimeEntries ?? [])
            .Where(t => t.TimeStart >= dayStart && t.TimeStart <= dayEnd)
            .ToList();

        var approvedPto = checkInPeriod?.LocalApprovedPto ?? [];
        // A PTO request marks the day if the day falls within its DateFrom–DateTo range, ends
        // included. The PTO hours come only from the request's Days entries dated exactly on that
        // day.
        var hasApprovedPto = approvedPto.Any(p => p.DateFrom.Date <= targetDate && p.DateTo.Date >= targetDate);
        var ptoHours = approvedPto
            .SelectMany(p => p.Days ?? [])
            .Where(d => d.Date.Date == targetDate)
            .Aggregate(TimeSpan.Zero, (acc, d) => acc + d.Hours);

        // The daily total uses a window from dayStart to exactly one day later, not dayEnd. It
        // only counts the part of each entry inside that window.
        var total = dayTimeEntries.Sum(t =>
            t.GetHoursWithoutLunch(dayStart, dayStart.AddDays(1)));
        var totalCw = dayConnectWiseTimeEntries.Sum(t => t.GetHours());

        return new WeekDayModel
        {
            Day = dayStart,
            Items = dayTimeEntries.SelectMany(t =>
                !t.TimeEntryPoints.Any()
                    ? [new TimeEntryPoint { TimeEntryId = t.Id, Date = t.StartDate }]
                    : t.TimeEntryPoints
                        .Where(x => !x.HasDeclinedApprovalRequest && x.Date.ToLocalTime().Date == targetDate)
                )
                .Select(p =>
                {
                    // First always finds a match here, because every point came from an entry in
                    // dayTimeEntries.
                    var timeEntry = dayTimeEntries.First(t => t.Id == p.TimeEntryId);
                    return new WeekDayItemModel
                    {
                        TimeEntryId = p.TimeEntryId,
                        PointId = p.Id,
                        IsLunch = p.Type == TimeEntryPointType.Lunch,
                        Hours = timeEntry.GetHoursForDate(p.Date, targetDate),
                        For = string.Join(", ", (p.Customers?.Select(c => c.GetName()) ?? [])
                                  .Union(p.Tickets?.Select(ti => $"#{ti.Id}") ?? [])),

                        HasPendingApprovalRequest = p.HasPendingApprovalRequest,
                        Type = GetType(p.Type),
                    };
                }).ToList(),
            Total = total,
            ConnectWiseTotal = totalCw,
            ConnectWisePTOTotal = ptoHours,
            HasApprovedPto = hasApprovedPto,

            UtilizationRate = CheckInExtensions.GetURValue(total, totalCw),
        };
    }

    /// <summary>
    /// Any TimeEntryPointType value not listed below throws ArgumentOutOfRangeException instead of
    /// getting a default.
    /// </summary>
    private static TimeEntryPointTypeUi GetType(TimeEntryPointType type)
    {
        // CheckIn, CheckOut, Break and StopWork mapped too: the check-in stores CheckIn and CheckOut points, which threw here.
        return type switch
        {
            TimeEntryPointType.CheckIn => TimeEntryPointTypeUi.CheckIn,
            TimeEntryPointType.CheckOut => TimeEntryPointTypeUi.CheckOut,
            TimeEntryPointType.Break => TimeEntryPointTypeUi.Break,
            TimeEntryPointType.StopWork => TimeEntryPointTypeUi.StopWork,
            TimeEntryPointType.Regular => TimeEntryPointTypeUi.Regular,
            TimeEntryPointType.Training => TimeEntryPointTypeUi.Training,
            TimeEntryPointType.Lunch => TimeEntryPointTypeUi.Lunch,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
    }
    
    /// <summary>
    /// Points are sorted by date, so the first one after checkPointDate is the one that ends this
    /// span. Declined points are ignored, and the span then runs through to a later point or to the
    /// end.
    /// </summary>
    private static TimeSpan GetHours(this TimeEntry? timeEntry, DateTimeOffset checkPointDate)
    {
        if (timeEntry == null)
            return TimeSpan.Zero;
        
        var checkPointNext = timeEntry.TimeEntryPoints
            .Where(x => !x.HasDeclinedApprovalRequest)
            .OrderBy(x => x.Date)
            .FirstOrDefault(p => p.Date > checkPointDate);
        
        var endDate = checkPointNext != null ? checkPointNext.Date : timeEntry.EndDate ?? DateTimeOffset.Now;
             
        return endDate - checkPointDate;
    }
    
    /// <summary>
    /// Only the next non-declined point on the same local day ends the span. Otherwise the span is
    /// cut off at midnight after targetDate. For example, a point at 22:00 on an entry that ends at
    /// 02:00 the next morning gives 2 hours. The midnight cutoff uses the current UTC offset, not
    /// the offset in force on targetDate.
    /// </summary>
    private static TimeSpan GetHoursForDate(this TimeEntry? timeEntry, DateTimeOffset checkPointDate, DateTime targetDate)
    {
        if (timeEntry == null)
            return TimeSpan.Zero;

        var targetDateLocal = targetDate.Date;
        var checkPointNext = timeEntry.TimeEntryPoints
            .Where(x => !x.HasDeclinedApprovalRequest && x.Date.ToLocalTime().Date == targetDateLocal)
            .OrderBy(x => x.Date)
            .FirstOrDefault(p => p.Date > checkPointDate);

        if (checkPointNext != null)
            return checkPointNext.Date - checkPointDate;

        var endOfDay = new DateTimeOffset(targetDateLocal.AddDays(1), DateTimeOffset.Now.Offset);
        var endDate = timeEntry.EndDate ?? DateTimeOffset.Now;
        var effectiveEnd = endDate < endOfDay ? endDate : endOfDay;
        return effectiveEnd - checkPointDate;
    }

    private static TimeSpan GetHoursWithoutLunchForDate(this TimeEntry? timeEntry, DateTime? targetDate)
    {
        if (timeEntry == null)
            return TimeSpan.Zero;

        if (targetDate == null)
            return timeEntry.GetHoursWithoutLunch();

        // The window starts at the day-start value that GetDayStart returns for targetDate and
        // lasts one day. Lunch is taken out by GetHoursWithoutLunch.
        var nextDayMidnight = targetDate.Value.GetDayStart();
        return timeEntry.GetHoursWithoutLunch(nextDayMidnight, nextDayMidnight.AddDays(1));
    }

    private static TimeSpan GetHours(this ConnectWiseApiTicketTimeEntry timeEntry)
    {
        // If TimeEnd is not after TimeStart, the result is zero rather than a negative span. This
        // keeps a bad ConnectWise entry from lowering the totals.
        var hours = timeEntry.TimeEnd - timeEntry.TimeStart;
        return hours > TimeSpan.Zero
            ? hours
            : TimeSpan.Zero;
    }

    /// <summary>
    /// A null list, or an empty one, gives an empty string.
    /// </summary>
    public static string ToCustomersString(this List<CheckInCustomer>? customers)
    {
        return string.Join(", ", customers?.Select(c => c.GetName()) ?? []);
    }

    public static string ToTicketsString(this List<CheckInTicket>? tickets)
    {
        return string.Join(", ", tickets?.Select(c => $"#{c.Id}") ?? []);
    }

    /// <summary>
    /// The company name is used when it is set; an empty or null one falls back to the user name.
    /// </summary>
    public static string GetName(this CheckInCustomer customer)
    {
        return string.IsNullOrEmpty(customer.CompanyName) ? customer.UserName : customer.CompanyName;
    }
    
    public static string GetLunchReserveTitle(this LunchReserve? lunch)
    {
        if (lunch == null)
            return "";
        
        // The localized "TitleFormat" text gets the local start time as argument 0 and the local
        // end time as argument 1.
        return string.Format(LocalizationHelper.Localize(typeof(LunchReserveUi), "TitleFormat", ""), lunch.StartDate.ToLocalTime(), lunch.EndDate.ToLocalTime());
    }
    
    /// <summary>
    /// The rate is ConnectWise minutes divided by portal minutes, times 100, rounded to a whole
    /// number. For example, 360 over 480 minutes gives "75%". It can go above 100% when ConnectWise
    /// has more hours. If either total is zero or negative, the result is "0%", which also avoids
    /// dividing by zero.
    /// </summary>
    public static string GetURValue(TimeSpan totalPortal, TimeSpan totalCw)
    {
        if (totalPortal > TimeSpan.Zero && totalCw > TimeSpan.Zero)
        {
            return $"{Math.Round(totalCw.TotalMinutes / totalPortal.TotalMinutes * 100, 0)}%";
        }

        return $"0%";
    }
}
