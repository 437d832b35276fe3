/*
 * Formats dates and offsets for display and builds date ranges. A culture's short date pattern is
 * reduced to a cached month-day pattern by stripping the year and the separators around it. The
 * range helpers use an exclusive end at a midnight: GetDatesByDateRangePeriod returns such ranges,
 * and GetDateRange subtracts a day from the end before printing it.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using DateRangePeriod = TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.DateRangePeriod;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class DateTimeExtensions
{
    /// <summary>
    /// Keyed by culture name, so each culture's pattern is derived once per process; GetOrAdd may
    /// run the builder twice under contention, but both runs give the same string.
    /// </summary>
    private static readonly ConcurrentDictionary<string, string> MonthDayPatterns = new();

    public static string ToShortMonthDayString(this DateTime date)
    {
        var culture = CultureInfo.CurrentCulture;
        return date.ToString(GetMonthDayPattern(culture), culture);
    }

    internal static string GetMonthDayPattern(CultureInfo culture)
    {
        return MonthDayPatterns.GetOrAdd(culture.Name,
            _ => BuildMonthDayPattern(culture.DateTimeFormat.ShortDatePattern));
    }

    internal static string BuildMonthDayPattern(string shortDatePattern)
    {
        var yearStart = shortDatePattern.IndexOf('y');
        // Patterns with no year part are returned unchanged.
        if (yearStart < 0) return shortDatePattern;

        var yearEnd = yearStart;
        while (yearEnd < shortDatePattern.Length && shortDatePattern[yearEnd] == 'y') yearEnd++;

        var prefix = shortDatePattern[..yearStart];
        var suffix = shortDatePattern[yearEnd..];

        var firstSep = prefix.Length;
        while (firstSep > 0 && prefix[firstSep - 1] != 'd' && prefix[firstSep - 1] != 'M') firstSep--;

        var combined = prefix[..firstSep] + suffix;

        var start = 0;
        while (start < combined.Length && combined[start] != 'd' && combined[start] != 'M') start++;

        var end = combined.Length;
        while (end > start && combined[end - 1] != 'd' && combined[end - 1] != 'M') end--;

        var result = combined[start..end];

        // If stripping lost either the day or the month, the full short date pattern is used
        // instead.
        return !result.Contains('d') || !result.Contains('M') ? shortDatePattern : result;
    }

    public static string ToLocalHourMinuteString(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.ToLocalTime().ToString("t");
    }

    public static string ToLocalShortDateString(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.ToLocalTime().Date.ToString("d");
    }

    /// <summary>
    /// Unlike ToLocalShortDateString, this takes the date in the offset's own time without
    /// converting to local time.
    /// </summary>
    public static string ToShortDateString(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.Date.ToString("d");
    }

    public static string ToLongDateString(this DateTimeOffset dateTimeOffset)
    {
        // "G" prints the date together with the long time.
        return dateTimeOffset.ToLocalTime().ToString("G");
    }

    public static string ToLongTimeString(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.ToLocalTime().ToString("T");
    }

    public static string ToShortTimeString(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.ToLocalTime().ToString("t");
    }

    public static DateTime ToDateWithCurrentTime(this DateTime date)
    {
        var d = date.Date;
        // Keeps the calendar day and takes today's clock time, e.g. a date with the clock at
        // 14:37:52 becomes 14:37:00 on that date.
        return TrimSeconds(d.AddTicks(DateTime.Now.TimeOfDay.Ticks));
    }

    public static DateTime TrimSeconds(this DateTime a)
    {
        // Drops seconds and fractions of a second but keeps the DateTimeKind.
        return new DateTime(a.Year, a.Month, a.Day, a.Hour, a.Minute, 0, a.Kind);
    }

    public static string ToInvariantDayString(this DateTimeOffset date)
    {
        return date.Date.ToInvariantDayString();
    }

    public static string ToInvariantDayString(this DateTime date)
    {
        return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Each range ends at tomorrow's midnight, so today counts in full: Week covers 7 days (today
    /// minus 6), Month 30 days and the default 31 days.
    /// </summary>
    public static (DateTime dateFrom, DateTime dateTo) GetDatesByDateRangePeriod(this DateRangePeriod period)
    {
        var dateNow = DateTime.Today;
        switch (period)
        {
            case DateRangePeriod.Day:
                return (dateNow, dateNow.AddDays(1));
            case DateRangePeriod.PrevDay:
                dateNow = dateNow.AddDays(-1);
                return (dateNow, dateNow.AddDays(1));
            case DateRangePeriod.Week:
                return (dateNow.AddDays(-6), dateNow.AddDays(1));
            case DateRangePeriod.Month:
                return (dateNow.AddDays(-29), dateNow.AddDays(1));
            case DateRangePeriod.HalfYear:
                return (dateNow.AddMonths(-6).Date, dateNow.AddDays(1));
            case DateRangePeriod.CurrentYear:
                return (new DateTime(dateNow.Year, 1, 1), dateNow.AddDays(1));
            case DateRangePeriod.PrevYear:
                // The previous year ends exclusively at midnight on 1 January of the current year.
                return (new DateTime(dateNow.Year - 1, 1, 1), new DateTime(dateNow.Year, 1, 1));
            default:
                return (dateNow.AddDays(-30), dateNow.AddDays(1));
        }
    }

    /// <summary>
    /// dateTo is read as an exclusive end, so one day is taken off before display; a from/to pair
    /// one day apart prints as that single date.
    /// </summary>
    public static string GetDateRange(DateTime? dateFrom, DateTime? dateTo)
    {
        if (dateFrom == null && dateTo == null)
            return string.Empty;
        if (dateFrom != null && dateTo == null)
            return dateFrom.Value.ToString("d");
        // A lone dateTo is printed as given, with no day subtracted.
        if (dateFrom == null)
            return dateTo!.Value.ToString("d");
        if (dateFrom == dateTo.Value.AddDays(-1))
            return dateFrom.Value.ToString("d");
        return $"{dateFrom:d} - {dateTo.Value.AddDays(-1):d}";
    }
}
