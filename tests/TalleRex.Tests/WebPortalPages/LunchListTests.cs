using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The lunch groups list of the scheduling groups policy (016): an administrator's new group is opened as a
/// lunch group of the user and a listed one by its id; anybody else is signed out and sent to the login page.</summary>
public class LunchListTests
{
	[Fact]
	public async Task ANewGroupIsALunchGroupOfTheUser_AndAListedOneOpensByItsId()
	{
		await using var context = NewContext(UserRoleUi.Administrator, out _);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("settings/scheduling-groups?userId=4");

		var cut = context.Render<LunchList>();
		cut.WaitForAssertion(() => Assert.Contains("Noon", cut.Find("table").TextContent));
		var edit = new Uri(new Uri(navigation.BaseUri), cut.Find("table a[href*='scheduling-groups']").GetAttribute("href"));
		cut.FindAll("button").Single(b => b.TextContent.Contains("Create")).Click();

		Assert.EndsWith("/settings/scheduling-groups/edit", edit.AbsolutePath, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("id=8", edit.Query);
		Assert.Contains("userId=4", edit.Query);
		var add = new Uri(navigation.Uri);
		Assert.EndsWith("/settings/scheduling-groups/add", add.AbsolutePath, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("=Lunch", add.Query);
		Assert.Contains("userId=4", add.Query);
	}

	[Fact]
	public async Task SomebodyElseIsSignedOutAndSentToTheLogin()
	{
		await using var context = NewContext(UserRoleUi.Reseller, out var auth);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("settings/scheduling-groups?userId=4");

		var cut = context.Render<LunchList>();

		cut.WaitForAssertion(() => Assert.Contains("login", navigation.Uri, StringComparison.OrdinalIgnoreCase));
		Assert.Contains(auth.Calls, c => c.Name == nameof(IAuthController.Logout));
		Assert.Contains("error", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]));
	}

	private static BunitContext NewContext(UserRoleUi role, out ControllerFake auth)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<ISchedulingGroupsController>((name, _) => name == nameof(ISchedulingGroupsController.GetLunchGroups)
			? Task.FromResult(new[] { new SchedulingGroupSettingsModelExt { Id = 8, Name = "Noon" } })
			: throw new InvalidOperationException(name)).Controller);
		(var controller, auth) = ControllerFake.Create<IAuthController>((name, _) => name == nameof(IAuthController.Logout)
			? Task.CompletedTask
			: Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "user", Role = role }));
		context.Services.AddSingleton(controller);
		return context;
	}
}
