namespace TalleRex.Core.WebPortal.Components.FormControls.DateInput;

/// <summary>
/// Pure calendar math for <see cref="DateInputControl"/>'s popup: the 6-row day grid and the year-combobox range.
/// Kept UI-free (no <c>DateTime.Today</c>) so the calendar logic is unit-testable.
/// </summary>
internal static class DateInputCalendar
{
	private const int GridDays = 42; // six weeks

	/// <summary>The 42 consecutive dates of the six-week month grid for <paramref name="viewMonth"/>.</summary>
	/// <remarks>
	/// <para>
	/// Starts on <paramref name="firstDayOfWeek"/> (may precede the 1st) and runs six weeks: the remaining trailing
	/// slots extend into the following month. Cells outside <see cref="System.DateTime.MinValue"/>/<see cref="System.DateTime.MaxValue"/>
	/// are clamped so <c>AddDays</c> never overflows <see cref="System.DateTime"/>.
	/// </para>
	/// </remarks>
	internal static IReadOnlyList<DateTime> GetDaysInGrid(DateTime viewMonth, DayOfWeek firstDayOfWeek)
	{
		// Anchoring to the 1st drops the day and time of viewMonth, so any date within the month
		// yields the same grid.
		var monthStart = new DateTime(viewMonth.Year, viewMonth.Month, 1);
		// Adding 7 keeps the difference non-negative before the modulo; a month starting on
		// firstDayOfWeek gets zero leading days.
		var leadingDays = ((int)monthStart.DayOfWeek - (int)firstDayOfWeek + 7) % 7;

		var minFirst = DateTime.MinValue.Date;
		var lastFirst = DateTime.MaxValue.Date.AddDays(-(GridDays - 1)); // start must leave room for the whole grid
		// When fewer than leadingDays days remain before MinValue, the grid starts at MinValue
		// itself and the weekday alignment is given up.
		var start = (monthStart - minFirst).Days >= leadingDays ? monthStart.AddDays(-leadingDays) : minFirst;
		// Near MaxValue the start is pulled back so start.AddDays(41) stays in range.
		if (start > lastFirst) start = lastFirst;

		return Enumerable.Range(0, GridDays).Select(dayOffset => start.AddDays(dayOffset)).ToArray();
	}

	/// <summary>The years offered by the year combobox — the bound range, or ±50 years around the view.</summary>
	internal static IReadOnlyList<int> GetYearRange(DateTime viewMonth, DateTime? minDate, DateTime? maxDate)
	{
		var min = minDate?.Year ?? Math.Max(DateTime.MinValue.Year, viewMonth.Year - 50);
		var max = maxDate?.Year ?? Math.Min(DateTime.MaxValue.Year, viewMonth.Year + 50);

		// The current view year is always inside the range, even when it lies outside the bounds.
		min = Math.Clamp(Math.Min(min, viewMonth.Year), DateTime.MinValue.Year, DateTime.MaxValue.Year);
		max = Math.Clamp(Math.Max(max, viewMonth.Year), DateTime.MinValue.Year, DateTime.MaxValue.Year);

		// min never exceeds max after the clamps, so the count is at least one.
		return Enumerable.Range(min, max - min + 1).ToArray();
	}
}
