/*
 * Formats durations as total hours and minutes, or seconds too, with hours not capped at 24; e.g.
 * 1 day 2 h 5 min gives "26:05".
 */
namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class TimeSpanHelper
{
    public static string ToShortTimeString(this TimeSpan timeSpan)
        => $"{Convert.ToInt32(Math.Floor(timeSpan.TotalHours)):00}:{timeSpan.Minutes:00}";

    public static string ToLongTimeString(this TimeSpan timeSpan)
        => $"{Convert.ToInt32(Math.Floor(timeSpan.TotalHours)):00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
}
