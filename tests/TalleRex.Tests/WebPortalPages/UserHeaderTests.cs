using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The header of an organization user's pages (part 065): it shows the user's name from the cached user
/// info, and a failed load of that info still shows the header and is asked for again the next time.</summary>
public class UserHeaderTests
{
	[Fact]
	public async Task AFailedUserInfoLoad_ShowsTheHeader_AndTheNextOpenAsksAgain()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var calls = 0;
		context.Services.AddSingleton(ControllerFake.Create<IUserTabsController>((name, _) => name switch
		{
			nameof(IUserTabsController.GetUserDisplayNameServiceLevel) => ++calls == 1
				? Task.FromException<UserDisplayNameServiceLevel>(new InvalidOperationException("server unavailable"))
				: Task.FromResult(new UserDisplayNameServiceLevel { DisplayName = "Ann Lee" }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUserThumbnailPhotoController>((_, _) => Task.FromResult(new UserThumbnailPhotoUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IActiveUserEditController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var failed = context.Render<UserHeader>(p => p.Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 4).Add(x => x.AccountId, 6));
		failed.WaitForAssertion(() => Assert.Equal("", failed.Find(".user-header__name").TextContent));
		var reopened = context.Render<UserHeader>(p => p.Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 4).Add(x => x.AccountId, 6));

		reopened.WaitForAssertion(() => Assert.Equal("Ann Lee", reopened.Find(".user-header__name").TextContent));
		Assert.Equal(2, calls);
	}
}
