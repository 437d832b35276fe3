/*
 * Computes day and week boundaries from a DateTime as DateTimeOffset values, formats times in
 * local time, and picks the later or earlier of a nullable and a required offset. The day-of-week
 * overloads share GetDayStartWithSundayFix, which numbers Monday 1 through Sunday 7, so
 * MondayStart and SundayEnd bound the Monday-to-Sunday week that contains the date.
 */
using System;

namespace TalleRex.Core.WebDavPortal.Server.Helpers;

/// <summary>
/// Date-time extension methods.
/// </summary>
public static class DateTimeOffsetExtensions
{
    public static DateTimeOffset MondayStart(this DateTime date)
    {
        return date.GetDayStart(DayOfWeek.Monday);
    }

    public static DateTimeOffset SundayEnd(this DateTime date)
    {
        return date.GetDayEnd(DayOfWeek.Sunday);
    }

    public static DateTimeOffset GetDayStart(this DateTime date, DayOfWeek dayOfWeek)
    {
        // The DateTimeOffset constructor takes its offset from the DateTime's Kind: zero for Utc,
        // the local offset for Local or Unspecified.
        return new DateTimeOffset(date.GetDayStartWithSundayFix(dayOfWeek));
    }

    public static DateTimeOffset GetDayEnd(this DateTime date, DayOfWeek dayOfWeek)
    {
        var dateWithDayStart = date.GetDayStartWithSundayFix(dayOfWeek);
        // One day forward, then one tick back, gives the last instant of the target day, e.g.
        // 23:59:59.9999999.
        dateWithDayStart = dateWithDayStart.AddDays(1);

        return new DateTimeOffset(dateWithDayStart.AddTicks(-1));
    }

    private static DateTime GetDayStartWithSundayFix(this DateTime date, DayOfWeek dayOfWeek)
    {
        // Sunday counts as 7 rather than 0 so it ends the week; e.g. a Sunday input with target
        // Monday gives 1 - 7 = -6 days, the preceding Monday.
        var dayOfWeekValue = dayOfWeek == DayOfWeek.Sunday ? 7 : (int)dayOfWeek;
        var dateDayOfWeekValue = date.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)date.DayOfWeek;

        // .Date drops the time of day, so the result is always midnight of the target day.
        return date.AddDays(dayOfWeekValue - dateDayOfWeekValue).Date;
    }

    public static DateTimeOffset GetDayEnd(this DateTime date)
    {
        var dt = date.Date;
        dt = dt.AddDays(1);

        return new DateTimeOffset(dt.AddTicks(-1));
    }

    public static DateTimeOffset GetDayStart(this DateTime date)
    {
        return new DateTimeOffset(date.Date);
    }

    public static string ToLongTimeString(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.ToLocalTime().ToString("T");
    }

    public static string ToShortTimeString(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.ToLocalTime().ToString("t");
    }

    public static DateTimeOffset OrIfBigger(this DateTimeOffset? date1, DateTimeOffset date2)
    {
        // A null date1 always yields date2; equal values return date1.
        if (date1 is null || date1 < date2)
        {
            return date2;
        }

        return date1.Value;
    }

    public static DateTimeOffset OrIfLower(this DateTimeOffset? date1, DateTimeOffset date2)
    {
        if (date1 is null || date1 > date2)
        {
            return date2;
        }

        return date1.Value;
    }
}
