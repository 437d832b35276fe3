using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using CheckInTab = TalleRex.Core.WebPortal.Client.Pages.CheckIn.Tabs.CheckIn;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The check-in tab's "Your week" (part 028): each day shows its hours and its rate against the policy's
/// target, and the week its rate and hours against the targets.</summary>
public class CheckInYourWeekTests
{
	private static WeekDayModel Day(int day, double hours, double cw, string? rate) => new()
	{
		Day = new DateTimeOffset(2026, 3, day, 0, 0, 0, TimeSpan.Zero), Total = TimeSpan.FromHours(hours), ConnectWiseTotal = TimeSpan.FromHours(cw),
		ConnectWisePTOTotal = TimeSpan.Zero, UtilizationRate = rate,
		Items = hours > 0 ? [new WeekDayItemModel { TimeEntryId = day, PointId = day, IsLunch = false, Hours = TimeSpan.FromHours(hours), For = "Contoso", HasPendingApprovalRequest = false }] : []
	};

	[Fact]
	public async Task TwoDaysOfCheckIns_ShowTheirCellsAndTheWeeksRateAgainstTheTarget()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var week = new WeekModel
		{
			Monday = Day(2, 8, 7, "88%"), Tuesday = Day(3, 8, 4, "50%"), Wednesday = Day(4, 0, 0, "0%"), Thursday = Day(5, 0, 0, "0%"),
			Friday = Day(6, 0, 0, "0%"), Saturday = Day(7, 0, 0, "0%"), Sunday = Day(8, 0, 0, "0%"),
			Total = TimeSpan.FromHours(16), ConnectWiseTotal = TimeSpan.FromHours(11), UtilizationRate = "69%", CalculateUtilizationRate = true, IsUnlocked = true
		};
		var (checkIns, _) = ControllerFake.Create<ICheckInController>((name, _) => name switch
		{
			nameof(ICheckInController.GetPermissionsModel) => Task.FromResult(new PermissionsModel
			{
				CanView = true, CanViewAll = false, CanAdd = true, CanAddAll = false, CanEdit = false, CanEditAll = false,
				CanDelete = false, CanDeleteAll = false, HasOrgUser = true, CanLockTimesheet = false, CanUnlockTimesheet = false
			}),
			nameof(ICheckInController.GetCheckInPolicy) => Task.FromResult(new CheckInPolicyUi { MinUtilizationRate = 75 }),
			nameof(ICheckInController.GetTimeEntryHoursModel) => Task.FromResult<TimeEntryHoursModel?>(null),
			nameof(ICheckInController.GetMissedCheckoutDates) => Task.FromResult(new List<MissedCheckoutDateUi>()),
			nameof(ICheckInController.GetWeekModel) => Task.FromResult(week),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(checkIns);
		context.ComponentFactories.AddStub<AddCheckIn>();

		var cut = context.Render<CheckInTab>();

		cut.WaitForAssertion(() => Assert.Equal(7, cut.FindAll(".week-day-cell").Count));
		var rates = cut.FindAll(".day-utilization-rate");
		Assert.Equal(["88%", "50%"], rates.Select(r => r.TextContent.Trim()));
		Assert.Equal([true, false], rates.Select(r => r.ClassList.Contains("target-achieved-theme")));
		Assert.Contains("Contoso", cut.FindAll(".week-day-cell")[0].TextContent);
		var summary = cut.Find(".weekly-utilization-rate");
		Assert.Contains("69% / 75%", summary.TextContent);
		Assert.Contains("16:00 / 40:00", summary.TextContent);
		Assert.Contains("below-target-theme", summary.ClassName);
	}
}
