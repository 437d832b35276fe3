using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ReceivablesPage = TalleRex.Core.WebPortal.Client.Pages.Dashboards.ReceivablesDashboard.Index;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The receivables dashboard (part 001): only an administrator stays on it; any other signed-in user is
/// warned, signed out and sent to the login page.</summary>
public class ReceivablesDashboardTests
{
	[Theory]
	[InlineData(UserRoleUi.Administrator, false)]
	[InlineData(UserRoleUi.Reseller, true)]
	public async Task OnlyAnAdministratorStays_OthersAreSignedOutToLogin(UserRoleUi role, bool sentAway)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var (auth, fake) = ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "ann", Role = role }),
			nameof(IAuthController.Logout) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(auth);
		context.ComponentFactories.AddStub<PageContainerExt>();
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("dashboards/receivables-dashboard/index");

		var cut = context.Render<ReceivablesPage>();

		if (sentAway)
		{
			cut.WaitForAssertion(() => Assert.EndsWith(UrlInfoAddressHelper.Login, navigation.Uri, StringComparison.OrdinalIgnoreCase), TimeSpan.FromSeconds(5));
			Assert.Contains(fake.Calls, c => c.Name == nameof(IAuthController.Logout));
			Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error"));
		}
		else
		{
			cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAuthController.CurrentUserInfo)));
			await Task.Delay(200);
			Assert.EndsWith("dashboards/receivables-dashboard/index", navigation.Uri);
			Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IAuthController.Logout));
		}
	}
}
