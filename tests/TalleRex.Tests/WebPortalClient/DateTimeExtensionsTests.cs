using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>DateTimeExtensions (053): the day-and-month labels of the trend charts (the culture's short date without its
/// year), and the dates a period covers with the range its widget shows (the end is exclusive, one day is one date).</summary>
public class DateTimeExtensionsTests
{
	[Fact]
	public void MonthDayPattern_DropsTheYearAndItsSeparators()
	{
		Assert.Equal("dd.MM", DateTimeExtensions.BuildMonthDayPattern("dd.MM.yyyy"));
		Assert.Equal("MM-dd", DateTimeExtensions.BuildMonthDayPattern("yyyy-MM-dd"));
		Assert.Equal("M/d", DateTimeExtensions.BuildMonthDayPattern("M/d/yyyy"));
		Assert.Equal("yyyy", DateTimeExtensions.BuildMonthDayPattern("yyyy"));
	}

	[Fact]
	public void APeriod_CoversItsDaysUpToToday_AndItsRangeShowsTheLastDayIncluded()
	{
		var today = DateTime.Today;

		var week = DateRangePeriod.Week.GetDatesByDateRangePeriod();
		var day = DateRangePeriod.PrevDay.GetDatesByDateRangePeriod();

		Assert.Equal((today.AddDays(-6), today.AddDays(1)), week);
		Assert.Equal((today.AddDays(-1), today), day);
		Assert.Equal($"{today.AddDays(-6):d} - {today:d}", DateTimeExtensions.GetDateRange(week.dateFrom, week.dateTo));
		Assert.Equal($"{today.AddDays(-1):d}", DateTimeExtensions.GetDateRange(day.dateFrom, day.dateTo));
		Assert.Equal("", DateTimeExtensions.GetDateRange(null, null));
	}
}
