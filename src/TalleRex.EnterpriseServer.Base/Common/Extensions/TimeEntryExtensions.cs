using TalleRex.EnterpriseServer.Base.CheckIn;

namespace TalleRex.EnterpriseServer.Base.Common.Extensions;

/// <summary>
/// Worked time of a check-in time entry, as the check-in pages total it per day and per week.
/// </summary>
public static class TimeEntryExtensions
{
    /// <summary>
    /// The entry's time from its start to its end (now while it is open), less the time spent on lunch, clipped to
    /// [from, to) when given. Each point (declined ones left out) starts a span that runs to the next point; a span
    /// opened by a lunch point is lunch, one opened by the check-out point ends the work, every other span counts.
    /// </summary>
    public static TimeSpan GetHoursWithoutLunch(this TimeEntry timeEntry, DateTimeOffset? from = null, DateTimeOffset? to = null)
    {
        if (timeEntry == null)
            return TimeSpan.Zero;

        var end = timeEntry.EndDate ?? DateTimeOffset.Now;
        var points = (timeEntry.TimeEntryPoints ?? new List<TimeEntryPoint>())
            .Where(p => !p.HasDeclinedApprovalRequest)
            .OrderBy(p => p.Date)
            .ToList();

        var total = TimeSpan.Zero;
        var spanStart = timeEntry.StartDate;
        var counts = true;
        foreach (var point in points)
        {
            if (counts)
                total += Clip(spanStart, point.Date, from, to);
            spanStart = point.Date > spanStart ? point.Date : spanStart;
            counts = point.Type != TimeEntryPointType.Lunch && point.Type != TimeEntryPointType.CheckOut;
        }

        if (counts)
            total += Clip(spanStart, end, from, to);
        return total;
    }

    private static TimeSpan Clip(DateTimeOffset start, DateTimeOffset end, DateTimeOffset? from, DateTimeOffset? to)
    {
        if (from.HasValue && start < from.Value)
            start = from.Value;
        if (to.HasValue && end > to.Value)
            end = to.Value;
        return end > start ? end - start : TimeSpan.Zero;
    }
}
