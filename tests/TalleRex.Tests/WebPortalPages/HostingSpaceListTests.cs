using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.HostingSpaces;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A user's hosting spaces list (053): the "create hosting space" button shows for another customer's
/// account, and not for the signed-in user's own effective account; a new user id loads the user again.</summary>
public class HostingSpaceListTests
{
	[Fact]
	public async Task CreateButton_ShowsForAnotherCustomer_NotForTheOwnAccount()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "reseller", Role = UserRoleUi.Reseller, EffectiveUserId = 9 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (users, usersFake) = ControllerFake.Create<IUsersController>((name, args) => name switch
		{
			nameof(IUsersController.GetUserInfo) => Task.FromResult(new UserUi { UserId = (int)args[0]!, Role = UserRoleUi.Customer }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(users);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetMyPackages) => Task.FromResult(new[] { new PackageDetailsUi { PackageId = 1, PackageName = "space-1", PackageComments = "" } }),
			_ => throw new InvalidOperationException(name)
		}).Controller);

		var cut = context.Render<HostingSpaceList>(p => p.Add(x => x.UserId, 12));
		cut.WaitForAssertion(() => Assert.Contains("space-1", cut.Markup));
		Assert.Single(cut.FindAll(".hosting-spaces-create-button"));

		cut.Render(p => p.Add(x => x.UserId, 9));
		cut.WaitForAssertion(() => Assert.Equal(2, usersFake.Calls.Count));
		cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".hosting-spaces-create-button")));
		Assert.Equal(9, (int?)usersFake.Calls[1].Args[0]);
	}
}
