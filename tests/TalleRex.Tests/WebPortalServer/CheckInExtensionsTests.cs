using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The check-in week: each day sums its worked time without lunch and declined points, its
/// ConnectWise time (a reversed interval counting nothing) and its approved time off; the
/// utilization rate is ConnectWise time over portal time.
/// </summary>
public class CheckInExtensionsTests
{
	private static DateTimeOffset At(int day, int hour) => new(new DateTime(2026, 3, day, hour, 0, 0));

	[Fact]
	public void Week_totals_leave_out_lunch_and_declined_points_and_rate_ConnectWise_time_against_them()
	{
		// Monday 08:00-17:00 with lunch 12:00-13:00 and a declined point at 15:00.
		var entry = new TimeEntry
		{
			Id = 1,
			StartDate = At(9, 8),
			EndDate = At(9, 17),
			TimeEntryPoints =
			[
				new() { Id = 10, TimeEntryId = 1, Date = At(9, 8), Type = TimeEntryPointType.Regular },
				new() { Id = 11, TimeEntryId = 1, Date = At(9, 12), Type = TimeEntryPointType.Lunch },
				new() { Id = 12, TimeEntryId = 1, Date = At(9, 13), Type = TimeEntryPointType.Regular },
				new() { Id = 13, TimeEntryId = 1, Date = At(9, 15), Type = TimeEntryPointType.Training, HasDeclinedApprovalRequest = true },
			],
		};
		var period = new CheckInPeriod
		{
			TimeEntries = [entry],
			ConnectWiseTimeEntries =
			[
				new() { TimeStart = At(9, 8), TimeEnd = At(9, 14) },
				new() { TimeStart = At(10, 10), TimeEnd = At(10, 9) },
			],
			LocalApprovedPto = [new() { DateFrom = new DateTime(2026, 3, 11), DateTo = new DateTime(2026, 3, 11), Days = [new() { Date = new DateTime(2026, 3, 11), Hours = TimeSpan.FromHours(8) }] }],
		};

		var week = period.GetWeekModel(new DateTime(2026, 3, 11));

		// Monday: 8h worked, each kept point runs to the next kept one or the entry's end.
		Assert.Equal(TimeSpan.FromHours(8), week.Monday.Total);
		Assert.Equal(new[] { (10, 4.0, false), (11, 1.0, true), (12, 4.0, false) },
			week.Monday.Items.Select(i => (i.PointId, i.Hours.TotalHours, i.IsLunch)));

		// ConnectWise: 6h on Monday, the reversed Tuesday interval counts nothing.
		Assert.Equal(TimeSpan.FromHours(6), week.Monday.ConnectWiseTotal);
		Assert.Equal(TimeSpan.Zero, week.Tuesday.ConnectWiseTotal);

		// Time off: only on the approved day.
		Assert.True(week.Wednesday.HasApprovedPto);
		Assert.Equal(TimeSpan.FromHours(8), week.Wednesday.ConnectWisePTOTotal);
		Assert.False(week.Monday.HasApprovedPto);

		// Week: sums of the days, rate from the sums; none without portal time.
		Assert.Equal(TimeSpan.FromHours(8), week.Total);
		Assert.Equal("75%", week.UtilizationRate);
		Assert.Equal("0%", week.Tuesday.UtilizationRate);
	}

	[Fact]
	public void An_entry_without_points_is_listed_with_its_own_hours()
	{
		// Tuesday 09:00-12:00, saved without points: one row of 3h, not hours counted from the year 1.
		var period = new CheckInPeriod { TimeEntries = [new TimeEntry { Id = 2, StartDate = At(10, 9), EndDate = At(10, 12), TimeEntryPoints = [] }] };

		var item = Assert.Single(period.GetWeekModel(new DateTime(2026, 3, 11)).Tuesday.Items);
		Assert.Equal(TimeSpan.FromHours(3), item.Hours);
	}
}
