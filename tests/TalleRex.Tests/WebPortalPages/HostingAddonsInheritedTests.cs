using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.HostingAddons;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The inherited hosting add-ons list (part 052): the user's inheritable add-ons are listed, each leading to
/// its import; importing them all goes back to the user's add-ons once done, and a refused import stays on the
/// list.</summary>
public class HostingAddonsInheritedTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task ImportingAllReturnsToTheAddOns_OrStaysOnAFailure(bool refused)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var (packages, fake) = ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetHostingAddonsArray) => Task.FromResult(new[] { new HostingAddonInfoUi { PlanId = 14, PlanName = "Extra mail" } }),
			nameof(IPackageController.ImportHostingAddons) => refused ? Task.FromException(new InvalidOperationException("refused")) : Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(packages);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		var page = navigation.ToAbsoluteUri("account/hosting-addons/inherited?userId=6").ToString();
		navigation.NavigateTo(page);
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<HostingAddonsInherited>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Contains("Extra mail", cut.Markup));
		Assert.Equal(new object?[] { 6, true, false }, fake.Calls.Single(c => c.Name == nameof(IPackageController.GetHostingAddonsArray)).Args);
		var import = UrlInfo.BuildUrl(Control.HostingAddons_Edit, 6, queryParams: new() { { QueryParam.HostingAddons_PlanId, "14" }, { QueryParam.HostingAddons_TargetAction, "Import" } });
		Assert.Equal(import, cut.FindAll("a").Single(a => a.TextContent.Contains("Extra mail")).GetAttribute("href"));
		await cut.FindAll("button").First(b => b.TextContent.Contains("Button.ImportAll")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(new object?[] { 6 }, fake.Calls.Single(c => c.Name == nameof(IPackageController.ImportHostingAddons)).Args));
		Assert.Equal(refused ? page : navigation.ToAbsoluteUri(UrlInfo.BuildUrl(Control.HostingAddons_Index, 6)).ToString(), navigation.Uri);
	}
}
