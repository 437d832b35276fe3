using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Adding a check-in (part 028): the check-in button is enabled only while the chosen day's week is
/// unlocked for the account, and the lock is asked again whenever another day is chosen.</summary>
public class AddCheckInTests
{
	[Fact]
	public async Task TheButtonFollowsTheLockOfTheChosenWeek()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var locked = new DateTime(2026, 3, 2);
		var (checkIns, fake) = ControllerFake.Create<ICheckInController>((name, args) =>
			name == nameof(ICheckInController.CheckIfWeekIsUnlockedForUser)
				? Task.FromResult(((DateTime)args[1]!).Date != locked)
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(checkIns);
		context.ComponentFactories.AddStub<CustomerTickets>();
		var permissions = new PermissionsModel
		{
			CanView = true, CanViewAll = false, CanAdd = true, CanAddAll = false, CanEdit = false, CanEditAll = false,
			CanDelete = false, CanDeleteAll = false, HasOrgUser = true, CanLockTimesheet = false, CanUnlockTimesheet = false
		};

		var cut = context.Render<AddCheckIn>(p => p
			.Add(x => x.Permissions, permissions)
			.Add(x => x.AccountId, 6)
			.Add(x => x.Date, new DateTimeOffset(locked.AddHours(9))));

		var button = () => cut.FindAll("button").Single(b => b.TextContent.Trim() == "CheckInButton");
		cut.WaitForAssertion(() => Assert.True(button().HasAttribute("disabled")));
		Assert.Equal(new object?[] { 6, locked.AddHours(9) }, fake.Calls.Single().Args);

		var date = cut.FindComponent<DateInput>();
		await cut.InvokeAsync(() => date.Instance.ValueChanged.InvokeAsync(new DateTime(2026, 3, 10)));

		cut.WaitForAssertion(() => Assert.False(button().HasAttribute("disabled")));
		Assert.Equal(new object?[] { 6, new DateTime(2026, 3, 10) }, fake.Calls.Last().Args);
	}
}
