using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A check-in's points (028): the entry's points are listed in time order, and a point is added to the
/// entry; in edit mode a point that waits for approval is approved by an authorizer.</summary>
public class CheckPointsTests
{
	static PermissionsModel Permissions() => new()
	{
		CanView = true, CanViewAll = false, CanAdd = true, CanAddAll = false, CanEdit = true, CanEditAll = false,
		CanDelete = true, CanDeleteAll = false, HasOrgUser = true, CanLockTimesheet = false, CanUnlockTimesheet = false,
	};

	[Fact]
	public async Task TheEntrysPoints_AreListed_AndAPointIsAddedToTheEntry()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var model = new TimeEntryHoursModel
		{
			Id = 21,
			TimeEntryPoints =
			[
				new CheckPointModel { Id = 2, Date = new DateTimeOffset(2026, 3, 5, 12, 0, 0, TimeSpan.Zero), Type = TimeEntryPointTypeUi.Lunch, Comment = "lunch break" },
				new CheckPointModel { Id = 1, Date = new DateTimeOffset(2026, 3, 5, 8, 0, 0, TimeSpan.Zero), Type = TimeEntryPointTypeUi.CheckIn, Comment = "morning start" },
			],
		};
		var (checkIn, fake) = ControllerFake.Create<ICheckInController>((name, _) => name switch
		{
			nameof(ICheckInController.AddTimeEntryPoint) => Task.CompletedTask,
			nameof(ICheckInController.GetTimeEntryHoursModel) => Task.FromResult<TimeEntryHoursModel?>(model),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(checkIn);

		var cut = context.Render<CheckPoints>(p => p.Add(x => x.TimeEntryId, 21).Add(x => x.DefaultModel, model)
			.Add(x => x.Permissions, Permissions()).Add(x => x.WithCurrentTimeCheckbox, true));

		cut.WaitForAssertion(() => Assert.Contains("lunch break", cut.Markup));
		Assert.True(cut.Markup.IndexOf("morning start", StringComparison.Ordinal) < cut.Markup.IndexOf("lunch break", StringComparison.Ordinal));
		cut.FindAll(".checkpoints-add button").Last().Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ICheckInController.AddTimeEntryPoint)));
		var point = (TimeEntryPointUi)fake.Calls.First(c => c.Name == nameof(ICheckInController.AddTimeEntryPoint)).Args[0]!;
		Assert.Equal(21, point.TimeEntryId);
	}

	[Fact]
	public async Task AnAuthorizer_ApprovesAWaitingPoint()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (checkIn, fake) = ControllerFake.Create<ICheckInController>((name, _) => name switch
		{
			nameof(ICheckInController.GetTimeEntryHoursModel) => Task.FromResult<TimeEntryHoursModel?>(new TimeEntryHoursModel
			{
				Id = 30,
				TimeEntryPoints = [new CheckPointModel { Id = 5, Date = DateTimeOffset.Now, Type = TimeEntryPointTypeUi.CheckOut, HasPendingApprovalRequest = true, ApprovalRequestId = 77 }],
			}),
			nameof(ICheckInController.ApproveChildRequest) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(checkIn);

		var cut = context.Render<CheckPoints>(p => p.Add(x => x.AccountId, 9).Add(x => x.TimeEntryIds, [30])
			.Add(x => x.Permissions, Permissions()).Add(x => x.EditMode, true).Add(x => x.IsAuthorizer, true));

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("tbody a")));
		cut.FindAll("tbody a")[0].Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ICheckInController.ApproveChildRequest)));
		Assert.Equal([77], fake.Calls.First(c => c.Name == nameof(ICheckInController.ApproveChildRequest)).Args);
		Assert.Equal([9, 30], fake.Calls.First(c => c.Name == nameof(ICheckInController.GetTimeEntryHoursModel)).Args);
	}
}
