using System.Globalization;
using System.Text;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Appointments;

/// <summary>
/// Times of the appointment pages: slots come from the server in UTC and are shown, grouped by
/// day, in the visitor's time zone; a booking can be saved as an iCalendar (.ics) file.
/// </summary>
public static class AppointmentTime
{
    public static DateTime ToLocal(DateTime utc, TimeZoneInfo zone) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zone);

    /// <summary>The slots that start on the given local date, in order of their start.</summary>
    public static IEnumerable<T> SlotsOn<T>(IEnumerable<T> slots, Func<T, DateTime> startUtc, DateTime date, TimeZoneInfo zone) =>
        slots.Where(s => ToLocal(startUtc(s), zone).Date == date.Date).OrderBy(startUtc);

    /// <summary>The zone's name in effect at the given instant (daylight or standard) with its UTC offset then, e.g. "W. Europe Summer Time (UTC+02:00)".</summary>
    public static string FormatTimeZone(TimeZoneInfo zone, DateTime utc)
    {
        var instant = DateTime.SpecifyKind(utc, DateTimeKind.Utc);
        TimeSpan offset = zone.GetUtcOffset(instant);
        string name = zone.IsDaylightSavingTime(instant) ? zone.DaylightName : zone.StandardName;
        string sign = offset < TimeSpan.Zero ? "-" : "+";
        return $"{name} (UTC{sign}{offset.Duration():hh\\:mm})";
    }

    /// <summary>
    /// An iCalendar file (RFC 5545) with one event for the booked time: the ticket in its summary,
    /// the Teams link as its location and the link to change the time in its description.
    /// </summary>
    public static string BuildCalendarFile(int ticketId, string ticketSummary, DateTime startUtc, DateTime endUtc,
        string rescheduleUrl, string company, DateTime nowUtc, string teamsJoinUrl)
    {
        var description = new StringBuilder($"Ticket #{ticketId}: {ticketSummary}");
        if (!string.IsNullOrWhiteSpace(teamsJoinUrl))
        {
            description.Append($"\nJoin: {teamsJoinUrl}");
        }
        if (!string.IsNullOrWhiteSpace(rescheduleUrl))
        {
            description.Append($"\nChange the time: {rescheduleUrl}");
        }

        var lines = new List<string>
        {
            "BEGIN:VCALENDAR",
            "VERSION:2.0",
            $"PRODID:-//{Escape(company)}//Appointments//EN",
            "METHOD:PUBLISH",
            "BEGIN:VEVENT",
            $"UID:ticket-{ticketId}-{Stamp(startUtc)}",
            $"DTSTAMP:{Stamp(nowUtc)}",
            $"DTSTART:{Stamp(startUtc)}",
            $"DTEND:{Stamp(endUtc)}",
            $"SUMMARY:{Escape($"{company} appointment: ticket #{ticketId} {ticketSummary}".TrimEnd())}",
            $"DESCRIPTION:{Escape(description.ToString())}",
        };
        if (!string.IsNullOrWhiteSpace(teamsJoinUrl))
        {
            lines.Add($"LOCATION:{Escape(teamsJoinUrl)}");
        }
        if (!string.IsNullOrWhiteSpace(rescheduleUrl))
        {
            lines.Add($"URL:{rescheduleUrl}");
        }
        lines.Add("END:VEVENT");
        lines.Add("END:VCALENDAR");
        // RFC 5545 ends every line with CRLF.
        return string.Join("\r\n", lines) + "\r\n";
    }

    private static string Stamp(DateTime utc) => utc.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);

    /// <summary>TEXT escaping of RFC 5545: backslash, semicolon, comma and line breaks.</summary>
    private static string Escape(string text) => (text ?? "")
        .Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
}
