using System;

namespace TalleRex.Core.WebPortal.Components.FullCalendar;

/// <summary>
/// Sent to the calendar through GetEvents, where ClassName is split into an array.
/// </summary>
public class FullCalendarEvent
{
    public DateTime  Start { get; set; }
    public DateTime? End { get; set; }
    public string    Title { get; set; }

    /// <summary>
    /// CSS class names for this event. Can be multiple class names separated by space.
    /// </summary>
    public string? ClassName { get; set; }

    public bool AllDay { get; set; }

    public string? Url { get; set; }

    /// <summary>
    /// Passed through as-is along with the other event fields.
    /// </summary>
    public int EventOrder { get; set; }
}
