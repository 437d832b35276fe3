using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Appointments;

public partial class AppointmentCalendar
{
    /// <summary>
    /// Indexed by DayOfWeek, so Sunday comes first to match the grid that Days() starts on a
    /// Sunday.
    /// </summary>
    private static readonly string[] WeekdayLetters = ["S", "M", "T", "W", "T", "F", "S"];

    private DateTime _month;
    /// <summary>
    /// Set once the customer navigates, so later parameter updates no longer move the grid back to
    /// the first available month.
    /// </summary>
    private bool _monthChosen;

    /// <summary>
    /// The selected day (if any). Used to highlight the matching cell.
    /// </summary>
    [Parameter]
    public DateTime? SelectedDate { get; set; }

    /// <summary>
    /// Days that have at least one free slot. Clicking any other cell is a no-op.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public HashSet<DateTime> AvailableDates { get; set; } = [];

    /// <summary>
    /// Today in the customer's local timezone. Days before today are disabled.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public DateTime TodayLocal { get; set; }

    [Parameter]
    public EventCallback<DateTime> OnDateSelected { get; set; }

    protected override void OnParametersSet()
    {
        if (_monthChosen)
        {
            return;
        }

        // First load: open on whichever month holds the earliest available
        // day, so the customer sees options instead of an empty grid.
        var firstAvailable = AvailableDates.Where(d => d >= TodayLocal.Date).OrderBy(d => d).FirstOrDefault();
        // FirstOrDefault yields default(DateTime) when no future day is free; the grid then opens
        // on today's month.
        var anchor = firstAvailable == default ? TodayLocal : firstAvailable;
        _month = new DateTime(anchor.Year, anchor.Month, 1);
    }

    /// <summary>
    /// Blocks paging into months that lie wholly before today's month.
    /// </summary>
    private bool CanGoBack => _month > new DateTime(TodayLocal.Year, TodayLocal.Month, 1);

    private void PreviousMonth()
    {
        if (!CanGoBack)
        {
            return;
        }

        _month = _month.AddMonths(-1);
        _monthChosen = true;
    }

    private void NextMonth()
    {
        _month = _month.AddMonths(1);
        _monthChosen = true;
    }

    // 42 cells: a six-row grid that covers every month layout.
    private IEnumerable<DateTime> Days()
    {
        // Steps back to the Sunday on or before the 1st, e.g. a month starting on Wednesday
        // (DayOfWeek 3) begins the grid three days earlier.
        var start = _month.AddDays(-(int) _month.DayOfWeek);

        // 42 cells: a six-row grid that covers every month layout.
        for (var i = 0; i < 42; i++)
        {
            yield return start.AddDays(i);
        }
    }
}
