/*
 * Builds DateTimeOffset boundaries for single days and for Monday-to-Sunday weeks, formats offsets
 * as local time strings, and picks the later or earlier of an optional and a required offset. The
 * week helpers all go through one private step that counts Sunday as day 7, so a week always
 * starts on Monday and ends on Sunday.
 */
namespace TalleRex.Core.WebPortal.Server.Helpers
{
	public static class DateTimeOffsetExtensions
	{
		public static DateTimeOffset MondayStart(this DateTime date)
		{
			return GetDayStart(date, DayOfWeek.Monday);
		}

		public static DateTimeOffset SundayEnd(this DateTime date)
		{
			return GetDayEnd(date, DayOfWeek.Sunday);
		}

		public static DateTimeOffset GetDayStart(this DateTime date, DayOfWeek dayOfWeek)
		{
			return new DateTimeOffset(GetDayStartWithSundayFix(date, dayOfWeek));
		}

		public static DateTimeOffset GetDayEnd(this DateTime date, DayOfWeek dayOfWeek)
		{
			var start = date.GetDayStartWithSundayFix(dayOfWeek);
			var end = start.AddDays(1).AddTicks(-1);
			return new DateTimeOffset(end);
		}

		/// <summary>
		/// Moves the date within its Monday-to-Sunday week and drops the time of day: a Wednesday
		/// asking for Monday moves 1 - 3 = -2 days, and a Sunday asking for Monday moves 1 - 7 = -6
		/// days, back to the previous Monday rather than ahead to the next one.
		/// </summary>
		private static DateTime GetDayStartWithSundayFix(this DateTime date, DayOfWeek dayOfWeek)
		{
			int desiredDay = dayOfWeek == DayOfWeek.Sunday ? 7 : (int)dayOfWeek;
			int currentDay = date.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)date.DayOfWeek;
			return date.AddDays(desiredDay - currentDay).Date;
		}

		public static DateTimeOffset GetDayEnd(this DateTime date)
		{
			var end = date.Date.AddDays(1).AddTicks(-1);
			return new DateTimeOffset(end);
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
			// A null date1 makes the comparison false, so the !HasValue test is what returns date2
			// in that case.
			if (date1 < date2 || !date1.HasValue) return date2;
			return date1.Value;
		}

		public static DateTimeOffset OrIfLower(this DateTimeOffset? date1, DateTimeOffset date2)
		{
			if (date1 > date2 || !date1.HasValue) return date2;
			return date1.Value;
		}
	}
}
