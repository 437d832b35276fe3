using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Server.Controllers.CheckIn;
using TalleRex.EnterpriseServer.Base.CheckIn;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The hours of a day's time entry: declined points count for nothing, the day starts at the first
/// check-in left, and lunch lasts from the last lunch point to the next point, or is still going on.
/// </summary>
public class CheckInControllerTests
{
	private static readonly DateTimeOffset Day = new(2026, 3, 10, 0, 0, 0, TimeSpan.Zero);

	private static Task<TimeEntryHoursModel?> Hours(params (int Hour, int Minute, TimeEntryPointType Type, bool Declined)[] points)
	{
		var entry = new TimeEntry
		{
			// No lunch reserve or day lunch: the hours mapper takes an entry without them.
			Id = 5, StartDate = Day.AddHours(7),
			TimeEntryPoints = points.Select(p => new TimeEntryPoint
			{
				Date = Day.AddHours(p.Hour).AddMinutes(p.Minute), Type = p.Type, HasDeclinedApprovalRequest = p.Declined,
			}).ToList(),
		};
		var fakes = new OrganizationServiceFakes().On("GetTimeEntryById", entry);
		var lunch = Make<ILunchController>((name, _) => name == nameof(ILunchController.GetLunchByDate)
			? Task.FromResult<TimeEntryPointUi?>(null)
			: Task.FromResult<LunchReserveUi?>(null));
		return new CheckInController(fakes.Provider, null!, null!, null!, lunch, null!).GetTimeEntryHoursModel(null, 5);
	}

	[Fact]
	public async Task The_day_starts_at_the_first_kept_check_in_and_lunch_runs_to_the_next_point()
	{
		// A declined 8:30 check-in is ignored; lunch from 12:00 ends at the 12:40 check-in.
		var back = await Hours((8, 30, TimeEntryPointType.CheckIn, true), (9, 0, TimeEntryPointType.CheckIn, false),
			(12, 0, TimeEntryPointType.Lunch, false), (12, 40, TimeEntryPointType.CheckIn, false));
		Assert.Equal(Day.AddHours(9), back!.StartDate);
		Assert.Equal(TimeSpan.FromMinutes(40), back.LunchDuration);
		Assert.False(back.IsOnTheLunch);

		// No point after the lunch point: still at lunch.
		Assert.True((await Hours((9, 0, TimeEntryPointType.CheckIn, false), (12, 0, TimeEntryPointType.Lunch, false)))!.IsOnTheLunch);

		// No lunch point: no lunch duration.
		Assert.Null((await Hours((9, 0, TimeEntryPointType.CheckIn, false)))!.LunchDuration);
	}
}
