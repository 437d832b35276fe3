using System.Net;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.PackageDetails;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.PackageQuotas;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Comments;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Tests.WebPortalClient;
using SpaceStatisticsPage = TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The space statistics page (part 052): a space of another user shows its name and status actions, and
/// suspending it sends the suspended (disabled) status for that space.</summary>
public class SpaceStatisticsPageTests
{
	[Fact]
	public async Task SuspendingAnotherUsersSpace_SendsTheSuspendedStatus()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"ann","UserId":5}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name == nameof(IUsersController.GetUserInfo)
			? Task.FromResult(new UserUi { UserId = 9, Role = UserRoleUi.Customer })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageStatisticsController>((_, _) => Task.FromResult(false)).Controller);
		var (packages, fake) = ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetPackageDetails) => Task.FromResult(new PackageDetailsUi { PackageName = "Gold plan", StatusId = PackageStatusUi.Active, UserId = 9 }),
			nameof(IPackageController.ChangePackageStatus) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(packages);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PackageDetails>();
		context.ComponentFactories.AddStub<PackageQuotas>();
		context.ComponentFactories.AddStub<Comments>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/account/space-statistics/index?userId=9&packageId=7");

		var cut = context.Render<SpaceStatisticsPage>();
		cut.WaitForAssertion(() => Assert.Contains("Gold plan", cut.Find(".package-subheader-title").TextContent));
		cut.Find(".package-subheader-actions button").Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IPackageController.ChangePackageStatus)));
		Assert.Equal(new object?[] { 7, PackageStatusUi.Suspended },
			fake.Calls.Single(c => c.Name == nameof(IPackageController.ChangePackageStatus)).Args);
	}
}
